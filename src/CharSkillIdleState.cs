/*
 * Short pause after a skill that keeps the idle behaviour but returns the character to Idle after
 * half a second. Auto control does nothing here. A click or touch cancels the pause: an enemy hit
 * goes to OnTarget, a ground hit goes to Move, and any other hit is first snapped to the nearest
 * walkable pathfinding node.
 */
using UnityEngine;
using ZenriMex;

public class CharSkillIdleState : CharIdleState
{
	private float m_StartTime;
	
	public override eActorStateID GetStateID ()
	{
		return eActorStateID.SkillIdle;
	}
	
	public override void InitState(eActorStateID oldState)
	{
		base.InitState(oldState);
		m_StartTime = Time.time;
	}
	
	public override void Update ()
	{
		base.Update ();
		// The time is measured from InitState; e.g. a character entering at 10.0 s switches on the
		// first Update after 10.5 s.
		if(Time.time > m_StartTime + 0.5f)
		{
			m_Control.ChangeState(eActorStateID.Idle);
		}
	}
	
	protected override void UpdatePickerControl ()
	{
		if(m_CarrotPicker != null && !m_CarrotPicker.gameObject.activeSelf)
		{
			return;
		}
		// Clicks over NGUI widgets are ignored; hoveredObject is null or the fall-through object
		// only when the pointer is over the scene.
		if(UICamera.hoveredObject == null ||
			UICamera.hoveredObject == UICamera.fallThrough)
		{		
			if(Input.GetMouseButtonDown(0) ||
				Input.GetMouseButton(0))
			{
				RaycastHit hit  = this.ScreenPointToRay ();
				
				if(hit.collider != null)
				{
					if(hit.collider.CompareTag("Actor"))
					{
						Actor enemy = hit.collider.gameObject.transform.root.GetComponent<Actor>();
				if(m_Control.IsEnemy(enemy))
				{
							m_CarrotPicker.HideCarrot();
							
					m_Control.m_ActionTarget = enemy;
					m_Control.ChangeState(eActorStateID.OnTarget);
							return;
						}
					}
					else if(hit.collider.CompareTag("Ground"))
					{
						// Clicks within 1.5 units of the character are ignored rather than
						// starting a very short move.
						if(Vector3.Distance(m_Control.myTransform.position, hit.point) > 1.5f)
						{
							m_Control.m_MoveTargetPos = hit.point;
							m_CarrotPicker.m_Trans.position = hit.point;
							m_CarrotPicker.VisibleCarrot();
							m_Control.ChangeState(eActorStateID.Move);
							return;
						}
					}
					else
					{
                        Pathfinding.NNConstraint nn = Pathfinding.NNConstraint.Default;
				        nn.area = (int)m_Control.rvoController.CurAreaID;
                        Pathfinding.NNInfo nearest = AstarPath.active.GetNearest(hit.point, nn);

						if(nearest.node != null && nearest.node.Walkable && Vector3.Distance(m_Control.myTransform.position, nearest.clampedPosition) > 1.5f)
						{
							m_Control.m_MoveTargetPos = nearest.clampedPosition;
							
							m_CarrotPicker.m_Trans.position = nearest.clampedPosition;
							m_CarrotPicker.VisibleCarrot();
							m_Control.ChangeState(eActorStateID.Move);
							return;
						}
					}
				}
			}
		}
	}
	protected override void UpdateAutoControl()
	{
	}
}

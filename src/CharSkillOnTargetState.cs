/*
 * Chases the action target until a skill can be used: CheckDistanceToTarget switches to SkillReady
 * when the target is within skill distance and in sight, and treasure boxes fall back to the base
 * distance rule. Each frame a nearer, different enemy becomes the target and restarts the state.
 * In auto control a click moves to MoveInAutoControl, and otherwise a priority system or the
 * nearest enemy picks the target.
 */
using UnityEngine;

public class CharSkillOnTargetState : CharOnTargetState
{
	public CharSkillOnTargetState():
	base()
	{
	}

	public override eActorStateID GetStateID ()
	{
		return eActorStateID.SkillOnTarget;
	}

	public override void OnDestroy(eActorStateID changingState)
	{
		// Only SkillReady and SkillOnTarget keep the booked summon; every other next state clears
		// it.
		switch(changingState)
		{
			case eActorStateID.SkillReady:
			case eActorStateID.SkillOnTarget:
			break;

			default:
			m_Control.bookedSummonID = 0;
			break;
		}

		if (m_Control.m_ActionTarget != null)
		{
			EnemyTargetEffect effect = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();
			if (effect != null)
				effect.DettachTargetEffect();
		}
	}

	public override void ChaUserControlUpdate()
	{
		Actor findEnemy = m_Control.FindEnemyByDistance();
		if (findEnemy != null && findEnemy != m_Control.m_ActionTarget)
		{
			m_Control.m_ActionTarget = findEnemy;
			// GetStateID() keeps subclasses in their own state when retargeting.
			m_Control.ChangeState(GetStateID());
		}
		else
		base.ChaUserControlUpdate();
	}

	protected bool DontUseSkillCheck()
	{
		if (m_Control.m_ActionTarget.actorType == ZenriMex.eActorType.TreasureBox)
		return true;

		return false;
	}

	protected override bool CheckDistanceToTarget ()
	{
		if (DontUseSkillCheck())
		return base.CheckDistanceToTarget();

		if (Vector3.Distance (m_Control.m_ActionTarget.myTransform.position, m_Control.myTransform.position) < m_Control.skillDistance
		    && m_Control.IsInshight (m_Control.m_ActionTarget)) {
			m_Control.ChangeState (eActorStateID.SkillReady);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns true only when a state change was made; false leaves the chase running.
	/// </summary>
	protected override bool UpdateAutoControl ()
	{
		if (UICamera.hoveredObject == null || UICamera.hoveredObject == UICamera.fallThrough) {
			if (Input.GetMouseButtonDown (0)) {
				RaycastHit hitInfo = ScreenPointToRay (true);
				if (hitInfo.collider != null) {
					if(hitInfo.collider.CompareTag("Ground"))
					{
						m_Control.m_MoveTargetPos = hitInfo.point;
						m_CarrotPicker.m_Trans.position = hitInfo.point;
						m_CarrotPicker.VisibleCarrot();
						m_Control.ChangeState(eActorStateID.MoveInAutoControl);
						return true;
					}
					else
					{
						Pathfinding.NNConstraint nn = Pathfinding.NNConstraint.Default;
						nn.area = (int)m_Control.rvoController.CurAreaID;
						Pathfinding.NNInfo nearInfo = AstarPath.active.GetNearest(hitInfo.point, nn);
						if(nearInfo.node != null && nearInfo.node.Walkable)
						{
							m_Control.m_MoveTargetPos = nearInfo.clampedPosition;
							m_CarrotPicker.m_Trans.position = nearInfo.clampedPosition;
							m_CarrotPicker.VisibleCarrot();
							m_Control.ChangeState(eActorStateID.MoveInAutoControl);
							return true;
						}
					}
				}
			}
		}
		
		// With a priority system, a new actor replaces the target only when bSkill is set; without
		// one, the nearest enemy replaces it, and no enemy clears the target and goes Idle.
		if (TargetPriority.instance != null)
		{
			bool bSkill = false;
			Actor nextActor = TargetPriority.instance.FindActorByPriority(m_Control.skillDistance, m_Control, m_Control.m_ActionTarget, out bSkill);
			if (nextActor != null)
			{
				if (m_Control.m_ActionTarget != nextActor)
				{
					if (bSkill)
					{
						m_Control.m_ActionTarget = nextActor;
						return false;
					}
				}
			}
		} 
		else 
		{
			Actor targetAct = m_Control.FindEnemyByDistance();
			if (targetAct != null)
			{
				if (targetAct != m_Control.m_ActionTarget) 
				{
					m_Control.m_ActionTarget = targetAct;
					return false;
				}
			}
			else
			{
				m_Control.m_ActionTarget = targetAct;
				m_Control.ChangeState(eActorStateID.Idle);
				return true;
			}
		}
		return false;
	}
}

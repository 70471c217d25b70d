/*
 * Runs a character's movement state. On entry the owner sends a state sync and, outside D-pad
 * mode, gives the target to the RVO controller and sends MoveTo; a remote copy sets the target
 * only when parented under "Scenario". Each frame the owned actor's input goes to the picking,
 * D-pad or auto handler, chosen by control mode. Update animates and spawns dust while speed is
 * positive. Reaching the target switches to Idle and finishes any pending FSM action.
 */
using UnityEngine;

public class CharMoveState : CharacterState 
{
	protected float		m_DeltaTime;
	protected bool		m_bCheckPicking;
	/// <summary>
	/// Sums Time.fixedDeltaTime per moving Update; dust spawns once the sum passes 0.2, then it
	/// resets.
	/// </summary>
	private float		m_DustDeltaTime;
	/// <summary>
	/// Last direction sent with ChangeMoveDir, so the D-pad handler sends only on change.
	/// </summary>
	private Vector3		m_OldMoveDirection = Vector3.zero;
	/// <summary>
	/// Guards the MovetoGate coroutine so auto control starts it once per entry; cleared on entry
	/// and in OnDestroy.
	/// </summary>
	private bool		m_bStartMoveGateCorutine;

	public CharMoveState() : base() {}

	public override eActorStateID GetStateID ()
	{
		return eActorStateID.Move;
	}
	
	public override void InitState(eActorStateID oldState)
	{
		if (m_Control.ADO.isMine)
		{
			SendStateSync();

			// D-pad mode steers every frame in UpdateDPadControl, so no target is set here; MoveTo
			// is sent only if SetTargetPos returns true.
			if ( m_Control.m_CurControlMode != ControlMode.DPad )
			if ( m_Control.rvoController.SetTargetPos(m_MoveTargetPos) )
			m_Control.ADO.Send ((ushort)ZenriMex.eActorSRFC.MoveTo, (ZenriMex.Target)0, m_Control.myTransform.position, m_MoveTargetPos);
		}
		else
		{
			if ( m_Control.myTransform.parent != null && m_Control.myTransform.parent.name == "Scenario" )
			m_Control.rvoController.SetTargetPos(m_MoveTargetPos);
		}

		// Resetting these means the move animation replays on the first moving Update and the gate
		// coroutine may start again.
		m_Control.m_ActionTarget = null;
		m_bPlayedAnim = false;
		m_bStartMoveGateCorutine = false;
		m_bCheckPicking = false;
	}

	public override void SendStateSync()
	{
		// Payload is position, destination and HP, tagged with GetStateID(), so subclasses such as
		// MoveInAutoControl send their own ID.
		object[] syncData = new object[] { m_Control.myTransform.position, m_MoveTargetPos, m_Control.NowHP };
		m_Control.ADO.Send((ushort)102, (ZenriMex.Target)0, (int)GetStateID(), syncData);	
	}
	
	public override void OnDestroy(eActorStateID changingState)
	{
		// Stops by the same name used in StartCoroutine("MovetoGate").
		m_Control.StopCoroutine("MovetoGate");
		m_bStartMoveGateCorutine = false;
	}

	
	public override void ChaUserControlUpdate() 
	{
		if (m_Control.ADO.isMine)
		{
			switch (m_Control.m_CurControlMode)
			{
				case ControlMode.Picking:
				{
					UpdatePickerControl();
				}break;
				
				case ControlMode.DPad:
				{
					UpdateDPadControl();
				}break;
				
				case ControlMode.Auto:
				{
					UpdateAutoControl();
				}break;
			}
		}
	}
	
	public override void Update() 
	{
		// Zero speed skips animation and dust alike, so dust time does not build up while
		// standing.
		if(m_Control.rvoController.Speed <= 0.0f)
		return;

		// Restarts the looping move animation on the first moving frame or after another animation
		// has ended.
		if( ! m_bPlayedAnim || ! m_Control.isPlayAnim)
		{
			m_Control.PlayAnimationByName(m_Control.MakeAnimName(eActorStateID.Move), true);
			m_bPlayedAnim = true;
		}

		// With a step of 0.02, the sum first exceeds 0.2 at about the eleventh call.
		m_DustDeltaTime += Time.fixedDeltaTime;
		if(m_DustDeltaTime > 0.2)
		{
			MakeDustEffect();
			m_DustDeltaTime = 0;	
		}
	}
	
	public override void OnTargetReached() 
	{
		m_Control.ChangeState(eActorStateID.Idle);

		// The pending FSM action is finished after the state change and cleared so it cannot
		// finish twice.
		if (m_FsmAction != null) 
		{
			m_FsmAction.Finish();
			m_FsmAction = null;
		}
	}

	protected void MakeDustEffect() 
	{
		if(m_Control.isMine)
		{
			// Only the owning client spawns dust; parenting and a zero local position make it
			// follow the character.
			GameObject _go = EffectPool.Create (m_Control.DustEffectPrefab, m_Control.myTransform.position, m_Control.myTransform.rotation);
			_go.transform.parent = m_Control.myTransform;
			_go.transform.localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Press, hold and release are handled apart: a press can pick an enemy, an NPC or a spot, a
	/// hold keeps retargeting, and a release moves only to a point more than 1.5 units away.
	/// </summary>
	private void UpdatePickerControl() 
	{
		// A hidden picker marker suspends click-to-move; a null picker does not.
		if( m_CarrotPicker != null && ! m_CarrotPicker.gameObject.activeSelf)
		return;

		// Clicks over UI widgets are ignored; only nothing or the fall-through object counts as
		// the world.
		if (UICamera.hoveredObject == null || UICamera.hoveredObject == UICamera.fallThrough) 
		{
			if (Input.GetMouseButtonDown (0)) 
			{
				RaycastHit hitInfo = ScreenPointToRay(false);
				if ( hitInfo.collider != null)
				{
					// 액터
					if(hitInfo.collider.CompareTag("Actor"))
					{
						// Taking Actor from the root lets hits on child colliders resolve to the
						// whole actor.
						Actor newActor = hitInfo.collider.gameObject.transform.root.GetComponent<Actor>();
						if(m_Control.IsEnemy(newActor))
						{
							m_CarrotPicker.HideCarrot();
							m_Control.m_ActionTarget = newActor;
							m_Control.ChangeState(eActorStateID.OnTarget);
						}
					}
					// 땅
					else if(hitInfo.collider.CompareTag("Ground"))
					{
						m_CarrotPicker.VisibleCarrot();
						m_Control.m_MoveTargetPos = hitInfo.point;
						m_CarrotPicker.m_Trans.position = hitInfo.point;
						
						if( m_Control.rvoController.SetTargetPos(m_MoveTargetPos) )
						m_Control.ADO.Send ((ushort)ZenriMex.eActorSRFC.MoveTo, (ZenriMex.Target)0, m_Control.myTransform.position, m_MoveTargetPos);
						
					}
					// NPC
					else if(hitInfo.collider.CompareTag("Npc"))
					{
						m_CarrotPicker.HideCarrot();
						MyQuestMgr.Instance.CheckNpc(hitInfo.collider.name);
					}
					else
					{
						// Other colliders map to the nearest node in the character's current area;
						// e.g. a wall click resolves to a clamped node position, used only if over
						// 1.5 units away.
						Pathfinding.NNConstraint nn = Pathfinding.NNConstraint.Default;
						nn.area = (int)m_Control.rvoController.CurAreaID;
						Pathfinding.NNInfo nearInfo = AstarPath.active.GetNearest(hitInfo.point, nn);
						if(nearInfo.node != null && nearInfo.node.Walkable && Vector3.Distance(m_Control.myTransform.position, nearInfo.clampedPosition) > 1.5f)
						{
							m_Control.m_MoveTargetPos = nearInfo.clampedPosition;
							m_CarrotPicker.m_Trans.position = nearInfo.clampedPosition;
							m_CarrotPicker.VisibleCarrot();

							if( m_Control.rvoController.SetTargetPos(m_MoveTargetPos) )
							m_Control.ADO.Send ((ushort)ZenriMex.eActorSRFC.MoveTo, (ZenriMex.Target)0, m_Control.myTransform.position, m_MoveTargetPos);
						}
					}
				}
			}
			else if(Input.GetMouseButton(0))
			{
				RaycastHit hitInfo = ScreenPointToRay(true);
				if ( hitInfo.collider != null)
				{
					// 땅
					if(hitInfo.collider.CompareTag("Ground"))
					{
						m_Control.m_MoveTargetPos = hitInfo.point;
						m_CarrotPicker.m_Trans.position = hitInfo.point;
						m_CarrotPicker.VisibleCarrot();

						if( m_Control.rvoController.SetTargetPos(m_MoveTargetPos) )
						m_Control.Send ((ushort)ZenriMex.eActorSRFC.MoveTo, (ZenriMex.Target)0, m_Control.myTransform.position, m_MoveTargetPos);
					}
					else
					{
						Pathfinding.NNConstraint nn = Pathfinding.NNConstraint.Default;
						nn.area = (int)m_Control.rvoController.CurAreaID;
						Pathfinding.NNInfo nearInfo = AstarPath.active.GetNearest(hitInfo.point, nn);
						if(nearInfo.node.Walkable)
						{
							m_Control.m_MoveTargetPos = nearInfo.clampedPosition;
							m_CarrotPicker.m_Trans.position = nearInfo.clampedPosition;
							m_CarrotPicker.VisibleCarrot();

							if( m_Control.rvoController.SetTargetPos(m_MoveTargetPos) )
							m_Control.ADO.Send ((ushort)ZenriMex.eActorSRFC.MoveTo, (ZenriMex.Target)0, m_Control.myTransform.position, m_MoveTargetPos);
						}
					}
				}
			}
			else if(Input.GetMouseButtonUp(0))
			{
				RaycastHit hitInfo = ScreenPointToRay(false);
				if ( hitInfo.collider != null)
				{
					// 땅
					if(hitInfo.collider.CompareTag("Ground"))
					{
						// The target is stored even when too close; within 1.5 units only the
						// marker is hidden and nothing moves.
						m_Control.m_MoveTargetPos = hitInfo.point;
						
						if(Vector3.Distance(m_Control.myTransform.position, m_MoveTargetPos) > 1.5f)
						{
							m_CarrotPicker.VisibleCarrot();
							
							if( m_Control.rvoController.SetTargetPos(m_MoveTargetPos) )
							m_Control.Send ((ushort)ZenriMex.eActorSRFC.MoveTo, (ZenriMex.Target)0, m_Control.myTransform.position, m_MoveTargetPos);
						}
						else
						{
							m_CarrotPicker.HideCarrot();
						}
					}
					else
					{
						Pathfinding.NNConstraint nn = Pathfinding.NNConstraint.Default;
						nn.area = (int)m_Control.rvoController.CurAreaID;
						Pathfinding.NNInfo nearInfo = AstarPath.active.GetNearest(hitInfo.point, nn);
						if(nearInfo.node.Walkable && Vector3.Distance(m_Control.myTransform.position, nearInfo.clampedPosition) > 1.5f)
						{
							m_Control.m_MoveTargetPos = nearInfo.clampedPosition;
							m_CarrotPicker.m_Trans.position = nearInfo.clampedPosition;
							m_CarrotPicker.VisibleCarrot();
							
							if( m_Control.rvoController.SetTargetPos(m_MoveTargetPos) )
							m_Control.ADO.Send ((ushort)ZenriMex.eActorSRFC.MoveTo, (ZenriMex.Target)0, m_Control.myTransform.position, m_MoveTargetPos);
						}
						else
						{
							m_CarrotPicker.HideCarrot();
						}
					}
				}
			}
		}
	}
	
	private void UpdateDPadControl()
	{
		// The attack button overrides movement and leaves the move state at once.
		if (AttackBtn.IsDownAttackBtn)
		{
			m_Control.ChangeState(eActorStateID.Attack);
			return;
		}
		
		// Updates m_MoveTargetPos from the D-pad before it is passed to MoveToNonePathFind while
		// the mouse is down.
		UpdateDPadTargetPos();
		
		if (UICamera.hoveredObject == null || UICamera.hoveredObject == UICamera.fallThrough)
		{
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
			{	
				m_Control.rvoController.MoveToNonePathFind (m_Control.m_MoveTargetPos);
			}
			else if (Input.GetMouseButtonUp(0))
			{
				m_Control.ChangeState(eActorStateID.Idle);
			}
		}
		
		// Unity's Vector3 inequality is approximate, so tiny direction jitter sends nothing.
		if (m_MoveDir != m_OldMoveDirection )
		{
			m_Control.Send ((ushort)ZenriMex.eActorSRFC.ChangeMoveDir, (ZenriMex.Target)0, m_Control.myTransform.position, m_MoveDir);
			m_OldMoveDirection = m_MoveDir;
		}
	}	
	
	private void UpdateAutoControl () 
	{
		// A click here hands over to MoveInAutoControl; otherwise enemy, final target and gate are
		// checked in that order.
		if (UICamera.hoveredObject == null || UICamera.hoveredObject == UICamera.fallThrough) 
		{
			if (Input.GetMouseButtonDown (0)) 
			{
				RaycastHit hitInfo = ScreenPointToRay(true);
				if ( hitInfo.collider != null)
				{
					if(hitInfo.collider.CompareTag("Ground"))
					{
						m_Control.m_MoveTargetPos = hitInfo.point;
						m_CarrotPicker.m_Trans.position = hitInfo.point;
						m_CarrotPicker.VisibleCarrot();
						m_Control.ChangeState(eActorStateID.MoveInAutoControl);
						return;
					}
					else
					{
						Pathfinding.NNConstraint nn = Pathfinding.NNConstraint.Default;
						nn.area = (int)m_Control.rvoController.CurAreaID;
						Pathfinding.NNInfo nearInfo = AstarPath.active.GetNearest(hitInfo.point, nn);
						if(nearInfo.node.Walkable)
						{
							m_Control.m_MoveTargetPos = nearInfo.clampedPosition;
							m_CarrotPicker.m_Trans.position = nearInfo.clampedPosition;
							m_CarrotPicker.VisibleCarrot();
							m_Control.ChangeState(eActorStateID.MoveInAutoControl);
							return;
						}
					}
				}
			}
		}
		
		// InitState clears m_ActionTarget, so an enemy found here normally differs and switches to
		// OnTarget.
		Actor findEnemy = m_Control.FindEnemyByDistance();
		if (findEnemy != null && findEnemy != m_Control.m_ActionTarget)
		{
			m_Control.m_ActionTarget = findEnemy;
			m_Control.ChangeState(eActorStateID.OnTarget);
			return;
		}

		// Walking to the game controller's final target (the portal) needs no gate.
		if (m_Control.FinalTargetExisted)
			return;

		// In PVE the character idles until the dungeon gate is open; other game types go on to the
		// gate coroutine.
		if (ZenriMex.ZenriMexMgr.gameOpenType == ZenriMex.eGameOpenType.PVE && !DungeonMgr.IsGateOpened())
		{
			m_Control.ChangeState(eActorStateID.Idle);
			return;
		}

		// 게이트 오픈
		if (!m_bStartMoveGateCorutine)
		{
			m_Control.StartCoroutine("MovetoGate");
			m_bStartMoveGateCorutine = true;
		}
	}
}

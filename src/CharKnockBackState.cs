/*
 * Pushes a character away from an attacker, then hands it on. InitState saves movement settings,
 * boosts speed to 30 and disables turning and avoidance; DoKnockBack picks a point 5 units out,
 * plays a hit animation, syncs and starts a direct move. Update slows the push until 4 units are
 * covered or the ground is unwalkable, then waits for the animation before choosing GetUp, a buff
 * state, OnTarget or Idle. OnDestroy restores what InitState saved.
 */
using UnityEngine;
using ZenriMex;

public class CharKnockBackState : CharacterState
{
	private float	m_Speed;
	private float	m_AddSpeed;
	private int		m_OldTurningSpeed;
	/// <summary>
	/// 1 marks a heavy hit: Dmg01 animation followed by GetUp; any other value plays Hit and skips
	/// GetUp.
	/// </summary>
	private int		m_HitType;
	
	private float	m_StartTIme;
	private Vector3	m_KnockStartPos;
	/// <summary>
	/// False while the push is still moving; OnTargetReached sets it, switching Update to choosing
	/// the next state.
	/// </summary>
	protected bool	m_bChangeIdleState;
	
	private int		m_OldMaxNeighbours;
	
    public CharKnockBackState()
    {
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.KnockBack;
    }

    public override void InitState(eActorStateID oldState)
    {
		m_Speed = 30.0f;
		
		m_OldMaxNeighbours = m_Control.rvoController.MaxNeighbours;
		
		m_OldTurningSpeed	= m_Control.rvoController.turningSpeed;
		m_Control.rvoController.StopMoving();
		// The boost is the gap between the knockback speed and the current speed; moving at 6
		// gives 30 - 6 = 24.
		m_AddSpeed = m_Speed - m_Control.rvoController.realSpeed;
		m_Control.rvoController.AddSpeed(m_AddSpeed);
		m_Control.rvoController.turningSpeed = 0;
		m_Control.rvoController.MaxNeighbours = 0;
		
		m_KnockStartPos = m_Control.myTransform.position;
		m_StartTIme		= Time.time;
		m_bChangeIdleState = false;
    }

    public override void OnDestroy(eActorStateID changingState)
    {
		m_Control.rvoController.StopMoving();
		m_Control.rvoController.AddSpeed(m_AddSpeed * -1.0f);
		m_Control.rvoController.MaxNeighbours = m_OldMaxNeighbours;
		
		m_Control.rvoController.turningSpeed = m_OldTurningSpeed;
    }

    public override void Update()
    {
		if(m_bChangeIdleState == false)
		{
			// The previous frame's boost is removed before a new one is added, so boosts do not
			// pile up.
			m_Control.rvoController.AddSpeed(m_AddSpeed * -1.0f);
			
			// The cut grows with total elapsed time: at 0.1 s it removes 2 per frame, at 0.5 s it
			// removes 10, and speed is clamped at 18.
			m_Speed -= (Time.time - m_StartTIme) * 20.0f;
			if (m_Speed < 18.0f)
			{
				m_Speed = 18.0f;
			}
			
			m_AddSpeed = m_Speed - m_Control.rvoController.realSpeed;
			m_Control.rvoController.AddSpeed(m_AddSpeed);

			// The push stops after 4 units even though the target lies 5 units out, or earlier on
			// an unwalkable node.
			if(Vector3.Distance(m_KnockStartPos, m_Control.myTransform.position) >= 4.0f)
			{
				OnTargetReached();
			}
			else if(AstarPath.active.GetNearest(m_Control.myTransform.position).node.Walkable == false)
			{
				OnTargetReached();
			}
			
			return;
		}

		if((m_Control.isMine == true) && (m_Control.isPlayAnim == false))
		{
			if(m_HitType == 1)
			{
				m_Control.ChangeState(eActorStateID.GetUp);
			}
			else
			{
				MesmerizeBuff buff = m_Control.CurMesBuff;
				if(buff != null)
				{
					if((buff.BufOptID == eBuffOptionID.Stun) || (buff.BufOptID == eBuffOptionID.Paralysis))
					{
						m_Control.ChangeState(eActorStateID.Stun);
						return;
					}
					else if(buff.BufOptID == eBuffOptionID.Confusion)
					{
						m_Control.ChangeState(eActorStateID.Confusion);
						return;
					}
					else if(buff.BufOptID == eBuffOptionID.Sleep)
					{
						m_Control.ChangeState(eActorStateID.Sleep);
						return;
					}
					else if(buff.BufOptID == eBuffOptionID.UnMovevle)
					{
						m_Control.ChangeState(eActorStateID.Unmovable);
						return;
					}
				}
				
					if((m_Control.m_ActionTarget != null)
						&& (m_Control.m_ActionTarget.CurStateID != eActorStateID.Die))
					{
						m_Control.ChangeState(eActorStateID.OnTarget);
					}
					else
					{
						m_Control.ChangeState(eActorStateID.Idle);
					}
			}
		}
    }
	
	public override void SendStateSync()
	{
		object[] param = new object[2];
		param[0] = m_Control.myTransform.position;
		param[1] = m_Control.NowHP;
		
		m_Control.ADO.Send((ushort)eActorSRFC.SyncState, Target.Server, (int)GetStateID(), param);
	}
	
	public void DoKnockBack(Actor Attacker, int hitType)
	{
		if(m_Control.ADO.isMine == true)
		{
			// Blends away-from-attacker with the attacker's facing; an attacker at the origin
			// facing +z and a victim at (0,0,2) give direction (0,0,1) and target (0,0,7).
			m_Control.m_MoveTargetPos = m_Control.myTransform.position + ((m_Control.myTransform.position - Attacker.myTransform.position).normalized + Attacker.myTransform.forward.normalized).normalized * 5.0f;
			m_HitType = hitType;
			
			if(m_HitType == 1)
				m_Control.PlayAnimationByName("Dmg01", true);
			else
				m_Control.PlayAnimationByName("Hit", false);

			if(m_Control.ai == null)
			{
				SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Knockback);
			}
			
			SendStateSync();
			
			// m_bDirectMove is set and the move broadcast only when the controller accepts the
			// direct-move target.
			if(m_Control.rvoController.SetTargetForDirectMove(m_MoveTargetPos) == true)
			{
				m_Control.m_bDirectMove = true;
				
				m_Control.ADO.Send((ushort)eActorSRFC.MoveToDirect, Target.Server, 
					m_Control.myTransform.position, 
					m_MoveTargetPos);
			}
		}
		
		// An AI-driven character drops its current action and its AI is stopped for the knockback.
		if(m_Control.ai != null)
		{
			m_Control.ai.FinishAction();
			m_Control.ai.StopAI();
		}
	}

	public override void OnTargetReached()
	{
		if(m_bChangeIdleState == false)
		{
			m_bChangeIdleState = true;
		}
	}
}

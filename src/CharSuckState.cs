/*
 * Drags a character onto the line of an attacker's skill, then returns it to normal play. DoSuck
 * finds the nearest point on that line, sets a speed boost and starts the move through SetMove;
 * OnTargetReached marks arrival. Update waits for three seconds and arrival before the owner picks
 * a buff state, OnTarget or Idle. Avoidance and mesmerize are off during the pull and restored in
 * OnDestroy.
 */
using UnityEngine;
using ZenriMex;

public class CharSuckState : CharacterState
{

	protected float m_DelayTime		= 0.5f;
	protected float m_Factor		= 0.33f;
	
	protected float m_PassTime;
	protected Vector3 m_TargetPos;
	protected Vector3 m_StartPos;
	protected Vector3 m_SkillDir;
	protected float m_OldRadius;
	protected float m_addSpeed;
	
	protected bool m_bChangeIdleState;
	protected bool m_bReached;
	
	
    public CharSuckState()
    {
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Suck;
    }

    public override void InitState(eActorStateID oldState)
    {
		m_Control.rvoController.StopMoving();
		
		m_Control.rvoController.MaxNeighbours = 0;
		
		m_bChangeIdleState = false;
		m_bReached =false;
		
		m_PassTime = 0.0f;
		
		m_Control.m_bEnbalMez = false;
		
		if(m_Control.isMine == false)
		{
			// Non-owners take the boost from the control's m_AddMoveSpeed, so OnDestroy removes
			// the matching amount.
			m_addSpeed = m_Control.m_AddMoveSpeed;
		}
    }
	
	public override void SendStateSync()
	{
		object[] param = new object[2];
		param[0] = m_Control.myTransform.position;
		param[1] = m_addSpeed;
		
		m_Control.ADO.Send((ushort)eActorSRFC.SyncState, Target.Server, (int)GetStateID(), param);
	}

    public override void Update()
    {
		m_PassTime += Time.fixedDeltaTime;
		// Both are required: at least 3 s of fixed steps since entry and the move reported as
		// reached.
		if((m_PassTime >= 3.0f) && (m_bReached == true) && (m_Control.isMine == true))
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
			
			if(m_Control.m_ActionTarget != null)
			{
				m_Control.ChangeState(eActorStateID.OnTarget);
			}
			else
			{
				m_Control.ChangeState(eActorStateID.Idle);
			}
		}

		if(m_Control.isPlayAnim == false)
			m_Control.PlayAnimationByName("Idle", false);
    }

	public void DoSuck(Vector3 skillDir, Vector3 attackerPos)
	{
		m_SkillDir = skillDir.normalized;

		// Projects the character onto the skill line; attacker at the origin, direction +z and
		// character at (3,0,4) give target (0,0,4), distance 3 and boost 2.4 minus base speed.
		m_TargetPos = attackerPos + m_SkillDir * Vector3.Dot(m_SkillDir, m_Control.myTransform.position - attackerPos);
		
		m_StartPos = m_Control.myTransform.position;

		float distance = Vector3.Distance(m_StartPos, m_TargetPos);

		float factor = 0.8f;
		m_addSpeed = distance * factor - m_Control.rvoController.baseSpeed;

		m_Control.rvoController.AddSpeed(m_addSpeed);
		
		if(m_Control.ai != null)
		{
			m_Control.ai.FinishAction();
			m_Control.ai.StopAI();
		}
		SetMove(distance);		
    }

	protected void SetMove(float distance)
	{
		if(m_Control.isMine == true)
		{
			SendStateSync();
			
			// If the direct move is refused, the pull counts as already reached.
			if(m_Control.rvoController.SetTargetForDirectMove(m_TargetPos) == true)
			{
				m_Control.m_bDirectMove = true;
				
				m_Control.ADO.Send((ushort)eActorSRFC.MoveToDirect, Target.Server, 
					m_StartPos, 
					m_TargetPos);
			} else {
				OnTargetReached();
			}
		}
		
		// Short pulls count as reached at once: distance 1.4 gives 0.98, which is at most 1.
		if(distance * 0.7f <= 1.0f)
		{
			OnTargetReached();
		}
	}

	public override void OnTargetReached()
	{
		m_bReached = true;
	}
	
    public override void OnDestroy(eActorStateID changingState)
    {
		m_Control.rvoController.StopMoving();
		m_Control.rvoController.AddSpeed(m_addSpeed * -1.0f);
		
		// Avoidance is restored to a fixed 10 neighbours.
		m_Control.rvoController.MaxNeighbours = 10;
		
		m_Control.m_bEnbalMez = true;
    }
	
	public override void ChaUserControlUpdate ()
	{
	}
}

/*
 * Plays the get-up animation after a heavy knockback and, once it ends, sends the owning character
 * to the state its mesmerize buff or target calls for.
 */
using UnityEngine;
using ZenriMex;

public class CharGetUpState : CharacterState
{
    public CharGetUpState()
    {
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.GetUp;
    }

    public override void InitState(eActorStateID oldState)
    {
		// Movement stops so the get-up plays in place; the owner then syncs the state to the
		// server.
		m_Control.rvoController.StopMoving();
		
		m_Control.PlayAnimationByName("Getup", true);
		
		if(m_Control.isMine == true)
			SendStateSync();
    }
	
	public override void SendStateSync()
	{
		object[] param = new object[2];
		param[0] = m_Control.myTransform.position;
		param[1] = m_Control.NowHP;
		
		m_Control.Send((ushort)eActorSRFC.SyncState, Target.Server, (int)GetStateID(), param);
	}

    public override void Update()
    {
		// Only the owner picks the next state, and only after the animation has finished.
		if((m_Control.isPlayAnim == false) && (m_Control.isMine == true))
		{
			MesmerizeBuff buff = m_Control.CurMesBuff;
			if(buff != null)
			{
				// A buff comes first: Stun and Paralysis both lead to Stun, while Confusion, Sleep
				// and UnMovevle each map to their own state.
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
			
				// Without a disabling buff, a living action target resumes combat through
				// OnTarget; otherwise the character goes Idle.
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
	
	public override void ChaUserControlUpdate()
	{
	}

    public override void OnDestroy(eActorStateID changingState)
    {
    }
}

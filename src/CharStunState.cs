/*
 * Holds a character in place while stunned: movement and AI stop on entry, the network owner syncs
 * its position, and the first Update plays the Stu animation once.
 */
using UnityEngine;
using ZenriMex;

public class CharStunState : CharacterState
{
    public CharStunState()
    {
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Stun;
    }

    public override void InitState(eActorStateID oldState)
    {
		m_Control.rvoController.StopMoving();
		// Reset on every entry so each new stun plays the animation again.
		m_bPlayedAnim = false;
		
		if(m_Control.ai != null)
		{
			m_Control.ai.FinishAction();
			m_Control.ai.StopAI();
		}
		
		if(m_Control.ADO.isMine)
			SendStateSync();
    }
	
	public override void SendStateSync()
	{
		object[] param = new object[1];
		param[0] = m_Control.myTransform.position;
		
		m_Control.ADO.Send((ushort)eActorSRFC.SyncState, Target.Server, (int)GetStateID(), param);
	}
	
    public override void Update()
    {
		if(m_bPlayedAnim == false)
		{
			m_Control.PlayAnimationByName("Stu", false);
			
			m_bPlayedAnim = true;
		}
    }

    public override void OnDestroy(eActorStateID changingState)
    {
    }
	
	public override void ChaUserControlUpdate ()
	{
	}
}

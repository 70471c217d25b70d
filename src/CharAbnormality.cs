/*
 * A character state that does nothing on entry or per frame and only reports position and current
 * HP to the server.
 */
using UnityEngine;
using ZenriMex;

public class CharAbnormality : CharacterState
{
    public CharAbnormality()
    {
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Abnormality;
    }

    public override void InitState(eActorStateID oldState)
    {
    }

    public override void SendStateSync()
    {
		// Fills slots 0 and 2, the same positions the gate-on sync uses for position and HP.
		object[] param = new object[3];
		param[0] = m_Control.myTransform.position;
		param[2] = m_Control.NowHP;
		
		m_Control.ADO.Send((ushort)eActorSRFC.SyncState, Target.Server, (int)GetStateID(), param);
    }
	
	public override void ChaUserControlUpdate ()
	{
	}
}

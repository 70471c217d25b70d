/*
 * Placeholder state for an NPC in the Abnormality state. On entry the host broadcasts a
 * position-only sync, and each Action tick returns 0.1 without changing anything.
 */
using UnityEngine;
using ZenriMex;

public class NpcAbnormalityState : NpcState
{
    public NpcAbnormalityState()
    { 
    
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Abnormality;
    }

    public override void SendStateSync()
    {
        // The payload is the state ID as an int, followed by a nested array holding only the
        // current position. Other states add their own fields to this nested array.
        npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.All, new object[] { (int)GetStateID(), new object[] { npc.myTransform.position } });
    }

    public override void InitState(eActorStateID oldState)
    {
        if (ZenriMexMgr.IsHost == true)
        {
            SendStateSync();
        }        
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        
    }

	public override float Action()
	{               
        return 0.1f;
	}
}

/*
 * Sends an NPC back to its start position. Entry drops it from the target list, clears its target
 * and restores full HP. The host syncs the state and, if a path to StartPos is accepted,
 * broadcasts the MoveTo. On arrival the host switches to Idle and any AI is told the action
 * finished and the NPC returned; meanwhile Action keeps the return animation looping.
 */
using UnityEngine;
using ZenriMex;

public class NpcReturnState : NpcState
{
    public NpcReturnState()
    {

    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Return;
    }

    public override void SendStateSync()
    {
        npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.All, new object[] { (int)eActorStateID.Return, new object[] { npc.myTransform.position } });
    }

    public override void InitState(eActorStateID oldState)
    {
        GameMgr.Instance.RemoveTargetList(npc);
        npc.m_ActionTarget = null;
        npc.SetMaxHP();

        if (ZenriMexMgr.IsHost == true)
        {
            SendStateSync();

            if (ZenriMexMgr.IsHost == true)
            {
                if (npc.rvoController.SetTargetPos((Vector3)npc.StartPos) == true)
                {
                    npc.ADO.Send((ushort)eActorSRFC.MoveTo, Target.All, new object[] { npc.myTransform.position, npc.StartPos });
                }
            }
        }
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        
    }

    public override float Action()
    {
        if (npc.IsPlayingAnim() == false)
        {
            npc.PlayAnimation(eActorStateID.Return);
        }
        
        return 0.5f;
    }

    public override void OnTargetReached()
    {
        if (ZenriMexMgr.IsHost == true)
        {
            npc.ChangeState(eActorStateID.Idle);
        }

        // Runs on every peer, not only the host, so each copy's AI gets FinishAction and OnReturn.
        if (npc.ai != null)
        {
            npc.ai.FinishAction();
            npc.ai.OnReturn();
        }    
    }
}

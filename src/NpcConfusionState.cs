/*
 * Makes a confused NPC wander. On entry and on each arrival, the host turns it to a random
 * heading, sets a point two units ahead and broadcasts MoveTo. Entry also finishes the AI action
 * and calls StopAI(true), and exit calls StopAI().
 */
using ZenriMex;
using ProtoData;
using UnityEngine;

public class NpcConfusionState : NpcState
{
    Vector3      m_MovePos       = Vector3.zero;
	
    public NpcConfusionState()
    {

    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Confusion;
    }

    public override void SendStateSync()
    {
        // The payload is position only.
        object[] objs = new object[1] { npc.myTransform.position };

        npc.ADO.Send((ushort)ZenriMex.eActorSRFC.SyncState, Target.AllClients, (int)eActorStateID.Confusion, objs);
    }
	
    public override void InitState(eActorStateID oldState)
    {
        npc.PlayAnimation(eActorStateID.OnTarget);

        if (ZenriMexMgr.IsHost)
        {
            SetRandomMoveTarget();
            SendStateSync();
            if (npc.rvoController.SetTargetPos(m_MovePos) == true)
            {
                npc.ADO.Send((ushort)ZenriMex.eActorSRFC.MoveTo, Target.AllClients, (object)npc.myTransform.position, (object)m_MovePos);
            }

            if (npc.ai != null)
            {
                npc.ai.FinishAction();
                npc.ai.StopAI(true);
            }
        }
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        if (npc.ai != null)
        {
            npc.ai.StopAI();
        }
    }

    public override float Action()
    {
        // Restarts the run animation whenever playback stops, so the wandering stays animated.
        if (npc.IsPlayingAnim() == false)
        {
            npc.PlayAnimation(eActorStateID.OnTarget);
        }
        
        return 0.0f;
    }

    public override void OnTargetReached()
    {
        if (ZenriMexMgr.IsHost)
        {
            SetRandomMoveTarget();

            if (npc.rvoController.SetTargetPos(m_MovePos) == true)
            {
                npc.ADO.Send((ushort)ZenriMex.eActorSRFC.MoveTo, Target.AllClients, (object)npc.myTransform.position, (object)m_MovePos);
            }
        }
    }

    private void SetRandomMoveTarget()
    {
        // The integer overload of Random.Range excludes its maximum, so the turn is a whole number
        // of degrees from 0 to 360, added to the current heading.
        npc.myTransform.Rotate(Vector3.up, Random.Range(0, 361));

        // Example: at (0,0,0) and facing +x after the turn, m_MovePos is (2,0,0).
        m_MovePos = npc.myTransform.position + npc.myTransform.forward.normalized * 2.0f;
    }
}

/*
 * Short flinch state. Entry stops movement, plays the hit animation and lets the host sync the
 * position. From 0.4 seconds after entry, every Action tick calls CheckTarget.
 */
using UnityEngine;
using ZenriMex;

public class NpcHitState : NpcState
{
    private float m_PassTime = 0;
    private float m_EndTime = 0;

    public NpcHitState()
    {

    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Hit;
    }

    public override void SendStateSync()
    {
        npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.All, new object[] { (int)eActorStateID.Hit, new object[] { npc.myTransform.position } });
    }

    public override void InitState(eActorStateID oldState)
    {
        if (ZenriMexMgr.IsHost == true)
        {
            SendStateSync();
        }

        m_PassTime = 0;
        m_EndTime = 0.4f;
       
        npc.rvoController.StopMoving();

        npc.PlayHitAnim();
    }

    public override void OnDestroy(eActorStateID changingState)
    {

    }

    public override float Action()
    {
        // Elapsed time accumulates per frame from 0, and is reset on each entry.
        m_PassTime += Time.deltaTime;
        if (m_PassTime >= m_EndTime)
        {
            CheckTarget();            
        }
        
        return 0f;
    }
}

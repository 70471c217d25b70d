/*
 * Idle state for a treasure box that does nothing: no entry work, no state sync and no teardown,
 * and Action returns 10 every time.
 */
using UnityEngine;

 public class TreasureBoxIdle : NpcState
{
    public override eActorStateID GetStateID()
    {
        return eActorStateID.Idle;
    }

    public override void InitState(eActorStateID oldState) {}
    public override void SendStateSync() {}

    public override void OnDestroy(eActorStateID changingState)
    {
        // Nothing.
    }

    public override float Action()
    {   
        return 10.0f;
    }
}

/*
 * Parks an actor while a UI mode is active. The owning client broadcasts the state with the
 * actor's position, and the actor stops its path movement on entry.
 */
using UnityEngine;

public class CharUIStateMode : CharacterState
{
    //-------------------------------------------------
    override public eActorStateID GetStateID()
    {
        return eActorStateID.UIMode;
    }

    //-------------------------------------------------
    override public void InitState(eActorStateID oldState)
    {
        if (m_Control.isMine)
        {
            SendStateSync();
        }
        // This runs on every client, not only the owner, so remote copies stop too.
        m_Control.rvoController.StopMoving();
    }

    //-------------------------------------------------
    override public void SendStateSync()
    {
        m_Control.ADO.Send((int)ZenriMex.eActorSRFC.SyncState, ZenriMex.Target.Others, (int)GetStateID(), new object[] { m_Control.myTransform.position });
    }
    //-------------------------------------------------
    override public void OnTargetReached()
    {

    }
    //-------------------------------------------------
    override public void OnDestroy(eActorStateID changingState)
    {

    }
}

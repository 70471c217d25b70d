/*
 * Puts an actor into a camera-event pause. On entry, the owning client broadcasts the state with
 * the actor's position. The first Update after entry plays the idle animation once; m_bPlayedAnim
 * keeps it from restarting every frame.
 */
using UnityEngine;

public class CharCameraEventState : CharacterState
{
    //-------------------------------------------------
    override public eActorStateID GetStateID()	
    {
        return eActorStateID.CameraEvent;
    }   
    
    //-------------------------------------------------
    override public void InitState(eActorStateID oldState)
    {
        if (m_Control.isMine)
        {
            SendStateSync();
        }
        // This is reset on every entry, so the idle animation plays again after the state is
        // re-entered.
        m_bPlayedAnim = false;
    }

    //-------------------------------------------------
    override public void Update()
    {
        if (m_bPlayedAnim == false)
        {
            m_Control.PlayAnimationByName(m_Control.MakeAnimName(eActorStateID.Idle), true);
            m_bPlayedAnim = true;
        }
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

/*
 * Camera actor that, on entry, starts a pulse-type event move whose distance is 20% of the view's
 * diagonal at the current control distance. Once the Move event flag clears, it switches the
 * camera to no actor.
 */
using UnityEngine;

public class CameraActorTownChatHide : CameraActor 
{
    object[] eventMoveValues = new object[3];

    public CameraActorTownChatHide() { }

    public override void Enter(System.Object arg1, System.Object arg2)
    {
        m_bControlUpdate = true;

        if (m_camMgr.MainCamera != null)
        {
            Vector3[] CamFrust = NGUITools.GetWorldCorners(m_camMgr.MainCamera, m_camMgr.ControlCam.nowDistance);

            // Corners 0 and 2 are diagonal, so a 10-unit diagonal gives a move distance of 2.
            float CamDistance = Vector3.Distance(CamFrust[0], CamFrust[2]) * 0.2f;

            eventMoveValues[0] = CameraMgr.eEventMoveType.Pulse;
            eventMoveValues[1] = CamDistance;
            eventMoveValues[2] = 3.0f;
            m_camMgr.EventMove(eventMoveValues);
        }
    }
    public override void Update()
    {
        if ((m_camMgr.m_eCamEvent & CameraMgr.eCameraEvent.Move) == 0)
        {
            m_camMgr.CameraActorChange(CameraMgr.eCameraActor.None, null, null);
        }
    }

    public override void Exit()
    {
    }
}

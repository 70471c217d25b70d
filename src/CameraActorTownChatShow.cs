/*
 * Camera actor that, on entry, starts a rightward event move sized to 20% of the view's diagonal
 * at the current control distance. Update and Exit do nothing, so the actor stays active until
 * something else changes it.
 */
using UnityEngine;

public class CameraActorTownChatShow : CameraActor 
{
    object[] eventMoveValues = new object[3];

    public CameraActorTownChatShow() { }

    public override void Enter(System.Object arg1, System.Object arg2)
    {        
        m_bControlUpdate = true;
        if (m_camMgr.MainCamera != null)
        {
            Vector3[] CamFrust = NGUITools.GetWorldCorners(m_camMgr.MainCamera, m_camMgr.ControlCam.nowDistance);

            float CamDistance = Vector3.Distance(CamFrust[0], CamFrust[2]) * 0.2f;
           
            eventMoveValues[0] = CameraMgr.eEventMoveType.Right;
            eventMoveValues[1] = CamDistance;
            eventMoveValues[2] = 3.0f;
            m_camMgr.EventMove(eventMoveValues);
        }
    }

    public override void Update()
    {
    }

    public override void Exit()
    {
    }
}

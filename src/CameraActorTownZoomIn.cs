/*
 * Camera actor that, on entry, requests an event zoom toward a field of view narrower than the
 * default by CameraFOVInOutValue.
 */
using UnityEngine;

public class CameraActorTownZoomIn : CameraActor 
{
    object[] eventZoomValues = new object[3];

    public CameraActorTownZoomIn() { }

    public override void Enter(System.Object arg1, System.Object arg2)
    {
        m_bControlUpdate = true;
        if (m_camMgr.MainCamera != null)
        {
            eventZoomValues[0] = 0.25f;
            // Multiplying by 1.0f leaves the value unchanged, so a default of 60 and an in/out
            // value of 10 give 50.
            eventZoomValues[1] = (m_camMgr.ControlCam.DefalutFOV - m_camMgr.ControlCam.CameraFOVInOutValue * 1.0f);
            eventZoomValues[2] = false;
            m_camMgr.EventZoom(eventZoomValues);
        }
    }

    public override void Update()
    {
    }

    public override void Exit()
    {
    }
}

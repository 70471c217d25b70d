/*
 * Camera actor that, on entry, clears any event zoom when a main camera exists; Update and Exit do
 * nothing.
 */
using UnityEngine;

public class CameraActorTownZoomOut : CameraActor 
{
    public CameraActorTownZoomOut() { }

    public override void Enter(System.Object arg1, System.Object arg2)
    {
        m_bControlUpdate = true;

        if (m_camMgr.MainCamera != null)
        {
            m_camMgr.EventZoomClear();
        }
    }
    public override void Update()
    {
    }

    public override void Exit()
    {
    }
}

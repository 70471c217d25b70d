/// <summary>
/// Base for camera events; SetMgr must run before subclasses use the manager or its ControlCam.
/// </summary>
public abstract class CameraEventActor
{
	protected CameraMgr m_camMgr;
    protected CameraControl m_camContol;

    public abstract void Enter();
    public abstract void Update();
    public abstract void Exit();
	
    public void SetMgr(CameraMgr mgr)
    {
        m_camMgr = mgr;
        m_camContol = m_camMgr.ControlCam;
    }
}

/*
 * Base for camera modes: the manager hands in itself and its camera control through SetMgr, then
 * enters, updates each frame and exits it.
 */
using UnityEngine;

public abstract class CameraActor {
	public static Vector3 m_KeepPos;

	protected CameraMgr m_camMgr;
	protected CameraControl m_camControl;
	protected bool m_bControlUpdate;

	public bool ControlUpdate {
		get {
			return m_bControlUpdate;
		}
	}
	
	public void SetMgr(CameraMgr mgr) {
		m_camMgr = mgr;
		m_camControl = m_camMgr.ControlCam;
	}
	
	public virtual void Enter() {}
	/// <summary>
	/// Both arguments are dropped unless a subclass overrides this.
	/// </summary>
	public virtual void Enter(object arg1, object arg2) { Enter(); }
	public abstract void Update();
	public abstract void Exit();
}

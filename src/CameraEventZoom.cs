/*
 * Changes the main camera's field of view toward a target at a constant rate over loopT seconds.
 * It then either holds it there or, with repair, runs back for another loopT seconds and resets to
 * the controller's default. SetValue must run after SetMgr and before Enter.
 */
using UnityEngine;


public class CameraEventZoom : CameraEventActor 
{
	private Transform camTrans;
    private Camera m_cam;

    private float passT;
    private float passRT;
    private float loopT;
    private float value;
    private float valueD;
    private float speed;
    private bool repair = true;
    private bool updown = true;

    public CameraEventZoom() : base() { }

    public void SetValue(float loopT, float value, bool repair)
    {
        if (camTrans == null)
            camTrans = m_camContol.m_Trans;
        if(m_cam == null)
            m_cam = Camera.main;

        this.passT = 0f;
        this.passRT = 0f;
        this.loopT = loopT;
        this.value = value;
        // Speed is in degrees per second. For example, FOV 60 to 40 over 0.5 seconds gives 40, and
        // updown is true, so the FOV falls.
        speed = Mathf.Abs(value - m_cam.fieldOfView) / loopT;
        this.repair = repair;
        updown = (m_cam.fieldOfView > value) ? true : false;
    }

    public override void Enter()
    {
        m_camMgr.AddEventKey(CameraMgr.eCameraEvent.Zoom);
    }
    public override void Update()
    {
        Zoom();
    }
    public override void Exit()
    {
		m_camMgr.RemoveEventKey(CameraMgr.eCameraEvent.Zoom);
    }

    private void Zoom()
    {
        // The check comes before the increment, so the last step can overshoot by one frame's
        // movement; both endings assign an exact value.
        if (passT < loopT)
        {
            passT += Time.deltaTime;
            if (updown)
                m_cam.fieldOfView -= Time.deltaTime * speed;
            else
                m_cam.fieldOfView += Time.deltaTime * speed;
        }
        else
        {
            if (!repair)
            {
                m_cam.fieldOfView = value;
                m_camMgr.EndEvent(CameraMgr.eCameraEvent.Zoom); 
            }
            else
            {
                // Repair runs in the opposite direction for the same time at the same speed.
                if (passRT < loopT)
                {
                    passRT += Time.deltaTime;
                    if(!updown)
                        m_cam.fieldOfView -= Time.deltaTime * speed;
                    else
                        m_cam.fieldOfView += Time.deltaTime * speed;
                }
                else
                {
                    m_cam.fieldOfView = m_camContol.DefalutFOV; 
					m_camMgr.EndEvent(CameraMgr.eCameraEvent.Zoom);
            
                }
            }
        }
    }

}

/*
 * Jitters the camera's local position each frame until a set time has passed. SetValue caches the
 * controller's transform and resets the timer. Enter and Exit add and remove the Shake key. Update
 * applies a random offset whose size shrinks every frame.
 */
using UnityEngine;


public class CameraEventShake : CameraEventActor 
{
	private Transform camTrans;

    private byte type;
    private float loopT;
    private float passT;
    private float value;
    private float decay;

    public CameraEventShake() : base() { }

    public void SetValue(byte type, float loopT, float value, float decay)
    {
        if (camTrans == null)
        {
            camTrans = m_camContol.m_Trans;
        }
		
        this.type = type;
        this.loopT = loopT;
        this.value = value;
        this.decay = decay;

        passT = 0f;
    }

    public override void Enter()
    {
        m_camMgr.AddEventKey(CameraMgr.eCameraEvent.Shake);
    }
    public override void Exit()
    {
        m_camMgr.RemoveEventKey(CameraMgr.eCameraEvent.Shake);
    }
    public override void Update()
    {
        Shake();
    }

    private void Shake()
    {
        // Type 0 moves in 3D, 1 in X and Y, 2 in X only and 3 in Y only. Other types move nothing
        // but still decay and time out. Offsets add to the current position rather than to a fixed
        // base.
        switch(type)
        {
            case 0:
                camTrans.localPosition = camTrans.localPosition + UnityEngine.Random.insideUnitSphere * value;
                break;
            case 1:
                Vector2 vec = UnityEngine.Random.insideUnitCircle * value;
                camTrans.localPosition = new Vector3(camTrans.localPosition.x + vec.x, camTrans.localPosition.y + vec.y, camTrans.localPosition.z);
                break;
            case 2:
                Vector2 vec1 = UnityEngine.Random.insideUnitCircle * value;
                camTrans.localPosition = new Vector3(camTrans.localPosition.x + vec1.x, camTrans.localPosition.y, camTrans.localPosition.z);
                break;
            case 3:
                Vector2 vec2 = UnityEngine.Random.insideUnitCircle * value;
                camTrans.localPosition = new Vector3(camTrans.localPosition.x, camTrans.localPosition.y + vec2.y, camTrans.localPosition.z);
                break;
        }
        // Decay is per frame, not per second, and is floored at 0.1. For example, value 1 with
        // decay 0.3 shakes by 1, 0.7, 0.4, then about 0.1 from then on.
        value -= decay;
        if(value < 0.1f)
        {
            value = 0.1f;
        }
        passT += UnityEngine.Time.deltaTime;
        if(passT > loopT)
        {
            m_camMgr.EndEvent(CameraMgr.eCameraEvent.Shake); 
        }
    }
}

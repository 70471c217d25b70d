/*
 * Slides the camera controller's target offset sideways or vertically, and back, over half a
 * second. SetValue needs SetMgr to have run first; it records the original offset and the
 * camera-to-target direction. Enter registers the Move key and builds the start and end offsets.
 * Update interpolates between them and ends the event.
 */
using UnityEngine;

public class CameraEventMove : CameraEventActor 
{
    private Vector3 dir = Vector3.zero;
    private Vector3 moveDir = Vector3.zero;
    private Vector3 camMoveOrigin = Vector3.zero;
    private Vector3 camMoveDir = Vector3.zero;
    private Vector3 startPos = Vector3.zero;
    private Vector3 endPos = Vector3.zero;

    private byte stateID;

    private float distance;
    private float speed;
    private float passT;
    private float time;

    private Transform target;

    public CameraEventMove() : base() { }

    public void SetValue(byte stateID, float distance, float speed)
    {
        this.stateID = stateID;
        this.distance = distance;
        this.speed = speed;

        camMoveOrigin = m_camContol.m_OriginalTargetOffset;
        target = m_camContol.target.myTransform;
        dir = target.position - m_camContol.m_Trans.position;

        // A nonzero state clears the old direction. State 0 keeps the previous moveDir, so it runs
        // from the last displaced offset back to the origin.
        if (stateID != 0)
            moveDir = Vector3.zero;
    }
    public override void Enter()
    {
		m_camMgr.AddEventKey(CameraMgr.eCameraEvent.Move);
        MoveSet();
    }
    public override void Update()
    {
        Move();
    }
    public override void Exit()
    {
		m_camMgr.RemoveEventKey(CameraMgr.eCameraEvent.Move);
    }
    private void MoveSet()
    {
        // States 1 and 2 cross the view direction with camera right, and 3 and 4 with camera up,
        // giving opposite perpendicular directions. A state above 4 keeps the zero vector from
        // SetValue, so start and end match.
        switch (stateID)
        {
            case 1:
                moveDir = Vector3.Normalize(Vector3.Cross(dir, m_camContol.m_Trans.right));
                break;
            case 2:
                moveDir = Vector3.Normalize(-Vector3.Cross(dir, m_camContol.m_Trans.right));
                break;
            case 3:
                moveDir = Vector3.Normalize(Vector3.Cross(dir, m_camContol.m_Trans.up));
                break;
            case 4:
                moveDir = Vector3.Normalize(-Vector3.Cross(dir, m_camContol.m_Trans.up));
                break;
        }

        if (stateID > 0)
        {
            startPos = camMoveOrigin;
            endPos = camMoveOrigin + (moveDir * distance);
            time = 1f;
        }
        else
        {
            startPos = camMoveOrigin + (moveDir * distance);
            endPos = camMoveOrigin;
            time = 0.5f;
        }
        passT = 0f;
    }

    private void Move()
    {
        passT += Time.deltaTime;
        // The duration is fixed at 0.5 seconds, so at passT 0.25 the offset is halfway. On
        // reaching 1 the offset snaps to endPos, and the Skill_2 and Skill_3 actors are also
        // ended.
        float delta = passT / 0.5f;
        m_camContol.targetOffsetVec = Vector3.Lerp(startPos, endPos, delta);
        if(delta >= 1f)
        {
            m_camContol.targetOffsetVec = endPos;
            m_camMgr.EndEvent(CameraMgr.eCameraEvent.Move);
			if (m_camMgr.m_eCamActor == CameraMgr.eCameraActor.Skill_2 || m_camMgr.m_eCamActor == CameraMgr.eCameraActor.Skill_3)
			{
				m_camMgr.CameraActorChange(CameraMgr.eCameraActor.None);
			}
        }
    }
}

/*
 * Camera actor state whose Enter copies the summon ID and skill level from the camera manager,
 * then moves, replays the summon visual and zooms; Exit and Update do nothing.
 */
using UnityEngine;

public class CameraActorSummonSkill_3 : CameraActor
{
    int m_SummonID = -1;
    int m_SkillLv = -1;

    public override void Enter()
    {
        if (UIStateMachine.StaticUIMachine == null || m_camControl == null)
        {
            m_camMgr.CameraActorChange(CameraMgr.eCameraActor.None);

            return;
        }

        m_bControlUpdate = true;

        m_SummonID = m_camMgr.m_nVisibleSumID;
        m_SkillLv = m_camMgr.m_nVisibleSkillLv;

        if (m_camMgr.m_SingleCheck == true)
        {
            object[] value = new object[3];
            value[0] = (byte)0;
            value[1] = 5.0f;
            value[2] = 3.0f;

            m_camMgr.EventMove(value);
        }

        // The visual is replayed only when its game object is already active, using the summon ID
        // and skill level read above.
        if (m_camMgr.m_sumVisual.gameObject.activeSelf == true)
            m_camMgr.m_sumVisual.SumVisualPlay(false, m_SummonID, m_SkillLv);

        m_camMgr.EventZoomStandard(0.2f, 0, false);
    }

    public override void Exit()
    {

    }

    public override void Update()
    {

    }
}

/*
 * Camera actor state that, on entry, copies the summon ID and skill level exposed by the camera
 * manager and optionally sends a move event. It then replays the summon visual if it is active and
 * zooms to standard over 0.2; Exit and Update do nothing.
 */
using UnityEngine;

public class CameraActorSummonSkill_2 : CameraActor
{
    Actor player;
    int m_SummonID = -1;
    int m_SkillLv = -1;

    public override void Enter()
    {
        // If either the UI machine or the camera control is missing, control passes back to the
        // None actor and none of the setup below runs.
        if(UIStateMachine.StaticUIMachine == null || m_camControl == null)
        {
            m_camMgr.CameraActorChange(CameraMgr.eCameraActor.None);

            return;
        }

        m_bControlUpdate = true;

        m_SummonID = m_camMgr.m_nVisibleSumID;
        m_SkillLv = m_camMgr.m_nVisibleSkillLv;

        if(player == null) player = GameMgr.Instance.player;

        if (m_camMgr.m_SingleCheck == true)
        {
            object[] value = new object[3];
            value[0] = (byte)0;
            value[1] = 5.0f;
            value[2] = 3.0f;

            m_camMgr.EventMove(value);
        }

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

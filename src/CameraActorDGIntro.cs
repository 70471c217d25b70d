/*
 * Camera actor that shows the intro title. Enter sets the title text from week or scenario act
 * data, fades in, starts the DungeonTitle animation and works out a wait time. Update counts up to
 * that time, then marks the in-game container's alpha complete and returns to no camera actor.
 */
using UnityEngine;

public class CameraActorDGIntro : CameraActor
{
    Container_InGame m_InGame = null;
    InGameDungeonIntro m_Intro;
    /// <summary>
    /// Stays 0 unless the client mode is InGame when Enter runs.
    /// </summary>
    int m_ActNum = 0;

    bool m_bUpdate = false;

    float loopT;
    float passT;
    float passT_2;

    public override void Enter()
    {
        m_bControlUpdate = true;

        // Without the UI machine or camera control, it leaves at once and sets up no intro.
        if (UIStateMachine.StaticUIMachine == null || m_camControl == null)
        {
            m_camMgr.CameraActorChange(CameraMgr.eCameraActor.None);
            return;
        }

        if(m_InGame == null)
        {
            m_InGame = UIStateMachine.StaticUIMachine.GameUI.GetComponent<Container_InGame>();
        }
        if(m_Intro == null)
        {
            m_Intro = UIStateMachine.StaticUIMachine.GameUI.DungeonIntro;
        }

        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.InGame)
        {
            m_ActNum = ZenriMex.ZenriMexMgr.ActNo;
        }

        // Any other open type leaves the intro text as it was.
        switch ((int)ZenriMex.ZenriMexMgr.gameOpenType)
        {
            case(int)ZenriMex.eGameOpenType.Week :
                ProtoData.MultiDungeonInfo multiInfo = ProtoData.MultiDungeonProto.GetWeekMultiDGInfo(m_ActNum, false);
                m_Intro.DungeonIntroSet(multiInfo.m_ActNM);
                break;

            case (int)ZenriMex.eGameOpenType.ScenarioGame:
                string actName = ProtoData.ActLockupProto.GetActName((short)m_ActNum, ZenriMex.ZenriMexMgr.gameDiffType);

                m_Intro.DungeonIntroSet(actName);
                break;
        }

        UIStateMachine.StaticUIMachine.fadeT = 1.5f;
        UIStateMachine.StaticUIMachine.FadeIn(false);

        // The wait is the title clip plus the first deco clip plus one second, e.g. 2 s + 1.5 s +
        // 1 s = 4.5 s.
        loopT = m_Intro.IntroAnim.GetClip("DungeonTitle").length + m_Intro.DecoAnim[0].clip.length + 1.0f;

        passT = 0.0f;
        passT_2 = 0.0f;

        m_Intro.IntroAnim.Play("DungeonTitle");
    }

    public override void Update()
    {
        // Time only accumulates while below loopT, so the switch happens on the first frame after
        // reaching it.
        if (loopT > passT)
        {
            passT += Time.deltaTime;
        }
        else
        {
            if (m_InGame != null)
            {
                m_InGame.AlphaComplete = true;
            }

            m_camMgr.CameraActorChange(CameraMgr.eCameraActor.None);
        }
    }

    public override void Exit()
    {
        // On leaving, auto hunt is restored from the global setting.
        GameMgr.Instance.SetAutoHunt(GlobalData.Instance.m_Auto);
    }

    void AnimSet()
    {


    }
}

/*
 * Holds game-wide session flags and values in one lazily created shared instance, covering
 * scenario, tutorial, quest, town view, auto-play, camera and PvP state. Instance builds the
 * object on first access and runs Init, which sets most fields back to their defaults. The
 * account-switch fields and m_bRefreshMail are not touched by Init, so they keep their values
 * across a reset.
 */
using ZenriMex;
using UnityEngine;

public class GlobalData
{    
    public bool bUpdateSummon;

    public bool m_bScenario;

    public bool m_bDoTutorial;

    public bool m_bGodMode;

    /// <summary>
    /// Starts at -1, and Init sets it back to -1 rather than 0.
    /// </summary>
    public int m_JoinedAct = -1;

    public ScenarioQuest m_DoingMainQuest;

    public int m_EnblleMainQuestID;

    public int m_QuestIDInEvent;

    public ulong m_QuestOIDInEvent;

    public eQuestType m_QuestTypeInEvent;

    public bool m_bRecvNextQuest;

    /// <summary>
    /// Init restores this to true, while the other flags it touches go back to false.
    /// </summary>
    public bool m_bFirstConnect = true;

    public bool bStartGameUI;

    public bool bTownUIUpdate;

    public bool bGameUIUpdate;

    public byte m_NowTutorialNo;

    public byte m_NowTownNo;

    public bool m_bChangeTown;

    /// <summary>
    /// Init resets this to None along with the other town fields.
    /// </summary>
    public eStartShowTownView m_eShowTownView = eStartShowTownView.None;

    public enum eStartShowTownView
    {
        None,
        SingleAct,
        DaySingle,
        DayMulti,
        BossSingle,
        BossMulti,
        PVP,
        PVE,
        Item_Store,
        WAVE,
    }

    public int m_NowPlayActNo;

    public bool m_bShowTownStartEvent;
    public eAutoMode m_Auto;
    public eCameraMode m_eCameraMode;

    public ulong m_PvpTargetOID;
    public bool m_PvpBattle;

    public bool m_bTutorialGameClear = false;

    // 옵션의 계정 전환: 재접속 씬에서 이 VID로 다시 로그인한다.
    public bool m_SelectVIDOnConnectScene;
    public string m_SelectedVID;
    public string m_SelectedSessionToken;
    public string m_SelectedUID;

    // 우편함 선물 목록을 다음에 열 때 바로 다시 받는다.
    public bool m_bRefreshMail;

    private static GlobalData instance;

    /// <summary>
    /// The first read creates the object and runs Init on it, so callers never see a null instance.
    /// </summary>
    public static GlobalData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GlobalData();
                instance.Init();
            }

            return instance;
        }
    }

    /// <summary>
    /// Can be called again to return the shared instance to its defaults without replacing the
    /// object other code already holds.
    /// </summary>
    public void Init()
    {
        bUpdateSummon = false;
        m_bScenario = false;
        m_bDoTutorial = false;
        m_bGodMode = false;
		m_JoinedAct = -1;
        m_DoingMainQuest = null;
        m_EnblleMainQuestID = 0;
        m_QuestIDInEvent = 0;
        m_QuestOIDInEvent = 0UL;
        m_QuestTypeInEvent = eQuestType.Scenario;
        m_bRecvNextQuest = false;
        bStartGameUI = false;
        bTownUIUpdate = false;
        bGameUIUpdate = false;
        m_NowTutorialNo = 0;
        m_NowTownNo = 0;
        m_bChangeTown = false;
        m_eShowTownView = eStartShowTownView.None;
        m_NowPlayActNo = 0;
        m_bShowTownStartEvent = false;
        m_bFirstConnect = true;
        m_Auto = eAutoMode.AUTOMODE_MANUAL;
        m_eCameraMode = eCameraMode.CM_Auto;
        m_PvpTargetOID = 0UL;
        m_PvpBattle = false;

        m_bTutorialGameClear = false;
    }
}

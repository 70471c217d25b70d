/*
GameMgr
Purpose: 게임의 튜토리얼,전반적인 수치와 상태 등
*/
using System;
using UnityEngine;
using System.Collections;
using ZenriMex;
using System.Text;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Runs one dungeon session as a MonoBehaviour. It starts the session by game type, drives the
/// step-by-step tutorial, guides skill choice by element against targets and bosses, runs the
/// auto-hunt and avoid coroutines, swaps in companion characters, manages AI bots and resends the
/// game result until it is stopped.
/// </summary>
public class GameMgr : MonoBehaviour
{
    /// <summary>
    /// Cached singleton filled lazily by Instance. OnDestroy sets it back to null, so the next
    /// Instance call searches the scene again.
    /// </summary>
    private static GameMgr instance;
    /// <summary>
    /// Assigned through SetPlayer. Update, the tutorial steps, SetAutoHunt and DoAutoSkill all
    /// dereference it, so it must be set before the tutorial or an auto mode runs.
    /// </summary>
    public CharacterControl player;
    public PartyMgr partyMgr;
    public ReadyEffectMgr readyEffectMgr;
    /// <summary>
    /// Current HP ratio, NowHP / HP, refreshed by Update while a player exists and m_bEndAct is
    /// false. Update compares it with 0.2 for the warning effect, and DoAutoSkill compares it with
    /// 0.3 for healing. For example, 150 / 1000 = 0.15 meets both.
    /// </summary>
    private float hpValue;
    public UISlider[] skillBtn;
    public UIButton avoidBtn;
    [HideInInspector]
    public SkillInfo[] skillInfos;
    [HideInInspector]
    public GameObjectPool<ProjectileSkill> projectileSkillPool;
    [HideInInspector]
    public GameObjectPool<ProjectileInduce> projectileInducePool;
    [HideInInspector]
    public GameObjectPool<ProjectileDelayInduce> projectileDelayInducePool;
    [HideInInspector]
    public GameObjectPool<ProjectilePass> projectilePassPool;
    [HideInInspector]
    public GameObjectPool<ProjectileArc> projectileArcPool;
    [HideInInspector]
    public Color m_NowColor;
    [HideInInspector]
    public Color m_TargetColor;
    /// <summary>
    /// Element index that the skill guide last highlighted. SetSkillGuide and CheckSkillElement
    /// compare against it so that the UI is not switched off and on every frame. It is reset to 0
    /// when the target list empties.
    /// </summary>
    private byte m_OldElementGuide;
    [HideInInspector]
    public PveMgr m_PveMgr;
    private bool bEnableSkill;
    private int m_PlayerSkillID;
    /// <summary>
    /// Set by AddAIBot and cleared in OnDestroy.
    /// </summary>
    public bool m_bBotExist;
    public bool soundOnOFF;
    /// <summary>
    /// Current auto-hunt mode. Only SetAutoHunt changes it, apart from the reset in
    /// EndTutorialFloorClear1.
    /// </summary>
    public eAutoMode m_AutoHunt;
    /// <summary>
    /// Raised by OnClickAvoidBtn and consumed by DoClickAvoidBtn, which then pauses four seconds
    /// before it presses avoid again.
    /// </summary>
    private bool m_bAvoiding;
    private byte m_TutorialNo;
    /// <summary>
    /// Current tutorial step. Only InitTutorialValue moves it forward, one enum value per call.
    /// </summary>
    private InGameTutorialState m_NowTutorialState;
    private float m_TutoDelay;
    /// <summary>
    /// While true, DoTutorialProc starts no new step. This keeps a step's dialog or Invoke from
    /// being queued again on every frame. InitTutorialValue clears it.
    /// </summary>
    private bool m_bStartExplainTutorial;
    private bool m_bTempCheckInTutorial;
    /// <summary>
    /// When true, the second switch in DoTutorialProc checks whether the MOVING or FLOOR1_GATE step
    /// has finished. Within this class only the gate step sets it.
    /// </summary>
    public bool m_bEndExplainTutorial;
    private Vector3 m_SafeMovePos;
    private IEnumerator m_SendPVPResultCorutine;
    /// <summary>
    /// Nearest enemy found on each tutorial frame during the clear steps. A null result means the
    /// floor has no enemies left, and the step's dialog is scheduled.
    /// </summary>
    private Actor m_TutorialTarget;
    /// <summary>
    /// Guide box found by name when the first tutorial step starts. The player is walked to it, and
    /// it is destroyed on arrival.
    /// </summary>
    private GameObject m_TutorialGuideBox;
    private bool m_bPlayerSkillState;
    /// <summary>
    /// Makes the "all attributes off" reset run only once after the target list becomes empty. The
    /// reset runs again only after targets reappear.
    /// </summary>
    private bool m_bCheckSkillGuideOff;
    /// <summary>
    /// When true, Update hides the low-HP warning and returns early, which also skips
    /// partyMgr.FrameUpdate.
    /// </summary>
    public bool m_bEndAct;
    /// <summary>
    /// The three event flags below each wait in Update until GlobalData.m_bScenario turns false.
    /// Update then runs that event's follow-up once and clears the flag.
    /// </summary>
    public bool m_bSceneStartEvent;
    public bool m_bSceneEndEvent;
    public bool m_bBossMeetEvent;
    public PlayMakerFSM m_Fsm;
    /// <summary>
    /// Chooses which closing event EventEnd sends to m_Fsm: 1 is start, 2 is meet, and any other
    /// value is clear. Update sets it to 1 when the scene-start event fires.
    /// </summary>
    public int m_EventIdx;
    public GameUI InGameUI;
    private int m_KilledBossID;
    /// <summary>
    /// Set by DoSendGameResult. DoAutoSkill stops casting once it is true.
    /// </summary>
    private bool m_bEndGame;
    public int[] NoneSummonIDs;
    /// <summary>
    /// Makes the scene-start check in Update run once, on the first frame after a controlled actor
    /// exists.
    /// </summary>
    private bool m_bCheckSceneStart;
    /// <summary>
    /// Set once the scene intro has begun. DoTutorialProc starts no step until it is true.
    /// </summary>
    private bool m_bPlayDungeonIntro;
    /// <summary>
    /// NPCs currently targeted for the element guide. AddTargetList keeps it free of duplicates,
    /// and Update runs SetSkillGuide whenever it is non-empty.
    /// </summary>
    private List<Npc> m_TargetList = new List<Npc>();
    [HideInInspector]
    private byte[] m_TargetElementCount = new byte[7];
    private int[] m_PlayerBuffID = new int[2];
    /// <summary>
    /// AI bots keyed by object ID. Dictionary.Add throws on a duplicate ID, so each bot may be
    /// added only once per session.
    /// </summary>
    private Dictionary<uint, AIBotInfo> m_AIBotMap = new Dictionary<uint, AIBotInfo>();
    /// <summary>
    /// Shared builder for asset paths. Each user sets Length to 0 before appending so that no
    /// earlier path is left in it.
    /// </summary>
    private StringBuilder strBuilder = new StringBuilder();

    /// <summary>
    /// Clears the collections and the static instance so that a later scene's Instance lookup finds
    /// the new manager and not this one.
    /// </summary>
    void OnDestroy()
    {
        m_TargetList.Clear();
        m_AIBotMap.Clear();
        m_TargetElementCount = null;
        m_PlayerBuffID = null;
        InGameUI = null;
        instance = null;
        m_bBotExist = false;
    }

    /// <summary>
    /// Returns List's struct enumerator. Adding to or removing from the target list while a caller
    /// walks it makes the next MoveNext throw InvalidOperationException.
    /// </summary>
    public List<Npc>.Enumerator TargetListIter
    {
        get { return m_TargetList.GetEnumerator(); }
    }

    public byte NowTutorialNo { get { return m_TutorialNo; } }

    /// <summary>
    /// Lazy lookup by the "GameMgr" tag. If no tagged object exists it returns null and searches
    /// again on the next call. The bool cast relies on Unity's object truthiness, so a destroyed
    /// object counts as missing.
    /// </summary>
    public static GameMgr Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = GameObject.FindWithTag("GameMgr");
                if ((bool)go)
                {
                    instance = go.GetComponent<GameMgr>();
                }
            }
            return instance;
        }
    }

    public bool IsEndGame { get { return m_bEndGame; } set { m_bEndGame = value; } }
    public bool IsMultiReward { get; set; }
    public int killedBossID { get { return m_KilledBossID; } set { m_KilledBossID = value; } }

    /// <summary>
    /// Tutorial steps in the order they run. InitTutorialValue advances with ++, so the declaration
    /// order is the play order. SetAutoHunt compares steps with &gt;, so reordering them changes
    /// when auto skills unlock.
    /// </summary>
    private enum InGameTutorialState
    {
        EN_TUTOSTATE_MOVING = 0,
        EN_TUTOSTATE_AUTOBTN1,
        EN_TUTOSTATE_AUTOBTN2,
        EN_TUTOSTATE_SKILL5BTN,
        EN_TUTOSTATE_SKILL2BTN,
        EN_TUTOSTATE_FLOOR1_CLEAR,
        EN_TUTOSTATE_FLOOR1_GATE,
        EN_TUTOSTATE_FLOOR2_CLEAR,
        EN_TUTOSTATE_SKILL3BTN,
        EN_TUTOSTATE_BOSS_CLEAR,
        EN_TUTOSTATE_END
    };

    byte GetNowTutorialIdx()
    {
        for (byte index = 0; index < 6; index++)
        {            
            if (ZenriMexMgr.MyUser != null && !ZenriMexMgr.MyUser.tutorialSave.isComplteTutorial((byte)(index+1)))
                return (byte)(index+1);
        }

        return 0;
    }


    void Start()
    {
        // Started by name and never stopped here. It runs every five seconds for the life of this
        // component.
        StartCoroutine("CheckOutAreaNpc");

        // Every later use of InGameUI assumes this UI exists, including the tutorial block below.
        InGameUI = UIStateMachine.StaticUIMachine.GameUI;
        if ((bool)InGameUI)
        {
            InGameUI.OnAutoAnimPlay(true);
        }

        IsMultiReward = false;

        // The tutorial game hides option, potion, player-skill and boss UI, forces manual mode,
        // and starts the DoTutorial loop.
        // The tutorial battle of the new generation (NHTutorialGame) guides through its own events instead.
        if (ZenriMexMgr.ModeID != ClientMode.None
            && ZenriMexMgr.gameOpenType == eGameOpenType.TutorialGame
            && NHGameController.Instance == null)
        {   
            if (ZenriMexMgr.gameOpenType == eGameOpenType.TutorialGame)
            {
                InGameUI.Skills.OnEnableFunc(false);                
            }

            GlobalData.Instance.m_Auto = eAutoMode.AUTOMODE_MANUAL;
            InGameUI.OnAutoAnimPlay(false);
            // A clear but active fade widget is ready for the tutorial's later fades without
            // hiding the scene now.
            UIStateMachine.StaticUIMachine.FadeWidget.color = Color.clear;
            UIStateMachine.StaticUIMachine.FadeWidget.gameObject.SetActive(true);

            InGameUI.GetComponent<InGameBtnMgr>().OptionBtn.gameObject.SetActive(false);
            InGameUI.HpItem.gameObject.SetActive(false);            
            InGameUI.PlayerSkill.gameObject.SetActive(false);
            InGameUI.BossBar.gameObject.SetActive(false);
            // Buttons stay disabled until a tutorial step re-enables the controls it teaches.
            InGameUI.GetComponent<InGameBtnMgr>().DisableButton();

            m_NowTutorialState = InGameTutorialState.EN_TUTOSTATE_MOVING;
            m_bStartExplainTutorial = false;
            m_bEndExplainTutorial = false;
            m_bTempCheckInTutorial = false;

            UIStateMachine.StaticUIMachine.Tutorial.SetReadXML(1);
            StartCoroutine("DoTutorial");
        }

        m_NowColor = Color.white;

        AssetBundle bundle = null;
        GameObject Prefab = null;

        // A scenario act gets its event prefab only while the quest is incomplete, the act is
        // beyond the last cleared act and the quest lists this act. For example, with cleared act
        // 3 and current act 4, the prefab is loaded. Replaying act 2 skips it, so m_Fsm stays null
        // and Update plays the plain dungeon intro.
        if (ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame)
        {
            QuestMgr questMgr = ZenriMex.ZenriMexMgr.MyUser.questMgr;
            ScenarioQuest scenarioQuest = questMgr.CurScenarioQuest;

            if (scenarioQuest != null)
            {
                ProtoData.QuestProtoInfo questInfo = ProtoData.QuestProto.GetInfo(scenarioQuest.questID);

                short actNo = ZenriMexMgr.ActNo;
                if (!scenarioQuest.isComplete && actNo > ZenriMexMgr.MyUser.clearedAct.ClearActNo
                    && questInfo.IsInScenariActList(actNo))
                {
                    // Release builds read the prefab from the downloaded asset bundle. Otherwise
                    // it is loaded from the resource folder path, built in strBuilder.
                    if (BundleDownLoader.isUseBundle)
                    {
                        bundle = BundleDownLoader.GetBundleFromFile("Prefab_Quest.assetBundle");
                        Prefab = bundle.Load(ProtoData.ActLockupProto.GetActScenarioDataName(actNo,ZenriMexMgr.gameDiffType), typeof(GameObject)) as GameObject;                
                    }
                    else
                    {
                        strBuilder.Length = 0;
                        strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Quest/{0}.prefab", ProtoData.ActLockupProto.GetActScenarioDataName(actNo,ZenriMexMgr.gameDiffType));
                        Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
                    }
                    if (Prefab != null)
                    {
                        GameObject go = Instantiate(Prefab, Vector3.zero, Quaternion.identity) as GameObject;
                        if (go != null)
                        {
                            // This PlayMaker FSM, when found, is what makes Update run the
                            // scene-start event in place of the plain dungeon intro.
                            m_Fsm = go.GetComponent<PlayMakerFSM>();
                        }
                    }
                }
            }
            // Scenario games always hide the avoid button, whether or not an event prefab was
            // loaded.
            InGameUI.AvoidBtn.gameObject.SetActive(false);
        }
        if (ZenriMexMgr.gameOpenType == eGameOpenType.PVE)
        {
            m_PveMgr = gameObject.AddComponent<PveMgr>();
        }

        if (ZenriMexMgr.gameOpenType == eGameOpenType.Week ||
            ZenriMexMgr.gameOpenType == eGameOpenType.TutorialGame)
        {
            InGameUI.AvoidBtn.gameObject.SetActive(false);
        }

        // Pools are created last, after the game-type setup, and are ready before any skill fires.
        SetProjectilePool();
    }

    public void SetPlayer(CharacterControl control)
    {
        player = control;
    }

    /// <summary>
    /// Every five seconds, while all walls are open and PlayMaker drives the dungeon, looks up the
    /// nearest A* node of each NPC and of the controlled actor. Differing graph areas mean the NPC
    /// cannot reach the player. Only the host destroys such NPCs, through the networked destroy, so
    /// every client does not remove them separately.
    /// </summary>
    IEnumerator CheckOutAreaNpc()
    {
        while (true)
        {
            if (DungeonMgr.isAllOpenWall && DungeonMgr.isUsePlayMaker)
            {
                LinkedList<Actor>.Enumerator Iter = Actor.ActorListIter;
                while (Iter.MoveNext())
                {
                    Npc CurNpc = Iter.Current as Npc;
                    if (CurNpc != null && Actor.ControlActor != null)
                    {
                        Pathfinding.NNInfo curNNInfo = AstarPath.active.GetNearest(CurNpc.myTransform.position, Pathfinding.NNConstraint.Default);
                        Pathfinding.NNInfo myNNInfo = AstarPath.active.GetNearest(Actor.ControlActor.myTransform.position, Pathfinding.NNConstraint.Default);

                        // GetNearest can return no node, for example away from the graph. Such
                        // NPCs are left alone.
                        if (curNNInfo.node != null && myNNInfo.node != null)
                        {
                            if (curNNInfo.node.Area != myNNInfo.node.Area)
                            {
                                if (ZenriMexMgr.IsHost)
                                {
                                    ZenriMex.ZenriMexMgr.Destroy(CurNpc.gameObject);
                                }
                            }
                        }
                    }
                }
            }

            yield return new WaitForSeconds(5f);
        }
    }


    IEnumerator PreLoadCommonData()
    {
        yield return null;

        AssetBundle bundle;
        if (BundleDownLoader.isUseBundle)
        {
            bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
            GameObject obj = bundle.Load("Summon_appear", typeof(GameObject)) as GameObject;
        }
        else
        {
            GameObject obj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/PlayerSkill/Summon_appear.prefab", typeof(GameObject)) as GameObject;
        }
        if (BundleDownLoader.isUseBundle)
        {
            bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
            GameObject obj = bundle.Load("Monster_00178_AttackS_Swing_Test", typeof(GameObject)) as GameObject;
        }
        else
        {
            GameObject obj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Monster/Monster_00178/Monster_00178_AttackS_Swing_Test.prefab", typeof(GameObject)) as GameObject;
        }
        LoadHitEffectPrefab("Hit_Poison_02");
        LoadHitEffectPrefab("Hit_Stone_01");
        LoadHitEffectPrefab("Hit_Fire_01");
        LoadHitEffectPrefab("Hit_Light_01");
        LoadHitEffectPrefab("Hit_water_01");
        LoadHitEffectPrefab("Hit_Electricity_01");
    }

    /// <summary>
    /// Loads one hit effect prefab by name, from FX.assetBundle in bundle builds or from the
    /// FX/Battle folder otherwise. It returns null if the asset is absent.
    /// </summary>
    protected GameObject LoadHitEffectPrefab(string Name)
    {
        GameObject hitEffectPrefab = null;
        if (BundleDownLoader.isUseBundle)
        {
            AssetBundle bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
            hitEffectPrefab = bundle.Load(Name, typeof(GameObject)) as GameObject;
        }
        else
        {
            strBuilder.Length = 0;
            strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Battle/{0}.prefab", Name);
            hitEffectPrefab = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
        }
        return hitEffectPrefab;
    }

    /// <summary>
    /// Builds the five projectile pools. Each factory first asks PrefabPool for the cached prefab,
    /// loads and caches it on a miss, then instantiates an inactive copy and returns its projectile
    /// component. The lambdas share the captured locals bundle and Prefab, but each factory
    /// reassigns Prefab before it reads it, so calls from different pools do not mix prefabs.
    /// </summary>
    public void SetProjectilePool()
    {
        AssetBundle bundle = null;
        GameObject Prefab = null;

        projectileSkillPool = new GameObjectPool<ProjectileSkill>(1, () =>
        {
            Prefab = PrefabPool.instance.GetPrefab("ProjectileSkill") as GameObject;
            if (Prefab == null)
            {
                if (BundleDownLoader.isUseBundle)
                {
                    bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                    Prefab = bundle.Load("ProjectileSkill", typeof(GameObject)) as GameObject;
                }
                else
                {
                    Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/ProjectileSkill.prefab", typeof(GameObject)) as GameObject;
                }
                // Caching the prefab by name means only the first instance a pool creates pays for
                // the bundle or disk load.
                PrefabPool.instance.AddPrefab("ProjectileSkill", Prefab);
            }

            GameObject go = Instantiate(Prefab) as GameObject;
            ProjectileSkill projectileSkill = go.GetComponent<ProjectileSkill>();

            // New pool members start inactive, so they do not show or update until the pool hands
            // them out.
            go.SetActive(false);
            return projectileSkill;
        });

        projectileInducePool = new GameObjectPool<ProjectileInduce>(1, () =>
        {
            Prefab = PrefabPool.instance.GetPrefab("ProjectileInduce") as GameObject;
            if (Prefab == null)
            {
                if (BundleDownLoader.isUseBundle)
                {
                    bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                    Prefab = bundle.Load("ProjectileInduce", typeof(GameObject)) as GameObject;
                }
                else
                {
                    Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/ProjectileInduce.prefab", typeof(GameObject)) as GameObject;
                }

                PrefabPool.instance.AddPrefab("ProjectileInduce", Prefab);
            }

            GameObject go = Instantiate(Prefab) as GameObject;
            ProjectileInduce projectileInduce = go.GetComponent<ProjectileInduce>();

            go.SetActive(false);
            return projectileInduce;
        });


        projectileDelayInducePool = new GameObjectPool<ProjectileDelayInduce>(1, () =>
        {
            Prefab = PrefabPool.instance.GetPrefab("ProjectileDelayInduce") as GameObject;
            if (Prefab == null)
            {
                if (BundleDownLoader.isUseBundle)
                {
                    bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                    Prefab = bundle.Load("ProjectileDelayInduce", typeof(GameObject)) as GameObject;
                }
                else
                {
                    Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/ProjectileDelayInduce.prefab", typeof(GameObject)) as GameObject;
                }
                PrefabPool.instance.AddPrefab("ProjectileDelayInduce", Prefab);
            }

            GameObject go = Instantiate(Prefab) as GameObject;
            ProjectileDelayInduce projectileDelayInduce = go.GetComponent<ProjectileDelayInduce>();

            go.SetActive(false);
            return projectileDelayInduce;
        });


        projectilePassPool = new GameObjectPool<ProjectilePass>(1, () =>
        {
            Prefab = PrefabPool.instance.GetPrefab("ProjectilePass") as GameObject;
            if (Prefab == null)
            {
                if (BundleDownLoader.isUseBundle)
                {
                    bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                    Prefab = bundle.Load("ProjectilePass", typeof(GameObject)) as GameObject;
                }
                else
                {
                    Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/ProjectilePass.prefab", typeof(GameObject)) as GameObject;
                }
                PrefabPool.instance.AddPrefab("ProjectilePass", Prefab);
            }

            GameObject go = Instantiate(Prefab) as GameObject;
            ProjectilePass projectilePass = go.GetComponent<ProjectilePass>();

            go.SetActive(false);
            return projectilePass;
        });

        projectileArcPool = new GameObjectPool<ProjectileArc>(1, () =>
        {
            Prefab = PrefabPool.instance.GetPrefab("ProjectileArc") as GameObject;
            if (Prefab == null)
            {
                if (BundleDownLoader.isUseBundle)
                {
                    bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                    Prefab = bundle.Load("ProjectileArc", typeof(GameObject)) as GameObject;
                }
                else
                {
                    Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/ProjectileArc.prefab", typeof(GameObject)) as GameObject;
                }
                PrefabPool.instance.AddPrefab("ProjectileArc", Prefab);
            }

            GameObject go = Instantiate(Prefab) as GameObject;
            ProjectileArc projectileArc = go.GetComponent<ProjectileArc>();

            go.SetActive(false);
            return projectileArc;
        });
    }


    /// <summary>
    /// Per-frame driver. It runs the one-time scene start, then at most one pending scenario
    /// follow-up, then the element skill guide, then the low-HP warning and the party update.
    /// </summary>
    void Update()
    {
        if (null != Actor.ControlActor)
        {
            if (ZenriMexMgr.ModeID == ClientMode.None ||
                ZenriMexMgr.ModeID == ClientMode.InGame)
            {
                // Boss games skip the scene-start logic entirely, so m_bPlayDungeonIntro never
                // becomes true there.
                if (ZenriMexMgr.gameOpenType != eGameOpenType.BossGame)
                {
                    if (!m_bCheckSceneStart)
                    {
                        // With an event FSM, the screen goes black, the scenario flag is raised
                        // and the FSM receives OnSceneStart. The base BGM clip is saved first,
                        // presumably so that the event can switch music and restore it.
                        if (null != m_Fsm)
                        {
                            UIStateMachine.StaticUIMachine.FadeWidget.color = Color.black;
                            UIStateMachine.StaticUIMachine.FadeWidget.gameObject.SetActive(true);
                            GlobalData.Instance.m_bScenario = true;
                            m_bSceneStartEvent = true;
                            m_EventIdx = 1;
                            Actor.ControlActor.FadeAllNow(true);
                            BGMPlayer.instance.m_BaseAudioClip = BGMPlayer.instance.m_AudioClip;
                            m_Fsm.SendEvent("OnSceneStart");
                            
                        }
                        else
                        {
                            // Without an event FSM the dungeon intro camera plays at once, except
                            // in the tutorial. Marking the intro as played lets DoTutorialProc
                            // begin.
                            if (Actor.ControlActor.isMine && ZenriMexMgr.gameOpenType != eGameOpenType.TutorialGame)
                                SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.DungeonIntro);
                            m_bPlayDungeonIntro = true;
                        }

                        m_bCheckSceneStart = true;
                    }
                }
            }
        }

        // The three branches are exclusive: one frame handles at most one pending event, and only
        // after the scenario flag has dropped back to false.
        if (m_bSceneStartEvent && GlobalData.Instance.m_bScenario == false)
        {
            m_bSceneStartEvent = false;
            m_bPlayDungeonIntro = true;
            SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.DungeonIntro);
            if (ZenriMexMgr.ModeID == ClientMode.None)
            {
                InGameUI.fadeT = 1.5f;
                InGameUI.FadeIn();
            }
        }
        else if (m_bSceneEndEvent && GlobalData.Instance.m_bScenario == false)
        {
            m_bSceneEndEvent = false;

            // Reaching the end of the scenario reports the result with a clear time of 0, the
            // stored boss ID and every monster ID in Actor.deathMonsgerIDs.
            instance.SendGameResult(Instance.killedBossID, Actor.deathMonsgerIDs.ToArray(), 0);

            if (ZenriMexMgr.ModeID == ClientMode.None)
            {
                InGameUI.fadeT = 1.5f;
                InGameUI.FadeIn(true);
            }
        }
        else if (m_bBossMeetEvent && GlobalData.Instance.m_bScenario == false)
        {
            m_bBossMeetEvent = false;

            SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.BossIntro);
            // The boss-meet follow-up assumes a boss is present. It fills the boss bar from the
            // monster prototype and hides the PvE portal HP bar. SetBossGuide then marks the best
            // skill to use.
            Npc boss = Actor.FindBoss() as Npc;
            ProtoData.MonsterProtoInfo monInfo = ProtoData.MonsterProto.GetMosterInfo(boss.monsterID);
            InGameBossBar bossBar = InGameUI.BossBar;
            bossBar.BossInfoSet(boss.Level, monInfo.m_MonName, boss);
            NGUITools.SetActive(bossBar.gameObject, true);
            if(InGameUI.PvePortalHP){
                NGUITools.SetActive(InGameUI.PvePortalHP.gameObject, false);
            }
            SetBossGuide(boss);
            if (ZenriMexMgr.ModeID == ClientMode.None)
            {
                InGameUI.fadeT = 1.5f;
                InGameUI.FadeIn();
            }
        }


        // 스킬가이드
        if (null != m_TargetList && m_TargetList.Count > 0)
        {
            m_bCheckSkillGuideOff = false;
            SetSkillGuide();
        }
        else if (!m_bCheckSkillGuideOff)
        {
            m_OldElementGuide = 0;
            m_bCheckSkillGuideOff = true;
            if (ZenriMexMgr.ModeID == ClientMode.InGame)
            {
                InGameUI.SetAttributeAllOff();
            }
        }


        if (player)
        {
            if (m_bEndAct)
            {
                InGameUI.warningEffect.gameObject.SetActive(false);
                return;
            }

            // Worked example: NowHP 180 with HP 1000 gives 0.18, which turns the warning on and
            // restarts its tween. At 250 / 1000 = 0.25 the warning is turned off again. The single
            // 0.2 threshold is used in both directions.
            hpValue = (float)player.NowHP / (float)player.HP;
            if (hpValue <= 0.2 && !InGameUI.warningEffect.gameObject.activeSelf)
            {
                InGameUI.warningEffect.ResetToBeginning();
                InGameUI.warningEffect.gameObject.SetActive(true);
            }
            else if (hpValue > 0.2 && InGameUI.warningEffect.gameObject.activeSelf)
            {
                InGameUI.warningEffect.gameObject.SetActive(false);
            }

            if (partyMgr.bUpdate == true)
            {
                partyMgr.FrameUpdate();
            }
        }
    }

    /// <summary>
    /// Marks the skill slot best suited against the boss. It checks slots 0 to 4 for element bonus,
    /// resistance and debuff, and places each in a tier from 1 to 5. The lowest tier wins, and ties
    /// go first to the higher rank and then to the higher prototype damage. Heal, summon and pure
    /// buff skills keep all checks false and fall to tier 5. No icon is set when every slot is tier
    /// 5.
    /// </summary>
    public void SetBossGuide(Actor boss)
    {
        bool[,] skillGuide = new bool[5, 3];

        for (int i = 0; i < 5; i++)
        {
            skillGuide[i, 0] = false;
            skillGuide[i, 1] = false;
            skillGuide[i, 2] = false;
        }

        for (int i = 0; i < 5; i++)
        {
            eSkillType type = skillInfos[i].skillType;
            if (type == eSkillType.ST_Heal ||
                type == eSkillType.ST_Summon ||
                (type == eSkillType.ST_BuffActive && skillInfos[i].subSkillType == eSkillType.ST_None))
            {
                continue;
            }

            skillGuide[i, 0] = SkillElementDmgCheck(boss, i);
            skillGuide[i, 1] = SkillResistanceCheck(boss, i);
            skillGuide[i, 2] = SkillDebuffCheck(boss, i);
        }

        int[] skillTier = new int[5];

        // findCount counts the slots that tie the best tier found so far. It resets when a lower
        // tier appears, so a final value of 0 means the winner is unique.
        int findIdx = 0;
        int findTier = 5;
        int findCount = 0;
        for (int i = 0; i < 5; i++)
        {
            int tier = 5;
            // Tier table: element bonus with both other checks gives 1, with one of them gives 2
            // and alone gives 3. No element bonus but either other check gives 4, and nothing
            // gives 5. Example: slots at tiers 3, 5, 2, 5, 2 leave findTier 2 with findCount 1, so
            // rank decides between slots 2 and 4.
            if (skillGuide[i, 0]) // 속성 데미지가 맞나?
            {
                if (skillGuide[i, 1] && skillGuide[i, 2]) // 저항력이 있나?, 디버프되나?
                {
                    tier = 1;
                    skillTier[i] = 1;
                }
                else if (skillGuide[i, 1] || skillGuide[i, 2])
                {
                    tier = 2;
                    skillTier[i] = 2;
                }
                else
                {
                    tier = 3;
                    skillTier[i] = 3;
                }
            }
            else
            {
                if (skillGuide[i, 1] || skillGuide[i, 2]) // 저항력이 있나?, 디버프되나?
                {
                    tier = 4;
                    skillTier[i] = 4;
                }
                else
                {
                    skillTier[i] = 5;
                }
            }

            if (findTier > tier)
            {
                findTier = tier;
                findCount = 0;
                findIdx = i;
            }
            else if (findTier == tier)
            {
                findCount++;
            }
        }

        if (findTier <= 4)
        {
            if (findCount == 0)
            {
                InGameUI.SetBossIconOnOff(findIdx);
            }
            else
            {
                // Among the tied slots, keeps the first slot with the highest rank. findRankCount
                // works like findCount, so 0 means that rank has a single holder.
                int maxIdx = 0;
                int findRank = 0;
                int findRankCount = 0;
                // Rank가 가장 높을 것으로 찾기
                for (int i = 0; i < 5; i++)
                {
                    if (findTier != skillTier[i])
                        continue;

                    if (skillInfos[i].rank > findRank)
                    {
                        maxIdx = i;
                        findRankCount = 0;
                        findRank = skillInfos[i].rank;
                    }
                    else if (skillInfos[i].rank == findRank)
                    {
                        findRankCount++;
                    }
                }


                if (findRankCount == 0)
                {
                    InGameUI.SetBossIconOnOff(maxIdx);
                }
                else
                {
                    // Damage tie-break. The skill prototype is read through the summon's skill-up
                    // entry, using ActiveSkillID1 for slots without a sub-type and ActiveSkillID2
                    // otherwise. Slots below the top rank keep skillInfo null and are skipped, and
                    // on equal damage the earlier slot stays.
                    int maxDmgIdx = 0;
                    int findMaxDmg = 0;
                    int findDmgCount = 0;
                    // DMG가 가장 높은 것으로 찾기
                    for (int i = 0; i < 5; i++)
                    {
                        if (findTier != skillTier[i])
                            continue;

                        ProtoData.SkillProtoInfo skillInfo = null;
                        if (skillInfos[i].rank == findRank)
                        {
                            ProtoData.SkillUpProtoInfo skillUp = ProtoData.SummonsSkillUpProto.GetInfo(skillInfos[i].summonID, skillInfos[i].summonSkillLevel);
                            // A missing skill-up or skill prototype returns without setting any
                            // icon.
                            if (skillUp == null) 
                                return;

                            if (skillInfos[i].subSkillType == eSkillType.ST_None) 
                                skillInfo = ProtoData.SummonsSkillProto.GetInfo(skillUp.m_ActiveSkillID1);
                            else 
                                skillInfo = ProtoData.SummonsSkillProto.GetInfo(skillUp.m_ActiveSkillID2);
                            if (skillInfo == null) 
                                return;
                        }

                        if (skillInfo != null)
                        {
                            if (skillInfo.m_Damage > findMaxDmg)
                            {
                                maxDmgIdx = i;
                                findDmgCount = 0;
                                findMaxDmg = skillInfo.m_Damage;
                            }
                            else if (skillInfo.m_Damage == findMaxDmg)
                            {
                                findDmgCount++;
                            }
                        }
                    }
                    InGameUI.SetBossIconOnOff(maxDmgIdx);
                }
            }
        }
    }

    // 속성 데미지, (false가 맞음, 리턴이 true면 데미지 플러스 해줌)
    bool SkillElementDmgCheck(Actor boss, int skillIdx)
    {
        LinkedList<Buff>.Enumerator Iter = boss.ElementDmgPlusBuffList.GetEnumerator();
        while (Iter.MoveNext())
        {
            Buff buf = Iter.Current;

            switch (buf.BufOptID)
            {
                case eBuffOptionID.Fire:
                    {
                        if (skillInfos[skillIdx].element == eElement.Fire)
                            return true;
                    }
                    break;
                case eBuffOptionID.Water:
                    {
                        if (skillInfos[skillIdx].element == eElement.Water)
                            return true;
                    }
                    break;
                case eBuffOptionID.Earth:
                    {
                        if (skillInfos[skillIdx].element == eElement.Earth)
                            return true;
                    }
                    break;
                case eBuffOptionID.Wind:
                    {
                        if (skillInfos[skillIdx].element == eElement.Wind)
                            return true;
                    }
                    break;
                case eBuffOptionID.Light:
                    {
                        if (skillInfos[skillIdx].element == eElement.Light)
                            return true;
                    }
                    break;
                case eBuffOptionID.Dark:
                    {
                        if (skillInfos[skillIdx].element == eElement.Dark)
                            return true;
                    }
                    break;
            }
        }

        return false;
    }

    // 마법적 저항, (false가 맞음, 리턴이 true면 데미지 플러스 해줌)
    bool SkillResistanceCheck(Actor boss, int skillIdx)
    {
        int[] increaseBuff = new int[3];
        for (int i = 0; i < 3; i++)
        {
            increaseBuff[i] = 10000;
        }

        LinkedList<ResistancePerBuff>.Enumerator Iter = boss.ResistanceBuffList.GetEnumerator();
        while (Iter.MoveNext())
        {
            ResistancePerBuff buf = Iter.Current;
            for (int i = 0; i < 3; i++)
            {
                if (skillInfos[skillIdx].m_BuffID.Length <= 0) continue;

                ProtoData.SummonsBFSKillInfo buff = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(skillInfos[skillIdx].m_BuffID[0]);

                if ((buff != null) && buff.TypeID == (int)buf.BufOptID)
                {
                    int percent = (10000 - buf.m_ResistancePer);
                    if (increaseBuff[i] > percent)
                    {
                        increaseBuff[i] = percent;
                    }
                }
            }
        }

        if (increaseBuff[0] > 8000 || increaseBuff[1] > 8000 || increaseBuff[2] > 8000)
        {
            return true;
        }

        return false;
    }

    // 상태이상, (false가 맞음, 리턴이 true면 데미지 플러스 해줌)
    bool SkillDebuffCheck(Actor boss, int skillIdx)
    {
        LinkedList<Buff>.Enumerator Iter = boss.DebuffPlusBuffList.GetEnumerator();
        while (Iter.MoveNext())
        {
            Buff buf = Iter.Current;
            for (int i = 0; i < 3; i++)
            {
                if (skillInfos[skillIdx].m_BuffID.Length <= 0) continue;

                ProtoData.SummonsBFSKillInfo buff = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(skillInfos[skillIdx].m_BuffID[0]);

                if ((buff != null) && buff.TypeID == (int)buf.BufOptID)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Runs one tutorial tick per frame for as long as the component lives. Start launches it by
    /// name only in the tutorial game.
    /// </summary>
    IEnumerator DoTutorial()
    {
        while (true)
        {
            DoTutorialProc();

            yield return null;
        }
    }

    /// <summary>
    /// Needs an active object named "TutorialGuideBox", or the next line throws. The box's world
    /// position goes through the main camera's viewport into the UI camera's world space, so the
    /// dialog marker sits over the box on screen.
    /// </summary>
    void StartEventTutorialMove()
    {
        StartExplainTutorial();
        m_TutorialGuideBox = GameObject.Find("TutorialGuideBox");
        Vector3 movePos = m_TutorialGuideBox.transform.position;
        Vector3 screenPos = Camera.main.WorldToViewportPoint(movePos);
        InGameUI.Tutorial.SetDialougInGame(CommonTutorialInGame.eTutorialInGame.Target, UICamera.mainCamera.ViewportToWorldPoint(screenPos), 3);
        // When the dialog ends, EndEventTutorialMove walks the player to the box. The arrival
        // check in DoTutorialProc then completes the step.
        InGameUI.Tutorial.m_EndFunc = EndEventTutorialMove;
    }

    void StartEventTutorialAutoBtn()
    {
        StartExplainTutorial();
        InGameUI.Tutorial.SetDialougInGame(CommonTutorialInGame.eTutorialInGame.Auto, Vector3.zero, 4);
        InGameUI.Tutorial.m_EndFunc = EndEventTutorialAutoBtn1;
    }

    void StartEventTutorialAutoBtn2()
    {
        StartExplainTutorial();
        InGameUI.Tutorial.SetDialougInGame(CommonTutorialInGame.eTutorialInGame.Auto2, Vector3.zero, 5);
        InGameUI.Tutorial.m_EndFunc = EndEventTutorialAutoBtn2;
    }

    /// <summary>
    /// Unlocks the summon skill button taught in this step before showing the dialog, and hides the
    /// picker through StartExplainTutorial.
    /// </summary>
    void StartEventTutorialSkill5()
    {
        StartExplainTutorial();
        InGameUI.GetComponent<CommonTutorialInGame>().SetTutoSummonSkill(true, true);
        InGameUI.Tutorial.SetDialougInGame(CommonTutorialInGame.eTutorialInGame.SummonSkill_5, Vector3.zero, 6);
        InGameUI.Tutorial.m_EndFunc = EndEventTutorialPickerOn;
    }

    /// <summary>
    /// No StartExplainTutorial here, because DoTutorialProc already called it before scheduling
    /// this method with Invoke.
    /// </summary>
    void StartEventTutorialSkill2()
    {
        InGameUI.Tutorial.SetDialougInGame(CommonTutorialInGame.eTutorialInGame.SummonSkill_2, Vector3.zero, 7);
        InGameUI.Tutorial.m_EndFunc = EndEventTutorialPickerOn;
    }

    /// <summary>
    /// Sets the start flag directly. The picker was already hidden by DoTutorialProc before the
    /// Invoke delay.
    /// </summary>
    void StartEventTutorialFloorClear1()
    {
        m_bStartExplainTutorial = true;
        InGameUI.Tutorial.SetDialougInGame(CommonTutorialInGame.eTutorialInGame.Field, Vector3.zero, 8);
        InGameUI.Tutorial.m_EndFunc = EndTutorialFloorClear1;
    }

    void StartEventTutorialFloorClear2()
    {
        m_bStartExplainTutorial = true;
        InGameUI.Tutorial.SetDialougInGame(CommonTutorialInGame.eTutorialInGame.Field, Vector3.zero, 9);
        InGameUI.Tutorial.m_EndFunc = EndEventTutorialPickerOn;
    }

    void StartEventTutorialSkill3()
    {
        StartExplainTutorial();
        InGameUI.GetComponent<CommonTutorialInGame>().SetTutoSummonSkill(false, true, 2);
        InGameUI.Tutorial.SetDialougInGame(CommonTutorialInGame.eTutorialInGame.SummonSkill_3, Vector3.zero, 10);
        InGameUI.Tutorial.m_EndFunc = EndEventTutorialPickerOn;
    }

    /// <summary>
    /// Orders the player into Move toward the box. The picker stays hidden while the scripted move
    /// runs.
    /// </summary>
    void EndEventTutorialMove()
    {
        player.m_MoveTargetPos = m_TutorialGuideBox.transform.position;
        player.ChangeState(eActorStateID.Move);
        TutorialCarrotActive(false);
    }

    void TutorialCarrotActive(bool bActive)
    {
        player.carrotpicker.gameObject.SetActive(bActive);
    }

    /// <summary>
    /// SetAutoHunt with no explicit mode cycles to the next mode. The tutorial step then advances.
    /// </summary>
    void EndEventTutorialAutoBtn1()
    {
        SetAutoHunt(eAutoMode.AUTOMODE_END);
        InitTutorialValue();
    }

    void EndEventTutorialAutoBtn2()
    {
        SetAutoHunt(eAutoMode.AUTOMODE_END);
        InitTutorialValue();
    }

    /// <summary>
    /// Ends the first floor step. It shows the picker again, advances to FLOOR1_GATE and unlocks
    /// skill slots 0, 2 and 3. If full auto is already on, m_AutoHunt is reset so that SetAutoHunt
    /// sees a change into full auto. That starts DoAutoSkill, which the step now allows because the
    /// state is past FLOOR1_CLEAR.
    /// </summary>
    void EndTutorialFloorClear1()
    {
        TutorialCarrotActive(true);
        InitTutorialValue();

        InGameUI.GetComponent<CommonTutorialInGame>().SetTutoSummonSkill(false, true,0);
        InGameUI.GetComponent<CommonTutorialInGame>().SetTutoSummonSkill(false, true, 2);
        InGameUI.GetComponent<CommonTutorialInGame>().SetTutoSummonSkill(false, true, 3);

        if(m_AutoHunt == eAutoMode.AUTOMODE_FULL_AUTO)
        {
            m_AutoHunt = eAutoMode.AUTOMODE_END;
            SetAutoHunt(eAutoMode.AUTOMODE_FULL_AUTO);
        }
    }

    void EndEventTutorialPickerOn()
    {
        TutorialCarrotActive(true);
        InitTutorialValue();
    }

    void EndEventTutorialDelay()
    {
        StartCoroutine(DelayInitTutorialValue(0.3f));
    }

    /// <summary>
    /// Advances the tutorial after a pause. Because m_bStartExplainTutorial stays true until then,
    /// the next step cannot start during the wait.
    /// </summary>
    IEnumerator DelayInitTutorialValue(float delay)
    {
        yield return new WaitForSeconds(delay);
        InitTutorialValue();
    }

    /// <summary>
    /// Blocks new steps until InitTutorialValue runs and hides the movement picker while a dialog
    /// is shown.
    /// </summary>
    void StartExplainTutorial()
    {
        m_bStartExplainTutorial = true;
        TutorialCarrotActive(false);
    }

    /// <summary>
    /// Starts the current step only when none is in progress, the intro has played and the boss
    /// intro camera is not active. The second switch then checks completion for the two steps that
    /// end on player action, not on a dialog callback.
    /// </summary>
    void DoTutorialProc()
    {
        if ((m_bStartExplainTutorial == false) && m_bPlayDungeonIntro &&
            SingletonUtil<CameraMgr>.Instance.m_eCamActor != CameraMgr.eCameraActor.BossIntro)
        {
            switch (m_NowTutorialState)
            {
                case InGameTutorialState.EN_TUTOSTATE_MOVING:
                    {
                        InGameUI.GetComponent<InGameBtnMgr>().DisableButton();
                        StartEventTutorialMove();
                    }
                    break;
                case InGameTutorialState.EN_TUTOSTATE_AUTOBTN1:
                    {
                        StartEventTutorialAutoBtn();
                    }
                    break;
                case InGameTutorialState.EN_TUTOSTATE_AUTOBTN2:
                    {
                        StartEventTutorialAutoBtn2();
                    }
                    break;
                case InGameTutorialState.EN_TUTOSTATE_SKILL5BTN:
                    {
                        StartEventTutorialSkill5();
                    }
                    break;
                case InGameTutorialState.EN_TUTOSTATE_SKILL2BTN:
                    {
                        // Waits until the player stands in the trigger named "Trigger". Setting
                        // the flag before the 0.6 s Invoke keeps later frames from queueing it
                        // again.
                        if (player.m_TriggerName.Equals("Trigger"))
                        {
                            StartExplainTutorial();
                            Invoke("StartEventTutorialSkill2", 0.6f);
                        }
                    }
                    break;
                case InGameTutorialState.EN_TUTOSTATE_FLOOR1_CLEAR:
                    {
                        // FindActorByDistance returning null means no enemy is left. The clear
                        // dialog follows 0.3 s later.
                        m_TutorialTarget = player.FindActorByDistance(eTargetType.Enemy, true);
                        if (m_TutorialTarget == null)
                        {
                            StartExplainTutorial();
                            Invoke("StartEventTutorialFloorClear1", 0.3f);
                        }
                    }
                    break;
                case InGameTutorialState.EN_TUTOSTATE_FLOOR2_CLEAR:
                    {
                        m_TutorialTarget = player.FindActorByDistance(eTargetType.Enemy, true);
                        if (m_TutorialTarget == null)
                        {
                            StartExplainTutorial();
                            Invoke("StartEventTutorialFloorClear2", 0.3f);
                        }
                    }
                    break;
                case InGameTutorialState.EN_TUTOSTATE_FLOOR1_GATE:
                    {
                        // At the gate trigger, both flags go up. The step blocks new starts and
                        // waits below until the player has an action target.
                        if (player.m_TriggerName.Equals("Gate"))
                        {
                            m_bStartExplainTutorial = true;
                            m_bEndExplainTutorial = true;
                        }
                    }
                    break;
                case InGameTutorialState.EN_TUTOSTATE_SKILL3BTN:
                    {
                        // Floor 3 reached and the player in DelayControlIdle, which is taken as
                        // the point to teach the third skill.
                        if (player.m_FloorPos == 3 && player.CurStateID == eActorStateID.DelayControlIdle)
                        {
                            StartEventTutorialSkill3();
                        }
                    }
                    break;
                case InGameTutorialState.EN_TUTOSTATE_BOSS_CLEAR:
                    {
                        m_TutorialTarget = player.FindActorByDistance(eTargetType.Enemy, true);
                        if (m_TutorialTarget == null)
                        {
                            StartExplainTutorial();
                            // After the boss falls, the step advances 1.5 s later. That reaches
                            // EN_TUTOSTATE_END, which fades out and ends the tutorial.
                            Invoke("InitTutorialValue", 1.5f);
                        }
                    }
                    break;
            }
        }

        if (m_bEndExplainTutorial)
        {
            switch (m_NowTutorialState)
            {
                case InGameTutorialState.EN_TUTOSTATE_MOVING:
                    {
                        // Arrival is within 1 unit of the guide box. The end flag is cleared at
                        // once so that this branch does not run again during the 0.5 s delay.
                        float dist = Actor.Distance(player, m_TutorialGuideBox.transform.position);
                        if (dist < 1)
                        {
                            Destroy(m_TutorialGuideBox.gameObject);
                            player.ChangeState(eActorStateID.Idle);
                            m_bEndExplainTutorial = false;
                            StartCoroutine(DelayInitTutorialValue(0.5f));
                        }
                    }
                    break;
                case InGameTutorialState.EN_TUTOSTATE_FLOOR1_GATE:
                    {
                        if (player.m_ActionTarget)
                        {
                            m_bEndExplainTutorial = false;
                            InitTutorialValue();
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Resets the per-step flags and moves to the next step. On reaching EN_TUTOSTATE_END, it fades
    /// out over 1.5 s with TutorialEndFunc as the fade callback.
    /// </summary>
    void InitTutorialValue()
    {
        m_bEndExplainTutorial = false;
        m_bStartExplainTutorial = false;
        m_bTempCheckInTutorial = false;
        m_NowTutorialState++;

        // 튜토리얼 종료
        if (m_NowTutorialState == InGameTutorialState.EN_TUTOSTATE_END)
        {
            InGameUI.fadeFunc = TutorialEndFunc;
            InGameUI.fadeT = 1.5f;
            InGameUI.FadeOut();
        }
    }

    /// <summary>
    /// Runs after the final fade. It restores the player's PvE deck from the tutorial backup and
    /// drops the backup, leaves the room, switches the client to town mode, then loads the Loading
    /// scene. The level name is set first so the loading scene knows where to go.
    /// </summary>
    void TutorialEndFunc()
    {
        // 튜토리얼이 완료되었음을 띄워주기
        GlobalData.Instance.m_bTutorialGameClear = true;
        // 튜토리얼에서 설정한 덱을 원상복귀 해줌.
        ZenriMex.ZenriMexMgr.MyUser.MainCharacter.SwapDeck(ZenriMex.ZenriMexMgr.MyUser.MainCharacter.TutorialBackupDeck, eDeckType.PVE);
        ZenriMex.ZenriMexMgr.MyUser.MainCharacter.TutorialBackupDeck = null;
        ArdorServerCaller.Instance.C2S_LeaveRoom();
        ZenriMexMgr.ModeID = ClientMode.InTown;

        LoadLevel.loadingLveelNmae = "Scenario_PillosDestroy";
        cAssetCacheManager.Instance.SceneLoad("Loading");
    }

    /// <summary>
    /// While a green-zone grid exists and the controlled actor is in a red zone, presses the avoid
    /// button every frame. After an avoid is flagged by OnClickAvoidBtn, it waits four seconds
    /// before checking again. SetAutoHunt starts and stops it by name.
    /// </summary>
    private IEnumerator DoClickAvoidBtn()
    {
        while (true)
        {
            if (null != GreenZoneGrid.Instance && Actor.ControlActor.m_bOnRedZone)
            {
                InGameUI.AvoidBtn.OnPressBtn();

                if (m_bAvoiding)
                {
                    m_bAvoiding = false;
                    yield return new WaitForSeconds(4);
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Full-auto casting loop. It waits a second while the player is not moving. Otherwise it
    /// tries, in order, a heal or potion below 30% HP, the first ready non-heal skill, then the
    /// player skill. After any cast it waits one second, and otherwise it tries again next frame.
    /// </summary>
    private IEnumerator DoAutoSkill()
    {
        while (true)
        {
            if (player.rvoController.Speed <= 0)
            {
                yield return new WaitForSeconds(1);
                continue;
            }

            bool bUsedSkill = false;
            // No casting during red zone, character init, gate or while the movement picker is
            // visible, and none after the game has ended.
            if (player.CurStateID != eActorStateID.RedZone &&
                player.CurStateID != eActorStateID.CharInit &&
                player.CurStateID != eActorStateID.CharMultiInit &&
                player.CurStateID != eActorStateID.GateOn &&
                player.carrotpicker.IsVisibleCarrot() == false &&
                !IsEndGame)
            {
                byte[] m_SkillIIdx;
                // HP회복스킬
                if (hpValue < 0.3f)
                {
                    m_SkillIIdx = player.MySkillMgr.m_HealskillIIdx;
                    SkillInfo info;
                    if (null != m_SkillIIdx)
                    {
                        for (int i = 0; i < m_SkillIIdx.Length; i++)
                        {
                            info = skillInfos[m_SkillIIdx[i]];
                            if (info.IsUseSkill())
                            {
                                player.OnSkillClick(m_SkillIIdx[i]);
                                bUsedSkill = true;
                                break;
                            }
                        }
                    }

                    // 물약 사용
                    if (bUsedSkill == false)
                    {
                        if (InGameUI.HpItem.IsUseSkill())
                        {
                            OnHpBtnClick();
                        }
                    }
                }

                // 버프
                m_SkillIIdx = player.MySkillMgr.m_OtherskillIIdx;
                if (bUsedSkill == false && null != m_SkillIIdx)
                {
                    SkillInfo info;
                    for (int i = 0; i < m_SkillIIdx.Length; i++)
                    {
                        info = skillInfos[m_SkillIIdx[i]];
                        if (info.IsUseSkill())
                        {
                            player.OnSkillClick(m_SkillIIdx[i]);
                            bUsedSkill = true;
                            break;
                        }
                    }
                }

                // 특수스킬
                if (bUsedSkill == false && InGameUI.PlayerSkill.IsUseSkill())
                {
                    player.OnPlayerSkillClick();
                    bUsedSkill = true;
                }
            }


            if (bUsedSkill == true)
            {
                yield return new WaitForSeconds(1);
                continue;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Lets other code drink a potion when the player cannot act. It does nothing without the UI or
    /// when the potion button is not usable.
    /// </summary>
    public void UseHpPotionInUnmovableState()
    {
        if (InGameUI != null && InGameUI.HpItem.IsUseSkill())
        {
            OnHpBtnClick();
        }
    }

    void OnApplicationPause(bool pause)
    {
        ArdorServerCaller.Instance.C2S_OnAppPause(pause);
    }

    void OnApplicationQuit()
    {
        ZenriMexMgr.Disconnect();
    }

    void OnSpecialSkillClick()
    {
        if (!bEnableSkill)
            return;

        player.ChangeState(eActorStateID.Skill);
    }

    void OnNetworkConnect(bool success, string message)
    {
    }

    // A.HP 포션 버튼 클릭시
    public void OnHpBtnClick()
    {
        if (player.CurStateID == eActorStateID.Die)
            return;

        if (ZenriMexMgr.isConnected)
        {
            ArdorServerCaller.Instance.C2S_UseStackItem(eStackItemType.Potion);
        }
        else
        {
            player.UsedPotion(90003);
        }

        InGameUI.HpItem.Lebel_label.text = InGameUI.m_PosionCnt.ToString();
    }

    // B.버프 포션 버튼 클릭시
    public void OnBuffBtnClick()
    {
        if (player.CurStateID == eActorStateID.Die)
            return;
    }

    // 일정 거리가 되면 어둡게 한다
    public void ChangeMapColor(bool bDark)
    {
        if (bDark)
        {
            Color dark = new Color(0.1f, 0.1f, 0.1f);

            m_TargetColor = dark;
            MaterialColorChanger.SetMaterialColor(m_TargetColor);
        }
        else
        {
            MaterialColorChanger.RestoreMeterialColor();
        }
    }

    public void CastingBarSpark(bool endEnable)
    {
    }

    // A.자동 전투
    public void SetAutoHunt(eAutoMode autoMode = eAutoMode.AUTOMODE_END)
    {
        if (player.m_NowHP <= 0) return;

        eAutoMode before = m_AutoHunt;

        if (autoMode == eAutoMode.AUTOMODE_END)
        {
            m_AutoHunt = (eAutoMode)((byte)m_AutoHunt + 1);
            if ((byte)m_AutoHunt >= 3) { m_AutoHunt = eAutoMode.AUTOMODE_MANUAL; }
        }
        else
        {
            m_AutoHunt = autoMode;
        }

        if (GlobalData.Instance.m_Auto != m_AutoHunt)
        {
            GlobalData.Instance.m_Auto = m_AutoHunt;
        }
        // Leaving full auto stops the casting loop. StopCoroutine by name works here because
        // DoAutoSkill is also started by name.
        if (before == eAutoMode.AUTOMODE_FULL_AUTO && before != m_AutoHunt)
        {
            StopCoroutine("DoAutoSkill");
        }
        switch (m_AutoHunt)
        {
            case eAutoMode.AUTOMODE_SEMI_AUTO:
            case eAutoMode.AUTOMODE_FULL_AUTO:
                {
                    player.m_CurControlMode = ControlMode.Auto;
                    if (null != GreenZoneGrid.Instance)
                    {
                        StartCoroutine("DoClickAvoidBtn");
                    }

                    // 낙하지점 끄기
                    PathArrow.instance.bRender = false;

                    // The casting loop starts only on entering full auto, not on staying in it. In
                    // the tutorial it starts only after the first floor is cleared.
                    if (m_AutoHunt == eAutoMode.AUTOMODE_FULL_AUTO && before != eAutoMode.AUTOMODE_FULL_AUTO)
                    {
                        if (ZenriMexMgr.gameOpenType != eGameOpenType.TutorialGame || m_NowTutorialState > InGameTutorialState.EN_TUTOSTATE_FLOOR1_CLEAR)
                            StartCoroutine("DoAutoSkill");
                    }
                }
                break;
            // Auto 죽이기.
            default:
                {
                    // Manual mode drops the player back to Idle, unless a skill, the
                    // delayed-control idle, multi-init or a mesmerize buff is in effect.
                    if(player.CurStateID != eActorStateID.Skill &&
                    player.CurStateID != eActorStateID.DelayControlIdle &&
                    player.CurStateID != eActorStateID.CharMultiInit)
                    {
                        MesmerizeBuff mesBuff = player.CurMesBuff;
                        if (mesBuff == null)
                            player.ChangeState(eActorStateID.Idle);
                    }

                    player.m_CurControlMode = ControlMode.Picking;
                    if (null != GreenZoneGrid.Instance)
                    {
                        StopCoroutine("DoClickAvoidBtn");
                    }

                    // 낙하지점 켜기.
                    PathArrow.instance.bRender = true;
                }
                break;
        }

        if (InGameUI)
        {
            InGameUI.OnAutoAnimPlay();
        }
    }

    // AAA.회피 해주기.
    public void OnClickAvoidBtn()
    {
        player.DoAvoid();
        m_bAvoiding = true;
    }

    /// <summary>
    /// Ends the current scenario event on m_Fsm, which must be set. m_EventIdx picks start (1),
    /// boss meet (2) or clear (any other value).
    /// </summary>
    public void EventEnd()
    {
        if (m_EventIdx == 1)
        {
            m_Fsm.SendEvent("On Start End");
        }
        else if (m_EventIdx == 2)
        {
            m_Fsm.SendEvent("On Meet End");
        }
        else
        {
            m_Fsm.SendEvent("On Clear End");
        }
    }

    public void ChangePlayerMesh()
    {
        StartCoroutine("ChangeMesh");
    }

    /// <summary>
    /// In bundle builds the Wizard asset is loaded as a MonoBehaviour and its GameObject is used.
    /// Otherwise the prefab is read from the Wizard folder.
    /// </summary>
    private GameObject LoadWizardPrefab()
    {
        GameObject go;
        if (BundleDownLoader.isUseBundle)
        {
            AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Prefab_Character.assetBundle");
            MonoBehaviour mono = bundle.Load("Wizard", typeof(MonoBehaviour)) as MonoBehaviour;
            go = mono.gameObject;
        }
        else
        {
            go = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Wizard/Wizard.prefab", typeof(GameObject)) as GameObject;
        }
        return go;
    }

    private GameObject LoadArcherPrefab()
    {
        GameObject go;
        if (BundleDownLoader.isUseBundle)
        {
            AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Prefab_Character.assetBundle");
            go = bundle.Load("Archer", typeof(GameObject)) as GameObject;
        }
        else
        {
            go = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Archer/Archer.prefab", typeof(GameObject)) as GameObject;
        }
        return go;
    }

    /// <summary>
    /// Adds companion characters. Stats come from the user's PvE deck plus the companion summon. A
    /// non-Fighter player keeps their character and gains the Ethos character and one of their own
    /// class. A Fighter player is replaced by Ethos under the same UID and gains a Wizard and an
    /// Archer. Every companion is bound to the player's group, team and floor and set to auto-only
    /// control.
    /// </summary>
    IEnumerator ChangeMesh()
    {
        // Fallback stats of 100 ATK, 10000 HP and 100 DEF, used only when no user is logged in.
        ActorStat aStat = new ActorStat();
        aStat.m_ATK = 100;
        aStat.m_HP = 10000;
        aStat.m_DEF = 100;

        AssetBundle bundle = null;
        GameObject Prefab = null;

        if (BundleDownLoader.isUseBundle)
        {
            bundle = BundleDownLoader.GetBundleFromFile("Prefab_Character.assetBundle");
            Prefab = bundle.Load("Ethos", typeof(GameObject)) as GameObject;
        }
        else
        {
            Prefab = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/PC/Fighter/Ethos.prefab", typeof(GameObject)) as GameObject;
        }

        if (ZenriMexMgr.MyUser != null)
        {
            UserStatInfo StatInfo = ZenriMexMgr.MyUser.ToCharacterStatInfo(eDeckType.PVE);
            if (ZenriMexMgr.MyUser.friendlist.playWithSummons != null)
            {
                List<Gemstone> gList = new List<Gemstone>();
                // The gemstone list only satisfies the call's signature and is not read afterward.
                ZenriMexMgr.MyUser.friendlist.playWithSummons.CaclBaseStat(ref StatInfo, ref gList);
            }

            aStat.m_ATK = StatInfo.m_ATK;
            aStat.m_Cri = StatInfo.m_Cri;
            aStat.m_DEF = StatInfo.m_DEF;
            aStat.m_HP = StatInfo.m_HP;
            aStat.m_Luc = (short)StatInfo.m_LUC;
        }

        eActorPcType beforeType = player.PcType;

        if (beforeType != eActorPcType.Fighter)
        {
            // 파이터가 아니면 에토스와 다른 직업 하나를 동료로 소환
            Quaternion rot = player.myTransform.rotation;
            ushort groupID = player.GroupID;
            eTeamID originalTeamID = player.teamID;
            byte floorPos = player.m_FloorPos;

            int findCount = 0;
            int nowCount = 0;
            int endCount = 2;
            GameObject go1 = null;
            // Tries random points 2 units from the player on the ground plane and keeps a point
            // whose nearest A* node is walkable. On the fifth miss placement is forced: with no
            // companion placed yet, both branches below fire and place the first and second
            // companion together. The loop therefore always finishes by the fifth try.
            while (true)
            {
                Vector3 spawnPos = player.myTransform.position;
                spawnPos += new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), 0, UnityEngine.Random.Range(-1.0f, 1.0f)).normalized * 2;

                if (findCount == 5)
                {
                    nowCount++;

                    if (nowCount == 1)
                    {
                        go1 = Instantiate(Prefab, spawnPos, rot) as GameObject;
                    }
                    else if (player.PcType == eActorPcType.Wizard)
                    {
                        go1 = Instantiate(LoadWizardPrefab(), spawnPos, rot) as GameObject;
                    }
                    else
                    {
                        go1 = Instantiate(LoadArcherPrefab(), spawnPos, rot) as GameObject;
                    }
                    if (go1 != null)
                    {
                        ADObject ADObj = go1.GetComponent<ADObject>();
                        if (ADObj != null)
                        {
                            ADObj.InitADObject(ZenriMexMgr.MyPlaerID, ZenriMexMgr.GenADOID(), true);
                            ADObj.Register();
                        }
                        CharacterControl actor = go1.GetComponent<CharacterControl>();
                        if (actor != null)
                        {
                            actor.InitActor(aStat, groupID, floorPos, 0, (ZenriMexObjectType)0, originalTeamID, 0);
                            NpcGroup.AddActor(groupID, actor);
                            if (nowCount == 1)
                            {
                                actor.chaName = "에토스";
                            }
                            else if (player.PcType == eActorPcType.Wizard)
                            {
                                actor.chaName = "루리카";
                            }
                            else
                            {
                                actor.chaName = "아르테미시아";
                            }
                            actor.m_bActionOnlyAuto = true;
                            actor.m_CurControlMode = ControlMode.Auto;
                            actor.ChangeState(eActorStateID.Idle);
                        }
                    }
                    if (nowCount == endCount)
                    {
                        break;
                    }
                }
                Pathfinding.NNInfo Info = AstarPath.active.GetNearest(spawnPos);
                if (Info.node.Walkable || findCount == 5)
                {
                    nowCount++;

                    if (nowCount == 1)
                    {
                        go1 = Instantiate(Prefab, spawnPos, rot) as GameObject;
                    }
                    else if (player.PcType == eActorPcType.Wizard)
                    {
                        go1 = Instantiate(LoadWizardPrefab(), spawnPos, rot) as GameObject;
                    }
                    else
                    {
                        go1 = Instantiate(LoadArcherPrefab(), spawnPos, rot) as GameObject;
                    }
                    if (go1 != null)
                    {
                        ADObject ADObj = go1.GetComponent<ADObject>();
                        if (ADObj != null)
                        {
                            ADObj.InitADObject(ZenriMexMgr.MyPlaerID, ZenriMexMgr.GenADOID(), true);
                            ADObj.Register();
                        }
                        CharacterControl actor = go1.GetComponent<CharacterControl>();
                        if (actor != null)
                        {
                            actor.InitActor(aStat, groupID, floorPos, 0, (ZenriMexObjectType)0, originalTeamID, 0);
                            NpcGroup.AddActor(groupID, actor);
                            if (nowCount == 1)
                            {
                                actor.chaName = "에토스";
                            }
                            else if (player.PcType == eActorPcType.Wizard)
                            {
                                actor.chaName = "루리카";
                            }
                            else
                            {
                                actor.chaName = "아르테미시아";
                            }
                            actor.m_bActionOnlyAuto = true;
                            actor.m_CurControlMode = ControlMode.Auto;
                            actor.ChangeState(eActorStateID.Idle);
                        }
                    }
                    if (nowCount == endCount)
                    {
                        break;
                    }
                }
                findCount++;
            }
        }
        else
        {
            Vector3 pos = player.myTransform.position;
            Quaternion rot = player.myTransform.rotation;
            ushort groupID = player.GroupID;
            uint uniqueID = player.uid;
            eTeamID originalTeamID = player.teamID;
            ControlMode cMode = player.m_CurControlMode;
            byte floorPos = player.m_FloorPos;

            // Unity destroys the object at the end of the frame. The loop below waits until the
            // actor is no longer found by UID, so that the replacement can register under the same
            // UID.
            Destroy(player.gameObject);
            if (Prefab != null)
            {
                while (true)
                {
                    Actor oldActor = Actor.FIndActor(uniqueID);
                    if (oldActor == null)
                    {
                        break;
                    }
                    yield return null;
                }

                GameObject go = Instantiate(Prefab, pos, rot) as GameObject;
                GameObject go1 = null;
                if (go != null)
                {
                    ADObject ADObj = go.GetComponent<ADObject>();
                    if (ADObj != null)
                    {
                        ADObj.InitADObject(ZenriMexMgr.MyPlaerID, uniqueID, true);
                        ADObj.Register();
                    }
                    CharacterControl actor = go.GetComponent<CharacterControl>();
                    if (actor != null)
                    {
                        actor.InitActor(aStat, groupID, floorPos, 0, (ZenriMexObjectType)0, originalTeamID, 0);
                        NpcGroup.AddActor(groupID, actor);
                        // Keeps the control mode the destroyed player had, so auto or manual play
                        // carries over to the new Fighter.
                        actor.m_CurControlMode = cMode;
                    }
                }

                // Spawning waits until the new character has become the controlled actor.
                while (true)
                {
                    if (null != Actor.ControlActor)
                    {
                        break;
                    }
                    yield return null;
                }
                int findCount = 0;
                int nowCount = 0;
                int endCount = 2;
                while (true)
                {
                    Vector3 spawnPos = pos;
                    spawnPos += new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), 0, UnityEngine.Random.Range(-1.0f, 1.0f)).normalized * 2;

                    if (findCount == 5)
                    {
                        nowCount++;

                        if(nowCount == 1)
                        {
                            go1 = Instantiate(LoadWizardPrefab(), spawnPos, rot) as GameObject;
                        }
                        else
                        {
                            go1 = Instantiate(LoadArcherPrefab(), spawnPos, rot) as GameObject;
                        }
                        if (go1 != null)
                        {
                            ADObject ADObj = go1.GetComponent<ADObject>();
                            if (ADObj != null)
                            {
                                ADObj.InitADObject(ZenriMexMgr.MyPlaerID, ZenriMexMgr.GenADOID(), true);
                                ADObj.Register();
                            }
                            CharacterControl actor = go1.GetComponent<CharacterControl>();
                            if (actor != null)
                            {
                                actor.InitActor(aStat, groupID, floorPos, 0, (ZenriMexObjectType)0, originalTeamID, 0);
                                NpcGroup.AddActor(groupID, actor);
                                if(nowCount == 1)
                                {
                                    actor.chaName = "아르테미시아";
                                }
                                else
                                {
                                    actor.chaName = "루리카";
                                }
                                actor.m_bActionOnlyAuto = true;
                                actor.m_CurControlMode = ControlMode.Auto;
                                actor.ChangeState(eActorStateID.Idle);
                            }
                        }
                        if (nowCount == endCount)
                        {
                            break;
                        }
                    }
                    Pathfinding.NNInfo Info = AstarPath.active.GetNearest(spawnPos);
                    if (Info.node.Walkable || findCount == 5)
                    {
                        nowCount++;

                        if (nowCount == 1)
                        {
                            go1 = Instantiate(LoadWizardPrefab(), spawnPos, rot) as GameObject;
                        }
                        else
                        {
                            go1 = Instantiate(LoadArcherPrefab(), spawnPos, rot) as GameObject;
                        }
                        if (go1 != null)
                        {
                            ADObject ADObj = go1.GetComponent<ADObject>();
                            if (ADObj != null)
                            {
                                ADObj.InitADObject(ZenriMexMgr.MyPlaerID, ZenriMexMgr.GenADOID(), true);
                                ADObj.Register();
                            }
                            CharacterControl actor = go1.GetComponent<CharacterControl>();
                            if (actor != null)
                            {
                                actor.InitActor(aStat, groupID, floorPos, 0, (ZenriMexObjectType)0, originalTeamID, 0);
                                NpcGroup.AddActor(groupID, actor);
                                if (nowCount == 1)
                                {
                                    actor.chaName = "아르테미시아";
                                }
                                else
                                {
                                    actor.chaName = "루리카";
                                }
                                actor.m_bActionOnlyAuto = true;
                                actor.m_CurControlMode = ControlMode.Auto;
                                actor.ChangeState(eActorStateID.Idle);
                            }
                        }
                        if(nowCount == endCount)
                        {
                            break;
                        }
                    }
                    findCount++;
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Adds each NPC at most once. Contains is a linear scan over the list.
    /// </summary>
    public void AddTargetList(Npc npc)
    {
        if (!m_TargetList.Contains(npc))
        {
            m_TargetList.Add(npc);
        }
    }

    public void RemoveTargetList(Npc npc)
    {
        m_TargetList.Remove(npc);
    }

    // 타겟에 다른 속성이니 있으면 그 속성을 제일 높은 쿨타임 값으로 알림
    void SetSkillGuide()
    {
        byte i;
        for (i = 0; i < m_TargetElementCount.Length; i++)
        {
            m_TargetElementCount[i] = 0;
        }

        byte element;
        // 하나의 속성의 몬스터만 있는게 아닐 수 있으므로.
        for (int t = 0; t < m_TargetList.Count; t++)
        {
            element = (byte)m_TargetList[t].Element;
            if (element < m_TargetElementCount.Length)
            {
                m_TargetElementCount[element]++;
            }
        }

        byte maxCount = 0;
        byte sameCnt = 0;
        byte uiElement = 0;
        // 가장 많은 놈 인덱스 찾기, 2개가 있다면 타겟팅된 놈꺼를 강월링 띄워주고 아니면 처음 나오는 놈을 강조시켜준다.
        for (byte el = 0; el < m_TargetElementCount.Length; el++)
        {
            if (m_TargetElementCount[el] > maxCount)
            {
                sameCnt = 0;
                uiElement = el;
                maxCount = m_TargetElementCount[el];
            }
            else if (m_TargetElementCount[el] == maxCount)
            {
                sameCnt++;
            }
        }

        if (sameCnt == 0)
        {
            SetTargetShadow(uiElement);

            if (uiElement == m_OldElementGuide)
            {
                return;
            }

            InGameUI.SetAttributeAllOff();
            InGameUI.SetAttributeOnOff(GetGoodElement(uiElement));
            m_OldElementGuide = uiElement;
        }
        else
        {
            // 타겟팅된 놈이 있는데 중복되었을때에는 그놈을 강조시켜준다.
            if (null != player.m_ActionTarget)
            {
                byte targetElement = (byte)player.m_ActionTarget.Element;
                if (maxCount == m_TargetElementCount[targetElement])
                {
                    SetTargetShadow(targetElement);

                    if (targetElement == m_OldElementGuide)
                    {
                        return;
                    }

                    InGameUI.SetAttributeAllOff();
                    InGameUI.SetAttributeOnOff(GetGoodElement(targetElement));
                    m_OldElementGuide = targetElement;
                    return;
                }
            }

            // 스킬의 가중치가 높은것을 찾는다.
            CheckSkillElement(maxCount);
        }
    }

    // 스킬 가중치에 따라 속성 강조시키기.
    void CheckSkillElement(byte maxCount)
    {
        // 몬스터 속성이 가장 높은놈중에 스킬 가중치 높은놈을 찾는다.
        for (int i = 0; i < skillInfos.Length; i++)
        {
            if (skillInfos[i].skillType == eSkillType.ST_Heal)
            {
                continue;
            }

            if (skillInfos[i].skillType == eSkillType.ST_BuffActive &&
                        skillInfos[i].subSkillType == eSkillType.ST_None)
            {
                continue;
            }

            if (skillInfos[i].summonID == 0)
            {
                continue;
            }

            if (m_TargetElementCount[(byte)skillInfos[i].element] == maxCount)
            {
                SetTargetShadow((byte)skillInfos[i].element);

                if ((byte)skillInfos[i].element == m_OldElementGuide)
                {
                    return;
                }

                InGameUI.SetAttributeAllOff();
                InGameUI.SetAttributeOnOff(GetGoodElement((byte)skillInfos[i].element));
                m_OldElementGuide = (byte)skillInfos[i].element;
                break;
            }
        }
    }

    // 속성에 접목되는 속성
    byte GetGoodElement(byte element)
    {
        switch (element)
        {
            case (byte)eElement.Water: return 3;
            case (byte)eElement.Fire: return 1;
            case (byte)eElement.Wind: return 4;
            case (byte)eElement.Earth: return 2;
            case (byte)eElement.Dark: return 6;
            case (byte)eElement.Light: return 5;
            default: return 0;
        }
    }

    /// <summary>
    /// Gives every tracked target the shadow of the chosen element.
    /// </summary>
    void SetTargetShadow(byte element)
    {
        for (int i = 0; i < m_TargetList.Count; i++)
        {
            m_TargetList[i].SetElementShadow(element);
        }
    }

    /// <summary>
    /// Registers a bot. It wraps the ID and kind in a new Character and equips the given summons in
    /// slot order 0, 1, 2 and so on. It throws if the ID is already registered.
    /// </summary>
    public void AddAIBot(uint ANObjcetID, byte kind, short Lv, SummonsInfo[] Infos, string name)
    {
        m_bBotExist = true;
        CharacterInfo cInfo = new CharacterInfo();
        cInfo.m_OID = ANObjcetID;
        cInfo.m_KindID = kind;

        AIBotInfo aiInfo = new AIBotInfo();
        aiInfo.m_Character = new Character(cInfo);
        aiInfo.m_Lv = Lv;
        aiInfo.m_Name = name;

        for (short i = 0; i < Infos.Length; i++)
        {
            Summons summons = new Summons(Infos[i]);
            aiInfo.m_Character.summonsDeck.EquipSummons(i, summons);
        }

        m_AIBotMap.Add(ANObjcetID, aiInfo);
    }

    /// <summary>
    /// Returns null for an unknown bot ID.
    /// </summary>
    public SummonsDeck GetAIBotSummonDeck(uint ANObjcetID)
    {
        AIBotInfo val;
        if (m_AIBotMap.TryGetValue(ANObjcetID, out val))
        {
            return val.m_Character.summonsDeck;
        }

        return null;
    }

    /// <summary>
    /// Both paths return val. On a miss it holds the default value that TryGetValue leaves in its
    /// out parameter.
    /// </summary>
    public AIBotInfo GetAIBotInfo(uint ANObjectID)
    {
        AIBotInfo val;
        if (m_AIBotMap.TryGetValue(ANObjectID, out val))
        {
            return val;
        }

        return val;
    }

    /// <summary>
    /// Walks the PC list rather than the bot map, so every CharacterControl flagged as a bot dies,
    /// registered or not.
    /// </summary>
    public void SetBotDeath()
    {
        LinkedList<Actor>.Enumerator Iter = Actor.PCListIter;
        while (Iter.MoveNext())
        {
            CharacterControl actor = Iter.Current as CharacterControl;
            if (actor != null && actor.m_bBot == true)
            {
                actor.ChangeState(eActorStateID.Die);
            }
        }
    }

    /// <summary>
    /// Returns live registered bots to Idle. Bots not found by ID or already dead are skipped.
    /// </summary>
    public void SetBotActive()
    {
        for (int i = 0; i < m_AIBotMap.Count; i++)
        {
            CharacterControl bot = Actor.FIndActor(m_AIBotMap.ElementAt(i).Key) as CharacterControl;
            if (bot != null && bot.CurStateID != eActorStateID.Die)
            {
                bot.ChangeState(eActorStateID.Idle);
            }
        }
    }

    /// <summary>
    /// Moves live bots to the controlled actor's gate teleport position and up one floor. Their AI
    /// is finished and stopped, interpolation is turned off so the jump is not smoothed, and
    /// movement is halted. Only the host forces FSMIdle and sends the summon message.
    /// Actor.ControlActor must exist.
    /// </summary>
    public void SetBotWarp()
    {
        for (int i = 0; i < m_AIBotMap.Count; i++)
        {

            CharacterControl bot = Actor.FIndActor(m_AIBotMap.ElementAt(i).Key) as CharacterControl;
            if (bot != null && bot.CurStateID != eActorStateID.Die)
            {

                if (ZenriMexMgr.IsHost)
                {
                    bot.ChangeState(eActorStateID.FSMIdle);
                }

                bot.ai.FinishAction();
                bot.ai.StopAI();
                bot.m_FloorPos++;
                bot.TeleportPosOnGateState = Actor.ControlActor.TeleportPosOnGateState;
                bot.rvoController.IterPolationOff();
                bot.rvoController.Teleport(bot.TeleportPosOnGateState);
                bot.rvoController.StopMoving();
                if (null != bot.m_LiveSummon &&
                    ZenriMexMgr.IsHost)
                {
                    bot.m_LiveSummon.Send((ushort)125, Target.Other);
                }
            }
        }
    }

    /// <summary>
    /// Plays the Idle animation only. The bots' state machine is left unchanged.
    /// </summary>
    public void SetBotIdle()
    {
        for (int i = 0; i < m_AIBotMap.Count; i++)
        {
            CharacterControl bot = Actor.FIndActor(m_AIBotMap.ElementAt(i).Key) as CharacterControl;
            if (bot != null && bot.CurStateID != eActorStateID.Die)
            {
                bot.PlayAnimationByName("Idle");
            }
        }
    }

    /// <summary>
    /// Holds the running result sender. Non-null means a send is in progress, and further
    /// SendGameResult calls are ignored.
    /// </summary>
    IEnumerator m_SendGameResultCorutine;
    /// <summary>
    /// Starts the result sender once. A new one can start only after StopDoSendGameResult has
    /// cleared the handle.
    /// </summary>
    public void SendGameResult(int killedBossID, int[] DeathMobIDs, double ClearTime)
    {
        if (null == m_SendGameResultCorutine)
        {
            m_SendGameResultCorutine = DoSendGameResult(killedBossID, DeathMobIDs, ClearTime);
            StartCoroutine(m_SendGameResultCorutine);
        }
    }

    /// <summary>
    /// Returns true if a sender was running and is now stopped.
    /// </summary>
    public bool StopDoSendGameResult()
    {
        if (null != m_SendGameResultCorutine)
        {
            StopCoroutine(m_SendGameResultCorutine);
            m_SendGameResultCorutine = null;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Resends the result once a second until StopDoSendGameResult stops it. Each pass removes the
    /// controlled actor's active buffs before reading HP, ATK, DEF and LUC, so those buffs are not
    /// included in the report. Without a controlled actor all stats are sent as 0. Marking the game
    /// as ended also stops DoAutoSkill from casting.
    /// </summary>
    IEnumerator DoSendGameResult(int killedBossID, int[] DeathMobIDs, double ClearTime)
    {
        while (true)
        {
            int HP = 0, ATK = 0, DEF = 0;
            short LUC = 0;
            CharacterControl conActor = Actor.ControlActor;
            if (null != conActor)
            {
                conActor.RemoveActiveBuff();
                HP = conActor.HP;
                ATK = conActor.ATK;
                DEF = conActor.DEF;
                LUC = conActor.LUC;
            }

            IsEndGame = true;

            if (null != Actor.ControlActor)
                Actor.ControlActor.SendMaxDmgLog();

            ArdorServerCaller.Instance.C2S_GameReusltReq(killedBossID, DeathMobIDs, ClearTime, ATK, DEF, HP, LUC);
            yield return new WaitForSeconds(1);
        }

    }
}

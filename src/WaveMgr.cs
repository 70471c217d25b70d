/*
 * Runs a wave stage of five rounds with five waves each, spawning monsters at four compass points
 * while an Orb is shown in the boss gauge. Start spawns the player and two companions, then
 * GenMonster builds the current round's monsters into one list per wave. Once EndReady sets
 * m_bStart, Update feeds those lists into play through UpdateWave. A round ends when no wave is
 * scheduled after the current one and no Boss, Keep or Monster actor remains. RoundClear then
 * plays the victory pose and zoom, and m_bLoading pauses Update until EndClear's fade reaches
 * LoadStartFunc and EndReady clears the flag. EndWave, reached on death or after the last round,
 * reports the wave reached and the play time.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProtoData;
using ZenriMex;

public class WaveMgr : MonoBehaviour {
    public Transform m_NorthGenPoint;
    public Transform m_SouthGenPoint;
    public Transform m_WestGenPoint;
    public Transform m_EastGenPoint;

    public Transform m_MainChaGenPoint;
    public Transform m_SecondChaGenPoint;
    public Transform m_ThirdChaGenPoint;

    private StringBuilder m_StrBuilder = new StringBuilder();

    public Orb m_Orb;

    /// <summary>
    /// Set in Awake, so Instance returns the most recently awakened manager.
    /// </summary>
    private static WaveMgr m_Instance = null;
    private bool m_bDead = false;
    private bool m_bInit = false;
    /// <summary>
    /// GenMonster marks the last round when m_NowRound + 1 reaches this, so with 5 the round with
    /// index 4 is the last.
    /// </summary>
    private int m_LastRound = 5;
    /// <summary>
    /// Finds a round's first wave: round 2 starts at wave 1 + 2 * 5 = 11.
    /// </summary>
    private int m_WaveCountOneRound = 5;

    private int m_NowListIdx = 0;
    private bool m_bStart = true;
    private bool m_bLastRound = false;
    /// <summary>
    /// True from a round clear until EndReady; while it is set, Update returns before any wave
    /// logic.
    /// </summary>
    private bool m_bLoading = false;

    private int m_NowRound = 0;
    /// <summary>
    /// One-based wave number across the whole stage, shown by SetWaveStr and sent by EndWave as the
    /// result.
    /// </summary>
    private int m_NowWaveIdx = 0;
    private int m_NowMonIdx = 0;

    /// <summary>
    /// One list per wave of the current round, indexed 0 to 4 by the wave's place in the round;
    /// GenMonster fills them and UpdateWave activates them one actor at a time.
    /// </summary>
    private List<Actor>[] m_MonList = new List<Actor>[5];
    private byte[] m_DirList = new byte[5];
    private float[] m_TimeList = new float[5];

    private WaveInfo m_WaveInfo = null;
    private WaveInfo m_NextWaveInfo = null;

    private bool m_bEnd = false;
    /// <summary>
    /// Set when a round's final wave has no enemies left; on the last round it is not reset, which
    /// lets EndWave report the stage as fully cleared.
    /// </summary>
    private bool m_bClear = false;
    private bool m_bNowWaveGenEnd = false;
    /// <summary>
    /// Spawn timer for the current wave; a monster is activated each time it reaches 0.2 seconds.
    /// </summary>
    private float m_PassTime = 0f;
    /// <summary>
    /// Seconds since the current round began, so a wave's start time counts from the round's start,
    /// not from the previous wave.
    /// </summary>
    private float m_TotalPassTime = 0f;
    /// <summary>
    /// Next wave's start time in seconds, or 0 when there is no next wave or its start time is
    /// zero; 0 marks the current wave as the round's last.
    /// </summary>
    private float m_NextWaveTime = 0f;

    private eCharacterKind m_MainChaKind = eCharacterKind.None;

    /// <summary>
    /// Taken in EndReady on round 0 and used by EndWave to measure the play time.
    /// </summary>
    private DateTime m_InitTime;

    float m_OldFov;

    public static WaveMgr Instance {
        get { return m_Instance; }
    }

    public Vector3 GetOrbPos {
        get { return m_Orb.myTransform.position; }
    }

    void Awake()
    {
        m_Instance = this;
        // Waves stay idle until EndReady sets this.
        m_bStart = false;
        m_bEnd = false;
        m_bClear = false;
        m_NowWaveIdx = 1;
        m_NowRound = 0;
        m_bLastRound = false;
        m_PassTime = 0.2f;
    }

    // Use this for initialization
	void Start () {
        int costumeID = 0;
        // With user data, the companions are two other kinds: Fighter gets Wizard and Archer,
        // Wizard gets Archer and Fighter, and any other kind gets Fighter and Wizard. Without it,
        // only a player with costume 0 is spawned.
        if (ZenriMexMgr.MyUser != null)
        {
            costumeID = ZenriMexMgr.MyUser.MainCharacter.costumeID;
            m_MainChaKind = ZenriMexMgr.MyUser.MainCharacter.KindID;

            ZenriMexMgr.Create(ZenriMexObjectType.Player, true, m_MainChaGenPoint.transform.position, 0, 0, eTeamID.Blue, 0, costumeID);

            if (ZenriMexMgr.MyUser.MainCharacter.KindID == eCharacterKind.Fighter)
            {
                ZenriMexMgr.CreatePvpPlayer(1, eTeamID.Blue, eCharacterKind.Wizard, m_SecondChaGenPoint.position, m_SecondChaGenPoint.rotation, true);
                ZenriMexMgr.CreatePvpPlayer(2, eTeamID.Blue, eCharacterKind.Archer, m_ThirdChaGenPoint.position, m_ThirdChaGenPoint.rotation, true);
            }
            else if(ZenriMexMgr.MyUser.MainCharacter.KindID == eCharacterKind.Wizard)
            {
                ZenriMexMgr.CreatePvpPlayer(1, eTeamID.Blue, eCharacterKind.Archer, m_SecondChaGenPoint.position, m_SecondChaGenPoint.rotation, true);
                ZenriMexMgr.CreatePvpPlayer(2, eTeamID.Blue, eCharacterKind.Fighter, m_ThirdChaGenPoint.position, m_ThirdChaGenPoint.rotation, true);
            }
            else
            {
                ZenriMexMgr.CreatePvpPlayer(1, eTeamID.Blue, eCharacterKind.Fighter, m_SecondChaGenPoint.position, m_SecondChaGenPoint.rotation, true);
                ZenriMexMgr.CreatePvpPlayer(2, eTeamID.Blue, eCharacterKind.Wizard, m_ThirdChaGenPoint.position, m_ThirdChaGenPoint.rotation, true);
            }
        }
        else
        {
            ZenriMexMgr.Create(ZenriMexObjectType.Player, true, m_MainChaGenPoint.transform.position, 0, 0, eTeamID.Blue, 0, 0);
        }

        // The lists must exist before GenMonster fills them; they are reused across rounds and
        // emptied only on a round clear.
        for (int i = 0; i < m_MonList.Length; ++i)
            m_MonList[i] = new List<Actor>();

        GenMonster();
	}

    void SetWaveStr()
    {
        m_StrBuilder.Length = 0;
        // Shows, for example, "7 / 25" and the localized title; 25 equals five rounds of five
        // waves.
        m_StrBuilder.AppendFormat("{0} / 25 {1}", m_NowWaveIdx, LocalizeArdor.GetUIString("UI_WAVE_RWD_VIEW_ITEM_TITLE", "UI_ST"));
        UIStateMachine.StaticUIMachine.GameUI.ActInfoName.text = m_StrBuilder.ToString();
    }

    void GenMonster()
    {
        // For round 1 this is wave 6, and the loop runs through wave 10, filling m_MonList slots 0
        // to 4.
        int WaveIdx = 1 + (m_NowRound) * m_WaveCountOneRound;
        for(int i = 0; WaveIdx <= (m_NowRound) * m_WaveCountOneRound + 5; ++WaveIdx, ++i)
        {
            WaveInfo info = WaveProto.GetWaveInfo(WaveIdx);
            // A wave with no info leaves its slot's list empty.
            if (info != null)
            {
                List<int> MonsterList = info.m_MonList;
                List<byte> TargetTypeList = info.m_TargetTypeList;
                m_DirList[i] = info.m_Direction;
                m_TimeList[i] = info.m_StartTime * 0.001f;
                for (int j = 0; j < MonsterList.Count; ++j)
                {
                    Transform GenPoint;
                    // Direction 1 is north, 2 east and 3 south; any other value is west.
                    if (info.m_Direction == 1)
                    {
                        GenPoint = m_NorthGenPoint;
                    }
                    else if (info.m_Direction == 2)
                    {
                        GenPoint = m_EastGenPoint;
                    }
                    else if (info.m_Direction == 3)
                    {
                        GenPoint = m_SouthGenPoint;
                    }
                    else
                    {
                        GenPoint = m_WestGenPoint;
                    }

                    // Every monster is created here, but UpdateWave later activates it with
                    // SetActive(true) and registers it.
                    Actor mon = ZenriMexMgr.CreateWaveMonster(MonsterList[j], TargetTypeList[j], info.m_MonStrongValue, GenPoint.position, GenPoint.rotation);  
                    m_MonList[i].Add(mon);
                }
            }
        }

        // With m_LastRound at 5, building round 4 (waves 21 to 25) marks the last round.
        if (m_NowRound + 1 >= m_LastRound)
            m_bLastRound = true;
    }

	// Update is called once per frame
	void Update () {
        // Only on the first frame, the camera starts at FOV 20 and CameraZoomIn narrows it before
        // showing the round-ready UI.
        if (!m_bInit)
        {
            m_bInit = true;
            Camera.main.fieldOfView = 20f;
            StartCoroutine("CameraZoomIn");
        }

        if (m_bEnd)
            return;

        if(m_bLoading)
            return;

        // m_bDead makes the failure animation play only once, and its callback is EndWave.
        if (GameMgr.Instance.player != null && GameMgr.Instance.player.CurStateID == eActorStateID.Die && !m_bDead)
        {
            m_bDead = true;
            UIStateMachine.StaticUIMachine.GameUI.m_failed.FailedAnim(EndWave);
        }

        if (m_bStart)
        {
            CheckOrbTarget();
            // A null m_WaveInfo means a new wave is starting, so the next wave's start time is
            // cached (converted from milliseconds) and the spawn state is reset.
            if (m_WaveInfo == null)
            {
                m_WaveInfo = WaveProto.GetWaveInfo(m_NowWaveIdx);
                m_NextWaveInfo = ProtoData.WaveProto.GetWaveInfo(m_NowWaveIdx + 1);
                if (m_NextWaveInfo != null)
                    m_NextWaveTime = m_NextWaveInfo.m_StartTime * 0.001f;
                else
                    m_NextWaveTime = 0;
                m_bNowWaveGenEnd = false;
                m_PassTime = 0;
            }

            UpdateWave(Time.deltaTime);
        }
	}   

    void UpdateWave(float deltaTime)
    {
        // The timer drops by 0.2 instead of being zeroed, so leftover time carries into the next
        // spawn.
        if (!m_bNowWaveGenEnd)
        {
            if (m_PassTime >= 0.2f)
            {
                m_PassTime -= 0.2f;
                Actor actor;
                List<Actor> mon = m_MonList[m_NowListIdx];
                actor = mon[m_NowMonIdx];
                // Null entries are skipped but still count toward the wave's total.
                if (actor != null)
                {
                    actor.gameObject.SetActive(true);
                    actor.RegActor();
                }
                ++m_NowMonIdx;
                if (m_NowMonIdx >= mon.Count)
                {
                    m_NowMonIdx = 0;
                    m_bNowWaveGenEnd = true;
                }
            }
            m_PassTime += deltaTime;
        }

        m_TotalPassTime += deltaTime;

        // Moves on only when the next start time has passed and this wave is fully spawned; for
        // example, a start time of 15000 ms means no earlier than 15 s into the round.
        if (m_TotalPassTime >= m_NextWaveTime && m_bNowWaveGenEnd)
        {
            ++m_NowListIdx;

            // This is the round's final wave, so the round counts as cleared only when no Boss,
            // Keep or Monster remains; until then the check repeats each frame.
            if (m_NextWaveTime == 0)
            {
                m_bClear = true;

                for (var iter = Actor.ActorListIter; iter.MoveNext(); )
                { Actor actor = iter.Current;
                    if (actor.actorType == eActorType.Boss
                        || actor.actorType == eActorType.Keep
                        || actor.actorType == eActorType.Monster)
                    {
                        m_bClear = false;
                        break;
                    }                    
                }

                if (m_bClear)
                {
                    ++m_NowWaveIdx;

                    // Loading pauses Update. On the last round nothing below is reset, so m_bClear
                    // stays true.
                    m_bLoading = true;
                    if (!m_bLastRound)
                    {
                        // The lists are emptied so that GenMonster in LoadStartFunc can refill
                        // them for the next round.
                        for (int i = 0; i < m_MonList.Length; ++i)
                            m_MonList[i].Clear();

                        m_WaveInfo = null;
                        m_bClear = false;
                        m_TotalPassTime = 0f;
                        m_NowListIdx = 0;
                        ++m_NowRound;
                    }

                    StartCoroutine("RoundClear");
                    UIStateMachine.StaticUIMachine.GameUI.waveView.WaveClear();
                }
            }
            else
            {
                // Clearing m_WaveInfo makes Update load the next wave's info on the following
                // frame.
                m_WaveInfo = null;
                ++m_NowWaveIdx;
                SetWaveStr();
            }
        }
    }

    IEnumerator RoundClear()
    {
        for (var iter = Actor.PCListIter; iter.MoveNext(); )
        { Actor PCActor = iter.Current;
            CharacterControl PC = PCActor as CharacterControl;
            if(m_MainChaKind == (eCharacterKind)PC.PcType)
            {
                // Zeroing the quaternion's x and z keeps only the turn about the vertical axis.
                Quaternion toCameraRot = Quaternion.LookRotation(Camera.main.transform.position);
                toCameraRot.x = 0;
                toCameraRot.z = 0;
                PC.myTransform.rotation = toCameraRot;
            }
            if(PC.CurStateID != eActorStateID.Die)
                PC.PlayAnimationByName("Vic02", true);
        }


        m_OldFov = Camera.main.fieldOfView;
        // Zooms to FOV 5 over 0.5 s: starting from 10, Lerp gives 7.5 at 0.25 s, and past 0.5 s
        // the FOV is set to 5 and the coroutine ends.
        float passTime = 0f;
        while(true)
        {            
            passTime += Time.deltaTime;
            if (passTime > 0.5f)
            {                
                float fovValue = Mathf.Lerp(m_OldFov, 5f, 1f);
                Camera.main.fieldOfView = fovValue;
                yield break;
            }

            float fovDegree = Mathf.Lerp(m_OldFov, 5f, passTime * 2f);
            Camera.main.fieldOfView = fovDegree;
            yield return null;
        }
    }

    /// <summary>
    /// Outside the last round, it fades out and sets LoadStartFunc as the fade callback; otherwise
    /// it ends the stage.
    /// </summary>
    public void EndClear()
    {
        if (!m_bLastRound)
        {
            UIStateMachine.StaticUIMachine.FadeOut(false);
            UIStateMachine.StaticUIMachine.fadeFunc = LoadStartFunc;
        }
        else
        {
            EndWave();
        }
    }

    /// <summary>
    /// On round 0 this starts wave play and the play-time clock; on later rounds it only ends
    /// loading so that Update resumes.
    /// </summary>
    public void EndReady()
    {
        SetWaveStr();
        if (m_NowRound == 0)
        {
            m_bStart = true;
            for (var iter = Actor.PCListIter; iter.MoveNext(); )
            { Actor PCActor = iter.Current;
                CharacterControl PC = PCActor as CharacterControl;
                PC.ChangeState(eActorStateID.Idle);
            }

            InGameBossBar bossGauge = UIStateMachine.StaticUIMachine.GameUI.BossBar;
            NGUITools.SetActive(bossGauge.gameObject, true);
            bossGauge.BossInfoSet(0, "Orb", m_Orb);
            m_InitTime = ServerTime.Now;
        }
        else
        {
            m_bLoading = false;
        }
    }

    /// <summary>
    /// Builds the new round's monsters, undoes RoundClear's zoom, shows the ready UI for the next
    /// round and fades back in.
    /// </summary>
    void LoadStartFunc()
    {
        GenMonster();
        Camera.main.fieldOfView = m_OldFov;
        UIStateMachine.StaticUIMachine.GameUI.waveView.WaveReady(m_NowRound + 1);
        UIStateMachine.StaticUIMachine.FadeIn(false);
        UIStateMachine.StaticUIMachine.fadeFunc = LoadEndFunc;
    }

    void LoadEndFunc()
    {
        
    }

    /// <summary>
    /// Runs each frame of wave play; every PC whose kind differs from the main character is forced
    /// onto the Orb's action target.
    /// </summary>
    void CheckOrbTarget()
    {
        if (m_Orb.m_ActionTarget != null)
        {
            for (var iter = Actor.PCListIter; iter.MoveNext(); )
            { Actor PCActor = iter.Current;
                CharacterControl PC = PCActor as CharacterControl;
                if (m_MainChaKind != (eCharacterKind)PC.PcType)
                {
                    PC.m_ForcedTarget = m_Orb.m_ActionTarget;
                }
            }
        }
    }

    /// <summary>
    /// Narrows FOV from 20 to 10 over 2 s (15 at 1 s), then shows the ready UI for round m_NowRound
    /// + 1.
    /// </summary>
    IEnumerator CameraZoomIn()
    {
        float passTime = 0f;
        while (true)
        {
            passTime += Time.deltaTime;
            if (passTime > 2f)
            {
                float fovValue = Mathf.Lerp(20f, 10f, 1f);
                Camera.main.fieldOfView = fovValue;
                UIStateMachine.StaticUIMachine.GameUI.waveView.WaveReady(m_NowRound + 1);
                yield break;
            }

            float fovDegree = Mathf.Lerp(20f, 10f, passTime * 0.5f);
            Camera.main.fieldOfView = fovDegree;
            yield return null;
        }
    }

    public void EndWave()
    {
        m_bEnd = true;
        // A cleared last round reports 26, one past the 25 waves.
        if (m_bLastRound && m_bClear)
        {
            m_NowWaveIdx = 26;
        }

        int hp = 0, atk = 0, def = 0;
        short luc = 0;

        for (var iter = Actor.ActorListIter; iter.MoveNext(); )
        { Actor actor = iter.Current;
            Npc npc = actor as Npc;
            if (null != npc)
                npc.Send((ushort)ePD.Rq_GestureMotion, Target.All);
        }

        CharacterControl myPC = Actor.ControlActor;
        if (myPC != null)
        {
            myPC.RemoveActiveBuff();
            hp = myPC.HP;
            atk = myPC.ATK;
            def = myPC.DEF;
            luc = myPC.LUC;
        }
        
        // Milliseconds since EndReady started round 0; the result also sends the wave number and
        // an empty int array.
        double playTime = (ServerTime.Now - m_InitTime).TotalMilliseconds;        
        GameMgr.Instance.SendGameResult(m_NowWaveIdx, new int[0], playTime);
    }
}

/*
 * Drives a player character, whether owned locally or replicated from another client. Start sets
 * up skills, AI, the camera, the name display and input helpers, choosing by client mode, game
 * type, ownership and bot status. Per-frame and physics-step work is handed to the current
 * CharacterState. Summon deck slots become SkillInfo entries and summon models, and a skill button
 * press travels as a tagged network call that ends in a state change. Methods tagged SRFC receive
 * these calls; most act only on the owning copy or only on replicas, and SyncState mirrors the
 * owner's state onto replicas with a parameter layout that depends on the state ID.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenriMex;
using ProtoData;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;
using GUIContent = UnityEngine.GUIContent;
using Math = System.Math;

public class CharacterControl : Actor
{
    public GameObject DustEffectPrefab;

    /// <summary>
    /// Read by FadeAllNow, which compares it with ControlMode.Auto, and by Damaged, where a
    /// character in any mode other than DPad turns on an enemy that hits it while idle.
    /// </summary>
    public ControlMode m_CurControlMode = ControlMode.DPad;
    [HideInInspector]
    public eFadeState m_ePcFadeState = eFadeState.FS_None;
    [HideInInspector]
    public float m_PcFadeScaleFactor;
    public string guildName = "<GUILD>";
    [HideInInspector]
    public Summon[] m_Summons;
    public string chaName;
    [HideInInspector]
    public int bookedSkillID;
    [HideInInspector]
    public int bookedSummonID;
    [HideInInspector]
    public byte bookedSummonSkillLevel;
    [HideInInspector]
    public byte bookedSummonIdx;
    [HideInInspector]
    public AttackCollider m_AttackCollider;
    [HideInInspector]
    public GameObject pcShadow;
    [HideInInspector]
    public LiveSummon m_LiveSummon;
    [HideInInspector]
    public bool m_bActionOnlyAuto;
    [HideInInspector]
    public bool m_bDirectMove;
    [HideInInspector]
    public bool m_bSubSkillMain;
    [HideInInspector]
    public ZenriMex.eSkillType m_eNowSkillType;

    [HideInInspector]
    public bool m_bSkillCri = false;

    /// <summary>
    /// Non-null only after AddAI. Many branches test it: ChangeState hands Idle and OnTarget
    /// requests to the AI, and Damaged, OnCameraEvent* and the naming in Start behave differently
    /// for AI-driven characters.
    /// </summary>
    protected UserAI m_AI;
    /// <summary>
    /// Keyed by skill type. AddSkill replaces any existing entry. OnDestroy clears the map and sets
    /// it to null, so GetSkill and AddSkill have no map to work on after destruction.
    /// </summary>
    private Dictionary<eSkillType, Skill> m_SkillMap = new Dictionary<eSkillType, Skill>();
    protected CarrotPicker m_CarrotPicker;
    protected DynamicDpad m_Dpad;
    protected Transform m_ProjectilPosTran;
    protected SkillMgr m_SkillMgr;
    protected int m_CompoCount;
    [HideInInspector]
    public bool m_bBot = false;
    /// <summary>
    /// m_CurAttackMotionID and m_OldAttackMotionTime are written together by FixAttacMotionID.
    /// MakeAttackMotionID reads them to continue the attack combo or start it over.
    /// </summary>
    protected byte m_CurAttackMotionID;
    protected float m_OldAttackMotionTime;
    /// <summary>
    /// Static, so it is shared by every character. Warp uses it to accept at most one warp per two
    /// seconds, and zero means no warp has happened yet.
    /// </summary>
    private static float m_Warptime = 0f;
    [HideInInspector]
    public bool m_bOnRedZone;
    [HideInInspector]
    public Vector3 TeleportPosOnGateState = Vector3.zero;
    /// <summary>
    /// Scratch buffer for asset paths in AddAI, SetSummonsSkillToPlayer and PreLoadProjectile.
    /// LoadSummonsPrefab and the on-screen messages use the inherited m_StrBuilder instead. Its
    /// Length is set to zero before each use.
    /// </summary>
    private StringBuilder strBuilder = new StringBuilder();
    //false 이면 사용자 조작(자동 포함)을 받지 않는다.
    [HideInInspector]
    public bool InputEnabled = true;
    //자동 모드에서 적이 없을 때 찾아가는 곳(포탈).
    protected bool m_bFinalTargetExisted = false;
    protected Vector3 m_FinalTargetPos;

    #region Skill
    public SkillMgr MySkillMgr { get { return m_SkillMgr; } }
    #endregion

    #region
    public UserAI ai
    {
        get { return m_AI; }
    }
    public CarrotPicker carrotpicker
    {
        get { return m_CarrotPicker; }
    }
    public DynamicDpad Dpad
    {
        get { return m_Dpad; }
    }
    public Vector3 ProjectilePos
    {
        // Position of the transform that Awake found by name. If no child name contains
        // ProjectilePos, the field is never assigned.
        get { return m_ProjectilPosTran.transform.position; }
    }
    public virtual bool isPlayAnim
    {
        // Reports the legacy Animation component's playing flag; subclasses may override it.
        get { return animation.isPlaying; }
    }
    public override string actorName
    {
        get { return chaName; }
    }
    protected CharacterState CurChaState
    {
        // Casts m_State with as, so this yields null when the current state is not a
        // CharacterState.
        get { return m_State as CharacterState; }
    }
    public Skill GetSkill(eSkillType id)
    {
        // Returns null both when the type was never added and when the stored value is null.
        Skill ret = null;
        if (m_SkillMap.TryGetValue(id, out ret))
        {
            return ret;
        }

        return null;
    }
    #endregion

    /// <summary>
    /// Runs before Start. It allocates the six summon slots, marks the actor as a PC and clears
    /// m_bBot, which InitActor may set again before Start runs.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_Summons = new Summon[6];

        m_bBot = false;

        m_ActorType = eActorType.PC;

        // GetComponentsInChildren includes the root transform. The loop keeps the first transform
        // whose name contains ProjectilePos and then stops.
        Transform[] iTrans = GetComponentsInChildren<Transform>();
        foreach (Transform iter in iTrans)
        {
            if (iter.name.Contains("ProjectilePos"))
            {
                m_ProjectilPosTran = iter;
                break;
            }
        }

        TeleportPosOnGateState = DungeonMgr.GetCurFloorStarPos(1);//관문축복
        // A zero vector from GetCurFloorStarPos is treated as having no start position, so the
        // character's own spawn position becomes the gate teleport point.
        if (TeleportPosOnGateState == Vector3.zero)
            TeleportPosOnGateState = myTransform.position;

        //shadow
        Transform shadow = myTransform.FindChild("ENEMY_SHADOW");
        // A child named ENEMY_SHADOW, when it exists, becomes m_Shadow and gets a Shadow component
        // added. ActiveShadow later toggles its renderer.
        if (shadow != null)
        {
            m_Shadow = shadow.gameObject;
            m_Shadow.AddComponent(typeof(Shadow));
        }
    }

    /// <summary>
    /// The order of steps matters. Skills must exist before the CharacterInitialized message is
    /// sent. The name is chosen after the AI is attached, because several naming branches test ai.
    /// The TW01 root that may be shown at the top is hidden again only at the very end.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // Replicas have rvo interpolation turned off. Only the owning copy runs CheckOutArea,
        // which puts a stranded character back into the start area.
        if (ADO.isMine == false)
        {
            rvoController.IterPolationOff();
        }
        else
        {
            StartCoroutine(CheckOutArea());
        }

        // When there is no main camera but the town UI exists, the TW01 root is activated before
        // Camera.main is read just below. bNecessaryUITW01Hide records this so that the root is
        // deactivated again at the end of Start.
        bool bNecessaryUITW01Hide = false;
        if (Camera.main == null && UIStateMachine.StaticUIMachine.TownUI)
        {
            cPersistData.Instance.SetActiveTW01Root(true);
            bNecessaryUITW01Hide = true;
        }

        m_MainCamera = Camera.main.GetComponent<CameraControl>();

        // Only in ClientMode.None is the carrot picker searched for each frame by a coroutine.
        // Elsewhere it is looked up once, further down, for player-controlled characters.
        if (ZenriMexMgr.ModeID == ClientMode.None)
        {
            StartCoroutine("FindCarrotPicker");
        }

        if (!m_bActionOnlyAuto)
        {
            if (ADO.isMine)
            {
                // In game, the owned character builds its SkillMgr, its summon skills and its own
                // skill. Outside PvP, a human player becomes the camera target and GameMgr's
                // player, while a bot gets the cooperative AI. In PvP the owned character always
                // gets the PvP AI and joins PvpMgr's list for its team.
                if (ZenriMexMgr.ModeID == ClientMode.InGame)
                {
                    m_SkillMgr = new SkillMgr();
                    m_SkillMgr.Init(this);
                    SetSummonSkill();

                    SetPlayerSkill();

                    if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
                    {
                        if (!m_bBot)
                        {
                            m_MainCamera.target = this;

                            if (GameMgr.Instance)
                            {
                                GameMgr.Instance.SetPlayer(this);
                            }
                        }
                        else
                        {
                            AddAI(false);
                        }
                    }
                    else
                    {
                        AddAI(true);

                        if (PvpMgr.Instance)
                        {
                            PvpMgr.Instance.AddPlayerList(m_TeamID, this);
                        }
                    }
                }
                else
                {
                    // Outside InGame mode, the camera follows the owned character and no skills
                    // are set up.
                    m_MainCamera.target = this;
                }

                // Multiplayer games outside town start in CharMultiInit; everything else starts in
                // CharInit.
                if (ZenriMexMgr.isMultiGame && ZenriMexMgr.ModeID != ClientMode.InTown)
                {
                    ChangeState(eActorStateID.CharMultiInit);
                }
                else
                {
                    ChangeState(eActorStateID.CharInit);
                }

                // The battle's controller sets its HUD up from the skills made above.
                if (m_SkillMgr != null && NHMessageObjectManager.Instance != null)
                    NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.CharacterInitialized, this, null);
            }
            else if (ZenriMexMgr.ModeID == ClientMode.InGame && m_bBot)
            {
                m_SkillMgr = new SkillMgr();
                m_SkillMgr.Init(this);
                SetSummonSkill();

                SetPlayerSkill();

                if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
                {
                    AddAI(false);
                }
            }
        }


        // Outside PvP the name comes, in this order, from m_PlayerNameMap for non-AI characters,
        // from GameMgr's bot info for AI characters in multiplayer, from the local user in WAVE
        // games, and otherwise from a fixed name shown at level 1. In PvP the Blue team shows the
        // local user and the other team shows the PvP target.
        if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
        {
            BasePlayerInfo info;
            if (m_PlayerNameMap.TryGetValue(ADO.PlayerID, out info) && ai == null)
            {
                chaName = info.m_NickNmae.Trim();
                m_Level = info.m_Level;
                headHud.HudSet(this, chaName, m_Level);
            }
            else if (ai != null && GameMgr.Instance != null && ZenriMexMgr.isMultiGame)
            {
                AIBotInfo botInfo = GameMgr.Instance.GetAIBotInfo(ADO.uid);

                chaName = botInfo.m_Name;
                m_Level = botInfo.m_Lv;

                headHud.HudSet(this, chaName, m_Level);
            }
            else if (ZenriMexMgr.gameOpenType == eGameOpenType.WAVE)
            {
                chaName = ZenriMexMgr.MyUser.Name;
                m_Level = ZenriMexMgr.MyUser.Level;
                headHud.HudSet(this, chaName, m_Level);
            }
            else
            {
                chaName = "John Doe";
                headHud.HudSet(this, chaName, 1);
            }
        }
        else
        {
            if (m_TeamID == eTeamID.Blue)
            {
                chaName = ZenriMexMgr.MyUser.Name;
                m_Level = ZenriMexMgr.MyUser.Level;
                headHud.HudSet(this, chaName, m_Level);
            }
            else
            {
                chaName = ZenriMexMgr.MyUser.pvpInfo.GetTargetName(GlobalData.Instance.m_PvpTargetOID).Trim();
                m_Level = ZenriMexMgr.MyUser.pvpInfo.GetTargetLevel(GlobalData.Instance.m_PvpTargetOID);
                headHud.HudSet(this, chaName, m_Level);
            }
        }

        // Only an owned, player-controlled character gets the DynamicDpad component and the
        // scene's CarrotPick object. The picker is moved to the character and linked back to it,
        // as FindCarrotPicker does.
        if (m_AI == null && ADO.isMine && m_bActionOnlyAuto == false)
        {
            if (m_Dpad == null)
            {
                m_Dpad = GetComponent<DynamicDpad>();
            }
            if (m_CarrotPicker == null)
            {
                m_CarrotPicker = GameObject.Find("CarrotPick").GetComponent<CarrotPicker>();
                m_CarrotPicker.m_Trans.position = myTransform.position;
                m_CarrotPicker.SetUpMomCharCon(this);
            }
        }

        // Every copy announces itself to the other clients with call 101. Only the owning copy
        // acts on it, in PcJoin, by resending its state, so a newly created replica receives the
        // current state.
        Send((ushort)101, Target.Others, uid);

        m_ePcFadeState = eFadeState.FS_None;

        // Of the three modes, only town mode does extra work here: it registers the player with
        // TownMgr. OnDestroy removes it again.
        switch (ZenriMexMgr.ModeID)
        {
            case ClientMode.InTown:
                TownMgr.Instance.AddPlayer(ADO.uid);

                break;

            case ClientMode.InGame:
                break;

            case ClientMode.None:
                break;
        }

        // In town, outside the skill preview, the character is turned using a look rotation toward
        // the camera's position. The quaternion's x and z components are zeroed before it is
        // assigned.
        if (ZenriMexMgr.ModeID == ClientMode.InTown && SkillPreviewMgr.Instance == null)
        {
            Quaternion lookTarget = Quaternion.LookRotation(Camera.main.transform.position);
            lookTarget.x = 0f;
            lookTarget.z = 0f;

            myTransform.rotation = lookTarget;
        }

        if (bNecessaryUITW01Hide)
        {
            cPersistData.Instance.SetActiveTW01Root(false);
        }
    }

    /// <summary>
    /// Does nothing when Awake found no ENEMY_SHADOW child.
    /// </summary>
    public void ActiveShadow(bool bActive)
    {
        if (m_Shadow != null)
        {
            m_Shadow.renderer.enabled = bActive;
        }
    }

    /// <summary>
    /// bFade true sets FS_In_Now and hides the path arrow and the shadow. bFade false sets
    /// FS_Out_Now and shows both again. The flag passed to ActiveArrow is true for every control
    /// mode except Auto.
    /// </summary>
    public void FadeAllNow(bool bFade)
    {
        if (bFade == true)
        {
            m_ePcFadeState = eFadeState.FS_In_Now;

            PathArrow.instance.DeActiveArrow();
        }
        else
        {
            m_ePcFadeState = eFadeState.FS_Out_Now;
            PathArrow.instance.ActiveArrow(this, (m_CurControlMode == ControlMode.Auto ? 0 : 1) != 0);
        }
        ActiveShadow(!bFade);
    }

    /// <summary>
    /// bPvp picks the AI prefab: AI for PvP opponents, Multi_AI otherwise. The prefab comes from
    /// the Prefab_Others bundle when bundles are in use, or from the resource path otherwise. The
    /// instance is parented to this character and its PlayMakerFSM is given to UserAI. StopAI(true)
    /// then leaves the AI halted until ChangeState restarts it with StopAI(false).
    /// </summary>
    public void AddAI(bool bPvp)
    {
        string bundleName;

        if (bPvp)
        {
            //pvp 상대편
            bundleName = "AI";
        }
        else
        {
            //multi 플에이어
            bundleName = "Multi_AI";
        }

        m_AI = gameObject.AddComponent<UserAI>();
        if (m_AI != null)
        {
            GameObject instGo = null;
            if (BundleDownLoader.isUseBundle)
            {
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Prefab_Others.assetBundle");
                instGo = bundle.Load(bundleName, typeof(GameObject)) as GameObject;
            }
            else
            {
                strBuilder.Length = 0;
                strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/AI/{0}.prefab", bundleName);
                instGo = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
            }
            GameObject ai = Instantiate(instGo) as GameObject;
            ai.transform.parent = myTransform;
            m_AI.SetFSM(ai.GetComponent<PlayMakerFSM>());
            m_AI.StopAI(true);
        }
    }

    /// <summary>
    /// Polls once per frame, at the end of the frame, until an object named CarrotPick exists. It
    /// then places the picker at the character, links it with SetUpMomCharCon and ends the
    /// coroutine.
    /// </summary>
    private IEnumerator FindCarrotPicker()
    {
        while (true)
        {
            GameObject obj = GameObject.Find("CarrotPick");
            if (obj != null)
            {
                m_CarrotPicker = obj.GetComponent<CarrotPicker>();
                m_CarrotPicker.m_Trans.position = myTransform.position;
                m_CarrotPicker.SetUpMomCharCon(this);
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Adds buff 1753 with a freshly made buff ID and ends on its first step.
    /// </summary>
    private IEnumerator TestBuff()
    {
        int BuffID1 = 1753;
        int BuffID2 = UnityEngine.Random.Range(0, 397) + 1;
        int BuffID3 = UnityEngine.Random.Range(0, 397) + 1;

        AddBuff(BuffID1, Buff.MakeBuffID(), false, false, null);
        yield break;
    }

    /// <summary>
    /// Runs the current state's Update once per physics step.
    /// </summary>
    void FixedUpdate()
    {
        if (CurState != null)
        {
            CurChaState.Update();
        }
    }

    /// <summary>
    /// Per-frame work: user control through the state, but only while InputEnabled is true; skill
    /// cooldowns through SkillMgr using the frame time; and the direct-move walkability check.
    /// </summary>
    protected virtual void Update()
    {
        if (CurChaState != null && InputEnabled)
        {
            CurChaState.ChaUserControlUpdate();
        }

        if (m_SkillMgr != null)
        {
            m_SkillMgr.Update(Time.deltaTime);
        }

        if (m_bDirectMove == true)
        {
            // A direct move bypasses path planning. When the graph node nearest the character is
            // not walkable, the move stops and the flag is cleared so the check does not repeat.
            if (AstarPath.active.GetNearest(myTransform.position).node.Walkable == false)
            {
                m_bDirectMove = false;
                rvoController.StopMoving();
            }
        }
    }

    void LateUpdate()
    {
    }

    #region Skill
    /// <summary>
    /// Remove before Add replaces an existing entry, where Add alone would throw on a duplicate
    /// key.
    /// </summary>
    protected void AddSkill(eSkillType id, Skill skill)
    {
        m_SkillMap.Remove(id);
        m_SkillMap.Add(id, skill);
    }
    #endregion

    /// <summary>
    /// In game, destroying a replica posts the localized disconnect message with the character's
    /// name. In town, the player is removed from TownMgr. After that the skill map and SkillMgr are
    /// released, so skill lookups no longer work on this object.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (ZenriMexMgr.ModeID == ClientMode.InGame)
        {
            if (isMine == false)
            {
                if (InGameLeftMsg.instance != null)
                {
                    m_StrBuilder.Length = 0;
                    m_StrBuilder.AppendFormat(LocalizeArdor.GetUIString("DISCONNECT_MSG", "UI_ST"), actorName);
                    InGameLeftMsg.instance.SetMsg(m_StrBuilder.ToString(), Color.white);
                }
            }
        }
        else if (ZenriMexMgr.ModeID == ClientMode.InTown)
        {
            TownMgr.Instance.RemovePlayer(ADO);
        }

        m_SkillMap.Clear();
        m_SkillMap = null;

        m_SkillMgr = null;
    }



    /// <summary>
    /// Only an owned character without AI enters the CameraEvent state. OnCameraEventEnd returns it
    /// to PveBossRoomIdle in PVE games and to DelayControlIdle otherwise.
    /// </summary>
    void OnCameraEventStart()
    {
        if (isMine == true)
        {
            if (m_AI == null)
            {
                ChangeState(eActorStateID.CameraEvent);
            }
        }
    }

    void OnCameraEventEnd()
    {
        if (isMine == true)
        {
            if (m_AI == null)
            {
                if (ZenriMexMgr.gameOpenType == eGameOpenType.PVE)
                    ChangeState(eActorStateID.PveBossRoomIdle);
                else
                    ChangeState(eActorStateID.DelayControlIdle);
            }
        }
    }

    /// <summary>
    /// Overload that passes no state arguments.
    /// </summary>
    public override void ChangeState(eActorStateID stateID)
    {
        ChangeState(stateID, null, null);
    }

    /// <summary>
    /// Without AI, asking for the current state again is ignored, except for OnTarget,
    /// SkillOnTarget and OwnSkillOnTarget, which are torn down and initialized again. With AI,
    /// requests for Idle or OnTarget restart the AI in battle mode instead of changing state. An ID
    /// for which GetState returns null leaves the current state in place.
    /// </summary>
    public void ChangeState(eActorStateID stateID, object arg1, object arg2 = null)
    {
        if (m_AI == null)
        {
            if (CurStateID == stateID)
            {
                if (stateID == eActorStateID.OnTarget || stateID == eActorStateID.SkillOnTarget || stateID == eActorStateID.OwnSkillOnTarget)
                {

                }
                else
                    return;
            }
        }
        else
        {
            if (stateID == eActorStateID.Idle || stateID == eActorStateID.OnTarget)
            {
                m_AI.StopAI(false);
                m_AI.SetBattle();
                return;
            }
        }

        ActorState newState = GetState(stateID);
        if (newState != null)
        {
            // The old state is torn down knowing which state comes next, and any FSM effect and
            // audio are released. The new state is then initialized with the ID of the state it
            // replaced, which is None on the very first change.
            eActorStateID oldStateID = eActorStateID.None;
            if (m_State != null)
            {
                oldStateID = m_State.GetStateID();
                m_State.OnDestroy(stateID);
                ResetOnStateChange();
            }
            m_State = newState;
            m_State.InitState(oldStateID, arg1, arg2);
            // Entering Die broadcasts an ActorDeath message with this character as victim,
            // whichever path caused the death.
            if (stateID == eActorStateID.Die && NHMessageObjectManager.Instance != null)
                NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.ActorDeath, new sGMActorDeath { victim = this }, null);
        }
    }

    /// <summary>
    /// Returns the FSM effect to the pool with no delay and stops the FSM audio. Both references
    /// are cleared so the next state starts without them.
    /// </summary>
    private void ResetOnStateChange()
    {
        if (m_UsingPlayMakerEffect != null)
        {
            EffectPool.Restore(m_UsingPlayMakerEffect, 0f);
            m_UsingPlayMakerEffect = null;
        }

        if (m_AudioSourceByFSM != null)
        {
            m_AudioSourceByFSM.Stop();
            m_AudioSourceByFSM = null;
        }
    }

    /// <summary>
    /// -1 has every bit set. The three XORs clear bits 5, 8 and 9, which gives -801, so the
    /// nearest-enemy search selects every type bit except those three.
    /// </summary>
    public Actor FindEnemyByDistance()
    {
        int selBitTypes = -1;
        selBitTypes ^= (1 << 5);
        selBitTypes ^= (1 << 8);
        selBitTypes ^= (1 << 9);

        return FindActorByDistance(eTargetType.Enemy, true, selBitTypes);
    }

    #region Animation

    /// <summary>
    /// Empty default; subclasses override it to play attack effects on the given targets.
    /// </summary>
    public virtual void CharacterAttackEffect(uint[] TargetIDs, byte MotionID)
    {
    }

    /// <summary>
    /// CharacterControl returns null for both name builders; subclasses supply real animation
    /// names, for example for PlayAttackAnim.
    /// </summary>
    public virtual string MakeAttackAnimName(int MotionID, byte RandNo)
    {
        return null;
    }

    public virtual string MakeAnimName(eActorStateID stateID)
    {
        return null;
    }
    #endregion


    #region Net Sync Func

    /// <summary>
    /// Tag 137: starts the coroutine named CheckBossSkill by its string name.
    /// </summary>
    [ZenriMex.SRFC((ushort)137)]
    protected void BossSkillEndCheck()
    {
        StartCoroutine("CheckBossSkill");
    }


    /// <summary>
    /// Tag 104, also sent by MovetoGate. Replicas snap to the sender's current position and then
    /// head for its target through SetTargetPosNoneCheck. The owning copy ignores the call.
    /// </summary>
    [ZenriMex.SRFC((ushort)104)]
    protected void MoveTarget(Vector3 CurPos, Vector3 Targetpos)
    {
        if (ADO.isMine == false)
        {
            rvoController.Teleport(CurPos);
            rvoController.SetTargetPosNoneCheck(Targetpos);
        }
    }

    /// <summary>
    /// Tag 105: like MoveTarget, but it sets m_bDirectMove and uses the direct-move target, which
    /// Update and OnTargetReached later clear.
    /// </summary>
    [ZenriMex.SRFC((ushort)105)]
    protected void MoveDirectTarget(Vector3 CurPos, Vector3 Targetpos)
    {
        if (ADO.isMine == false)
        {
            m_bDirectMove = true;
            rvoController.Teleport(CurPos);
            rvoController.SetTargetForDirectMove(Targetpos);
        }
    }

    /// <summary>
    /// Tag 101, sent by Start on every copy. Only the owning copy answers, with its current state
    /// through SendStateSync, which lets a copy that just appeared catch up.
    /// </summary>
    [ZenriMex.SRFC((ushort)101)]
    protected virtual void PcJoin(uint giveADOID)
    {
        if (ADO.isMine == true)
        {
            if (CurChaState != null)
            {
                CurChaState.SendStateSync();
            }
        }
    }

    /// <summary>
    /// Tag 117: replicas snap to CurPos. For a non-zero Dir they then move, without pathfinding, to
    /// a point half of Dir ahead, which is 0.5 units for a unit vector. A zero Dir only corrects
    /// the position.
    /// </summary>
    [ZenriMex.SRFC((ushort)117)]
    protected void ChangeMoveDir(Vector3 CurPos, Vector3 Dir)
    {
        if (isMine == false)
        {
            rvoController.Teleport(CurPos);
            if (Dir != Vector3.zero)
            {
                Vector3 Pos = myTransform.position + (Dir * 0.5f);
                rvoController.MoveToNonePathFind(Pos);
            }
        }
    }

    /// <summary>
    /// Only for an owned character in single-player. It sends the largest normal-attack hit and the
    /// largest skill hit stored in the base-class log fields, with buff lists converted to arrays.
    /// The skill log passes 0 as its fourth argument.
    /// </summary>
    public void SendMaxDmgLog()
    {
        if (!ZenriMexMgr.isMultiGame)
        {
            if (isMine == true)
            {
                ArdorServerCaller.Instance.C2S_DamageLog(m_MaxDmgLogInfo.m_MaxDmg,m_MaxDmgLogInfo.m_isCri,m_MaxDmgLogInfo.m_PlayerBuffIDs.ToArray(),m_MaxDmgLogInfo.m_TargetNetObjType,
                    m_MaxDmgLogInfo.m_TargetMobID,m_MaxDmgLogInfo.m_TargetBuffIDs.ToArray(),m_MaxDmgLogInfo.m_isIgnoreDEF);

                ArdorServerCaller.Instance.C2S_SkillDmgLog(m_MaxSkillDmgLogInfo.m_MaxDmg, m_MaxSkillDmgLogInfo.m_isCri, m_MaxSkillDmgLogInfo.m_SkillID,0,
                    m_MaxSkillDmgLogInfo.m_PlayerBuffIDs.ToArray(), m_MaxSkillDmgLogInfo.m_TargetNetObjType,m_MaxSkillDmgLogInfo.m_TargetMobID,
                    m_MaxSkillDmgLogInfo.m_TargetBuffIDs.ToArray());
            }
        }
    }

    /// <summary>
    /// Tag 106: applies each hit in TargetIDs using the damage, crit flag, changed damage and
    /// defence flag at the same index, so those arrays must be at least as long as TargetIDs.
    /// Targets that cannot be found are skipped. Motion 4 marks every hit as an air attack.
    /// </summary>
    [ZenriMex.SRFC((ushort)106)]
    public virtual void ActorAttack(uint[] TargetIDs, int[] Damages, bool[] bCris, byte motionID, int[] ChangedDmg, bool[] isIgnreDEF)
    {
        for (int i = 0; i < TargetIDs.Length; i++)
        {
            Actor target = Actor.FIndActor(TargetIDs[i]);
            if (target != null)
            {
                bool bAirAttack = false;
                if (motionID == 4) bAirAttack = true;
                // Damages and ChangedDmg are passed by ref, so the target's Damaged can rewrite
                // them. The logging below reads the values after that call.
                target.Damaged(ref Damages[i], uid, (byte)(bCris[i] == false ? 0 : 1), Element, ref ChangedDmg[i], eDamageType.NormalDamage, bAirAttack);
                //몹과 보스만 로그를 보낸다.

                if (!ZenriMexMgr.isMultiGame)
                {
                    if (isMine)
                    {
                        // Logging covers only owned attacks in single-player on Npcs that are not
                        // boxes. A log goes out at most once per 20 seconds since level load, and
                        // separately the largest hit is kept for SendMaxDmgLog. Example: a 500 hit
                        // 5 seconds after the last log, with a stored maximum of 400, sends
                        // nothing now but becomes the new stored maximum.
                        if (Time.timeSinceLevelLoad - m_DamageLogTime > 20.0f || m_MaxDmgLogInfo.m_MaxDmg < Damages[i])
                        {
                            Npc tempNpc = target as Npc;

                            if (tempNpc != null && tempNpc.netObjType != ZenriMexObjectType.Box)
                            {
                                List<int> PlayerBuffIDs = new List<int>();
                                List<int> targetBuffIDs = new List<int>();

                                GetActiveBuffIDs(out PlayerBuffIDs);
                                target.GetActiveBuffIDs(out targetBuffIDs);

                                if (Time.timeSinceLevelLoad - m_DamageLogTime > 20.0f)
                                {
                                    m_DamageLogTime = Time.timeSinceLevelLoad;
                                    ZenriMex.ArdorServerCaller.Instance.C2S_DamageLog(Damages[i], bCris[i], PlayerBuffIDs.ToArray(), tempNpc.netObjType, tempNpc.monsterID, targetBuffIDs.ToArray(), isIgnreDEF[i]);
                                }

                                if(m_MaxDmgLogInfo.m_MaxDmg < Damages[i])
                                {
                                    m_MaxDmgLogInfo.m_MaxDmg = Damages[i];
                                    m_MaxDmgLogInfo.m_isCri = bCris[i];
                                    m_MaxDmgLogInfo.m_isIgnoreDEF = isIgnreDEF[i];
                                    m_MaxDmgLogInfo.m_TargetMobID = tempNpc.monsterID;
                                    m_MaxDmgLogInfo.m_TargetNetObjType = tempNpc.netObjType;

                                    m_MaxDmgLogInfo.m_PlayerBuffIDs.Clear();
                                    m_MaxDmgLogInfo.m_TargetBuffIDs.Clear();

                                    m_MaxDmgLogInfo.m_PlayerBuffIDs.AddRange(PlayerBuffIDs);
                                    m_MaxDmgLogInfo.m_TargetBuffIDs.AddRange(targetBuffIDs);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A dead character ignores damage. A negative damage value acts as healing: HP rises, the HUD
    /// prints the absolute value, and a negative skill hit on the owner's own character is drawn in
    /// green.
    /// </summary>
    public override void Damaged(ref int damage, uint attackerID, byte iAType, eElement DmgEle, ref int ChangedDmg, eDamageType DmgType, bool bSkipAnim = false)
    {
        if (CurStateID == eActorStateID.Die)
        {
            return;
        }

        // The HP check is an integer percentage. At 20 percent or less the damage is zeroed; for
        // example, 190 of 1000 HP gives 19, so the hit does nothing.
        if (ZenriMexMgr.gameOpenType == eGameOpenType.TutorialGame && m_NowHP * 100 / m_HP <= 20)
        {
            damage = 0;
        }

        base.Damaged(ref damage, attackerID, iAType, DmgEle, ref ChangedDmg, DmgType, bSkipAnim);

        Actor attackActor = Actor.FIndActor(attackerID);
        // An idle character with no target, in any mode other than DPad, targets an enemy that
        // hits it. A turret or live summon attacker is replaced by its momActor owner, and only
        // characters without AI switch to OnTarget.
        if (m_ActionTarget == null && attackActor && CurStateID == eActorStateID.Idle)
        {
            if (attackerID != uid)
            {
                if (IsEnemy(attackActor))
                {
                    if (m_CurControlMode != ControlMode.DPad)
                    {
                        m_ActionTarget = attackActor;

                        Turret turret = attackActor as Turret;
                        if (turret != null)
                            m_ActionTarget = turret.momActor;

                        LiveSummon liveSummon = attackActor as LiveSummon;
                        if (liveSummon != null)
                            m_ActionTarget = liveSummon.momActor;

                        if (attackActor != null && ai == null)
                            ChangeState(eActorStateID.OnTarget);
                    }
                }
            }
        }

        // OnHit runs only for positive damage, so heals and zeroed hits do not trigger the state's
        // hit reaction.
        if (damage > 0)
            CurChaState.OnHit();

        // In PvP the HP loss is damage divided by 6, rounded up: 100 becomes 17, and a heal of -30
        // becomes -5, which adds 5 HP. The HUD still shows the undivided value.
        if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
            m_NowHP -= damage;
        else
            m_NowHP -= (int)Math.Ceiling(damage / 6f);

        // The HP bar and the damage text update only while the bar's follow point is visible,
        // except for AI characters, which always update.
        if (headHud.Hud)
        {
            if (HpBarIsVisible(headHud.HudFollow.position) || ai != null)
            {
                headHud.SetHpValue(m_NowHP, m_HP);

                // The damage text is built only for non-AI characters outside PvP, and for every
                // character in PvP.
                if ((ZenriMexMgr.gameOpenType != eGameOpenType.PVP && this.ai == null) || ZenriMexMgr.gameOpenType == eGameOpenType.PVP)
                {
                    m_StrBuilder.Length = 0;

                    // With a changed part, 120 and +20 gives 120 (+20), and 120 and -15 gives 120
                    // (-15). A heal of -50 gives 50 (-10) with +10, and 50 (+10) with -10. Without
                    // a changed part, only the absolute damage is printed. A damage of 0 takes the
                    // heal branches.
                    if (ChangedDmg != 0)
                    {
                        if (damage > 0)
                        {
                            m_StrBuilder.AppendFormat((ChangedDmg > 0) ? "{0} (+{1})" : "{0} ({1})", damage.ToString(), ChangedDmg.ToString());
                        }
                        else if (ChangedDmg > 0)
                        {
                            m_StrBuilder.AppendFormat("{0} (-{1})", (damage * -1).ToString(), ChangedDmg.ToString());
                        }
                        else
                        {
                            m_StrBuilder.AppendFormat("{0} (+{1})", (damage * -1).ToString(), (ChangedDmg * -1).ToString());
                        }
                    }
                    else
                    {
                        if (damage > 0)
                        {
                            m_StrBuilder.AppendFormat("{0}", damage.ToString(), ChangedDmg.ToString());
                        }
                        else
                        {
                            m_StrBuilder.AppendFormat("{0}", (damage * -1).ToString(), ChangedDmg.ToString());
                        }
                    }

                    // On the owner's own character, normal and critical hits are red. Skill hits
                    // are red for damage of zero or more and green for heals.
                    if (isMine)
                    {
                        switch ((AttackType)iAType)
                        {
                            case AttackType.AttackType_Normal:
                            case AttackType.AttackType_Critical:
                                headHud.SetText(m_StrBuilder.ToString(), Color.red, 0);
                                break;
                            case AttackType.AttackType_Skill:
                                if (damage >= 0)
                                    headHud.SetText(m_StrBuilder.ToString(), Color.red, 0);
                                else
                                    headHud.SetText(m_StrBuilder.ToString(), Color.green, 0);
                                break;
                        }
                    }
                    else if (attackActor != null && attackActor.uid == Actor.ControlActor.uid)
                    {
                        // Hits on other characters are shown only when the attacker is the locally
                        // controlled actor. A critical hit's text is drawn at double font size,
                        // and the size is halved again right after.
                        switch ((AttackType)iAType)
                        {
                            case AttackType.AttackType_Normal:
                                headHud.SetText(m_StrBuilder.ToString(), Color.white, 0);
                                break;
                            case AttackType.AttackType_Critical:
                                headHud.fontSize *= 2;
                                headHud.SetText(m_StrBuilder.ToString(), Color.yellow, 0);
                                headHud.fontSize /= 2;
                                break;
                            case AttackType.AttackType_Skill:
                                headHud.SetText(m_StrBuilder.ToString(), Color.yellow, 0);
                                break;
                        }

                    }
                }
            }
        }

        // HP is clamped to the range 0 to m_HP after the change, so overhealing stops at the
        // maximum.
        if (m_NowHP > m_HP)
            m_NowHP = m_HP;
        else if (m_NowHP < 0)
            m_NowHP = 0;

        // Only single-player games call Death from here once HP reaches zero.
        if (m_NowHP <= 0)
        {
            if (!ZenriMexMgr.isMultiGame)
                Death();
        }
    }

    /// <summary>
    /// Tag 102, for replicas only. The layout of StateParam depends on the state, and index 0 is
    /// always the owner's position, which the replica snaps to before entering the same state
    /// through ChangeState. Examples: Idle sends position and HP; OnTarget sends position, target
    /// uid and HP; Skill sends position, summon ID, skill level, slot, direction and the
    /// needs-target flag.
    /// </summary>
    [ZenriMex.SRFC((ushort)102)]
    protected virtual void SyncState(int StateID, object[] StateParam)
    {
        if (ADO.isMine == true)
        {
            return;
        }

        eActorStateID newState = (eActorStateID)StateID;
        switch (newState)
        {
            #region eActorStateID.Idle & eActorStateID.DelayControlIdle
            case eActorStateID.Idle:
            case eActorStateID.FSMIdle:
            case eActorStateID.SkillIdle:
            case eActorStateID.DelayControlIdle:
            case eActorStateID.PveBossRoomIdle:
                rvoController.Teleport((Vector3)StateParam[0]);
                rvoController.StopMoving();
                m_NowHP = (int)StateParam[1];
                break;
            #endregion

            #region eActorStateID.Suck
            // The suck states carry a move-speed bonus in index 1 instead of HP.
            case eActorStateID.Suck:
            case eActorStateID.SuckRound:
                //위치 보정
                rvoController.Teleport((Vector3)StateParam[0]);
                //속도 보정
                m_AddMoveSpeed = (float)StateParam[1];
                break;
            #endregion

            #region eActorStateID.OnTarget 그외

            case eActorStateID.OnTarget:
            case eActorStateID.FSMKeepDistance:
            case eActorStateID.SkillOnTarget:
            case eActorStateID.OwnSkillOnTarget:
                rvoController.Teleport((Vector3)StateParam[0]);
                m_ActionTarget = Actor.FIndActor((uint)StateParam[1]);
                m_NowHP = (int)StateParam[2];
                break;

            case eActorStateID.Move:
            case eActorStateID.MoveInAutoControl:
                rvoController.Teleport((Vector3)StateParam[0]);
                m_NowHP = (int)StateParam[2]; ;
                m_MoveTargetPos = (Vector3)StateParam[1];
                break;

            case eActorStateID.Confusion:
                rvoController.Teleport((Vector3)StateParam[0]);
                m_MoveTargetPos = (Vector3)StateParam[1];
                m_NowHP = (int)StateParam[2];
                break;

            case eActorStateID.Attack:
            case eActorStateID.FSMNormallAttack:
            case eActorStateID.Unmovable:
                rvoController.Teleport((Vector3)StateParam[0]);
                m_ActionTarget = Actor.FIndActor((uint)StateParam[1]);
                m_NowHP = (int)StateParam[2];
                break;

            // The summon states carry summon ID, skill level and slot so the replica's state can
            // build the same summon.
            case eActorStateID.SummonGen:
            case eActorStateID.FSMSummonGen:
                rvoController.Teleport((Vector3)StateParam[0]);
                bookedSummonID = (int)StateParam[1];
                bookedSummonSkillLevel = (byte)StateParam[2];
                bookedSummonIdx = (byte)StateParam[3];
                break;

            case eActorStateID.SkillReady:
            case eActorStateID.FSMSkill:
                rvoController.Teleport((Vector3)StateParam[0]);
                bookedSummonID = (int)StateParam[1];
                bookedSummonSkillLevel = (byte)StateParam[2];
                bookedSummonIdx = (byte)StateParam[3];
                bSkillNeedTarget = (bool)StateParam[4];
                break;

            case eActorStateID.Skill:
                rvoController.Teleport((Vector3)StateParam[0]);
                bookedSummonID = (int)StateParam[1];
                bookedSummonSkillLevel = (byte)StateParam[2];
                bookedSummonIdx = (byte)StateParam[3];
                skillDir = (Vector3)StateParam[4];
                bSkillNeedTarget = (bool)StateParam[5];
                break;

            case eActorStateID.OwnSkill:
            case eActorStateID.FSMOwnSkill:
                rvoController.Teleport((Vector3)StateParam[0]);
                bookedSkillID = (int)StateParam[1];
                skillDir = (Vector3)StateParam[2];
                bSkillNeedTarget = (bool)StateParam[3];
                break;

            // Gate and death states also carry the gate teleport position. ReconnectGateOn adds
            // the floor in index 3.
            case eActorStateID.GateOn:
            case eActorStateID.DieGateOn:
                rvoController.Teleport((Vector3)StateParam[0]);
                TeleportPosOnGateState = (Vector3)StateParam[1];
                m_NowHP = (int)StateParam[2];
                break;

            case eActorStateID.ReconnectGateOn:
                rvoController.Teleport((Vector3)StateParam[0]);
                TeleportPosOnGateState = (Vector3)StateParam[1];
                m_NowHP = (int)StateParam[2];
                m_FloorPos = (byte)StateParam[3];
                break;

            case eActorStateID.Die:
                rvoController.Teleport((Vector3)StateParam[0]);
                TeleportPosOnGateState = (Vector3)StateParam[1];
                m_NowHP = (int)StateParam[2];
                break;

            // Knockback, stun, sleep and get-up carry only position and HP.
            case eActorStateID.KnockBack:
            case eActorStateID.Stun:
            case eActorStateID.Sleep:
            case eActorStateID.GetUp:
                rvoController.Teleport((Vector3)StateParam[0]);
                m_NowHP = (int)StateParam[1];
                break;
            #endregion
        }

        ChangeState(newState);
    }

    /// <summary>
    /// Tag 136: ignores a slot index that is out of range or empty, then releases that summon
    /// without the cancel check.
    /// </summary>
    [ZenriMex.SRFC((ushort)136)]
    public void SkillEnd(byte idx)
    {
        if (m_Summons == null || idx >= m_Summons.Length || m_Summons[idx] == null)
            return;

        SummmonInit(idx, false);
    }

    /// <summary>
    /// Detaches the summon from the character, after which VisibleSummon calls Init on it when it
    /// is shown again, and starts the character's fade out at scale factor 3. With checkCandel, a
    /// summon whose m_bCheckCancel is false is only flagged as cancelled; otherwise SummonEnd
    /// starts, and the in-game system message is cleared for non-AI characters.
    /// </summary>
    public void SummmonInit(byte idx, bool checkCandel)
    {
        m_PcFadeScaleFactor = 3f;
        m_ePcFadeState = eFadeState.FS_Out;

        if (checkCandel)
        {
            m_Summons[idx].m_Trans.parent = null;

            if (!m_Summons[idx].m_bCheckCancel)
            {
                m_Summons[idx].m_bCancel = true;
            }
            else
            {
                m_Summons[idx].StartCoroutine("SummonEnd");
            }
            if (ai == null)
            {
                UIStateMachine.StaticUIMachine.GameUI.CamText.InGameSysMsg("", true);
            }
        }
        else
        {
            m_Summons[idx].m_Trans.parent = null;
            m_Summons[idx].StartCoroutine("SummonEnd");
        }
    }

    /// <summary>
    /// Tag 119, sent by OnSkillClick with the slot index. It acts only on the owning copy and only
    /// when CanUseSkill is true. Skill, camera-event, summon and boss-room states reject the use,
    /// as do a missing SkillMgr and out-of-range slots.
    /// </summary>
    [ZenriMex.SRFC((ushort)119)]
    protected void PlayerUseSKill(byte SlotNo, bool CanUseSkill)
    {
        if (isMine == false)
            return;

        if (CanUseSkill == false)
            return;

        if (CurStateID == eActorStateID.SkillOnTarget || CurStateID == eActorStateID.SkillReady ||
            CurStateID == eActorStateID.Skill || CurStateID == eActorStateID.CameraEvent || CurStateID == eActorStateID.SummonGen
            || CurStateID == eActorStateID.PveBossRoomIdle)
            return;

        if (m_SkillMgr == null || m_SkillMgr.m_Infos == null || SlotNo >= m_SkillMgr.m_Infos.Length)
            return;

        // The booked fields are filled from the slot before the target check, so the state entered
        // next, and SyncState on replicas, can read them.
        SkillInfo SkillInfo = m_SkillMgr.m_Infos[SlotNo];
        bSkillNeedTarget = true;
        m_bSubSkillMain = false;

        m_eNowSkillType = SkillInfo.skillType;
        bookedSummonID = SkillInfo.summonID;
        bookedSummonSkillLevel = SkillInfo.summonSkillLevel;
        bookedSummonIdx = SlotNo;

        bool bMove = false;

        // bMove is true when the character's speed is zero or less. In that case the FSM variants
        // are entered, and a targeted skill needs its target already within range; otherwise the
        // use is dropped and bookedSummonID is set back to 0. Otherwise the SummonGen, SkillReady
        // or SkillOnTarget states are entered.
        if (rvoController.Speed <= 0f)
        {
            bMove = true;
         }

        // Heal, Summon, BuffActive and Turret start without a target, apart from a BuffActive slot
        // with a sub skill type and a Turret in full auto, which look for the nearest enemy.
        if (m_eNowSkillType == eSkillType.ST_Heal || m_eNowSkillType == eSkillType.ST_Summon || m_eNowSkillType == eSkillType.ST_BuffActive ||
            m_eNowSkillType == eSkillType.ST_Turret)
        {
            bSkillNeedTarget = false;

            if (m_eNowSkillType == eSkillType.ST_Summon)
            {
                if (!bMove)
                    ChangeState(eActorStateID.SummonGen);
                else
                    ChangeState(eActorStateID.FSMSummonGen);
            }
            else if (m_eNowSkillType == eSkillType.ST_BuffActive)
            {
                // A BuffActive slot with subSkillType 0 casts like a heal. Any other value
                // replaces the current skill type with the sub type, sets m_bSubSkillMain, and
                // then needs a target within the slot's range, which SetSummonsSkillToPlayer set
                // from the second skill.
                if (SkillInfo.subSkillType == 0)
                {
                    if (!bMove)
                        ChangeState(eActorStateID.SkillReady);
                    else
                        ChangeState(eActorStateID.FSMSummonGen);
                }
                else
                {
                    m_eNowSkillType = SkillInfo.subSkillType;
                    m_bSubSkillMain = true;

                    bSkillNeedTarget = true;

                    m_ActionTarget = FindEnemyByDistance();
                    if (m_ActionTarget == null)
                    {
                        bookedSummonID = 0;
                        return;
                    }

                    skillDistance = SkillInfo.attackPossibleRange;

                    if (!bMove)
                        ChangeState(eActorStateID.SkillOnTarget);
                    else
                    {
                        if (Vector3.Distance(myTransform.position, m_ActionTarget.myTransform.position) <= skillDistance)
                            ChangeState(eActorStateID.FSMSkill);
                        else
                        {
                            bookedSummonID = 0;
                            return;
                        }
                    }
                }
            }
            else if(m_eNowSkillType == eSkillType.ST_Turret)
            {
                // In full auto, a turret behaves like a targeted skill; in the other auto modes it
                // is placed like a heal.
                if (GameMgr.Instance.m_AutoHunt == eAutoMode.AUTOMODE_FULL_AUTO)
                {
                    bSkillNeedTarget = true;

                    m_ActionTarget = FindEnemyByDistance();
                    if (m_ActionTarget == null)
                    {
                        bookedSummonID = 0;
                        return;
                    }

                    skillDistance = SkillInfo.attackPossibleRange;

                    if (!bMove)
                        ChangeState(eActorStateID.SkillOnTarget);
                    else
                    {
                        if (Vector3.Distance(myTransform.position, m_ActionTarget.myTransform.position) <= skillDistance)
                            ChangeState(eActorStateID.FSMSkill);
                        else
                        {
                            bookedSummonID = 0;
                            return;
                        }
                    }
                }
                else
                {
                    if (!bMove)
                        ChangeState(eActorStateID.SkillReady);
                    else
                        ChangeState(eActorStateID.FSMSummonGen);
                }
            }
            else
            {
                if (!bMove)
                    ChangeState(eActorStateID.SkillReady);
                else
                    ChangeState(eActorStateID.FSMSummonGen);
            }
        }
        else
        {
            // Every other skill type needs the nearest enemy. Example: with a range of 5 and the
            // enemy 7 away while standing still, the use is dropped and bookedSummonID is reset.
            m_ActionTarget = FindEnemyByDistance();
            if (m_ActionTarget == null)
            {
                bookedSummonID = 0;
                return;
            }

            skillDistance = SkillInfo.attackPossibleRange;

            if (!bMove)
                ChangeState(eActorStateID.SkillOnTarget);
            else
            {
                if (Vector3.Distance(myTransform.position, m_ActionTarget.myTransform.position) <= skillDistance)
                    ChangeState(eActorStateID.FSMSkill);
                else
                {
                    bookedSummonID = 0;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Tag 126, sent by OnPlayerSkillClick with the own skill's ID. It acts only on the owning
    /// copy, and the OwnSkill states are also counted as busy. An ID with no skill proto is
    /// ignored.
    /// </summary>
    [ZenriMex.SRFC((ushort)126)]
    protected void PlayerUseSKill(Int32 SkillID, bool CanUseSkill)
    {
        if (isMine == false)
        {
            return;
        }

        if (CanUseSkill == false)
            return;

        switch (CurStateID)
        {
            case eActorStateID.SkillOnTarget:
            case eActorStateID.SkillReady:
            case eActorStateID.Skill:
            case eActorStateID.CameraEvent:
            case eActorStateID.OwnSkillOnTarget:
            case eActorStateID.OwnSkill:
            case eActorStateID.SummonGen:
            case eActorStateID.PveBossRoomIdle:
                return;
        }

        bSkillNeedTarget = true;

        ProtoData.SkillProtoInfo protoInfo = ProtoData.SummonsSkillProto.GetInfo(SkillID);

        if (protoInfo == null)
            return;

        eSkillType eSkillType = (eSkillType)protoInfo.m_Type;

        bookedSkillID = SkillID;

        bool bMove = false;

        if (rvoController.Speed <= 0f)
        {
            bMove = true;
        }

        // Heal, Summon and BuffActive enter OwnSkill, or FSMOwnSkill when standing still. Every
        // other type needs the nearest enemy within the proto range, following the same rule as
        // the slot overload.
        if (eSkillType == eSkillType.ST_Heal || eSkillType == eSkillType.ST_Summon || eSkillType == eSkillType.ST_BuffActive)
        {
            bSkillNeedTarget = false;

            if (!bMove)
                ChangeState(eActorStateID.OwnSkill);
            else
                ChangeState(eActorStateID.FSMOwnSkill);
        }
        else
        {
            m_ActionTarget = FindEnemyByDistance();
            if (m_ActionTarget == null)
            {
                bookedSummonID = 0;
                return;
            }

            skillDistance = protoInfo.m_Range;

            if (!bMove)
                ChangeState(eActorStateID.OwnSkillOnTarget);
            else
            {
                if (Vector3.Distance(myTransform.position, m_ActionTarget.myTransform.position) <= skillDistance)
                    ChangeState(eActorStateID.FSMOwnSkill);
                else
                {
                    bookedSummonID = 0;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Tag 109: the base class applies the hit first. Camera shake and buffs happen only on the
    /// owning copy in single-player, or in town. Hit motions are applied only by the host on the
    /// last attack.
    /// </summary>
    [ZenriMex.SRFC((ushort)109)]
    public override void SkillAttack(int SkillID, uint[] TargetIDs, int[] Damages, int SlotNo, bool bLastAttack, int[] ChangedDmgs, bool isCri)
    {
        base.SkillAttack(SkillID, TargetIDs, Damages, SlotNo, bLastAttack, ChangedDmgs, isCri);

        if (((isMine == true && !ZenriMex.ZenriMexMgr.isMultiGame) || ZenriMexMgr.ModeID == ClientMode.InTown))
        {
            if(this.ai == null)
                SingletonUtil<CameraMgr>.Instance.EventShakeStandard(1, 0.2f, 0.9f);

            for (int i = 0; i < TargetIDs.Length; i++)
            {
                Actor target = Actor.FIndActor(TargetIDs[i]);

                if (target != null)
                {
                    // Slots 0 to 5 are summon slots whose SkillInfo gives the buffs; in town,
                    // SkillPreviewMgr adds them instead. A higher slot number uses the PCA skill
                    // proto for this PcType and level and adds its two buffs to each target.
                    if (SlotNo <= 5)
                    {
                        if (ZenriMexMgr.ModeID != ClientMode.InTown)
                        {
                            if (SlotNo >= 0 && m_SkillMgr != null && m_SkillMgr.m_Infos != null && SlotNo < m_SkillMgr.m_Infos.Length)
                                m_SkillMgr.m_Infos[SlotNo].GiveBuff(SkillID, target, m_bSkillCri, uid);
                        }
                        else
                            SkillPreviewMgr.Instance.AddBuff(SkillID, target);
                    }
                    else
                    {
                        //3.0 속성 코어스킬
                        ProtoData.PCASKillProtoInfo tempInfo = ProtoData.PCASkillProto.GetInfo((byte)this.PcType, (short)m_Level);

                        if (tempInfo != null)
                        {
                            target.AddBuff(tempInfo.m_BufID1, Buff.MakeBuffID(), false, false, null);
                            target.AddBuff(tempInfo.m_BufID2, Buff.MakeBuffID(), false, false, null);
                        }
                    }
                }
            }
        }

        // On the last hit, the host plays the slot's hit motion on every target that exists and is
        // not a boss, provided the slot index is valid.
        if (bLastAttack == true && ZenriMexMgr.IsHost == true)
        {
                for (int i = 0; i < TargetIDs.Length; i++)
                {
                    Actor target = Actor.FIndActor(TargetIDs[i]);

                    if (target != null && m_SkillMgr != null && m_SkillMgr.m_Infos != null
                        && target.actorType != eActorType.Boss && SlotNo >= 0 && SlotNo < m_SkillMgr.m_Infos.Length)
                    {
                        m_SkillMgr.m_Infos[SlotNo].DoHitMotion(this, target);
                    }
                }
        }
    }

    /// <summary>
    /// Tag 122: a dead character ignores it. Otherwise the localized potion message always shows,
    /// but the buff is added only in single-player.
    /// </summary>
    [ZenriMex.SRFC((ushort)122)]
    public void UsedPotion(int BuffID)
    {
        if (CurStateID == eActorStateID.Die)
        {
            return;
        }

        if (InGameLeftMsg.instance != null)
        {
            m_StrBuilder.Length = 0;
            m_StrBuilder.AppendFormat(LocalizeArdor.GetUIString("USE_STACKITEM_MSG", "UI_ST"), actorName, LocalizeArdor.GetUIString("POTION", "UI_ST"));
            InGameLeftMsg.instance.SetMsg(m_StrBuilder.ToString(), Color.green);
        }

        if (ZenriMexMgr.isMultiGame == false)
            AddBuff(BuffID, Buff.MakeBuffID(), false, false, null);
    }

    /// <summary>
    /// Tag 123: shows the localized scroll message. On the owning copy it resets the HP item
    /// button, returns the UI to the main menu and puts the camera back on this character.
    /// </summary>
    [ZenriMex.SRFC((ushort)123)]
    public void Resurrection(int CurHP)
    {
        if (InGameLeftMsg.instance != null)
        {
            m_StrBuilder.Length = 0;
            m_StrBuilder.AppendFormat(LocalizeArdor.GetUIString("USE_STACKITEM_MSG", "UI_ST"), actorName, LocalizeArdor.GetUIString("RESSCROLL", "UI_ST"));
            InGameLeftMsg.instance.SetMsg(m_StrBuilder.ToString(), Color.green);
        }

        if (isMine)
        {
            GameMgr.Instance.InGameUI.HpItem.ClickEvent = GameMgr.Instance.InGameUI.HpCnt;
            GameMgr.Instance.InGameUI.CheageMenuState(eUIState.IG_Main);
            m_MainCamera.target = this;
        }

        rvoController.IterPolationOff();
        // Interpolation is turned off before the teleport to the position the party manager picks
        // near TeleportPosOnGateState. HP is then set, and a dead character returns to Idle.
        rvoController.Teleport(GameMgr.Instance.partyMgr.GetNearCharacterPos(TeleportPosOnGateState));

        m_NowHP = CurHP;

        if (headHud.Hud && HpBarIsVisible(headHud.HudFollow.position))
        {
            headHud.SetHpValue(m_NowHP, m_HP);
        }

        if (CurStateID == eActorStateID.Die)
        {
            ChangeState(eActorStateID.Idle);
        }
    }

	#region WarpMove
	
	/// <summary>
	/// Tag 125: accepted at most once per two seconds of Time.time across all characters. It
	/// changes the locally controlled actor, not necessarily this one: GateOn, or DieGateOn when
	/// that actor is dead.
	/// </summary>
	[ZenriMex.SRFC((ushort)125)]
	public void Warp(byte nextFloor)
	{
        if (CharacterControl.m_Warptime == 0.0f || CharacterControl.m_Warptime + 2.0f <= Time.time)
        {
            CharacterControl.m_Warptime = Time.time;

            if (ControlActor.CurStateID != eActorStateID.Die)
                ControlActor.ChangeState(eActorStateID.GateOn);
            else
                ControlActor.ChangeState(eActorStateID.DieGateOn);
        }
	}
	#endregion
	
    /// <summary>
    /// Tag 128: only on a replica already in CharAttackState. It records the motion, faces the
    /// current target and plays the name the subclass builds from the motion and random number.
    /// </summary>
    [ZenriMex.SRFC((ushort)128)]
    protected void PlayAttackAnim(byte MotionID, byte RandNo)
    {
        if (isMine == false)
        {
            CharAttackState attState = CurState as CharAttackState;
            if (attState != null)
            {
                attState.motionID = MotionID;
                // 타겟방향으로 바라보기 ////////////////////////////
                if (m_ActionTarget != null)
                {
                    myTransform.forward = Vector3.Normalize(m_ActionTarget.myTransform.position - myTransform.position);
                }
                //////////////////////////////////////////////////////
                PlayAnimationByName(MakeAttackAnimName(MotionID, RandNo));
            }
        }
    }

    /// <summary>
    /// Tag 124: the owning copy enters Die unless it is already dead. Replicas only post the
    /// localized death message with the character's name.
    /// </summary>
    [ZenriMex.SRFC((ushort)124)]
    protected override void Death()
    {
        if (isMine)
        {
            if (m_State.GetStateID() != eActorStateID.Die)
                ChangeState(eActorStateID.Die);
        }
        else
        {
            if (InGameLeftMsg.instance != null)
            {
                m_StrBuilder.Length = 0;
                m_StrBuilder.AppendFormat(LocalizeArdor.GetUIString("CHAR_DIE_MSG", "UI_ST"), actorName);
                InGameLeftMsg.instance.SetMsg(m_StrBuilder.ToString(), Color.white);
            }
        }
    }

    /// <summary>
    /// DeadCnt is capped at MaxResurrection. The table rate is divided by 100 with integer division
    /// and then applied as a percentage. Example: a table value of 5000 gives a rate of 50, so 1000
    /// max HP revives at 500. A table value below 100 revives at 0 HP.
    /// </summary>
    public void ResurrectionPve(int DeadCnt)
    {
        DeadCnt = Mathf.Min(DeadCnt, PveMgr.MaxResurrection);

        int resurRectionRate = ProtoData.BalanceProto.PveResurrectionHpRate(DeadCnt - 1) / 100;
        m_NowHP = m_HP * resurRectionRate / 100;

        if (headHud.Hud && HpBarIsVisible(headHud.HudFollow.position))
        {
            headHud.SetHpValue(m_NowHP, m_HP);
        }

        if (isMine)
        {
            GameMgr.Instance.InGameUI.HpItem.ClickEvent = GameMgr.Instance.InGameUI.HpCnt;
            m_MainCamera.target = this;
        }
        
        if (CurStateID == eActorStateID.Die)
        {
            ChangeState(eActorStateID.Idle);
        }

        GameMgr.Instance.m_PveMgr.OnResurrection();
    }

	#endregion

    /// <summary>
    /// Always clears the direct-move flag. Only the owning copy, or any copy during a scenario,
    /// forwards the arrival to the state and to the carrot picker.
    /// </summary>
    public override void OnTargetReached()
    {
        m_bDirectMove = false;

        if (ADO.isMine || GlobalData.Instance.m_bScenario == true)
        {
            CurChaState.OnTargetReached();
            if (m_CarrotPicker)
            {
                m_CarrotPicker.OnCharTargetReached();
            }
        }
    }

    /// <summary>
    /// Looks in PrefabPool first. On a miss, the prefab is loaded from the Actor_Summons bundle or
    /// the resource path and added to the pool, so later calls with the same name are served from
    /// the pool.
    /// </summary>
    GameObject LoadSummonsPrefab(string name)
    {
        GameObject go = PrefabPool.instance.GetPrefab(name);
        if (go == null)
        {
            if (BundleDownLoader.isUseBundle)
            {
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Actor_Summons.assetBundle");
                go = bundle.Load(name, typeof(GameObject)) as GameObject;
            }
            else
            {
                m_StrBuilder.Length = 0;
                m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/SUMMONS/{0}.prefab", name);
                go = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
            }
            PrefabPool.instance.AddPrefab(name, go);
        }
        return go;
    }

    /// <summary>
    /// summonIdx must index m_Summons. An empty slot is filled lazily from the summon proto's model
    /// and parented to the character at its local origin. An unknown summon ID leaves the slot
    /// empty and shows nothing.
    /// </summary>
    public void VisibleSummon(byte summonIdx, int summonID)
    {
        if (m_Summons[summonIdx] == null)
        {
            ProtoData.SummonsProtoInfo SummonsProtoInfo = ProtoData.SummonsProto.GetSummonsInfo(summonID);
            if (SummonsProtoInfo == null)
            {
                return;
            }
            GameObject sumGO = Instantiate(LoadSummonsPrefab(SummonsProtoInfo.File4), Vector3.zero, Quaternion.identity) as GameObject;

            BundleDownLoader._refresh_shader(sumGO);

            m_Summons[summonIdx] = sumGO.GetComponent<Summon>();
            m_Summons[summonIdx].m_Owner = this;
            m_Summons[summonIdx].m_Trans.parent = transform;
            m_Summons[summonIdx].m_Trans.localPosition = Vector3.zero;
            m_Summons[summonIdx].m_Trans.localRotation = Quaternion.identity;
        }

        // A summon detached by SummmonInit has no parent, so it is initialized again before it is
        // shown.
        if (m_Summons[summonIdx].m_Trans.parent == null)
        {
            m_Summons[summonIdx].Init();
        }

        m_Summons[summonIdx].gameObject.SetActive(true);
    }

    /// <summary>
    /// Only colliders carrying an Actor are forwarded, and only while the state is a
    /// CharacterState.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Actor actor = other.gameObject.GetComponent(typeof(Actor)) as Actor;
        if (actor != null)
        {
            if (CurChaState != null)
                CurChaState.OnTrigerEnter(actor);
        }
    }

	/// <summary>
	/// Only AI-driven characters are flagged as being in the red zone.
	/// </summary>
	public void OnRedZonePosition()
	{
		if(ai != null)
		{
			m_bOnRedZone = true;
		}
	}

    /// <summary>
    /// Marks AIPlayer objects as bots and then adds permanent buffs. Outside PvP and WAVE, buffs
    /// are added only in single-player, from the local user's passive skills, equipment options,
    /// set bonuses, leader summon, toggle items and PVE gemstones. In PvP and WAVE, the Blue team
    /// reads the local user's character of this PcType and the other team reads the PvP target.
    /// </summary>
    public override void InitActor(ActorStat Stat, UInt16 GroupID, byte GenFloor, int TableID, ZenriMexObjectType NetObjType, eTeamID teamID, uint CreatorUID,
        int SkillID = 0, int SlotNo = 0)
    {
        base.InitActor(Stat, GroupID, GenFloor, TableID, NetObjType, teamID, CreatorUID);

        if (NetObjType == ZenriMexObjectType.AIPlayer)
            m_bBot = true;

        if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP && ZenriMexMgr.gameOpenType != eGameOpenType.WAVE)
        {
            if (ZenriMexMgr.isMultiGame == false)
            {
                if (ZenriMexMgr.MyUser != null)
                {
                    List<ProtoData.PCPSKillProtoInfo>  asd = ProtoData.PCPSkillProto.GetInfoList((byte)ZenriMexMgr.MyUser.MainCharacter.KindID);

                    if (asd != null)
                    {
                        // The passive list is walked in order and stops at the first entry whose
                        // open level is above the user's level, so it relies on entries being
                        // sorted by open level. Each unlocked entry adds up to three buffs.
                        foreach (ProtoData.PCPSKillProtoInfo iter in asd)
                        {
                            if (ZenriMexMgr.MyUser.Level >= iter.m_OepnLevel)
                            {
                                AddBuffByCharacter(iter.m_BufID1);
                                AddBuffByCharacter(iter.m_BufID2);
                                AddBuffByCharacter(iter.m_BufID3);
                            }
                            else
                                break;
                        }
                    }

                    // setKind counts equipped pieces per set ID. For example, three items with set
                    // ID 7 give setKind[7] = 3, and GetSetEffectIDList(7, 3, ...) then appends
                    // that set's effect IDs to SetEffectID.
                    Dictionary<int, int> setKind = new Dictionary<int, int>();

                    List<Int32> equList = ZenriMexMgr.MyUser.equItemList;

                    if (equList != null)
                    {
                        for (int i = 0, iMax = equList.Count; i < iMax; ++i)
                        {
                            // Zero entries in the equipment list are skipped. Each equipped item
                            // adds its second and third option values as buffs.
                            if (equList[i] != 0)
                            {
                                ProtoData.ItemProtoInfo itemProto = ProtoData.ItemProto.GetItemInfo(equList[i]);
                                if (itemProto != null)
                                {
                                    AddBuffByItem(itemProto.m_OptionVl2);
                                    AddBuffByItem(itemProto.m_OptionVl3);

                                    if (setKind.ContainsKey(itemProto.m_SetItemID))
                                        setKind[itemProto.m_SetItemID]++;
                                    else
                                        setKind.Add(itemProto.m_SetItemID, 1);
                                }
                            }
                        }
                    }

                    if (ZenriMexMgr.MyUser.MainCharacter.summonsDeck.LeaderSummons != null)
                    {
                        AddBuffBySummonLearderSkill(ZenriMexMgr.MyUser.MainCharacter.summonsDeck.LeaderSummons.leaderSkill);
                    }

                    List<int> SetEffectID = new List<int>();

                    foreach (KeyValuePair<int, int> iter in setKind)
                    {
                        ProtoData.SetItemProto.GetSetEffectIDList(iter.Key, iter.Value, ref SetEffectID);
                    }

                    foreach (int iter in SetEffectID)
                    {
                        AddBuffByItem(iter);
                    }

                    // Toggle bits 0, 1 and 2 map to buffs 90000, 90001 and 90002, bit 4 maps to
                    // 90004 and bit 3 maps to 90005. All of them are added with the same flags as
                    // the other permanent buffs.
                    if (ZenriMexMgr.MyUser.togleItem != null)
                    {
                        var result = ZenriMexMgr.MyUser.togleItem;

                        //일반
                        //강화
                        //피로

                        if (ZenriMexMgr.MyUser.togleItem.Get(0))
                            AddBuff(90000, Buff.MakeBuffID(), true, false, null);

                        if (ZenriMexMgr.MyUser.togleItem.Get(1))
                            AddBuff(90001, Buff.MakeBuffID(), true, false, null);

                        if (ZenriMexMgr.MyUser.togleItem.Get(2))
                            AddBuff(90002, Buff.MakeBuffID(), true, false, null);

                        if (result.Get(4))
                            AddBuff(90004, Buff.MakeBuffID(), true, false, null);

                        if (result.Get(3))
                            AddBuff(90005, Buff.MakeBuffID(), true, false, null);
                    }

                    List<ZenriMex.Gemstone> outData = new List<ZenriMex.Gemstone>();

                    ZenriMexMgr.MyUser.MainCharacter.GetGemstoneList(ref outData, eDeckType.PVE);

                    AddGemstoneBuffs(outData);
                }
            }
        }
        else
        {
            List<ProtoData.PCPSKillProtoInfo> asd = ProtoData.PCPSkillProto.GetInfoList((byte)PcType);

            Item[] itemSlots = null;
            ZenriMex.SummonsDeck deck = null;
            List<ZenriMex.Gemstone> gemList = new List<ZenriMex.Gemstone>();
            Int16 Level;

            // The Blue team uses the local user's character whose kind matches PcType. In the Pro
            // PvP league it takes that character's PvP equipment, deck and gemstones; otherwise it
            // takes the normal ones.
            if (teamID == eTeamID.Blue)
            {
                Level = ZenriMexMgr.MyUser.Level;

                List<ZenriMex.Character> characterList = ZenriMexMgr.MyUser.Characters;
                for (int i = 0; i < characterList.Count; ++i)
                {
                    if ((byte)characterList[i].KindID == (byte)PcType)
                    {
                        if (ZenriMexMgr.gameOpenType == eGameOpenType.PVP && ZenriMexMgr.MyUser.pvpInfo.leagueType == ePVPLeagueType.Pro)
                        {
                            itemSlots = characterList[i].ItemEquipSlotsPvp;
                            deck = characterList[i].PVPsummonsDeck;
                            characterList[i].GetGemstoneList(ref gemList, eDeckType.PVP);
                        }
                        else
                        {
                            itemSlots = characterList[i].ItemEquipSlots;
                            deck = characterList[i].summonsDeck;
                            characterList[i].GetGemstoneList(ref gemList, eDeckType.PVE);
                        }

                        break;
                    }
                }
            }
            else
            {
                Level = ZenriMexMgr.MyUser.pvpInfo.GetTargetLevel(GlobalData.Instance.m_PvpTargetOID);
                itemSlots = ZenriMexMgr.MyUser.pvpInfo.GetTargetItemSlot(GlobalData.Instance.m_PvpTargetOID, (eCharacterKind)(byte)PcType);

                deck = ZenriMexMgr.MyUser.pvpInfo.GetTargetSummonDeck(GlobalData.Instance.m_PvpTargetOID, (eCharacterKind)(byte)PcType);

                ZenriMexMgr.MyUser.pvpInfo.GetGemstoneList(GlobalData.Instance.m_PvpTargetOID, ref gemList, (ZenriMex.eCharacterKind)(byte)PcType);
            }

            //우선 보유 스킬 추가
            if (asd != null)
            {
                // This branch adds passive skills, item options, the leader skill and gemstones;
                // set bonuses and toggle items are added only in the branch above.
                foreach (ProtoData.PCPSKillProtoInfo iter in asd)
                {
                    if (Level >= iter.m_OepnLevel)
                    {
                        AddBuffByCharacter(iter.m_BufID1);
                        AddBuffByCharacter(iter.m_BufID2);
                        AddBuffByCharacter(iter.m_BufID3);
                    }
                    else
                        break;
                }
            }

            //아이템 
            if (itemSlots != null)
            {
                for (int i = 0, iMax = itemSlots.Length; i < iMax; ++i)
                {
                    if (itemSlots[i] != null)
                    {
                        ProtoData.ItemProtoInfo itemProto = ProtoData.ItemProto.GetItemInfo(itemSlots[i].KindID);
                        if (itemProto != null)
                        {
                            AddBuffByItem(itemProto.m_OptionVl2);
                            AddBuffByItem(itemProto.m_OptionVl3);
                        }
                    }
                }
            }

            //리더스킬
            if (deck.LeaderSummons != null)
            {
                AddBuffBySummonLearderSkill(deck.LeaderSummons.leaderSkill);
            }

            AddGemstoneBuffs(gemList);

        }
    }

    /// <summary>
    /// Each gem gives up to two buffs. Each proto found is adjusted by GemGradeOptionProto for the
    /// gem's type, grade and reinforcement before AddGemsotneBuff applies it.
    /// </summary>
    private void AddGemstoneBuffs(List<ZenriMex.Gemstone> gemstones)
    {
        foreach (ZenriMex.Gemstone iter in gemstones)
        {
            ProtoData.SummonsBFSKillInfo protoInfo1 = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(iter.BuffID1);
            if (protoInfo1 != null)
            {
                ProtoData.SummonsBFSKillInfo finalPrt = ProtoData.GemGradeOptionProto.AddGradeOptionVlu(iter.gemType, iter.Grade, iter.Reinforce, protoInfo1);
                AddGemsotneBuff(finalPrt);
            }

            ProtoData.SummonsBFSKillInfo protoInfo2 = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(iter.BuffID2);
            if (protoInfo2 != null)
            {
                ProtoData.SummonsBFSKillInfo finalPrt = ProtoData.GemGradeOptionProto.AddGradeOptionVlu(iter.gemType, iter.Grade, iter.Reinforce, protoInfo2);
                AddGemsotneBuff(finalPrt);
            }
        }
    }

    /// <summary>
    /// A zero ID is skipped. Otherwise the buff is added only when its proto exists and its Type is
    /// not 10.
    /// </summary>
    private void AddBuffByCharacter(int BuffID)
    {
        if (BuffID == 0)
            return;

        ProtoData.SummonsBFSKillInfo protoInfo = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(BuffID);

        if (protoInfo != null && protoInfo.Type != 10 && protoInfo.Type != 10)
        {
            AddBuff(BuffID, Buff.MakeBuffID(), true, false, null);
        }
    }

    /// <summary>
    /// Item option and set effect buffs are skipped for a zero ID, a missing proto, or proto types
    /// 12 and 10.
    /// </summary>
    private void AddBuffByItem(int BuffID)
    {
        if (BuffID == 0)
            return;

        ProtoData.SummonsBFSKillInfo protoInfo = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(BuffID);

        if (protoInfo != null && protoInfo.Type != 12 && protoInfo.Type != 10)
        {
            AddBuff(BuffID, Buff.MakeBuffID(), true, false, null);
        }
    }

    /// <summary>
    /// Leader skill buffs use the same filter as item buffs: a zero ID, a missing proto, and types
    /// 10 and 12 are skipped.
    /// </summary>
    private void AddBuffBySummonLearderSkill(int BuffID)
    {
        if (BuffID == 0)
            return;

        ProtoData.SummonsBFSKillInfo protoInfo = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(BuffID);

        if (protoInfo != null && protoInfo.Type != 10 && protoInfo.Type != 12)
        {
            AddBuff(BuffID, Buff.MakeBuffID(), true, false, null);
        }
    }

    protected override float GetMinDamage(float MaxDamage)
    {
        // Minimum damage grows with m_LUC. For a maximum of 100, m_LUC 1000 gives ceil(100 × 0.88)
        // = 88, and m_LUC 2500 gives a factor of 1.0, so the minimum equals the maximum.
        return (float)Math.Ceiling(MaxDamage * (0.8f + 0.8f * (m_LUC / 10000f)));
    }

    public void DoAvoid()
    {
        ChangeState(eActorStateID.RedZone);
    }

    /// <summary>
    /// Within one second of the last FixAttacMotionID, the motion advances 1, 2, 3, 4 and wraps
    /// from 4 back to 1. After a longer pause it restarts at 1 and resets m_CompoCount.
    /// </summary>
    public virtual byte MakeAttackMotionID()
    {
        byte returnVlu = 1;

        if (m_OldAttackMotionTime + 1.0f < Time.timeSinceLevelLoad)
        {
            returnVlu = 1;
            m_CompoCount = 0;
        }
        else
        {
            if (m_CurAttackMotionID == 4)
                returnVlu = 1;
            else
                returnVlu = (byte)(m_CurAttackMotionID + 1);
        }

        return returnVlu;
    }

    /// <summary>
    /// Must be called with the motion actually used, because MakeAttackMotionID measures the
    /// one-second combo window from this time.
    /// </summary>
    public void FixAttacMotionID(byte MotionID)
    {
        m_OldAttackMotionTime = Time.timeSinceLevelLoad;
        m_CurAttackMotionID = MotionID;
    }

    #region Skill

    /// <summary>
    /// Fills skill slots 0 to 4 from a summon deck, and slot 5 from the friend summon where
    /// allowed. It then builds the heal and other skill index lists. In every mode except None it
    /// relies on m_SkillMgr already existing, which Start provides in game.
    /// </summary>
    public void SetSummonSkill()
    {
        int healSkillCount = 0;
        int otherSkillCount = 0;

        // Per-slot summon ID, skill level and rank for the five deck slots. Empty slots keep ID 0.
        int[] sumIDs = new int[5];
        byte[] skillLevels = new byte[5];
        byte[] summonRanks = new byte[5];

        #region 프렌드 소환수
        int friendSummonID = 0;
        byte frienSummonSkill = 0;
        byte friendSum_Rankk = 0;
        ZenriMex.Summons friendSummons = null;
        #endregion

        GameUI controlUI = null;
        ZenriMex.SummonsDeck deck = null;

        if (ZenriMexMgr.ModeID != ClientMode.None)
        {
            // Outside PvP, and except for bots in WAVE, a human player uses the main deck,
            // registers OnSkillClick with the UI and picks up the friend summon, while a bot uses
            // GameMgr's bot deck. In the remaining cases, the Blue team uses its own character
            // deck for this PcType and the other team uses the PvP target's deck.
            if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP
                && !(ZenriMexMgr.gameOpenType == eGameOpenType.WAVE && m_bBot))
            {
                if (m_bBot == false)
                {
                    controlUI = UIStateMachine.StaticUIMachine.GameUI;
                    deck = ZenriMexMgr.MyUser.MainDeck;
                    controlUI.Skills.SummonSkillSet(uid, deck.SummonSlot.ToArray(), OnSkillClick);

                    #region 프렌드 소환수
                    friendSummons = ZenriMexMgr.MyUser.friendlist.playWithSummons;

                    if (friendSummons != null)
                    {
                        friendSummonID = friendSummons.KindID;
                        frienSummonSkill = friendSummons.skillLevel;
                        friendSum_Rankk = friendSummons.Rank;
                    }
                    #endregion
                }
                else
                    deck = GameMgr.Instance.GetAIBotSummonDeck(uid);
            }
            else
            {
                if (m_TeamID == eTeamID.Blue)
                {
                    List<ZenriMex.Character> characterList = ZenriMexMgr.MyUser.Characters;
                    for (int i = 0; i < characterList.Count; ++i)
                    {
                        if ((byte)characterList[i].KindID == (byte)PcType)
                        {
                            if (ZenriMexMgr.gameOpenType == eGameOpenType.PVP && ZenriMexMgr.MyUser.pvpInfo.leagueType == ePVPLeagueType.Pro)
                                deck = characterList[i].PVPsummonsDeck;
                            else
                                deck = characterList[i].summonsDeck;

                            break;
                        }
                    }
                }
                else
                    deck = ZenriMexMgr.MyUser.pvpInfo.GetTargetSummonDeck(GlobalData.Instance.m_PvpTargetOID, (ZenriMex.eCharacterKind)(byte)PcType);
            }

            for (byte idx = 0; idx < 5; ++idx)
            {
                ZenriMex.Summons ss = deck.GetSummons(idx);
                if (ss != null)
                {
                    sumIDs[idx] = ss.KindID;
                    skillLevels[idx] = ss.skillLevel;
                    summonRanks[idx] = ss.Rank;
                }
                else
                {
                    sumIDs[idx] = 0;
                }
            }
        }
        else
        {
            // In ClientMode.None the summon IDs come from GameMgr.NoneSummonIDs, at skill level
            // and rank 1. Slots beyond that array stay at ID 0.
            controlUI = UIStateMachine.StaticUIMachine.GameUI;

            for (byte idx = 0; idx < sumIDs.Length; ++idx)
            {
                if (idx < GameMgr.Instance.NoneSummonIDs.Length)
                {
                    sumIDs[idx] = GameMgr.Instance.NoneSummonIDs[idx];
                    skillLevels[idx] = 1;
                    summonRanks[idx] = 1;
                }
                else
                {
                    sumIDs[idx] = 0;
                }
            }
            if (controlUI != null)
            {
                controlUI.Skills.SummonSkillSet(uid, sumIDs, OnSkillClick);
            }
        }

        // In ClientMode.None a new SkillMgr is created here before the slots are filled.
        if (ZenriMexMgr.ModeID == ClientMode.None)//tutorial game
        {
            m_SkillMgr = new SkillMgr();
            m_SkillMgr.Init(this);
        }

        #region 나

        for (int i = 0; i < 5; ++i)
        {
            SetSummonsSkillToPlayer(sumIDs[i], skillLevels[i], summonRanks[i], i, ref healSkillCount, ref otherSkillCount);
        }
        #endregion

        // For mode None and for non-PvP human players, GameMgr shares the slot infos and the UI
        // shows the summons. A friend summon, if there is one, fills slot 5 and gets its own
        // visual.
        if (ZenriMexMgr.ModeID == ClientMode.None
            || (ZenriMexMgr.gameOpenType != eGameOpenType.PVP && m_bBot == false))
        {
            GameMgr.Instance.skillInfos = m_SkillMgr.m_Infos;

            if (controlUI != null)
            {
                controlUI.SumVisual.InitSumVisual(sumIDs);
            }

            #region 친구 소환수
            if (friendSummonID != 0)
            {
                SetSummonsSkillToPlayer(friendSummonID, frienSummonSkill, friendSum_Rankk, 5, ref healSkillCount, ref otherSkillCount);

                if (controlUI != null)
                {
                    controlUI.SumVisual.InitSumVisualForFriend(friendSummonID);
                }
            }
            #endregion

            controlUI.CheageMenuState(eUIState.IG_Main, null, null);
        }
        // The index lists cover every filled slot. For example, heal in slot 0, attack in slot 1
        // and heal in slot 2 give heal indices [0, 2] and other indices [1].
        if (healSkillCount > 0)
        {
            m_SkillMgr.m_HealskillIIdx = new byte[healSkillCount];
            byte idx = 0;
            for (byte i = 0; i < m_SkillMgr.m_Infos.Length; ++i)
            {
                if (m_SkillMgr.m_Infos[i].summonID != 0 && m_SkillMgr.m_Infos[i].skillType == eSkillType.ST_Heal)
                {
                    m_SkillMgr.m_HealskillIIdx[idx] = i;
                    ++idx;
                }
            }
        }
        if (otherSkillCount > 0)
        {
            m_SkillMgr.m_OtherskillIIdx = new byte[otherSkillCount];
            byte idx = 0;
            for (byte i = 0; i < m_SkillMgr.m_Infos.Length; ++i)
            {
                if (m_SkillMgr.m_Infos[i].summonID != 0 && m_SkillMgr.m_Infos[i].skillType != eSkillType.ST_Heal)
                {
                    m_SkillMgr.m_OtherskillIIdx[idx] = i;
                    ++idx;
                }
            }
        }
    }

    /// <summary>
    /// The summon proto, the skill-up proto for the given level and the first active skill proto
    /// must all exist; otherwise the slot is left untouched and not counted. Projectile effects for
    /// up to three active skills are loaded before the SkillInfo is filled in.
    /// </summary>
    void SetSummonsSkillToPlayer(int SummonsID, byte SummonSkillLevel, byte SummonRank, int SlotNo, ref int healSkillCount, ref int otherSkillCount)
    {
        ProtoData.SummonsProtoInfo SummonsProtoInfo = ProtoData.SummonsProto.GetSummonsInfo(SummonsID);
        if (SummonsProtoInfo == null)
        {
            return;
        }
        ProtoData.SkillUpProtoInfo SkillProtoInfo;
        SkillProtoInfo = ProtoData.SummonsSkillUpProto.GetInfo(SummonsID, SummonSkillLevel);
        if (SkillProtoInfo == null)
        {
            return;
        }
        ProtoData.SkillProtoInfo SKillProtoInfo;
        SKillProtoInfo = ProtoData.SummonsSkillProto.GetInfo(SkillProtoInfo.m_ActiveSkillID1);
        if (SKillProtoInfo == null)
        {
            return;
        }
        //preload
        PreLoadProjectile(SKillProtoInfo.m_ProjectileID);

        ProtoData.SkillProtoInfo SKillProtoInfo2;
        SKillProtoInfo2 = ProtoData.SummonsSkillProto.GetInfo(SkillProtoInfo.m_ActiveSkillID2);

        if (SKillProtoInfo2 != null)
            PreLoadProjectile(SKillProtoInfo2.m_ProjectileID);

        ProtoData.SkillProtoInfo SKillProtoInfo3;
        SKillProtoInfo3 = ProtoData.SummonsSkillProto.GetInfo(SkillProtoInfo.m_ActiveSkillID3);

        if (SKillProtoInfo3 != null)
            PreLoadProjectile(SKillProtoInfo3.m_ProjectileID);

        //Skill Infomation Set
        m_SkillMgr.m_Infos[SlotNo].coolTimeMax = (float)(SummonsProtoInfo.BaseSkillCool / 1000f);
        // The cooldown is stored in milliseconds and converted to seconds just above, so 15000
        // becomes 15. It is copied as the base value before any later changes.
        m_SkillMgr.m_Infos[SlotNo].baseCoolTImeMax = m_SkillMgr.m_Infos[SlotNo].coolTimeMax;
        m_SkillMgr.m_Infos[SlotNo].element = (eElement)SKillProtoInfo.m_Element;

        // In PvP the summon in slot 0 also sets the player's element.
        if (ZenriMexMgr.gameOpenType == eGameOpenType.PVP && SlotNo == 0)    //PVP에서 플레이어 엘리먼트 소환수 동일하게 표현
            m_Element = (eElement)SummonsProtoInfo.Element;

        m_SkillMgr.m_Infos[SlotNo].summonID = SummonsID;
        m_SkillMgr.m_Infos[SlotNo].summonSkillLevel = SummonSkillLevel;
        m_SkillMgr.m_Infos[SlotNo].skillType = (eSkillType)SKillProtoInfo.m_Type;
        m_SkillMgr.m_Infos[SlotNo].attackPossibleRange = SKillProtoInfo.m_Range;
        m_SkillMgr.m_Infos[SlotNo].hitType = SKillProtoInfo.m_HitType;
        m_SkillMgr.m_Infos[SlotNo].skillID = SkillProtoInfo.m_ActiveSkillID1;
        m_SkillMgr.m_Infos[SlotNo].rank = SummonRank;
        m_SkillMgr.m_Infos[SlotNo].m_BuffID[0] = SkillProtoInfo.m_BuffID1;
        m_SkillMgr.m_Infos[SlotNo].m_BuffID[1] = SkillProtoInfo.m_BuffID2;
        m_SkillMgr.m_Infos[SlotNo].m_BuffID[2] = SkillProtoInfo.m_BuffID3;

        // A BuffActive skill whose second active skill exists and is neither Heal nor Summon takes
        // that skill's type as subSkillType and that skill's range as its attack range.
        // PlayerUseSKill(byte) then targets with it.
        if (SKillProtoInfo.m_Type == (int)eSkillType.ST_BuffActive)
        {
            if(SkillProtoInfo.m_ActiveSkillID2 != 0)
            {
                if(SKillProtoInfo2 != null && SKillProtoInfo2.m_Type != (int)eSkillType.ST_Heal && SKillProtoInfo2.m_Type != (int)eSkillType.ST_Summon)
                {
                    m_SkillMgr.m_Infos[SlotNo].subSkillType = (eSkillType)SKillProtoInfo2.m_Type;
                    m_SkillMgr.m_Infos[SlotNo].attackPossibleRange = SKillProtoInfo2.m_Range;
                }
            }
        }

        //set summons model
        GameObject sumGO = null;

        if (BundleDownLoader.isUseBundle)
        {
            AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Actor_Summons.assetBundle");
            sumGO = bundle.Load(SummonsProtoInfo.File4, typeof(GameObject)) as GameObject;
        }
        else
        {
            strBuilder.Length = 0;
            strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/Summons/{0}.prefab", SummonsProtoInfo.File4);
            sumGO = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
        }

        // A model is created only for skill types other than Summon. It is placed 100 units up
        // under the character and stored in the slot. When it has no Summon component, it is
        // destroyed and the slot is left as it was.
        if (sumGO != null && SKillProtoInfo.m_Type != (int)eSkillType.ST_Summon)
        {
            GameObject newGo = Instantiate(sumGO, Vector3.zero + Vector3.up * 100, Quaternion.identity) as GameObject;

            BundleDownLoader._refresh_shader(newGo);

            if (newGo != null)
            {
                m_Summons[SlotNo] = newGo.GetComponent<Summon>();

                if (m_Summons[SlotNo] != null)
                {
                    m_Summons[SlotNo].m_Owner = this;
                    m_Summons[SlotNo].m_Trans.parent = myTransform;
                    m_Summons[SlotNo].m_Trans.localPosition = Vector3.zero + Vector3.up * 100;
                    m_Summons[SlotNo].m_Trans.localRotation = Quaternion.identity;
                }
                else
                {
                    Destroy(newGo);
                }
            }
            else
            {
                m_Summons[SlotNo] = null;
            }
        }
        else
        {
            m_Summons[SlotNo] = null;
        }

        // Every slot that got this far counts toward exactly one list: heal, or other.
        if (SKillProtoInfo.m_Type == (int)eSkillType.ST_Heal)
        {
            healSkillCount++;
        }
        else
        {
            otherSkillCount++;
        }
    }

    void PreLoadProjectile(int ProjectileID)
    {
        // Loads the projectile's head effect prefab from the FX bundle or the resource path. An
        // unknown projectile ID loads nothing.
        ProtoData.ProjectileProtoInfo ProjectileProtoInfo = ProtoData.ProjectileProto.GetInfo(ProjectileID);
        if (ProjectileProtoInfo != null)
        {
            GameObject EffectGameObj = null;
            if (BundleDownLoader.isUseBundle)
            {
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                EffectGameObj = bundle.Load(ProjectileProtoInfo.m_HeadEffectName, typeof(GameObject)) as GameObject;
            }
            else
            {
                strBuilder.Length = 0;
                strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/{0}.prefab", ProjectileProtoInfo.m_HeadEffectName);
                EffectGameObj = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
            }
        }
    }

    /// <summary>
    /// 인게임 중 액터의 스킬 아이콘을 누를시 일어나는 매커니즘 함수
    /// </summary>
    public void OnSkillClick(int idx)
    {
        // 아이스 메즈 활성화시 어떤 행동도 할수 없다. (이동 포함)
        MesmerizeBuff curMesBuff = CurMesBuff;
        // Only a mesmerize buff whose option is UnMovevle still allows skill use; any other active
        // mesmerize blocks it. Dead characters, scenarios and busy skill states are rejected
        // before call 119 is sent with the slot index.
        if (curMesBuff != null && curMesBuff.BufOptID != eBuffOptionID.UnMovevle)
            return;

        if (CurStateID == eActorStateID.Die)
        {
            return;
        }

        if (GlobalData.Instance.m_bScenario)
            return;

        if (CurStateID == eActorStateID.SkillOnTarget || CurStateID == eActorStateID.SkillReady ||
            CurStateID == eActorStateID.Skill || CurStateID == eActorStateID.CameraEvent || CurStateID == eActorStateID.OwnSkillOnTarget
            || CurStateID == eActorStateID.OwnSkill || CurStateID == eActorStateID.SummonGen || CurStateID == eActorStateID.PveBossRoomIdle)
            return;

        Send((ushort)119, Target.Others, (byte)idx, true);
    }

    public void OnPlayerSkillClick()
    {
        // 아이스 메즈 활성화시 어떤 행동도 할수 없다. (이동 포함)
        MesmerizeBuff curMesBuff = CurMesBuff;
        // The own skill's button sends call 126 with m_PlayerSkill.summonID, which SetOwnSkillInfo
        // filled with a skill ID. m_SkillMgr must already exist.
        if (curMesBuff != null && curMesBuff.BufOptID != eBuffOptionID.UnMovevle)
            return;

        if (CurStateID == eActorStateID.Die)
        {
            return;
        }

        Send((ushort)126, Target.Others, m_SkillMgr.m_PlayerSkill.summonID, true);
    }

    public void SetPlayerSkill()
    {
        // Outside PvP, only a non-bot with a known user gets its own skill, taken from the main
        // character's kind and level, and the UI skill button is bound to this character. In PvP,
        // the level comes from the local user for the Blue team and from the PvP target otherwise.
        if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
        {
            var controlUI = UIStateMachine.StaticUIMachine.GameUI;

            if (ZenriMexMgr.MyUser != null && !m_bBot)
            {
                SetOwnSkillInfo(ZenriMexMgr.MyUser.MainCharacter.KindID, (short)ZenriMexMgr.MyUser.Level);

                if (controlUI.PlayerSkill)
                    controlUI.PlayerSkill.m_Owner = this;
            }
        }
        else
        {
            if (m_TeamID == eTeamID.Blue)
            {
                SetOwnSkillInfo((ZenriMex.eCharacterKind)(byte)PcType, (short)ZenriMexMgr.MyUser.Level);
            }
            else
            {
                SetOwnSkillInfo((ZenriMex.eCharacterKind)(byte)PcType, (short)ZenriMexMgr.MyUser.pvpInfo.GetTargetLevel(GlobalData.Instance.m_PvpTargetOID));
            }
        }
    }

    private void SetOwnSkillInfo(ZenriMex.eCharacterKind KindID, Int16 levle)
    {
        List<ProtoData.PCASKillProtoInfo> asd = ProtoData.PCASkillProto.GetInfoList((byte)KindID);

        // Picks the highest entry whose open level is not above the given level, which relies on
        // the list being sorted by open level. Example: with open levels 1, 10 and 20, level 15
        // stops at 20 and takes the entry for 10, level 10 takes it by an exact match, and level
        // 30 falls through to the last entry.
        for (int i = 0; i < asd.Count; ++i)
        {
            if (asd[i].m_OepnLevel > levle)
            {
                m_SkillMgr.m_PlayerSkill.summonID = asd[i - 1].m_SkillID;
                m_SkillMgr.m_PlayerSkill.coolTimeMax = (float)(asd[i - 1].m_CoolTime / 1000f);
                return;
            }
            else if (asd[i].m_OepnLevel == levle)
            {
                m_SkillMgr.m_PlayerSkill.summonID = asd[i].m_SkillID;
                m_SkillMgr.m_PlayerSkill.coolTimeMax = (float)(asd[i].m_CoolTime / 1000f);
                return;
            }
        }

        if (asd.Count > 0)
        {
            m_SkillMgr.m_PlayerSkill.summonID = asd[asd.Count - 1].m_SkillID;
            m_SkillMgr.m_PlayerSkill.coolTimeMax = (float)(asd[asd.Count - 1].m_CoolTime / 1000f);
        }
    }
    #endregion

    public bool FinalTargetExisted { get { return m_bFinalTargetExisted; } }
    public Vector3 FinalTargetPos { get { return m_FinalTargetPos; } }

    public void SetFinalTargetExisted(bool bExisted)
    {
        m_bFinalTargetExisted = bExisted;
    }

    public void SetFinalTargetPosition(Vector3 pos)
    {
        m_FinalTargetPos = pos;
    }

    public void SetPosition(Vector3 pos)
    {
        rvoController.Teleport(pos);
    }

    public void SetRotation(Quaternion rot)
    {
        myTransform.rotation = rot;
    }

    //목표 지점에서 stopDistance 만큼 떨어진 곳까지 걸어간다. 이미 그 안이면 움직이지 않는다.
    public void MoveTo(Vector3 pos, float stopDistance)
    {
        Vector3 dir = pos - myTransform.position;
        if (dir.magnitude <= stopDistance)
            return;

        // The goal is pulled back along the straight line by stopDistance. For example, a point 10
        // units away with stopDistance 2 becomes a goal 8 units along that line.
        m_MoveTargetPos = pos - dir.normalized * stopDistance;
        ChangeState(eActorStateID.Move);
        // Move 상태는 DPad 모드에서 길을 잡지 않으므로 여기서 잡는다 (이미 잡았으면 무시된다).
        rvoController.SetTargetPos(m_MoveTargetPos);
    }

    /// <summary>
    /// Any state other than Move counts as reached, including a state that interrupted the move.
    /// </summary>
    public bool IsTargetReached()
    {
        return CurStateID != eActorStateID.Move;
    }

    public void OnMapGenComplete(bool bComplete)
    {
    }

    private IEnumerator MovetoGate()
    {
        while (true)
        {
            // Every second the goal is refreshed: the current gate in PVE games, or the gate of
            // the character's floor otherwise. Call 104 reaches replicas only when
            // SetTargetPosNoneCheck returns true.
            if (ZenriMexMgr.gameOpenType == eGameOpenType.PVE)
            {
                m_MoveTargetPos = DungeonMgr.curGatePos;
            }
            else
            {
                m_MoveTargetPos = DungeonMgr.GetGatePos(m_FloorPos);
            }

            if (rvoController.SetTargetPosNoneCheck(m_MoveTargetPos))
            {
                ADO.Send((ushort)104, Target.Others, myTransform.position, m_MoveTargetPos);
            }

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Toggles every renderer under the character, including inactive children's renderers already
    /// present, without changing shadow or fade state.
    /// </summary>
    public void setVisible(bool visible)
    {
        Renderer[] comps = this.gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < comps.Length; i++)
        {
            comps[i].enabled = visible;
        }
    }

    #region 네비쪽 PlayMaker 같은게 있으면 생기는
    public IEnumerator CheckOutArea()
    {
        // Runs only when DungeonMgr uses PlayMaker. Every five seconds it compares the graph area
        // of the floor's start point with the area of the character's nearest node.
        if (!DungeonMgr.isUsePlayMaker)
            yield break;

        while (true)
        {
            yield return new WaitForSeconds(5.0f);

            Vector3 startPos = DungeonMgr.GetCurFloorStarPos(m_FloorPos);

            Pathfinding.NNInfo startPosNNInfo = AstarPath.active.GetNearest(startPos, Pathfinding.NNConstraint.Default);
            Pathfinding.NNInfo npcPosNNInfo = AstarPath.active.GetNearest(myTransform.position, Pathfinding.NNConstraint.Default);

            // When the areas differ, the character is teleported to the nearest point constrained
            // to the start point's area. This happens only when both nodes exist.
            if (startPosNNInfo.node != null && npcPosNNInfo.node != null
                && startPosNNInfo.node.Area != npcPosNNInfo.node.Area)
            {
                Pathfinding.NNConstraint nnCons = Pathfinding.NNConstraint.Default;
                nnCons.constrainArea = true;
                nnCons.area = (int)startPosNNInfo.node.Area;

                Pathfinding.NNInfo findedNNInfo = AstarPath.active.GetNearest(myTransform.position, nnCons);

                rvoController.Teleport(findedNNInfo.clampedPosition);
            }
        }
    }
    #endregion

    /// <summary>
    /// Tag 138: replicas take the sender's target. The owning copy ignores the call.
    /// </summary>
    [ZenriMex.SRFC((ushort)138)]
    public void SetTarget(uint uid)
    {
        if(!isMine)
        {
            var target = Actor.FIndActor(uid);
            m_ActionTarget = target;
        }
    }

    /// <summary>
    /// Tag 130: every copy records the provocation target. The owning copy also makes it the action
    /// target and goes Idle, but only when the target exists and is not dead, confused, stunned or
    /// unmovable.
    /// </summary>
    [ZenriMex.SRFC((ushort)130)]
    public void ChangeTarget(uint uid)
    {
        var target = Actor.FIndActor(uid);
        m_ProvocationTarget = target;

        if (isMine && target != null && target.CurStateID != eActorStateID.Die && target.CurStateID != eActorStateID.Confusion && target.CurStateID != eActorStateID.Stun && target.CurStateID != eActorStateID.Unmovable)
        {
            m_ActionTarget = target;
            ChangeState(eActorStateID.Idle);
        }
    }
}

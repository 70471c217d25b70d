/*
 * Base MonoBehaviour for every combat actor: it keeps static registries of live actors (by uid, as
 * a list, and player characters separately), holds combat stats and team, and runs the buff system
 * that modifies damage. Subclasses supply the state machine through ChangeState and
 * OnTargetReached, while this class registers states, finds targets by distance, team and
 * navigation area, and computes normal and skill damage. Actors join the list in Awake, are keyed
 * by uid in Start or InitActor, and leave every registry in OnDestroy. Skill hits and buffs are
 * sent through the Send/SRFC-tagged methods, or applied directly in town mode.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Pathfinding;
using ProtoData;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The RVO controller is required because Awake fetches it without a null check, and distance,
/// radius and speed code all go through it.
/// </summary>
[RequireComponent(typeof(ArdorRVOController))]
public abstract class Actor : ADBehaviour
{
    /// <summary>
    /// Sight and attack ranges in world units; callers compare them against the edge-to-edge values
    /// from Distance.
    /// </summary>
    public float sightDistance = 6f;
    public float attackDistance = 2f;
    [HideInInspector]
    public float skillDistance;
    [HideInInspector]
    public Vector3 skillDir;
    [HideInInspector]
    public bool bSkillNeedTarget = true;
    [HideInInspector]
    public float m_KnockBackSpeed;
    [HideInInspector]
    public float m_AddMoveSpeed;
    [HideInInspector]
    public Vector3 m_MoveTargetPos;
    [HideInInspector]
    public Vector3 m_TargetSkillPos;
    [HideInInspector]
    public Actor m_ActionTarget;
    [HideInInspector]
    public Actor m_ProvocationTarget;
    [HideInInspector]
    public Actor m_ForcedTarget;
    [HideInInspector]
    public string m_TriggerName;
    [HideInInspector]
    public bool m_bHide;
    [HideInInspector]
    public byte m_FloorPos = 1;
    [HideInInspector]
    public bool m_bEnbalMez = true;
    [HideInInspector]
    public bool m_bAttract = false;
    [HideInInspector]
    public CameraControl m_MainCamera = null;
    /// <summary>
    /// When not None, FindActorByDistance only considers actors of this type; Awake resets it to
    /// None.
    /// </summary>
    [HideInInspector]
    public ZenriMex.eActorType m_OnlyTargetType;

    /// <summary>
    /// Maximum HP; PlusHP changes it, and Start and InitActor refill m_NowHP from it.
    /// </summary>
    public int m_HP = 500000;
    public int m_NowHP = 500000;

    protected int m_Level = 1;

    protected string m_PlayAnimName = string.Empty;

    protected int m_ATK;
    protected int m_DEF;
    protected short m_LUC;
    protected short m_Cri;
    /// <summary>
    /// Start sets both attack speed values to 10000; PlusAttackSpeed then shifts only the current
    /// one.
    /// </summary>
    protected float m_BaseAttackSpeed;
    protected float m_NowAttackSpeed;
    public float m_AtkSpeed;

    /// <summary>
    /// Element set by a buff, which overrides m_Element while it is not None; m_ElementChanger
    /// records which buff set it so only that buff can clear it.
    /// </summary>
    protected ZenriMex.eElement m_ChangedElement;
    protected ZenriMex.eElement m_Element;
    private Buff m_ElementChanger;

    protected ActorState m_State;

    protected HeadHud headHud;
    protected ushort m_GroupID;

    public ZenriMex.eActorType m_ActorType;
    /// <summary>
    /// Debuff resistance per debuff type, in units of 1/10000, sized so every valid eDebuffType
    /// index (including All) fits.
    /// </summary>
    protected int[] m_Resistance = new int[(int)ZenriMex.eDebuffType.End];

    /// <summary>
    /// Static registry of actors keyed by uid, used by FIndActor to turn network ids into actors;
    /// it is filled in Start, InitActor and RegActor.
    /// </summary>
    private static Dictionary<uint, Actor> m_ActorMap = new Dictionary<uint, Actor>();
    protected static LinkedList<Actor> m_ActorList = new LinkedList<Actor>();
    private static LinkedList<Actor> m_PCList = new LinkedList<Actor>();

    /// <summary>
    /// Snapshot of the largest damage dealt so far, with the skill, target and the active buff ids
    /// of both sides, kept for the damage log.
    /// </summary>
    protected class DmgLogInfo
    {
        public int m_MaxDmg = 0;
        public bool m_isCri = false;
        public bool m_isIgnoreDEF = false;
        public int m_TargetMobID = 0;
        public int m_SkillID = 0;
        public ZenriMex.ZenriMexObjectType m_TargetNetObjType = ZenriMex.ZenriMexObjectType.Monster_Normal1;
        public List<int> m_PlayerBuffIDs = new List<int>();
        public List<int> m_TargetBuffIDs = new List<int>();
    }
    /// <summary>
    /// Player id to name and level, shared by all actors and filled from outside through
    /// AddPlayerName.
    /// </summary>
    protected static Dictionary<byte, BasePlayerInfo> m_PlayerNameMap = new Dictionary<byte, BasePlayerInfo>();
    /// <summary>
    /// The locally controlled character, set in Start for the player's own PC when it is neither
    /// auto-only nor a bot.
    /// </summary>
    private static CharacterControl m_ControlActor = null;
    protected static StringBuilder m_StrBuilder = new StringBuilder();

    protected static List<int> m_DeathMonsterIDs = new List<int>();

    /// <summary>
    /// Starts at -30 so the first hit already passes the "more than 20 seconds since last log" test
    /// in SkillAttack.
    /// </summary>
    protected float m_DamageLogTime = -30.0f;

    protected ZenriMex.ActorStat m_BaseActorStat = new ZenriMex.ActorStat();
    protected DmgLogInfo m_MaxDmgLogInfo = new DmgLogInfo();
    protected DmgLogInfo m_MaxSkillDmgLogInfo = new DmgLogInfo();

    protected ZenriMex.ZenriMexObjectType m_NetObjType = ZenriMex.ZenriMexObjectType.Monster_Normal1;

    /// <summary>
    /// States this actor can enter, keyed by id; AddState replaces an existing entry and GetState
    /// returns null for an unknown id.
    /// </summary>
    private Dictionary<eActorStateID, ActorState> m_StateMap = new Dictionary<eActorStateID, ActorState>();

    /// <summary>
    /// Every buff on the actor; the typed lists below hold the same buff objects sorted by the
    /// hooks they implement, and RemoveBuff keeps them in step.
    /// </summary>
    private LinkedList<Buff> m_BuffList = new LinkedList<Buff>();
    private LinkedList<ActionBuff> m_ActionBuffList = new LinkedList<ActionBuff>();
    private LinkedList<AttackActionBuff> m_AttackActionBuffList = new LinkedList<AttackActionBuff>();
    /// <summary>
    /// Buffs asking for removal while m_ActionBuffList is being walked; Damaged drains the queue
    /// after the walk.
    /// </summary>
    private Queue<Buff> m_ReserveRemoveBuffList = new Queue<Buff>();

    private LinkedList<BuffForBuff> m_BuffForBuffList = new LinkedList<BuffForBuff>();
    private LinkedList<CalcDamageBuff> m_CalcDamageBuffList = new LinkedList<CalcDamageBuff>();
    private LinkedList<CalcSkillDamageBuff> m_CalcSkillDamageBuffBuffList = new LinkedList<CalcSkillDamageBuff>();
    private LinkedList<RewardBuff> m_RewardBuffList = new LinkedList<RewardBuff>();

    private LinkedList<Buff> m_ElementDmgPlusBuffList = new LinkedList<Buff>();
    public LinkedList<Buff> AllBuffList
    {
        get { return m_BuffList; }
    }
    public LinkedList<Buff> ElementDmgPlusBuffList
    {
        get { return m_ElementDmgPlusBuffList; }
    }
    private LinkedList<IgnoreDEFBuff> m_IgnoreDEFBuffList = new LinkedList<IgnoreDEFBuff>();

    private LinkedList<ResistancePerBuff> m_ResistanceBuffList = new LinkedList<ResistancePerBuff>();

    private LinkedList<Buff> m_DebuffPlusBuffList = new LinkedList<Buff>();
    public LinkedList<ResistancePerBuff> ResistanceBuffList
    {
        get { return m_ResistanceBuffList; }
    }
    public LinkedList<Buff> DebuffPlusBuffList
    {
        get { return m_DebuffPlusBuffList; }
    }

    protected Transform m_HeadPos;
    public Transform HeadTrans
    {
        get { return m_HeadPos; }
    }
    public Transform CenterTrans
    {
        // Only valid after Start has created the center point, and only when the actor has a
        // HeadHud.
        get { return headHud.CenterHudPos; }    // 머리 Hud 위치를 Center로 사용한다
    }
    protected GameObject m_Shadow;
    protected Transform m_MyTransform;
    public Transform myTransform
    {
        get { return m_MyTransform; }
    }

    public abstract void OnTargetReached();
    public abstract void ChangeState(eActorStateID fState);

    public ZenriMex.ZenriMexObjectType netObjType { get { return m_NetObjType; } }

    public ZenriMex.eElement Element
    {
        // A buff-changed element wins over the base element whenever it is not None.
        get { return m_ChangedElement != ZenriMex.eElement.None ? m_ChangedElement : m_Element; }
    }

    protected ArdorRVOController m_rvoController;
    public ArdorRVOController rvoController { get { return m_rvoController; } }

    public eActorStateID CurStateID
    {
        get { return m_State != null ? m_State.GetStateID() : eActorStateID.None; }
    }
    public ActorState CurState
    {
        get { return m_State; }
    }
    public float HpPer
    {
        // Current HP as a percentage of max, e.g. 250 of 1000 gives 25.
        get { return ((float)m_NowHP / (float)m_HP) * 100.0f; }
    }
    public int NowHP
    {
        get { return m_NowHP; }
    }

    public int Level
    {
        get { return m_Level; }
    }

    public Vector3 CenterPosition
    {
        // Falls back to the transform position when no RVO controller is present.
        get { return rvoController != null ? rvoController.CenterPosition : myTransform.position; }
    }
    /// <summary>
    /// Monster 배회 영역 ID
    /// </summary>
    public ushort GroupID
    {
        get { return m_GroupID; }
        set { m_GroupID = value; }
    }
    public virtual eActorPcType PcType
    {
        get { return eActorPcType.End; }
    }
    public string PlayAnimationName
    {
        get { return m_PlayAnimName; }
    }
    /// <summary>
    /// Returns a struct enumerator over the live list; adding or removing actors while it is in use
    /// makes the next MoveNext throw, so callers must not register or unregister actors inside such
    /// a loop.
    /// </summary>
    public static LinkedList<Actor>.Enumerator ActorListIter
    {
        get
        {
            return m_ActorList.GetEnumerator();
        }
    }
    public static LinkedList<Actor>.Enumerator PCListIter
    {
        get
        {
            return m_PCList.GetEnumerator();
        }
    }
    public static int PcActorCount
    {
        get
        {
            return m_PCList.Count;
        }
    }
    public static int ActorCount
    {
        get
        {
            return m_ActorList.Count;
        }
    }
    public static CharacterControl ControlActor
    {
        get
        {
            return m_ControlActor;
        }
    }
    public HeadHud HeadHud
    {
        get
        {
            return headHud;
        }
    }
    public static List<int> deathMonsgerIDs
    {
        get
        {
            return m_DeathMonsterIDs;
        }
    }
    public int DEF
    {
        // Negative defence reads as 1, while 0 stays 0; e.g. m_DEF -5 gives 1.
        get { return m_DEF >= 0 ? m_DEF : 1; }
    }
    public int ATK
    {
        get { return m_ATK >= 0 ? m_ATK : 1; }
    }
    public short Cri
    {
        // Zero or negative critical stat reads as 0.
        get { return m_Cri <= 0 ? (short)0 : m_Cri; }
    }

    public int HP
    {
        get { return m_HP >= 0 ? m_HP : 1; }
    }

    public short LUC
    {
        get { return m_LUC >= 0 ? m_LUC : (short)1; }
    }

    public float ATTACKSPEED
    {
        get { return m_NowAttackSpeed; }
    }

    protected Actor()
    {
    }


    public ZenriMex.ActorStat BaseAStat { get { return m_BaseActorStat; } }
    public ZenriMex.eActorType actorType
    {
        get { return m_ActorType; }
    }

    protected ZenriMex.eTeamID m_TeamID;
    public ZenriMex.eTeamID teamID
    {
        get { return m_TeamID; }
        set { m_TeamID = value; }
    }

    public MesmerizeBuff CurMesBuff
    {
        get { return m_CurMesmerizeBuff; }
    }

    public virtual string actorName
    {
        get { return "Actor"; }
    }

    /// <summary>
    /// Counts actors in the list whose HP percentage is above zero, regardless of their state.
    /// </summary>
    public static int GetLiveActorCount()
    {
        int iRetCnt = 0;
        var iter = m_ActorList.GetEnumerator();
        while (iter.MoveNext())
        {
            Actor target = iter.Current;

            if (target.HpPer <= 0.0f)
                continue;

            ++iRetCnt;
        }
        return iRetCnt;
    }

    /// <summary>
    /// Runs before Start: caches the transform and RVO controller, routes the controller's
    /// target-reached callback to OnTargetReached, and puts the actor in the shared list.
    /// </summary>
    protected virtual void Awake()
    {
        m_MyTransform = transform;
        m_rvoController = GetComponent<ArdorRVOController>();
        m_rvoController.fnTargetReached = OnTargetReached;

        // Registers the Destroyed state so the ChangeState call in OnDestroy has a state to switch
        // to.
        AddState(eActorStateID.Destroyed, new DestroyedState());

        headHud = GetComponent<HeadHud>();

        m_ActorList.AddLast(this);
        m_OnlyTargetType = ZenriMex.eActorType.None;
    }

    /// <summary>
    /// Refills HP, builds a center point for the head HUD, keys the actor by uid and adds player
    /// characters to the PC list.
    /// </summary>
    protected virtual void Start()
    {
        m_NowHP = m_HP;

        if (headHud != null)
        {
            // The new child is placed at CenterPosition before being parented, so it keeps that
            // world position and then follows the actor.
            GameObject newHeadUpPos = new GameObject("CenterHeadUpPos");
            newHeadUpPos.transform.position = CenterPosition;
            newHeadUpPos.transform.parent = gameObject.transform;
            headHud.CenterHudPos = newHeadUpPos.transform;
        }

        // Removing first lets a re-used uid replace the old entry instead of making Dictionary.Add
        // throw.
        m_ActorMap.Remove(uid);
        m_ActorMap.Add(uid, this);
        if (actorType == ZenriMex.eActorType.PC)
        {
            m_PCList.AddLast(this);
            // In scenario play PCs are hidden as soon as they start.
            if (GlobalData.Instance.m_bScenario)
                gameObject.SetActive(false);

            // This cast assumes every PC actor is a CharacterControl.
            if (isMine && !((CharacterControl)this).m_bActionOnlyAuto
                && !((CharacterControl)this).m_bBot)
            {
                m_ControlActor = this as CharacterControl;
            }
        }

        m_NowAttackSpeed = m_BaseAttackSpeed = 10000.0f;

        if (TargetPriority.instance != null)
        {
            TargetPriority.instance.AddActor(this);
        }
    }

    /// <summary>
    /// Waits one frame, then preloads the objects of every CreateObject action in every state of
    /// every PlayMaker FSM on this object.
    /// </summary>
    private IEnumerator DoFileLoad()
    {
        yield return null;

        PlayMakerFSM[] fsms = GetComponents<PlayMakerFSM>();
        foreach (PlayMakerFSM fsm in fsms)
        {
            foreach (FsmState fstate in fsm.FsmStates)
            {
                foreach (FsmStateAction action in fstate.Actions)
                {
                    CreateObject cObjAction = action as CreateObject;
                    if (cObjAction != null)
                        cObjAction.PreLoad();
                }
            }
        }
    }

    /// <summary>
    /// Takes the actor out of all registries, removes its buffs and HUD, and enters the Destroyed
    /// state.
    /// </summary>
    protected virtual void OnDestroy()
    {
        m_ActorMap.Remove(uid);

        m_ActorList.Remove(this);

        RemoveAllBuff();

        if (actorType == ZenriMex.eActorType.PC)
            m_PCList.Remove(this);

        if (headHud)
            headHud.DeleteHud();

        ChangeState(eActorStateID.Destroyed);

        if (TargetPriority.instance != null)
        {
            TargetPriority.instance.DelActor(this);
        }

        // The state map is cleared only after the Destroyed transition, so that state is still
        // registered when it is requested.
        m_StateMap.Clear();
    }

    public virtual void PlayAnimationByName(string AnimName, bool bBlendAnim = false)
    {
        m_PlayAnimName = AnimName;
    }
    
    /// <summary>
    /// Line-of-sight test: casts a ray from this center to the target's center, of exactly their
    /// distance, against layer 9 only; any hit there blocks sight.
    /// </summary>
    public virtual bool IsInshight(Actor Target)
    {
        int layerMask = 1 << 9;
        if (Physics.Raycast(CenterPosition, Target.CenterPosition - CenterPosition, Vector3.Distance(CenterPosition, Target.CenterPosition), layerMask))
            return false;

        return true;
    }

    /// <summary>
    /// HpBar 처리용
    /// </summary>
    void OnBecameVisible()
    {
        if (headHud != null)
        {
            //HP Bar 초기화
            headHud.SetHpValue(m_NowHP, m_HP);
        }
    }
    
    /// <summary>
    /// Edge-to-edge distance: centers 5 apart with radii 0.5 and 1 give 3.5, and overlapping bodies
    /// give 0; a null actor also gives 0.
    /// </summary>
    public static float Distance(Actor a, Actor b)
    {
        if (a == null || b == null)
            return 0.0f;

        float fDistance = Vector3.Distance(a.myTransform.position, b.myTransform.position);
        fDistance -= a.rvoController.Radius;
        fDistance -= b.rvoController.Radius;

        if (fDistance < 0f)
            fDistance = 0f;

        return fDistance;
    }

    /// <summary>
    /// Uses CenterPosition rather than the transform, and subtracts only this actor's radius.
    /// </summary>
    public static float Distance(Actor a, Vector3 Pos)
    {
        if (a == null)
            return 0.0f;

        float fDistance = Vector3.Distance(a.CenterPosition, Pos);
        fDistance -= a.rvoController.Radius;
        if (fDistance < 0f)
            fDistance = 0f;

        return fDistance;
    }

    /// <summary>
    /// Inverse of Distance: adds both radii back, so a gap of 2 with radii 0.5 and 1 is a center
    /// distance of 3.5.
    /// </summary>
    public static float ConvertActorDistance(float Distance, Actor a, Actor b)
    {
        float fRealDist = Distance + a.rvoController.Radius;
        fRealDist += b.rvoController.Radius;
        return fRealDist;
    }

    /// <summary>
    /// Returns null for an unknown uid.
    /// </summary>
    public static Actor FIndActor(uint Uid)
    {
        Actor outActor;
        if (m_ActorMap.TryGetValue(Uid, out outActor))
        {
            return outActor;
        }
        return null;
    }

    /// <summary>
    /// Clears m_ActionTarget on every actor aimed at this uid; provocation and forced targets are
    /// not touched.
    /// </summary>
    public static void ResetThisTarget(uint uid)
    {
        var iter = m_ActorList.GetEnumerator();
        while (iter.MoveNext())
        {
            Actor target = iter.Current;
            if (target.m_ActionTarget != null &&
                target.m_ActionTarget.uid == uid)
            {
                target.m_ActionTarget = null;
            }
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so walking m_ActorList here is not disturbed;
    /// each OnDestroy later runs against the already cleared registries.
    /// </summary>
    public static void ClearActor()
    {
        var iter = ActorListIter;
        while (iter.MoveNext())
        {
            Actor target = iter.Current;
            Destroy(target.gameObject);
        }
        m_ActorList.Clear();
        m_PCList.Clear();

        m_ActorMap.Clear();

        m_DeathMonsterIDs.Clear();
    }

    /// <summary>
    /// Replaces any earlier entry for the same player id.
    /// </summary>
    public static void AddPlayerName(byte PlayerID, string Name, short Level)
    {
        m_PlayerNameMap.Remove(PlayerID);
        BasePlayerInfo info = new BasePlayerInfo();
        info.m_NickNmae = Name;
        info.m_Level = Level;
        m_PlayerNameMap.Add(PlayerID, info);
    }

    public static void RemovePlayerName(byte PlayerID)
    {
        m_PlayerNameMap.Remove(PlayerID);
    }

    public static string GetPlayerName(byte PlayerID)
    {
        BasePlayerInfo Name;
        if (m_PlayerNameMap.TryGetValue(PlayerID, out Name))
        {
            return Name.m_NickNmae;
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns -1 when the player id is unknown.
    /// </summary>
    public static int GetPlayerLv(byte PlayerID)
    {
        BasePlayerInfo Name;
        if (m_PlayerNameMap.TryGetValue(PlayerID, out Name))
        {
            return Name.m_Level;
        }
        return -1;
    }

    public static void ClearPlayerName()
    {
        m_PlayerNameMap.Clear();
    }

    /// <summary>
    /// Picks the nearest (bNear) or farthest actor on the same floor that matches the team filter,
    /// is alive, is not this actor, and stands in the same navigation graph area as this actor.
    /// </summary>
    public Actor FindActorByDistance(eTargetType TargetType, bool bNear)
    {
        // Near search starts from the largest distance and keeps anything closer; far search
        // starts from 0 and keeps anything at least as far.
        float fNowDistance = float.MaxValue;
        if (!bNear) fNowDistance = 0.0f;    // 멀리

        // TargetType None bypasses the team test below, so friends and enemies both qualify.
        bool bTargetIsEnemy = true;
        if (TargetType == eTargetType.Friend)
        {
            bTargetIsEnemy = false;
        }
        Actor Result = null;
        var iter = ActorListIter;

        // Nearest graph node to this actor, looked up once; a candidate is rejected if its own
        // node is missing or lies in a different area, which keeps targets reachable by pathing.
        NNInfo info = AstarPath.active.GetNearest(m_MyTransform.position, NNConstraint.Default);

        while (iter.MoveNext())
        {
            Actor target = iter.Current;
            if (m_OnlyTargetType != ZenriMex.eActorType.None && m_OnlyTargetType != target.actorType)
                continue;

            if (IsEnemy(target) == bTargetIsEnemy || TargetType == eTargetType.None)
            {
                if (m_FloorPos != target.m_FloorPos)
                    continue;

                if (target != null
                    && target != this
                    && target.CurStateID != eActorStateID.Die)
                {
                    float dist = Vector3.Distance(myTransform.position, target.myTransform.position);
                    // Parsed as (fNowDistance > dist) == bNear: near mode accepts strictly closer
                    // actors, far mode accepts actors at an equal or greater distance.
                    if (fNowDistance > dist == bNear)
                    {
                        NNInfo g_info = AstarPath.active.GetNearest(target.myTransform.position, NNConstraint.Default);
                        if (info.node == null || g_info.node == null)
                        { continue; }
                        if (info.node.Area != g_info.node.Area)
                        { continue; }

                        fNowDistance = dist;
                        Result = target;
                    }
                }
            }
        }

        return Result;
    }

    /// <summary>
    /// Same search as the overload above, with an extra filter: the target's actor type, taken as
    /// an int, must share at least one bit with ActorTypeBit.
    /// </summary>
    public Actor FindActorByDistance(eTargetType TargetType, bool bNear, int ActorTypeBit)
    {
        float fNowDistance = float.MaxValue;
        if (!bNear) fNowDistance = 0.0f;    // 멀리

        bool bTargetIsEnemy = true;
        if (TargetType == eTargetType.Friend)
        {
            bTargetIsEnemy = false;
        }
        Actor Result = null;
        var iter = ActorListIter;

        NNInfo info = AstarPath.active.GetNearest(m_MyTransform.position, NNConstraint.Default);

        while (iter.MoveNext())
        {
            Actor target = iter.Current;
            if (m_OnlyTargetType != ZenriMex.eActorType.None && m_OnlyTargetType != target.actorType)
                continue;

            if (IsEnemy(target) == bTargetIsEnemy || TargetType == eTargetType.None)
            {
                if (m_FloorPos != target.m_FloorPos)
                    continue;

                if (target != null
                    && target != this
                    && target.CurStateID != eActorStateID.Die
                    && (((int)target.actorType & ActorTypeBit) > 0))
                {
                    float dist = Vector3.Distance(myTransform.position, target.myTransform.position);
                    if (fNowDistance > dist == bNear)
                    {
                        NNInfo g_info = AstarPath.active.GetNearest(target.myTransform.position, NNConstraint.Default);
                        if (info.node == null || g_info.node == null)
                        { continue; }
                        if (info.node.Area != g_info.node.Area)
                        { continue; }

                        fNowDistance = dist;
                        Result = target;
                    }
                }
            }
        }

        return Result;
    }

    /// <summary>
    /// Team rules: dead or null targets and any actor without a team are never enemies; AttackNpc
    /// spares Red and Blue; AttackRedPc spares White and Blue; AttackBluePc spares White and Red;
    /// all other teams treat only a different team as an enemy.
    /// </summary>
    public bool IsEnemy(Actor Target)
    {
        if (Target == null ||
            Target.CurStateID == eActorStateID.Die)
            return false;                                   // 대상이 Null이거나 대상의 상태가 죽음.

        if (m_TeamID == ZenriMex.eTeamID.None || Target.teamID == ZenriMex.eTeamID.None)
            return false;

        // The checks here read the target's field directly, while the None test above uses the
        // teamID property; both return the same value.
        if (m_TeamID == ZenriMex.eTeamID.AttackNpc)
        {
            if (Target.m_TeamID == ZenriMex.eTeamID.Red || Target.m_TeamID == ZenriMex.eTeamID.Blue)
                return false;
        }
        else if (m_TeamID == ZenriMex.eTeamID.AttackRedPc || m_TeamID == ZenriMex.eTeamID.AttackBluePc)
        {
            // 몬스터 판별.
            if (Target.m_TeamID == ZenriMex.eTeamID.White)
                return false;
            if (m_TeamID == ZenriMex.eTeamID.AttackRedPc && Target.m_TeamID == ZenriMex.eTeamID.Blue)
                return false;
            if (m_TeamID == ZenriMex.eTeamID.AttackBluePc && Target.m_TeamID == ZenriMex.eTeamID.Red)
                return false;
        }
        else
        {
            if (m_TeamID == Target.m_TeamID)
                return false;   //자신과 대상의 팀이 같다.
        }
        return true;    // 적임.
    }

    /// <summary>
    /// Coroutine that waits one second and then destroys the HUD object; it ends at once when there
    /// is no HeadHud.
    /// </summary>
    public IEnumerator HudDelete()
    {
        if (headHud == null)
            yield break;

        yield return new WaitForSeconds(1);
        Destroy(headHud.Hud);
    }

    /// <summary>
    /// True only when the point falls strictly inside the main camera's viewport on both axes.
    /// </summary>
    protected bool HpBarIsVisible(Vector3 fPos)
    {
        Vector3 viewportPoint = Camera.main.WorldToViewportPoint(fPos);
        return viewportPoint.x > 0 && viewportPoint.x < 1.0
            && viewportPoint.y > 0 && viewportPoint.y < 1.0;
    }

    /// <summary>
    /// Replaces any state already stored under the id and makes this actor the owner of the new
    /// state.
    /// </summary>
    public void AddState(eActorStateID id, ActorState state)
    {
        m_StateMap.Remove(id);
        m_StateMap.Add(id, state);
        state.SetMomActor(this);
    }
    public void RemoveState(eActorStateID id)
    {
        m_StateMap.Remove(id);
    }
    protected ActorState GetState(eActorStateID id)
    {
        ActorState Result = null;
        if (m_StateMap.TryGetValue(id, out Result))
        {
            return Result;
        }
        return null;
    }

    public virtual void SetMaxHP()
    {
        m_NowHP = m_HP;
    }

    /// <summary>
    /// Sets up an actor from server data: re-registers it, copies stats, decides its team, and
    /// derives the actor type from the network object type.
    /// </summary>
    public virtual void InitActor(ZenriMex.ActorStat Stat,
                                    ushort GroupID,
                                    byte GenFloor,
                                    int TableID,
                                    ZenriMex.ZenriMexObjectType NetObjType,
                                    ZenriMex.eTeamID teamID,
                                    uint CreatorUID,
                                    int SkillID = 0,
                                    int SlotNo = 0)
    {
        m_ActorMap.Remove(uid);
        m_ActorMap.Add(uid, this);

        // Removing and re-adding moves the actor to the end of the list, so it is never listed
        // twice.
        m_ActorList.Remove(this);
        m_ActorList.AddLast(this);

        m_HP = Stat.m_HP;
        m_NowHP = m_HP;
        m_ATK = Stat.m_ATK;
        m_DEF = Stat.m_DEF;
        m_Cri = Stat.m_Cri;
        m_LUC = Stat.m_Luc;

        m_TeamID = teamID;
        m_NetObjType = NetObjType;
        // If the creator is known it overrides the given team: actors made by a SkillObject join
        // White, others inherit the creator's team.
        Actor CreatorActor = FIndActor(CreatorUID);
        if (CreatorActor != null)
        {
            if (CreatorActor is SkillObject)
                m_TeamID = ZenriMex.eTeamID.White;
            else
                m_TeamID = CreatorActor.teamID;
        }

        m_FloorPos = GenFloor;
        m_GroupID = GroupID;
        // Keeps the given stat object itself as the base stat.
        m_BaseActorStat = Stat;

        switch (NetObjType)
        {
            case ZenriMex.ZenriMexObjectType.Player:
                m_ActorType = ZenriMex.eActorType.PC;
                break;
            case ZenriMex.ZenriMexObjectType.Monster_Keep:
                m_ActorType = ZenriMex.eActorType.Keep;
                break;
            case ZenriMex.ZenriMexObjectType.Monster_Boss:
                m_ActorType = ZenriMex.eActorType.Boss;
                break;
            case ZenriMex.ZenriMexObjectType.Box:
                m_ActorType = ZenriMex.eActorType.TreasureBox;
                break;

            case ZenriMex.ZenriMexObjectType.MapObject:
                m_ActorType = ZenriMex.eActorType.SkillObject;
                break;
            // This case leaves m_ActorType as it was; it links the summon to its creator's
            // CharacterControl and takes the creator's HP and 80% of its attack, e.g. ATK 1234
            // gives 987.
            case ZenriMex.ZenriMexObjectType.SummonSkill_Monster:
                CharacterControl ems = CreatorActor != null ? CreatorActor.GetComponent<CharacterControl>() : null;
                if (ems)
                {
                    ems.m_LiveSummon = base.gameObject.GetComponent<LiveSummon>();
                    ems.m_LiveSummon.SetOwner(ems);
                    m_HP = ems.m_HP;
                    m_NowHP = m_HP;
                    m_ATK = (short)(ems.ATK * 0.8);
                    // Only the host moves the summon into its spawn state.
                    if (ZenriMex.ZenriMexMgr.IsHost)
                        ChangeState(eActorStateID.SummonGen);
                }
                break;

            case ZenriMex.ZenriMexObjectType.Turret:
                m_ActorType = ZenriMex.eActorType.Turret;
                break;

            case ZenriMex.ZenriMexObjectType.AIPlayer:
                m_ActorType = ZenriMex.eActorType.PC;
                break;
            default:
                m_ActorType = ZenriMex.eActorType.Monster;
                break;
        }
    }

    /// <summary>
    /// Converts the target into local space and measures its angle from the forward axis, positive
    /// to the right; Angle is the full cone, so 90 accepts -45 to 45 degrees, and a target at local
    /// (1,0,1) sits exactly at 45 and passes.
    /// </summary>
    public bool IsInAngle(Actor Target, float Angle)
    {
        Vector3 vToTarget = myTransform.InverseTransformPoint(Target.myTransform.position);
        float angle = Mathf.Atan2(vToTarget.x, vToTarget.z) * Mathf.Rad2Deg;
        if (-Angle / 2.0f <= angle && angle <= Angle / 2.0f)
            return true;

        return false;
    }

    /// <summary>
    /// Counts living actors on the same floor that pass the team test within an edge-to-edge
    /// distance; a distance of 0 means no limit.
    /// </summary>
    public int GetActorCntByDistance(eTargetType TargetType, float distance)
    {
        int iRetCnt = 0;
        bool bTargetIsEnemy = true;
        if (TargetType == eTargetType.Friend)
        {
            bTargetIsEnemy = false;
        }
        var iter = ActorListIter;
        while (iter.MoveNext())
        {
            Actor target = iter.Current;

            // This actor itself is not skipped, so it is counted whenever it passes this team
            // test.
            if (IsEnemy(target) == bTargetIsEnemy || TargetType == eTargetType.None)
            {
                if (m_FloorPos != target.m_FloorPos)
                    continue;

                if (target != null
                    && target.CurStateID != eActorStateID.Die)
                {
                    float fRealDist = Actor.Distance(this, target);
                    if (fRealDist <= distance || distance == 0.0f)
                        ++iRetCnt;
                }
            }
        }

        return iRetCnt;
    }

    /// <summary>
    /// An actor busy attacking, casting, preparing a skill or spawning as a summon cannot be hit;
    /// any other state can.
    /// </summary>
    public virtual bool IsPossibleHit()
    {
        if (CurStateID == eActorStateID.Skill
            || CurStateID == eActorStateID.SkillReady
            || CurStateID == eActorStateID.Attack
            || CurStateID == eActorStateID.FSMNormallAttack
            || CurStateID == eActorStateID.OwnSkill
            || CurStateID == eActorStateID.SummonGen
        )
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Applies a buff by table id: id 0 and dead actors are ignored, and a debuff can be resisted
    /// by the roll in IsResistance before the buff object is ever created.
    /// </summary>
    public void AddBuff(int BuffID, int BuffUID, bool isPassive, bool bCri, Actor GiverActor)
    {
        if (BuffID == 0)
            return;

        if (CurStateID == eActorStateID.Die)    // 이렇게 방어해야 됨.
            return;

        if (IsResistance(SummonsBFSkillProto.GetDebuffType(BuffID)))
            return;

        Buff newBuff = Buff.NewBuff(BuffID, this, GiverActor, BuffUID);
        if (newBuff == null)
            return;

        AddBuffToList(BuffUID, isPassive, bCri, newBuff);
    }
    /// <summary>
    /// Adds a buff built from skill info; unlike AddBuff it has no death or resistance check,
    /// always marks the buff passive and non-critical, and makes a new uid here.
    /// </summary>
    public void AddGemsotneBuff(SummonsBFSKillInfo BFInfo)
    {
        Buff newBuff = Buff.NewBuff(BFInfo, this, Buff.MakeBuffID());
        if (newBuff == null)
            return;

        AddBuffToList(newBuff.UID, true, false, newBuff);
    }

    /// <summary>
    /// Files the buff into m_BuffList and at most one typed hook list (the first matching type in
    /// this chain), then into the passive lists, notifies buff-on-buff hooks, initialises it and
    /// indexes it by uid.
    /// </summary>
    private void AddBuffToList(int BuffUID, bool isPassive, bool bCri, Buff newBuff)
    {
        newBuff.m_bPassive = isPassive;
        m_BuffList.AddLast(newBuff);
        if (newBuff is ActionBuff)
        {
            // Protect buffs go to the front so they are first to change incoming damage in
            // Damaged, which passes the damage from buff to buff in list order.
            if (newBuff is ProtectBuff)
                m_ActionBuffList.AddFirst((ActionBuff)newBuff);
            else
                m_ActionBuffList.AddLast((ActionBuff)newBuff);
        }
        else if (newBuff is MesmerizeBuff)
        {
            // Only one mesmerize buff is tracked; in single play the old one is removed, in
            // multiplayer it stays in the buff lists but is no longer the current one.
            if (m_CurMesmerizeBuff != null)
            {
                if (!ZenriMex.ZenriMexMgr.isMultiGame)
                {
                    RemoveBuff(m_CurMesmerizeBuff);
                }
                
            }
            m_CurMesmerizeBuff = newBuff as MesmerizeBuff;
        }
        else if (newBuff is AttackActionBuff)
        {
            m_AttackActionBuffList.AddLast(newBuff as AttackActionBuff);
        }
        else if (newBuff is BuffForBuff)
        {
            m_BuffForBuffList.AddLast(newBuff as BuffForBuff);
            // Passive buff-on-buff effects other than mesmerize duration reduction are also
            // exposed through DebuffPlusBuffList.
            if (newBuff.m_bPassive && newBuff.BuffType != ZenriMex.eBuffType.MesmerizeDurationDec)
                m_DebuffPlusBuffList.AddLast(newBuff);
        }
        else if (newBuff is CalcDamageBuff)
        {
            m_CalcDamageBuffList.AddLast(newBuff as CalcDamageBuff);
        }
        else if (newBuff is RewardBuff)
        {
            m_RewardBuffList.AddLast(newBuff as RewardBuff);
        }
        else if (newBuff is CalcSkillDamageBuff)
        {
            m_CalcSkillDamageBuffBuffList.AddLast(newBuff as CalcSkillDamageBuff);
        }
        else if (newBuff is IgnoreDEFBuff)
        {
            m_IgnoreDEFBuffList.AddLast(newBuff as IgnoreDEFBuff);
        }

        if (newBuff.m_bPassive)
        {
            if (newBuff is ElementDmgPlusBuff || newBuff is ElementDmgPlusPerBuff)
            {
                m_ElementDmgPlusBuffList.AddLast(newBuff);
            }
            else if (newBuff is ResistancePerBuff)
            {
                m_ResistanceBuffList.AddLast(newBuff as ResistancePerBuff);
            }
        }

        // The new buff is already in the lists, so a new BuffForBuff is also told about itself.
        foreach (BuffForBuff item in m_BuffForBuffList)
        {
            item.OnAddBuff(newBuff);
        }

        newBuff.OnInit(bCri);

        // BuffUID must be unique per actor: Dictionary.Add throws on a duplicate key, after the
        // buff has already been added to the lists above.
        m_BuffMap.Add(BuffUID, newBuff);

        // The buff panel is refreshed only for the locally controlled actor and only while the
        // in-game main UI is open.
        if (UIStateMachine.StaticUIMachine != null && 
            UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.IG_Main)
        {
            if (ControlActor != null && this.uid == ControlActor.uid)
                UIStateMachine.StaticUIMachine.GameUI.ConsitionInfo.SetBuffUpdate();
        }
    }

    /// <summary>
    /// Does nothing for a buff this actor does not hold, so removing twice is harmless; otherwise
    /// it takes the buff out of every list, clears the mesmerize slot if needed, and calls the
    /// buff's OnDestroy.
    /// </summary>
    public void RemoveBuff(Buff buff)
    {
        if (m_BuffList.Contains(buff))
        {
            m_BuffList.Remove(buff);
            // An "as" cast gives null for other buff types, and LinkedList.Remove of a value it
            // does not hold just returns false, so every list can be tried.
            m_ActionBuffList.Remove(buff as ActionBuff);
            m_AttackActionBuffList.Remove(buff as AttackActionBuff);
            m_BuffForBuffList.Remove(buff as BuffForBuff);
            m_CalcDamageBuffList.Remove(buff as CalcDamageBuff);
            m_RewardBuffList.Remove(buff as RewardBuff);
            m_CalcSkillDamageBuffBuffList.Remove(buff as CalcSkillDamageBuff);
            m_IgnoreDEFBuffList.Remove(buff as IgnoreDEFBuff);
            m_ElementDmgPlusBuffList.Remove(buff);
            m_ResistanceBuffList.Remove(buff as ResistancePerBuff);
            m_DebuffPlusBuffList.Remove(buff);

            if (buff is MesmerizeBuff)
            {
                m_CurMesmerizeBuff = null;
            }
            buff.OnDestroy();

            if (UIStateMachine.StaticUIMachine != null &&
                UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.IG_Main)
            {
                if (ControlActor != null && this.uid == ControlActor.uid)
                    UIStateMachine.StaticUIMachine.GameUI.ConsitionInfo.SetBuffUpdate();
            }
        }
    }

    /// <summary>
    /// Walks m_BuffList and clears it only afterwards, since removing from a LinkedList during
    /// foreach would break the enumerator.
    /// </summary>
    public void RemoveAllBuff()
    {
        foreach (Buff buff in m_BuffList)
        {
            m_ActionBuffList.Remove(buff as ActionBuff);
            m_AttackActionBuffList.Remove(buff as AttackActionBuff);
            m_BuffForBuffList.Remove(buff as BuffForBuff);
            m_CalcDamageBuffList.Remove(buff as CalcDamageBuff);
            m_RewardBuffList.Remove(buff as RewardBuff);
            m_CalcSkillDamageBuffBuffList.Remove(buff as CalcSkillDamageBuff);
            m_IgnoreDEFBuffList.Remove(buff as IgnoreDEFBuff);
            m_ElementDmgPlusBuffList.Remove(buff);
            m_ResistanceBuffList.Remove(buff as ResistancePerBuff);
            m_DebuffPlusBuffList.Remove(buff);
            
            if (buff is MesmerizeBuff)
            {
                m_CurMesmerizeBuff = null;
            }
            buff.OnDestroy();
        }
        m_BuffList.Clear();
    }

    /// <summary>
    /// 사용자 조작 버프 지우기 ( 버프 이펙트 지울때 사용 되는데 버프 패시브도 수정 하였음 )
    /// </summary>
    public void RemoveActiveBuff()
    {
        // Collects the removed buffs first and drops them from m_BuffList after the loop, for the
        // same enumerator reason as RemoveAllBuff; passive buffs are kept.
        List<Buff> TempBuffList = new List<Buff>();
        foreach (Buff buff in m_BuffList)
        {
            if (buff.IsPassiveBuf)
                continue;

            m_ActionBuffList.Remove(buff as ActionBuff);
            m_AttackActionBuffList.Remove(buff as AttackActionBuff);
            m_BuffForBuffList.Remove(buff as BuffForBuff);
            m_CalcDamageBuffList.Remove(buff as CalcDamageBuff);
            m_RewardBuffList.Remove(buff as RewardBuff);
            m_CalcSkillDamageBuffBuffList.Remove(buff as CalcSkillDamageBuff);
            m_IgnoreDEFBuffList.Remove(buff as IgnoreDEFBuff);
            m_ElementDmgPlusBuffList.Remove(buff);
            m_ResistanceBuffList.Remove(buff as ResistancePerBuff);
            m_DebuffPlusBuffList.Remove(buff);

            if (buff is MesmerizeBuff)
            {
                m_CurMesmerizeBuff = null;
            }
            buff.OnDestroy();
            TempBuffList.Add(buff);
        }
        for (int i = 0; i < TempBuffList.Count; i++)
        {
            m_BuffList.Remove(TempBuffList[i]);
        }
        
    }
    /// <summary>
    /// Ids of the non-passive buffs in list order, used as context for the damage log.
    /// </summary>
    public void GetActiveBuffIDs(out List<int> buffIDs)
    {
        buffIDs = new List<int>();
        foreach (Buff buff in m_BuffList)
        {
            if (buff.IsPassiveBuf)
                continue;

            buffIDs.Add(buff.ID);
        }
    }

    public void PlusAtk(int PlusAtk)
    {
        m_ATK += PlusAtk;
    }

    public void PlusCri(int PlusCri)
    {
        m_Cri += (short)PlusCri;
    }

    /// <summary>
    /// Raises or lowers max HP, and current HP only while alive; a cut can never kill: max 1000,
    /// current 50 and hp -100 give max 900 and current 1, while an actor at 0 stays at 0.
    /// </summary>
    public void PlusHP(int hp)
    {
        m_HP += hp;
        if (m_NowHP > 0)
        {
            m_NowHP += hp;
            if (m_NowHP <= 0)
                m_NowHP = 1;
        }
    }

    public void PlusDEF(int DEF)
    {
        m_DEF += DEF;
    }

    public void PlusMoveSpeed(int amount)
    {
        rvoController.AddSpeed(amount);
    }

    public void PlusAttackSpeed(int amount)
    {
        m_NowAttackSpeed += amount;
    }

    /// <summary>
    /// Only the buff that set the current element change can clear it: if buff A sets Fire and buff
    /// B then sets Water, A ending with None leaves Water in place.
    /// </summary>
    public void ChangeElement(ZenriMex.eElement element, Buff ChangerBuff)
    {
        if (element != ZenriMex.eElement.None)
        {
            m_ChangedElement = element;
            m_ElementChanger = ChangerBuff;
        }
        else // element == None
        {
            if (m_ElementChanger == ChangerBuff)
            {
                m_ChangedElement = ZenriMex.eElement.None;
                m_ElementChanger = null;
            }
        }
    }

    /// <summary>
    /// Buffs queued here are removed by Damaged after the action buffs have run.
    /// </summary>
    public void ReserveRemoveBuff(Buff buff)
    {
        m_ReserveRemoveBuffList.Enqueue(buff);
    }

    public void SetScenarioHud()
    {
        if (headHud)
            headHud.SetScenarioHud();
    }

    /// <summary>
    /// Normal attack damage against a defence value: base roll, then every CalcDamageBuff may
    /// change damage, defence, critical flag and the bonus reported in ChangedDmg; the result never
    /// goes below 1.
    /// </summary>
    public int CalcDamage(int DEF, out bool bCri, bool IsBoss, ZenriMex.eElement TargetEle, out int ChangedDmg, out bool isIgnoreDEF)
    {
        ChangedDmg = 0;
        float CalcDmg;

        CaclDamageBase(DEF, out bCri, out CalcDmg, out isIgnoreDEF);

        float ChangedDmgPlus = 0.0f;
        foreach (CalcDamageBuff buff in m_CalcDamageBuffList)
        {
            buff.CaclDamage(ref CalcDmg, ref DEF, ref bCri, IsBoss, TargetEle, ref ChangedDmgPlus);
        }

        // Anything at or below 1 becomes 1, so a hit always deals at least 1.
        if (CalcDmg <= 1.0f)
            CalcDmg = 1;

        ChangedDmg = (int)ChangedDmgPlus;

        return (int)CalcDmg;
    }

    /// <summary>
    /// Base roll: ATK 1000 with luck 100 gives max 1100 and min 1045, an integer from 1045 to 1100
    /// inclusive, minus half the defence (DEF 200 takes off 100).
    /// </summary>
    public void CaclDamageBase(int DEF, out bool bCri, out float RetDamage, out bool isIgnoreDEF)
    {
        bCri = false;
        isIgnoreDEF = false;

        // The first ignore-defence buff that reports success ends the search; it may lower the
        // local DEF through its ref argument before the subtraction below.
        foreach (IgnoreDEFBuff buff in m_IgnoreDEFBuffList)
        {
            if (buff.IsIgnoreDEF(ref DEF))
            {
                isIgnoreDEF = true;
                break;
            }
        }

        float MaxDamage = ATK + (ATK * (m_LUC / (float)1000));
        float MinDamage = GetMinDamage(MaxDamage);
        RetDamage = UnityEngine.Random.Range((int)MinDamage, (int)MaxDamage + 1);
        RetDamage -= DEF / 2.0f;
        
        // Critical chance in percent: luck 100 gives 1 + 2000/1125, about 2.78, and Cri 50 adds
        // 0.5, about 3.28%; the roll from 0 to 9999 is compared with that times 100, and a
        // critical multiplies damage by 1.5 and truncates it.
        float LUCCriRate = 1 + (20.0f * m_LUC / (1000 + m_LUC * 1.25f));
        LUCCriRate += Cri / 100.0f;
        int Crinum = UnityEngine.Random.Range(0, 10000);
        if (Crinum < LUCCriRate * 100.0f)
        {
            RetDamage = (int)(RetDamage * 1.5);
            bCri = true;
        }
    }

    /// <summary>
    /// Skill damage before defence mitigation by the receiver: buff-only skills return 0, heals
    /// scale with own max HP, ST_None uses the raw value, and other skills add half ATK and take a
    /// third of the enemy's DEF.
    /// </summary>
    public virtual int CalcSkillDamage(int Dmg, ZenriMex.eElement SkillElement, ZenriMex.eSkillType SkillType, ZenriMex.eElement TargetElement, out int ChangedDmg, int EnemyDEF)
    {
        ChangedDmg = 0;

        float CalcDmg = 0.0f ;
        if(SkillType == ZenriMex.eSkillType.ST_BuffActive)
        {
            return 0;
        }
        else if(SkillType == ZenriMex.eSkillType.ST_Heal)
        {
            // Heal example: max HP 5000 and Dmg 2000 (20% in 1/10000 units) give 1000 plus ATK.
            CalcDmg =  m_HP * ((float)Dmg / 10000.0f) + ATK;
        }
        else if(SkillType == ZenriMex.eSkillType.ST_None)
        {
            CalcDmg = Dmg;
        }else
        {
            // Example: Dmg 300, ATK 200 and EnemyDEF 90 give 300 + 100 - 30 = 370.
            CalcDmg = Dmg + (float)(ATK / 2.0f) - (float)(EnemyDEF / 3.0f);
        }

        // Kept before the element bonus, so ChangedDmg below covers both the element bonus and
        // buff changes.
        float beforeDmg = CalcDmg;

        // Light and Dark beat each other, and Water beats Fire, Fire beats Earth, Earth beats Wind
        // and Wind beats Water, each for 1.5 times damage; 370 against a weak element becomes 555
        // and ChangedDmg 185.
        switch (SkillElement)
        {
            case ZenriMex.eElement.None:
                break;
            case ZenriMex.eElement.Light:
                if (TargetElement == ZenriMex.eElement.Dark)
                {
                    CalcDmg *= 1.5f;
                }
                break;
            case ZenriMex.eElement.Dark:
                if (TargetElement == ZenriMex.eElement.Light)
                {
                    CalcDmg *= 1.5f;
                }
                break;
            case ZenriMex.eElement.Water:
                if (TargetElement == ZenriMex.eElement.Fire)
                {
                    CalcDmg *= 1.5f;
                }
                break;
            case ZenriMex.eElement.Fire:
                if (TargetElement == ZenriMex.eElement.Earth)
                {
                    CalcDmg *= 1.5f;
                }
                break;
            case ZenriMex.eElement.Earth:
                if (TargetElement == ZenriMex.eElement.Wind)
                {
                    CalcDmg *= 1.5f;
                }
                break;
            case ZenriMex.eElement.Wind:
                if (TargetElement == ZenriMex.eElement.Water)
                {
                    CalcDmg *= 1.5f;
                }
                break;
            default:
                break;
        }

        if (CalcDmg <= 0.0f)
            CalcDmg = 1.0f;

        // Heals are returned as negative damage, and the reference value is flipped too so
        // ChangedDmg keeps the right sign.
        if (SkillType == ZenriMex.eSkillType.ST_Heal)
        {
            CalcDmg *= -1.0f;
            beforeDmg *= -1;
        }

        foreach (CalcSkillDamageBuff buff in m_CalcSkillDamageBuffBuffList)
        {
            buff.CaclSkillDamage(ref CalcDmg, SkillElement);
        }

        ChangedDmg = (int)(CalcDmg - beforeDmg);
        return (int)CalcDmg;
    }

    protected virtual float GetMinDamage(float MaxDamage)
    {
        return MaxDamage * 0.95f;
    }

    /// <summary>
    /// Applies incoming damage hooks when the attacker is known: in single play each action buff
    /// may rewrite the damage in turn, queued buff removals are carried out, and the attacker's
    /// attack hooks get the final amount.
    /// </summary>
    public virtual void Damaged(ref int Damage, uint attackerID, byte iAType, ZenriMex.eElement DmgEle, ref int ChangedDmg, ZenriMex.eDamageType DmgType, bool bSkipAnim = false)
    {
        Actor Attacker = FIndActor(attackerID);
        if (Attacker != null)
        {
            if (!ZenriMex.ZenriMexMgr.isMultiGame)
            {
                foreach (ActionBuff buff in m_ActionBuffList)
                {
                    Damage = buff.OnDamaged(Attacker, this, Damage, DmgType, DmgEle, ref ChangedDmg);
                }

                foreach (Buff removeBuff in m_ReserveRemoveBuffList)
                {
                    RemoveBuff(removeBuff);
                }

                Attacker.Attacked(Damage, DmgType);
            }

            // The removal queue is cleared in every mode when the attacker is found, so requests
            // queued during multiplayer are dropped.
            m_ReserveRemoveBuffList.Clear();
        }
    }

    /// <summary>
    /// Adds resistance in 1/10000 units; ids past the end of the table are ignored.
    /// </summary>
    public void ResistancePlus(ZenriMex.eDebuffType DebuffType, int ResistancePer)
    {
        if ((int)DebuffType >= (int)ZenriMex.eDebuffType.End)
            return;

        m_Resistance[(int)DebuffType] += ResistancePer;
    }

    /// <summary>
    /// Rolls 0 to 9999 against the specific plus the All resistance: 1500 and 500 give a 20% chance
    /// to resist; out-of-range types never resist.
    /// </summary>
    private bool IsResistance(ZenriMex.eDebuffType DebuffTYpe)
    {
        if ((int)ZenriMex.eDebuffType.End <= (int)DebuffTYpe)
            return false;

        if (UnityEngine.Random.Range(0, 10000) < m_Resistance[(int)DebuffTYpe] + m_Resistance[(int)ZenriMex.eDebuffType.All])
            return true;

        return false;
    }

    /// <summary>
    /// Tells this actor's attack hooks how much damage it has just dealt.
    /// </summary>
    private void Attacked(int Damage, ZenriMex.eDamageType DType)
    {
        foreach(AttackActionBuff buff in m_AttackActionBuffList)
        {
            buff.OnAttacked(Damage, DType);
        }
    }

    /// <summary>
    /// Starting by name lets the StopCoroutine call cancel a pending timer, so each call restarts
    /// the delay instead of stacking.
    /// </summary>
    public void DelayChangeIdleState(float DelaySec)
    {
        StopCoroutine("DoDelayChangeIdleState");
        StartCoroutine("DoDelayChangeIdleState", DelaySec);
    }
    /// <summary>
    /// After the delay an Npc held by stun, paralysis, confusion, sleep or an immobilising buff
    /// enters the matching state; an Npc with AI drops its target and idles; any other actor goes
    /// back to its target, or idles when it has none.
    /// </summary>
    private IEnumerator DoDelayChangeIdleState(float DelaySec)
    {
        yield return new WaitForSeconds(DelaySec);

        Npc npcObj = this as Npc;
        if (npcObj != null)
        {
            MesmerizeBuff buff = npcObj.CurMesBuff;
            if (buff != null)
            {
                if (buff.BufOptID == ZenriMex.eBuffOptionID.Stun || buff.BufOptID == ZenriMex.eBuffOptionID.Paralysis)
                {
                    npcObj.ChangeState(eActorStateID.Stun);
                    yield break;
                }
                else if (buff.BufOptID == ZenriMex.eBuffOptionID.Confusion)
                {
                    npcObj.ChangeState(eActorStateID.Confusion);
                    yield break;
                }
                else if (buff.BufOptID == ZenriMex.eBuffOptionID.Sleep)
                {
                    npcObj.ChangeState(eActorStateID.Sleep);
                    yield break;
                }
                else if (buff.BufOptID == ZenriMex.eBuffOptionID.UnMovevle)
                {
                    npcObj.ChangeState(eActorStateID.Unmovable);
                    yield break;
                }
            }            
        }

        if (npcObj != null && npcObj.ai != null)
        {
            m_ActionTarget = null;
            ChangeState(eActorStateID.Idle);
        }
        else if(m_ActionTarget != null)
        { 
            ChangeState(eActorStateID.OnTarget);
        }
        else
        {
            ChangeState(eActorStateID.Idle);
        }
        
    }

    /// <summary>
    /// Load Skill Hit Effect Prefab
    /// </summary>
    /// <param name="Name"></param>
    /// <returns></returns>
    protected GameObject LoadHitEffectPrefab(string Name)
    {
        GameObject prefab = PrefabPool.instance.GetPrefab(Name);
        if (prefab == null)
        {
            if (BundleDownLoader.isUseBundle)
            {
                AssetBundle deBundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                prefab = deBundle.Load(Name, typeof(GameObject)) as GameObject;
            }
            else
            {
                // Resetting the length reuses the shared builder instead of allocating a new one.
                m_StrBuilder.Length = 0;
                m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Battle/{0}.prefab", Name);

                prefab = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
            }
            PrefabPool.instance.AddPrefab(Name, prefab);
        }
        return prefab;
    }


    /// <summary>
    /// Applies a skill hit to each target: runs the target's damage handling with hit type 2, logs
    /// damage for the local player, and spawns a hit effect at the target's center.
    /// </summary>
    [ZenriMex.SRFC((ushort)ZenriMex.eActorSRFC.SkillAttack)]
    public virtual void SkillAttack(int SkillID, uint[] TargetIDs, int[] Damages, int SlotNo, bool bLastAttack, int[] ChangedDmgs, bool isCri)
    {
        if (TargetIDs == null || Damages == null || ChangedDmgs == null)
            return;

        // Every target needs matching entries in both damage arrays, so shorter arrays reject the
        // whole call.
        if (Damages.Length < TargetIDs.Length || ChangedDmgs.Length < TargetIDs.Length)
            return;

        for (int i = 0; i < TargetIDs.Length; ++i)
        {
            Actor target = FIndActor(TargetIDs[i]);
            if (target != null)
            {
                SkillProtoInfo skillInfo = SummonsSkillProto.GetInfo(SkillID);
                target.Damaged(ref Damages[i], this.uid, 2, (ZenriMex.eElement)skillInfo.m_Element, ref ChangedDmgs[i], ZenriMex.eDamageType.SkillDamage);
                if (!ZenriMex.ZenriMexMgr.isMultiGame && isMine && this is CharacterControl)
                {
                    // Logging runs only in single play for the local CharacterControl: a log is
                    // sent at most every 20 seconds, and a new highest hit is recorded even
                    // between sends; treasure boxes and non-Npc targets are skipped.
                    if ((Time.timeSinceLevelLoad - m_DamageLogTime > 20.0f) || (m_MaxSkillDmgLogInfo.m_MaxDmg < Damages[i]))
                    {
                        Npc monsterTarget = target as Npc;
                        if (monsterTarget != null && monsterTarget.netObjType != ZenriMex.ZenriMexObjectType.Box)
                        {
                            List<int> myBuffIDs = new List<int>();
                            List<int> targetBuffIDs = new List<int>();
                            GetActiveBuffIDs(out myBuffIDs);
                            target.GetActiveBuffIDs(out targetBuffIDs);
                            if (Time.timeSinceLevelLoad - m_DamageLogTime > 20.0f)
                            {
                                m_DamageLogTime = Time.timeSinceLevelLoad;
                                ZenriMex.ArdorServerCaller.Instance.C2S_SkillDmgLog(
                                    Damages[i], isCri, SkillID, 0,
                                    myBuffIDs.ToArray(), target.netObjType, monsterTarget.monsterID, targetBuffIDs.ToArray());
                            }
                            if (m_MaxSkillDmgLogInfo.m_MaxDmg < Damages[i])
                            {
                                m_MaxSkillDmgLogInfo.m_MaxDmg = Damages[i];
                                m_MaxSkillDmgLogInfo.m_SkillID = SkillID;
                                m_MaxSkillDmgLogInfo.m_isCri = isCri;
                                m_MaxSkillDmgLogInfo.m_TargetMobID = monsterTarget.monsterID;
                                m_MaxSkillDmgLogInfo.m_TargetNetObjType = monsterTarget.netObjType;
                                m_MaxSkillDmgLogInfo.m_PlayerBuffIDs.Clear();
                                m_MaxSkillDmgLogInfo.m_TargetBuffIDs.Clear();
                                m_MaxSkillDmgLogInfo.m_PlayerBuffIDs.AddRange(myBuffIDs);
                                m_MaxSkillDmgLogInfo.m_TargetBuffIDs.AddRange(targetBuffIDs);
                            }
                        }
                    }
                }

                // A hit effect name of "0" means the default effect for the skill's element;
                // element None spawns nothing.
                if (skillInfo.m_HitEffectName == "0")
                {
                    switch ((ZenriMex.eElement)skillInfo.m_Element)
                    {
                        case ZenriMex.eElement.Dark:
                            EffectPool.Create(LoadHitEffectPrefab("Hit_Poison_02"), target.CenterPosition, Quaternion.identity);
                            break;
                        case ZenriMex.eElement.Earth:
                            EffectPool.Create(LoadHitEffectPrefab("Hit_Stone_01"), target.CenterPosition, Quaternion.identity);
                            break;
                        case ZenriMex.eElement.Fire:
                            EffectPool.Create(LoadHitEffectPrefab("Hit_Fire_01"), target.CenterPosition, Quaternion.identity);
                            break;
                        case ZenriMex.eElement.Light:
                            EffectPool.Create(LoadHitEffectPrefab("Hit_Light_01"), target.CenterPosition, Quaternion.identity);
                            break;
                        case ZenriMex.eElement.Water:
                            EffectPool.Create(LoadHitEffectPrefab("Hit_water_01"), target.CenterPosition, Quaternion.identity);
                            break;
                        case ZenriMex.eElement.Wind:
                            EffectPool.Create(LoadHitEffectPrefab("Hit_Electricity_01"), target.CenterPosition, Quaternion.identity);
                            break;
                    }
                }
                else
                {
                    EffectPool.Create(LoadHitEffectPrefab(skillInfo.m_HitEffectName), target.CenterPosition, Quaternion.identity);
                }
            }
        }
    }

    /// <summary>
    /// Gives a skill's buffs locally for the owner in single play or for anyone in town mode; PC
    /// slots up to 5 go through the skill manager (or the preview manager in town), higher slots
    /// apply the two table buffs for this PC type and level, and NPCs use their monster skill in
    /// that slot.
    /// </summary>
    [ZenriMex.SRFC((ushort)ZenriMex.eActorSRFC.SkillBuff)]
    public virtual void SkillBuff(int SkillID, uint[] TargetIDs, int SlotNo)
    {
        if (TargetIDs == null)
            return;

        if ((isMine && !ZenriMex.ZenriMexMgr.isMultiGame) || ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.InTown)
        {
            for (int i = 0; i < TargetIDs.Length; ++i)
            {
                Actor target = FIndActor(TargetIDs[i]);
                if (target != null)
                {
                    if (actorType == ZenriMex.eActorType.PC)
                    {
                        if (SlotNo <= 5)
                        {
                            if (ZenriMex.ZenriMexMgr.ModeID != ZenriMex.ClientMode.InTown)
                            {
                                CharacterControl character = this as CharacterControl;
                                // A negative SlotNo passes the slot test above but is stopped
                                // here.
                                if (character != null && SlotNo >= 0)
                                {
                                    character.MySkillMgr.m_Infos[SlotNo].GiveBuff(SkillID, target, character.m_bSkillCri, this.uid);
                                }
                            }
                            else
                            {
                                SkillPreviewMgr.Instance.AddBuff(SkillID, target);
                            }
                        }
                        else
                        {
                            // 수호 스킬 처리
                            PCASKillProtoInfo Info = PCASkillProto.GetInfo((byte)PcType, (short)m_Level);
                            if (Info != null)
                            {
                                target.AddBuff(Info.m_BufID1, Buff.MakeBuffID(), false, false, null);
                                target.AddBuff(Info.m_BufID2, Buff.MakeBuffID(), false, false, null);
                            }
                        }
                    }
                    else
                    {
                        // In town, summons are not given NPC buffs.
                        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.InTown && target as LiveSummon != null)
                            continue;

                        Npc monster = this as Npc;
                        if (monster != null)
                        {
                            MonsterSkill skill = monster.GetSkill(SlotNo);
                            if (skill != null)
                            {
                                skill.GiveBuff(SkillID, target);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Network entry for AddBuff; an unknown giver uid gives a null giver.
    /// </summary>
    [ZenriMex.SRFC((ushort)ZenriMex.eActorSRFC.AddBuff)]
    public virtual void SyncAddBuff(int BuffID, int BuffUID, bool isPassive, bool bCri, uint GiverUID)
    {
        Actor GiverActor = FIndActor(GiverUID);

        AddBuff(BuffID, BuffUID, isPassive, bCri, GiverActor);
    }

    /// <summary>
    /// Looks the buff up by the uid it was added with; an unknown uid does nothing.
    /// </summary>
    [ZenriMex.SRFC((ushort)ZenriMex.eActorSRFC.RemoveBuff)]
    public void SYncRemoveBuff(int BuffUID)
    {
        Buff buff = null;
        if (m_BuffMap.TryGetValue(BuffUID, out buff))
        {
            RemoveBuff(buff);
        }
    }

    [ZenriMex.SRFC((ushort)ZenriMex.eActorSRFC.ChangeSpeed)]
    public void ChangeSpeedRFC(float Speed, float KeepTime)
    {
        rvoController.SetSpeed(Speed, KeepTime);
    }

    /// <summary>
    /// Passes this actor's own uid as the attacker, so Damaged finds the actor itself and its own
    /// attack hooks receive the damage.
    /// </summary>
    [ZenriMex.SRFC((ushort)ZenriMex.eActorSRFC.BuffDamaged)]
    public void BufflDamaged(int SkillID, int Damage, byte BuffEle, int ChangeDmg, byte dmgType)
    {
        Damaged(ref Damage, uid, (int)ZenriMex.eHitType.BuffAttack, (ZenriMex.eElement)BuffEle, ref ChangeDmg, (ZenriMex.eDamageType)dmgType);
    }

    [ZenriMex.SRFC((ushort)ZenriMex.eActorSRFC.AttackAuraDamage)]
    public void AttackAuraDamaged(uint AttakerUID, int BuffUID, int SkillID, int Damage, byte BuffEle, int ChangeDmg)
    {
        Damaged(ref Damage, AttakerUID, (int)ZenriMex.eHitType.BuffAttack, (ZenriMex.eElement)BuffEle, ref ChangeDmg, ZenriMex.eDamageType.BuffDamage);

    }
    [ZenriMex.SRFC((ushort)ZenriMex.eActorSRFC.Death)]
    protected virtual void Death()
    {
        ChangeState(eActorStateID.Die);
    }

    [ZenriMex.SRFC((ushort)ZenriMex.eActorSRFC.EnableMez)]
    protected virtual void EnableMez(bool bEnable)
    {
        m_bEnbalMez = bEnable;
    }

    /// <summary>
    /// Returns the first Boss in list order, or null.
    /// </summary>
    public static Actor FindBoss()
    {
        var iter = ActorListIter;
        while (iter.MoveNext())
        {
            Actor target = iter.Current;
            if (target != null && target.actorType == ZenriMex.eActorType.Boss)
            {
                return target;
            }
        }
        return null;
    }

    protected GameObject m_UsingPlayMakerEffect;

    public void UsingPlayMakerEffect(GameObject newObject)
    {
        m_UsingPlayMakerEffect = newObject;
    }

    protected AudioSource m_AudioSourceByFSM;

    public void SetAudioSourceByFSM(AudioSource source)
    {
        m_AudioSourceByFSM = source;
    }

    #region ━━━ Refresh shader ━━━

    /// <summary>
    /// 배경이 정한 캐릭터 셰이더 값(밝기, 림 색/범위/세기)을 go 아래 모든 렌더러의 재질에 넣는다.
    /// </summary>
    public static void UpdateShaderProperty(GameObject go, int brightnessID, float brightness, int rimColorID, Color rimColor, int rimRangeID, float rimRange, int rimPowerID, float rimPower)
    {
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; ++i)
        {
            Material[] materials = renderers[i].materials;
            for (int j = 0; j < materials.Length; ++j)
            {
                materials[j].SetFloat(brightnessID, brightness);
                materials[j].SetColor(rimColorID, rimColor);
                materials[j].SetFloat(rimRangeID, rimRange);
                materials[j].SetFloat(rimPowerID, rimPower);
            }
        }
    }

    protected void _refresh_shader(GameObject go)
    {

    }

    #endregion

    private MesmerizeBuff m_CurMesmerizeBuff;
    private Dictionary<int, Buff> m_BuffMap = new Dictionary<int, Buff>();

    /// <summary>
    /// Gathers target uids into the shared static list and either broadcasts the buff call or, in
    /// town mode, runs SkillBuff directly.
    /// </summary>
    public void SendSkillBuff(int SkillID, int SlotNo, int CriMultyfly, List<Actor> targetList)
    {
        if (targetList.Count > 0)
        {
            targets.Clear();
            for (int i = 0; i < targetList.Count; ++i)
            {
                Actor target = targetList[i];
                targets.Add(target.uid);
            }
            if (ZenriMex.ZenriMexMgr.ModeID != ZenriMex.ClientMode.InTown)
                Send((ushort)ZenriMex.eActorSRFC.SkillBuff, ZenriMex.Target.All, SkillID, targets.ToArray(), SlotNo);
            else
                this.SkillBuff(SkillID, targets.ToArray(), SlotNo);
        }
    }

    /// <summary>
    /// Shared scratch lists reused by every actor's send calls; they are cleared before each use.
    /// </summary>
    private static List<uint> targets = new List<uint>();
    private static List<int> damages = new List<int>();
    private static List<int> cDmgs = new List<int>();
    /// <summary>
    /// Computes skill damage for each target from that target's element and defence, multiplies it
    /// by CriMultyfly (370 with 2 gives 740, while the changed part is not multiplied), and sends
    /// one call; a multiplier above 1 marks the hit as critical.
    /// </summary>
    public void SendSkillAttack(int SkillID, int SlotNo, int CriMultyfly, bool bLastAttack, List<Actor> targetList)
    {
        SkillProtoInfo skillInfo = SummonsSkillProto.GetInfo(SkillID);

        if (skillInfo == null)
            return;

        if (targetList.Count > 0)
        {
            targets.Clear();
            damages.Clear();
            cDmgs.Clear();
            for (int i = 0; i < targetList.Count; ++i)
            {
                Actor target = targetList[i];

                int ChangedDmg;
                int damage = CalcSkillDamage(skillInfo.m_Damage, (ZenriMex.eElement)skillInfo.m_Element, (ZenriMex.eSkillType)skillInfo.m_Type, target.Element, out ChangedDmg, target.DEF);
                                          
                targets.Add(target.uid);
                damages.Add(damage * CriMultyfly);
                cDmgs.Add(ChangedDmg);
            }

            // In town mode the call is run locally and always as the last attack.
            if (ZenriMex.ZenriMexMgr.ModeID != ZenriMex.ClientMode.InTown)
                Send((ushort)ZenriMex.eActorSRFC.SkillAttack, ZenriMex.Target.All, SkillID, targets.ToArray(), damages.ToArray(), SlotNo, bLastAttack, cDmgs.ToArray(), CriMultyfly > 1 ? true : false);
            else
                this.SkillAttack(SkillID, targets.ToArray(), damages.ToArray(), SlotNo, true, cDmgs.ToArray(), CriMultyfly > 1 ? true : false);
        }
    }

    private static List<Actor> actorList = new List<Actor>();
    /// <summary>
    /// Wraps one target in the shared list for the list overload and empties it again afterwards.
    /// </summary>
    public void SendSkillAttack(int SkillID, int SlotNo, int CriMultyfly, bool bLastAttack, Actor target)
    {
        actorList.Clear();
        actorList.Add(target);
        SendSkillAttack(SkillID, SlotNo, CriMultyfly, bLastAttack, actorList);
        actorList.Clear();
    }

    /// <summary>
    /// Takes the actor out of the list and uid map without destroying it.
    /// </summary>
    public void UnRegActor()
    {
        m_ActorList.Remove(this);
        m_ActorMap.Remove(uid);
    }

    /// <summary>
    /// The uid must not already be registered, since Dictionary.Add throws on a duplicate key.
    /// </summary>
    public void RegActor()
    {
        m_ActorList.AddLast(this);
        m_ActorMap.Add(uid, this);
    }
}

/*
 * Builds a stationary NPC that casts one configured skill on its own. Awake registers four states
 * and a handler for each skill type it may use. Start loads HP and the skill slot from map-object
 * data, sets the team, stops movement and enters Idle. With auto-skill on, a coroutine waits the
 * cool time, calls DoSkill, then waits until the state is back in Idle before it repeats. Only the
 * host starts skills, and camera events pause and resume the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillObject : Npc 
{
    /// <summary>
    /// Key into map-object data for HP and skill ID; the host also sends it when it registers the
    /// object with the server.
    /// </summary>
    public int             m_MapObjcetID;
    /// <summary>
    /// Seconds between the return to Idle and the next DoSkill call.
    /// </summary>
    public float           m_CoolTime;
    public bool            m_bAutoSkill = true;

    private int            m_UseSkillSlot;
    public ZenriMex.eTeamID  m_UseTeamID;

    /// <summary>
    /// Filter used by the idle state's target search.
    /// </summary>
    public eTargetType       m_TargetType;

    protected override void Awake()
    {
        base.Awake();

        m_ActorType = ZenriMex.eActorType.SkillObject;

        AddState(eActorStateID.Idle, new SkillObjIdle());
        AddState(eActorStateID.SkillReady, new NpcSkillReadyState());
        AddState(eActorStateID.Skill, new SkillObjSKillState());
        AddState(eActorStateID.Die  , new NpcDieState());

        AddSkill(ZenriMex.eSkillType.ST_TargetAttack, new SkillTargetAttack());
        AddSkill(ZenriMex.eSkillType.ST_AreaAttack, new SkillAreaAttack());
        AddSkill(ZenriMex.eSkillType.ST_Projectile, new SkillProjectile());
        AddSkill(ZenriMex.eSkillType.ST_FanShapeRandom, new SkillFanShapeRandom()); 
        AddSkill(ZenriMex.eSkillType.ST_FanShapeSpray, new SkillFanShapeSpray());
        AddSkill(ZenriMex.eSkillType.ST_FanShapeScan, new SkillFanShapeScan());
        AddSkill(ZenriMex.eSkillType.ST_AreaRoundDot, new SkillAreaRoundDot());
        AddSkill(ZenriMex.eSkillType.ST_RandomProjectile, new SkillRandomProjectile());
        AddSkill(ZenriMex.eSkillType.ST_AreaDonutDot, new SkillAreaDonutDot());
        AddSkill(ZenriMex.eSkillType.ST_AreaDonutSpread, new SkillAreaDonutSpread());
        AddSkill(ZenriMex.eSkillType.ST_Dash, new SkillDash());
        AddSkill(ZenriMex.eSkillType.ST_Heal, new SkillHeal());
        AddSkill(ZenriMex.eSkillType.ST_Summon, new SkillSummon());
    }

    protected override void Start()
    {
        base.Start();

        /**
         * SkillObject는 Host가 생성하면 Client에게도 복제되므로
         * Server에 사용자만 등록하면 된다.
         */
        if (ZenriMex.ZenriMexMgr.IsHost)
            ZenriMex.ArdorServerCaller.Instance.C2S_RegMapObjcet(uid, m_MapObjcetID, transform.position, DungeonMgr.GenMonsterFloor, m_UseTeamID);
        
        // Without map-object data, HP and the skill slot keep their current values; the slot stays
        // 0.
        ProtoData.MapOBJInfo mapObjData = ProtoData.MapObjProto.GetMapOBJInfo(m_MapObjcetID);
        if (mapObjData != null)
        {
            m_HP        = mapObjData.m_HP;
            m_NowHP     = m_HP;            
            m_UseSkillSlot = mapObjData.m_SkillID;
        }

        m_TeamID = m_UseTeamID;

        rvoController.StopMoving();

        ChangeState(eActorStateID.Idle);

        SetSkillID(string.Empty, m_UseSkillSlot);

        if (m_bAutoSkill)
            StartCoroutine("Idle");
    }

    protected override void Update()
    {
		base.Update();
    }

    IEnumerator Idle()
    {
        while (true)
        {
            yield return new WaitForSeconds(m_CoolTime);

            DoSkill();

            // Polls every 0.1 s until the skill states return to Idle, so the cool time counts
            // from the end of a skill, not its start. If DoSkill changed nothing, this loop exits
            // at once.
            while (CurStateID != eActorStateID.Idle)
                yield return new WaitForSeconds(0.1f);
        }
    }

    
    /// <summary>
    /// Stopping by name matches the name-based StartCoroutine; Unity can stop a coroutine by name
    /// only if it was started by name.
    /// </summary>
    void OnCameraEventStart()
    {
        if (m_bAutoSkill)
            StopCoroutine("Idle");
    }

    void OnCameraEventEnd()
    {
        // Restarting begins a fresh wait of the full cool time.
        if (m_bAutoSkill)
            StartCoroutine("Idle");
    }

    public void DoSkill()
    {
        ProtoData.SkillProtoInfo SkillInfo = GetMainSkillInfo();
        if (ZenriMex.ZenriMexMgr.IsHost && SkillInfo != null)
        {
            // Target, area and heal skills go to SkillReady without aiming. Other types need a
            // living target and aim skillDir at it, so with no target the cast is skipped for this
            // cycle.
            if (SkillInfo.m_Type == (int)ZenriMex.eSkillType.ST_TargetAttack || SkillInfo.m_Type == (int)ZenriMex.eSkillType.ST_AreaAttack || SkillInfo.m_Type == (int)ZenriMex.eSkillType.ST_Heal)
            {
                ChangeState(eActorStateID.SkillReady);
            }
            else
            {
                if (m_ActionTarget != null && m_ActionTarget.CurStateID != eActorStateID.Die)
                {
                    skillDir = (m_ActionTarget.myTransform.position - myTransform.position).normalized;
                    ChangeState(eActorStateID.SkillReady);
                }
            }
        }        
    }
}

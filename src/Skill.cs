/*
 * Base for summon skills: Init reads the skill's proto data, sets the critical multiplier, fires
 * the camera event and spawns the skill effect, then returns a duration. A driver then calls
 * UpdateFrame each frame until it returns false, and OnDestroy returns the effect to its pool and
 * restores the camera. SetProjectile is a helper subclasses use to launch pooled projectiles,
 * chosen by projectile type and by whether the game runs in PvP mode.
 */
using System.Text;
using System.Collections.Generic;
using ZenriMex;
using ProtoData;
using UnityEngine;


public abstract class Skill
{
    protected eSkillType type;
    protected int skillID;
    protected SkillProtoInfo info;
    protected bool bActive;
    protected int damage;
    protected Vector3 pos;
    protected bool bInstall;
    protected Actor attacker;
    protected Actor target;
    protected int m_SlotNo;
    protected Vector3 m_EffectPos;
    protected bool m_bCri;

    public bool bBaseSkill = false; //로컬초인권정보이용으로 스킬 이펙트 처리시 베이스 공격 스킬인지 확인 로칼유저 카메라변경

    protected GameObject m_SkillEffect = null;//삼각뿔 이펙트 새로 생길때 이전 이펙트 해제 하는 용도
    public bool bImmediately = true;

    protected bool isUserPc = true;
    /// <summary>
    /// Damage multiplier sent with each hit: 2 on a critical, otherwise 1.
    /// </summary>
    protected int m_CriMultifly = 1;

    string m_SkillName = "skill";

    protected StringBuilder strBuilder = new StringBuilder();

    /// <summary>
    /// Scratch list subclasses fill with the actors hit on one tick.
    /// </summary>
    protected List<Actor> actorList = new List<Actor>();


    /// <summary>
    /// Returns the skill's duration; the base returns 0 and subclasses return their total attack
    /// time. info must be loaded before CameraEventStart and EffectShow, which both read it.
    /// </summary>
    public virtual float Init(Actor aattacker, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        attacker = aattacker;
        target = aTarget;

        // isUserPc starts true and is only ever cleared here.
        if (attacker.actorType != eActorType.PC)
            isUserPc = false;

        skillID = aSkillID;
        info = SummonsSkillProto.GetInfo(skillID);
        damage = info.m_Damage;
        m_SlotNo = SlotNo;
        m_EffectPos = effectPos;
        m_SkillName = info.m_Name;
        m_bCri = bCri;

        if (m_bCri == true)
            m_CriMultifly = 2;
        else
            m_CriMultifly = 1;

        CameraEventStart();
        EffectShow();

        actorList.Clear();

        return 0f;
    }

    /// <summary>
    /// An effect name of "0" means no effect. PC skills load from the summon-skill folder or
    /// bundle, others from the monster folder or FX bundle; the object is spawned through
    /// EffectPool at m_EffectPos with the attacker's rotation and kept in m_SkillEffect for
    /// OnDestroy.
    /// </summary>
    public virtual void EffectShow()
    {
        if (info.m_EffectName != "0")
        {
            GameObject EffectObj = null;

            AssetBundle bundle = null;

            if (BundleDownLoader.isUseBundle == false)
            {
                if (isUserPc == true)
                {
                    strBuilder.Length = 0;
                    strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/SummonSkill/{0}.prefab", info.m_EffectName);
                    EffectObj = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
                }
                else
                {
                    strBuilder.Length = 0;
                    strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Monster/{0}.prefab", info.m_EffectName);
                    EffectObj = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
                }
            }
            else
            {
                if (isUserPc == true)
                    bundle = BundleDownLoader.GetBundleFromFile("FX_SummonSkill.assetBundle");
                else
                    bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");

                EffectObj = bundle.Load(info.m_EffectName, typeof(GameObject)) as GameObject;
            }            
            m_SkillEffect = EffectPool.Create(EffectObj, m_EffectPos, attacker.myTransform.rotation);
        }
    }

    /// <summary>
    /// Switches the camera only for the local player's own non-critical base skill when the
    /// character has no AI; the cast assumes the attacker is a CharacterControl.
    /// </summary>
    protected virtual void CameraEventStart()
    {
        if (attacker.isMine && isUserPc == true && bBaseSkill == true && !m_bCri)
        {
            if ((attacker as CharacterControl).ai == null) // 자동사냥 아닐때
                SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Projectile_1);
        }
    }

    protected virtual void CameraEventEnd()
    {
        if (attacker.isMine && isUserPc == true && bBaseSkill == true && !m_bCri)
        {
            if ((attacker as CharacterControl).ai == null) // 자동사냥 아닐때
                SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Projectile_2);
        }
    }

    /// <summary>
    /// Returns true while the skill should keep running; the base ends it at once.
    /// </summary>
    public virtual bool UpdateFrame(float deltaTime)
    {
        return false;
    }
    /// <summary>
    /// Pops one projectile from the pool for its proto type, using the PvP manager's pools in PvP
    /// mode and the game manager's otherwise. Each starts at m_EffectPos with the attacker's
    /// rotation, turned by angle degrees about its up axis; unknown types spawn nothing. Homing
    /// shots aim at the attacker's action target, while indirect shots use the attacker-to-target
    /// distance, so target must be set for type 4.
    /// </summary>
    public void SetProjectile(float angle)
    {
        ProjectileProtoInfo projInfo = ProjectileProto.GetInfo(info.m_ProjectileID);

        switch (projInfo.m_Type)
        {
            case 1://1. 평범한 직선
                ProjectileSkill Proj1 = null;
                if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
                    Proj1 = GameMgr.Instance.projectileSkillPool.pop() as ProjectileSkill;
                else
                    Proj1 = PvpMgr.Instance.projectileSkillPool.pop() as ProjectileSkill;

                Proj1.gameObject.SetActive(true);
                Proj1.m_Trans.position = m_EffectPos;
                Proj1.m_Trans.rotation = attacker.myTransform.rotation;
                Proj1.m_Trans.Rotate(Vector3.up, angle);
                Proj1.InitProjectile(attacker, Proj1.gameObject.transform.forward, projInfo, damage, skillID, m_SlotNo, m_bCri);
                break;
            case 2://2. 유도
                ProjectileInduce Proj2 = null;
                if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
                    Proj2 = GameMgr.Instance.projectileInducePool.pop() as ProjectileInduce;
                else
                    Proj2 = PvpMgr.Instance.projectileInducePool.pop() as ProjectileInduce;
                Proj2.gameObject.SetActive(true);
                Proj2.m_Trans.position = m_EffectPos;
                Proj2.m_Trans.rotation = attacker.myTransform.rotation;
                Proj2.m_Trans.Rotate(Vector3.up, angle);
                Proj2.InitProjectile(attacker, attacker.m_ActionTarget, info.m_ProjectileID, info.m_ID, AttackType.AttackType_Skill,m_SlotNo, m_bCri);
                break;
            case 3://3. ★관통형
                ProjectilePass Proj3 = null;
                if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
                    Proj3 = GameMgr.Instance.projectilePassPool.pop() as ProjectilePass;
                else
                    Proj3 = PvpMgr.Instance.projectilePassPool.pop() as ProjectilePass;
                Proj3.gameObject.SetActive(true);
                Proj3.m_Trans.position = m_EffectPos;
                Proj3.m_Trans.rotation = attacker.myTransform.rotation;
                Proj3.m_Trans.Rotate(Vector3.up, angle);
                Proj3.InitProjectile(attacker, Proj3.gameObject.transform.forward, projInfo, damage, skillID, m_SlotNo, m_bCri);
                break;
            case 4://4. 인다이렉트
                ProjectileArc Proj4 = null;
                if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
                    Proj4 = GameMgr.Instance.projectileArcPool.pop() as ProjectileArc;
                else
                    Proj4 = PvpMgr.Instance.projectileArcPool.pop() as ProjectileArc;
                Proj4.gameObject.SetActive(true);
                Proj4.m_Trans.position = m_EffectPos;
                Proj4.m_Trans.rotation = attacker.myTransform.rotation;
                Proj4.m_Trans.Rotate(Vector3.up, angle);
                Proj4.InitProjectile(attacker, Proj4.gameObject.transform.forward, Vector3.Distance(attacker.myTransform.position, target.myTransform.position), info.m_ProjectileID, damage, skillID, m_SlotNo, m_bCri);
                break;
        }
    }
    /// <summary>
    /// &amp;&amp; binds before ||, so the effect goes back to the pool when it exists and the skill
    /// was cancelled, or whenever the skill is a trap; otherwise it is not restored here. The
    /// camera event always runs.
    /// </summary>
    public virtual void OnDestroy(bool bCancel)
    {
        if (m_SkillEffect != null && bCancel != false || info.m_Type == (int)eSkillType.ST_InstallTrap)
        {
            EffectPool.Restore(m_SkillEffect, 0f);
            m_SkillEffect = null;
        }
        CameraEventEnd();
    }
    public virtual void OnTrigerEnter(Actor EnterActor)
    {
    }
    public virtual void OnTargetReached()
    {
    }
}

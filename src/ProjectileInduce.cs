/*
 * Flies a projectile that homes on a target fixed at launch. When it comes within 0.5 units, it
 * reports either a normal attack with damage computed on this client or a skill attack.
 * InitProjectile sets the attacker, target, attack type, timings and pooled effects; FixedUpdate
 * then steers it on each physics tick until it hits, its lifetime ends or the target is gone.
 * DeleteObject hands the effects back to EffectPool and returns the component to the game or PvP
 * pool, and LoadPrefab caches the effect prefabs.
 */
using System.Text;
using UnityEngine;
using ProtoData;
using ZenriMex;

public class ProjectileInduce : MonoBehaviour
{
    private Actor m_Attacker;
    private Actor m_Target;
    private Vector3 m_Dir;
    private Vector3 m_TargetPos;
    private bool m_isTargetPc;
    private int m_SkillID;
    private float m_PassTime;
    /// <summary>
    /// Lifetime in seconds; InitProjectile overwrites this default with the proto's millisecond
    /// value divided by 1000.
    /// </summary>
    private float m_EndTime = 5.0f;
    private float m_Speed = 8.0f;
    /// <summary>
    /// Chooses between the normal-attack damage packet and a skill attack on hit.
    /// </summary>
    private AttackType m_AttackType;
    /// <summary>
    /// Set after a hit so later ticks skip steering and reporting.
    /// </summary>
    private bool m_bHited;
    private int m_CriMultifly;

    public Transform m_Trans;
    private Transform m_HeadEffectTrans;
    private GameObject m_HeadEffect;
    private GameObject m_TailEffect;

    private int m_SlotNo;

    private static StringBuilder strBuilder = new StringBuilder();

    void Awake()
    {
        m_Trans = transform;
    }

    void FixedUpdate()
    {
        // A null target ends the flight at once; no new target is ever searched for.
        if (m_Target == null)
        {
            DeleteObject();
            return;
        }

        // The lifetime counts from InitProjectile with no delay: with an m_LifeTime of 3000 the
        // object is removed once m_PassTime reaches 3 s.
        m_PassTime += Time.fixedDeltaTime;

        if (m_PassTime >= m_EndTime)
        {
            DeleteObject();
            return;
        }
       
        if (m_bHited)
        {
            return;
        }

        // Re-aims every tick at the target's current centre. Example: speed 8 with a 0.02 s step
        // moves 0.16 units per tick.
        m_TargetPos = m_Target.CenterPosition;

        m_Dir = m_TargetPos - m_Trans.position;

        Vector3 deltaPos = m_Dir.normalized * Time.fixedDeltaTime * m_Speed;

        m_Trans.position += deltaPos;

        if (m_HeadEffect != null)
        {
            // Only the horizontal heading is turned, because the look point keeps the effect's own
            // height.
            m_HeadEffectTrans.LookAt(new Vector3(m_TargetPos.x, m_HeadEffectTrans.position.y, m_TargetPos.z));
        }

        if (Actor.Distance(m_Target, m_Trans.position) <= 0.5)
        {
            if (m_Attacker != null)
            {
                // The hit is reported by the host when the target is a PC, by the attacker's
                // owning client when it is not, and unconditionally in town mode.
                if ((m_isTargetPc && ZenriMexMgr.IsHost)
                    || (!m_isTargetPc && m_Attacker.isMine)
                    || (ZenriMexMgr.ModeID == ClientMode.InTown))
                {
                    // A normal attack computes damage locally from the target's DEF, its Boss
                    // status and its element, then sends the target uid, the damage and the attack
                    // type to the server.
                    if (m_AttackType == AttackType.AttackType_Normal)
                    {
                        bool bGuardCri = false;
                        bool bCri = false;
                        int attacktype = 0;

                        int damage = m_Attacker.CalcDamage(m_Target.DEF, out bGuardCri, m_Target.actorType == eActorType.Boss, m_Target.Element, out attacktype, out bCri);

                        m_Attacker.Send((ushort)eActorSRFC.ProjectileNormalAttack, Target.Server, new object[] { m_Target.uid, damage, attacktype });
                    }
                    else
                    {
                        // A skill attack leaves the damage to SendSkillAttack and passes the crit
                        // multiplier with the single target.
                        m_Attacker.SendSkillAttack(m_SkillID, m_SlotNo, m_CriMultifly, true, m_Target);
                    }
                }
            }

            // The projectile is removed whether or not this client reported the hit.
            DeleteObject();
            m_bHited = true;
        }
    }

    /// <summary>
    /// Resets per-flight state for a pooled instance. Target must be non-null, because its actor
    /// type is read immediately.
    /// </summary>
    public void InitProjectile(Actor attacker, Actor Target, int projectileID, int SkillID, AttackType aType, int SlotNo, bool bCri)
    {
        m_Attacker = attacker;
        m_Target = Target;
        m_PassTime = 0.0f;
        m_SkillID = SkillID;
        m_AttackType = aType;
        m_SlotNo = SlotNo;

        m_bHited = false;

        // Fixed at launch; decides which client reports the hit.
        if (m_Target.actorType == eActorType.PC)
        {
            m_isTargetPc = true;
        }
        else
        {
            m_isTargetPc = false;
        }

        // The crit multiplier is 2 on a critical and 1 otherwise.
        if (bCri)
        {
            m_CriMultifly = 2;
        }
        else
        {
            m_CriMultifly = 1;
        }

        // With no proto info, lifetime and speed keep their defaults or the values from the
        // previous flight.
        ProjectileProtoInfo info = ProjectileProto.GetInfo(projectileID);

        if (info != null)
        {
            // Milliseconds to seconds: 1500 becomes 1.5 s.
            m_EndTime = (float)(((float)info.m_LifeTime)/1000.0f);

            m_Speed = info.m_Speed;

            if (info.m_HeadEffectName != "0")
            {
                m_HeadEffect = EffectPool.Create(LoadPrefab(info.m_HeadEffectName));

                // If EffectPool.Create returns null, nothing is parented; FixedUpdate and
                // DeleteObject both skip a null effect.
                if (m_HeadEffect != null)
                {
                    m_HeadEffectTrans = m_HeadEffect.transform;

                    m_HeadEffectTrans.parent = m_Trans;
                    m_HeadEffectTrans.localPosition = Vector3.zero;
                    m_HeadEffectTrans.localRotation = Quaternion.identity;
                }
            }

            if (info.m_TailEffectName != "0")
            {
                m_TailEffect = EffectPool.Create(LoadPrefab(info.m_TailEffectName));

                if (m_TailEffect != null)
                {
                    m_TailEffect.transform.parent = m_Trans;
                    m_TailEffect.transform.localPosition = Vector3.zero;
                    m_TailEffect.transform.localRotation = Quaternion.identity;
                }
            }
        }
    }

    /// <summary>
    /// Looks the prefab up in PrefabPool's cache. On a miss it loads it from the FX asset bundle or
    /// from the projectile prefab folder under the resource root, then caches it under the same
    /// name.
    /// </summary>
    GameObject LoadPrefab(string name)
    {
        GameObject obj = PrefabPool.instance.GetPrefab(name);

        if (obj == null)
        {
            if (BundleDownLoader.isUseBundle)
            {
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");

                obj = bundle.Load(name, typeof(GameObject)) as GameObject;
            }
            else
            {
                // Resets the shared static builder before formatting.
                strBuilder.Length = 0;

                strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/{0}.prefab", name);

                obj = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
            }

            PrefabPool.instance.AddPrefab(name, obj);
        }

        return obj;
    }

    /// <summary>
    /// Restores and nulls both effects, deactivates the object, then pushes it to PvpMgr's pool in
    /// PvP mode or to GameMgr's pool otherwise.
    /// </summary>
    void DeleteObject()
    {
        if (m_HeadEffect != null)
        {
            EffectPool.Restore(m_HeadEffect, 0f);

            m_HeadEffect = null;
        }

        if (m_TailEffect != null)
        {
            EffectPool.Restore(m_TailEffect, 0f);

            m_TailEffect = null;
        }

        gameObject.SetActive(false);

        if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
        {
            GameMgr.Instance.projectileInducePool.push(this);
        }
        else
        {
            PvpMgr.Instance.projectileInducePool.push(this);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // Touching a collider on layer 9 ends the flight with no damage.
        if (col.gameObject.layer == 9)
        {
            DeleteObject();
            return;
        }
    }
}

/*
 * Flies a skill projectile in a straight line and reports a skill attack on the first living enemy
 * it touches, then returns to its pool. InitProjectile sets the direction, lifetime, speed and
 * pooled effects. FixedUpdate moves it each physics tick and removes it when its lifetime is up,
 * while OnTriggerEnter handles a hit or a layer 9 stop. m_bHited keeps later contacts from hitting
 * again.
 */
using System.Text;
using UnityEngine;
using ProtoData;
using ZenriMex;

public class ProjectileSkill : MonoBehaviour
{
	private Actor m_Attacker;

    private Vector3 m_Dir;
    /// <summary>
    /// Chooses which client reports the hit; InitProjectile sets it from the attacker's type.
    /// </summary>
    private bool m_isTargetPc;
    private int m_SkillID;

    private float m_PassTime;
    private float m_Speed = 10;
    private float m_EndTime = 5;

    private int m_CriMultifly;

    public Transform m_Trans;
    private GameObject m_HeadEffect;
    private GameObject m_TailEffect;

    private int m_SlotNo;

    /// <summary>
    /// Set after the first hit; InitProjectile clears it.
    /// </summary>
    private bool m_bHited;

    private static StringBuilder strBuilder = new StringBuilder();

    void Awake()
    {
        m_Trans = transform;
    }

    void FixedUpdate()
    {
        m_PassTime += Time.fixedDeltaTime;

        if (m_PassTime >= m_EndTime)
        {
            DeleteObject();
        }

        // Constant speed along a fixed direction. Example: speed 10 with a 0.02 s step moves 0.2
        // units per tick.
        Vector3 deltaPos = m_Dir.normalized * Time.fixedDeltaTime * m_Speed;
            
        m_Trans.position += deltaPos;
    }

    /// <summary>
    /// Resets per-flight state for a pooled instance. With null projectileInfo, lifetime and speed
    /// keep their defaults or the previous flight's values.
    /// </summary>
    public void InitProjectile(Actor Attacker, Vector3 dir, ProjectileProtoInfo projectileInfo, int damage, int SkillID, int SlotNo, bool bCri)
    {
        m_Attacker = Attacker;
        m_Dir = dir.normalized;
        m_PassTime = 0f;
        m_SkillID = SkillID;
        m_SlotNo = SlotNo;

        m_bHited = false;

        // The crit multiplier is 2 on a critical and 1 otherwise.
        if (bCri)
        {
            m_CriMultifly = 2;
        }
        else
        {
            m_CriMultifly = 1;
        }

        // The flag is the inverse of the attacker's type: a PC's projectile counts as aimed at
        // non-PCs.
        if (m_Attacker.actorType == eActorType.PC)
        {
            m_isTargetPc = false;
        }
        else
        {
            m_isTargetPc = true;
        }

        if (projectileInfo != null)
        {
            // Milliseconds to seconds: 1200 becomes 1.2 s.
            m_EndTime = (float)(((float)projectileInfo.m_LifeTime) / 1000.0f);

            m_Speed = projectileInfo.m_Speed;

            // 이펙트

            if (projectileInfo.m_HeadEffectName != "0")
            {
                m_HeadEffect = EffectPool.Create(LoadPrefab(projectileInfo.m_HeadEffectName));

                Transform t = m_HeadEffect.transform;

                t.parent = m_Trans;
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
            }

            if (projectileInfo.m_TailEffectName != "0")
            {
                m_TailEffect = EffectPool.Create(LoadPrefab(projectileInfo.m_TailEffectName));

                m_TailEffect.transform.parent = m_Trans;
                m_TailEffect.transform.localPosition = Vector3.zero;
                m_TailEffect.transform.localRotation = Quaternion.identity;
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
                strBuilder.Length = 0;

                strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/{0}.prefab", name);

                obj = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
            }

            PrefabPool.instance.AddPrefab(name, obj);
        }

        return obj;
    }
    
    void OnTriggerEnter(Collider col)
    {
        // Only the first qualifying contact counts.
        if (m_bHited)
        {
            return;
        }

        if (col.gameObject.layer == 9)
        {
            DeleteObject();
            return;
        }

        Actor tempActor = col.gameObject.GetComponent<Actor>();

        // Colliders without an Actor and dead actors are passed through without ending the flight.
        if (tempActor == null)
        {
            return;
        }

        if (tempActor.CurStateID == eActorStateID.Die)
        {
            return;
        }

        if (m_Attacker != null)
        {
            // Non-enemies are passed through; the flight ends only on an enemy.
            if (m_Attacker.IsEnemy(tempActor))
            {
                // The hit is reported by the host when m_isTargetPc is set, by the attacker's
                // owning client when it is not, and unconditionally in town mode.
                if ((m_isTargetPc && ZenriMexMgr.IsHost)
                    || (!m_isTargetPc && m_Attacker.isMine)
                    || (ZenriMexMgr.ModeID == ClientMode.InTown))
                {
                    m_Attacker.SendSkillAttack(m_SkillID, m_SlotNo, m_CriMultifly, true, tempActor);
                }

                // Removed whether or not this client reported the hit.
                DeleteObject();
                m_bHited = true;
            }
        }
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
            GameMgr.Instance.projectileSkillPool.push(this);
        }
        else
        {
            PvpMgr.Instance.projectileSkillPool.push(this);
        }
    }
}

/*
 * Moves a piercing skill projectile in a straight line and damages every enemy it passes through,
 * each at most once per flight. OnTriggerEnter gathers colliders into m_ColList, and about every
 * 0.1 s FixedUpdate calls SendAttackDamage, which turns new, living enemies into one batched
 * SendSkillAttack call. When the lifetime ends or a layer 9 collider is touched, DeleteObject
 * deactivates the object; OnDisable then sends any colliders still waiting before the object goes
 * back to its pool. InitProjectile clears the lists and sets the direction, timings and effects
 * before each reuse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ProtoData;
using ZenriMex;

public class ProjectilePass : MonoBehaviour
{
	private Actor m_Attacker;

    private Vector3 m_Dir;
    /// <summary>
    /// Enemies gathered for the current send; cleared after each send.
    /// </summary>
    private List<Actor> m_TargetActorList = new List<Actor>();
    /// <summary>
    /// Chooses which client reports hits; InitProjectile sets it from the attacker's type.
    /// </summary>
    private bool m_isTargetPc;

    private float m_PassTime;
    private float m_Speed = 10;
    private float m_EndTime = 5;

    private int m_CriMultifly;

    /// <summary>
    /// Uids already damaged this flight, so no actor is hit twice.
    /// </summary>
    private List<uint> m_HitedActorIDs = new List<uint>();

    public Transform m_Trans;
    private GameObject m_HeadEffect;
    private GameObject m_TailEffect;
    private int m_SkillID;
    private int m_SlotNo;

    /// <summary>
    /// Time accumulated toward the next 0.1 s batch.
    /// </summary>
    private float m_ColTime;
    /// <summary>
    /// Colliders entered since the last send that found targets.
    /// </summary>
    private List<Collider> m_ColList = new List<Collider>();

    private static StringBuilder strBuilder = new StringBuilder();

    void Awake()
    {
        m_Trans = transform;
    }

    void OnDestory()
    {
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// DeleteObject's SetActive(false) leads here, so colliders entered since the last batch still
    /// deal damage.
    /// </summary>
    public void OnDisable()
    {
        SendAttackDamage();
    }

    void FixedUpdate()
    {
        m_PassTime += Time.fixedDeltaTime;

        if (m_PassTime >= m_EndTime)
        {
            DeleteObject();
            return;
        }

        // Constant speed along a fixed direction. Example: speed 10 with a 0.02 s step moves 0.2
        // units per tick.
        Vector3 deltaPos = m_Dir.normalized * Time.fixedDeltaTime * m_Speed;
            
        m_Trans.position += deltaPos;

        m_ColTime += Time.fixedDeltaTime;

        // With a 0.02 s step this runs roughly every fifth tick; any time beyond 0.1 s is dropped
        // by resetting to 0.
        if (m_ColTime >= 0.1f)
        {
            m_ColTime = 0;

            SendAttackDamage();
        }
    }

    void SendAttackDamage()
    {
        // Without an attacker nothing is sent, and the collected colliders are kept.
        if (m_Attacker == null)
            return;

        for (int i = 0; i < m_ColList.Count; ++i)
        {
            Actor actor = m_ColList[i].gameObject.GetComponent<Actor>();

            // Skips colliders without an Actor, dead actors, actors already hit and actors that
            // are not enemies.
            if (actor != null && actor.CurStateID != eActorStateID.Die && m_HitedActorIDs.Contains(actor.uid) == false)
            {
                if (m_Attacker.IsEnemy(actor))
                {
                    m_TargetActorList.Add(actor);
                    // Recorded before the reporting check, so the actor counts as hit on this
                    // client even if this client does not send.
                    m_HitedActorIDs.Add(actor.uid);
                }
            }
        }

        // Returns before clearing, so the collected colliders are scanned again on the next pass.
        if (m_TargetActorList.Count == 0)
            return;

        // Sent by the host when m_isTargetPc is set, by the attacker's owning client when it is
        // not, and unconditionally in town mode.
        if ((m_isTargetPc && ZenriMexMgr.IsHost)
            || (!m_isTargetPc && m_Attacker.isMine)
            || (ZenriMexMgr.ModeID == ClientMode.InTown))
        {
            m_Attacker.SendSkillAttack(m_SkillID, m_SlotNo, m_CriMultifly, true, m_TargetActorList);
        }

        m_ColList.Clear();
        m_TargetActorList.Clear();
    }

	/// <summary>
	/// Resets per-flight state for a pooled instance. projectileInfo must be non-null, because its
	/// fields are read unconditionally.
	/// </summary>
	public void InitProjectile(Actor Attacker, Vector3 dir, ProjectileProtoInfo projectileInfo, int damage, int SkillID, int SlotNo, bool bCri)
	{
		m_Attacker = Attacker;
        m_Dir = dir.normalized;
        m_PassTime = 0f;
        m_SkillID = SkillID;
        m_SlotNo = SlotNo;

        // Clears the hit memory so the new flight can hit actors again.
        m_HitedActorIDs.Clear();

        m_ColTime = 0;
        m_ColList.Clear();
        m_TargetActorList.Clear();

        if (bCri)
        {
            m_CriMultifly = 2;
        }
        else
        {
            m_CriMultifly = 1;
        }

        // The flag is the inverse of the attacker's type: a PC's projectile counts as aimed at
        // non-PCs, and any other attacker's as aimed at PCs.
        if (m_Attacker.actorType == eActorType.PC)
        {
            m_isTargetPc = false;
        }
        else
        {
            m_isTargetPc = true;
        }

        // Milliseconds to seconds: 2000 becomes 2 s.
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
            GameMgr.Instance.projectilePassPool.push(this);
        }
        else
        {
            PvpMgr.Instance.projectilePassPool.push(this);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // A layer 9 collider ends the flight; DeleteObject's deactivation still sends any pending
        // hits.
        if (col.gameObject.layer == 9)
        {
            DeleteObject();
            return;
        }

        // Each collider is queued once; a repeated entry is ignored.
        if (!m_ColList.Contains(col))
        {
            m_ColList.Add(col);
        }
    }
}

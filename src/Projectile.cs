/*
 * Defines two pooled projectiles. Projectile homes on a target actor each physics step; on
 * reaching or touching it, it fires an attack collider for the attacker and returns itself and its
 * effect to the effect pool. If the target dies or vanishes, it flies straight on and is returned
 * after a delay. ProjectileArc flies a curved path over a fixed time, gathers the attacker's
 * enemies near the landing point, sends one skill attack from a single client, and returns itself
 * to the game or PvP arc pool. Both load effect prefabs through the prefab pool, falling back to a
 * bundle or an asset path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenriMex;

public class Projectile : MonoBehaviour
{
    public float m_Speed = 8.0f;
    public GameObject AttackColliderPrefab;

    /// <summary>
    /// The uid is resolved to an actor only at hit time. If the attacker is gone by then, no attack
    /// is sent, but the projectile is still removed.
    /// </summary>
    private UInt32 m_AttackerUid;
    private Actor m_Target = null;
    private byte m_MotionID = 1;
    private Vector3 m_Dir;
    private Vector3 m_TargetPos;
    public Transform m_Trans;
    private AttackCollider m_AttackCollider = null;
    /// <summary>
    /// Marks a projectile already handed back to the pool. Once set, FixedUpdate only drifts it
    /// along the last direction and OnTriggerEnter ignores further contacts, so one projectile
    /// cannot hit twice.
    /// </summary>
    private bool m_bDestroy = false;
    GameObject m_EffectObj = null;

    /// <summary>
    /// This builder is shared by all instances and reused across calls. Each use resets Length to 0
    /// first, so old text never leaks into the next path.
    /// </summary>
    static System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
    void Awake()
    {
        m_Trans = transform;
        m_bDestroy = false;

        // The attack collider is created once per instance, parented to the projectile and kept
        // inactive until a hit calls SetActive on it. It survives pooled reuse.
        if (m_AttackCollider == null)
        {
            GameObject _obj = Instantiate(AttackColliderPrefab, m_Trans.position, Quaternion.identity) as GameObject;
            _obj.transform.parent = m_Trans;
            m_AttackCollider = _obj.GetComponent<AttackCollider>();
            _obj.SetActive(false);
        }
    }

    void OnEnable()
    {
        // Pooled projectiles are re-enabled rather than recreated, so the flag is cleared here as
        // well as in InitProjectile.
        m_bDestroy = false;        
    }

    void FixedUpdate()
    {
        if (m_bDestroy == true)
        {            
            m_Trans.Translate(m_Dir.normalized * m_Speed * Time.fixedDeltaTime, Space.World);
            return;
        }

        // When the target is lost, the effect goes back to the pool after 3 seconds and the
        // projectile after 3.1. Meanwhile the branch above keeps it moving along the last m_Dir.
        if(m_Target == null ||
            m_Target.CurStateID == eActorStateID.Die)
        {
            DestroyProjectile(3.0f);
            m_bDestroy = true;
            return;
        }

        m_TargetPos = m_Target.CenterPosition;
        m_Trans.LookAt(m_TargetPos);

        m_Dir = m_TargetPos - m_Trans.position;
        m_Trans.Translate(m_Dir.normalized * m_Speed * Time.fixedDeltaTime, Space.World);

        // Coming within 0.5 units of the target's center counts as a hit. Only the attacker's own
        // client (isMine) activates the collider, but every client removes the projectile. At
        // speed 8 and a 0.02 s fixed step, it moves 0.16 per step, so it cannot jump past the 0.5
        // radius.
        if (Vector3.Distance(m_Target.CenterPosition, m_Trans.position) <= 0.5)
        {
            int _skillpushID = 2;
            Actor _attacker = Actor.FIndActor(m_AttackerUid);
            if (_attacker != null && _attacker.isMine == true)
            {
                m_AttackCollider.SetActive(_attacker, _skillpushID, m_Target.uid, 0.05f, m_MotionID);
            }

            DestroyProjectile(0.0f);
            m_bDestroy = true;
        }
    }

    /// <summary>
    /// Checks the prefab pool first. On a miss, it loads from FX.assetBundle or from the Projectile
    /// folder under the bundle resource root, and adds only a non-null result to the pool.
    /// </summary>
    private GameObject LoadPrefab(string name)
    {
        GameObject _obj = PrefabPool.instance.GetPrefab(name);

        if (_obj == null)
        {
            if (BundleDownLoader.isUseBundle == true)
            {
                var assetBundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                _obj = assetBundle.Load(name, typeof(GameObject)) as GameObject;
            }
            else
            {
                strBuilder.Length = 0;
                strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/{0}.prefab", name);
                _obj = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
            }

            if (_obj != null)
            {
                PrefabPool.instance.AddPrefab(name, _obj);
            }
        }

        return _obj;
    }

    /// <summary>
    /// Needs m_Trans set by Awake and a non-null Target, since both are read immediately.
    /// </summary>
    public void InitProjectile(UInt32 AttackerUid, Actor Target, byte MotionID, Vector3 Pos, Quaternion rot)
    {
        m_AttackerUid = AttackerUid;
        m_Target = Target;
        m_MotionID = MotionID;
        m_bDestroy = false;

        m_TargetPos = m_Target.CenterPosition;
        m_Dir = m_TargetPos - m_Trans.position;

        // MotionID picks the bullet effect. 1 and any unlisted value use Bullet_Magic_01, 2 and 3
        // use Bullet_Magic_02, and 4 uses Bullet_Magic_03.
        switch (MotionID)
        {
            case 1://Monster1Magic02:
                m_EffectObj = EffectPool.Create(LoadPrefab("Bullet_Magic_01"), Pos, rot);
                break;
            case 2://Monster2Magic01:
            case 3://Monster3Magic01:
                m_EffectObj = EffectPool.Create(LoadPrefab("Bullet_Magic_02"), Pos, rot);
                break;
            case 4://HeroMagic02:
                m_EffectObj = EffectPool.Create(LoadPrefab("Bullet_Magic_03"), Pos, rot);
                break;
            default:
                m_EffectObj = EffectPool.Create(LoadPrefab("Bullet_Magic_01"), Pos, rot);
                break;
        }

        if (m_EffectObj != null)
        {
            // Parenting makes the effect follow the projectile. It is still returned to the pool
            // separately in DestroyProjectile.
            m_EffectObj.transform.parent = m_Trans;
        }
    }

    private void DestroyProjectile(float DelaySec)
    {
        // The projectile is restored 0.1 s after its effect. With DelaySec 3, the effect goes back
        // at 3 s and the projectile at 3.1 s.
        EffectPool.Restore(this.gameObject, DelaySec + 0.1f);

        if (m_EffectObj != null)
        {
            EffectPool.Restore(m_EffectObj, DelaySec);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (m_bDestroy == true)
        {
            return;
        }

        // Touching layer 9 ends the projectile and spawns a Hit_Light_01 effect at its position,
        // with no attack. This path loads from the Battle folder rather than the Projectile
        // folder.
        if (col.gameObject.layer == 9)
        {
            DestroyProjectile(0.0f);
            m_bDestroy = true;

            GameObject _obj = PrefabPool.instance.GetPrefab("Hit_Light_01");

            if (_obj == null)
            {
                if (BundleDownLoader.isUseBundle == true)
                {
                    var assetBundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                    _obj = assetBundle.Load("Hit_Light_01", typeof(GameObject)) as GameObject;
                }
                else
                {
                    strBuilder.Length = 0;
                    strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Battle/{0}.prefab", "Hit_Light_01");
                    _obj = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
                }

                PrefabPool.instance.AddPrefab("Hit_Light_01", _obj);
            }

            EffectPool.Create(_obj, m_Trans.position, Quaternion.identity);
        }
        else
        {
            // Touching the target counts as a hit, like the distance check. Here, though, any
            // attacker that can be found fires the collider, with no isMine check.
            Actor _actor = col.gameObject.GetComponent<Actor>();
            
            if (_actor != null && _actor == m_Target)
            {
                int _skillpushID = 2;
                Actor _attacker = Actor.FIndActor(m_AttackerUid);
                if(_attacker != null)
                {
                    m_AttackCollider.SetActive(_attacker, _skillpushID, m_Target.uid, 0.05f, m_MotionID);
                }

                DestroyProjectile(0.0f);
                m_bDestroy = true;
            }
        }
    }
}

/// <summary>
/// Pooled arcing projectile. InitProjectile must run before the first FixedUpdate, because
/// FixedUpdate reads the start time and arc vectors it sets.
/// </summary>
public class ProjectileArc : MonoBehaviour
{
    Actor m_Attacker = null;
    bool m_isTargetPc = false;
    Vector3 m_Center;
    /// <summary>
    /// These hold the start and end points relative to m_Center. Slerping these relative vectors,
    /// rather than world positions, is what bends the path.
    /// </summary>
    Vector3 m_RiseRelCenter;
    Vector3 m_SetRelCenter;
    /// <summary>
    /// The hit radius around the landing point. m_JourneyTime below is the flight time in seconds.
    /// </summary>
    float m_Radius = 3f;

    float m_StartTime;
    float m_JourneyTime = 0.5f;

    public Transform m_Trans;
    GameObject m_HeadEffect;
    GameObject m_TailEffect;
    
    int m_SkillID = 0;
    int m_SlotNo = 0;
    /// <summary>
    /// The critical multiplier passed to SendSkillAttack: 2 when bCri is set, otherwise 1.
    /// </summary>
    int m_CriMultifly = 1;
    List<Actor> actorList = new List<Actor>();

    static System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
    void Awake()
    {
        m_Trans = transform;
    }

    void FixedUpdate()
    {
        // Progress runs from 0 toward 1 over m_JourneyTime. For example, 0.3 s after the start of
        // a 0.5 s journey, it is 0.6. Vector3.Slerp clamps values past 1, and the object is
        // removed on the step that reaches 1.
        float fracComplete = (Time.fixedTime - m_StartTime) / m_JourneyTime;
        // Slerp turns vectors about the origin, so the relative vectors are used and m_Center is
        // added back. With the center 1 unit below the midpoint, the path bulges upward between
        // start and end.
        m_Trans.position = Vector3.Slerp(m_RiseRelCenter, m_SetRelCenter, fracComplete);
        m_Trans.position += m_Center;

        if (fracComplete >= 1.0f)
        {
            if (m_Attacker != null)
            {
				// Only one client sends the attack. That is the host when the targets are PCs, or
				// the attacker's owner when a PC fired; in town mode, any client sends it.
				if ((m_isTargetPc && ZenriMexMgr.IsHost) || (!m_isTargetPc && m_Attacker.isMine) || ZenriMexMgr.ModeID == ClientMode.InTown)
				{
                    actorList.Clear();

                    // Every live actor that is an enemy of the attacker and within m_Radius of the
                    // landing point is collected. The list is cleared before and after use, so no
                    // actor carries over to another flight.
                    LinkedList<Actor>.Enumerator _iter = Actor.ActorListIter;
                    while(_iter.MoveNext())
                    {
                        Actor _actor = _iter.Current;
                        if(_actor != null)
                        {
                            if(m_Attacker.IsEnemy(_actor) == false)
                            {
                                continue;
                            }

                            if(Actor.Distance(_actor, m_Trans.position) > m_Radius)
                            {
                                continue;
                            }

                            actorList.Add(_actor);
                        }
                    }
					
                    // One call sends all the gathered targets, even when the list is empty.
                    m_Attacker.SendSkillAttack(m_SkillID, m_SlotNo, m_CriMultifly, true, actorList);
					
					actorList.Clear();
				}
                
            }

            DeleteObject();
        }
    }

    /// <summary>
    /// Uses the same pool-then-load lookup and Projectile folder as Projectile's version.
    /// </summary>
    private GameObject LoadPrefab(string name)
    {
        GameObject _obj = PrefabPool.instance.GetPrefab(name);

        if (_obj == null)
        {
            if (BundleDownLoader.isUseBundle == true)
            {
                var assetBundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                _obj = assetBundle.Load(name, typeof(GameObject)) as GameObject;
            }
            else
            {
                strBuilder.Length = 0;
                strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/{0}.prefab", name);
                _obj = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
            }

            PrefabPool.instance.AddPrefab(name, _obj);
        }

        return _obj;
    }

    /// <summary>
    /// dir is normalized, so only distance sets the throw length. For example, start (0,0,0), dir
    /// (2,0,0) and distance 4 give end (4,0,0), center (2,-1,0), and relative vectors (-2,1,0) and
    /// (2,1,0).
    /// </summary>
    public void InitProjectile(Actor Attacker, Vector3 dir, float distance, int projectileID, int damage, int SkillID, int SlotNo, bool bCri)
    {
        m_Attacker = Attacker;

        m_SkillID = SkillID;
        m_SlotNo = SlotNo;

        Vector3 _start = m_Trans.position;
        Vector3 _end = _start + (dir.normalized * distance);

        // Calc Center of rotation
        m_Center = (_start + _end) * 0.5f;
        m_Center -= new Vector3(0.0f, 1.0f, 0.0f);

        // Calc relative center for managing rotation freely.
        m_RiseRelCenter = _start - m_Center;
        m_SetRelCenter = _end - m_Center;

        m_StartTime = Time.fixedTime;

		if(bCri == true)
			m_CriMultifly = 2;
		else
			m_CriMultifly = 1;

        // A PC attacker means the targets are not PCs, and the reverse. FixedUpdate uses this to
        // choose the sending client.
        if (m_Attacker.actorType == ZenriMex.eActorType.PC)
        {
            m_isTargetPc = false;
        }
        else
        {
            m_isTargetPc = true;
        }

        ProtoData.ProjectileProtoInfo _proInfo = ProtoData.ProjectileProto.GetInfo(projectileID);
        if (_proInfo != null)
        {
            // An effect name of "0" means no effect for that slot. Otherwise the effect is
            // parented at the projectile's origin with no local rotation, so it rides along the
            // arc.
            if (_proInfo.m_HeadEffectName != "0")
            {
                m_HeadEffect = EffectPool.Create(LoadPrefab(_proInfo.m_HeadEffectName));

                Transform _parenttrans = m_HeadEffect.transform;
                _parenttrans.parent = m_Trans;
                _parenttrans.localPosition = Vector3.zero;
                _parenttrans.localRotation = Quaternion.identity;
            }

            if (_proInfo.m_TailEffectName != "0")
            {
                m_TailEffect = EffectPool.Create(LoadPrefab(_proInfo.m_TailEffectName));
                m_TailEffect.transform.parent = m_Trans;
                m_TailEffect.transform.localPosition = Vector3.zero;
                m_TailEffect.transform.localRotation = Quaternion.identity;
            }
        }
    }

    private void DeleteObject()
    {
        if (m_HeadEffect != null)
        {
            EffectPool.Restore(m_HeadEffect, 0);
            m_HeadEffect = null;
        }

        if (m_TailEffect != null)
        {
            EffectPool.Restore(m_TailEffect, 0);
            m_TailEffect = null;
        }

        // Effects go back to the pool first. Then the object is deactivated and pushed into the
        // PvP arc pool in PvP games, or the game arc pool otherwise.
        this.gameObject.SetActive(false);

        if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
            GameMgr.Instance.projectileArcPool.push(this);
        else
            PvpMgr.Instance.projectileArcPool.push(this);
    }
}

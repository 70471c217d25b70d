/*
 * Fires a homing skill projectile that first slides from the attacker's centre to an offset point,
 * waits out a delay, then picks the nearest enemy and steers toward it until it is within 0.5
 * units. InitProjectile sets the attacker, the timings and the pooled head and tail effects.
 * FixedUpdate then runs the slide, the target pick, the steering and the hit report on each
 * physics tick. A hit, the end of its lifetime, finding no target or touching a layer 9 collider
 * sends it through DeleteObject, which hands the effects back to EffectPool and returns the
 * component to the game or PvP pool.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ProtoData;
using ZenriMex;

public class ProjectileDelayInduce : MonoBehaviour
{
    /// <summary>
    /// Shared scratch list that every instance uses to pass its single target to SendSkillAttack;
    /// it is cleared before and after each use.
    /// </summary>
    private static List<Actor> actorList = new List<Actor>();

	private Actor m_Attacker;
	private Actor m_Target;

    /// <summary>
    /// Start point of the opening slide, taken from the attacker's centre in InitProjectile.
    /// </summary>
    private Vector3 m_StartPos;
    private Vector3 m_OffsetPos;
    private Vector3 m_Dir;
    private Vector3 m_TargetPos;
    private bool m_isTargetPc;
    private int m_SkillID;

    /// <summary>
    /// Seconds since InitProjectile, summed in physics steps, and compared against m_DelayTime and
    /// then against m_DelayTime plus m_EndTime.
    /// </summary>
    private float m_PassTime;
    private float m_DelayTime;
    private float m_OffsetStartTime;
    /// <summary>
    /// Length of the opening slide in seconds. Example: 0.05 s after launch curTime is 0.5, so the
    /// projectile sits halfway between the start and offset points.
    /// </summary>
    private float m_OffsetTime = 0.1f;

    /// <summary>
    /// Lifetime after the delay, in seconds; InitProjectile replaces this default with the proto's
    /// millisecond lifetime divided by 1000.
    /// </summary>
    private float m_EndTime = 5.0f;
    private float m_Speed = 8.0f;

    private bool m_bOffsetEnd;
    private int m_CriMultifly;

    public Transform m_Trans;
    private Transform m_HeadEffectTrans;
    private GameObject m_HeadEffect;
    private GameObject m_TailEffect;

    private int m_SlotNo;

    /// <summary>
    /// Set after a hit so FixedUpdate stops at its first check until InitProjectile clears it
    /// again.
    /// </summary>
    private bool m_Hited;

    /// <summary>
    /// One builder shared by all instances for formatting prefab paths in LoadPrefab.
    /// </summary>
    private static StringBuilder strBuilder = new StringBuilder();

    void Awake()
    {
        m_Trans = transform;
    }

    void FixedUpdate()
    {
        if (m_Hited)
        {
            return;
        }

        float curTime = 0;

        if (!m_bOffsetEnd)
        {
            // Measured from fixed time, not from m_PassTime. Vector3.Lerp clamps t to 0..1, so a
            // step past 1 lands exactly on the offset point, and the flag then stops the slide.
            curTime = (Time.fixedTime - m_OffsetStartTime) / m_OffsetTime;

            m_Trans.position = Vector3.Lerp(m_StartPos, m_OffsetPos, curTime);
            if (curTime >= 1.0f)
            {
                m_bOffsetEnd = true;
            }
        }
        // The delay clock runs during the slide too; while the slide is unfinished, its Lerp sets
        // the position each tick before any steering step is added.
        m_PassTime += Time.fixedDeltaTime;

        if (m_PassTime < m_DelayTime)
        {
            return;
        }

        if (m_Target == null)
        {
            // Every bit set except the 256 bit; passed to FindActorByDistance together with the
            // Enemy target type.
            int targetAttr = -1 ^ 256;

            // The target is chosen once, on the first tick after the delay, and kept for the rest
            // of the flight.
            m_Target = m_Attacker.FindActorByDistance(eTargetType.Enemy, true, targetAttr);

            if (m_Target != null)
            {
                // Records whether the target is a PC, which decides below which client reports the
                // hit.
                if (m_Target.actorType == eActorType.PC)
                { 
                    m_isTargetPc = true;
                }
                else
                {
                    m_isTargetPc = false;
                }
            }
        }

        // If no enemy was found, the flight ends without damage.
        if (m_Target == null)
        {
            DeleteObject();
            return;
        }

        // Lifetime is measured after the delay, so total flight is delay plus m_EndTime. The tick
        // ends here once the object is back in the pool.
        if (m_PassTime >= m_EndTime + m_DelayTime)
        {
            DeleteObject();
            return;
        }

        // Re-aims every tick at the target's current centre, so it follows a moving target at
        // constant speed. Example: speed 8 with a 0.02 s step moves 0.16 units per tick.
        m_TargetPos = m_Target.CenterPosition;

        m_Dir = m_TargetPos - m_Trans.position;

        Vector3 deltaPos = m_Dir.normalized * Time.fixedDeltaTime * m_Speed;
            
        m_Trans.position += deltaPos;

        if (m_HeadEffect != null)
        {
            // The look point uses the effect's own height, so the head effect only turns around
            // the vertical axis.
            m_HeadEffectTrans.LookAt(new Vector3(m_TargetPos.x, m_HeadEffectTrans.position.y, m_TargetPos.z));
        }

        if (Actor.Distance(m_Target, m_Trans.position) <= 0.5)
        {
            if (m_Attacker != null)
            {
                // The hit is reported by the host when the target is a PC, by the client that owns
                // the attacker when it is not, and unconditionally in town mode.
                if ((m_isTargetPc && ZenriMexMgr.IsHost)
                    || (!m_isTargetPc && m_Attacker.isMine)
                    || (ZenriMexMgr.ModeID == ClientMode.InTown))
                    {
                        actorList.Clear();
                        actorList.Add(m_Target);

                        m_Attacker.SendSkillAttack(m_SkillID, m_SlotNo, m_CriMultifly, true, actorList);

                        actorList.Clear();
                    }
            }

            // The projectile is removed whether or not this client reported the hit.
            DeleteObject();
            m_Hited = true;
        }
    }

    /// <summary>
    /// Resets all per-flight state, because instances come back from a pool; it must be called on
    /// each reuse before the object ticks.
    /// </summary>
    public void InitProjectile(Actor attacker, Vector3 offsetPos, int projectileID, int SkillID, int SlotNo, float DelayTime, bool bCri)
    {
        m_Attacker = attacker;
        m_PassTime = 0.0f;
        m_SkillID = SkillID;
        m_SlotNo = SlotNo;

        m_DelayTime = DelayTime;
        m_OffsetStartTime = Time.fixedTime;
        m_bOffsetEnd = false;

        m_OffsetPos = offsetPos;

        m_StartPos = attacker.CenterPosition;

        // Cleared so that the target search runs again once the delay has passed.
        m_Target = null;

        m_Hited = false;

        if (bCri)
        {
            // The crit multiplier is 2 on a critical and 1 otherwise, and is passed on to
            // SendSkillAttack.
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
            // The proto lifetime is in milliseconds: 2500 becomes 2.5 s.
            m_EndTime = (float)(((float)info.m_LifeTime)/1000.0f);

            m_Speed = info.m_Speed;

            // The name "0" means there is no effect to create.
            if (info.m_HeadEffectName != "0")
            {
                m_HeadEffect = EffectPool.Create(LoadPrefab(info.m_HeadEffectName));

                m_HeadEffectTrans = m_HeadEffect.transform;

                // Parented at zero offset so the effect travels with the projectile.
                m_HeadEffectTrans.parent = m_Trans;
                m_HeadEffectTrans.localPosition = Vector3.zero;
                m_HeadEffectTrans.localRotation = Quaternion.identity;
            }

            if (info.m_TailEffectName != "0")
            {
                m_TailEffect = EffectPool.Create(LoadPrefab(info.m_TailEffectName));

                m_TailEffect.transform.parent = m_Trans;
                m_TailEffect.transform.localPosition = Vector3.zero;
                m_TailEffect.transform.localRotation = Quaternion.identity;
            }
        }
    }

    /// <summary>
    /// Looks the prefab up in PrefabPool's cache. On a miss it loads it from the FX asset bundle
    /// when bundles are in use, or otherwise from the projectile prefab folder under the resource
    /// root, then caches it under the same name.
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
                // Resets the shared builder before formatting.
                strBuilder.Length = 0;

                strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/{0}.prefab", name);

                obj = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
            }

            PrefabPool.instance.AddPrefab(name, obj);
        }

        return obj;
    }

    /// <summary>
    /// Restores the effects at once and nulls them so a later call cannot restore them twice,
    /// deactivates the object, then pushes it to PvpMgr's pool in PvP mode or to GameMgr's pool in
    /// any other mode.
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
            GameMgr.Instance.projectileDelayInducePool.push(this);
        }
        else
        {
            PvpMgr.Instance.projectileDelayInducePool.push(this);
        }
    }

    /// <summary>
    /// Touching a collider on layer 9 ends the flight with no damage.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == 9)
        {
            DeleteObject();
            return;
        }
    }
}

/*
 * Flies a basic attack projectile, either homing on a given target or travelling along a fixed
 * direction, and reports a hit on the first qualifying enemy. It is handed back through
 * EffectPool.Restore with a delay. Until then, m_bDestroy keeps it drifting along its last
 * direction and makes it ignore further contacts. SendAttackPck plays the attacker's hit effect
 * and, on the owning client, computes and sends the damage.
 */
using UnityEngine;
using ProtoData;
using ZenriMex;

public class ProjectileSingle : MonoBehaviour
{
    private Actor m_Attacker;

    private Actor m_Target;

    /// <summary>
    /// Travel speed in units per second.
    /// </summary>
    public float m_Speed = 8;

    public Transform m_Trans;

    /// <summary>
    /// Set once the projectile has been handed back; OnEnable clears it for reuse.
    /// </summary>
    private bool m_bDestroy;

    /// <summary>
    /// When true the projectile homes on m_Target; when false it keeps the direction given to
    /// InitProjectile.
    /// </summary>
    private bool m_bTracking = true;

    private byte m_MotionID;

    private Vector3 m_Dir;

    /// <summary>
    /// The actor SendAttackPck reports against.
    /// </summary>
    private Actor m_HitedActor;

    void Awake()
    {
        m_Trans = transform;
    }

    void FixedUpdate()
    {
        if (m_bDestroy == true)
        {
            // Keeps moving along the last direction while Restore's delay runs.
            m_Trans.Translate(m_Dir * m_Speed * Time.fixedDeltaTime, Space.World);

            return;
        }

        // A homing projectile whose target is null or dead is restored after 3 s and drifts until
        // then.
        if (m_bTracking == true && (m_Target == null || m_Target.CurStateID == eActorStateID.Die))
        {
            DestroyProjectile(3f);

            m_bDestroy = true;
            return;
        }

        if (m_bTracking == true)
        {
            Vector3 targetDir = m_Target.CenterPosition;

            // Re-aims every tick at the target's centre.
            m_Dir = (targetDir - m_Trans.position).normalized;

            // Coming within 0.5 units of the target's centre counts as a hit, as well as trigger
            // contact.
            if (Vector3.Distance(m_Target.CenterPosition, m_Trans.position) <= 0.5)
            {
                m_HitedActor = m_Target;

                if (m_Attacker != null && m_Attacker.IsEnemy(m_HitedActor))
                {
                    if ((m_HitedActor == m_Target && m_bTracking) || m_bTracking == false)
                    {
                        SendAttackPck();

                        DestroyProjectile();

                        m_bDestroy = true;
                    }
                }
            }
        }

        m_Trans.Translate(m_Dir * m_Speed * Time.fixedDeltaTime, Space.World);
    }

    void OnEnable()
    {
        m_bDestroy = false;
    }

    /// <summary>
    /// When tracking, the first direction points at the target's transform position, and Target
    /// must be non-null. Otherwise dir is used as given, so its length scales the speed.
    /// </summary>
    public void InitProjectile(Actor Attacker, Actor Target, byte MotionID, Vector3 dir, bool bTracking = true)
    {
        m_bTracking = bTracking;

        m_Attacker = Attacker;

        m_Target = Target;

        m_MotionID = MotionID;

        m_HitedActor = null;

        if (m_bTracking == true)
        {
            m_Dir = (m_Target.myTransform.position - m_Trans.position).normalized;
        }
        else
        {
            m_Dir = dir;
        }
    }

    /// <summary>
    /// Defaults to a 0.1 s delay before the object returns to EffectPool.
    /// </summary>
    private void DestroyProjectile(float DelayTime = 0.1f)
    {
        EffectPool.Restore(gameObject, DelayTime);
    }

    void OnTriggerEnter(Collider col)
    {
        if (m_bDestroy == true)
            return;

        if (col.gameObject.layer == 9)
        {
            DestroyProjectile();

            m_bDestroy = true;
        }
        else
        {
            m_HitedActor = col.gameObject.GetComponent<Actor>();

            // A homing projectile damages only its own target on contact; a non-homing one damages
            // any enemy it touches.
            if (m_Attacker.IsEnemy(m_HitedActor))
            {
                if ((m_HitedActor == m_Target && m_bTracking) || m_bTracking == false)
                {
                    SendAttackPck();

                    DestroyProjectile();

                    m_bDestroy = true;
                }
            }
        }
    }

    /// <summary>
    /// Builds one-element arrays for the single hit actor.
    /// </summary>
    protected void SendAttackPck()
    {
        uint[] targetUids = { m_HitedActor.uid };

        int[] damages = { 0 };
        bool[] Crysma = { false };
        bool[] Cri = {false};

        int[] attackType = { 0 };

        Crysma[0] = false;

        if (m_Attacker != null)
        {
            CharacterControl attackerPc = m_Attacker as CharacterControl;

            if (attackerPc != null)
            {
                // The attack effect plays on any client whose attacker is a CharacterControl.
                attackerPc.CharacterAttackEffect(targetUids, m_MotionID);
            }

            // Only the owning client computes damage and sends the PlayerAttack packet.
            if (m_Attacker.isMine)
            {
                damages[0] = m_Attacker.CalcDamage(m_HitedActor.DEF, out Crysma[0], m_HitedActor.actorType == eActorType.Boss, m_HitedActor.Element, out attackType[0], out Cri[0]);

                m_Attacker.Send((ushort)eActorSRFC.PlayerAttack, Target.Server, new object[] { targetUids, damages, Crysma, m_MotionID, attackType, Cri });
            }
        }
    }
}

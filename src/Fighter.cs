/*
 * Melee player character. In Start, the owning client creates a disabled attack collider under the
 * character. Animation events tagged Attack_A to Attack_Cri apply damage through the current
 * CharAttackState. CharacterAttackEffect spawns hit effects and, on the host, NPC hit or knockback
 * reactions.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;

public class Fighter : CharacterControl2D
{
    public GameObject AttackColliderPrefab;

    public override eActorPcType PcType
    {
        get
        {
            return eActorPcType.Fighter;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        anims.RegisterUserTriggerDelegate(UserTrigger);

        // Only the owner builds the collider, and only while none exists. It is created inactive
        // and left for other code to enable.
        if (ADO.isMine && m_AttackCollider == null)
        {
            GameObject AttackCollider = Instantiate(AttackColliderPrefab, myTransform.position, Quaternion.identity) as GameObject;
            AttackCollider.transform.parent = myTransform;
            m_AttackCollider = AttackCollider.GetComponent<AttackCollider>();
            AttackCollider.SetActive(false);
        }
    }

    /// <summary>
    /// Because this is an override, it also receives events from the delegate that the base Awake
    /// registered.
    /// </summary>
    public override void UserTrigger(SmoothMoves.UserTriggerEvent userTriggerEvent)
    {
        base.UserTrigger(userTriggerEvent);

        switch (userTriggerEvent.tag)
        {
            case "Attack_C":
            case "Attack_Cri":
            case "Attack_A":
            case "Attack_B":
                {
                    CharAttackState xAttackState = CurState as CharAttackState;

                    // The cast fails once the actor is no longer in an attack state, and the event
                    // is then ignored.
                    if (xAttackState != null)
                    {
                        xAttackState.DoDamage();
                    }
                }
                break;
        }
    }

    public override void CharacterAttackEffect(uint[] TargetIDs, byte MotionID)
    {
        // For each target, an effect spawns 1.5 above its centre according to the motion. Motions
        // 1 and 2 are normal and 3 is critical. Host-only reactions then follow for NPC targets.
        for (int i = 0; i < TargetIDs.Length; ++i)
        {
            if (isMine && i == 0)
            {
                switch (MotionID)
                {
                    case 1:
                    case 2:
                    case 3: break;
                }
            }

            Actor xTarget = Actor.FIndActor(TargetIDs[i]);

            if (xTarget != null)
            {
                Vector3 fPos = xTarget.CenterPosition;
                fPos.y += 1.5f;

                switch (MotionID)
                {
                    case 1: EffectPool.Create(LoadHitEffectPrefab("Hit_Normal 1"), fPos, Quaternion.identity); break;
                    case 2: EffectPool.Create(LoadHitEffectPrefab("Hit_Normal 2"), fPos, Quaternion.identity); break;
                    case 3: EffectPool.Create(LoadHitEffectPrefab("Hit_Critical"), fPos, Quaternion.identity); break;
                }

                NpcControl xHitNpc = xTarget.GetComponent<NpcControl>();

                if (xHitNpc != null)
                {
                    if (ZenriMexMgr.IsHost)
                    {
                        // Skips only this target; any targets that remain are still handled.
                        if (xTarget.m_bEnbalMez == false) continue;

                        // Motion 2 puts a hittable NPC into Hit and shakes it for 0.2 seconds.
                        // Motion 3 sets knockback speed 18 before changing state.
                        if (MotionID == 2 && xTarget.IsPossibleHit())
                        {
                            xTarget.ChangeState(eActorStateID.Hit);

                            xHitNpc.StartCoroutine("Shake", 0.2f);
                        }
                        else if (MotionID == 3)
                        {
                            xTarget.m_KnockBackSpeed = 18.0f;
                            xTarget.ChangeState(eActorStateID.KnockBackByNA);

                            // DoKnockBack runs, with this fighter and the value 5, only if the
                            // target really is in the knockback state.
                            NpcKnockBackByNAState xNpcKnockBackState = xTarget.CurState as NpcKnockBackByNAState;

                            if (xNpcKnockBackState != null)
                            {
                                xNpcKnockBackState.DoKnockBack(this, 5, MotionID);
                            }
                        }
                    }
                }
            }
        }
    }
}

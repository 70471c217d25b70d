/*
 * Ranged player character. Animation events tagged Attack_A, Attack_B, Attack_C or Attack_Cri fire
 * a projectile through the ArcherAttackState that Awake registers. CharacterAttackEffect shows hit
 * effects and, on the host, drives NPC hit or knockback reactions. A shot needs both a set action
 * target and a current state that is the archer attack state.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;

public class Archer : CharacterControl2D
{
    public override eActorPcType PcType
    {
        get
        {
            return eActorPcType.Archer;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // This runs after base.Awake, and it is the state type FireProjectile expects CurState to
        // be.
        AddState(eActorStateID.Attack, new ArcherAttackState());
    }

    protected override void Start()
    {
        base.Start();
        // UserTrigger here hides the base virtual instead of overriding it, so the delegate
        // registered in the base Awake reaches only the base handler. This registration is what
        // routes animation events to the archer handler.
        anims.RegisterUserTriggerDelegate(UserTrigger);
    }

    private void FireProjectile()
    {
        // If the actor has left the attack state when the event fires, the cast yields null and
        // nothing is fired.
        ArcherAttackState xAttackState = CurState as ArcherAttackState;

        if (xAttackState != null)
            xAttackState.Fire();

    }

    public void UserTrigger(SmoothMoves.UserTriggerEvent userTriggerEvent)
    {
        base.UserTrigger(userTriggerEvent);

        // Without an action target, none of the attack tags act. The base Skill handling above has
        // already run.
        if (m_ActionTarget != null)
        {
            if (userTriggerEvent.tag == "Attack_A")
            {
                if (isMine)
                {

                }

                FireProjectile();
            }
            else if (userTriggerEvent.tag == "Attack_B")
            {
                if (isMine)
                {

                }

                FireProjectile();

            }
            else if (userTriggerEvent.tag == "Attack_C")
            {
                if (isMine)
                {

                }

                FireProjectile();
            }
            else if (userTriggerEvent.tag == "Attack_Cri")
            {
                FireProjectile();
            }
        }


    }

    public override void CharacterAttackEffect(uint[] TargetIDs, byte MotionID)
    {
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
                // Effects spawn 1.0 above the target's centre. Fighter and Wizard use 1.5.
                fPos.y += 1.0f;

                // Motions 1 and 2 play normal hits and 3 plays a critical. Any other value spawns
                // no effect but still reaches the reactions below.
                switch (MotionID)
                {
                    case 1: EffectPool.Create(LoadHitEffectPrefab("Hit_Normal 1"), fPos, Quaternion.identity); break;
                    case 2: EffectPool.Create(LoadHitEffectPrefab("Hit_Normal 2"), fPos, Quaternion.identity); break;
                    case 3: EffectPool.Create(LoadHitEffectPrefab("Hit_Critical"), fPos, Quaternion.identity); break;
                }

                NpcControl xHitNpc = xTarget.GetComponent<NpcControl>();

                if (xHitNpc != null)
                {
                    // Reactions run only on the host and only for NPC targets, so other clients
                    // show just the effect.
                    if (ZenriMexMgr.IsHost)
                    {
                        // This skips only this target, so later targets in the array still get
                        // their effect.
                        if (xTarget.m_bEnbalMez == false) continue;

                        if (MotionID == 2 && xTarget.IsPossibleHit())
                        {
                            xTarget.ChangeState(eActorStateID.Hit);

                            xHitNpc.StartCoroutine("Shake", 0.2f);
                        }
                        else if (MotionID == 3)
                        {
                            xTarget.m_KnockBackSpeed = 18.0f;
                            xTarget.ChangeState(eActorStateID.KnockBackByNA);

                            // The cast guards the case where ChangeState did not leave the target
                            // in the knockback state. DoKnockBack receives this archer and the
                            // value 2.
                            NpcKnockBackByNAState xNpcKnockBackState = xTarget.CurState as NpcKnockBackByNAState;

                            if (xNpcKnockBackState != null)
                            {
                                xNpcKnockBackState.DoKnockBack(this, 2, MotionID);
                            }
                        }
                    }
                }
            }
        }
    }
}

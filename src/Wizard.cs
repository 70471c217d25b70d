/*
 * Spell-casting player character. Awake registers CharWizardAttackState, and the state fires a
 * projectile on the Attack_A, Attack_B, Attack_C and Attack_Cri animation events while a target is
 * set. On hit, each target gets one light effect, plus host-side NPC hit and knockback reactions.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;

public class Wizard : CharacterControl2D
{
    public override eActorPcType PcType
    {
        get
        {
            return eActorPcType.Wizard;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // This is the state type FireProjectile requires CurState to be.
        AddState(eActorStateID.Attack, new CharWizardAttackState());
    }

    protected override void Start()
    {
        base.Start();
        // UserTrigger hides the base virtual instead of overriding it, so this registration is
        // what sends animation events to the wizard handler.
        anims.RegisterUserTriggerDelegate(UserTrigger);
    }

    private void FireProjectile()
    {
        // A null cast means the actor has left the attack state, and no shot is fired.
        CharWizardAttackState xAttackState = CurState as CharWizardAttackState;

        if (xAttackState != null)
            xAttackState.Fire();

    }

    public void UserTrigger(SmoothMoves.UserTriggerEvent userTriggerEvent)
    {
        base.UserTrigger(userTriggerEvent);

        // Without a target, none of the attack tags act. The base Skill handling has already run.
        if (m_ActionTarget != null)
        {
            switch (userTriggerEvent.tag)
            {
                case "Attack_A":
                    {
                        if (isMine)
                        {

                        }

                        FireProjectile();
                        break;
                    }
                case "Attack_B":
                    {
                        if (isMine)
                        {

                        }

                        FireProjectile();
                        break;
                    }
                case "Attack_C":
                    {
                        if (ADO.isMine)
                        {

                        }

                        FireProjectile();
                        break;
                    }
                case "Attack_Cri":
                    FireProjectile();
                    break;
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
                fPos.y += 1.5f;
                // Unlike Archer and Fighter, every MotionID uses the same Hit_Light_01 effect,
                // placed 1.5 above the centre.
                EffectPool.Create(LoadHitEffectPrefab("Hit_Light_01"), fPos, Quaternion.identity);

                NpcControl xHitNpc = xTarget.GetComponent<NpcControl>();

                if (xHitNpc != null)
                {
                    if (ZenriMexMgr.IsHost)
                    {
                        // Skips only this target, so any remaining targets still get their effect.
                        if (xTarget.m_bEnbalMez == false) continue;

                        // Motion 2 staggers a hittable NPC with a 0.2 second shake. Motion 3 sets
                        // knockback speed 18 and changes state.
                        if (MotionID == 2 && xTarget.IsPossibleHit())
                        {
                            xTarget.ChangeState(eActorStateID.Hit);

                            xHitNpc.StartCoroutine("Shake", 0.2f);
                        }
                        else if (MotionID == 3)
                        {

                            xTarget.m_KnockBackSpeed = 18.0f;
                            xTarget.ChangeState(eActorStateID.KnockBackByNA);

                            NpcKnockBackByNAState xNpcKnockBackState = xTarget.CurState as NpcKnockBackByNAState;

                            // DoKnockBack runs, with this wizard and the value 1, only if the
                            // target actually entered that state.
                            if (xNpcKnockBackState != null)
                            {
                                xNpcKnockBackState.DoKnockBack(this, 1, MotionID);
                            }
                        }
                    }
                }
            }
        }

    }
    public override string MakeAttackAnimName(int MotionID, byte RandNo)
    {
        // Always yields an empty string.
        m_StrBuilder.Length = 0;

        return m_StrBuilder.ToString();
    }
}

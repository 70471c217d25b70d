/*
 * Rooted combat state built on the attack state: the NPC stays put, the host refreshes its target
 * each tick from enemies within attack range and broadcasts it, and the NPC turns toward that
 * target. NPCs without AI replay the attack animation on the AttackDelayTime timer. For NPCs with
 * AI, the host instead computes one hit per animation cycle and broadcasts it as NormalAttack.
 * m_bPlayMoveAnim links the two steps: it clears when a hit is sent and is set again when the
 * OnTarget animation restarts.
 */
using UnityEngine;
using ZenriMex;

public class NpcUnmovableState : NpcAttackState
{
    private bool m_bPlayMoveAnim = false;

    public NpcUnmovableState()
    {

    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Unmovable;
    }

    public override void InitState(eActorStateID oldState)
    {
        attackTime = 0f;
        npc.rvoController.StopMoving();
        npc.PlayAnimation(eActorStateID.OnTarget);
        // Starts true so the first tick with a target can send a hit.
        m_bPlayMoveAnim = true;
        npc.m_ActionTarget = null;

        if (ZenriMexMgr.IsHost == true)
        {
            SendStateSync();
            if (npc.ai != null)
            {
                npc.ai.FinishAction();
                npc.ai.StopAI();
            }
        }
    }

    public override void SendStateSync()
    {
        npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.All, new object[] { (int)GetStateID(), new object[] { npc.myTransform.position } });
    }

    public override float Action()
    {
        if (ZenriMexMgr.IsHost == true)
        {
            CheckTargetInSight();
        }

        if (npc.m_ActionTarget != null)
        {
            RotateTowards(npc.m_ActionTarget.myTransform.position - npc.myTransform.position);

            if (npc.ai == null)
            {
                if (attackTime == 0f
                 || ( Time.time - attackTime > npc.AttackDelayTime))
                {
                    npc.AttackAnimPlay();
                    attackTime = Time.time;
                }
            }
            else
            {
                if (ZenriMexMgr.IsHost == true && m_bPlayMoveAnim == true)
                {
                    m_bPlayMoveAnim = false;
                    
                    bool bCritical = false;
                    bool bDodge = false;
                    int ChangedDmg;
                    // The critical and dodge flags come out of CalcDamage but are not sent; only
                    // the damage and changed damage go out.
                    int HitDamage = npc.CalcDamage(npc.m_ActionTarget.DEF, out bCritical, false, npc.Element, out ChangedDmg, out bDodge);

                    npc.ADO.Send((ushort)eActorSRFC.NormalAttack, Target.All, new object[] { npc.m_ActionTarget.uid, HitDamage, ChangedDmg});
                }
            }
		}

        if (npc.IsPlayingAnim() == false )
		{
            m_bPlayMoveAnim = true;
            npc.PlayAnimation(eActorStateID.OnTarget);
		}

		return 0f;
    }

    protected void CheckTargetInSight()
    {
        Actor FindTarget;
        int iFindOption = -1;
        // The mask starts with every bit set, and each XOR flips the bits of one listed option.
        iFindOption ^= (int)eFindOption.NOT_TRIGGERED;
        iFindOption ^= (int)eFindOption.NOT_HIDE_NPC;
        iFindOption ^= (int)eFindOption.NOT_OBSTACLE;
        iFindOption ^= (int)eFindOption.NOT_GETDOWN;
        iFindOption ^= (int)eFindOption.NOT_BATTLEBASE;
        FindTarget = npc.FindActorByDistance(eTargetType.Enemy, true, iFindOption);
        if (FindTarget != null)
        {
            float CurDistance = Actor.Distance((Actor)npc, FindTarget);
            // A nearest enemy beyond attackDistance clears the target instead of becoming it.
            if (CurDistance <= npc.attackDistance)
            {
                npc.m_ActionTarget = FindTarget;
            }
            else {
                npc.m_ActionTarget = null;
            }
        }
        else {
            npc.m_ActionTarget = null;
        }

        // The resulting target uid, or 0 for none, is broadcast every time this runs, even when it
        // has not changed.
        npc.Send((ushort)eActorSRFC.SetTarget, Target.All, new object[] { (npc.m_ActionTarget != null) ? npc.m_ActionTarget.uid : 0 });
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        if ( npc.ai != null )
        {
            npc.ai.StopAI(false);
        }
    }
}

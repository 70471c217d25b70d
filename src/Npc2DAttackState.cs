/*
 * Attack state for 2D NPCs. On entry it stops movement, faces the target and plays the attack
 * clip. While a target remains, it repeats the attack each time the delay passes, and it returns
 * to the idle clip once the clip ends.
 */
using UnityEngine;
using ProtoData;
using System;
using ZenriMex;

public class Npc2DAttackState : NpcAttackState
{
    protected float attackTime = 0.0f;
    NpcControl npc2D;

    public override void InitState(eActorStateID oldState)
    {
        npc.rvoController.StopMoving();
        npc2D = npc.GetComponent<NpcControl>();

        if (ZenriMexMgr.IsHost)
            SendStateSync();

        LookTarget();
        npc.AttackAnimPlay();
        attackTime = Time.time;
    }

    public override float Action()
    {
        if (ZenriMexMgr.IsHost)
            CheckTarget();

        if (npc.m_ActionTarget != null)
        {
            // Example: with AttackDelayTime 1.5 and attackTime 10, the next attack starts once
            // Time.time passes 11.5.
            if (attackTime == 0 || Time.time - attackTime > npc.AttackDelayTime)
            {
                LookTarget();
                npc.AttackAnimPlay();
                attackTime = Time.time;
            }
        }

        if (npc.IsPlayingAnim() == false ||
           npc2D.anims[npc.PlayAnimationName].time >= npc2D.anims[npc.PlayAnimationName].length)
        {
            LookTarget();
            npc.PlayAnimation(eActorStateID.Idle);
        }

        return 0.1f;
    }
}

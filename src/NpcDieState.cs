/*
 * Runs an NPC's death. Entry removes the NPC from the target list, drops its buffs, stops its
 * movement and avoidance, and starts the die animation; Action deletes the NPC once that animation
 * ends. A boss dying outside WAVE games also stops its AI and switches the camera to the
 * boss-clear view, and in single-player it sends Death to every Npc in the actor list.
 * Npc2DDieState instead flings the NPC along its death direction at boosted speed, plays the die
 * animation on arrival, and deletes it after that.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;

public class NpcDieState : NpcState
{
    private bool m_bSendDelete = false;

    public NpcDieState()
    {

    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Die;
    }

    public override void SendStateSync()
    {
        npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.All, new object[] { (int)eActorStateID.Die, new object[] { npc.myTransform.position, npc.NowHP } });
    }

    public override void InitState(eActorStateID oldState)
    {
        // Reset on every entry so the hide-and-delete step in Action runs once per death.
        m_bSendDelete = false;

        GameMgr.Instance.RemoveTargetList(npc);

        npc.RemoveActiveBuff();
        
        if (ZenriMexMgr.gameOpenType != eGameOpenType.WAVE
         && npc.actorType == eActorType.Boss )
        {
            if (npc.ai != null)
            {
                npc.ai.FinishAction();
                npc.ai.StopAI();
            }
            SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.BossClear);
            if (ZenriMexMgr.isMultiGame == false)
            {
                // Walks the shared actor list; only entries that are Npc instances receive Death,
                // and other actor types are skipped.
                LinkedList<Actor>.Enumerator actorIter = Actor.ActorListIter;
                while (actorIter.MoveNext())
                {
                    Npc npcActor = actorIter.Current as Npc;
                    if (npcActor != null)
                    {
                        npcActor.Send((ushort)eActorSRFC.Death, Target.All, new object[] {});
                    }                        
                }
            }
        }

        if (ZenriMexMgr.IsHost == true)
        {
            SendStateSync();
        }

        npc.m_ActionTarget = null;

        npc.rvoController.StopMoving();
        // Collision radius and neighbour count are zeroed so the dying NPC no longer takes part in
        // local avoidance.
        npc.rvoController.Radius = 0;
        npc.rvoController.MaxNeighbours = 0;

        npc.PlayAnimation(eActorStateID.Die);
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        
    }

    public override float Action()
    {
        if (npc.IsPlayingAnim() == false && m_bSendDelete == false)
        {
            m_bSendDelete = true;
            // Only the first renderer is hidden before SetDelete.
            if (npc.myRenderer[0] != null)
            {
                npc.myRenderer[0].enabled = false;
            }
            npc.SetDelete();
        }
								
        return 1f;
    }
}

public class Npc2DDieState : NpcDieState
{
    private bool m_bArrived = false;
    private float m_addSpeed = 0;

    public Npc2DDieState()
    {

    }

    /// <summary>
    /// Unlike the base entry, this does not remove the NPC from the target list, does not drop
    /// buffs, does not stop the AI, and zeroes only the radius.
    /// </summary>
    public override void InitState(eActorStateID oldState)
    {
        if (npc.actorType == eActorType.Boss)
        {
            SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.BossClear);
        }

        npc.StartCoroutine(npc.HudDelete());
        npc.StopCoroutine("Shake");

        if (ZenriMexMgr.IsHost == true)
        {
            SendStateSync();
        }

        m_bArrived = false;
        npc.m_ActionTarget = null;

        npc.rvoController.StopMoving();
        npc.rvoController.Radius = 0;
        npc.PlayForceHitAnim();

        // The extra speed tops the mover up to 35. For example, baseSpeed 12 adds 23, while a base
        // above 35 adds nothing because the value is clamped to 0. OnDestroy subtracts the same
        // amount.
        m_addSpeed = 35 - npc.rvoController.baseSpeed;
        if (m_addSpeed < 0)
            m_addSpeed = 0;
        npc.rvoController.AddSpeed(m_addSpeed);

        // The destination is the current position plus five times m_DeadAttackDir. MoveTo is
        // broadcast only when the direct move was accepted.
        Vector3 TargetPos = (Vector3)npc.myTransform.position + npc.m_DeadAttackDir*5;
        if (npc.rvoController.SetTargetForDirectMove((Vector3)TargetPos) == true)
        {
            npc.ADO.Send((ushort)eActorSRFC.MoveTo, Target.All, new object[] { npc.myTransform.position, TargetPos });
        }
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        // Removes exactly the speed added on entry.
        npc.rvoController.AddSpeed(m_addSpeed*-1);
    }

    public override float Action()
    {
        // Deletion waits for both arrival, which OnTargetReached flags, and the end of the die
        // animation started there.
        if (m_bArrived && !npc.IsPlayingAnim())
        {
            npc.SetDelete();
        }

        return 1f;
    }

    public override void OnTargetReached()
    {
        m_bArrived = true;
        npc.StartCoroutine("Shake", 0.2f);
        npc.PlayAnimation(eActorStateID.Die);

    }
}

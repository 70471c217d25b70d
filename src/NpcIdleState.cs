/*
 * Idle state for NPCs. On entry it stops movement, clears the target and plays Idle, and the host
 * sends position and HP. Each Action tick snaps a non-grounded NPC onto the nearest graph node and
 * keeps the idle clip playing outside scenarios. On the host it either sends the NPC home when it
 * is beyond moveDistance from StartPos, or it picks a target and chases or attacks. Action returns
 * 0.1 after a return or a found target, and 0.3 otherwise.
 */
using ZenriMex;
using UnityEngine;
using Pathfinding;

public class NpcIdleState : NpcState
{
	public override eActorStateID GetStateID()
	{
		return eActorStateID.Idle;
	}

	public override void SendStateSync()
	{
		object[] values = new object[2];
		values[0] = npc.myTransform.position;
		values[1] = npc.NowHP;

		npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.All, new object[] { (int)eActorStateID.Idle, values });
	}

	public override void InitState(eActorStateID oldState)
	{
        npc.rvoController.StopMoving();
		npc.m_ActionTarget = null;
		
		if (ZenriMexMgr.IsHost)
			SendStateSync();
        
		npc.PlayAnimation(eActorStateID.Idle);
	}

	public override void OnDestroy(eActorStateID changingState)
	{
	    // Leaving for OnTarget registers the NPC in GameMgr's target list.
	    if (changingState == eActorStateID.OnTarget)
	        GameMgr.Instance.AddTargetList(npc);
        
	    // Runs on the first exit only; afterwards culling is AlwaysAnimate, so the HUD reset is
	    // not repeated.
	    if (npc.animation.cullingType == AnimationCullingType.BasedOnRenderers)
	    {
	        npc.animation.cullingType = AnimationCullingType.AlwaysAnimate;
	        npc.HeadHud.HudSet(npc, string.Empty, 0);
	    }
	}


	public override float Action()
	{
        if (npc.rvoController.isOnGround == false)
        {
            NNInfo node = AstarPath.active.GetNearest(npc.myTransform.position, NNConstraint.Default);
            npc.rvoController.Teleport(node.clampedPosition);
        }
		
		if (!npc.IsPlayingAnim() && !GlobalData.Instance.m_bScenario)
            npc.PlayAnimation(eActorStateID.Idle);
		
		if (ZenriMexMgr.IsHost && !GlobalData.Instance.m_bScenario)
		{
		    // A moveDistance of 0 disables the leash. For example, with moveDistance 10, a
		    // distance of 12 from StartPos sends the NPC back with Return.
		    if (Vector3.Distance(npc.myTransform.position, npc.StartPos) > npc.moveDistance && npc.moveDistance != 0.0f)
		    {
		        npc.ChangeState(eActorStateID.Return);
		        return 0.1f;
		    }
		
            Actor pActionTarget = null;
            
            //도발 상태 체크
		    if (npc.m_ProvocationTarget != null && npc.m_ProvocationTarget.CurStateID != eActorStateID.Die)
            {
		        pActionTarget = npc.m_ProvocationTarget;
            }
            else if (npc.m_ForcedTarget != null && npc.m_ForcedTarget.CurStateID != eActorStateID.Die)
            {
		        pActionTarget = npc.m_ForcedTarget;
            }
            else
            {   
		        pActionTarget = CheckPlayerInSight();
            }
        
		    if (pActionTarget != null)
		    {
		        // A stationary NPC, with speed 0, never chases. It attacks only when the target is
		        // already within attackDistance.
		        if(npc.rvoController.Speed != 0)
		        {
                    npc.m_ActionTarget = pActionTarget;
                    npc.PlayerDetact();
				    npc.ChangeState(eActorStateID.OnTarget);
		        }
                else
                {
                    if(Actor.Distance(pActionTarget, npc) <= npc.attackDistance)
                    {
                        npc.m_ActionTarget = pActionTarget;
                        npc.PlayerDetact();
                        npc.ChangeState(eActorStateID.Attack);
                    }
                }
                
                // The group is alerted even when this NPC did not change state.
                NpcGroup.SetOnTargetState(npc.GroupID, npc, pActionTarget);
                return 0.1f;
			}
		}
		
		return 0.3f;
	}
}

/*
 * Chase state. Each tick on the host, it drops a dead target and goes Idle, gives up with Return
 * once the NPC strays too far from StartPos, switches to Attack when the target is in range and in
 * sight, and otherwise re-paths toward the target, sending MoveTo when SetTargetPos returns true.
 * Non-host peers only keep the run animation in step with the speed.
 */
using UnityEngine;
using ZenriMex;

public class NpcOnTargetState : NpcState
{
	public override eActorStateID GetStateID()
	{
		return eActorStateID.OnTarget;
	}

	public override void SendStateSync()
	{
		object[] values = new object[2];
		values[0] = npc.myTransform.position;
		// Uid 0 is sent when there is no target.
		values[1] = npc.m_ActionTarget != null ? npc.m_ActionTarget.uid : 0U; ;

		npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.All, new object[] { (int)eActorStateID.OnTarget, values });
	}

	public override void InitState(eActorStateID oldState)
	{
        if(ZenriMexMgr.IsHost)
            SendStateSync();
        
        m_OldSpeed = npc.rvoController.Speed;
		npc.PlayAnimation(eActorStateID.OnTarget);
	}

	public override void OnDestroy(eActorStateID changingState) {}

	public override float Action()
	{
        if(m_OldSpeed != npc.rvoController.Speed || !npc.IsPlayingAnim() || npc.IsDirectionChange())
        {
	        m_OldSpeed = npc.rvoController.Speed;
	        if(m_OldSpeed != 0)
	            npc.PlayAnimation(eActorStateID.OnTarget);
	    }
        
	    if(ZenriMexMgr.IsHost)
	    {
		    if (npc.m_ActionTarget != null)
		    {
		        if (npc.m_ActionTarget.CurStateID == eActorStateID.Die)
		        {
		            npc.m_ActionTarget = null;
		            npc.ChangeState(eActorStateID.Idle);
		            return 0.0f;
		        }

                // Uses <, unlike Idle's >. With moveDistance 10 and a distance of exactly 10, Idle
                // stays put but this state returns home.
                if (Vector3.Distance(npc.myTransform.position, npc.StartPos) < npc.moveDistance || npc.moveDistance == 0.0f)
                {
                    float fDist = Actor.Distance(npc, npc.m_ActionTarget);
                
                    if (fDist <= npc.attackDistance)
    	            {
    			        // A target in range but out of sight is still chased by the path update
    			        // below.
    			        if (npc.IsInshight(npc.m_ActionTarget))
    			        {
                            if(npc.CurStateID != eActorStateID.Attack)
                            {
    				            npc.ChangeState(eActorStateID.Attack);
                                return 0.0f;
                            }
    			        }
    		        }
                }
                else
                {
                    npc.m_ActionTarget = null;
		            npc.ChangeState(eActorStateID.Return);
		            return 0.0f;
                }
                
		        if( npc.rvoController.SetTargetPos( npc.m_ActionTarget.myTransform.position ) ==  true)
					npc.Send((ushort)eActorSRFC.MoveTo, Target.All, new object[]{npc.myTransform.position, npc.m_ActionTarget.myTransform.position});
		    }
		    else
		    {
		        // The host has no target here, so the NPC goes back to Idle.
		        npc.ChangeState(eActorStateID.Idle);
		    }
	    }
		
		return 0.3f;
	}
}

/*
 * Moves an NPC toward m_MoveTargetPos. The host sends MoveTo with the current and target positions
 * whenever SetTargetPos returns true. Non-host peers steer only when the NPC is parented under
 * "Scenario". Reaching the target returns the NPC to Idle and finishes m_FsmAction.
 */
using UnityEngine; 
using ZenriMex;
public class NpcMoveState : NpcState
{
	public override eActorStateID GetStateID()
	{
		return eActorStateID.Move;
	}

	public override void SendStateSync()
	{
		object[] values = new object[2];
		// Only the position is sent; values[1] stays null.
		values[0] = npc.myTransform.position; 
        
		npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.All, new object[] { (int)eActorStateID.Move, values });
	}

	public override void InitState(eActorStateID oldState)
	{
	    if (ZenriMexMgr.IsHost)
	        SendStateSync();
        
	    m_OldSpeed = npc.rvoController.Speed;
	    npc.PlayAnimation(eActorStateID.OnTarget);
	}

	public override void OnDestroy(eActorStateID changingState) {}

	public override float Action()
	{
	    // Run is restarted when the speed changes, the clip ends or the direction changes. At
	    // speed 0 the current clip is left alone.
	    if(m_OldSpeed != npc.rvoController.Speed || !npc.IsPlayingAnim() || npc.IsDirectionChange())
        {
	        m_OldSpeed = npc.rvoController.Speed;
	        if(m_OldSpeed != 0)
	            npc.PlayAnimation(eActorStateID.OnTarget);
	    }
	   
	    if(ZenriMexMgr.IsHost)
	    {
	        if( npc.rvoController.SetTargetPos( npc.m_MoveTargetPos ) ==  true)
				npc.Send((ushort)eActorSRFC.MoveTo, Target.All, new object[]{npc.myTransform.position, npc.m_MoveTargetPos});
	    }
	    else
	    {
	        if(npc.myTransform.parent != null && npc.myTransform.parent.name == "Scenario")
	            npc.rvoController.SetTargetPos( npc.m_MoveTargetPos );
	    }
	    
		return 0.3f;
	}

	public override void OnTargetReached()
	{
		// The state switches to Idle before the FSM action is finished and cleared.
		npc.ChangeState(eActorStateID.Idle);
		
		if(m_FsmAction != null)
		{
		    m_FsmAction.Finish();
            m_FsmAction = null;
		}
	}
}

/*
 * Makes a summon follow its owner. Entry clears the action target, stops the AI and syncs the
 * state. Every Action tick keeps the animation in step with movement. On the host, each tick also
 * checks the distance to the owner, with a threshold of 5 for switching to Idle, and retargets the
 * RVO controller at the owner's position, broadcasting MoveTo when the controller accepts it.
 */
using UnityEngine;
using ZenriMex;

public class LiveSummonFollowState : NpcState
{
	protected	LiveSummon		summon;
	
	
	public LiveSummonFollowState()
	{

	}

	// abstract 함수 구현
	public override eActorStateID	GetStateID()
	{
		return eActorStateID.SummonFollow;
	}

	// 상태 진입 
	public override void	InitState(eActorStateID oldState)
	{
		// Clearing the target before StopAI means the follow has no combat target carried over
		// from the previous state.
		npc.m_ActionTarget = null;
		npc.PlayAnimation(eActorStateID.OnTarget);
		
		if(ZenriMex.ZenriMexMgr.IsHost)
		{
			SendStateSync();
		}

		if(npc.ai != null)
		{
			npc.ai.FinishAction();
			npc.ai.StopAI(true);
		}
		
		summon = npc as LiveSummon;
	}
	
	// 상태 Sync
	public override void	SendStateSync()
	{
		object[]	Params	= new object[1];
		Params[0] = npc.myTransform.position;
		
		npc.ADO.Send((ushort)eActorSRFC.SyncState,
					 Target.Reliable,
					 (int)GetStateID(),
					 Params);	
	}

	// tick
	public override float	Action()
	{
		if((m_OldSpeed != npc.rvoController.Speed) || (npc.IsPlayingAnim() == false) || npc.IsDirectionChange())
		{
			m_OldSpeed = npc.rvoController.Speed;

			// When the speed has dropped to 0, the stored speed is updated but OnTarget is not
			// replayed.
			if(m_OldSpeed != 0)
			{
				npc.PlayAnimation(eActorStateID.OnTarget);
			}
		}

		
		if(ZenriMex.ZenriMexMgr.IsHost)
		{
			// summon.m_Owner must be set, since it is dereferenced on every host tick.
			float	fDis	= Actor.Distance(npc, summon.m_Owner);
			
			if(fDis < 5.0f)
			{
				npc.ChangeState(eActorStateID.Idle);
			}
			
			// The goal is the owner's current position, resent every 0.3 returned by Action;
			// MoveTo goes out only when SetTargetPos accepts it.
			if(npc.rvoController.SetTargetPos(summon.m_Owner.myTransform.position))
			{	
				npc.Send((ushort)eActorSRFC.MoveTo,
						 Target.Reliable,
						 npc.myTransform.position,
						 summon.m_Owner.myTransform.position);
			}
		}
		
		return 0.3f;
	}

	// 상태 벗어남 
	public override void	OnDestroy(eActorStateID changingState)
	{
	}		
}

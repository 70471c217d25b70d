/*
 * Moves an NPC to a given position while zeroing the RVO controller's MaxNeighbours for the
 * duration of the state. On entry the host syncs the state; SetMovePosition then gives the goal to
 * the controller and broadcasts MoveTo when the controller accepts it. Action only keeps the
 * OnTarget animation in step with speed and direction, and arrival sends the host back to Idle.
 */
using UnityEngine;
using Pathfinding;
using ZenriMex;

public class FSMMovetoPosState : NpcState
{
	/// <summary>
	/// Saved in InitState and written back in OnDestroy; if the state is left without OnDestroy,
	/// the controller keeps 0.
	/// </summary>
	int	OldNeigbours;
	
	
	public FSMMovetoPosState()
	{
		
	}

	// abstract 함수 구현
	public override eActorStateID	GetStateID()
	{
		return eActorStateID.FSMMovetoPos;
	}

	// 상태 진입 
	public override void	InitState(eActorStateID oldState)
	{
		if(ZenriMex.ZenriMexMgr.IsHost)
		{
			SendStateSync();			
		}
						
		m_OldSpeed = npc.rvoController.Speed;
		
		OldNeigbours = npc.rvoController.MaxNeighbours;
		npc.rvoController.MaxNeighbours = 0;
		
		npc.PlayAnimation(eActorStateID.OnTarget);
	}

	// 상태 벗어남 
	public override void	OnDestroy(eActorStateID changingState)
	{
		npc.rvoController.MaxNeighbours = OldNeigbours;
	}

	public override float	Action()
	{
		// Replays the animation when the speed changes, the clip has ended, or the npc reports a
		// direction change.
		if((m_OldSpeed != npc.rvoController.Speed) || (npc.IsPlayingAnim() == false) || npc.IsDirectionChange())
		{
			m_OldSpeed = npc.rvoController.Speed;
			npc.PlayAnimation(eActorStateID.OnTarget);
		}

		return 0.1f;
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
	
	public void	SetMovePosition(Vector3 Pos)
	{
		// Only the host sets the goal; other clients rely on the broadcast MoveTo.
		if(ZenriMex.ZenriMexMgr.IsHost)
		{
			if(npc.rvoController.SetTargetPos(Pos))
			{
				npc.ADO.Send((ushort)eActorSRFC.MoveTo,
						 Target.Reliable,
						 npc.myTransform.position,
						 Pos);
			}
		}
	}
	
	public override void	OnTargetReached()
	{
		if(ZenriMex.ZenriMexMgr.IsHost)
		{
			npc.ChangeState(eActorStateID.Idle);	
		}
	}
}

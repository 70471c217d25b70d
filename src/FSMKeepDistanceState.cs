/*
 * Keeps an NPC at a fixed distance from its action target. SetDistance stores the distance and
 * raises m_bSetDistance. From then on, each Action tick recomputes a point that far from the
 * target, on the flattened line from the target through the NPC. On the host, that point goes to
 * the RVO controller, and a MoveTo is broadcast when the controller accepts it. SetMovingTime
 * starts a coroutine named CheckMovingTime on the npc, and OnDestroy stops it. When the point is
 * reached, the host returns the NPC to Idle.
 */
using UnityEngine;
using Pathfinding;
using ZenriMex;

public class FSMKeepDistanceState : NpcState
{
	/// <summary>
	/// False from InitState until SetDistance runs, so Action does not steer before a distance is
	/// known.
	/// </summary>
	bool	m_bSetDistance;
	float	m_Distance;
	/// <summary>
	/// Set only through SetMovingTime; InitState resets it to zero.
	/// </summary>
	float	m_MovingTime;
		
	public FSMKeepDistanceState()
	{
		
	}
	
	// Property
	public float	MovingTime		{ get { return m_MovingTime; } }
	
	// abstract 함수 구현
	public override eActorStateID	GetStateID()
	{
		return eActorStateID.FSMKeepDistance;
	}

	// 상태 진입 
	public override void	InitState(eActorStateID oldState)
	{
		m_OldSpeed = npc.rvoController.Speed;
		npc.PlayAnimation(eActorStateID.OnTarget);
		
		m_bSetDistance = false;
		m_MovingTime = 0f;
	}
	
	// 상태 Sync
	public override void	SendStateSync()
	{
		object[]	Params	= new object[4];
		Params[0] = npc.myTransform.position;
		// Params order is position, target uid (0 when there is no target), distance, moving time.
		Params[1] = (npc.m_ActionTarget == null) ? 0 : npc.m_ActionTarget.uid;
		Params[2] = m_Distance;
		Params[3] = m_MovingTime;
		
		npc.ADO.Send((ushort)eActorSRFC.SyncState,
					 Target.Reliable,
					 (int)GetStateID(),
					 Params);	
	}
	
	public void SetMovingTime(float time)
	{
		m_MovingTime = time;
		// The coroutine is started by name, so the StopCoroutine call in OnDestroy must use the
		// same string.
		npc.StartCoroutine("CheckMovingTime");
	}
		
	public void	SetDistance(float Dis)
	{
		if(npc.m_ActionTarget != null)
		{
			Vector3	tempDir	= npc.myTransform.position - npc.m_ActionTarget.myTransform.position;
			tempDir.y	= 0;
			// Example: target at (0,0,0), npc at (3,2,4), Dis 10. The flattened direction (3,0,4)
			// normalizes to (0.6,0,0.8), so pos is (6,0,8).
			Vector3	pos		= npc.m_ActionTarget.myTransform.position + (tempDir.normalized * Dis);
			
			if(ZenriMex.ZenriMexMgr.IsHost)
			{
				// MoveTo is sent only when SetTargetPos returns true. Non-host clients skip
				// steering and only store the distance.
				if(npc.rvoController.SetTargetPos(pos))
				{	
					npc.ADO.Send((ushort)eActorSRFC.MoveTo,
							 Target.Reliable,
							 npc.myTransform.position,
							 pos);
				}
			}			
		}
		
		m_Distance = Dis;
		if(ZenriMex.ZenriMexMgr.IsHost)
		{
			SendStateSync();
		}	
			
		m_bSetDistance = true;
	}
	
	public override float	Action()
	{
		if(npc.m_ActionTarget != null)
		{
			if(m_bSetDistance)
			{
				// Same construction as SetDistance, repeated each tick so the goal follows the
				// target as it moves.
				Vector3	tempDir	= npc.myTransform.position - npc.m_ActionTarget.myTransform.position;
				tempDir.y	= 0;
				Vector3	pos		= npc.m_ActionTarget.myTransform.position + (tempDir.normalized * m_Distance);
				
				if(ZenriMex.ZenriMexMgr.IsHost)
				{
					if(npc.rvoController.SetTargetPos(pos))
					{	
						npc.ADO.Send((ushort)eActorSRFC.MoveTo,
								 Target.Reliable,
								 npc.myTransform.position,
								 pos);
					}
				}
			
				// Replays the OnTarget animation whenever the RVO speed changes or the current
				// clip has finished.
				if((m_OldSpeed != npc.rvoController.Speed) || (npc.IsPlayingAnim() == false))
				{
					m_OldSpeed = npc.rvoController.Speed;
					npc.PlayAnimation(eActorStateID.OnTarget);
				}
			}
		}
		
		return 0.1f;
	}

	// 상태 벗어남 
	public override void	OnDestroy(eActorStateID changingState)
	{
		npc.ai.FinishAction();
		npc.StopCoroutine("CheckMovingTime");
	}
	
	// 도착
	public override void	OnTargetReached()
	{
		if(ZenriMex.ZenriMexMgr.IsHost)
		{
			npc.ChangeState(eActorStateID.Idle);
		}
	}
}

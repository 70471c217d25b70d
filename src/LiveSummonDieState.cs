/*
 * Runs a summon's death. The host syncs the state on entry, and the first Action tick starts the
 * summon's SummonEnd coroutine exactly once, guarded by m_bDieStart.
 */
using UnityEngine;
using ZenriMex;

public class LiveSummonDieState : NpcState
{
	LiveSummon		summon;
	bool			m_bDieStart;
	
	
	public LiveSummonDieState()
	{
		
	}

	// abstract 함수 구현
	public override eActorStateID	GetStateID()
	{
		return eActorStateID.SummonDie;
	}

	// 상태 진입 
	public override void	InitState(eActorStateID oldState)
	{
		if(ZenriMex.ZenriMexMgr.IsHost)
		{
			SendStateSync();
		}
		
		// Requires npc to be a LiveSummon; Action dereferences the cast result.
		summon = npc as LiveSummon;
																		
		m_bDieStart = false;
	}

	// 상태 벗어남 
	public override void	OnDestroy(eActorStateID changingState)
	{
		
	}

	public override float	Action()
	{
		// The flag makes later ticks skip the coroutine start, so SummonEnd runs once per entry.
		if(m_bDieStart == false)
		{
			m_bDieStart = true;
			summon.StartCoroutine("SummonEnd");	
		}
		
		return 0f;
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
}

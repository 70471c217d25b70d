/*
 * Holds the orb's two states. OrbIdle does nothing and returns 10 from Action. OrbDieState starts
 * the orb's delayed death animation on its first tick. After the Die clip has started and
 * finished, it restores the time scale and ends the wave once.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;

public class OrbIdle : NpcState
{
	public OrbIdle()
	{
		
	}

	// abstract 함수 구현
	public override eActorStateID	GetStateID()
	{
		return eActorStateID.Idle;
	}

	// 상태 진입 
	public override void	InitState(eActorStateID oldState)
	{
		
	}

	// 상태 Sync
	public override void	SendStateSync()
	{
		
	}

	// 상태 벗어남 
	public override void	OnDestroy(eActorStateID changingState)
	{
		
	}

	public override float	Action()
	{
		return 10f;
	}
}



public class OrbDieState : NpcDieState
{
	bool			m_bSendResult;
	bool			m_bAnimPlay;
	Orb				m_Orb;
	

	public OrbDieState()
	{
		
	}

	// 상태 진입 
	public override void	InitState(eActorStateID oldState)
	{		
		m_bAnimPlay = false;
		
		// m_MomActor must be an Orb; Action dereferences m_Orb without a check.
		m_Orb = m_MomActor as Orb;
		m_bSendResult = false;
	}


	public override float	Action()
	{
		if(m_bAnimPlay == false)
		{
			m_bAnimPlay = true;

			m_Orb.StartCoroutine("DelayDieAnim");
		}
		
		// During DelayDieAnim's 1 s wait the clip may already have stopped, but m_bDieAnimPlay is
		// still false, so the wave cannot end early.
		if(m_Orb.animation.isPlaying == false)
		{	
			if(m_bSendResult == false && m_Orb.m_bDieAnimPlay)
			{		
				// Undoes the 0.4 time scale set in DelayDieAnim; m_bSendResult keeps EndWave to a
				// single call.
				Time.timeScale = 1.0f;
				
				m_bSendResult = true;
				WaveMgr.Instance.EndWave();
			}
		}	
		return 0f;
	}
		
	
	/// <summary>
	/// Waits 0.5 s of scaled time, then destroys the owning actor's game object.
	/// </summary>
	IEnumerator	DeleteObject()
	{
		yield return new WaitForSeconds(0.5f);

		ZenriMexMgr.Destroy(m_MomActor.gameObject);	
	}
}

/*
 * Tracks a PvE stage: portal charge points, elapsed time, player deaths with timed auto
 * resurrection, and a result report sent at most once. Monster points enter through AddPvePoint. A
 * full charge starts CreatePveBossRoom, which clears NPCs, shows the boss alarm, runs a random
 * path search from the player with the Seeker added in Start, and places the boss-room portal at
 * the path's end. The timer runs from StartPveTime until SetBossKilled or OnPveEnd stops it.
 */
using UnityEngine;
using System.Collections;
using Pathfinding;


public class PveMgr : MonoBehaviour
{
	// 포탈 스폰
	private int m_MaxPvePoint;				// 포탈 충전 최대 PvePoint.
	private int m_CurrentPvePoint;			// 포탈 충전까지 진행량

	// 시간 초과
	private System.DateTime m_InitTime;		// 스테이지 시작 시간
	public double m_IncTime;				// 흐르는 시간 텍스트.
	public double m_ClearTime;

	// 사망
	private int m_DeathCount = 0;			// 사망 회수
	private static int m_MaxResurrection = 3;// 최대 부활 회수
	private bool m_bWaitResurrection;		// 부활 기다리는 중

	private PveRankInfo m_RankInfo;
	private int m_CurrRanking = 0;
	
	private Vector3 m_LastMobPos = Vector3.zero;
	private Quaternion m_LastMobRotate;

	// 선정부
	public static double TimeOverLimit = 300;

	//get set
	public int MaxPvePoint
	{
		get
		{
			return m_MaxPvePoint;
		}
	}

	public static int MaxResurrection
	{
		get
		{
			return m_MaxResurrection;
		}
	}

	public bool WaitResurrection
	{
		get
		{
			return m_bWaitResurrection;
		}
		set
		{
			m_bWaitResurrection = value;
		}
	}

	public PveRankInfo GetPveRankInfo
	{
		get
		{
			return m_RankInfo;
		}
	}

	/// <summary>
	/// m_RankInfo is a struct field, so this updates the stored value; the GetPveRankInfo property
	/// hands out a copy.
	/// </summary>
	public void SetRankInfo(int PrevRanking, int CurrRanking, int ClearTime)
	{
		m_RankInfo.SetRankInfo(PrevRanking,CurrRanking,ClearTime);
	}

	/// <summary>
	/// The recorded position is where the portal goes when the random path search fails.
	/// </summary>
	public void LastMobPosInfo(Vector3 pos, Quaternion rot)
	{
		m_LastMobPos = pos;
		m_LastMobRotate = rot;
	}

	//! process
	void Start ()
	{
		m_CurrentPvePoint = 0;
		m_MaxPvePoint = ProtoData.PveGenProto.GetPveProtoInfo(ZenriMex.ZenriMexMgr.ActNo).m_MaxPoint;

		GameMgr.Instance.InGameUI.UpdatePvePortalHP(m_CurrentPvePoint, m_MaxPvePoint);		
		GameMgr.Instance.InGameUI.UpdatePveTimeBar(m_IncTime, TimeOverLimit);
	
		// The boss-room path search later fetches this Seeker with GetComponent, so Start must run
		// before the charge fills.
		gameObject.AddComponent("Seeker");
	}

	public bool IsAddPvePoint(byte PvePoint)
	{
		// Rejecting points once the charge is full keeps the boss room from being started a second
		// time.
		if (PvePoint == 0 || m_CurrentPvePoint >= m_MaxPvePoint)
			return false;

		return true;
	}

	/// <summary>
	/// PvePoint를 현제 점수에 추가한다
	/// </summary>
	/// <param name="PvePoint">몬스터가 가지고 있는 PvePoint</param>
	public bool AddPvePoint(byte PvePoint)
	{
		if (IsAddPvePoint(PvePoint) == false)
			return false;

		// The charge is capped at the maximum: 90 of 100 plus 15 becomes 100, which starts the
		// boss room and returns false, the same as a rejected add.
		m_CurrentPvePoint = Mathf.Min(m_CurrentPvePoint + PvePoint, m_MaxPvePoint);

		GameMgr.Instance.InGameUI.UpdatePvePortalHP(m_CurrentPvePoint, m_MaxPvePoint);

		if (m_CurrentPvePoint == m_MaxPvePoint)
		{
			StartCoroutine(CreatePveBossRoom());
			return false;
		}

		return true;
	}

	
	/// <summary>
	/// 부활후 다시 세팅이 필요한것들을 리셋 시킴
	/// </summary>
	public void OnResurrection()
	{
		WaitResurrection = false;
	}
	
	public void StartPveTime()
	{         
     	m_InitTime = ZenriMex.ServerTime.Now;        
		// Started by name so that StopCoroutine("CheckIncTime") in OnPveEnd and SetBossKilled can
		// stop it.
		StartCoroutine("CheckIncTime");
	}
	
	bool bSendResult = false;	

	/// <summary>
	/// 보스를 잡아 PVE가 종료시
	/// </summary>
	public void OnPveEnd()
	{
		// The result is sent only once, even if the end is reported again.
		if (bSendResult == true)
			return;

		StopCoroutine("CheckIncTime");

		SendResultReq();
		bSendResult = true;
	}

	/// <summary>
	/// 최대 사망수 넘어갔는지 검사
	/// </summary>
	/// <returns></returns>
	private bool IsMaxResurrectionOver()
	{
		return m_DeathCount > MaxResurrection;
	}


	/// <summary>
	/// PVE내에서 죽었을때를 체크
	/// </summary>
	public void PveDeathCheck()
	{
		CharacterControl ctl = Actor.ControlActor;

		if (WaitResurrection)
			return;

		if (GameMgr.Instance.killedBossID != 0)
			return;

		// The count is capped at m_MaxResurrection, so the balance table index stays in 0 to 2.
		m_DeathCount = Mathf.Min(m_DeathCount + 1, m_MaxResurrection);
		// Stays set until OnResurrection clears it, so further death checks are ignored in the
		// meantime.
		WaitResurrection = true;
		int resurrectionIdx = m_DeathCount - 1;
		// The table value is in milliseconds; integer division gives whole seconds, so 2500
		// becomes 2.
		int ResurrectionTime = ProtoData.BalanceProto.PveResurrectionTime(resurrectionIdx) / 1000;

		GameMgr.Instance.InGameUI.SetPveResurrectionPanel(true, ResurrectionTime);

		Invoke("DoAutoResurrection", ResurrectionTime);
	}

	private void DoAutoResurrection()
	{
		CharacterControl ctl = Actor.ControlActor;

		if (ctl)
		{
			ctl.ResurrectionPve(m_DeathCount);

			GameMgr.Instance.InGameUI.SetPveResurrectionPanel(false, 0);
		}
	}

	/// <summary>
	/// 몬스터 생성이 완료 될때까지 대기...
	/// </summary>
	/// <returns></returns>
	IEnumerator MobGenCheck()
	{
		// Polls once per frame until monster generation is done, then starts the stage timer.
		while (true)
		{
			if (DungeonMgr.bMobGenComplete == true)
				break;
			yield return null;
		}

		StartPveTime();		
	}

	#region 시간 체크
	/// <summary>
	/// 현제 시간을 계산한다.
	/// </summary>
	void SetCurTime()
	{
		// Both values are truncated to whole seconds: 12345 ms gives m_IncTime 12 and m_ClearTime
		// 12000.
		int t = (int)(ZenriMex.ServerTime.Now - m_InitTime).TotalMilliseconds;
		m_IncTime = t / 1000;

		t = (int)m_IncTime * 1000;
		m_ClearTime = t;
		
	}

	/// <summary>
	/// 시간을 체크한다
	/// </summary>
	/// <returns></returns>
	IEnumerator CheckIncTime()
	{
		while (true)
		{
			SetCurTime();
			GameMgr.Instance.InGameUI.UpdatePveTimeBar(m_IncTime, TimeOverLimit);
			// Refreshes the elapsed time and the time bar ten times a second, with TimeOverLimit
			// as the bar maximum.
			yield return new WaitForSeconds(0.1f);
		}
	}

	#endregion

	public void SetBossKilled()
	{
		StopCoroutine("CheckIncTime");
		SetCurTime();
	}

	/// <summary>
	/// 결과 보냄
	/// </summary>
	public void SendResultReq()
	{
		GameMgr.Instance.InGameUI.SetPveResurrectionPanel(false, 0);
		GameMgr.Instance.SendGameResult(GameMgr.Instance.killedBossID, Actor.deathMonsgerIDs.ToArray(), m_ClearTime);
	}

	#region 보스룸 진입

	

	/// <summary>
	/// PVE에 사용된 맵을 초기화 시킨다. 몬스터는 서버에 의해서 초기화 되므로..
	/// 엔피시만 초기화한다
	/// </summary>
	void PveObjectClear()
	{
		// Only Npc actors are removed here; other actors in the list are left alone.
		System.Collections.Generic.LinkedList<Actor>.Enumerator aiter = Actor.ActorListIter;

		while (aiter.MoveNext())
		{
			Npc npc = aiter.Current as Npc;
			if (npc != null)
			{
				npc.ForceDestoryed = true;
				npc.Send((ushort)ZenriMex.eActorSRFC.Death, (byte)0);
			}
		}

		DungeonMgr.DestoryGate();
	}

	IEnumerator CreatePveBossRoom()
	{		
		PveObjectClear();

		yield return new WaitForSeconds(1.0f);

		GameMgr.Instance.InGameUI.AlramMsg.SetOpenPveBoss();
		
		yield return new WaitForSeconds(1.0f);

		DungeonMgr.AddRandomBossMapInfo();


        
		// The path search starts at the player's position with 5000 as the random path length, and
		// OnPathComplete receives the result.
		RandomPath path = RandomPath.Construct(Actor.ControlActor.transform.position, 5000, null);

		
		Seeker seeker = GetComponent<Seeker>();
		seeker.StartPath(path, OnPathComplete);
	}

	/// <summary>
	/// 포탈을 생성한다
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="target"></param>
	public void CreatePortal(Vector3 pos, Transform target, PvePortal.EnumPortalMode eMode)
	{
		GameObject obj = null;
		if (BundleDownLoader.isUseBundle == true)
		{
			AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Prefab_Others.assetBundle");
			obj = bundle.Load("PORTAL", typeof(GameObject)) as GameObject;
		}
		else
		{
			obj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath+ @"/BundleResources/Prefab/Others/PORTAL.prefab", typeof(GameObject)) as GameObject;
		}
		GameObject portal = Instantiate(obj, pos, Quaternion.identity) as GameObject;		
		portal.transform.LookAt(target);		

		// Only the boss-room entry portal gets its angle corrected and disables the monster
		// generation triggers.
		if(eMode == PvePortal.EnumPortalMode.E_PORTAL_IN_BOSSROOM)
		{
			portal.GetComponent<PvePortal>().RotateRevise();
			DungeonMgr.DoMonGenTriggerDisable();
		}
			
		portal.GetComponent<PvePortal>().SetAnimation(eMode);		
	}


	private void OnPathComplete(Path _p)
	{
		if (_p.error)
		{
			CreatePortal(m_LastMobPos, Actor.ControlActor.transform, PvePortal.EnumPortalMode.E_PORTAL_IN_BOSSROOM);
		}
		else
		{
			CreatePortal(_p.vectorPath[_p.vectorPath.Count - 1], Actor.ControlActor.transform, PvePortal.EnumPortalMode.E_PORTAL_IN_BOSSROOM);
		}
	}

	IEnumerator ReserveGotoBossRoom()
	{
		CharacterControl player = Actor.ControlActor;

		while (true)
		{
			// Waits each frame until the player leaves the Die state, then retries the boss room
			// move.
			if (player.CurStateID != eActorStateID.Die)
			{
				break;
			}
			yield return null;
		}

		StartCoroutine(GotoPveBossRoom());
	}

	IEnumerator GotoPveBossRoom()
	{
		CharacterControl player = Actor.ControlActor;

		// A dead player defers the move through ReserveGotoBossRoom, which calls back here once
		// the player is alive.
		if (player.CurStateID == eActorStateID.Die)
		{
			StartCoroutine(ReserveGotoBossRoom());
			yield return null;
		}
		else
		{
			

			DungeonMgr.AddRandomBossMapInfo();
			player.ChangeState(eActorStateID.Idle);
			GameMgr.Instance.InGameUI.AlramMsg.SetOpenPveBoss();
			yield return new WaitForSeconds(3.0f);
			player.ChangeState(eActorStateID.GateOn);
		}
	}
	#endregion

}

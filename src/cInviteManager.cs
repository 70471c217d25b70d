using UnityEngine;
using System;
using System.Collections.Generic;
using ZenriMex;

/// <summary>
/// Ardor 초대(Invite) 관리 인스턴스
/// </summary>
public class cInviteManager
{
	static private cInviteManager m_instance;
	public class cInviteData
	{
		public cInviteData(string InvitorName,
						  short ActID,
						  ZenriMex.eGameOpenType OpenType,
						  ZenriMex.eGameDifficultyType LevelType,
						  ushort GameSvrID,
						  ushort TeamID,
						  ZenriMex.eGameOpenType guerillaType,
						  byte guerillaTicket,
						  Int64 m_Tick)
		{
			this.InvitorName = InvitorName;
			this.ActID = ActID;
			this.OpenType = OpenType;
			this.LevelType = LevelType;
			this.GameSvrID = GameSvrID;
			this.TeamID = TeamID;
			this.guerillaType = guerillaType;
			this.guerillaTicket = guerillaTicket;
			this.m_Tick = m_Tick;
		}
		public String InvitorName;
		public short ActID;
		public ZenriMex.eGameOpenType OpenType;
		public ZenriMex.eGameDifficultyType LevelType;
		public ushort GameSvrID;
		public ushort TeamID;
		public ZenriMex.eGameOpenType guerillaType;
		public byte guerillaTicket;
		public Int64 m_Tick;
	}
	public cInviteData m_Invite = null;

	List<cInviteData> m_cInvite = new List<cInviteData>();
	
	
	public static cInviteManager Instance
	{
		get
		{
			if (m_instance == null)	m_instance = new cInviteManager();
			
			return m_instance;
		}
	}
	// 생성자
	cInviteManager()
	{
		Init();
	}
	
	private void Init()
	{
		m_cInvite.Clear();
		m_Invite = null;
	}

	#region INVITE

	public void SetInviteReq ( cInviteData inviteData )
	{
		m_cInvite.Add(inviteData);

	}

	/// <summary>
	/// Returns the live list, not a copy, already pruned and sorted; edits by the caller change the
	/// stored queue.
	/// </summary>
	public List<cInviteData> GetInviteReq()
	{
		InviteReqOrder();
		return m_cInvite;
	}

	// 가장 최근에 받은 초대 (없으면 null).
	public cInviteData GetLastInviteReq()
	{
		InviteReqOrder();
		return (m_cInvite.Count > 0) ? m_cInvite[m_cInvite.Count - 1] : null;
	}

	// m_cInvite List에서 일치하는 InvitorName을 m_cInvite에서 삭제한다.
	public void InviteReqCancel( string InvitorName )
	{
		if( m_cInvite.Count == 0 ) return;

		m_cInvite.RemoveAll( x =>
		                    {
			return x.InvitorName == InvitorName;
		});
	}

	/// <summary>
	/// Not a plain count: it first drops expired invites and sends a decline (result 0) to the
	/// server for each one, so calling it has side effects.
	/// </summary>
	public int InviteReqCount()
	{
		// 초대 갯수가 0보다 크면 해당 처리
		if (m_cInvite.Count == 0)
			return 0;
		
		// 60초 시간이 넘을 경우 리스트 삭제 처리
		m_cInvite.RemoveAll( x =>
		                    {
			// m_Tick holds the expiry moment in ticks; once server time passes it, the invite has
			// expired.
			if (x.m_Tick < ZenriMex.ServerTime.Now.Ticks)
			{
				// 초대 바로 거부 처리(서버랑 싱크 안맞을지 몰라서)
				if (ZenriMexMgr.ModeID != ZenriMex.ClientMode.None) // 온라인 차단 --> 크러쉬방지
				{
					// Sent only when a client mode is set, so offline play drops expired invites
					// without a server call.
					ArdorServerCaller.Instance.C2S_InviteTeamReqResult (0,
					                                                    x.ActID	,
					                                                    x.OpenType,
					                                                    x.LevelType	,
					                                                    x.GameSvrID	,
					                                                    x.TeamID	);
				}
				
				return true;
			}
			return false;
		});

		return m_cInvite.Count;
	}

	public void InviteReqClear()
	{
		m_cInvite.Clear();
	}

	/// <summary>
	/// Expiry pruning runs before sorting, so callers of GetInviteReq never see expired entries,
	/// and the list comes back earliest expiry first.
	/// </summary>
	private void InviteReqOrder()
	{
		// 초대 리스트가 비었을 경우( 아무 처리도 하지 않음 )
		if( m_cInvite.Count == 0 ) return;

		// Pruning can empty the list, so the count is checked again before sorting.
		InviteReqCount();
		
		// 초대 리스트가 비었을 경우( 아무 처리도 하지 않음 )
		if( m_cInvite.Count == 0 ) return;

		// 정렬방식을 Tick값을 넣음.
		m_cInvite.Sort( (x,y) =>
		               {
			return x.m_Tick.CompareTo(y.m_Tick);
		});
	}
	#endregion
}

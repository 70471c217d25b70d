/*
 * Holds the client's PVP state: its own league, score and record, the current opponent list, the
 * detailed build of a chosen opponent, its defense history, and paged ranking lists per league.
 * Server responses come in through the Update*, Refresh*, Add* and PVP*Info methods, and callers
 * read the data back through properties and the GetTarget* lookups keyed by user OID. Opponent
 * data arrives in two stages. RefreshTargetUser fills m_PVPBaseUserInfoMap with summaries, and
 * AddPVPTargetUserInofo builds a PVPTargetUserInfo only for an OID already in that map.
 * PVPTargetUserInfo turns the received summons, item and gemstone records into Character objects,
 * one for each character kind slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZenriMex
{
	public class PVPInfo
	{
		ePVPLeagueType							m_LeagueType = ePVPLeagueType.Beginner;
		ePVPLeagueType							m_prevLeagueType = ePVPLeagueType.Beginner;
		DateTime								m_updateTime;
		/// <summary>
		/// How long a fetched opponent list stays current; nextFindTime adds it to m_updateTime.
		/// </summary>
		TimeSpan								m_NextFindTime = new TimeSpan (1, 0, 0);
		Int16									m_Score;
		int										m_WeekNo;
		int										m_Win;
		int										m_Loss;
		int										m_DefenseWin;
		int										m_DefenseLoss;
		int										m_LeagueTotalUserCnt;
		int										m_PrevTotalUserCnt;
		int										m_Ranking;
		long									m_LeagueTick;
		/// <summary>
		/// Opponent summaries from the last RefreshTargetUser, keyed by user OID; every refresh
		/// clears this map.
		/// </summary>
		Dictionary<UInt64, PVPBaseUserInfo>		m_PVPBaseUserInfoMap = new Dictionary<ulong, PVPBaseUserInfo> ();
		/// <summary>
		/// Detailed opponent builds keyed by OID, plus the fixed key 2 that RankViewUserInfo uses;
		/// RefreshTargetUser clears this map as well.
		/// </summary>
		Dictionary<UInt64, PVPTargetUserInfo>	m_TargetUserInfoMap = new Dictionary<ulong, PVPTargetUserInfo> ();
		/// <summary>
		/// Newest entries are at the front; see AddDefenseHistory.
		/// </summary>
		LinkedList<PVPBaseUserInfo>				m_DefenseHistory = new LinkedList<PVPBaseUserInfo> ();
		/// <summary>
		/// Week index from GetWeekNo at the last RefreshTargetUser; isNextWeekSeason compares the
		/// current week against it.
		/// </summary>
		int										m_TargetUserListWeekNo;
		/// <summary>
		/// Tick of the pages held in the three m_Rank*Dics maps; a different tick passed to
		/// PVPRankPageInfo discards those pages.
		/// </summary>
		long									m_RankTick;
		
		int										m_PageNoBeginner;
		int										m_PageNoAma;
		int										m_PageNoPro;
		PVPRankingInfo							m_PVPRankBeginnerInfo = new PVPRankingInfo();
		PVPRankingInfo							m_PVPRankAmaInfo = new PVPRankingInfo();
		PVPRankingInfo							m_PVPRankProInfo = new PVPRankingInfo();
		PVPRankingInfo							m_PVPRankCurBeginnerInfo = new PVPRankingInfo();
		PVPRankingInfo							m_PVPRankCurAmaInfo = new PVPRankingInfo();
		PVPRankingInfo							m_PVPRankCurProInfo = new PVPRankingInfo();
		/// <summary>
		/// Ranking pages keyed by page number and filled by PVPRankPageInfo; GetPVPInfo reads these
		/// when curRank is true.
		/// </summary>
		Dictionary<int, List<PVPRankingInfo>>	m_RankBeginnerDics = new Dictionary<int, List<PVPRankingInfo>> ();
		Dictionary<int, List<PVPRankingInfo>>	m_RankAmaDics = new Dictionary<int, List<PVPRankingInfo>> ();
		Dictionary<int, List<PVPRankingInfo>>	m_RankProDics = new Dictionary<int, List<PVPRankingInfo>> ();
		
		bool m_CanRecvRewardBeginner = false;
		bool m_CanRecvRewardAma = false;
		bool m_CanRecvRewardPro = false;
		
		/// <summary>
		/// Pages filled by PVPCurRankInfo and read when curRank is false; only PVPRankingListClear
		/// empties them.
		/// </summary>
		Dictionary<int, List<PVPRankingInfo>>	m_RankCurBeginnerDics = new Dictionary<int, List<PVPRankingInfo>> ();
		Dictionary<int, List<PVPRankingInfo>>	m_RankCurAmaDics = new Dictionary<int, List<PVPRankingInfo>> ();
		Dictionary<int, List<PVPRankingInfo>>	m_RankCurProDics = new Dictionary<int, List<PVPRankingInfo>> ();

		/// <summary>
		/// OID of the most recently built opponent; the Add*TargetUser* methods and
		/// RankViewUserInfo set it.
		/// </summary>
		UInt64									m_PvpTargetOID;

		// 리그 구분 없는 내 순위 정보와 불러온 순위 목록 (페이지 순서대로)
		bool									m_CanRecvReward = false;
		PVPRankingInfo							m_PVPRankInfo = new PVPRankingInfo();
		PVPRankingInfo							m_PVPPrevRankInfo = new PVPRankingInfo();
		List<PVPRankingInfo>					m_RankInfos = new List<PVPRankingInfo>();
		int										m_RankPageNo;

		public PVPInfo()
		{
		}

		public bool CanRecvReward { get { return m_CanRecvReward; } }
		// 이번 주 리그가 끝나는 시간
		public long CurrWeekEndTick { get { return m_LeagueTick; } }
		public PVPRankingInfo PVPRankInfo { get { return m_PVPRankInfo; } }
		public PVPRankingInfo PVPPrevRankInfo { get { return m_PVPPrevRankInfo; } }
		public List<PVPRankingInfo> RankInfos { get { return m_RankInfos; } }
		public int PVPRankCount { get { return m_RankInfos.Count; } }
		public int RankPageNo { get { return m_RankPageNo; } set { m_RankPageNo = value; } }
		public long RankTick { get { return m_RankTick; } set { m_RankTick = value; } }

		/// <summary>
		/// Stores the league-independent rank data; unlike the overload that takes league types, it
		/// leaves the per-league fields and page numbers untouched.
		/// </summary>
		public void PVPMyRankInfo(int WeekNo, bool CanRecvReward, PVPRankingInfo info, PVPRankingInfo prevInfo, int totalUser)
		{
			m_WeekNo = WeekNo;
			m_CanRecvReward = CanRecvReward;
			m_PVPRankInfo = info;
			m_PVPPrevRankInfo = prevInfo;
			m_LeagueTotalUserCnt = totalUser;
		}

		// 이름으로 찾은 상대 유저의 캐릭터 (레벨, 이름, 능력치를 채운다)
		public bool GetCharacterInfo(string name, eCharacterKind kind, out Character character)
		{
			character = null;
			// Searches opponents in map order and stops at the first name match, so a match whose
			// character slot is null returns false without trying later entries.
			foreach (PVPTargetUserInfo target in m_TargetUserInfoMap.Values)
			{
				if (target.GetName() == name)
				{
					character = target.GetCharacter(kind);
					return character != null;
				}
			}
			return false;
		}

		/// <summary>
		/// 서버 없이 (로컬 대전) 상대 유저 정보를 만든다. 레벨은 주어진 값, 종류가 없는 소환수
		/// 자리는 건너뛴다.
		/// </summary>
		public void AddPVPTargetUserInofoInLocal(UInt64 OID, int level, PVPSummonsInfo[] SInfos)
		{
			PVPBaseUserInfo baseInfo;
			PVPTargetUserInfo targetInfo = new PVPTargetUserInfo();
			// The level is set by SetLevel below, so the exp passed to InitInfo is 0; the name
			// comes from the summary map when the OID is listed there, otherwise it is empty.
			targetInfo.InitInfo(0, m_PVPBaseUserInfoMap.TryGetValue(OID, out baseInfo) ? baseInfo.m_Name : string.Empty);
			targetInfo.SetLevel((Int16)level);
			targetInfo.AddSummons(Array.FindAll(SInfos, x => x.m_KindID != 0));

			// Remove before Add replaces any earlier build for this OID instead of throwing on a
			// duplicate key.
			m_TargetUserInfoMap.Remove(OID);
			m_TargetUserInfoMap.Add(OID, targetInfo);
			m_PvpTargetOID = OID;
		}
		
		public int BattleWin
		{
			get	{ return m_Win;}
		}
		
		public int BattleLose
		{
			get	{ return m_Loss;}
		}
		
		public int DefenceWin
		{
			get	{ return m_DefenseWin;}
		}
		
		public int DefenceLose
		{
			get	{ return m_DefenseLoss;}
		}
		
		public int TotalUserCnt
		{
			get	{ return m_LeagueTotalUserCnt; }
		}

		public int PrevTotalUserCnt
		{
			get	{ return m_PrevTotalUserCnt; }
		}

		public long LeagueTick
		{
			get	{ return m_LeagueTick; }
		}

		public int WeekNo
		{
			get { return m_WeekNo; }
		}

		public int Ranking
		{
			get { return m_Ranking; }
		}

		public bool CanRecvRewardBeginner
		{
			get { return m_CanRecvRewardBeginner; }
		}

		public bool CanRecvRewardAma
		{
			get { return m_CanRecvRewardAma; }
		}

		public bool CanRecvRewardPro
		{
			get { return m_CanRecvRewardPro; }
		}
		
		public PVPRankingInfo PVPRankBeginnerInfo
		{
			get { return m_PVPRankBeginnerInfo; }
		}

		public PVPRankingInfo PVPRankAmaInfo
		{
			get { return m_PVPRankAmaInfo; }
		}

		public PVPRankingInfo PVPRankProInfo
		{
			get { return m_PVPRankProInfo; }
		}

		public PVPRankingInfo PVPRankCurBeginnerInfo
		{
			get { return m_PVPRankCurBeginnerInfo; }
		}
		
		public PVPRankingInfo PVPRankCurAmaInfo
		{
			get { return m_PVPRankCurAmaInfo; }
		}

		public PVPRankingInfo PVPRankCurProInfo
		{
			get { return m_PVPRankCurProInfo; }
		}


		public int RankPageNoBeginner
		{
			get { return m_PageNoBeginner; }
		}
		
		public int RankPageNoAma
		{
			get { return m_PageNoAma; }
		}

		public int RankPageNoPro
		{
			get { return m_PageNoPro; }
		}

		public int PVPBeginnerRankCount
		{
			get { return m_RankBeginnerDics.Count; }
		}
		
		public int PVPAmaRankCount
		{
			get { return m_RankAmaDics.Count; }
		}

		public int PVPProRankCount
		{
			get { return m_RankProDics.Count; }
		}

		public ePVPLeagueType leagueType
		{
			get	{ return m_LeagueType; }
		}

		public ePVPLeagueType prevleagueType
		{
			get	{ return m_prevLeagueType; }
		}
		
		public int score
		{
			get	{ return m_Score; }
		}

		public bool isContainUserList
		{
			get { return m_PVPBaseUserInfoMap.Count > 0; }
		}

		public List<PVPBaseUserInfo> targetList
		{
			get	{ return m_PVPBaseUserInfoMap.Values.ToList (); }
		}
		
		public LinkedList<PVPBaseUserInfo> historyList
		{
			get { return m_DefenseHistory; }
		}
		
		public DateTime updateTIme
		{
			get	{ return m_updateTime; }
		}
		
		public long nextFindTime
		{
			// Tick at which a new search is due; for example, a refresh at 12:00 plus the one-hour
			// m_NextFindTime gives 13:00.
			get { return m_updateTime.Ticks + m_NextFindTime.Ticks; }
		}
		
		public UInt64 PvpTargetOID
		{
			get { return m_PvpTargetOID; }
		}
		
		public int refreshReqCash
		{
			// Refreshing is free while the score is 0 or once more than an hour has passed since
			// m_updateTime; otherwise it costs the pvpRefresh price. For example, with score 150 a
			// refresh 20 minutes ago costs the price, while one 70 minutes ago costs nothing.
			get
			{
				if (m_Score == 0)
					return 0;
				
				if (ServerTime.Now - m_updateTime > new TimeSpan (1, 0, 0))
					return 0;
				
				return ProtoData.InGamePriceProto.pvpRefresh;
			}
		}
		
		public List<UInt64> defenseHistoryUserOIDs
		{
			get
			{
				// Built anew on each read, in history order with the newest first.
				List<UInt64>		list = new List<ulong> ();
				
				foreach (PVPBaseUserInfo info in m_DefenseHistory)
				{
					list.Add (info.m_UserOID);
				}
				
				return list;
			}
		}
		
		public bool isNextWeekSeason
		{
			// True once the server clock is in a later week than the one recorded at the last
			// RefreshTargetUser, for example stored week 5 against a current week of 6.
			get	{ return m_TargetUserListWeekNo != GetWeekNo ();}
		}
		
		// request response
		public void UpdateMyPVPInfo (PVPMyInfo MyInfo)
		{
			m_LeagueType = (ePVPLeagueType)MyInfo.m_LeagueType;
			
			m_Score = MyInfo.m_Score;
			
			m_WeekNo = MyInfo.m_WeekNo;
			
			m_Win = MyInfo.m_Win;
			
			m_Loss = MyInfo.m_Loss;
			
			m_DefenseWin = MyInfo.m_DefenseWin;
			
			m_DefenseLoss = MyInfo.m_DefenseLoss;
		}
		
		public void RefreshTargetUser (DateTime time, PVPBaseUserInfo[] infos)
		{
			// Replaces the opponent list wholesale; both maps are emptied, so any detailed builds
			// must be requested again through AddPVPTargetUserInofo.
			m_updateTime = time;
			
			m_TargetUserListWeekNo = GetWeekNo ();
			
			m_PVPBaseUserInfoMap.Clear ();
			
			m_TargetUserInfoMap.Clear ();
			
			foreach (PVPBaseUserInfo info in infos)
			{
				// Remove then Add keeps the last of any duplicate OIDs in infos rather than
				// throwing.
				m_PVPBaseUserInfoMap.Remove (info.m_UserOID);
				
				m_PVPBaseUserInfoMap.Add (info.m_UserOID, info);
			}
		}
		
		public void UpdateRanking (int TotalCnt, int Rank)
		{
			m_LeagueTotalUserCnt = TotalCnt;
			
			m_Ranking = Rank;
		}
		
		public void UpdateLeagueTick (long tick)
		{
			m_LeagueTick = tick;
		}
		
		public bool isEnableTargetUserOID(UInt64 userOID)
		{
			return m_PVPBaseUserInfoMap.ContainsKey (userOID);
		}
		
		public void AddPVPTargetUserInofo (UInt64 OID, PVPSummonsInfo[] SInfos, PVPItemInfo[] IInfos)
		{
			PVPBaseUserInfo info;
			
			// Acts only for an OID already listed by RefreshTargetUser; for an unknown OID nothing
			// is stored and m_PvpTargetOID keeps its value. The level comes from the summary's exp
			// through InitInfo.
			if (m_PVPBaseUserInfoMap.TryGetValue(OID, out info))
			{
				PVPTargetUserInfo		targetInfo = new PVPTargetUserInfo ();
				
				targetInfo.InitInfo (info.m_Exp, info.m_Name);
				
				targetInfo.AddSummons (SInfos);
				
				targetInfo.AddItem	  (IInfos);
				
				m_TargetUserInfoMap.Remove (OID);
				
				m_TargetUserInfoMap.Add (OID, targetInfo);
				
				m_PvpTargetOID = OID;
			}
		}

		public void RankViewUserInfo(string name, int exp, PVPSummonsInfo[] sInfo, PVPItemInfo[] iInfo)
		{
			// Builds a viewable build for a user from a ranking list without needing a summary
			// entry; it always goes under key 2, replacing the previous one, and makes 2 the
			// current target OID.
			PVPTargetUserInfo		targetInfo = new PVPTargetUserInfo ();
			
			targetInfo.InitInfo (exp, name);
			
			targetInfo.AddSummons (sInfo);
			
			targetInfo.AddItem	  (iInfo);
			
			if (m_TargetUserInfoMap.ContainsKey(2))
			{
				m_TargetUserInfoMap.Remove (2);
			}
			m_TargetUserInfoMap.Add (2, targetInfo);
			
			m_PvpTargetOID = 2;
		}

		public bool GetTargetStatInfo (UInt64 OID, eCharacterKind kind, out UserStatInfo Info)
		{
			PVPTargetUserInfo		targetInfo = null;
			
			if (m_TargetUserInfoMap.TryGetValue (OID, out targetInfo))
			{
				Info = targetInfo.GetStatInfo (kind);
				
				return true;
			}
			
			// On a miss, Info receives a new default UserStatInfo and the result is false.
			Info = new UserStatInfo ();
			
			return false;
		}

		public PVPBaseUserInfo GetTargetBaseInfo(UInt64 targetOID)
		{
			PVPBaseUserInfo info = new PVPBaseUserInfo ();
			// Returns the stored summary, or a newly constructed default one when the OID is not
			// listed.
			if (m_PVPBaseUserInfoMap.TryGetValue(targetOID, out info))
			{
				return info;
			}
			return new PVPBaseUserInfo();
		}
		
		public SummonsDeck GetTargetSummonDeck (UInt64 OID, eCharacterKind kind)
		{
			PVPTargetUserInfo		targetInfo = null;
			
			// This lookup and the ones below return an empty value (null, 0 or an empty string)
			// when the OID has no detailed build.
			if (m_TargetUserInfoMap.TryGetValue (OID, out targetInfo))
			{
				return targetInfo.GetSummonDeck (kind);
			}
			
			return null;
		}
		
		public Item[] GetTargetItemSlot (UInt64 OID, eCharacterKind kind)
		{
			PVPTargetUserInfo		targetInfo = null;
			
			if (m_TargetUserInfoMap.TryGetValue (OID, out targetInfo))
			{
				return targetInfo.GetItemSlot (kind);
			}
			
			return null;
		}
		
		public int GetTargetCostumeID (UInt64 OID, eCharacterKind kind)
		{
			PVPTargetUserInfo		targetInfo = null;
			
			if (m_TargetUserInfoMap.TryGetValue (OID, out targetInfo))
			{
				return targetInfo.GetCostumeID (kind);
			}
			
			return 0;
		}
		
		public string  GetTargetName (UInt64 OID)
		{
			PVPTargetUserInfo		targetInfo = null;
			
			if (m_TargetUserInfoMap.TryGetValue (OID, out targetInfo))
			{
				return targetInfo.GetName ();
			}
			
			return string.Empty;
		}
		
		public short GetTargetLevel (UInt64 OID)
		{
			PVPTargetUserInfo		targetInfo = null;
			
			if (m_TargetUserInfoMap.TryGetValue (OID, out targetInfo))
			{
				return targetInfo.GetLevel ();
			}
			
			return 0;
		}
		
		int CompareTargetUser (PVPBaseUserInfo x, PVPBaseUserInfo y)
		{
			// Orders summaries by ascending score, returning -1, 0 or 1.
			if (x.m_Score == y.m_Score)
				return 0;
			else if (x.m_Score < y.m_Score)
				return -1;
			else
				return 1;
		}
		
		public void PVPMyRankInfo (ePVPLeagueType LeagueType, ePVPLeagueType prevLeagueType, int WeekNo, bool CanRecvReward, int myPageNo
		                           , PVPRankingInfo prevInfo, PVPRankingInfo info, int totalUser, int prevTotal)
		{
			// Stores this week's and last week's rank data. info goes to the m_PVPRank*Info field
			// of LeagueType, prevInfo goes to the m_PVPRankCur*Info field of prevLeagueType, and
			// myPageNo is written in both switches. For example, LeagueType Ama with
			// prevLeagueType Beginner sets both m_PageNoAma and m_PageNoBeginner to myPageNo.
			m_LeagueType = LeagueType;
			
			m_LeagueTotalUserCnt = totalUser;

			m_prevLeagueType = prevLeagueType;

			m_PrevTotalUserCnt = prevTotal;

			m_WeekNo = WeekNo;
			m_CanRecvReward = CanRecvReward;

			// The general reward flag is also copied to the flag of LeagueType only.
			switch (LeagueType)
			{
			case ePVPLeagueType.Beginner:
				m_PageNoBeginner = myPageNo;
				m_CanRecvRewardBeginner = CanRecvReward;
				m_PVPRankBeginnerInfo = info;
				break;
			case ePVPLeagueType.Ama:
				m_PageNoAma = myPageNo;
				m_CanRecvRewardAma = CanRecvReward;
				m_PVPRankAmaInfo = info;
				break;
			case ePVPLeagueType.Pro:
				m_PageNoPro = myPageNo;
				m_CanRecvRewardPro = CanRecvReward;
				m_PVPRankProInfo = info;
				break;
			}

			switch (prevLeagueType)
			{
			case ePVPLeagueType.Beginner:
				m_PageNoBeginner = myPageNo;
				m_PVPRankCurBeginnerInfo = prevInfo;
				break;
			case ePVPLeagueType.Ama:
				m_PageNoAma = myPageNo;
				m_PVPRankCurAmaInfo = prevInfo;
				break;
			case ePVPLeagueType.Pro:
				m_PageNoPro = myPageNo;
				m_PVPRankCurProInfo = prevInfo;
				break;
			}
		}

		public int GetPVPUserCounter(ePVPLeagueType leagueType, bool curRank)
		{
			// Counts loaded pages, not users, since each dictionary entry is one page number.
			// curRank true reads the maps filled by PVPRankPageInfo; false reads those filled by
			// PVPCurRankInfo.
			switch (leagueType)
			{
			case ePVPLeagueType.Beginner: 
				if(curRank)
					return m_RankBeginnerDics.Count; 
				else
					return m_RankCurBeginnerDics.Count; 

			case ePVPLeagueType.Ama:
				if(curRank)
					return m_RankAmaDics.Count; 
				else
					return m_RankCurAmaDics.Count; 
			case ePVPLeagueType.Pro: 
				if(curRank)
					return m_RankProDics.Count;
				else
					return m_RankCurProDics.Count;
			default:
				return 0;
			}
		}
		
		public void PVPRankingListClear()
		{
			// Empties every per-league page map but leaves m_RankInfos and the own-rank fields as
			// they are.
			m_RankBeginnerDics.Clear();
			m_RankAmaDics.Clear();
			m_RankProDics.Clear();
			m_RankCurBeginnerDics.Clear();
			m_RankCurAmaDics.Clear();
			m_RankCurProDics.Clear();
		}

		public void PVPMyRankRewardComplete()
		{
			// Clears the general flag and the flag of the league currently held in m_LeagueType
			// only.
			m_CanRecvReward = false;
			switch (leagueType)
			{
			case ePVPLeagueType.Beginner:
				m_CanRecvRewardBeginner = false;
				break;
			case ePVPLeagueType.Ama:
				m_CanRecvRewardAma = false;
				break;
			case ePVPLeagueType.Pro:
				m_CanRecvRewardPro = false;
				break;			
			}
		}
		
		public void PVPCurRankInfo(long rankTick, ePVPLeagueType leagueType, int pageNo,  PVPRankingInfo[] rankingList)
		{
			// Merges one page into the m_RankCur*Dics map of the given league. The first entry
			// creates the page list. Later entries, in this call or a later one, are added only
			// when no entry on that page has the same Name, so receiving page 3 twice keeps one
			// copy of each name. rankTick does not affect these maps.
			List<PVPRankingInfo> list = rankingList.ToList();

			IEnumerator<PVPRankingInfo> itr = list.GetEnumerator ();
			itr.Reset ();
			List<PVPRankingInfo> infoList = null;
			while (itr.MoveNext ())
			{
				PVPRankingInfo info = itr.Current;
				switch(leagueType)
				{
				case ePVPLeagueType.Beginner:
					if (m_RankCurBeginnerDics.TryGetValue(pageNo, out infoList))
					{
						int idx = infoList.FindIndex(x => x.Name == info.Name);
						if(idx == -1)
						{
							infoList.Add (info);
						}
					}
					else
					{
						infoList = new List<PVPRankingInfo>();
						infoList.Add (info);
						m_RankCurBeginnerDics.Add(pageNo, infoList);
					}
					break;
				case ePVPLeagueType.Ama:
					if (m_RankCurAmaDics.TryGetValue(pageNo, out infoList))
					{
						int idx = infoList.FindIndex(x => x.Name == info.Name);
						if(idx == -1)
						{
							infoList.Add (info);
						}
					}
					else
					{
						infoList = new List<PVPRankingInfo>();
						infoList.Add (info);
						m_RankCurAmaDics.Add(pageNo, infoList);
					}
					break;
				case ePVPLeagueType.Pro:
					if (m_RankCurProDics.TryGetValue(pageNo, out infoList))
					{
						int idx = infoList.FindIndex(x => x.Name == info.Name);
						if(idx == -1)
						{
							infoList.Add (info);
						}
					}
					else
					{
						infoList = new List<PVPRankingInfo>();
						infoList.Add (info);
						m_RankCurProDics.Add(pageNo, infoList);
					}
					break;
				}
			}
		}

		public void PVPRankPageInfo(long rankTick, ePVPLeagueType leagueType, int pageNo,  PVPRankingInfo[] rankingList)
		{
			// Uses the same merge as PVPCurRankInfo but writes into the m_Rank*Dics maps. A
			// rankTick that differs from the stored one first drops all three leagues' pages; for
			// example, with pages 1 and 2 held at tick 100, a page 1 arriving with tick 200 leaves
			// only the new page 1.
			List<PVPRankingInfo>list = rankingList.ToList();
			if (m_RankTick != rankTick)
			{
				m_RankBeginnerDics.Clear();
				m_RankAmaDics.Clear();
				m_RankProDics.Clear();
			}

			m_RankTick = rankTick;
			IEnumerator<PVPRankingInfo> itr = list.GetEnumerator ();
			itr.Reset ();

			List<PVPRankingInfo> infoList = null;
			while (itr.MoveNext ())
			{
				PVPRankingInfo info = itr.Current;
				switch(leagueType)
				{
				case ePVPLeagueType.Beginner:
					if (m_RankBeginnerDics.TryGetValue(pageNo, out infoList))
					{
						int idx = infoList.FindIndex(x => x.Name == info.Name);
						if(idx == -1)
						{
							infoList.Add (info);
						}
					}
					else
					{
						infoList = new List<PVPRankingInfo>();
						infoList.Add (info);
						m_RankBeginnerDics.Add(pageNo, infoList);
					}
					break;
				case ePVPLeagueType.Ama:
					if (m_RankAmaDics.TryGetValue(pageNo, out infoList))
					{
						int idx = infoList.FindIndex(x => x.Name == info.Name);
						if(idx == -1)
						{
							infoList.Add (info);
						}
					}
					else
					{
						infoList = new List<PVPRankingInfo>();
						infoList.Add (info);
						m_RankAmaDics.Add(pageNo, infoList);
					}
					break;
				case ePVPLeagueType.Pro:
					if (m_RankProDics.TryGetValue(pageNo, out infoList))
					{
						int idx = infoList.FindIndex(x => x.Name == info.Name);
						if(idx == -1)
						{
							infoList.Add (info);
						}
					}
					else
					{
						infoList = new List<PVPRankingInfo>();
						infoList.Add (info);
						m_RankProDics.Add(pageNo, infoList);
					}
					break;
				}
			}
		}
		public List<PVPRankingInfo> GetPVPInfo(ePVPLeagueType leagueType, int page, bool curRank = true)
		{
			// Returns the stored list itself, so changes made by the caller show in later calls;
			// the result is null when the page is not loaded or the league is none of the three.
			List<PVPRankingInfo> infoList = null;

			switch(leagueType)
			{
			case ePVPLeagueType.Beginner:
				if(curRank)
				{
					if(m_RankBeginnerDics.TryGetValue(page, out infoList))
						return infoList;
				}
				else
				{
					if(m_RankCurBeginnerDics.TryGetValue(page, out infoList))
						return infoList;
				}
				break;
			case ePVPLeagueType.Ama:
				if(curRank)
				{
					if(m_RankAmaDics.TryGetValue(page, out infoList))
						return infoList;
				}
				else
				{
					if(m_RankCurAmaDics.TryGetValue(page, out infoList))
						return infoList;
				}
				break;
			case ePVPLeagueType.Pro:
				if(curRank)
				{
					if(m_RankProDics.TryGetValue(page, out infoList))
						return infoList;
				}
				else
				{
					if(m_RankCurProDics.TryGetValue(page, out infoList))
						return infoList;
				}
				break;
			}
			return null;
		}
		
		public void AddDefenseHistory (PVPBaseUserInfo[] Infos)
		{
			// Walks the array backwards with AddFirst so the block keeps its order ahead of older
			// entries; for example, [a, b, c] added onto [x] gives a, b, c, x.
			for (int i = Infos.Length; i > 0; --i)
				m_DefenseHistory.AddFirst (Infos [i-1]);
		}
		
		public void UpdateBaseUserinfo (UInt64 targetUserOID, bool m_bWin, Int16 scoreVar)
		{
			PVPBaseUserInfo info;
			
			// Records a result on a listed summary: m_VsRet is 1 for a win and 2 otherwise, along
			// with the score change. The updated value is stored back under the same OID, and
			// unlisted OIDs are ignored.
			if (m_PVPBaseUserInfoMap.TryGetValue (targetUserOID, out info))
			{
				if (m_bWin)
				{
					info.m_VsRet = 1;
				}
				else
				{
					info.m_VsRet = 2;
				}
				info.m_SocreVar = scoreVar;
				
				m_PVPBaseUserInfoMap.Remove (targetUserOID);
				
				m_PVPBaseUserInfoMap.Add (targetUserOID, info);
			}
		}
		
		int GetWeekNo ()
		{
			// Whole weeks elapsed since CSDefine.PVPWeekNoStartTime, truncated, at 604800 seconds
			// per week; for example, 10 days after the start gives 864000 / 604800 = 1.43, which
			// truncates to 1.
			return (int)((ServerTime.Now - CSDefine.PVPWeekNoStartTime).TotalSeconds / (double)(60 * 60 * 24 * 7));
		}
		
		public void GetGemstoneList (UInt64 userOID, ref List<Gemstone> gemstones, eCharacterKind charKind)
		{
			PVPTargetUserInfo		targetInfo = null;
			
			// Leaves gemstones untouched when the OID has no detailed build.
			if (m_TargetUserInfoMap.TryGetValue (userOID, out targetInfo))
			{
				targetInfo.GetGemstonList (ref gemstones, charKind);
			}
		}
		
		public void AddPVPGemstoneInfo (UInt64 OID, PVPGemstoneInfo[] GemInfos)
		{
			PVPTargetUserInfo targetInfo = null;
			
			// Must follow AddPVPTargetUserInofo for the same OID, because gems attach only to
			// summons already in that build.
			if(m_TargetUserInfoMap.TryGetValue (OID, out targetInfo))
			{
				targetInfo.AddGemstones(GemInfos);
			}
		}
	}

	/// <summary>
	/// Detailed build of one opponent: a level, a name held in m_StatInfo, and one Character per
	/// kind in slots 1 to 3 of a four-slot array; slot 0 stays null.
	/// </summary>
	class PVPTargetUserInfo
	{
		private Int16				m_UserLv = 1;
		private UserStatInfo		m_StatInfo = new UserStatInfo();
		private Character[]							m_Characters = new Character[4];
		/// <summary>
		/// Summons keyed by summons OID, shared across both decks.
		/// </summary>
		private Dictionary<UInt64, Summons>		m_SummonsMap = new Dictionary<ulong, Summons> ();
		
		public PVPTargetUserInfo ()
		{
		}
		
		public void InitInfo (int userExp, string name)
		{
			// The level is derived from exp through the level table. Each call replaces the three
			// characters with new ones of kind 1, 2 and 3, so it must run before AddSummons and
			// AddItem.
			m_UserLv = ProtoData.UserLevelProto.CaclLevel(userExp);
			
			CharacterInfo		info0;
			
			info0.m_OID 	= 0;
			
			info0.m_KindID	= 1;
			
			m_Characters [1] = new Character (info0);
			
			CharacterInfo		info1;
			
			info1.m_OID		= 0;
			
			info1.m_KindID	= 2;
			
			m_Characters [2] = new Character (info1);
			
			CharacterInfo		info2;
			
			info2.m_OID		= 0;
			
			info2.m_KindID	= 3;

			m_Characters [3] = new Character (info2);

			m_StatInfo.m_NickName = name;
			m_StatInfo.m_KindID = 1;
		}
		
		public void AddSummons (PVPSummonsInfo[] Infos)
		{
			foreach (PVPSummonsInfo info in Infos)
			{
				Summons		summons;
				
				// A summons OID seen before reuses the same Summons object, so a summons placed in
				// several slots is a single instance. Each record is equipped at its deck slot
				// into both decks of the character at index m_CharKind.
				if (!m_SummonsMap.TryGetValue (info.m_SummonsOID, out summons))
				{
					SummonsInfo		summonInfo;
					
					summonInfo.m_OID			= info.m_SummonsOID;
					
					summonInfo.m_KindID			= info.m_KindID;
					
					summonInfo.m_Exp			= info.m_Exp;
					
					summonInfo.m_Reinforce		= info.m_Reinforce;
					
					summonInfo.m_MaxReinforce	= info.m_MaxReinforce;
					
					summonInfo.m_SkillUpPoint	= info.m_SkillUpPoint;
					
					summonInfo.m_Intimacy		= 0;

					summonInfo.m_GemSlot		= info.m_GemSlot;
					
					summons						= new Summons (summonInfo);
					
					if (!m_SummonsMap.ContainsKey (summons.OID))
					{
						m_SummonsMap.Add (summons.OID, summons);
					}
				}
				
				m_Characters [(int) info.m_CharKind].summonsDeck.EquipSummons (info.m_DeckSlotNo, summons);
				m_Characters [(int) info.m_CharKind].PVPsummonsDeck.EquipSummons (info.m_DeckSlotNo, summons);
			}
		}
		
		public void AddItem (PVPItemInfo[] Infos)
		{
			foreach (PVPItemInfo info in Infos)
			{
				// Each item is equipped twice, as separate Item instances, into the PVP and PVE
				// slots at the same slot number.
				m_Characters [(int) info.m_CharKind].EquipItem (new Item (info.m_KindID), info.m_SlotNo, eDeckType.PVP);
				m_Characters [(int) info.m_CharKind].EquipItem (new Item (info.m_KindID), info.m_SlotNo, eDeckType.PVE);
			}
		}
		
		public UserStatInfo GetStatInfo (eCharacterKind kind)
		{
			// The single m_StatInfo field is cleared and refilled on every call, with level and
			// kind set before CaclBaseStat computes stats from the PVE deck.
			m_StatInfo.Clear();
			
			m_StatInfo.m_Level = m_UserLv;
			
			Character		info = m_Characters[(int) kind];
			
			m_StatInfo.m_KindID = (byte) info.KindID;
			
			info.CaclBaseStat(ref m_StatInfo, m_UserLv, eDeckType.PVE);
			
			return m_StatInfo;
		}
		
		public SummonsDeck GetSummonDeck (eCharacterKind kind)
		{
			return m_Characters[(int) kind].PVPsummonsDeck;
		}
		
		public Item[] GetItemSlot (eCharacterKind kind)
		{
			return m_Characters [(int) kind].ItemEquipSlotsPvp;
		}
		
		public int	GetCostumeID (eCharacterKind kind)
		{
			return m_Characters [(int) kind].costumeID;
		}
		
		public string GetName ()
		{
			return m_StatInfo.m_NickName;
		}

		public void SetLevel (Int16 level)
		{
			m_UserLv = level;
		}

		// 그 종류의 캐릭터, 이 유저의 이름과 레벨로 능력치를 계산해 둔다
		public Character GetCharacter (eCharacterKind kind)
		{
			Character character = m_Characters [(int) kind];
			// InitInfo never fills slot 0, so a kind that casts to 0 yields null here.
			if (character != null)
			{
				character.StatInfo.m_NickName = m_StatInfo.m_NickName;
				character.StatInfo.m_Level = m_UserLv;
				character.UpdateStat ();
			}
			return character;
		}
		
		public Int16 GetLevel ()
		{
			return m_UserLv;
		}
		
		public void AddGemstones (PVPGemstoneInfo[] GemInfos)
		{
			// A null array is ignored, and gems whose summons OID is not in m_SummonsMap are
			// skipped, so AddSummons must run first.
			if (GemInfos == null)
				return;
			
			foreach (PVPGemstoneInfo info in GemInfos)
			{
				Summons		summons;
				if (m_SummonsMap.TryGetValue (info.m_SummonsOID, out summons))
				{
					GemstoneInfo	gemInfo;

					gemInfo.m_OID = 0;

					gemInfo.m_GemType = info.m_GemType;

					gemInfo.m_Grade = info.m_Grade;

					gemInfo.m_Reinforce = info.m_Reinforce;

					gemInfo.m_BuffID1 = info.m_BuffID1;

					gemInfo.m_BuffID2 = info.m_BuffID2;

					Gemstone		gemstone = new Gemstone(gemInfo);

					summons.GemstoneEquip(gemstone, info.m_SlotNo);
				}
			}
		}
		
		public void GetGemstonList(ref List<Gemstone> gemstones, eCharacterKind charKind)
		{
			// Reads from the PVP deck of the given character kind.
			m_Characters [(int) charKind].GetGemstoneList (ref gemstones, eDeckType.PVP);
		}
	}

}

// Stands in for the game's servers (not rebuilt): the PVP arena (one league, Pro). Each account has a ladder
// score of the week, its wins and losses, and its defence record; its list of opponents is the other accounts
// the server holds nearest in score (five, refreshed free after an hour, for the table's crowns before). A
// battle against one of them costs two tickets; the client plays it against the opponent's PVP deck (sent with
// the start) with its own AI, and its result moves both scores (the winner +20, the loser -10, not below 0),
// gives the table's friend points, and is written in the opponent's defence record. The week's ranking orders
// the accounts that fought or were fought by score; the last week's gives its reward (PVP_RWD) once.
using System;
using System.Collections.Generic;
using ZenriMex;

public partial class GameServer
{
	const int PvpTickets = 2, PvpListSize = 5;
	const short PvpWinScore = 20, PvpLossScore = -10;

	class PvpRecord
	{
		public int week;
		public short score, prevScore;
		public int win, loss, defWin, defLoss;
		public bool played, prevPlayed, rewarded;
		public DateTime listTime;
		public List<PVPBaseUserInfo> list = new List<PVPBaseUserInfo>();
		public List<PVPBaseUserInfo> defense = new List<PVPBaseUserInfo>();
		public ulong fighting;
		public object[] lastResult;		// 같은 싸움의 결과를 다시 물으면 (두 관리자가 보낸다) 같은 답
	}

	readonly Dictionary<Account, PvpRecord> m_Pvp = new Dictionary<Account, PvpRecord>();

	PvpRecord Pvp(Account a)
	{
		PvpRecord r;
		if (!m_Pvp.TryGetValue(a, out r))
			m_Pvp[a] = r = new PvpRecord { week = WeekNo() };
		if (r.week != WeekNo())
		{
			bool last = r.week == WeekNo() - 1;
			r.prevScore = last ? r.score : (short)0;
			r.prevPlayed = last && r.played;
			r.rewarded = false;
			r.played = false;
			r.score = 0;
			r.win = r.loss = 0;
			r.list.Clear();
			r.week = WeekNo();
		}
		return r;
	}

	List<Account> PvpRanked(bool currWeek)
	{
		List<Account> list = new List<Account>();
		foreach (Account a in accounts.All())
			if (currWeek ? Pvp(a).played : Pvp(a).prevPlayed)
				list.Add(a);
		list.Sort((x, y) => currWeek ? Pvp(y).score.CompareTo(Pvp(x).score) : Pvp(y).prevScore.CompareTo(Pvp(x).prevScore));
		return list;
	}

	PVPRankingInfo PvpInfo(List<Account> ranked, Account a, bool currWeek)
	{
		PVPRankingInfo info = new PVPRankingInfo();
		info.Name = a.name;
		int at = ranked.IndexOf(a);
		if (at >= 0)
		{
			info.Ranking = at + 1;
			info.Score = currWeek ? Pvp(a).score : Pvp(a).prevScore;
		}
		return info;
	}

	PVPMyInfo MyPvpInfo(Account a)
	{
		PvpRecord r = Pvp(a);
		PVPMyInfo info = new PVPMyInfo();
		info.m_LeagueType = (byte)ePVPLeagueType.Pro;
		info.m_Score = r.score;
		info.m_WeekNo = r.week;
		info.m_Win = r.win;
		info.m_Loss = r.loss;
		info.m_DefenseWin = r.defWin;
		info.m_DefenseLoss = r.defLoss;
		return info;
	}

	// 목록의 한 사람: 점수, 경험치, 캐릭터마다 PVP 덱 첫 칸의 소환수.
	PVPBaseUserInfo BaseInfo(Account a)
	{
		PVPBaseUserInfo info = new PVPBaseUserInfo();
		info.m_UserOID = a.OID;
		info.m_Name = a.name;
		info.m_Exp = a.exp;
		info.m_Score = Pvp(a).score;
		info.m_LeagueType = (byte)ePVPLeagueType.Pro;
		foreach (PVPSummonsInfo x in DeckSummons(a, eDeckType.PVP))
		{
			if (x.m_DeckSlotNo != 0)
				continue;
			switch ((eCharacterKind)x.m_CharKind)
			{
				case eCharacterKind.Fighter: info.m_FighterSummon = x.m_KindID; break;
				case eCharacterKind.Archer: info.m_ArcherSummon = x.m_KindID; break;
				case eCharacterKind.Wizard: info.m_WizardSummon = x.m_KindID; break;
			}
		}
		return info;
	}

	void C2S_PVPRanking(Session s, ePVPLeagueType LeagueType, int WeekNo, short pageNo, bool IsRanking, bool IsCurrWeek)
	{
		Account a = s.account;
		List<Account> now = PvpRanked(true), prev = PvpRanked(false);
		int myPage = Math.Max(0, now.IndexOf(a)) / RankPageSize;
		if (!IsRanking)
		{
			PvpRecord r = Pvp(a);
			s.Send(S2CMethodPacketID._S2C_PVPLeagueInfo, ePVPLeagueType.Pro, WeekEnd().Ticks);
			s.Send(S2CMethodPacketID._S2C_PVPMyRanking, ePVPLeagueType.Pro, ePVPLeagueType.Pro, r.week, r.prevPlayed && !r.rewarded, myPage,
				PvpInfo(prev, a, false), PvpInfo(now, a, true), now.Count, prev.Count);
			return;
		}
		List<Account> ranked = IsCurrWeek ? now : prev;
		int page = pageNo < 0 ? (IsCurrWeek ? myPage : Math.Max(0, prev.IndexOf(a)) / RankPageSize) : pageNo;
		List<PVPRankingInfo> list = new List<PVPRankingInfo>();
		for (int i = page * RankPageSize; i < ranked.Count && i < (page + 1) * RankPageSize; i++)
			list.Add(PvpInfo(ranked, ranked[i], IsCurrWeek));
		s.Send(S2CMethodPacketID._S2C_PVPRanking, RankTick(), ePVPLeagueType.Pro, page, IsCurrWeek, list.ToArray());
	}

	void C2S_PVPReward(Session s, ePVPLeagueType LeagueType)
	{
		Account a = s.account;
		PvpRecord r = Pvp(a);
		List<Account> prev = PvpRanked(false);
		int rank = prev.IndexOf(a) + 1;
		if (rank == 0 || r.rewarded)
		{
			Fail(s, ErrorCode.ReceiveRankRewardFail, C2SMethodPacketID._C2S_PVPReward);
			return;
		}
		r.rewarded = true;
		int per = rank <= 10 ? rank : rank * 10000 / prev.Count;
		int[] rewards = TableData<TablePVP_RWD, DataPVP_RWD>.Instance.GetPvpReward(rank <= 10 ? rank : per / 100) ?? new int[0];
		foreach (int no in rewards)
			GiveRewardRow(s, a, no);
		s.Send(S2CMethodPacketID._S2C_PVPReward, per, rewards);
	}

	// 상대 목록: 점수가 가까운 다른 계정 다섯. 한 시간 안에 다시 찾으면 (점수가 있으면) 값을 받는다.
	void C2S_GetPVPUserList(Session s, bool isRefresh)
	{
		Account a = s.account;
		PvpRecord r = Pvp(a);
		if (isRefresh && r.score != 0 && DateTime.Now - r.listTime < TimeSpan.FromHours(1))
		{
			int price = ProtoData.InGamePriceProto.pvpRefresh;
			if (a.cash <= price)
			{
				Fail(s, ErrorCode.NotEnoughGold, C2SMethodPacketID._C2S_GetPVPUserList);
				return;
			}
			a.cash -= price;
			s.Send(S2CMethodPacketID._S2C_UpdateCoins, a.gold, a.cash, a.fpoint);
		}
		if (isRefresh || r.list.Count == 0)
		{
			List<Account> others = new List<Account>(accounts.All());
			others.Remove(a);
			others.Sort((x, y) => Math.Abs(Pvp(x).score - r.score).CompareTo(Math.Abs(Pvp(y).score - r.score)));
			r.list = others.GetRange(0, Math.Min(PvpListSize, others.Count)).ConvertAll(BaseInfo);
			r.listTime = DateTime.Now;
		}
		s.Send(S2CMethodPacketID._S2C_UpdateMyPVPInfo, MyPvpInfo(a));
		s.Send(S2CMethodPacketID._S2C_RefreshPVPUser, r.listTime, r.list.ToArray());
	}

	void C2S_PVPTargetUserInfo(Session s, ulong TargetUserOID)
	{
		Account t = accounts.FindByOID(TargetUserOID);
		if (t == null)
		{
			Fail(s, ErrorCode.LoadOpponentFail, C2SMethodPacketID._C2S_PVPTargetUserInfo);
			return;
		}
		s.Send(S2CMethodPacketID._S2C_PVPTargetUserInfo, t.OID, DeckSummons(t, eDeckType.PVP), DeckItems(t, eDeckType.PVP));
		s.Send(S2CMethodPacketID._S2C_PVPGemstonInfos, t.OID, new PVPGemstoneInfo[0]);
	}

	// 목록의 아직 싸우지 않은 상대와: 티켓 둘, 상대의 덱을 보내고 (클라이언트의 AI 가 그것으로 싸운다) 들어간다.
	void C2S_PVPBattleStart(Session s, ulong targetUserOID)
	{
		Account a = s.account;
		PvpRecord r = Pvp(a);
		int at = r.list.FindIndex(x => x.m_UserOID == targetUserOID);
		if (at < 0 || r.list[at].m_VsRet != (byte)ePVPResult.NotBattle || a.ticket < PvpTickets)
		{
			Log("{0}: PVP with {1} refused ({2})", a.name, targetUserOID, at < 0 ? "not in the list" : a.ticket < PvpTickets ? "tickets" : "fought");
			Fail(s, at < 0 || r.list[at].m_VsRet != (byte)ePVPResult.NotBattle ? ErrorCode.LoadPVPFail : ErrorCode.NotEnoughTickets, C2SMethodPacketID._C2S_PVPBattleStart);
			return;
		}
		a.ticket -= PvpTickets;
		r.fighting = targetUserOID;
		m_Rooms[a] = new Room { type = eGameOpenType.PVP, id16 = ++m_LastRoomID, members = new Account[] { a } };
		s.Send(S2CMethodPacketID._S2C_UpdateMana, a.mana, a.ticket, RegenRemain(a, DateTime.Now));
		C2S_PVPTargetUserInfo(s, targetUserOID);
		PlayerID(s, 0);	// 혼자 하는 게임의 자리 (방처럼)
		NHAsyncServerCaller.Params_S2C_PvPJoinComplete p = new NHAsyncServerCaller.Params_S2C_PvPJoinComplete();
		p.TargetUserOID = targetUserOID;
		s.Send(p);
		Log("{0}: PVP with {1}", a.name, r.list[at].m_Name);
	}

	void C2S_PVPResult(Session s, bool bWin)
	{
		Account a = s.account;
		PvpRecord r = Pvp(a);
		Account t = accounts.FindByOID(r.fighting);
		int at = r.list.FindIndex(x => x.m_UserOID == r.fighting);
		if (t == null || at < 0)
		{
			if (r.lastResult != null)
				s.Send(S2CMethodPacketID._S2C_PVPResult, r.lastResult);
			else
				Fail(s, ErrorCode.LoadPVPFail, C2SMethodPacketID._C2S_PVPResult);
			return;
		}
		r.fighting = 0;
		PvpRecord tr = Pvp(t);
		short mine = Score(r, bWin ? PvpWinScore : PvpLossScore), theirs = Score(tr, bWin ? PvpLossScore : PvpWinScore);
		r.played = tr.played = true;	// 점수가 움직인 둘 다 이번 주의 순위에
		if (bWin)
		{
			r.win++;
			tr.defLoss++;
		}
		else
		{
			r.loss++;
			tr.defWin++;
		}
		PVPBaseUserInfo fought = r.list[at];
		fought.m_VsRet = (byte)(bWin ? ePVPResult.Win : ePVPResult.Loss);
		fought.m_SocreVar = mine;
		fought.m_Score = tr.score;
		r.list[at] = fought;
		PVPBaseUserInfo attacker = BaseInfo(a);
		attacker.m_VsRet = (byte)(bWin ? ePVPResult.Loss : ePVPResult.Win);
		attacker.m_SocreVar = theirs;
		tr.defense.Insert(0, attacker);
		a.fpoint += ProtoData.BalanceProto.PvPGiftFriendPoint;
		Log("{0}: PVP with {1} {2}, score {3} ({4})", a.name, t.name, bWin ? "won" : "lost", r.score, mine);
		r.lastResult = new object[] { bWin, a.fpoint, t.OID, mine };
		s.Send(S2CMethodPacketID._S2C_UpdateMyPVPInfo, MyPvpInfo(a));
		s.Send(S2CMethodPacketID._S2C_PVPResult, r.lastResult);
	}

	// 점수를 바꾸고 (0 아래로는 내려가지 않는다) 바뀐 만큼을 준다.
	static short Score(PvpRecord r, short change)
	{
		short before = r.score;
		r.score = (short)Math.Max(0, r.score + change);
		return (short)(r.score - before);
	}

	void C2S_PVPDefenseHistory(Session s)
	{
		s.Send(S2CMethodPacketID._S2C_PVPDefenseHistroy, Pvp(s.account).defense.ToArray());
	}

	// PVE 의 덱 (캐릭터마다 소환수와 장비) 을 PVP 의 것으로.
	void C2S_CopyDeckPVEtoPVP(Session s)
	{
		Account a = s.account;
		a.deck.RemoveAll(d => d.m_DeckType == (byte)eDeckType.PVP);
		foreach (DeckInfo d in a.deck.FindAll(d => d.m_DeckType == (byte)eDeckType.PVE))
		{
			DeckInfo copy = d;
			copy.m_DeckType = (byte)eDeckType.PVP;
			a.deck.Add(copy);
		}
		CopyEquips(a);
		s.Send(S2CMethodPacketID._S2C_CopyDeckPVEtoPVP, a.deck.FindAll(d => d.m_DeckType == (byte)eDeckType.PVP).ToArray(), a.itemEquips.ToArray());
	}

	void C2S_CopyItemEquipPVEtoPVP(Session s)
	{
		CopyEquips(s.account);
		NHAsyncServerCaller.Params_S2C_CopyItemEquipPVEtoPVP p = new NHAsyncServerCaller.Params_S2C_CopyItemEquipPVEtoPVP();
		p.EquipInfos = s.account.itemEquips.ToArray();
		s.Send(p);
	}

	static void CopyEquips(Account a)
	{
		a.itemEquips.RemoveAll(e => e.m_DeckType == (byte)eDeckType.PVP);
		foreach (ItemEquipInfo e in a.itemEquips.FindAll(e => e.m_DeckType == (byte)eDeckType.PVE))
		{
			ItemEquipInfo copy = e;
			copy.m_DeckType = (byte)eDeckType.PVP;
			a.itemEquips.Add(copy);
		}
	}
}

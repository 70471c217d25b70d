// Stands in for the game's servers (not rebuilt): the PVE ranked dungeon (the week's challenge floors). Each
// account keeps its best floor of the week and its time; the week's ranking orders the accounts that played by
// floor (highest first), then time (shortest first), ten to a page, the first asked page (-1) being the
// account's own. A new week keeps the last week's record for its reward (PVE_RWD: by place in the top ten,
// else by percent), taken once. A floor opens with its tickets (PVE table) up to the one after the best, in
// one of its modes, and its clear gives the floor's exp and its rewards (RWDList rows).
using System;
using System.Collections.Generic;
using ZenriMex;

public partial class GameServer
{
	const int RankPageSize = CSDefine.RANKING_PAGE_CNT;

	class PveRecord
	{
		public int week;
		public short stage, prevStage;
		public int time, prevTime;		// tenths of a second
		public bool rewarded;
	}

	readonly Dictionary<Account, PveRecord> m_Pve = new Dictionary<Account, PveRecord>();

	// 주는 월요일에 시작한다 (2001-01-01 이 월요일), 서버의 시계로.
	int WeekNo()
	{
		return (int)((Now.Date - new DateTime(2001, 1, 1)).TotalDays / 7) + 1;
	}

	DateTime WeekEnd()
	{
		return new DateTime(2001, 1, 1).AddDays(WeekNo() * 7);
	}

	// 순위는 한 시간마다 다시 매긴다: 그 시각.
	static long RankTick()
	{
		DateTime now = DateTime.Now;
		return new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0).Ticks;
	}

	PveRecord Pve(Account a)
	{
		PveRecord r;
		if (!m_Pve.TryGetValue(a, out r))
			m_Pve[a] = r = new PveRecord { week = WeekNo() };
		if (r.week != WeekNo())
		{
			bool last = r.week == WeekNo() - 1;
			r.prevStage = last ? r.stage : (short)0;
			r.prevTime = last ? r.time : 0;
			r.rewarded = false;
			r.stage = 0;
			r.time = 0;
			r.week = WeekNo();
		}
		return r;
	}

	// 이번 주 (지난 주) 에 한 계정들의 순서.
	List<Account> PveRanked(bool currWeek)
	{
		List<Account> list = new List<Account>();
		foreach (Account a in accounts.All())
			if ((currWeek ? Pve(a).stage : Pve(a).prevStage) > 0)
				list.Add(a);
		list.Sort((x, y) =>
		{
			PveRecord rx = Pve(x), ry = Pve(y);
			int c = currWeek ? ry.stage.CompareTo(rx.stage) : ry.prevStage.CompareTo(rx.prevStage);
			return c != 0 ? c : currWeek ? rx.time.CompareTo(ry.time) : rx.prevTime.CompareTo(ry.prevTime);
		});
		return list;
	}

	PVERankingInfo PveInfo(List<Account> ranked, Account a, bool currWeek)
	{
		PVERankingInfo info = new PVERankingInfo();
		info.Name = a.name;
		int at = ranked.IndexOf(a);
		if (at < 0)
			return info;
		PveRecord r = Pve(a);
		info.Ranking = at + 1;
		info.StageNo = currWeek ? r.stage : r.prevStage;
		info.ClearTime = currWeek ? r.time : r.prevTime;
		return info;
	}

	void C2S_PVERanking(Session s, int WeekNo, short pageNo, bool isRanking, bool isCurrWeek)
	{
		Account a = s.account;
		List<Account> now = PveRanked(true), prev = PveRanked(false);
		int myPage = Math.Max(0, now.IndexOf(a)) / RankPageSize;
		if (!isRanking)
		{
			PveRecord r = Pve(a);
			s.Send(S2CMethodPacketID._S2C_PVEMyRanking, r.week, r.prevStage > 0 && !r.rewarded, myPage,
				PveInfo(prev, a, false), PveInfo(now, a, true), now.Count, prev.Count, WeekEnd().Ticks);
			return;
		}
		List<Account> ranked = isCurrWeek ? now : prev;
		int page = pageNo < 0 ? (isCurrWeek ? myPage : Math.Max(0, prev.IndexOf(a)) / RankPageSize) : pageNo;
		List<PVERankingInfo> list = new List<PVERankingInfo>();
		for (int i = page * RankPageSize; i < ranked.Count && i < (page + 1) * RankPageSize; i++)
			list.Add(PveInfo(ranked, ranked[i], isCurrWeek));
		s.Send(S2CMethodPacketID._S2C_PVERanking, RankTick(), page, isCurrWeek, list.ToArray());
	}

	// 지난 주 순위의 보상: 열 위 안은 순위로, 그 밖은 백분율로 (PVE_RWD 의 첫 줄 이상).
	void C2S_PVEReward(Session s)
	{
		Account a = s.account;
		PveRecord r = Pve(a);
		List<Account> prev = PveRanked(false);
		int rank = prev.IndexOf(a) + 1;
		if (rank == 0 || r.rewarded)
		{
			Fail(s, ErrorCode.ReceiveRankRewardFail, C2SMethodPacketID._C2S_PVEReward);
			return;
		}
		r.rewarded = true;
		int per = rank <= 10 ? rank : rank * 10000 / prev.Count;
		int[] rewards = TableData<TablePVE_RWD, DataPVE_RWD>.Instance.GetPveReward(rank <= 10 ? rank : per / 100) ?? new int[0];
		foreach (int no in rewards)
			GiveRewardRow(s, a, no);
		Log("{0}: PVE reward of place {1}: {2}", a.name, rank, string.Join(",", rewards));
		s.Send(S2CMethodPacketID._S2C_PVEReward, per, rewards);
	}

	void C2S_CreatePVEGame(Session s, int PveID)
	{
		Account a = s.account;
		int mod;
		DataPVE row = TableData<TablePVE, DataPVE>.Instance.FindRandomMode(PveID, out mod);
		int open = TableData<TablePVE, DataPVE>.Instance.GetCurrentAct(Pve(a).stage);
		if (row == null || PveID > open || a.ticket < row.Ticket)
		{
			Log("{0}: PVE floor {1} refused ({2})", a.name, PveID, row == null ? "no row" : PveID > open ? "not open" : "tickets");
			Fail(s, row == null || PveID > open ? ErrorCode.NotOpenStage : ErrorCode.NotEnoughTickets, C2SMethodPacketID._C2S_CreatePVEGame);
			return;
		}
		a.ticket -= (short)row.Ticket;
		s.Send(S2CMethodPacketID._S2C_UpdateMana, a.mana, a.ticket, RegenRemain(a, DateTime.Now));
		OpenRoom(s, eGameOpenType.PVE, PveID, eGameDifficultyType.Easy, row.GetDataFloor(1).SceneName, (byte)mod);
	}

	// 층의 끝: 보스가 쓰러졌으면 경험치와 보상, 그 주의 기록 (더 높은 층, 같은 층이면 더 빨리).
	void PveResult(Session s, Room room, int killedBossID, double ClearTime)
	{
		Account a = s.account;
		DataPVE row = TableData<TablePVE, DataPVE>.Instance.Find(room.id, room.mod);
		bool cleared = killedBossID != 0;
		PveRecord r = Pve(a);
		List<Account> ranked = PveRanked(true);
		int prevRank = ranked.IndexOf(a) + 1;
		int time = (int)(ClearTime / 100);
		List<DataRWDList> rewards = new List<DataRWDList>();
		int exp = 0;
		if (cleared)
		{
			exp = row.PVE_EXP_Nm;
			a.exp += exp;
			foreach (int no in row.Rewards)
			{
				DataRWDList reward = TableData<TableRWDList, DataRWDList>.Instance.Find(no);
				if (reward == null)
					continue;
				rewards.Add(reward);
				GiveReward(s, a, reward.RWD_Type, reward.ID_VL, reward.RWD_VL, false);
			}
			if (room.id > r.stage || (room.id == r.stage && time < r.time))
			{
				r.stage = (short)room.id;
				r.time = time;
			}
		}
		int currRank = PveRanked(true).IndexOf(a) + 1;
		Log("{0}: PVE floor {1} {2}, place {3} -> {4}", a.name, room.id, cleared ? "cleared" : "failed", prevRank, currRank);
		List<DeckInfo> deck = a.deck.FindAll(d => d.m_CharOID == a.mainCharOID && d.m_DeckType == (byte)eDeckType.PVE);
		s.Send(S2CMethodPacketID._S2C_PVEGameReward, a.exp, new int[] { exp },
			deck.ConvertAll(d => d.m_SummonsOID).ToArray(), deck.ConvertAll(d => a.summons.Find(x => x.m_OID == d.m_SummonsOID).m_Exp).ToArray(),
			rewards.ConvertAll(x => (byte)x.RWD_Type).ToArray(), rewards.ConvertAll(x => x.ID_VL).ToArray(), rewards.ConvertAll(x => (short)x.RWD_VL).ToArray(),
			(byte)(cleared ? 1 : 0), prevRank, currRank, time);
	}

	void C2S_PVEDie(Session s)
	{
		Room room;
		if (m_Rooms.TryGetValue(s.account, out room))
			room.deaths++;
	}

	// 다른 유저 보기 (랭킹, 친구, 채팅): 그 이름의 계정의 덱과 경험치.
	void C2S_RankingUserInfo(Session s, string name, eDeckType deckType)
	{
		Account other = accounts.FindByName(name ?? "");
		if (other == null)
		{
			Fail(s, ErrorCode.NotExistRank, C2SMethodPacketID._C2S_RankingUserInfo);
			return;
		}
		NHAsyncServerCaller.Params_S2C_RankingUserInfo p = new NHAsyncServerCaller.Params_S2C_RankingUserInfo();
		p.SInfos = DeckSummons(other, deckType);
		p.IInfos = DeckItems(other, deckType);
		p.UserEXP = other.exp;
		p.name = other.name;
		s.Send(p);
	}

	// 계정의 덱 (PVE, PVP): 캐릭터마다 소환수와 장비.
	static byte KindOf(Account a, ulong charOID)
	{
		return a.characters.Find(c => c.m_OID == charOID).m_KindID;
	}

	static PVPSummonsInfo[] DeckSummons(Account a, eDeckType deckType)
	{
		List<PVPSummonsInfo> list = new List<PVPSummonsInfo>();
		foreach (DeckInfo d in a.deck)
		{
			if (d.m_DeckType != (byte)deckType)
				continue;
			SummonsInfo x = a.summons.Find(m => m.m_OID == d.m_SummonsOID);
			list.Add(new PVPSummonsInfo { m_CharKind = KindOf(a, d.m_CharOID), m_DeckSlotNo = (byte)d.m_SlotNo, m_SummonsOID = x.m_OID, m_KindID = x.m_KindID,
				m_Exp = x.m_Exp, m_Reinforce = x.m_Reinforce, m_MaxReinforce = x.m_MaxReinforce, m_SkillUpPoint = x.m_SkillUpPoint, m_GemSlot = x.m_GemSlot });
		}
		return list.ToArray();
	}

	static PVPItemInfo[] DeckItems(Account a, eDeckType deckType)
	{
		List<PVPItemInfo> list = new List<PVPItemInfo>();
		foreach (ItemEquipInfo e in a.itemEquips)
			if (e.m_DeckType == (byte)deckType)
				list.Add(new PVPItemInfo { m_CharKind = KindOf(a, e.m_ChaOID), m_KindID = a.items.Find(i => i.m_OID == e.m_ItemOID).m_KindID, m_SlotNo = e.m_SlotNo });
		return list.ToArray();
	}
}

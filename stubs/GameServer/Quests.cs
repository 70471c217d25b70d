// Stands in for the game's servers (not rebuilt): the missions' and quests' answers. The account's
// quests are QuestInfo records with their missions (MissionInfo), of the game's own tables
// (GameData: MainQuest, SubQuest, DailyQuest, WeeklyQuest, AchievementQuest, Mission, RWDList,
// Balance). At login the day's daily quests (by weekday) and the week's weekly quests (by the tables'
// week of the month) are made anew once the day or the week has turned on the server's clock, with the
// head of each challenge chain not yet done; in town the day's and the week's go to the client past its midnight. A mission whose kind the account's state tells (gold, crowns,
// summons, items, gems, friends, level) counts from that state; others keep the count they have.
// A reward is given once, when its missions are done: else RewardReceiveFail.
using System;
using System.Collections.Generic;
using ZenriMex;

public partial class GameServer
{
	// Before the quest list goes out at login: the account's quests brought to the day, and the
	// done flags and all-clear rewards as ArdorServer takes them.
	void SendQuestState(Session s, Account a)
	{
		MakeQuests(a);
		TableAchievementQuest aq = Has(DataAchievementQuest.DATA_PATH) ? TableData<TableAchievementQuest, DataAchievementQuest>.Instance : null;
		foreach (DataAchievementQuest d in aq != null ? aq.AllAqList : new List<DataAchievementQuest>())
			if (aq.GetMomQuestID(d.ID) == 0 && FindQuest(a, d.ID, eQuestType.Achievements) < 0)
				AddQuest(a, d.ID, eQuestType.Achievements, d.m_MissionList);
		CountMissions(null, a);

		s.Send(S2CMethodPacketID._S2C_SubQuestDoneBit, DoneBits(a, eQuestType.SubQuest));
		s.Send(S2CMethodPacketID._S2C_AchievementsDoneBit, DoneBits(a, eQuestType.Achievements));
		s.Send(S2CMethodPacketID._S2C_DayQuestDoneBit, DoneBits(a, eQuestType.Day));
		s.Send(S2CMethodPacketID._S2C_WeekQuestDonBit, DoneBits(a, eQuestType.Week));
		s.Send(S2CMethodPacketID._S2C_UpdateDayQuestRewrad, a.dayAllClear, a.weekAllClear);
	}

	// The day's daily quests and the week's weekly quests (by the server's clock, as the client's tables take the weekday
	// and the week) made anew once the day or the week has turned; false if the day has not (a week turns with a day).
	bool MakeQuests(Account a)
	{
		DateTime sunday = Now.Date.AddDays(-(int)Now.Date.DayOfWeek);
		if (a.questWeek != sunday && Has(DataWeeklyQuest.DATA_PATH))
		{
			DropQuests(a, eQuestType.Week);
			List<int> weekIDs = TableData<TableWeeklyQuest, DataWeeklyQuest>.Instance.GetQuestList();
			if (weekIDs != null)
				foreach (int id in weekIDs)
					AddQuest(a, id, eQuestType.Week, TableData<TableWeeklyQuest, DataWeeklyQuest>.Instance.Find(id).m_MissionList);
			a.questWeek = sunday;
			a.weekAllClear = false;
		}
		if (a.questDay == Now.Date || !Has(DataDailyQuest.DATA_PATH))
			return false;
		DropQuests(a, eQuestType.Day);
		List<int> ids = TableData<TableDailyQuest, DataDailyQuest>.Instance.GetDayQuestList();
		if (ids != null)
			foreach (int id in ids)
				AddQuest(a, id, eQuestType.Day, TableData<TableDailyQuest, DataDailyQuest>.Instance.Find(id).m_MissionList);
		a.questDay = Now.Date;
		a.dayAllClear = false;
		CountMissions(null, a);
		return true;
	}

	// In town past midnight: the client has restored the new day's quests itself (at its midnight + 3 s, and the
	// week's at Sunday's midnight; counts of none, ids of its own); the day's and the week's quests go to it, each
	// taking the place of its own (one already the server's stays as it is).
	void SendNewDayQuests(Session s, Account a)
	{
		if (Now.TimeOfDay < TimeSpan.FromSeconds(5) || !MakeQuests(a))
			return;
		foreach (QuestInfo q in a.quests.FindAll(x => x.m_QuestType == (byte)eQuestType.Day || x.m_QuestType == (byte)eQuestType.Week))
			s.Send(S2CMethodPacketID._S2C_RecvQueset, q, a.missions.FindAll(m => m.m_QuestOID == q.m_OID).ToArray());
		s.Send(S2CMethodPacketID._S2C_UpdateDayQuestRewrad, a.dayAllClear, a.weekAllClear);
	}

	// A table of the game's data there (a server with none has no quests of it).
	static bool Has(string dataPath)
	{
		return UnityEngine.Resources.LoadAssetAtPath(dataPath, typeof(UnityEngine.TextAsset)) != null;
	}

	// Quest ID n's reward taken is bit n-1, as QuestMgr reads it.
	static byte[] DoneBits(Account a, eQuestType type)
	{
		byte[] bits = new byte[32];
		foreach (QuestInfo q in a.quests)
			if (q.m_QuestType == (byte)type && q.m_bRecvReward)
				bits[(q.m_QuestID - 1) / 8] |= (byte)(1 << ((q.m_QuestID - 1) % 8));
		return bits;
	}

	static int FindQuest(Account a, int id, eQuestType type)
	{
		return a.quests.FindIndex(q => q.m_QuestID == id && q.m_QuestType == (byte)type);
	}

	void DropQuests(Account a, eQuestType type)
	{
		foreach (QuestInfo q in a.quests.FindAll(x => x.m_QuestType == (byte)type))
			a.missions.RemoveAll(m => m.m_QuestOID == q.m_OID);
		a.quests.RemoveAll(x => x.m_QuestType == (byte)type);
	}

	QuestInfo AddQuest(Account a, int id, eQuestType type, params int[] missionIDs)
	{
		QuestInfo q = new QuestInfo();
		q.m_OID = accounts.NewOID();
		q.m_QuestID = id;
		q.m_QuestType = (byte)type;
		a.quests.Add(q);
		foreach (int missionID in missionIDs)
		{
			if (missionID == 0)
				continue;
			MissionInfo m = new MissionInfo();
			m.m_OID = accounts.NewOID();
			m.m_MissionID = missionID;
			m.m_QuestOID = q.m_OID;
			a.missions.Add(m);
		}
		return q;
	}

	// The done count of each mission the account's state tells, told to the client (s) where it
	// changed.
	void CountMissions(Session s, Account a)
	{
		for (int i = 0; i < a.missions.Count; i++)
		{
			MissionInfo m = a.missions[i];
			DataMission d = TableData<TableMission, DataMission>.Instance.Find(m.m_MissionID);
			int count = m.m_DoneCount;
			switch (d != null ? (eMissionType)d.m_Type : 0)
			{
				case eMissionType.GoldCollector: count = a.gold; break;
				case eMissionType.CashCollector: count = a.cash; break;
				case eMissionType.CardCollector: count = a.summons.Count; break;
				case eMissionType.ItemCollector: count = a.items.Count; break;
				case eMissionType.GemstoneCollector: count = a.gemstones.Count; break;
				case eMissionType.FriendCount: count = a.friends.Count; break;
				case eMissionType.Level: count = ProtoData.UserLevelProto.CaclLevel(a.exp) >= d.m_Option1[0] ? 1 : 0; break;
			}
			count = Math.Min(count, Need(d));
			if (count == m.m_DoneCount)
				continue;
			m.m_DoneCount = count;
			a.missions[i] = m;
			if (s != null)
				s.Send(S2CMethodPacketID._S2C_MissionDoneCount, m.m_OID, count);
		}
	}

	// The count a mission is done at, as the client's missions take it: Option_1 (Option_4 for kills
	// and items taken, Option_3 for an act-clear count), or one.
	static int Need(DataMission d)
	{
		switch (d != null ? (eMissionType)d.m_Type : 0)
		{
			case eMissionType.CollectItem: case eMissionType.KillMonster: return d.m_Option4[0];
			case eMissionType.ActClearCount: return d.m_Option3[0];
			case eMissionType.RandomFusionSummonCount: case eMissionType.RefineSummonsCount: case eMissionType.FusionSummonsCount:
			case eMissionType.GoldCollector: case eMissionType.CardCollector: case eMissionType.Seller: case eMissionType.MosterHunter:
			case eMissionType.BossHunter: case eMissionType.ItemCollector: case eMissionType.CashCollector: case eMissionType.GachaCount:
				return d.m_Option1[0];
		}
		return 1;
	}

	static bool IsDone(Account a, QuestInfo q)
	{
		return !a.missions.Exists(m => m.m_QuestOID == q.m_OID && m.m_DoneCount < Need(TableData<TableMission, DataMission>.Instance.Find(m.m_MissionID)));
	}

	// The quest's reward (an RWDList row) and experience, by its table.
	static int RewardOf(QuestInfo q, out int exp)
	{
		exp = 0;
		switch ((eQuestType)q.m_QuestType)
		{
			case eQuestType.Scenario:
				DataMainQuest main = TableData<TableMainQuest, DataMainQuest>.Instance.Find(q.m_QuestID);
				exp = main.m_RewardExp;
				return main.m_RewardVlu;
			case eQuestType.SubQuest:
				DataSubQuest sub = TableData<TableSubQuest, DataSubQuest>.Instance.Find(q.m_QuestID);
				exp = sub.m_RewardExp;
				return sub.m_RewardVlu;
			case eQuestType.Day:
				return TableData<TableDailyQuest, DataDailyQuest>.Instance.Find(q.m_QuestID).RWD_No;
			case eQuestType.Week:
				return TableData<TableWeeklyQuest, DataWeeklyQuest>.Instance.Find(q.m_QuestID).RWD_No;
			default:
				return TableData<TableAchievementQuest, DataAchievementQuest>.Instance.Find(q.m_QuestID).RWD_No;
		}
	}

	// Adds the reward to the account and tells the client; a summons or an item of an all-clear
	// reward comes as the gacha's result, which the mission window waits for.
	void GiveReward(Session s, Account a, eRewardType type, int id, int count, bool gacha)
	{
		switch (type)
		{
			case eRewardType.Gold: a.gold += count; break;
			case eRewardType.Cash: a.cash += count; break;
			case eRewardType.Mana: a.mana += (short)count; break;
			case eRewardType.Ticket: a.ticket += (short)count; break;
			case eRewardType.Summons:
				SummonsInfo summons = new SummonsInfo();
				summons.m_OID = accounts.NewOID();
				summons.m_KindID = id;
				a.summons.Add(summons);
				if (gacha)
					s.Send(S2CMethodPacketID._S2C_GachaResult, summons, a.summonMileage);
				else
					s.Send(S2CMethodPacketID._S2C_AddSummmons, summons);
				break;
			case eRewardType.Item:
				ItemInfo item = new ItemInfo();
				item.m_OID = accounts.NewOID();
				item.m_KindID = id;
				a.items.Add(item);
				s.Send(gacha ? S2CMethodPacketID._S2C_ItemGachaResult : S2CMethodPacketID._S2C_AddItem, item);
				if (count > 1)
					GiveReward(s, a, type, id, count - 1, gacha);	// one item for each of the count (the wave's rounds add theirs up)
				break;
			default:
				Log("reward {0} {1} x{2} not given here", type, id, count);
				return;
		}
		if (type == eRewardType.Gold || type == eRewardType.Cash)
			s.Send(S2CMethodPacketID._S2C_UpdateCoins, a.gold, a.cash, a.fpoint);
		else if (type == eRewardType.Mana || type == eRewardType.Ticket)
			s.Send(S2CMethodPacketID._S2C_UpdateMana, a.mana, a.ticket, RegenRemain(a, DateTime.Now));
	}

	// A quest's reward: once, when its missions are done. A challenge's next one follows it.
	bool RewardQuest(Session s, ulong QuestOID, C2SMethodPacketID id)
	{
		Account a = s.account;
		int index = a.quests.FindIndex(x => x.m_OID == QuestOID);
		if (index < 0 || a.quests[index].m_bRecvReward || !IsDone(a, a.quests[index]))
		{
			Log("quest {0}: {1}", QuestOID, index < 0 ? "none" : a.quests[index].m_bRecvReward ? "reward already taken" : "not done");
			s.Send(S2CMethodPacketID._S2C_ErrCode, (short)ErrorCode.RewardReceiveFail, (ushort)id);
			return false;
		}
		QuestInfo q = a.quests[index];
		q.m_bRecvReward = true;
		a.quests[index] = q;

		int exp;
		DataRWDList reward = TableData<TableRWDList, DataRWDList>.Instance.Find(RewardOf(q, out exp));
		if (reward != null)
			GiveReward(s, a, reward.RWD_Type, reward.ID_VL, reward.RWD_VL, false);
		if (exp > 0)
		{
			a.exp += exp;
			s.Send(S2CMethodPacketID._S2C_UpdateExp, a.exp);
		}
		s.Send(S2CMethodPacketID._S2C_RecvQuestReward, q.m_OID, reward != null ? reward.RWD_Type : eRewardType.None,
			reward != null ? reward.ID_VL : 0, reward != null ? reward.RWD_VL : 0);
		CountMissions(s, a);

		DataAchievementQuest aq = q.m_QuestType == (byte)eQuestType.Achievements ? TableData<TableAchievementQuest, DataAchievementQuest>.Instance.Find(q.m_QuestID) : null;
		if (aq != null && aq.Next_No != 0)
		{
			QuestInfo next = AddQuest(a, aq.Next_No, eQuestType.Achievements, TableData<TableAchievementQuest, DataAchievementQuest>.Instance.Find(aq.Next_No).m_MissionList);
			CountMissions(null, a);
			s.Send(S2CMethodPacketID._S2C_AchievementsDBLoaded, next, a.missions.FindAll(m => m.m_QuestOID == next.m_OID).ToArray());
		}
		return true;
	}

	void C2S_GetQuestReward(Session s, ulong QuestOID)
	{
		RewardQuest(s, QuestOID, C2SMethodPacketID._C2S_GetQuestReward);
	}

	// The main quest's reward, then the next main quest.
	void C2S_GetQuestRewardAndRecv(Session s, ulong QuestOID)
	{
		QuestInfo q = s.account.quests.Find(x => x.m_OID == QuestOID);
		if (RewardQuest(s, QuestOID, C2SMethodPacketID._C2S_GetQuestRewardAndRecv) && q.m_QuestType == (byte)eQuestType.Scenario)
		{
			int next = TableData<TableMainQuest, DataMainQuest>.Instance.Find(q.m_QuestID).m_NextQuestID;
			if (next != 0)
				C2S_RecvQuest(s, next, (byte)eQuestType.Scenario);
		}
	}

	// A main quest follows the one rewarded (the first: 1); a sub-quest opens when the one before it
	// is done, and is taken once.
	void C2S_RecvQuest(Session s, int QuestID, byte QuestType)
	{
		Account a = s.account;
		int[] missions = null;
		if (QuestType == (byte)eQuestType.Scenario)
		{
			DataMainQuest main = TableData<TableMainQuest, DataMainQuest>.Instance.Find(QuestID);
			int cur = a.quests.FindLastIndex(x => x.m_QuestType == (byte)eQuestType.Scenario);
			bool open = cur < 0 ? QuestID == 1 : a.quests[cur].m_bRecvReward && TableData<TableMainQuest, DataMainQuest>.Instance.Find(a.quests[cur].m_QuestID).m_NextQuestID == QuestID;
			if (main != null && open)
				missions = new int[] { main.Quest_Do_1_ID };
		}
		else if (QuestType == (byte)eQuestType.SubQuest)
		{
			DataSubQuest sub = TableData<TableSubQuest, DataSubQuest>.Instance.Find(QuestID);
			if (sub != null && FindQuest(a, QuestID, eQuestType.SubQuest) < 0
				&& (sub.m_FowardQuestID == 0 || a.quests.Exists(x => x.m_QuestID == sub.m_FowardQuestID && x.m_QuestType == QuestType && x.m_bRecvReward)))
				missions = new int[] { sub.Quest_Do_ID };
		}
		if (missions == null)
		{
			Log("quest {0} ({1}) can't be taken", QuestID, (eQuestType)QuestType);
			s.Send(S2CMethodPacketID._S2C_ErrCode, (short)ErrorCode.QuestReceiveFail, (ushort)C2SMethodPacketID._C2S_RecvQuest);
			return;
		}
		QuestInfo q = AddQuest(a, QuestID, (eQuestType)QuestType, missions);
		CountMissions(null, a);
		s.Send(S2CMethodPacketID._S2C_RecvQueset, q, a.missions.FindAll(m => m.m_QuestOID == q.m_OID).ToArray());
	}

	// The day's (the week's) all-clear reward (a Balance row naming an RWDList row): once, when every
	// daily (weekly) quest's reward is taken.
	void AllClearReward(Session s, eQuestType type, DataBalance.eBalanceType balance, C2SMethodPacketID id)
	{
		Account a = s.account;
		bool taken = type == eQuestType.Day ? a.dayAllClear : a.weekAllClear;
		bool all = !a.quests.Exists(q => q.m_QuestType == (byte)type && !q.m_bRecvReward);
		DataRWDList reward = TableData<TableRWDList, DataRWDList>.Instance.Find(TableData<TableBalance, DataBalance>.Instance.GetVlu(balance));
		if (taken || !all || reward == null)
		{
			Log("{0} all-clear reward: {1}", type, taken ? "already taken" : "not earned");
			s.Send(S2CMethodPacketID._S2C_ErrCode, (short)ErrorCode.RewardReceiveFail, (ushort)id);
			return;
		}
		if (type == eQuestType.Day)
			a.dayAllClear = true;
		else
			a.weekAllClear = true;
		s.Send(S2CMethodPacketID._S2C_UpdateDayQuestRewrad, a.dayAllClear, a.weekAllClear);
		GiveReward(s, a, reward.RWD_Type, reward.ID_VL, reward.RWD_VL, true);
		CountMissions(s, a);
	}

	void C2S_GetDayAllClearReward(Session s)
	{
		AllClearReward(s, eQuestType.Day, DataBalance.eBalanceType.DAYQUEST_ALLCLEAR, C2SMethodPacketID._C2S_GetDayAllClearReward);
	}

	void C2S_GetWeekAllClearReward(Session s)
	{
		AllClearReward(s, eQuestType.Week, DataBalance.eBalanceType.WEEKQUEST_ALLCLEAR, C2SMethodPacketID._C2S_GetWeekAllClearReward);
	}
}

// Stands in for the game's servers (not rebuilt): the single boss raid and the single gold dungeon. A boss raid
// (a single row of the BossBTL table) opens when the account has cleared its act and costs the row's tickets
// (NEED_TIKT); its room's level is the row's scene. A gold dungeon (a single row of the GoldDungeon table) is
// open on its day of the week only, and as many times a day as the balance's LIMIT_ENTER_SINGLE_WEEKDG; the
// client loads its first floor itself (S2C_WeekSingleJoinComplete). The result is taken once: the boss killed
// gives the row's rewards (RWDList rows), a death nothing.
using System;
using System.Collections.Generic;
using ZenriMex;

public partial class GameServer
{
	// 계정마다 오늘 (날짜) 들어간 골드 던전의 수.
	readonly Dictionary<Account, KeyValuePair<DateTime, int>> m_WeekPlays = new Dictionary<Account, KeyValuePair<DateTime, int>>();

	void C2S_CreateBossSingle(Session s, int BossID)
	{
		Account a = s.account;
		DataBossBTL row = TableData<TableBossBTL, DataBossBTL>.Instance.Find(BossID);
		ErrorCode err = ErrorCode.None;
		if (row == null || row.BSS_TYPE != DataBossBTL.EnumRaidType.E_RAID_SINGLE)
			err = ErrorCode.InvaildBossID;
		else if (row.Limit_SingleACT > ClearedActNo(a, row.Boss_ACT_Diff_Info))
			err = ErrorCode.NotOpenStage;
		else if (a.ticket < row.NEED_TIKT)
			err = ErrorCode.NotEnoughTickets;
		if (err != ErrorCode.None)
		{
			Log("{0}: boss raid {1} refused ({2})", a.name, BossID, err);
			Fail(s, err, C2SMethodPacketID._C2S_CreateBossSingle);
			return;
		}
		a.ticket -= (short)row.NEED_TIKT;
		s.Send(S2CMethodPacketID._S2C_UpdateMana, a.mana, a.ticket, RegenRemain(a, DateTime.Now));
		OpenRoom(s, eGameOpenType.BossGame, BossID, eGameDifficultyType.Easy, row.SceanName);
	}

	void C2S_CreateWeekSingle(Session s, int DGID)
	{
		Account a = s.account;
		DataGoldDungeon row = TableData<TableGoldDungeon, DataGoldDungeon>.Instance.Find(DGID);
		KeyValuePair<DateTime, int> plays;
		DateTime today = Now.Date;
		if (!m_WeekPlays.TryGetValue(a, out plays) || plays.Key != today)
			plays = new KeyValuePair<DateTime, int>(today, 0);
		ErrorCode err = ErrorCode.None;
		if (row == null || row.Multi_SW != DataGoldDungeon.EnumDGType.E_SINGLE)
			err = ErrorCode.InvaildStageID;
		else if (row.WEEK_No != today.DayOfWeek || row.Limit_SigleAct > ClearedActNo(a, row.Difficulty))
			err = ErrorCode.NotOpenStage;
		else if (plays.Value >= TableBalance.LimitEnterSingleWeekDG)
			err = ErrorCode.Unavailable;
		if (err != ErrorCode.None)
		{
			Log("{0}: gold dungeon {1} refused ({2})", a.name, DGID, err);
			Fail(s, err, C2SMethodPacketID._C2S_CreateWeekSingle);
			return;
		}
		m_WeekPlays[a] = new KeyValuePair<DateTime, int>(plays.Key, plays.Value + 1);
		m_Rooms[a] = new Room { id16 = ++m_LastRoomID, type = eGameOpenType.Week, id = DGID, diff = row.Difficulty, members = new Account[] { a } };
		Log("{0}: gold dungeon {1} opened ({2} today)", a.name, DGID, plays.Value + 1);
		PlayerID(s, 0);	// 혼자 하는 게임의 자리 (방처럼)
		NHAsyncServerCaller.Params_S2C_WeekSingleJoinComplete p = new NHAsyncServerCaller.Params_S2C_WeekSingleJoinComplete();
		p.stateID = DGID;
		s.Send(p);
	}

	void C2S_GameReusltReq_BossGame(Session s, int killedBossID, int[] DeathMobIDs, double ClearTime, int ATK, int DEF, int HP, short LUC)
	{
		Room room = m_Rooms[s.account];
		DataBossStageSet boss = TableData<TableBossStageSet, DataBossStageSet>.Instance.Find(room.id);
		DungeonResult(s, room, killedBossID != 0 && killedBossID == boss.CharacterID, TableData<TableBossBTL, DataBossBTL>.Instance.Find(room.id).Rewards);
	}

	void C2S_GameReusltReq_Week(Session s, int killedBossID, int[] DeathMobIDs, double ClearTime, int ATK, int DEF, int HP, short LUC)
	{
		Room room = m_Rooms[s.account];
		int bossID = TableData<TableGoldDungeonStageSet, DataGoldDungeonStageSet>.Instance.GetBossID(room.id);
		DungeonResult(s, room, killedBossID != 0 && killedBossID == bossID, TableData<TableGoldDungeon, DataGoldDungeon>.Instance.Find(room.id).Rewards);
	}

	// 던전의 결과는 한 번: 보스를 쓰러뜨렸으면 보상 줄들 (금화는 얻은 금화로), 아니면 없다.
	void DungeonResult(Session s, Room room, bool cleared, int[] rewardRows)
	{
		Account a = s.account;
		m_Rooms.Remove(a);		// 결과는 한 번 (다시 보내는 요청은 이야기의 답이 버린다)
		List<DataRWDList> rewards = new List<DataRWDList>();
		int gold = 0;
		foreach (int no in cleared ? rewardRows : new int[0])
		{
			DataRWDList reward = TableData<TableRWDList, DataRWDList>.Instance.Find(no);
			if (reward == null)
				continue;
			GiveReward(s, a, reward.RWD_Type, reward.ID_VL, reward.RWD_VL, false);
			if (reward.RWD_Type == eRewardType.Gold)
				gold += reward.RWD_VL;
			else
				rewards.Add(reward);
		}
		Log("{0}: {1} {2} {3}, +{4} gold, {5} rewards", a.name, room.type, room.id, cleared ? "cleared" : "failed", gold, rewards.Count);
		s.Send(S2CMethodPacketID._S2C_GameReward, a.gold, a.exp, a.fpoint, new int[] { 0 }, new int[] { gold }, new ulong[0], new int[0],
			rewards.ConvertAll(x => (byte)x.RWD_Type).ToArray(), rewards.ConvertAll(x => x.ID_VL).ToArray(), rewards.ConvertAll(x => (short)x.RWD_VL).ToArray(),
			(byte)(cleared ? 1 : 0));
	}
}

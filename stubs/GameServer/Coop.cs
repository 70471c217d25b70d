// Stands in for the game's servers (not rebuilt): the co-op dungeons. A row of CoopDGOpenTime opens its two
// dungeons (GoldDungeon rows; BossBTL rows for a raid row) each day at its time for three minutes, and takes reservations in the six hours
// before (as the client's table counts them, on the server's clock: clockOffset, --clock HH:mm). The party's owner
// (Party.cs) starts the open dungeon for the party, each member having cleared the dungeon's act: one room for
// them all (the multi dungeon game; a multi boss raid (BossBTL row) likewise, filled to four). In the room each member's actor is made, the party filled to three with a
// bot (the owner's character and deck); the monsters' object ids are the room's, the same for every member; an actor's calls go to
// every member (target 0, the sender too) or to the one named; the players' attacks and skills take the monsters'
// HP (their rows'), and a monster with none left dies for every member; all ready when each has loaded; the dungeon's clear gives each member its reward rows
// (CL_RWD, CL_RWD_2) once.
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

public partial class GameServer
{
	public TimeSpan clockOffset;
	public DateTime Now { get { return DateTime.Now + clockOffset; } }

	readonly Dictionary<Account, Dictionary<int, byte>> m_CoopReserves = new Dictionary<Account, Dictionary<int, byte>>();

	class CoopRoom
	{
		public List<Account> asked = new List<Account>(), ready = new List<Account>(), rewarded = new List<Account>();
		public List<object> actors = new List<object>();
		public uint[] monsters;
		public Dictionary<uint, int> hp = new Dictionary<uint, int>();
	}

	readonly Dictionary<Room, CoopRoom> m_Coop = new Dictionary<Room, CoopRoom>();

	// 그 줄이 다음에 열리는 때 (클라이언트의 RefreshInfo 처럼: 열린 뒤 3분까지는 오늘).
	DateTime CoopOpen(DataCoopDGOpenTime row)
	{
		string[] t = row.BeginTime.Split(':');
		DateTime open = Now.Date.AddHours(int.Parse(t[0])).AddMinutes(int.Parse(t[1]));
		return Now > open.AddMinutes(DataCoopDGOpenTime.LIMIT_MINUTES) ? open.AddDays(1) : open;
	}

	void C2S_ReserveCoopDG(Session s, int DGID, byte SlotNo)
	{
		DataCoopDGOpenTime row = TableData<TableCoopDGOpenTime, DataCoopDGOpenTime>.Instance.Find(DGID);
		DateTime open = row != null ? CoopOpen(row) : DateTime.MinValue;
		if (row == null || SlotNo >= DataCoopDGOpenTime.CoopDgCount || !(Now < open && Now.AddHours(DataCoopDGOpenTime.RESERVE_HOURS) >= open))
		{
			Fail(s, ErrorCode.DGReserveFail, C2SMethodPacketID._C2S_ReserveCoopDG);
			return;
		}
		Dictionary<int, byte> mine;
		if (!m_CoopReserves.TryGetValue(s.account, out mine))
			m_CoopReserves[s.account] = mine = new Dictionary<int, byte>();
		mine[DGID] = SlotNo;
		Log("{0}: co-op {1} reserved (dungeon {2})", s.account.name, DGID, row.DungeonIDs[SlotNo]);
		s.Send(new NHAsyncServerCaller.Params_S2C_ReserveCoopDG { DGID = DGID, SlotNo = SlotNo });
	}

	void C2S_CancelCoopDG(Session s, int DGID, byte SlotNo)
	{
		Dictionary<int, byte> mine;
		byte slot;
		if (!m_CoopReserves.TryGetValue(s.account, out mine) || !mine.TryGetValue(DGID, out slot) || slot != SlotNo)
		{
			Fail(s, ErrorCode.DGReserveCancelFail, C2SMethodPacketID._C2S_CancelCoopDG);
			return;
		}
		mine.Remove(DGID);
		s.Send(new NHAsyncServerCaller.Params_S2C_CancelCoopDG { DGID = DGID, SlotNo = SlotNo });
	}

	// 파티 (없으면 혼자) 로 그 던전을: 지금 열려 있고, 모두가 던전의 액트를 깼으면.
	void C2S_CreateWeekMulti(Session s, int DGID)
	{
		DataGoldDungeon dg = TableData<TableGoldDungeon, DataGoldDungeon>.Instance.Find(DGID);
		if (dg == null || dg.Multi_SW != DataGoldDungeon.EnumDGType.E_MULTI)
			Fail(s, ErrorCode.InvaildStageID, C2SMethodPacketID._C2S_CreateWeekMulti);
		else
			OpenCoop(s, eGameOpenType.Week, DGID, dg.Floors[0].SceneName, dg.Limit_SigleAct, dg.Difficulty, C2SMethodPacketID._C2S_CreateWeekMulti);
	}

	// 파티의 보스 레이드 (BossBTL 의 멀티 줄): 공투 던전처럼, 같은 방.
	void C2S_CreateBossRaid(Session s, int BossID)
	{
		DataBossBTL row = TableData<TableBossBTL, DataBossBTL>.Instance.Find(BossID);
		if (row == null || row.BSS_TYPE != DataBossBTL.EnumRaidType.E_RAID_MULTI)
			Fail(s, ErrorCode.InvaildBossID, C2SMethodPacketID._C2S_CreateBossRaid);
		else
			OpenCoop(s, eGameOpenType.BossGame, BossID, row.SceanName, row.Limit_SingleACT, row.Boss_ACT_Diff_Info, C2SMethodPacketID._C2S_CreateBossRaid);
	}

	void OpenCoop(Session s, eGameOpenType type, int id, string level, int limitAct, eGameDifficultyType actDiff, C2SMethodPacketID request)
	{
		Account a = s.account;
		bool open = false;
		string[] lines = System.IO.File.ReadAllLines(System.IO.Path.Combine(Engine.ContentPath, "BundleResources/GameData/CoopDGOpenTime.txt"));
		for (int i = 1; i < lines.Length; i++)
		{
			DataCoopDGOpenTime row = TableData<TableCoopDGOpenTime, DataCoopDGOpenTime>.Instance.Find(int.Parse(lines[i].Split('\t')[0]));
			if (NHConvert.ToMultiGameOpenType(row.DgType) == type && Array.IndexOf(row.DungeonIDs, id) >= 0 && Now > CoopOpen(row) && Now <= CoopOpen(row).AddMinutes(DataCoopDGOpenTime.LIMIT_MINUTES))
				open = true;
		}
		Party p;
		List<Account> members = new List<Account>();
		if (m_Parties.TryGetValue(a, out p))
			members.AddRange(Array.FindAll(p.slots, m => m != null));
		else
			members.Add(a);
		if (members[0] != a)
		{
			Fail(s, ErrorCode.InvaildStageID, request);
			return;
		}
		if (!open || members.Exists(m => ClearedActNo(m, actDiff) < limitAct))
		{
			Log("{0}: co-op {1} {2} {3}", a.name, type, id, open ? "not opened by every member's acts" : "not open now");
			Fail(s, ErrorCode.NotOpenStage, request);
			return;
		}
		foreach (Account m in members)
			m_Parties.Remove(m);
		Room room = OpenRoom(s, type, id, eGameDifficultyType.Normal, level, 0, members.ToArray());
		m_Coop[room] = new CoopRoom();
	}

	CoopRoom Coop(Session s)
	{
		return m_Coop[m_Rooms[s.account]];
	}

	// 각자의 액터: 모두가 청하면, 모두에게 봇 (셋을, 보스 레이드는 넷을 채우도록, 주인 것) 과 모두의 액터.
	void C2S_CreatePlayerActor_Coop(Session s, Vector3 Pos)
	{
		Room room = m_Rooms[s.account];
		CoopRoom c = Coop(s);
		NHAsyncServerCaller.Params_S2C_CreatePlayerActor p = new NHAsyncServerCaller.Params_S2C_CreatePlayerActor();
		p.OwnerPlayerID = s.playerID;
		p.AnObjectID = (uint)accounts.NewOID();
		p.Pos = Pos + new Vector3(2f * s.playerID, 0f, 0f);
		p.StatInfo = Model(s.account).ToCharacterStatInfo(eDeckType.PVE);	// 싸우는 능력치 (게임의 규칙으로)
		c.asked.Add(s.account);
		c.actors.Add(p);
		if (c.asked.Count < room.members.Length)
			return;
		Account owner = room.members[0];
		SummonsInfo[] deck = PveDeck(owner, owner.mainCharOID);
		List<NHAsyncServerCaller.Params_S2C_CreateAiPlayerActor> bots = new List<NHAsyncServerCaller.Params_S2C_CreateAiPlayerActor>();
		for (int i = room.members.Length; i < (room.type == eGameOpenType.BossGame || room.type == eGameOpenType.GuerillaBoss ? CSDefine.BOSSRAID_PLAYER_CNT : CSDefine.MULTI_PLAYER_CNT); i++)
		{
			NHAsyncServerCaller.Params_S2C_CreateAiPlayerActor bot = new NHAsyncServerCaller.Params_S2C_CreateAiPlayerActor();
			bot.OwnerPlayerID = 0;
			bot.AnObjectID = (uint)accounts.NewOID();
			bot.Pos = Pos - new Vector3(2f * i, 0f, 0f);
			bot.StatInfo = Model(owner).ToCharacterStatInfo(eDeckType.PVE);
			bots.Add(bot);
		}
		foreach (Account m in room.members)
		{
			if (m.session == null)
				continue;
			foreach (NHAsyncServerCaller.Params_S2C_CreateAiPlayerActor bot in bots)
			{
				m.session.Send(S2CMethodPacketID._S2C_AddAIBot, bot.AnObjectID, bot.StatInfo.m_KindID, bot.StatInfo.m_Level, deck, owner.name);
				m.session.Send(bot);
			}
			foreach (object actor in c.actors)
				m.session.Send(actor);
		}
	}

	// 그 캐릭터의 PVE 덱 (봇의 소환수).
	static SummonsInfo[] PveDeck(Account a, ulong charOID)
	{
		return a.deck.FindAll(d => d.m_CharOID == charOID && d.m_DeckType == (byte)eDeckType.PVE)
			.ConvertAll(d => a.summons.Find(x => x.m_OID == d.m_SummonsOID)).ToArray();
	}

	// 던전의 몬스터 줄 (모든 층; 레이드는 그 보스의 줄) 과 방의 객체 번호.
	void C2S_MonsterGenListReq_Coop(Session s, byte floor)
	{
		Room room = m_Rooms[s.account];
		CoopRoom c = Coop(s);
		List<int> sets = new List<int>(), hps = new List<int>();
		if (room.type == eGameOpenType.BossGame)
		{
			DataBossStageSet boss = RaidBoss(room.id);
			sets.Add(boss.ID);
			hps.Add(boss.HP);
		}
		else
			foreach (DataGoldDungeonStageSet row in TableData<TableGoldDungeonStageSet, DataGoldDungeonStageSet>.Instance.Find(room.id))
			{
				sets.Add(row.ID);
				hps.Add(row.HP);
			}
		if (c.monsters == null)
		{
			c.monsters = new uint[sets.Count];
			for (int i = 0; i < sets.Count; i++)
			{
				c.monsters[i] = (uint)accounts.NewOID();
				c.hp[c.monsters[i]] = hps[i];
			}
		}
		s.Send(new NHAsyncServerCaller.Params_S2C_MonsterGenListAck { Floor = floor, StageSetIDs = sets.ToArray(), AnObjectIDs = c.monsters });
	}

	// 레이드의 보스 줄 (클라이언트처럼 레이드 줄의 No 로).
	static DataBossStageSet RaidBoss(int id)
	{
		return TableData<TableBossStageSet, DataBossStageSet>.Instance.Find(TableData<TableBossBTL, DataBossBTL>.Instance.Find(id).No);
	}

	// 몬스터를 다 만든 알림: 방의 모두에게.
	void C2S_MonsterGenComplete_Coop(Session s, bool bComplete, byte Floor)
	{
		foreach (Account m in m_Rooms[s.account].members)
			if (m.session != null)
				m.session.Send(S2CMethodPacketID._S2C_MonsterGenComplete, bComplete);
	}

	void C2S_LevelLoadEnd_Coop(Session s)
	{
		Room room = m_Rooms[s.account];
		CoopRoom c = Coop(s);
		if (!c.ready.Contains(s.account))
			c.ready.Add(s.account);
		if (c.ready.Count == room.members.Length)
			foreach (Account m in room.members)
				if (m.session != null)
					m.session.Send(S2CMethodPacketID._S2C_PlayerAllReady);
	}

	// 방 안의 전달: 대상 0 (Target.All 과 그 별명들) 은 보낸 이를 포함한 모두, 아니면 그 번호의 플레이어.
	void C2S_ForwardPacket_Coop(Session s, uint ADObjID, ushort rfcID, byte Target, object[] objs)
	{
		foreach (Account m in m_Rooms[s.account].members)
			if (m.session != null && (Target == (byte)ZenriMex.Target.All || m.session.playerID == Target))
				m.session.Send(S2CMethodPacketID._S2C_ForwardPacket, ADObjID, rfcID, objs);
		// 플레이어의 공격과 스킬의 피해를 방의 몬스터의 HP (줄의 HP) 에서 덜어, 다한 몬스터는 모두에게 죽는다.
		CoopRoom c = Coop(s);
		uint[] ids = rfcID == (ushort)eActorSRFC.PlayerAttack ? objs[0] as uint[] : rfcID == (ushort)eActorSRFC.SkillAttack ? objs[1] as uint[] : null;
		int[] damages = rfcID == (ushort)eActorSRFC.PlayerAttack ? objs[1] as int[] : rfcID == (ushort)eActorSRFC.SkillAttack ? objs[2] as int[] : null;
		for (int i = 0; ids != null && damages != null && i < ids.Length && i < damages.Length; i++)
		{
			int left;
			if (!c.hp.TryGetValue(ids[i], out left) || left <= 0)
				continue;
			c.hp[ids[i]] = left - damages[i];
			if (left - damages[i] <= 0)
				foreach (Account m in m_Rooms[s.account].members)
					if (m.session != null)
						m.session.Send(S2CMethodPacketID._S2C_ForwardPacket, ids[i], (ushort)eActorSRFC.Death, new object[0]);
		}
	}

	void C2S_DestroyANObject_Coop(Session s, uint ADObjID)
	{
		foreach (Account m in m_Rooms[s.account].members)
			if (m.session != null)
				m.session.Send(S2CMethodPacketID._S2C_DestroyANObject, ADObjID);
	}

	// 던전 (레이드) 의 끝: 보스를 잡았으면 그 보상 줄들, 한 번.
	void C2S_GameReusltReq_Coop(Session s, int killedBossID, int[] DeathMobIDs, double ClearTime, int ATK, int DEF, int HP, short LUC)
	{
		Account a = s.account;
		Room room = m_Rooms[a];
		CoopRoom c = Coop(s);
		bool raid = room.type == eGameOpenType.BossGame;
		int[] rows = raid ? TableData<TableBossBTL, DataBossBTL>.Instance.Find(room.id).Rewards : TableData<TableGoldDungeon, DataGoldDungeon>.Instance.Find(room.id).Rewards;
		bool cleared = killedBossID != 0 && killedBossID == (raid ? RaidBoss(room.id).CharacterID : TableData<TableGoldDungeonStageSet, DataGoldDungeonStageSet>.Instance.GetBossID(room.id));
		List<DataRWDList> rewards = new List<DataRWDList>();
		if (cleared && !c.rewarded.Contains(a))
		{
			c.rewarded.Add(a);
			foreach (int no in rows)
			{
				DataRWDList reward = TableData<TableRWDList, DataRWDList>.Instance.Find(no);
				if (reward == null)
					continue;
				rewards.Add(reward);
				GiveReward(s, a, reward.RWD_Type, reward.ID_VL, reward.RWD_VL, false);
			}
		}
		Log("{0}: co-op {1} {2} {3}, {4} rewards", a.name, room.type, room.id, cleared ? "cleared" : "failed", rewards.Count);
		int gold = 0;
		foreach (DataRWDList r in rewards)
			gold += r.RWD_Type == eRewardType.Gold ? r.RWD_VL : 0;
		s.Send(S2CMethodPacketID._S2C_GameReward, a.gold, a.exp, a.fpoint, new int[] { 0 }, new int[] { gold },
			new ulong[0], new int[0], rewards.ConvertAll(x => (byte)x.RWD_Type).ToArray(), rewards.ConvertAll(x => x.ID_VL).ToArray(),
			rewards.ConvertAll(x => (short)x.RWD_VL).ToArray(), (byte)(cleared ? 1 : 0));
	}
}

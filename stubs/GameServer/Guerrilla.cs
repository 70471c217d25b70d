// Stands in for the game's servers (not rebuilt): the guerrilla dungeons. The operator's schedule is guerrilla.json
// beside the server: each guerrilla's id, type (GuerillaMulti, GuerillaBoss), easy and hard stage (GuerrillaStage
// rows), ticket cost, clear rewards (RWDList rows: four easy, two hard) and the time of day it opens ("open":
// "HH:mm") for how many minutes. Its window is read on the server's clock: today's, or the next day's once today's
// has ended. At login the guerrilla open now is told (S2C_GuerillaDGOpen); C2S_GuerillaDG answers the asked one's
// window; a stage is opened only inside its window (else GuerrillaDungeonIsClosed) with its tickets
// (NotEnoughTickets); a clear (the stage's boss killed) gives the stage's rewards. In its room (a multi game of one
// account, kept as the co-op room, Coop.cs): the floor's monsters (the stage set's rows, an object id and HP each), the
// account's character with its other two as AI bots beside it (their stats by the game's own model, their PVE decks),
// and the actors' packets relayed and the monsters' HP taken as in the co-op room. A guerrilla boss's room is the
// multi raid's: the stage's boss row, the account's character with bots to make four.
using System;
using System.Collections.Generic;
using MiniJSON;
using ZenriMex;

public partial class GameServer
{
	public class GuerrillaDG
	{
		public int id, easy, hard;
		public eGameOpenType type;
		public byte ticket;
		public TimeSpan open;
		public int minutes;
		public int[] easyRewards = new int[4], hardRewards = new int[2];

		// 지금 (또는 다음) 열린 때.
		public DateTime Begin(DateTime now)
		{
			DateTime begin = now.Date + open;
			return now < begin.AddMinutes(minutes) ? begin : begin.AddDays(1);
		}
	}

	List<GuerrillaDG> m_Guerrillas;

	/// <summary>The operator's schedule (guerrilla.json beside the server), read once.</summary>
	public List<GuerrillaDG> guerrillas
	{
		get
		{
			if (m_Guerrillas != null)
				return m_Guerrillas;
			m_Guerrillas = new List<GuerrillaDG>();
			string file = System.IO.Path.Combine(AppContext.BaseDirectory, "guerrilla.json");
			if (!System.IO.File.Exists(file))
				return m_Guerrillas;
			foreach (object o in (List<object>)Json.Deserialize(System.IO.File.ReadAllText(file)))
			{
				Dictionary<string, object> d = (Dictionary<string, object>)o;
				GuerrillaDG g = new GuerrillaDG();
				g.id = Convert.ToInt32(d["id"]);
				g.type = (eGameOpenType)Enum.Parse(typeof(eGameOpenType), (string)d["type"]);
				g.easy = Convert.ToInt32(d["easy"]);
				g.hard = Convert.ToInt32(d["hard"]);
				g.ticket = Convert.ToByte(d["ticket"]);
				g.open = TimeSpan.Parse((string)d["open"]);
				g.minutes = Convert.ToInt32(d["minutes"]);
				((List<object>)d["easyRewards"]).ConvertAll(Convert.ToInt32).CopyTo(g.easyRewards);
				((List<object>)d["hardRewards"]).ConvertAll(Convert.ToInt32).CopyTo(g.hardRewards);
				m_Guerrillas.Add(g);
			}
			return m_Guerrillas;
		}
	}

	// 로그인 때: 지금 열린 게릴라 던전.
	void SendGuerrillaOpen(Session s)
	{
		DateTime now = Now;
		GuerrillaDG g = guerrillas.Find(x => x.Begin(now) <= now);
		if (g != null)
			s.Send(S2CMethodPacketID._S2C_GuerillaDGOpen, g.id, g.Begin(now).AddMinutes(g.minutes).Ticks);
	}

	void C2S_GuerillaDG(Session s, int ID)
	{
		GuerrillaDG g = guerrillas.Find(x => x.id == ID);
		if (g == null)
		{
			Fail(s, ErrorCode.GuerrillaDungeonIsClosed, C2SMethodPacketID._C2S_GuerillaDG);
			return;
		}
		DateTime begin = g.Begin(Now);
		GuerillaDGInfo info = new GuerillaDGInfo();
		info.ID = g.id;
		info.Type = g.type;
		info.EasyID = g.easy;
		info.HardID = g.hard;
		info.UseTicket = g.ticket;
		info.BeginDateTick = begin.Ticks;
		info.EndDateTick = begin.AddMinutes(g.minutes).Ticks;
		info.EasyRWDs = g.easyRewards;
		info.HardRWDs = g.hardRewards;
		s.Send(S2CMethodPacketID._S2C_GuerillaDGInfo, info);
	}

	void C2S_CreateGuerrillaMulti(Session s, int GuerrillaID)
	{
		CreateGuerrilla(s, GuerrillaID, eGameOpenType.GuerillaMulti, C2SMethodPacketID._C2S_CreateGuerrillaMulti);
	}

	void C2S_CreateGuerrillaBoss(Session s, int GuerrillaID)
	{
		CreateGuerrilla(s, GuerrillaID, eGameOpenType.GuerillaBoss, C2SMethodPacketID._C2S_CreateGuerrillaBoss);
	}

	void CreateGuerrilla(Session s, int stageID, eGameOpenType type, C2SMethodPacketID request)
	{
		Account a = s.account;
		DateTime now = Now;
		GuerrillaDG g = guerrillas.Find(x => x.type == type && (x.easy == stageID || x.hard == stageID));
		DataGuerrillaStage stage = TableData<TableGuerrillaStage, DataGuerrillaStage>.Instance.Find(stageID);
		if (g == null || stage == null || g.Begin(now) > now || a.ticket < g.ticket)
		{
			Log("{0}: guerrilla stage {1} refused ({2})", a.name, stageID, g == null || stage == null ? "none" : a.ticket < g.ticket ? "tickets" : "closed");
			Fail(s, g != null && stage != null && g.Begin(now) <= now ? ErrorCode.NotEnoughTickets : ErrorCode.GuerrillaDungeonIsClosed, request);
			return;
		}
		a.ticket -= g.ticket;
		s.Send(S2CMethodPacketID._S2C_UpdateMana, a.mana, a.ticket, RegenRemain(a, DateTime.Now));
		m_Coop[OpenRoom(s, type, stageID, stageID == g.easy ? eGameDifficultyType.Easy : eGameDifficultyType.Hard, stage.GetDataFloor(1).SceneName)] = new CoopRoom();
	}

	// 끝: 단계의 보스를 쓰러뜨렸으면 그 단계의 보상.
	void GuerrillaResult(Session s, int killedBossID)
	{
		Account a = s.account;
		Room room = m_Rooms[a];
		m_Rooms.Remove(a);
		m_Coop.Remove(room);
		GuerrillaDG g = guerrillas.Find(x => x.easy == room.id || x.hard == room.id);
		bool cleared = killedBossID != 0 && killedBossID == TableData<TableGuerrillaStageSet, DataGuerrillaStageSet>.Instance.FindBoss(room.id);
		List<DataRWDList> rewards = new List<DataRWDList>();
		int gold = 0;
		if (cleared && g != null)
			foreach (int no in room.id == g.easy ? g.easyRewards : g.hardRewards)
			{
				DataRWDList reward = TableData<TableRWDList, DataRWDList>.Instance.Find(no);
				if (reward == null)
					continue;
				rewards.Add(reward);
				GiveReward(s, a, reward.RWD_Type, reward.ID_VL, reward.RWD_VL, false);
				gold += reward.RWD_Type == eRewardType.Gold ? reward.RWD_VL : 0;
			}
		Log("{0}: guerrilla stage {1} {2}, +{3} gold, {4} rewards", a.name, room.id, cleared ? "cleared" : "failed", gold, rewards.Count);
		s.Send(S2CMethodPacketID._S2C_GameReward, a.gold, a.exp, a.fpoint, new int[] { 0 }, new int[] { gold }, new ulong[0], new int[0],
			rewards.ConvertAll(x => (byte)x.RWD_Type).ToArray(), rewards.ConvertAll(x => x.ID_VL).ToArray(), rewards.ConvertAll(x => (short)x.RWD_VL).ToArray(), (byte)(cleared ? 1 : 0));
	}

	// 게릴라 던전의 방 (멀티 게임): 층의 몬스터 (단계 세트의 그 층의 줄마다 새 오브젝트 번호).
	void C2S_MonsterGenListReq_GuerillaMulti(Session s, byte Floor)
	{
		List<DataGuerrillaStageSet> rows = TableData<TableGuerrillaStageSet, DataGuerrillaStageSet>.Instance.Finds(m_Rooms[s.account].id) ?? new List<DataGuerrillaStageSet>();
		rows = rows.FindAll(r => r.Floor == Floor);
		NHAsyncServerCaller.Params_S2C_MonsterGenListAck p = new NHAsyncServerCaller.Params_S2C_MonsterGenListAck();
		p.Floor = Floor;
		p.StageSetIDs = rows.ConvertAll(r => r.ID).ToArray();
		p.AnObjectIDs = rows.ConvertAll(r => (uint)accounts.NewOID()).ToArray();
		for (int i = 0; i < rows.Count; i++)
			Coop(s).hp[p.AnObjectIDs[i]] = rows[i].HP;
		s.Send(p);
	}

	// 혼자 든 방: 계정의 다른 두 캐릭터가 AI 로 함께 싸운다, 그 다음 계정의 캐릭터.
	void C2S_CreatePlayerActor_GuerillaMulti(Session s, UnityEngine.Vector3 Pos)
	{
		Account a = s.account;
		User model = Model(a);
		foreach (CharacterInfo c in a.characters)
		{
			if (c.m_OID == a.mainCharOID)
				continue;
			NHAsyncServerCaller.Params_S2C_CreateAiPlayerActor ai = new NHAsyncServerCaller.Params_S2C_CreateAiPlayerActor();
			ai.OwnerPlayerID = s.playerID;
			ai.AnObjectID = (uint)accounts.NewOID();
			ai.Pos = Pos;
			ai.StatInfo = BattleStat(a, model, c.m_OID);
			s.Send(S2CMethodPacketID._S2C_AddAIBot, ai.AnObjectID, ai.StatInfo.m_KindID, ai.StatInfo.m_Level, PveDeck(a, c.m_OID), a.name);
			s.Send(ai);
		}
		NHAsyncServerCaller.Params_S2C_CreatePlayerActor p = new NHAsyncServerCaller.Params_S2C_CreatePlayerActor();
		p.OwnerPlayerID = s.playerID;
		p.AnObjectID = (uint)accounts.NewOID();
		p.Pos = Pos;
		p.StatInfo = BattleStat(a, model, a.mainCharOID);
		s.Send(p);
	}

	// 싸우는 캐릭터의 능력치: 게임의 모델 (ZenriMex.User) 이 계정의 그 캐릭터, 장비, 덱으로 셈한 것; 주 캐릭터는 그 장비와 덱도.
	static UserStatInfo BattleStat(Account a, User model, ulong charOID)
	{
		UserStatInfo info = model.GetCharacterStateInfo(charOID);
		info.m_NickName = a.name;
		if (charOID == a.mainCharOID)
		{
			UserStatInfo town = StatInfo(a);
			info.m_EquipItem = town.m_EquipItem;
			info.m_SummonsID = town.m_SummonsID;
		}
		return info;
	}

	// 방 안의 액터 동기화와 몬스터의 HP: 협동 던전의 방처럼.
	void C2S_ForwardPacket_GuerillaMulti(Session s, uint ADObjID, ushort rfcID, byte Target, object[] objs)
	{
		C2S_ForwardPacket_Coop(s, ADObjID, rfcID, Target, objs);
	}

	void C2S_DestroyANObject_GuerillaMulti(Session s, uint ADObjID)
	{
		C2S_DestroyANObject_Coop(s, ADObjID);
	}

	void C2S_GameReusltReq_GuerillaMulti(Session s, int killedBossID, int[] DeathMobIDs, double ClearTime, int ATK, int DEF, int HP, short LUC)
	{
		GuerrillaResult(s, killedBossID);
	}

	// 게릴라 보스의 방: 단계의 보스 줄 하나, 그리고 멀티 보스 레이드처럼 (넷이 되도록 봇, 모두 준비, 중계, HP).
	void C2S_MonsterGenListReq_GuerillaBoss(Session s, byte Floor)
	{
		DataGuerrillaStageSet boss = TableData<TableGuerrillaStageSet, DataGuerrillaStageSet>.Instance.Finds(m_Rooms[s.account].id).Find(r => r.Boss != 0);
		NHAsyncServerCaller.Params_S2C_MonsterGenListAck p = new NHAsyncServerCaller.Params_S2C_MonsterGenListAck { Floor = Floor, StageSetIDs = new int[] { boss.ID } };
		p.AnObjectIDs = new uint[] { (uint)accounts.NewOID() };
		Coop(s).hp[p.AnObjectIDs[0]] = boss.HP;
		s.Send(p);
	}

	void C2S_CreatePlayerActor_GuerillaBoss(Session s, UnityEngine.Vector3 Pos)
	{
		C2S_CreatePlayerActor_Coop(s, Pos);
	}

	void C2S_MonsterGenComplete_GuerillaBoss(Session s, bool bComplete, byte Floor)
	{
		C2S_MonsterGenComplete_Coop(s, bComplete, Floor);
	}

	void C2S_LevelLoadEnd_GuerillaBoss(Session s)
	{
		C2S_LevelLoadEnd_Coop(s);
	}

	void C2S_ForwardPacket_GuerillaBoss(Session s, uint ADObjID, ushort rfcID, byte Target, object[] objs)
	{
		C2S_ForwardPacket_Coop(s, ADObjID, rfcID, Target, objs);
	}

	void C2S_DestroyANObject_GuerillaBoss(Session s, uint ADObjID)
	{
		C2S_DestroyANObject_Coop(s, ADObjID);
	}

	void C2S_GameReusltReq_GuerillaBoss(Session s, int killedBossID, int[] DeathMobIDs, double ClearTime, int ATK, int DEF, int HP, short LUC)
	{
		GuerrillaResult(s, killedBossID);
	}
}

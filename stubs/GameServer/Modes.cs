// Stands in for the game's servers (not rebuilt): the game rooms of the battle modes (PVE, PVP, gold, boss,
// wave, guerrilla, co-op). A room is opened for the account by its create request (S2C_RoomInfo: the level of
// its first floor) and lasts until the account goes back to the town. While the account is in a room, a
// request answered by a method named after it and the room's game ("C2S_GameReusltReq_PVE") is answered there
// (GameServer.Dispatch asks RoomAnswer): each mode's result, from the account's state and the request.
using System;
using System.Collections.Generic;
using System.Reflection;
using ZenriMex;

public partial class GameServer
{
	class Room
	{
		public ushort id16;
		public eGameOpenType type;
		public int id;				// 층, 던전, 보스의 번호
		public int mod;
		public eGameDifficultyType diff;
		public DateTime start = DateTime.Now;
		public int deaths;
		public Account[] members;	// 함께 하는 계정들 (혼자면 그 하나)
	}

	readonly Dictionary<Account, Room> m_Rooms = new Dictionary<Account, Room>();
	ushort m_LastRoomID;

	MethodInfo RoomAnswer(Session s, string request)
	{
		Room room;
		if (s.account == null || !m_Rooms.TryGetValue(s.account, out room))
			return null;
		if (request == "C2S_EnterTown")
		{
			m_Rooms.Remove(s.account);
			return null;
		}
		// 방의 게임 (공투 방이면 "_Coop", 아니면 그 종류와 난이도가 고르는 것, 예: "_GoldDungeon") 의 답이 먼저, 그리고 방의 종류의 답.
		// 게릴라 방은 공투 방의 몬스터와 중계를 쓰지만 제 답 ("_GuerillaMulti") 이 먼저다.
		bool guerrilla = room.type == eGameOpenType.GuerillaMulti || room.type == eGameOpenType.GuerillaBoss;
		string game = m_Coop.ContainsKey(room) && !guerrilla ? "Coop" : NHConvert.ToBaseScenarioGameType(room.type, room.diff).ToString();
		return typeof(GameServer).GetMethod(request + "_" + game, BindingFlags.Instance | BindingFlags.NonPublic)
			?? typeof(GameServer).GetMethod(request + "_" + room.type, BindingFlags.Instance | BindingFlags.NonPublic);
	}

	// 옛 세대의 결과 화면에서 마을로 (IsContinue: 다시 하기는 답이 없다): 방을 떠나 그 마을에 든다.
	void C2S_ExitRewardMode(Session s, bool IsContinue)
	{
		if (IsContinue)
		{
			Fail(s, ErrorCode.SvrErr, C2SMethodPacketID._C2S_ExitRewardMode);
			return;
		}
		C2S_LeaveRoom(s);
	}

	// 싸움 중에 방을 떠나 (일시정지의 마을 단추): 방을 떠나 그 마을에 든다.
	void C2S_LeaveRoom(Session s)
	{
		m_Rooms.Remove(s.account);
		s.Send(S2CMethodPacketID._S2C_SetClientMode, ClientMode.InTown);
		C2S_EnterTown(s, s.account.town);
	}

	Room OpenRoom(Session s, eGameOpenType type, int id, eGameDifficultyType diff, string level, byte mod = 0, params Account[] members)
	{
		Room room = new Room { id16 = ++m_LastRoomID, type = type, id = id, mod = mod, diff = diff };
		room.members = members.Length > 0 ? members : new Account[] { s.account };
		for (byte i = 0; i < room.members.Length; i++)
		{
			Account m = room.members[i];
			m_Rooms[m] = room;
			if (m.session == null)
				continue;
			m.session.Send(S2CMethodPacketID._S2C_RoomInfo, room.id16, level, (byte)0, new byte[] { mod }, new byte[0], (short)id, type, diff);
			PlayerID(m.session, i);
		}
		Log("{0}: {1} {2} opened ({3})", s.account.name, type, id, level);
		return room;
	}

	// 전투의 끝 (모든 방식이 같은 요청): 방의 게임이 답한다.
	void C2S_GameReusltReq_PVE(Session s, int killedBossID, int[] DeathMobIDs, double ClearTime, int ATK, int DEF, int HP, short LUC)
	{
		PveResult(s, m_Rooms[s.account], killedBossID, ClearTime);
	}
}

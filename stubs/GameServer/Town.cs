// Stands in for the game's servers (not rebuilt): the town's own requests. The player's actor is made
// at the place the client asks for, with the account's name, level, main character and deck (a new
// main character's actor replaces it where it last went); the
// other players in the same town see it (each under a number of its own, from 100: its client is told
// it as its id on entering the town, as a room tells it), and it sees theirs, until it makes another,
// opens a room or drops; the load end has the player ready. Mana and tickets come
// back one each regen period (the Balance table's MANA_RE_TIME) up to the level's most (the level
// table's MP), counted at the login and at each keep-alive; the operator's notices (notices.json
// beside the server) go out at the login; a user's name gives that user's characters, decks and
// equipment (the ranking's user view).
using System;
using UnityEngine;
using ZenriMex;

public partial class GameServer
{
	void C2S_EnterTown(Session s, eTownType TownType)
	{
		s.account.town = TownType;
		NHAsyncServerCaller.Params_S2C_EnterTown p = new NHAsyncServerCaller.Params_S2C_EnterTown();
		p.TownType = TownType;
		s.Send(p);
		TownID(s);
	}

	// 마을에서의 제 번호 (로그인, 방에서 돌아올 때): 그 마을 번호. 남들도 그 번호로 본다.
	void TownID(Session s)
	{
		if (s.townNo == 0)
			s.townNo = (byte)(100 + m_TownNo++ % 150);
		PlayerID(s, s.townNo);
	}

	// 제 번호 (마을, 방, 혼자 하는 게임의 것): 클라이언트에게 S2C_RoomMyPcInfo 로 알린다.
	void PlayerID(Session s, byte id)
	{
		s.playerID = id;
		s.Send(S2CMethodPacketID._S2C_RoomMyPcInfo, id, s.account.name, (byte)0);
	}

	void C2S_CreateTownPlayerActor(Session s, Vector3 Pos)
	{
		TownActor(s, Pos, true);
	}

	// 제 액터 (옛 것을 갈음한다): 같은 마을의 남들에게 보인다. 마을에 들 때 (seeOthers) 남들의 액터를 받는다.
	void TownActor(Session s, Vector3 Pos, bool seeOthers)
	{
		NHAsyncServerCaller.Params_S2C_CreateTownPlayerActor p = new NHAsyncServerCaller.Params_S2C_CreateTownPlayerActor();
		p.OwnerPlayerID = s.playerID;
		p.AnObjectID = (uint)accounts.NewOID();
		p.Pos = Pos;
		p.PlayerInfo = StatInfo(s.account);
		s.Send(p);
		LeaveTown(s);
		s.townActor = p;
		foreach (Session other in LoggedIn())
			if (other != s && other.townActor != null && other.account.town == s.account.town && !m_Rooms.ContainsKey(other.account))
			{
				other.Send(p);
				if (seeOthers)
					s.Send(other.townActor);
			}
	}

	int m_TownNo;

	// 마을의 액터가 사라진다 (새 액터, 방, 끊김): 다른 플레이어들에게서도.
	void LeaveTown(Session s)
	{
		if (s.townActor == null)
			return;
		foreach (Session other in LoggedIn())
			if (other != s)
				other.Send(S2CMethodPacketID._S2C_DestroyANObject, s.townActor.AnObjectID);
		s.townActor = null;
	}

	void C2S_LevelLoadEnd(Session s)
	{
		s.Send(S2CMethodPacketID._S2C_PlayerAllReady);
	}

	// What other players see of the account: its main character, level (by the game's level
	// table), equipped items and PVE deck.
	static UserStatInfo StatInfo(Account a)
	{
		UserStatInfo info = new UserStatInfo();
		info.m_NickName = a.name;
		info.m_Level = ProtoData.UserLevelProto.CaclLevel(a.exp);
		foreach (CharacterInfo c in a.characters)
			if (c.m_OID == a.mainCharOID)
				info.m_KindID = c.m_KindID;
		foreach (ItemEquipInfo e in a.itemEquips)
			if (e.m_ChaOID == a.mainCharOID && e.m_DeckType == (byte)eDeckType.PVE && e.m_SlotNo < info.m_EquipItem.Length)
				info.m_EquipItem[e.m_SlotNo] = a.items.Find(i => i.m_OID == e.m_ItemOID).m_KindID;
		foreach (DeckInfo d in a.deck)
			if (d.m_CharOID == a.mainCharOID && d.m_DeckType == (byte)eDeckType.PVE && d.m_SlotNo < info.m_SummonsID.Length)
				info.m_SummonsID[d.m_SlotNo] = a.summons.Find(x => x.m_OID == d.m_SummonsOID).m_KindID;
		return info;
	}

	// 액터의 동기화 (이동, 상태): 같은 마을의 다른 플레이어에게 넘긴다. 보낸 이에게는 답이 없다.
	void C2S_ForwardPacket(Session s, uint ADObjID, ushort rfcID, byte Target, object[] objs)
	{
		if (s.townActor != null && s.townActor.AnObjectID == ADObjID && rfcID == (ushort)eActorSRFC.MoveTo)
			s.townActor.Pos = (Vector3)objs[1];	// 제 액터가 가는 곳 (MoveTo: 지금 자리, 갈 곳)
		foreach (Session other in LoggedIn())
			if (other != s && other.account.town == s.account.town)
				other.Send(S2CMethodPacketID._S2C_ForwardPacket, ADObjID, rfcID, objs);
	}

	// 회복: 마지막으로 센 때부터 주기마다 마나와 티켓이 하나씩, 레벨의 최대까지. 바뀌었으면 true.
	public static bool Regen(Account a, DateTime now)
	{
		int period = RegenPeriod();
		short max = MaxMana(a.exp);
		if (a.manaTime == DateTime.MinValue || (a.mana >= max && a.ticket >= max))
		{
			a.manaTime = now;
			return false;
		}
		int n = (int)((now - a.manaTime).TotalSeconds / period);
		if (n <= 0)
			return false;
		a.manaTime = a.manaTime.AddSeconds(n * period);
		a.mana = (short)Math.Max(a.mana, Math.Min(max, a.mana + n));
		a.ticket = (short)Math.Max(a.ticket, Math.Min(max, a.ticket + n));
		return true;
	}

	// 다음 회복까지 남은 틱 (S2C_UpdateMana 의 셋째 값).
	public static long RegenRemain(Account a, DateTime now)
	{
		return a.manaTime.AddSeconds(RegenPeriod()).Ticks - now.Ticks;
	}

	// 회복의 표는 서버가 파일에서 바로 읽는다: 같은 프로세스에서 돌 때 (시험) 클라이언트가 읽고 있는 표의 정적 상태를 건드리지 않도록.
	// 회복 주기 (초): 밸런스 표 (Balance.xml) 의 MANA_RE_TIME 줄, 없으면 한 시간.
	static int RegenPeriod()
	{
		foreach (System.Xml.XmlNode row in TownTable("Balance.xml", "root/Balance"))
			if (row.ChildNodes[1].InnerText == ((int)ProtoData.eBalanceType.MANA_RE_TIME).ToString())
				return Math.Max(1, int.Parse(row.ChildNodes[2].InnerText));
		return 3600;
	}

	// 레벨의 최대 마나: 요구 경험치 (UserLevel.xml: 레벨, 요구 경험치, MP) 를 더해 가며 닿은 가장 높은 레벨의 MP.
	static short MaxMana(int exp)
	{
		short mp = 0;
		int total = 0;
		foreach (System.Xml.XmlNode row in TownTable("UserLevel.xml", "root/UserLevel"))
		{
			total += int.Parse(row.ChildNodes[1].InnerText);
			if (exp < total)
				break;
			mp = short.Parse(row.ChildNodes[2].InnerText);
		}
		return mp;
	}

	static System.Xml.XmlNodeList TownTable(string file, string rows)
	{
		string path = System.IO.Path.Combine(UnityEngine.Engine.ContentPath, "BundleResources/xml", file);
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		doc.LoadXml(System.IO.File.Exists(path) ? System.IO.File.ReadAllText(path) : "<root/>");
		return doc.SelectNodes(rows);
	}

	// 접속 유지 (ping) 마다: 회복되었으면 알린다.
	void TownTick(Session s)
	{
		if (s.account != null && Regen(s.account, DateTime.Now))
			s.Send(S2CMethodPacketID._S2C_UpdateMana, s.account.mana, s.account.ticket, RegenRemain(s.account, DateTime.Now));
	}

	// 운영 공지: 서버 옆 notices.json ([{ "text": ..., "repeat": 분 }]) 의 것을 로그인 때, 지금부터 하루 동안.
	void SendNotices(Session s)
	{
		string file = System.IO.Path.Combine(AppContext.BaseDirectory, "notices.json");
		if (!System.IO.File.Exists(file))
			return;
		System.Collections.Generic.List<NoticeInfo> list = new System.Collections.Generic.List<NoticeInfo>();
		foreach (object o in (System.Collections.Generic.List<object>)MiniJSON.Json.Deserialize(System.IO.File.ReadAllText(file)))
		{
			System.Collections.Generic.Dictionary<string, object> d = (System.Collections.Generic.Dictionary<string, object>)o;
			NoticeInfo n = new NoticeInfo();
			n.GroupNo = list.Count + 1;
			n.Type = eNoticeType.center;
			n.MsgInfos = new NoticeMsgInfo[CSDefine.MAX_NOTICE_LANGUAGE];
			for (int i = 0; i < n.MsgInfos.Length; i++)
				n.MsgInfos[i].Msg = (string)d["text"];
			n.RepeatTerm = d.ContainsKey("repeat") ? Convert.ToByte(d["repeat"]) : (byte)0;
			n.BeginTimeTick = DateTime.Now.Ticks;
			n.EndTimeTick = DateTime.Now.AddDays(1).Ticks;
			list.Add(n);
		}
		s.Send(S2CMethodPacketID._S2C_Notice, (byte)list.Count, list.ToArray());
	}
}

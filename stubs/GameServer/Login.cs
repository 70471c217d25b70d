// Stands in for the game's servers (not rebuilt): the login job's answers. A sign-in id (vid) with no
// account is asked for a nickname; the nickname makes the account from the starter file; then (and
// straight away for a known vid) the account's state goes to the client as ArdorServer takes it, and
// the client is sent to the town. The town's own requests (its player actor, load ends, pings) too.
using System;
using UnityEngine;
using ZenriMex;

public partial class GameServer
{
	void C2S_vidLoginReq(Session s, ulong vid, ulong uid, ulong did, string DeviceModel, string SessionKey, eMarketType MarketType, bool bGuest, string OsVersion)
	{
		Account a = accounts.Find(vid);
		if (a == null)
		{
			s.vid = vid;
			s.Send(S2CMethodPacketID._S2C_NickNameReq);
			return;
		}
		LogIn(s, a);
	}

	void C2S_CreateUser(Session s, string NickName)
	{
		Account a = s.vid != 0 && !string.IsNullOrEmpty(NickName) ? accounts.Create(s.vid, NickName) : null;
		if (a == null)
		{
			bool taken = accounts.FindByName(NickName ?? "") != null;
			Log("nickname \"{0}\" refused{1}", NickName, taken ? ": in use" : "");
			s.Send(S2CMethodPacketID._S2C_CrateUserAck, taken ? CreateUserResult.DuplicateID : CreateUserResult.Fail);
			return;
		}
		Log("account {0} ({1}) made for vid {2}", a.name, a.OID, a.vid);
		s.vid = 0;
		s.Send(S2CMethodPacketID._S2C_CrateUserAck, CreateUserResult.Success);
		LogIn(s, a);
	}

	// A connection lost after the login takes it up again: the client keeps its state.
	void C2S_ReConnect(Session s, ulong PcOID, ulong UserOID)
	{
		Account a = accounts.FindByOID(PcOID);
		bool ok = a != null && a.OID == UserOID;
		if (ok)
		{
			s.account = a;
			a.session = s;
		}
		s.Send(S2CMethodPacketID._S2C_ReConnect, ok);
	}

	// The state that ArdorServer's handlers take, in the order the user's parts need each other,
	// then the town.
	void LogIn(Session s, Account a)
	{
		if (a.session != null && a.session != s)
			a.session.socket.Close();
		s.account = a;
		a.session = s;
		Log("{0} logs in", a.name);

		s.Send(S2CMethodPacketID._S2C_LoginAck, LoginResult.Login_Success, a.OID, a.OID);
		s.Send(S2CMethodPacketID._S2C_ServerTime, Now.Ticks);
		s.Send(S2CMethodPacketID._S2C_SetuserInfo, a.ToUserInfo(), "");
		s.Send(S2CMethodPacketID._S2C_CharacterList, (byte)a.characters.Count, a.characters.ToArray());
		s.Send(S2CMethodPacketID._S2C_ItemList, (ushort)a.items.Count, a.items.ToArray());
		s.Send(S2CMethodPacketID._S2C_SummonsList, (ushort)a.summons.Count, a.summons.ToArray());
		s.Send(S2CMethodPacketID._S2C_DeckInfo, a.deck.ToArray());
		s.Send(S2CMethodPacketID._S2C_ItemEquipInfo, a.itemEquips.ToArray());
		s.Send(S2CMethodPacketID._S2C_GemstoneList, (short)a.gemstones.Count, a.gemstones.ToArray());
		s.Send(S2CMethodPacketID._S2C_GemstoneEquipList, a.gemEquips.ToArray());
		Regen(a, DateTime.Now);
		s.Send(S2CMethodPacketID._S2C_UpdateMana, a.mana, a.ticket, RegenRemain(a, DateTime.Now));
		s.Send(S2CMethodPacketID._S2C_SendStackInfo, a.stacks.ToArray());
		SendQuestState(s, a);
		s.Send(S2CMethodPacketID._S2C_QuestList, (byte)a.quests.Count, a.quests.ToArray());
		s.Send(S2CMethodPacketID._S2C_MissionList, (byte)a.missions.Count, a.missions.ToArray());
		s.Send(S2CMethodPacketID._S2C_ClearedInfos, a.clearedActs.ToArray());
		s.Send(S2CMethodPacketID._S2C_FriendList, (byte)a.friends.Count, a.friends.ToArray());
		s.Send(S2CMethodPacketID._S2C_EventList, a.events.ToArray());
		SendGuerrillaOpen(s);	// 지금 열린 게릴라 던전 (Guerrilla.cs)
		SendLShopOpen(s);	// 지금 열린 블랙 마켓 (Store.cs)
		s.Send(S2CMethodPacketID._S2C_TutorialSave, a.tutorialSave);
		SendNotices(s);
		TownID(s);
		s.Send(S2CMethodPacketID._S2C_SetClientMode, ClientMode.InTown);
	}

	// The town's UI is up (once a run): the day's attendance is counted.
	void C2S_LoginComplete(Session s)
	{
		SendAttendance(s, s.account);
	}

	// The store's stand-by at login: a failure would be answered with S2C_ErrCode; there is none.
	void C2S_IABStandBy(Session s, eMarketType market, string osversion, string macaddress, string platform, string nationality, string currency, string appversion)
	{
	}

	void C2S_SendPing(Session s, int Tick)
	{
		s.Send(S2CMethodPacketID._S2C_SendPing, Tick);
		TownTick(s);
		if (s.account != null)
			SendNewDayQuests(s, s.account);	// past midnight on the server's clock (Quests.cs)
	}
}

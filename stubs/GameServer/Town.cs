// Stands in for the game's servers (not rebuilt): the town's own requests. The player is alone in
// the town: its actor is made at the place the client asks for, with the account's name, level,
// main character and deck; the load end has every player (the one) ready.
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
	}

	void C2S_CreateTownPlayerActor(Session s, Vector3 Pos)
	{
		NHAsyncServerCaller.Params_S2C_CreateTownPlayerActor p = new NHAsyncServerCaller.Params_S2C_CreateTownPlayerActor();
		p.OwnerPlayerID = s.playerID;
		p.AnObjectID = (uint)accounts.NewOID();
		p.Pos = Pos;
		p.PlayerInfo = StatInfo(s.account);
		s.Send(p);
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

	// A player's object's call in the town (its moves) goes to the other players there; alone, to no one.
	void C2S_ForwardPacket(Session s, uint ADObjID, ushort rfcID, byte Target, object[] objs)
	{
		foreach (Session other in m_Sessions)
			if (other != s && other.account != null && other.account.town == s.account.town)
				other.Send(S2CMethodPacketID._S2C_ForwardPacket, ADObjID, rfcID, objs);
	}
}

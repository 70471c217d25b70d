// Stands in for the game's servers (not rebuilt): party invites. A player who invites another makes a
// team (the inviter its owner, in slot 0) for the game named; the invite reaches the other account if
// it is logged in; its answer joins it to the team in the slot it was invited to, or takes the invite
// back; leaving takes a member out (the next member owns the team when the owner leaves). What each
// member is told is what ArdorServer's team handlers take.
using System;
using System.Collections.Generic;
using ZenriMex;

public partial class GameServer
{
	class Party
	{
		public ushort id;
		public short act;
		public eGameOpenType type;
		public eGameDifficultyType diff;
		public Account[] slots = new Account[CSDefine.TEAM_PLAYER_CNT];
		public Dictionary<Account, byte> invited = new Dictionary<Account, byte>();
	}

	readonly Dictionary<Account, Party> m_Parties = new Dictionary<Account, Party>();
	ushort m_LastPartyID;

	Account Owner(Party p)
	{
		return Array.Find(p.slots, x => x != null);
	}

	void ToParty(Party p, S2CMethodPacketID id, params object[] args)
	{
		foreach (Account m in p.slots)
			if (m != null && m.session != null)
				m.session.Send(id, args);
	}

	void Join(Party p, byte slot, Account a)
	{
		p.slots[slot] = a;
		m_Parties[a] = p;
		CharacterInfo main = a.characters.Find(c => c.m_OID == a.mainCharOID);
		ToParty(p, S2CMethodPacketID._S2C_JoinTeam, slot, a.name, ProtoData.UserLevelProto.CaclLevel(a.exp), (eCharacterKind)main.m_KindID, 0);
	}

	void C2S_InviteTeam(Session s, string UserName, byte SlotNo, short ActNm, eGameOpenType type, eGameDifficultyType diffType)
	{
		Account a = s.account;
		Account other = accounts.FindByName(UserName ?? "");
		Party p;
		m_Parties.TryGetValue(a, out p);
		if (other == null || other.session == null || other == a || m_Parties.ContainsKey(other))
		{
			Log("{0}: party invite to \"{1}\" refused", a.name, UserName);
			Fail(s, ErrorCode.CannotFindPlayer, C2SMethodPacketID._C2S_InviteTeam);
			return;
		}
		if (SlotNo == 0 || SlotNo >= CSDefine.TEAM_PLAYER_CNT || (p != null && (Owner(p) != a || p.slots[SlotNo] != null)))
		{
			Log("{0}: party invite to slot {1} refused", a.name, SlotNo);
			Fail(s, ErrorCode.SvrErr_Invite, C2SMethodPacketID._C2S_InviteTeam);
			return;
		}
		if (p == null)
		{
			p = new Party();
			p.id = ++m_LastPartyID;
			p.act = ActNm;
			p.type = type;
			p.diff = diffType;
			s.Send(S2CMethodPacketID._S2C_TeamInfo, ActNm, type, a.name);
			Join(p, 0, a);
		}
		p.invited[other] = SlotNo;
		ToParty(p, S2CMethodPacketID._S2C_invitedUser, other.name, SlotNo);
		other.session.Send(S2CMethodPacketID._S2C_InviteTeamReq, a.name, p.act, p.type, p.diff, (ushort)port, p.id, p.type, (byte)0);
	}

	void C2S_InviteTeamReqResult(Session s, byte bOK, short ActNm, eGameOpenType type, eGameDifficultyType diffType, ushort GameSvrID, ushort teamID)
	{
		Account a = s.account;
		Party p = null;
		foreach (Party x in m_Parties.Values)
			if (x.id == teamID)
				p = x;
		byte slot;
		if (p == null || !p.invited.TryGetValue(a, out slot))
		{
			Fail(s, ErrorCode.SvrErr_Invite, C2SMethodPacketID._C2S_InviteTeamReqResult);
			return;
		}
		p.invited.Remove(a);
		if (bOK == 0 || m_Parties.ContainsKey(a))
		{
			ToParty(p, S2CMethodPacketID._S2C_InviteTeamCancle, a.name);
			return;
		}
		s.Send(S2CMethodPacketID._S2C_TeamInfo, p.act, p.type, Owner(p).name);
		for (byte i = 0; i < p.slots.Length; i++)
		{
			Account m = p.slots[i];
			if (m != null)
			{
				CharacterInfo main = m.characters.Find(c => c.m_OID == m.mainCharOID);
				s.Send(S2CMethodPacketID._S2C_JoinTeam, i, m.name, ProtoData.UserLevelProto.CaclLevel(m.exp), (eCharacterKind)main.m_KindID, 0);
			}
		}
		Join(p, slot, a);
	}

	void C2S_LeaveTeam(Session s)
	{
		Account a = s.account;
		Party p;
		if (!m_Parties.TryGetValue(a, out p))
		{
			s.Send(S2CMethodPacketID._S2C_LeaveTeam, a.name);
			return;
		}
		bool owner = Owner(p) == a;
		ToParty(p, S2CMethodPacketID._S2C_LeaveTeam, a.name);
		p.slots[Array.IndexOf(p.slots, a)] = null;
		m_Parties.Remove(a);
		if (owner && Owner(p) != null)
			ToParty(p, S2CMethodPacketID._S2C_SetTeamOwner, Owner(p).name);
	}
}

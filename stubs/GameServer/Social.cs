// Stands in for the game's servers (not rebuilt): friends, mail and chat. The server passes each
// request between the accounts it holds: a friend request, its answer and a removal change both
// accounts' friend lists (each side's own view: InviteTo, Invited, Friended) and reach the other
// account when it is logged in; friend points go into the friend's mail box; chat goes to the
// logged-in accounts (the town, the same channel, or the one named).
using System;
using System.Collections.Generic;
using ZenriMex;

public partial class GameServer
{
	const int FRIEND_MAX = 50;				// the friend windows' own limit
	const int MAIL_PAGE = 5;				// NHWindow_Post.ONE_PAGE_COUNT
	const int MAIL_DAYS = 7;

	// ---------------------------------------------------------------- friends
	void Fail(Session s, ErrorCode code, C2SMethodPacketID request)
	{
		s.Send(S2CMethodPacketID._S2C_ErrCode, (short)code, (ushort)request);
	}

	static int FindFriend(Account a, ulong OID)
	{
		return a.friends.FindIndex(f => f.m_FriendOID == OID);
	}

	// What owner sees of the other account: the other's name and main summons, owner's own state and send time.
	static BaseFriendInfo FriendInfo(Account other, eFriendState state, long sendTick)
	{
		BaseFriendInfo info = new BaseFriendInfo();
		info.m_FriendOID = other.OID;
		info.m_State = (byte)state;
		info.m_Name = other.name;
		SummonsInfo main = other.summons.Find(x => x.m_OID == other.mainSummonsOID);
		info.m_SummonsID = main.m_KindID;
		info.m_SummonsExp = main.m_Exp;
		info.m_SummonsReinforce = main.m_Reinforce;
		info.m_SummonsSkillUp = main.m_SkillUpPoint;
		info.m_SendFPointTimeTick = sendTick;
		info.m_LoginTimeTick = DateTime.Now.Ticks;
		return info;
	}

	// Sets (or with Deleted, drops) owner's entry for other, and tells owner if it is logged in.
	void SetFriend(Account owner, Account other, eFriendState state)
	{
		int i = FindFriend(owner, other.OID);
		long sendTick = i >= 0 ? owner.friends[i].m_SendFPointTimeTick : 0;
		if (i >= 0)
			owner.friends.RemoveAt(i);
		if (state != eFriendState.Deleted)
			owner.friends.Add(FriendInfo(other, state, sendTick));
		if (owner.session == null)
			return;
		if (state == eFriendState.Deleted)
			owner.session.Send(S2CMethodPacketID._S2C_RemoveFriend, other.OID);
		else if (state == eFriendState.Friended)
			owner.session.Send(S2CMethodPacketID._S2C_InvitedOK, other.OID);
		else
			owner.session.Send(S2CMethodPacketID._S2C_AddFriend, owner.friends[owner.friends.Count - 1]);
	}

	void C2S_FriendList(Session s)
	{
		Account a = s.account;
		for (int i = 0; i < a.friends.Count; i++)
		{
			Account other = accounts.FindByOID(a.friends[i].m_FriendOID);
			a.friends[i] = FriendInfo(other, (eFriendState)a.friends[i].m_State, a.friends[i].m_SendFPointTimeTick);
		}
		s.Send(S2CMethodPacketID._S2C_FriendList, (byte)a.friends.Count, a.friends.ToArray());
	}

	void C2S_InviteFriend(Session s, string UserName)
	{
		Account a = s.account;
		Account other = accounts.FindByName(UserName ?? "");
		if (other == null || other == a || FindFriend(a, other.OID) >= 0)
		{
			Log("{0}: friend request to \"{1}\" refused", a.name, UserName);
			Fail(s, ErrorCode.CannotFindPlayer, C2SMethodPacketID._C2S_InviteFriend);
			return;
		}
		if (a.friends.Count >= FRIEND_MAX || other.friends.Count >= FRIEND_MAX)
		{
			Fail(s, a.friends.Count >= FRIEND_MAX ? ErrorCode.FriendListFull : ErrorCode.FriendListFull_Target, C2SMethodPacketID._C2S_InviteFriend);
			return;
		}
		SetFriend(a, other, eFriendState.InviteTo);
		SetFriend(other, a, eFriendState.Invited);
	}

	void C2S_InviteAck(Session s, ulong FriendOID, byte bOK)
	{
		Account a = s.account;
		int i = FindFriend(a, FriendOID);
		Account other = accounts.FindByOID(FriendOID);
		if (i < 0 || other == null || a.friends[i].m_State != (byte)eFriendState.Invited)
		{
			Fail(s, ErrorCode.FriendRespondFail, C2SMethodPacketID._C2S_InviteAck);
			return;
		}
		eFriendState state = bOK != 0 ? eFriendState.Friended : eFriendState.Deleted;
		SetFriend(a, other, state);
		SetFriend(other, a, state);
	}

	void C2S_RemoveFriend(Session s, ulong FriendOID)
	{
		Account other = accounts.FindByOID(FriendOID);
		if (other == null || FindFriend(s.account, FriendOID) < 0)
		{
			Fail(s, ErrorCode.RemoveFrinedFail, C2SMethodPacketID._C2S_RemoveFriend);
			return;
		}
		SetFriend(s.account, other, eFriendState.Deleted);
		SetFriend(other, s.account, eFriendState.Deleted);
	}

	// A friend's points: once a day for each friend, into the friend's mail box.
	bool SendFPoint(Session s, ulong FriendOID)
	{
		Account a = s.account;
		int i = FindFriend(a, FriendOID);
		Account other = accounts.FindByOID(FriendOID);
		DateTime now = DateTime.Now;
		if (i < 0 || other == null || a.friends[i].m_State != (byte)eFriendState.Friended
			|| now - new DateTime(a.friends[i].m_SendFPointTimeTick) < TimeSpan.FromDays(1))
			return false;
		BaseFriendInfo f = a.friends[i];
		f.m_SendFPointTimeTick = now.Ticks;
		a.friends[i] = f;
		SummonsInfo main = a.summons.Find(x => x.m_OID == a.mainSummonsOID);
		SendMail(other, eCategory.FPoint, eAssetType.FPoint, ProtoData.BalanceProto.GiftFPoint, 0, a.name, main.m_KindID, "");
		s.Send(S2CMethodPacketID._S2C_SetSendFPointTime, FriendOID, now.Ticks);
		return true;
	}

	void C2S_SendFpoint(Session s, ulong FriendOID)
	{
		if (!SendFPoint(s, FriendOID))
			Fail(s, ErrorCode.Unavailable, C2SMethodPacketID._C2S_SendFpoint);
	}

	void C2S_SendAllFPoint(Session s)
	{
		int sent = 0;
		foreach (BaseFriendInfo f in s.account.friends.ToArray())
			if (SendFPoint(s, f.m_FriendOID))
				sent++;
		if (sent == 0)
			Fail(s, ErrorCode.Unavailable, C2SMethodPacketID._C2S_SendAllFPoint);
	}

	// Accounts that are not yet in the asker's lists, the latest first.
	void C2S_RecommendFriendList(Session s)
	{
		List<RecommendFriendInfo> list = new List<RecommendFriendInfo>();
		foreach (Account other in accounts.All())
		{
			if (other == s.account || FindFriend(s.account, other.OID) >= 0 || list.Count >= 10)
				continue;
			BaseFriendInfo f = FriendInfo(other, eFriendState.Deleted, 0);
			RecommendFriendInfo info = new RecommendFriendInfo();
			info.m_FriendOID = f.m_FriendOID;
			info.m_Name = f.m_Name;
			info.m_SummonsID = f.m_SummonsID;
			info.m_SummonsExp = f.m_SummonsExp;
			info.m_SummonsReinforce = f.m_SummonsReinforce;
			info.m_SummonsSkillUp = (byte)f.m_SummonsSkillUp;
			info.m_LoginTimeTick = f.m_LoginTimeTick;
			list.Insert(0, info);
		}
		s.Send(S2CMethodPacketID._S2C_RecommendFriend, (object)list.ToArray());
	}

	// ---------------------------------------------------------------- mail
	/// <summary>
	/// A mail into the account's box (a friend's points, or a reward another job gives); the account
	/// hears of it if logged in. value1 is the amount, value2 the kind (an item's or summons' id).
	/// </summary>
	public void SendMail(Account to, eCategory category, eAssetType type, int value1, int value2, string sender, int senderKind, string message)
	{
		MailInfo m = new MailInfo();
		m.OID = accounts.NewOID();
		m.SenderName = sender;
		m.SenderKindID = senderKind;
		m.Message = message;
		m.Category = (byte)category;
		m.AssetType = (int)type;
		m.AssetValue1 = value1;
		m.AssetValue2 = value2;
		m.ExpireDateTick = DateTime.Now.AddDays(MAIL_DAYS).Ticks;
		to.mails.Add(m);
		Log("mail to {0} from {1}: {2} {3} x{4}", to.name, sender, type, value2, value1);
		if (to.session != null)
			to.session.Send(S2CMethodPacketID._S2C_NewMail, category);
	}

	void C2S_MailList(Session s, eCategory category, int PageNo)
	{
		List<MailInfo> box = s.account.mails.FindAll(m => m.Category == (byte)category && m.ExpireDateTick > DateTime.Now.Ticks);
		int first = Math.Max(PageNo - 1, 0) * MAIL_PAGE;
		MailInfo[] page = first < box.Count ? box.GetRange(first, Math.Min(MAIL_PAGE, box.Count - first)).ToArray() : new MailInfo[0];
		s.Send(S2CMethodPacketID._S2C_MailList, box.Count, category, PageNo, (byte)page.Length, page);
	}

	// Takes the mail's reward into the account, tells the client of it, then that the mail is taken
	// and the page it was on.
	void C2S_RecvMail(Session s, eCategory category, ulong OID, int PageNo)
	{
		Account a = s.account;
		int i = a.mails.FindIndex(m => m.OID == OID && m.Category == (byte)category);
		if (i < 0 || a.mails[i].ExpireDateTick <= DateTime.Now.Ticks || !TakeReward(s, a.mails[i]))
		{
			Fail(s, ErrorCode.ReceiveGiftFail, C2SMethodPacketID._C2S_RecvMail);
			return;
		}
		a.mails.RemoveAt(i);
		s.Send(S2CMethodPacketID._S2C_RecvMailOK, category, OID);
		C2S_MailList(s, category, PageNo);
	}

	bool TakeReward(Session s, MailInfo m)
	{
		Account a = s.account;
		switch ((eAssetType)m.AssetType)
		{
			case eAssetType.Gold: a.gold += m.AssetValue1; break;
			case eAssetType.Cash: a.cash += m.AssetValue1; break;
			case eAssetType.FPoint: a.fpoint += m.AssetValue1; break;
			case eAssetType.Mana: a.mana += (short)m.AssetValue1; break;
			case eAssetType.Ticket: a.ticket += (short)m.AssetValue1; break;
			case eAssetType.AssignItem:
			{
				ItemInfo item = new ItemInfo();
				item.m_OID = accounts.NewOID();
				item.m_KindID = m.AssetValue2;
				a.items.Add(item);
				s.Send(S2CMethodPacketID._S2C_ItemGachaResult, item);
				return true;
			}
			case eAssetType.AssignSummons:
			{
				SummonsInfo summons = new SummonsInfo();
				summons.m_OID = accounts.NewOID();
				summons.m_KindID = m.AssetValue2;
				a.summons.Add(summons);
				s.Send(S2CMethodPacketID._S2C_GachaResult, summons, a.summonMileage);
				return true;
			}
			default:
				return false;
		}
		s.Send(S2CMethodPacketID._S2C_UpdateCoins, a.gold, a.cash, a.fpoint);
		s.Send(S2CMethodPacketID._S2C_UpdateMana, a.mana, a.ticket, RegenRemain(a, DateTime.Now));
		return true;
	}

	// ---------------------------------------------------------------- chat
	IEnumerable<Session> LoggedIn()
	{
		foreach (Session other in m_Sessions.ToArray())
			if (other.account != null)
				yield return other;
	}

	void C2S_Chat(Session s, string Chat)
	{
		if (string.IsNullOrEmpty(Chat))
			return;
		foreach (Session other in LoggedIn())
			other.Send(S2CMethodPacketID._S2C_Chat, s.playerID, s.account.name, Chat);
	}

	void C2S_JoinChannel(Session s, ushort ChannelID)
	{
		s.account.chatChannel = ChannelID;
		Log("{0} joins chat channel {1}", s.account.name, ChannelID);
		s.Send(S2CMethodPacketID._S2C_JoinedChatChannel, ChannelID);
	}

	void C2S_ChannelChat(Session s, string Msg)
	{
		if (string.IsNullOrEmpty(Msg))
			return;
		foreach (Session other in LoggedIn())
			if (other.account.chatChannel == s.account.chatChannel)
				other.Send(S2CMethodPacketID._S2C_ChannelChat, s.account.name, Msg);
	}

	// To the one named, and back to the sender; an unknown or absent name fails.
	void C2S_Whisper(Session s, string TargetNickName, string Msg)
	{
		Account other = accounts.FindByName(TargetNickName ?? "");
		if (other == null || other.session == null)
		{
			Fail(s, ErrorCode.CannotFindPlayer, C2SMethodPacketID._C2S_Whisper);
			return;
		}
		if (string.IsNullOrEmpty(Msg))
			return;
		other.session.Send(S2CMethodPacketID._S2C_Whisper, s.account.name, Msg);
		if (other.session != s)
			s.Send(S2CMethodPacketID._S2C_Whisper, s.account.name, Msg);
	}
}

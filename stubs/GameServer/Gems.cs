// Stands in for the game's servers (not rebuilt): the gems' answers (make, reinforce, fuse, equip,
// unequip, swap, open a slot). Checked with the game's own rules (ZenriMex.User made from the
// account, Summons.cs) and its gem tables (GemMakeChanceProto draws what the items make,
// GemMakeGoldProto prices it); the account is changed and the result goes back as ArdorServer takes it.
using System;
using System.Collections.Generic;
using ZenriMex;

public partial class GameServer
{
	static int GemAt(Account a, ulong OID)
	{
		return a.gemstones.FindIndex(x => x.m_OID == OID);
	}

	void C2S_MakeGemstone(Session s, ulong[] ItemOIDs)
	{
		User u = Model(s.account);
		List<int> kinds;
		int gold = 0;
		bool enable = u.isEnableMakeGemstone(ItemOIDs, out kinds);
		if (enable)
			foreach (ulong oid in ItemOIDs)
				gold += ProtoData.GemMakeGoldProto.GetMakeGold(u.ItemInven.FindItem(oid).grade);
		List<ProtoData.GemStoneMakingInfo> made = null;
		if (enable && gold <= s.account.gold && ItemOIDs.Length > 0)
			ProtoData.GemMakeChanceProto.MakeGemStone(kinds, out made);
		if (Refused(s, made == null || made.Count == 0 ? 1 : 0, ErrorCode.SvrErr, C2SMethodPacketID._C2S_MakeGemstone))
			return;
		// The likeliest gem is the one made.
		GemstoneInfo info = new GemstoneInfo();
		info.m_OID = accounts.NewOID();
		info.m_GemType = (int)made[0].m_GemType;
		info.m_Grade = made[0].m_Grade;
		info.m_BuffID1 = made[0].m_BuffID;
		info.m_BuffID2 = made[0].m_BuffID2;
		s.account.gemstones.Add(info);
		s.account.items.RemoveAll(x => Array.IndexOf(ItemOIDs, x.m_OID) >= 0);
		s.account.gold -= gold;
		s.Send(S2CMethodPacketID._S2C_GemstoneMakeResult, new GemstoneInfo[] { info }, ItemOIDs, s.account.gold);
	}

	void C2S_ReinforceGemstone(Session s, ulong TargetGemOID, ulong[] SrcGemOIDs)
	{
		short point;
		int gold;
		if (Refused(s, Model(s.account).isEnableGemstoneReinforce(TargetGemOID, SrcGemOIDs, out point, out gold) ? 0 : 1, ErrorCode.SvrErr, C2SMethodPacketID._C2S_ReinforceGemstone))
			return;
		RemoveGems(s.account, SrcGemOIDs);
		int i = GemAt(s.account, TargetGemOID);
		GemstoneInfo info = s.account.gemstones[i];
		info.m_Reinforce = point;
		s.account.gemstones[i] = info;
		s.account.gold -= gold;
		s.Send(S2CMethodPacketID._S2C_GemstoneReinforceResult, TargetGemOID, SrcGemOIDs, point, s.account.gold);
	}

	static void RemoveGems(Account a, ulong[] OIDs)
	{
		a.gemstones.RemoveAll(x => Array.IndexOf(OIDs, x.m_OID) >= 0);
		a.gemEquips.RemoveAll(x => Array.IndexOf(OIDs, x.m_GemstonOID) >= 0);
	}

	// Two full gems of one type and grade make the target one grade higher.
	void C2S_FusionGemstone(Session s, ulong TargetGemOID, ulong SrcGemOID)
	{
		int gold;
		byte grade;
		if (Refused(s, Model(s.account).isEnableGemstoneFusion(TargetGemOID, SrcGemOID, out gold, out grade) && gold <= s.account.gold ? 0 : 1, ErrorCode.SvrErr, C2SMethodPacketID._C2S_FusionGemstone))
			return;
		RemoveGems(s.account, new ulong[] { SrcGemOID });
		int i = GemAt(s.account, TargetGemOID);
		GemstoneInfo info = s.account.gemstones[i];
		info.m_Grade = grade;	// its points kept, as the client's User.GemstoneFusionRet keeps them
		s.account.gemstones[i] = info;
		s.account.gold -= gold;
		s.Send(S2CMethodPacketID._S2C_GemstoneFusionResult, TargetGemOID, SrcGemOID, grade, s.account.gold);
	}

	void C2S_EquipGemstone(Session s, ulong SummonsOID, byte SlotNo, ulong GemstoneOID)
	{
		if (Refused(s, Model(s.account).isEnableEquipGemstone(SummonsOID, SlotNo, GemstoneOID), ErrorCode.SvrErr, C2SMethodPacketID._C2S_EquipGemstone))
			return;
		EquipGem(s.account, SummonsOID, SlotNo, GemstoneOID);
		s.Send(S2CMethodPacketID._S2C_GemstoneEquip, SummonsOID, SlotNo, GemstoneOID);
	}

	static void EquipGem(Account a, ulong SummonsOID, byte SlotNo, ulong GemstoneOID)
	{
		GemstoneEquipInfo e = new GemstoneEquipInfo();
		e.m_SummonsOID = SummonsOID;
		e.m_SlotNo = SlotNo;
		e.m_GemstonOID = GemstoneOID;
		a.gemEquips.Add(e);
	}

	void C2S_UnEquipGemstone(Session s, ulong SummonsOID, byte SlotNo, ulong GemstoneOID)
	{
		int gold;
		if (Refused(s, Model(s.account).isEnableUnEquipGemstone(SummonsOID, SlotNo, GemstoneOID, out gold), ErrorCode.SvrErr, C2SMethodPacketID._C2S_UnEquipGemstone))
			return;
		s.account.gemEquips.RemoveAll(x => x.m_GemstonOID == GemstoneOID);
		s.account.gold -= gold;
		s.Send(S2CMethodPacketID._S2C_GemstoneUnEquip, GemstoneOID, s.account.gold);
	}

	void C2S_SwapGemstone(Session s, ulong EquipGemOID, ulong UnEquipGemOID, ulong SummonsOID, byte SlotNo)
	{
		if (Refused(s, Model(s.account).isEnableSwapGemstone(EquipGemOID, UnEquipGemOID, SummonsOID, SlotNo), ErrorCode.SvrErr, C2SMethodPacketID._C2S_SwapGemstone))
			return;
		s.account.gemEquips.RemoveAll(x => x.m_GemstonOID == UnEquipGemOID);
		EquipGem(s.account, SummonsOID, SlotNo, EquipGemOID);
		s.Send(S2CMethodPacketID._S2C_GemstoneSwap, EquipGemOID, UnEquipGemOID, SummonsOID, SlotNo);
	}

	void C2S_OpenGemstoneSlot(Session s, ulong SummonsOID, byte SlotNo)
	{
		int cash;
		if (Refused(s, Model(s.account).isEnableOpenGemstoneSlot(SummonsOID, SlotNo, out cash), ErrorCode.SvrErr, C2SMethodPacketID._C2S_OpenGemstoneSlot))
			return;
		int i = SummonAt(s.account, SummonsOID);
		SummonsInfo info = s.account.summons[i];
		info.m_GemSlot |= (byte)(1 << SlotNo);
		s.account.summons[i] = info;
		s.account.cash -= cash;
		s.Send(S2CMethodPacketID._S2C_OpenGemstoneSlot, SummonsOID, info.m_GemSlot, s.account.cash);
	}
}

// Stands in for the game's servers (not rebuilt): the summons' answers (deck, main summons, sale,
// growth) and the summon reviews. A request is checked with the game's own rules (ZenriMex.User,
// made from the account, reads the costs from the game's tables), then the account is changed and
// the result goes back as ArdorServer takes it; a refused one fails with S2C_ErrCode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ZenriMex;

public partial class GameServer
{
	// The account as the game's User sees it.
	User Model(Account a)
	{
		ReadTexts();
		User u = new User();
		u.SetUserInfo(a.ToUserInfo());
		u.AddCharacter(a.characters.ToArray());
		u.AddItem(a.items.ToArray());
		u.AddSummons(a.summons.ToArray());
		u.InitDeck(a.deck.ToArray());
		u.gemstoneInven.AddGemstones(a.gemstones.ToArray());
		u.InitGemstoneEquip(a.gemEquips.ToArray());
		return u;
	}

	bool m_TextsRead;

	// The game's tables read their names through LocalizeArdor, from the language files the client
	// keeps once downloaded: the server keeps the CDN's copies the same way, in a folder of its own.
	void ReadTexts()
	{
		if (m_TextsRead)
			return;
		m_TextsRead = true;
		string saved = Engine.PersistentDataPath;
		Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "GameServer-" + port);
		string dir = Path.Combine(Engine.PersistentDataPath, LocalizeArdor.m_eNowLanguage.ToString(), "xml");
		Directory.CreateDirectory(dir);
		foreach (string file in Directory.GetFiles(Path.Combine(m_Content, "CDN", "Language", "US"), "*.xml"))
		{
			File.Copy(file, Path.Combine(dir, Path.GetFileName(file)), true);
			IEnumerator load = LocalizeArdor.GetXmlDocWWW(LocalizeArdor.m_eNowLanguage, Path.GetFileNameWithoutExtension(file));
			while (load.MoveNext())
			{
			}
		}
		Engine.PersistentDataPath = saved;
	}

	static bool Refused(Session s, int result, ErrorCode code, C2SMethodPacketID id)
	{
		if (result == 0)
			return false;
		Log("{0} refused: {1}", id, result);
		s.Send(S2CMethodPacketID._S2C_ErrCode, (short)code, (ushort)id);
		return true;
	}

	static int SummonAt(Account a, ulong OID)
	{
		return a.summons.FindIndex(x => x.m_OID == OID);
	}

	// A summons used up or sold leaves its decks; its gems go back to the gem inventory.
	static void RemoveSummons(Account a, ulong[] OIDs)
	{
		foreach (ulong OID in OIDs)
		{
			a.summons.RemoveAll(x => x.m_OID == OID);
			a.deck.RemoveAll(d => d.m_SummonsOID == OID);
			a.gemEquips.RemoveAll(g => g.m_SummonsOID == OID);
			if (a.mainSummonsOID == OID)
				a.mainSummonsOID = 0;
		}
	}

	static void SendCoins(Session s)
	{
		s.Send(S2CMethodPacketID._S2C_UpdateCoins, s.account.gold, s.account.cash, s.account.fpoint);
	}

	// ---------------------------------------------------------------- deck and main summons
	void C2S_EquipSummons(Session s, ulong OID, ulong CharOID, byte SlotNo, eDeckType DeckType)
	{
		if (Refused(s, Model(s.account).IsEnableEquipSummons(OID, CharOID, SlotNo, DeckType), ErrorCode.EquipSummonFail, C2SMethodPacketID._C2S_EquipSummons))
			return;
		DeckInfo d = new DeckInfo();
		d.m_CharOID = CharOID;
		d.m_SummonsOID = OID;
		d.m_SlotNo = SlotNo;
		d.m_DeckType = (byte)DeckType;
		s.account.deck.Add(d);
		s.Send(S2CMethodPacketID._S2C_EquipSummons, OID, CharOID, SlotNo, DeckType);
	}

	static int DeckAt(Account a, ulong OID, ulong CharOID, byte SlotNo, eDeckType DeckType)
	{
		return a.deck.FindIndex(d => d.m_SummonsOID == OID && d.m_CharOID == CharOID && d.m_SlotNo == SlotNo && d.m_DeckType == (byte)DeckType);
	}

	void C2S_UnEquipSummons(Session s, ulong OID, ulong CharOID, byte SlotNo, eDeckType DeckType)
	{
		if (Refused(s, Model(s.account).IsUnEquipSummons(OID, CharOID, SlotNo, DeckType), ErrorCode.UnEquipSummonFail, C2SMethodPacketID._C2S_UnEquipSummons))
			return;
		s.account.deck.RemoveAt(DeckAt(s.account, OID, CharOID, SlotNo, DeckType));
		s.Send(S2CMethodPacketID._S2C_UnEquipSummons, OID, CharOID, SlotNo, DeckType);
	}

	void C2S_SwapSummons(Session s, ulong SrcOID, ulong DstOID, ulong CharOID, byte SlotNo, eDeckType DeckType)
	{
		if (Refused(s, Model(s.account).IsSwapSummons(SrcOID, DstOID, CharOID, SlotNo, DeckType), ErrorCode.SwapSummonFail, C2SMethodPacketID._C2S_SwapSummons))
			return;
		int i = DeckAt(s.account, DstOID, CharOID, SlotNo, DeckType);
		DeckInfo d = s.account.deck[i];
		d.m_SummonsOID = SrcOID;
		s.account.deck[i] = d;
		s.Send(S2CMethodPacketID._S2C_SwapSummons, SrcOID, DstOID, CharOID, SlotNo, DeckType);
	}

	void C2S_SetMainSummons(Session s, ulong summonsOID)
	{
		if (Refused(s, SummonAt(s.account, summonsOID) < 0 ? 1 : 0, ErrorCode.SvrErr, C2SMethodPacketID._C2S_SetMainSummons))
			return;
		s.account.mainSummonsOID = summonsOID;
		s.Send(S2CMethodPacketID._S2C_SetMainSummons, summonsOID);
	}

	// ---------------------------------------------------------------- sale
	void C2S_SellSummons(Session s, ulong OID)
	{
		int gold;
		if (Refused(s, Model(s.account).isEnableSummonSell(new ulong[] { OID }, out gold) ? 0 : 1, ErrorCode.SellSummonFail, C2SMethodPacketID._C2S_SellSummons))
			return;
		RemoveSummons(s.account, new ulong[] { OID });
		s.account.gold += gold;
		s.Send(S2CMethodPacketID._S2C_DelSummons, OID, gold);
	}

	void C2S_SellSummonAll(Session s, ulong[] SummonsOIDs)
	{
		int gold;
		if (Refused(s, Model(s.account).isEnableSummonSell(SummonsOIDs, out gold) ? 0 : 1, ErrorCode.SellSummonFail, C2SMethodPacketID._C2S_SellSummonAll))
			return;
		RemoveSummons(s.account, SummonsOIDs);
		s.account.gold += gold;
		NHAsyncServerCaller.Params_S2C_SellSummonAll p = new NHAsyncServerCaller.Params_S2C_SellSummonAll();
		p.SummonsOIDs = SummonsOIDs;
		p.UpdateGold = s.account.gold;
		s.Send(p);
	}

	// ---------------------------------------------------------------- growth
	// The materials' experience goes to the target, no further than the user's own.
	void C2S_LevelUp(Session s, ulong TargetSummonsOID, ulong[] SrcSummonsOIDs)
	{
		int exp;
		if (Refused(s, Model(s.account).IsEnableExpUpSummons(TargetSummonsOID, SrcSummonsOIDs, out exp), ErrorCode.SummonEnhanceFail, C2SMethodPacketID._C2S_LevelUp))
			return;
		RemoveSummons(s.account, SrcSummonsOIDs);
		int i = SummonAt(s.account, TargetSummonsOID);
		SummonsInfo info = s.account.summons[i];
		info.m_Exp = Math.Min(exp, s.account.exp);
		s.account.summons[i] = info;
		NHAsyncServerCaller.Params_S2C_LevelUp p = new NHAsyncServerCaller.Params_S2C_LevelUp();
		p.TargetSummonsOID = TargetSummonsOID;
		p.SrcSummonsOIDs = SrcSummonsOIDs;
		p.Exp = info.m_Exp;
		p.Intimacy = info.m_Intimacy;
		p.UpdateGold = s.account.gold;
		s.Send(p);
	}

	void C2S_ReinforceSummons(Session s, ulong TargetSummonsOID, ulong[] SrcSummonsOIDs, byte IsUsePotion, bool IsTutorial)
	{
		short point;
		int gold;
		if (Refused(s, Model(s.account).IsEnableReinforceSummons(TargetSummonsOID, SrcSummonsOIDs, out point, out gold, IsUsePotion != 0), ErrorCode.SummonReinforceFail, C2SMethodPacketID._C2S_ReinforceSummons))
			return;
		RemoveSummons(s.account, SrcSummonsOIDs);
		int i = SummonAt(s.account, TargetSummonsOID);
		SummonsInfo info = s.account.summons[i];
		info.m_Reinforce = point;
		s.account.summons[i] = info;
		s.account.gold -= gold;
		SendCoins(s);
		s.Send(S2CMethodPacketID._S2C_ReinforceSummons, TargetSummonsOID, SrcSummonsOIDs, point);
	}

	void C2S_MaxReinforceSummons(Session s, ulong TargetSummonsOID, ulong SrcSummonsOID)
	{
		byte max;
		int gold;
		if (Refused(s, Model(s.account).IsEnableMaxReinforceSummons(TargetSummonsOID, SrcSummonsOID, out max, out gold), ErrorCode.SummonMaxReinforceFail, C2SMethodPacketID._C2S_MaxReinforceSummons))
			return;
		RemoveSummons(s.account, new ulong[] { SrcSummonsOID });
		int i = SummonAt(s.account, TargetSummonsOID);
		SummonsInfo info = s.account.summons[i];
		info.m_MaxReinforce = max;
		s.account.summons[i] = info;
		s.account.gold -= gold;
		SendCoins(s);
		s.Send(S2CMethodPacketID._S2C_MaxReinforceSummons, TargetSummonsOID, SrcSummonsOID, max);
	}

	void C2S_SkillUp(Session s, ulong TargetSummonsOID, ulong[] SrcItemsOID, byte IsUsePotion, bool IsTutorial)
	{
		short point;
		int gold;
		if (Refused(s, Model(s.account).IsEnableSkillUp(TargetSummonsOID, SrcItemsOID, out point, out gold, IsUsePotion != 0), ErrorCode.SummonSkillupFail, C2SMethodPacketID._C2S_SkillUp))
			return;
		s.account.items.RemoveAll(x => Array.IndexOf(SrcItemsOID, x.m_OID) >= 0);
		RemoveSummons(s.account, SrcItemsOID);	// the summon window's materials are summons (User.IsEnableSkillUp takes either)
		int i = SummonAt(s.account, TargetSummonsOID);
		SummonsInfo info = s.account.summons[i];
		info.m_SkillUpPoint = point;
		s.account.summons[i] = info;
		s.account.gold -= gold;
		SendCoins(s);
		s.Send(S2CMethodPacketID._S2C_SkillUp, TargetSummonsOID, SrcItemsOID, point);
	}

	// Evolution: the two summons make the next kind of the target (the summons table's NextSummonsID).
	void C2S_FusionSummons(Session s, ulong TargetSummonsOID, ulong SrcSummonsOID)
	{
		int gold;
		if (Refused(s, Model(s.account).IsEnableFusionSummons(TargetSummonsOID, SrcSummonsOID, out gold), ErrorCode.SummonFusionFail, C2SMethodPacketID._C2S_FusionSummons))
			return;
		Fuse(s, TargetSummonsOID, SrcSummonsOID, TableSummons.Instance.Find(s.account.summons[SummonAt(s.account, TargetSummonsOID)].m_KindID).NextSummonsID, gold);
	}

	// Compose: the two summons make a summons of the next rank, drawn from the kinds of that rank.
	void C2S_RandomFusionSummons(Session s, ulong TargetSummonsOID, ulong SrcSummonsOID)
	{
		int gold;
		if (Refused(s, Model(s.account).IsEnableRandomFusionSummons(TargetSummonsOID, SrcSummonsOID, out gold), ErrorCode.SummonFusionFail, C2SMethodPacketID._C2S_RandomFusionSummons))
			return;
		int rank = TableSummons.Instance.Find(s.account.summons[SummonAt(s.account, TargetSummonsOID)].m_KindID).Rank + 1;
		List<int> kinds = new List<int>();
		foreach (DataSummons k in TableSummons.Instance.AllList)
			if (k.Rank == rank)
				kinds.Add(k.ID);
		if (Refused(s, kinds.Count == 0 ? 1 : 0, ErrorCode.SummonFusionFail, C2SMethodPacketID._C2S_RandomFusionSummons))
			return;
		Fuse(s, TargetSummonsOID, SrcSummonsOID, kinds[new System.Random().Next(kinds.Count)], gold);
	}

	void Fuse(Session s, ulong TargetSummonsOID, ulong SrcSummonsOID, int kind, int gold)
	{
		RemoveSummons(s.account, new ulong[] { TargetSummonsOID, SrcSummonsOID });
		SummonsInfo info = new SummonsInfo();
		info.m_OID = accounts.NewOID();
		info.m_KindID = kind;
		s.account.summons.Add(info);
		s.account.gold -= gold;
		SendCoins(s);
		s.Send(S2CMethodPacketID._S2C_FusionResult, info, TargetSummonsOID, SrcSummonsOID);
	}

	// ---------------------------------------------------------------- reviews
	// Every user's review of each kind, the newest first.
	readonly Dictionary<int, List<EvaluateInfo>> m_Reviews = new Dictionary<int, List<EvaluateInfo>>();

	List<EvaluateInfo> Reviews(int kindID)
	{
		List<EvaluateInfo> list;
		if (!m_Reviews.TryGetValue(kindID, out list))
			m_Reviews[kindID] = list = new List<EvaluateInfo>();
		return list;
	}

	void C2S_GetAverage(Session s, int KindID)
	{
		List<EvaluateInfo> list = Reviews(KindID);
		int sum = 0;
		foreach (EvaluateInfo e in list)
			sum += e.Score;
		// 6: no review yet (SummonsProto's Average before any).
		s.Send(S2CMethodPacketID._S2C_Evaluate, KindID, (byte)(list.Count == 0 ? 6 : sum / list.Count));
	}

	// A page of ten (pages from 1); the asking user's own review comes first.
	void C2S_GetEvaluate(Session s, int KindID, byte pageNo)
	{
		List<EvaluateInfo> list = new List<EvaluateInfo>(Reviews(KindID));
		int own = list.FindIndex(e => e.Name == s.account.name);
		if (own > 0)
		{
			EvaluateInfo mine = list[own];
			list.RemoveAt(own);
			list.Insert(0, mine);
		}
		int first = Math.Max(pageNo - 1, 0) * 10;
		EvaluateInfo[] page = list.GetRange(Math.Min(first, list.Count), Math.Max(Math.Min(10, list.Count - first), 0)).ToArray();
		s.Send(S2CMethodPacketID._S2C_EvaluateList, list.Count, pageNo, KindID, (byte)page.Length, page);
	}

	// One review a user for each kind: a new one takes the place of the old.
	void C2S_EvaluateSummons(Session s, int KindID, string Msg, byte Score)
	{
		if (Refused(s, Score < 1 || Score > 5 ? 1 : 0, ErrorCode.SvrErr_SummonRate, C2SMethodPacketID._C2S_EvaluateSummons))
			return;
		List<EvaluateInfo> list = Reviews(KindID);
		list.RemoveAll(e => e.Name == s.account.name);
		EvaluateInfo mine = new EvaluateInfo();
		mine.Name = s.account.name;
		mine.Score = Score;
		mine.Msg = Msg;
		list.Insert(0, mine);
		s.Send(S2CMethodPacketID._S2C_EvaluateResult, mine);
		C2S_GetEvaluate(s, KindID, 1);
	}

	void C2S_DeleteEvaluate(Session s, int kindID)
	{
		if (Refused(s, Reviews(kindID).RemoveAll(e => e.Name == s.account.name) == 0 ? 1 : 0, ErrorCode.SvrErr_DeleteSummonRate, C2SMethodPacketID._C2S_DeleteEvaluate))
			return;
		C2S_GetEvaluate(s, kindID, 1);
	}
}

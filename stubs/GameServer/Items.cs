// Stands in for the game's servers (not rebuilt): the character and item jobs' answers. Each request is
// checked against the account (the items it owns, what they are worn on) and the game's tables beside
// the server (Item.xml: grade, type, sell price; ItemReinforce: the steps of a grade and their cost;
// ItemReinforceRate: the chance by target and material grade, in 1/100 percent); a refused request is
// failed with S2C_ErrCode, as the client waits for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ZenriMex;

public partial class GameServer
{
	// The item types a character kind wears in each slot (eCharacterrEquipSlot order), by kind 1-3.
	static readonly eItemType[,] s_SlotTypes = {
		{ eItemType.Costume_Fighter, eItemType.Costume_Wizard, eItemType.Costume_Archer },
		{ eItemType.Sword, eItemType.Staff, eItemType.Bow },
		{ eItemType.Armor, eItemType.Robe, eItemType.LeatherArmor },
		{ eItemType.Shield, eItemType.MagicNote, eItemType.Quiver },
		{ eItemType.Ring, eItemType.Ring, eItemType.Ring },
		{ eItemType.Erring, eItemType.Erring, eItemType.Erring },
		{ eItemType.Necklace, eItemType.Necklace, eItemType.Necklace },
	};

	class ItemKind
	{
		public int id, grade, sellGold;
		public eItemType type;
	}
	Dictionary<int, ItemKind> m_ItemKinds;
	List<Dictionary<string, string>> m_ReinforceSteps, m_ReinforceRates;
	readonly Random m_Random = new Random();

	ItemKind Kind(int id)
	{
		if (m_ItemKinds == null)
		{
			m_ItemKinds = new Dictionary<int, ItemKind>();
			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(m_Content, "BundleResources/xml/Item.xml"));
			foreach (XmlNode n in doc.SelectNodes("root/ItemTBL"))
			{
				ItemKind k = new ItemKind();
				k.id = int.Parse(n["ID"].InnerText);
				k.grade = int.Parse(n["Grade"].InnerText);
				k.type = (eItemType)int.Parse(n["Type"].InnerText);
				k.sellGold = int.Parse(n["SellGold"].InnerText);
				m_ItemKinds[k.id] = k;
			}
		}
		ItemKind kind;
		return m_ItemKinds.TryGetValue(id, out kind) ? kind : null;
	}

	// A tab-separated GameData table: a header line of column names, then one row a line.
	List<Dictionary<string, string>> Table(string name)
	{
		string[] lines = File.ReadAllLines(Path.Combine(m_Content, "BundleResources/GameData", name));
		string[] head = lines[0].Split('\t');
		List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		for (int i = 1; i < lines.Length; i++)
		{
			if (lines[i].Trim().Length == 0)
				continue;
			string[] cells = lines[i].Split('\t');
			Dictionary<string, string> row = new Dictionary<string, string>();
			for (int c = 0; c < head.Length && c < cells.Length; c++)
				row[head[c].Trim()] = cells[c].Trim();
			rows.Add(row);
		}
		return rows;
	}

	// The reinforce step of a grade (ItemReinforce), or null.
	Dictionary<string, string> ReinforceStep(int grade, int step)
	{
		if (m_ReinforceSteps == null)
			m_ReinforceSteps = Table("Item/ItemReinforce.txt");
		return m_ReinforceSteps.Find(r => r["Grade"] == grade.ToString() && r["ReinforceGrade"] == step.ToString());
	}

	static int FindItem(Account a, ulong OID)
	{
		return a.items.FindIndex(i => i.m_OID == OID);
	}

	static bool IsWorn(Account a, ulong itemOID)
	{
		return a.itemEquips.Exists(e => e.m_ItemOID == itemOID);
	}

	static bool Refuse(Session s, ErrorCode code, C2SMethodPacketID request, string why)
	{
		Log("{0} refused: {1}", request.ToString().TrimStart('_'), why);
		s.Send(S2CMethodPacketID._S2C_ErrCode, (short)code, (ushort)request);
		return false;
	}

	void C2S_SelectCharacter(Session s, ulong OID)
	{
		Account a = s.account;
		if (!a.characters.Exists(c => c.m_OID == OID))
		{
			Refuse(s, ErrorCode.SelectCharacterFail, C2SMethodPacketID._C2S_SelectCharacter, "no such character");
			return;
		}
		a.mainCharOID = OID;
		s.Send(S2CMethodPacketID._S2C_SelectCharacter, OID);
		// The town's actor becomes the new main character: the old one goes, the new one comes where it stood.
		if (s.townActor != null)
		{
			s.Send(S2CMethodPacketID._S2C_DestroyANObject, s.townActor.AnObjectID);
			TownActor(s, s.townActor.Pos, false);	// the others' actors it has already
		}
	}

	// Whether the item fits the character's slot (its kind's type for that slot).
	bool Fits(Account a, ulong itemOID, ulong chaOID, byte slot)
	{
		int i = FindItem(a, itemOID), c = a.characters.FindIndex(x => x.m_OID == chaOID);
		ItemKind kind = i < 0 ? null : Kind(a.items[i].m_KindID);
		if (kind == null || c < 0 || slot >= (byte)eCharacterrEquipSlot.End)
			return false;
		int chaKind = a.characters[c].m_KindID;
		return chaKind >= 1 && chaKind <= 3 && s_SlotTypes[slot, chaKind - 1] == kind.type;
	}

	// Puts the item in the slot, taking off what was there.
	static void Wear(Account a, ulong itemOID, ulong chaOID, byte slot, eDeckType deck)
	{
		a.itemEquips.RemoveAll(e => e.m_ChaOID == chaOID && e.m_SlotNo == slot && e.m_DeckType == (byte)deck);
		ItemEquipInfo info = new ItemEquipInfo();
		info.m_ItemOID = itemOID;
		info.m_ChaOID = chaOID;
		info.m_SlotNo = slot;
		info.m_DeckType = (byte)deck;
		a.itemEquips.Add(info);
	}

	void C2S_ItemEquip(Session s, ulong ItemOID, ulong ChaOID, byte SlotNo, eDeckType DeckType)
	{
		Account a = s.account;
		if (!Fits(a, ItemOID, ChaOID, SlotNo) || a.itemEquips.Exists(e => e.m_ItemOID == ItemOID && e.m_DeckType == (byte)DeckType))
		{
			Refuse(s, ErrorCode.ItemEquipFail, C2SMethodPacketID._C2S_ItemEquip, "the item does not fit or is worn");
			return;
		}
		Wear(a, ItemOID, ChaOID, SlotNo, DeckType);
		s.Send(S2CMethodPacketID._S2C_ItemEquip, ItemOID, ChaOID, SlotNo, DeckType);
	}

	void C2S_ItemUnEquip(Session s, ulong ItemOID, ulong ChaOID, byte SlotNo, eDeckType deckType)
	{
		Account a = s.account;
		if (a.itemEquips.RemoveAll(e => e.m_ItemOID == ItemOID && e.m_ChaOID == ChaOID && e.m_SlotNo == SlotNo && e.m_DeckType == (byte)deckType) == 0)
		{
			Refuse(s, ErrorCode.UnEquipItemFail, C2SMethodPacketID._C2S_ItemUnEquip, "the item is not in that slot");
			return;
		}
		s.Send(S2CMethodPacketID._S2C_ItemUnEquip, ItemOID, ChaOID, SlotNo, deckType);
	}

	// Each empty slot of the character kind (every character for kind 0) gets the first item that
	// fits and is not worn in that deck; the answer is the whole equipment.
	void C2S_AutoEquip(Session s, byte KindID, byte DeckType)
	{
		Account a = s.account;
		int worn = 0;
		foreach (CharacterInfo c in a.characters)
		{
			if (KindID != 0 && c.m_KindID != KindID)
				continue;
			for (byte slot = 0; slot < (byte)eCharacterrEquipSlot.End; slot++)
			{
				if (a.itemEquips.Exists(e => e.m_ChaOID == c.m_OID && e.m_SlotNo == slot && e.m_DeckType == DeckType))
					continue;
				ItemInfo item = a.items.Find(i => Fits(a, i.m_OID, c.m_OID, slot) && !a.itemEquips.Exists(e => e.m_ItemOID == i.m_OID && e.m_DeckType == DeckType));
				if (item.m_OID == 0)
					continue;
				Wear(a, item.m_OID, c.m_OID, slot, (eDeckType)DeckType);
				worn++;
			}
		}
		if (worn == 0)
		{
			Refuse(s, ErrorCode.ItemEquipFail, C2SMethodPacketID._C2S_AutoEquip, "nothing to wear");
			return;
		}
		s.Send(new NHAsyncServerCaller.Params_S2C_AutoEquip { EquipInfos = a.itemEquips.ToArray() });
	}

	// Takes the item off the account (and off whoever wears it); gives its sell price (Item.xml).
	int Take(Account a, ulong OID)
	{
		int i = FindItem(a, OID);
		ItemKind kind = Kind(a.items[i].m_KindID);
		a.items.RemoveAt(i);
		a.itemEquips.RemoveAll(e => e.m_ItemOID == OID);
		return kind != null ? kind.sellGold : 0;
	}

	void C2S_SellItem(Session s, ulong ItemOID)
	{
		Account a = s.account;
		if (FindItem(a, ItemOID) < 0)
		{
			Refuse(s, ErrorCode.ItemSellFail, C2SMethodPacketID._C2S_SellItem, "no such item");
			return;
		}
		a.gold += Take(a, ItemOID);
		s.Send(S2CMethodPacketID._S2C_SellItem, ItemOID, a.gold);
	}

	void C2S_SellItemAll(Session s, ulong[] ItemOIDs)
	{
		Account a = s.account;
		if (ItemOIDs.Length == 0 || Array.Exists(ItemOIDs, oid => FindItem(a, oid) < 0 || IsWorn(a, oid)))
		{
			Refuse(s, ErrorCode.ItemSellFail, C2SMethodPacketID._C2S_SellItemAll, "an item is missing or worn");
			return;
		}
		foreach (ulong oid in ItemOIDs)
			a.gold += Take(a, oid);
		s.Send(new NHAsyncServerCaller.Params_S2C_SellItemAll { ItemOIDs = ItemOIDs, UpdateGold = a.gold });
	}

	// The target goes one step up with the table's chance for the two grades; the material and the
	// step's cost are spent either way.
	void C2S_ReinforceItem(Session s, ulong TargetItemOID, ulong SrcItemOID, byte IsUsePotion)
	{
		Account a = s.account;
		int t = FindItem(a, TargetItemOID), m = FindItem(a, SrcItemOID);
		ItemKind target = t < 0 ? null : Kind(a.items[t].m_KindID), src = m < 0 ? null : Kind(a.items[m].m_KindID);
		Dictionary<string, string> step = target == null ? null : ReinforceStep(target.grade, a.items[t].m_Reinforce + 1);
		string why = target == null || src == null || t == m ? "no such target or material"
			: IsWorn(a, SrcItemOID) ? "the material is worn"
			: src.grade < target.grade ? "the material's grade is lower"
			: step == null ? "no further step"
			: a.gold < int.Parse(step["CostGold"]) ? "not enough gold" : null;
		if (why != null)
		{
			Refuse(s, ErrorCode.SvrErr, C2SMethodPacketID._C2S_ReinforceItem, why);
			return;
		}
		if (m_ReinforceRates == null)
			m_ReinforceRates = Table("Item/ItemReinforceRate.txt");
		Dictionary<string, string> rates = target.grade <= m_ReinforceRates.Count ? m_ReinforceRates[target.grade - 1] : null;
		string rate;
		bool success = rates != null && rates.TryGetValue("Grade" + src.grade + "_Rate", out rate)
			&& m_Random.Next(10000) < int.Parse(rate);

		a.gold -= int.Parse(step["CostGold"]);
		ItemInfo info = a.items[t];
		if (success)
			info.m_Reinforce++;
		a.items[t] = info;
		Take(a, SrcItemOID);
		Log("{0} reinforces item {1} to +{2}: {3}", a.name, TargetItemOID, info.m_Reinforce, success ? "success" : "failure");
		s.Send(new NHAsyncServerCaller.Params_S2C_ReinforceItem { TargetItemOID = TargetItemOID, SrcItemOID = SrcItemOID, IsSuccess = (byte)(success ? 1 : 0), Info = info, UpdateGold = a.gold });
	}

	// A fully reinforced item and a material make a new item of the next grade and the same type
	// (the first such row of Item.xml); no price table is read for it.
	void C2S_FusionItem(Session s, ulong TargetItemOID, ulong SrcItemOID)
	{
		Account a = s.account;
		int t = FindItem(a, TargetItemOID), m = FindItem(a, SrcItemOID);
		ItemKind target = t < 0 ? null : Kind(a.items[t].m_KindID);
		ItemKind next = null;
		if (target != null)
			foreach (ItemKind k in m_ItemKinds.Values)
				if (next == null && k.type == target.type && k.grade == target.grade + 1)
					next = k;
		string why = target == null || m < 0 || t == m ? "no such target or material"
			: IsWorn(a, SrcItemOID) ? "the material is worn"
			: ReinforceStep(target.grade, a.items[t].m_Reinforce + 1) != null ? "the target is not fully reinforced"
			: next == null ? "no item of the next grade" : null;
		if (why != null)
		{
			Refuse(s, ErrorCode.SvrErr, C2SMethodPacketID._C2S_FusionItem, why);
			return;
		}
		ItemInfo info = new ItemInfo();
		info.m_OID = accounts.NewOID();
		info.m_KindID = next.id;
		Take(a, TargetItemOID);
		Take(a, SrcItemOID);
		a.items.Add(info);
		Log("{0} evolves item {1} into {2} (kind {3})", a.name, TargetItemOID, info.m_OID, info.m_KindID);
		s.Send(new NHAsyncServerCaller.Params_S2C_FusionItem { TargetItemOID = TargetItemOID, SrcItemOID = SrcItemOID, Info = info, UpdateGold = a.gold });
	}
}

// Stands in for the game's servers (not rebuilt): the store's answers. The goods, prices and draw lists
// are the game's own GameData tables (INAPTable, GachaDisplaySummon, Event_LStore, Event_Package and
// Event_PackageList, GMS_RWD), read here from the content folder; the tables hold no item-draw list, so an
// item draw is of the item rows (Item.xml). A purchase spends the price its row
// gives from the balance its row names, or is refused as the server refuses (S2C_ErrCode) when that
// balance is short; the account's balance and goods follow, and the client is told each change.
// An in-app purchase is never credited: there is no billing service here to verify a receipt with.
using System;
using System.Collections.Generic;
using System.IO;
using ZenriMex;

public partial class GameServer
{
	static readonly Random s_Random = new Random();

	readonly Dictionary<string, object> m_Rows = new Dictionary<string, object>();

	// The rows of a GameData table, read once from its file (the client reads the same file from its bundle).
	List<D> Rows<D>(string file) where D : class, new()
	{
		object rows;
		if (!m_Rows.TryGetValue(file, out rows))
		{
			List<D> list = new List<D>();
			using (StreamReader reader = new StreamReader(Path.Combine(m_Content, "BundleResources/GameData", file)))
			{
				NHCSVParser parser = new NHCSVParser(reader);
				parser.ReadHeader(0);
				while (parser.ReadLine())
				{
					int column = 0;
					list.Add(NHGameDataImporter.ParseClass<D>(parser, ref column));
				}
			}
			m_Rows[file] = rows = list;
		}
		return (List<D>)rows;
	}

	// The game's table class over those rows.
	T GameTable<T, D>(string file) where T : TableData<T, D>, new() where D : class, new()
	{
		if (!TableData<T, D>.isInitialized)
			TableData<T, D>.Create(Rows<D>(file).ToArray());
		return TableData<T, D>.Instance;
	}

	DataINAPTable InApp(eCDGroup group)
	{
		DataINAPTable[] rows = GameTable<TableINAPTable, DataINAPTable>("INAPTable.txt").GetInAppGroup(group);
		return rows.Length > 0 ? rows[0] : null;
	}

	static void Refuse(Session s, C2SMethodPacketID request, ErrorCode error)
	{
		Log("{0} refused: {1}", request, error);
		s.Send(S2CMethodPacketID._S2C_ErrCode, (short)error, (ushort)request);
	}

	// The row's price from the balance it names; false if the row is missing or the balance short.
	// times: an inventory's next expansion costs the row's price that many times (GetInvenBuyCount, as NHGUIItem_InvenPlus shows it).
	static bool Pay(Account a, DataINAPTable row, int times = 1)
	{
		if (row == null)
			return false;
		switch (row.CD_TYPE)
		{
			case DataINAPTable.eCDType.Cash:
				if (a.cash < row.CD_Pay * times) return false;
				a.cash -= row.CD_Pay * times;
				return true;
			case DataINAPTable.eCDType.Gold:
				if (a.gold < row.CD_Pay) return false;
				a.gold -= row.CD_Pay;
				return true;
			case DataINAPTable.eCDType.FPoint:
				if (a.fpoint < row.CD_Pay) return false;
				a.fpoint -= row.CD_Pay;
				return true;
		}
		return false;
	}

	// ---------------------------------------------------------------- summon gacha
	// count summons drawn from the display list of the draw's kind (crown or friend), paid by the group's row.
	SummonsInfo[] Draw(Session s, C2SMethodPacketID request, eCDGroup group, eGachaDisplaySummonType list, int count)
	{
		Account a = s.account;
		if (a.summons.Count + count > a.summonsInvenCount)
		{
			Refuse(s, request, ErrorCode.NotEnoughSummonInven);
			return null;
		}
		DataGachaDisplaySummon display = GameTable<TableGachaDisplaySummon, DataGachaDisplaySummon>("GachaDisplaySummon.txt").Find(list);
		List<int> kinds = display == null ? new List<int>() : new List<int>(Array.FindAll(display.SummonID, k => k != 0));
		if (kinds.Count == 0 || !Pay(a, InApp(group)))
		{
			Refuse(s, request, ErrorCode.SummonGachaFail);
			return null;
		}
		SendCoins(s);
		SummonsInfo[] drawn = new SummonsInfo[count];
		for (int i = 0; i < count; i++)
		{
			drawn[i].m_OID = accounts.NewOID();
			drawn[i].m_KindID = kinds[s_Random.Next(kinds.Count)];
			a.summons.Add(drawn[i]);
		}
		Log("{0} draws {1} with {2}", a.name, string.Join(",", Array.ConvertAll(drawn, d => d.m_KindID)), group);
		return drawn;
	}

	void C2S_GachaSummons(Session s, GachaType type, bool IsTutorial)
	{
		eCDGroup group = type == GachaType.FriendPoint ? eCDGroup.GachaSummonFPoint : type == GachaType.ConDisCash ? eCDGroup.GachaSummonConDis : eCDGroup.GachaSummon;
		SummonsInfo[] drawn = Draw(s, C2SMethodPacketID._C2S_GachaSummons, group,
			type == GachaType.FriendPoint ? eGachaDisplaySummonType.Friend : eGachaDisplaySummonType.Crown, 1);
		if (drawn != null)
			s.Send(S2CMethodPacketID._S2C_GachaResult, drawn[0], s.account.summonMileage);
	}

	// The draw's INAPTable row by its code: a crown ten (Gacha10Summon, Gacha10SummonCon) or the friend-point ten.
	void C2S_GachaTenSummons(Session s, byte CDCode)
	{
		DataINAPTable row = GameTable<TableINAPTable, DataINAPTable>("INAPTable.txt").GetInfo(CDCode);
		eCDGroup group = row != null && (row.CD_GROUP == eCDGroup.Gacha10Summon || row.CD_GROUP == eCDGroup.Gacha10SummonCon
			|| row.CD_GROUP == eCDGroup.Gacha10SummonsFpoint) ? row.CD_GROUP : eCDGroup.None;
		// Ten and one more: the client keeps 11 free places for it and reveals 11 (InGacha10Effect).
		SummonsInfo[] drawn = Draw(s, C2SMethodPacketID._C2S_GachaTenSummons, group,
			group == eCDGroup.Gacha10SummonsFpoint ? eGachaDisplaySummonType.Friend : eGachaDisplaySummonType.Crown, 11);
		if (drawn != null)
			s.Send(S2CMethodPacketID._S2C_GachaTenResult, drawn);
	}

	// ---------------------------------------------------------------- item gacha
	// count items drawn from the item rows of the game data (Item.xml: the tables hold no item-draw list), paid by
	// the group's row; refused without room for them all.
	ItemInfo[] DrawItems(Session s, C2SMethodPacketID request, eCDGroup group, int count)
	{
		Account a = s.account;
		Kind(0);	// the item rows, read once
		List<int> kinds = new List<int>(m_ItemKinds.Keys);
		if (a.items.Count + count > a.invenCount || kinds.Count == 0 || !Pay(a, InApp(group)))
		{
			Refuse(s, request, ErrorCode.ItemGachaFail);
			return null;
		}
		SendCoins(s);
		ItemInfo[] drawn = new ItemInfo[count];
		for (int i = 0; i < count; i++)
		{
			drawn[i].m_OID = accounts.NewOID();
			drawn[i].m_KindID = kinds[s_Random.Next(kinds.Count)];
			a.items.Add(drawn[i]);
		}
		Log("{0} draws items {1} with {2}", a.name, string.Join(",", Array.ConvertAll(drawn, d => d.m_KindID)), group);
		return drawn;
	}

	void C2S_ItemGacha(Session s, GachaType type)
	{
		eCDGroup group = type == GachaType.FriendPoint ? eCDGroup.GachaItemFPoint : type == GachaType.ConDisCash ? eCDGroup.GachaItemConDis : eCDGroup.GachaItem;
		ItemInfo[] drawn = DrawItems(s, C2SMethodPacketID._C2S_ItemGacha, group, 1);
		if (drawn != null)
			s.Send(S2CMethodPacketID._S2C_ItemGachaResult, drawn[0]);
	}

	// The draw's INAPTable row by its code: a crown ten (Gacha10Item, Gacha10ItemCon) or the friend-point ten.
	void C2S_ItemTenGacha(Session s, byte CDCode)
	{
		DataINAPTable row = GameTable<TableINAPTable, DataINAPTable>("INAPTable.txt").GetInfo(CDCode);
		eCDGroup group = row != null && (row.CD_GROUP == eCDGroup.Gacha10Item || row.CD_GROUP == eCDGroup.Gacha10ItemCon
			|| row.CD_GROUP == eCDGroup.Gacha10ItemFPoint) ? row.CD_GROUP : eCDGroup.None;
		// Ten and one more, as for the summons: the client keeps 11 free places for it and reveals 11.
		ItemInfo[] drawn = DrawItems(s, C2SMethodPacketID._C2S_ItemTenGacha, group, 11);
		if (drawn != null)
			s.Send(S2CMethodPacketID._S2C_GachaItemTenResult, drawn);
	}

	// ---------------------------------------------------------------- stack items, tokens, gold, inventory slots
	void C2S_BuyStackItem(Session s, byte CDCode)
	{
		Account a = s.account;
		DataINAPTable row = GameTable<TableINAPTable, DataINAPTable>("INAPTable.txt").GetInfo(CDCode);
		User u = Model(a);
		int times = row == null ? 1 : row.CD_GROUP == eCDGroup.BuySummonInven ? u.SummonInven.GetInvenBuyCount(u.clearedAct.ClearActNo)
			: row.CD_GROUP == eCDGroup.BuyItemInven ? u.ItemInven.GetInvenBuyCount(u.clearedAct.ClearActNo) : 1;
		if (!Pay(a, row, times))
		{
			Refuse(s, C2SMethodPacketID._C2S_BuyStackItem, ErrorCode.PurchaseFail);
			return;
		}
		int count = 0;
		switch (row.CD_GROUP)
		{
			case eCDGroup.Mana:
			case eCDGroup.Ticket:
				if (row.CD_GROUP == eCDGroup.Mana)
					count = a.mana += (short)row.CD_VL;
				else
					count = a.ticket += (short)row.CD_VL;
				s.Send(S2CMethodPacketID._S2C_UpdateMana, a.mana, a.ticket, RegenRemain(a, DateTime.Now));
				break;
			case eCDGroup.ResScroll:
			case eCDGroup.PartyResSCroll:
			case eCDGroup.Potion:
				eStackItemType type = row.CD_GROUP == eCDGroup.Potion ? eStackItemType.Potion : row.CD_GROUP == eCDGroup.ResScroll ? eStackItemType.ResScroll : eStackItemType.PartyResScroll;
				count = AddStack(s, type, row.CD_VL);
				break;
			case eCDGroup.Crown2Gold:
				count = a.gold += row.CD_VL;
				break;
			case eCDGroup.BuySummonInven:
				count = a.summonsInvenCount += (short)row.CD_VL;
				s.Send(S2CMethodPacketID._S2C_UpdateSummonsInven, a.summonsInvenCount);
				break;
			case eCDGroup.BuyItemInven:
				count = a.invenCount += (short)row.CD_VL;
				s.Send(S2CMethodPacketID._S2C_SetInvenCount, a.invenCount);
				break;
		}
		Log("{0} buys {1} ({2}): {3} now", a.name, row.ITEM_NAME, row.CD_GROUP, count);
		s.Send(S2CMethodPacketID._S2C_BuyStackItem, row.CD_GROUP, count, a.gold, a.cash);
	}

	// The account's stack of that type grown by n (shrunk for n < 0); the client is told the new count.
	int AddStack(Session s, eStackItemType type, int n)
	{
		List<StackInfo> stacks = s.account.stacks;
		int i = stacks.FindIndex(x => x.ID == type);
		StackInfo info = i < 0 ? new StackInfo { ID = type } : stacks[i];
		info.Count += (short)n;
		if (i < 0)
			stacks.Add(info);
		else
			stacks[i] = info;
		s.Send(S2CMethodPacketID._S2C_UseStackItem, type, info.Count);
		return info.Count;
	}

	void C2S_UseStackItem(Session s, eStackItemType itemtype)
	{
		StackInfo held = s.account.stacks.Find(x => x.ID == itemtype);
		if (held.Count <= 0)
			Refuse(s, C2SMethodPacketID._C2S_UseStackItem, ErrorCode.Unavailable);
		else
			AddStack(s, itemtype, -1);
	}

	// ---------------------------------------------------------------- black market (Event_LStore)
	static bool IsOpen(string begin, string end)
	{
		DateTime from, to;
		return DateTime.TryParse(begin, out from) && DateTime.TryParse(end, out to) && from <= DateTime.Now && DateTime.Now < to;
	}

	static int[] Ids(string list, int size)
	{
		int[] ids = new int[size];
		string[] parts = (list ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < parts.Length && i < size; i++)
			ids[i] = int.Parse(parts[i].Trim());
		return ids;
	}

	// What the account may still buy of a good (keyed by its table and number).
	int Remaining(Account a, string key, int limit)
	{
		int bought;
		a.bought.TryGetValue(key, out bought);
		return Math.Max(0, limit - bought);
	}

	List<DataEvent_LStore> OpenGoods()
	{
		return Rows<DataEvent_LStore>("Event_LStore.txt").FindAll(row => IsOpen(row.LStore_Start_Time, row.LStore_End_Time));
	}

	// 블랙 마켓이 열렸으면 그 끝 (먼저 닫는 상품의 끝): 로그인 때, 상품의 답과 함께. 그 표가 없는 내용 폴더에는 블랙 마켓이 없다.
	void SendLShopOpen(Session s)
	{
		if (!File.Exists(Path.Combine(m_Content, "BundleResources/GameData/Event_LStore.txt")))
			return;
		DateTime end = DateTime.MaxValue;
		foreach (DataEvent_LStore row in OpenGoods())
			if (DateTime.Parse(row.LStore_End_Time) < end)
				end = DateTime.Parse(row.LStore_End_Time);
		if (end != DateTime.MaxValue)
			s.Send(S2CMethodPacketID._S2C_LShopOpen, end.Ticks);
	}

	void C2S_LShopGoods(Session s)
	{
		List<DataEvent_LStore> open = OpenGoods();
		if (open.Count == 0)
		{
			Refuse(s, C2SMethodPacketID._C2S_LShopGoods, ErrorCode.ShopisClosed);
			return;
		}
		LimitedShopGood[] goods = new LimitedShopGood[open.Count];
		for (int i = 0; i < open.Count; i++)
		{
			DataEvent_LStore row = open[i];
			goods[i].StoreID = row.LStore_No;
			goods[i].GoodProtoID = Ids(row.Sell_Item_ID, CSDefine.MAX_LSHOP_BASIC_CNT);
			goods[i].BonusProtoID = Ids(row.D60_Item_ID + "," + row.D30_Item_ID + "," + row.D10_Item_ID, CSDefine.MAX_LSHOP_BONUS_CNT);
			goods[i].IconNo = row.D_Item_Icon;
			goods[i].Price = row.D_Cost;
			goods[i].Name = row.LStor_Name;
			goods[i].SellLimit = (byte)row.LStor_Sell_Limit;
			goods[i].BuyCount = (byte)Remaining(s.account, "LStore" + row.LStore_No, row.LStor_Sell_Limit);
		}
		SendLShopOpen(s);
		s.Send(S2CMethodPacketID._S2C_LShopGoods, goods, (byte)goods.Length);
	}

	// A good of the black market for gems: its items, and one of its lucky items (by 60/30/10 chances).
	void C2S_LShopBuy(Session s, int StoreID)
	{
		Account a = s.account;
		DataEvent_LStore row = OpenGoods().Find(x => x.LStore_No == StoreID);
		string key = "LStore" + StoreID;
		if (row == null)
		{
			Refuse(s, C2SMethodPacketID._C2S_LShopBuy, ErrorCode.ShopisClosed);
			return;
		}
		if (Remaining(a, key, row.LStor_Sell_Limit) == 0 || a.cash < row.D_Cost)
		{
			Refuse(s, C2SMethodPacketID._C2S_LShopBuy, ErrorCode.PurchaseFail);
			return;
		}
		a.cash -= row.D_Cost;
		int bought;
		a.bought.TryGetValue(key, out bought);
		a.bought[key] = bought + 1;
		SendCoins(s);
		foreach (int id in Ids(row.Sell_Item_ID, CSDefine.MAX_LSHOP_BASIC_CNT))
			Reward(s, id, 1);
		int roll = s_Random.Next(100);
		int lucky = Ids(roll < 60 ? row.D60_Item_ID : roll < 90 ? row.D30_Item_ID : row.D10_Item_ID, 1)[0];
		Reward(s, lucky, Math.Max(1, row.D_Item_Count));
		Log("{0} buys black market good {1} for {2} crowns (lucky {3})", a.name, StoreID, row.D_Cost, lucky);
		s.Send(S2CMethodPacketID._S2C_LShopBuyResult, StoreID, (byte)Remaining(a, key, row.LStor_Sell_Limit), lucky);
	}

	// A reward of the GMS_RWD table (times n) to the account, the client told of it.
	void Reward(Session s, int gmsID, int n)
	{
		DataGMS_RWD rwd = GameTable<TableGMS_RWD, DataGMS_RWD>("GMS_RWD.txt").Find(gmsID);
		if (rwd == null)
			return;
		Account a = s.account;
		int amount = rwd.GMS_VL * n;
		switch (rwd.GMS_RWD_Type)
		{
			case eRewardType.Gold: a.gold += amount; SendCoins(s); break;
			case eRewardType.Cash: a.cash += amount; SendCoins(s); break;
			case eRewardType.StackItem: AddStack(s, (eStackItemType)rwd.GMS_ID_VL, amount); break;
			case eRewardType.Summons:
				for (int i = 0; i < amount; i++)
				{
					SummonsInfo info = new SummonsInfo { m_OID = accounts.NewOID(), m_KindID = rwd.GMS_ID_VL };
					a.summons.Add(info);
					s.Send(S2CMethodPacketID._S2C_AddSummmons, info);
				}
				break;
		}
	}

	// ---------------------------------------------------------------- packages (Event_Package): bought in-app only
	void C2S_PShopGoods(Session s)
	{
		List<PackageShopGood> goods = new List<PackageShopGood>();
		TableEvent_PackageList lists = GameTable<TableEvent_PackageList, DataEvent_PackageList>("Event_PackageList.txt");
		foreach (DataEvent_Package row in Rows<DataEvent_Package>("Event_Package.txt"))
		{
			if (!IsOpen(row.Pack_Start_Time, row.Pack_End_Time))
				continue;
			PackageShopGood good = new PackageShopGood();
			good.PackNo = row.Pack_No;
			good.PID = row.Pack_PID;
			good.PackType = (byte)row.Pack_Type;
			good.Pack_NM = row.Pack_NM;
			good.GoodProtoID = new int[CSDefine.MAX_PACKAGESHOP_GOODS_CNT];
			DataEvent_PackageList[] items = lists.FindByListID(row.ListID);
			for (int i = 0; i < items.Length && i < CSDefine.MAX_PACKAGESHOP_GOODS_CNT; i++)
				good.GoodProtoID[i] = items[i].GMSRewardID;
			good.SellLimit = (short)row.Pack_Sell_Limit;
			good.BuyCount = (byte)Remaining(s.account, "Pack" + row.Pack_No, row.Pack_Sell_Limit);
			good.BeginDateTick = DateTime.Parse(row.Pack_Start_Time).Ticks;
			good.EndDateTick = DateTime.Parse(row.Pack_End_Time).Ticks;
			goods.Add(good);
		}
		s.Send(S2CMethodPacketID._S2C_PShopGoods, (byte)goods.Count, goods.ToArray());
	}

	// ---------------------------------------------------------------- in-app purchase
	// A paid purchase's receipt and signature come one after the other; with no billing service here
	// to verify them with, the purchase is refused as unverified and nothing is credited.
	void C2S_IABVerifyReq1(Session s, string receipt)
	{
		Log("{0} sends a receipt to verify", s.account.name);
	}

	void C2S_IABVerifyReq2(Session s, string signature)
	{
		Refuse(s, C2SMethodPacketID._C2S_IABVerifyReq2, ErrorCode.InApp_VerificationErr);
	}
}

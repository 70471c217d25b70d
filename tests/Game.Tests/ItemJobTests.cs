using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The item jobs as the program joins them: the server's replies (item list, equip, sell,
	/// reinforce, evolve, auto-equip, gems) go through ArdorServer's handlers into MyUser, and the
	/// windows' checks (User.IsEnableItemEquip, IsReinforceItem, IsFusionItem, isEnableAutoEquip,
	/// ToCharacterStatInfo, the gem checks, NHInvenSort) read the result. Item kinds are rows of the
	/// tests' own in the Item.xml cache (ProtoData.ItemProto); the reinforce steps and rates are the
	/// rows ModelTests and UserModelTests make (grade 3 five steps, grade 4 two, ATK 100 + 10 percent
	/// a step). The XML tables (gem points, buffs, sets, level passives) are filled in their caches
	/// for the test (in place of rows loaded before) and emptied after it: their loaders read TextAsset.ToString(), which the engine
	/// stand-in does not give as the text.
	/// </summary>
	[Collection("Engine")]
	public class ItemJobTests : IDisposable
	{
		const ulong CHA = 7;					// the fighter
		const int SWORD3 = 990301;				// grade 3 sword, ATK 100
		const int SWORD4 = 990302;				// grade 4 sword, ATK 100
		const int ARMOR3 = 990303;				// grade 3 armor
		const int STAFF3 = 990304;				// grade 3 staff (wizards only)
		const int COSTUME = 990305, SHIELD = 990306, RING = 990307, ERRING = 990308, NECKLACE = 990309;
		const int SET = 99031;					// a set of two: the sword and armor below
		const int SET_SWORD = 990310, SET_ARMOR = 990311;
		const int SET_BUFF = 990312;			// the set's two-piece effect: ATK + 50

		// Needed gem points per grade: 300 a grade (three steps of 100 each).
		const short POINT_PER_GRADE = 300;

		static ItemJobTests()
		{
			AddItemKind(SWORD3, 3, eItemType.Sword);
			AddItemKind(SWORD4, 4, eItemType.Sword);
			AddItemKind(ARMOR3, 3, eItemType.Armor);
			AddItemKind(STAFF3, 3, eItemType.Staff);
			AddItemKind(COSTUME, 3, eItemType.Costume_Fighter);
			AddItemKind(SHIELD, 3, eItemType.Shield);
			AddItemKind(RING, 3, eItemType.Ring);
			AddItemKind(ERRING, 3, eItemType.Erring);
			AddItemKind(NECKLACE, 3, eItemType.Necklace);
			AddItemKind(SET_SWORD, 3, eItemType.Sword, SET);
			AddItemKind(SET_ARMOR, 3, eItemType.Armor, SET);

			DataItemReinforce[] steps = new DataItemReinforce[7];
			for (int i = 0; i < steps.Length; i++)
			{
				steps[i] = new DataItemReinforce();
				Set(steps[i], "Grade", i < 5 ? 3 : 4);
				Set(steps[i], "ReinforceGrade", i < 5 ? i + 1 : i - 4);
				Set(steps[i], "StatMulti_ATK", 100 + 10 * (i < 5 ? i + 1 : i - 4));
			}
			TableItemReinforce.Create(steps);

			// The success rates UserModelTests makes: a grade 3 target, 20 percent a material grade.
			DataItemReinforceRate[] rates = new DataItemReinforceRate[4];
			for (int g = 0; g < rates.Length; g++)
			{
				DataItemReinforceRate_Grade[] row = new DataItemReinforceRate_Grade[7];
				for (int m = 0; m < row.Length; m++)
				{
					row[m] = new DataItemReinforceRate_Grade();
					Set(row[m], "Rate", (g + 1) == 3 ? (m + 1) * 20 - 20 : 0);
				}
				rates[g] = new DataItemReinforceRate();
				Set(rates[g], "Grade", row);
			}
			TableItemReinforceRate.Create(rates);
		}

		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field).SetValue(target, value);
		}

		static void AddItemKind(int kind, byte grade, eItemType type, int set = 0)
		{
			Type proto = typeof(Item).Assembly.GetType("ProtoData.ItemProto");
			IDictionary text = (IDictionary)proto.GetField("m_TextInfoMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			IDictionary info = (IDictionary)proto.GetField("m_InfoMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			lock (info)
			{
				if (!text.Contains(kind))
					text.Add(kind, new ProtoData.ItemTextInfo { m_ID = kind });
				if (!info.Contains(kind))
					info.Add(kind, new ProtoData.ItemProtoInfo { m_ID = kind, m_Grade = grade, m_Type = (byte)type, m_Option1 = (int)eItemOption.ATK, m_OptionVl1 = 100, m_SellGold = 100 * grade, m_SetItemID = set });
			}
		}

		readonly ArdorServer m_Server;
		readonly List<IDictionary> m_Filled = new List<IDictionary>();

		// The user as SetUserInfo leaves it (1000 gold, empty inventories; SetUserInfo itself needs
		// the level table), then the fighter CHA from the character list reply.
		public ItemJobTests()
		{
			Engine.Reset();
			User user = new User();
			typeof(User).GetField("m_Inventory", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(user, new Inventory(50));
			typeof(User).GetField("m_GemstoneInven", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(user, new GemstoneInven(50));
			// An empty summons inventory (its constructor sizes the summons book from the summons table).
			object summons = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(SummonsInven));
			typeof(SummonsInven).GetField("m_SummonsMap", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(summons, new Dictionary<ulong, Summons>());
			typeof(User).GetField("m_SummonInven", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(user, summons);
			user.Gold = 1000;
			ArdorServer.MyUser = user;
			m_Server = new ArdorServer();

			CharacterInfo cha = new CharacterInfo();
			cha.m_OID = CHA;
			cha.m_KindID = (byte)eCharacterKind.Fighter;
			Receive(S2CMethodPacketID._S2C_CharacterList, (byte)1, new CharacterInfo[] { cha });

			// The gem point cache (Gem_Point.xml): POINT_PER_GRADE for every grade. A gem reads its
			// buff descriptions from SummonsBFSkill (the gems here have no buffs); its one row is the
			// set effect. Both are emptied again after the test.
			Fill("ProtoData.GemPointProto", "m_InfoMap", delegate(IDictionary map) {
				for (byte grade = 1; grade <= CSDefine.MAX_GEMSTONE_GRADE; grade++)
					map[grade] = (int)POINT_PER_GRADE;
			});
			Fill("ProtoData.SummonsBFSkillProto", "m_InfoMap", delegate(IDictionary map) {
				map[SET_BUFF] = new ProtoData.SummonsBFSKillInfo { ID = SET_BUFF, Type = (short)eBuffType.StatPlus, TypeID = (short)eBuffOptionID.ATK, OptionVlu1 = 50 };
			});
		}

		void Fill(string proto, string field, Action<IDictionary> rows)
		{
			IDictionary map = (IDictionary)typeof(Item).Assembly.GetType(proto).GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			map.Clear();
			rows(map);
			m_Filled.Add(map);
		}

		public void Dispose()
		{
			foreach (IDictionary map in m_Filled)
				map.Clear();
			ArdorServer.MyUser = null;
			Engine.Reset();
		}

		static User MyUser { get { return ArdorServer.MyUser; } }

		static Character Fighter { get { return MyUser.GetCharacter(CHA); } }

		// One server message through ArdorServer, as ZenriMexMgr hands it on.
		void Receive(S2CMethodPacketID id, params object[] args)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write((ushort)id);
			Packet.Write(bw, args);
			bw.Flush();
			stream.Position = 0;
			m_Server.DoExecer(new BinaryReader(stream));
		}

		static ItemInfo Info(ulong oid, int kind, byte reinforce)
		{
			ItemInfo info = new ItemInfo();
			info.m_OID = oid;
			info.m_KindID = kind;
			info.m_Reinforce = reinforce;
			return info;
		}

		static ItemEquipInfo Worn(ulong item, eCharacterrEquipSlot slot, eDeckType deck)
		{
			ItemEquipInfo info = new ItemEquipInfo();
			info.m_ItemOID = item;
			info.m_ChaOID = CHA;
			info.m_SlotNo = (byte)slot;
			info.m_DeckType = (byte)deck;
			return info;
		}

		void ReceiveItems(params ItemInfo[] items)
		{
			Receive(S2CMethodPacketID._S2C_ItemList, (ushort)items.Length, items);
		}

		const byte WEAPON = (byte)eCharacterrEquipSlot.Weapon;
		const byte ARMOR = (byte)eCharacterrEquipSlot.Armor;

		// Character / equipment: the login's item list and equip list dress the character, and the
		// equip check of the inventory window follows them.
		[Fact]
		public void ItemListAndEquipListDressTheCharacter()
		{
			ReceiveItems(Info(1, SWORD3, 0), Info(2, SWORD3, 0), Info(3, ARMOR3, 0));
			Receive(S2CMethodPacketID._S2C_ItemEquipInfo, (object)new ItemEquipInfo[] { Worn(1, eCharacterrEquipSlot.Weapon, eDeckType.PVE), Worn(3, eCharacterrEquipSlot.Armor, eDeckType.PVE) });

			Assert.Equal(3, MyUser.ItemInven.ItemCnt);
			Assert.Same(MyUser.ItemInven.FindItem(1), Fighter.ItemEquipSlots[WEAPON]);
			Assert.Same(MyUser.ItemInven.FindItem(3), Fighter.ItemEquipSlots[ARMOR]);
			Assert.Null(Fighter.ItemEquipSlotsPvp[WEAPON]);

			Assert.True(MyUser.IsEnableItemEquip(2, CHA, WEAPON, eDeckType.PVE));
			Assert.False(MyUser.IsEnableItemEquip(1, CHA, WEAPON, eDeckType.PVE));	// already worn
			Assert.False(MyUser.IsEnableItemEquip(2, CHA, ARMOR, eDeckType.PVE));	// a sword is no armor
			Assert.True(MyUser.IsEnableItemEquip(1, CHA, WEAPON, eDeckType.PVP));	// the PVP set is its own
		}

		// The level passives (PCPSkillTBL, no rows for a fighter) and the sets (Set_Item: SET gives
		// SET_BUFF from two pieces on), as the stat sum reads them.
		void FillStatTables()
		{
			Fill("ProtoData.PCPSkillProto", "m_InfoMap", delegate(IDictionary map) {
				map[byte.MaxValue] = new List<ProtoData.PCPSKillProtoInfo>();
			});
			Fill("ProtoData.SetItemProto", "m_TextInfoMap", delegate(IDictionary map) {
				map[SET] = new ProtoData.SetItemInfoTxt { m_ID = SET };
			});
			Fill("ProtoData.SetItemProto", "m_InfoMap", delegate(IDictionary map) {
				ProtoData.SetItemInfo set = new ProtoData.SetItemInfo { m_ID = SET };
				set.m_SetEffectMap.Add(2, new List<int> { SET_BUFF });
				map[SET] = set;
			});
		}

		// Character / equipment: the stat screens read the main character's stats for a deck, with
		// the worn items' (reinforced) stats and their kinds in slot order; the item compare popup
		// tries the item in its slot on a copy, and the character keeps what it wears.
		[Fact]
		public void StatsCountTheWornItemsAndTheCompareLeavesThemWorn()
		{
			FillStatTables();
			ReceiveItems(Info(1, SWORD3, 2), Info(2, SWORD3, 0), Info(3, ARMOR3, 0));
			Receive(S2CMethodPacketID._S2C_ItemEquipInfo, (object)new ItemEquipInfo[] { Worn(1, eCharacterrEquipSlot.Weapon, eDeckType.PVE), Worn(3, eCharacterrEquipSlot.Armor, eDeckType.PVE), Worn(2, eCharacterrEquipSlot.Weapon, eDeckType.PVP) });
			int worn = MyUser.ItemInven.FindItem(1).AtkValue + MyUser.ItemInven.FindItem(3).AtkValue;

			UserStatInfo pve = MyUser.ToCharacterStatInfo(eDeckType.PVE);
			Assert.Equal((byte)eCharacterKind.Fighter, pve.m_KindID);
			Assert.Equal(worn, (int)pve.m_ATK);
			Assert.Equal(SWORD3, pve.m_EquipItem[0]);
			Assert.Equal(ARMOR3, pve.m_EquipItem[1]);
			Assert.Equal(100, (int)MyUser.ToCharacterStatInfo(eDeckType.PVP).m_ATK);

			UserStatInfo compare = MyUser.GetCharacterStateForItemInfo(MyUser.ItemInven.FindItem(2), eDeckType.PVE);
			Assert.Equal(MyUser.ItemInven.FindItem(2).AtkValue + MyUser.ItemInven.FindItem(3).AtkValue, (int)compare.m_ATK);
			Assert.Same(MyUser.ItemInven.FindItem(1), Fighter.ItemEquipSlots[WEAPON]);
			Assert.True(MyUser.ItemInven.FindItem(1).isCharacterEquipCheck(eDeckType.PVE, CHA));
			Assert.True(MyUser.ItemInven.FindItem(2).isCharacterEquipCheck(eDeckType.PVP, CHA));
		}

		// A set's effect counts once enough pieces of it are worn.
		[Fact]
		public void SetEffectCountsFromItsPieceCount()
		{
			FillStatTables();
			ReceiveItems(Info(1, SET_SWORD, 0), Info(2, SET_ARMOR, 0), Info(3, ARMOR3, 0));
			Receive(S2CMethodPacketID._S2C_ItemEquipInfo, (object)new ItemEquipInfo[] { Worn(1, eCharacterrEquipSlot.Weapon, eDeckType.PVE), Worn(3, eCharacterrEquipSlot.Armor, eDeckType.PVE) });
			Assert.Equal(100 + 100, (int)MyUser.ToCharacterStatInfo(eDeckType.PVE).m_ATK);

			Receive(S2CMethodPacketID._S2C_ItemEquip, 2UL, CHA, ARMOR, eDeckType.PVE);
			Assert.Equal(100 + 100 + 50, (int)MyUser.ToCharacterStatInfo(eDeckType.PVE).m_ATK);
		}

		// An equip reply into a held slot frees the item that was there; an unequip reply empties
		// the slot.
		[Fact]
		public void EquipReplyReplacesTheItemInTheSlot()
		{
			ReceiveItems(Info(1, SWORD3, 0), Info(2, SWORD3, 0));
			Receive(S2CMethodPacketID._S2C_ItemEquip, 1UL, CHA, WEAPON, eDeckType.PVE);
			Receive(S2CMethodPacketID._S2C_ItemEquip, 2UL, CHA, WEAPON, eDeckType.PVE);

			Item first = MyUser.ItemInven.FindItem(1);
			Item second = MyUser.ItemInven.FindItem(2);
			Assert.Same(second, Fighter.ItemEquipSlots[WEAPON]);
			Assert.False(first.isEquiped);
			Assert.True(second.isCharacterEquipCheck(eDeckType.PVE, CHA));

			Assert.True(MyUser.IsEnableUnEuqipItem(2, CHA, WEAPON, eDeckType.PVE));
			Assert.False(MyUser.IsEnableUnEuqipItem(1, CHA, WEAPON, eDeckType.PVE));
			Receive(S2CMethodPacketID._S2C_ItemUnEquip, 2UL, CHA, WEAPON, eDeckType.PVE);
			Assert.Null(Fighter.ItemEquipSlots[WEAPON]);
			Assert.False(second.isEquiped);
		}

		// Inventory: a sold item leaves the inventory and both sets of the character that wore it;
		// the gold is the server's.
		[Fact]
		public void SellRepliesTakeTheItemsOffInventoryAndCharacter()
		{
			ReceiveItems(Info(1, SWORD3, 0), Info(2, ARMOR3, 0), Info(3, SWORD4, 0));
			Receive(S2CMethodPacketID._S2C_ItemEquipInfo, (object)new ItemEquipInfo[] { Worn(1, eCharacterrEquipSlot.Weapon, eDeckType.PVE), Worn(1, eCharacterrEquipSlot.Weapon, eDeckType.PVP) });

			Receive(S2CMethodPacketID._S2C_SellItem, 1UL, 1300);
			Assert.Null(MyUser.ItemInven.FindItem(1));
			Assert.Null(Fighter.ItemEquipSlots[WEAPON]);
			Assert.Null(Fighter.ItemEquipSlotsPvp[WEAPON]);
			Assert.Equal(1300, MyUser.Gold);

			Receive(S2CMethodPacketID._S2C_SellItemAll, new ulong[] { 2, 3 }, 2000);
			Assert.Equal(0, MyUser.ItemInven.ItemCnt);
			Assert.Equal(2000, MyUser.Gold);
		}

		// Item reinforce: the reply replaces the target with its new level (its stat scaled by the
		// new step) and uses up the material; the window's check then reads the new level.
		[Fact]
		public void ReinforceReplyRaisesTheTargetAndUsesTheMaterial()
		{
			ReceiveItems(Info(1, SWORD3, 2), Info(2, SWORD3, 0));
			int gold, rate;
			Assert.Equal(0, MyUser.IsEnableReinforceItem(0, 1, 2, out gold, out rate));

			Receive(S2CMethodPacketID._S2C_ReinforceItem, 1UL, 2UL, (byte)1, Info(1, SWORD3, 3), 900);

			Item target = MyUser.ItemInven.FindItem(1);
			Assert.Equal(3, target.Reinforce);
			Assert.Equal(100 * (100 + 10 * 3) / 100, target.optionValue);
			Assert.Null(MyUser.ItemInven.FindItem(2));
			Assert.Equal(900, MyUser.Gold);
			Assert.Equal(0, MyUser.IsReinforceItem(1, out gold));
			Assert.Equal(1, MyUser.IsEnableReinforceItem(0, 1, 2, out gold, out rate));	// the material is gone
		}

		// A worn item may be reinforced (the check asks only the material to be unworn): after the
		// reply the character wears the reinforced item, in both sets.
		[Fact]
		public void ReinforcedWornItemStaysOnItsCharacter()
		{
			ReceiveItems(Info(1, SWORD3, 2), Info(2, SWORD3, 0));
			Receive(S2CMethodPacketID._S2C_ItemEquipInfo, (object)new ItemEquipInfo[] { Worn(1, eCharacterrEquipSlot.Weapon, eDeckType.PVE), Worn(1, eCharacterrEquipSlot.Weapon, eDeckType.PVP) });
			int gold, rate;
			Assert.Equal(0, MyUser.IsEnableReinforceItem(0, 1, 2, out gold, out rate));

			Receive(S2CMethodPacketID._S2C_ReinforceItem, 1UL, 2UL, (byte)1, Info(1, SWORD3, 3), 900);

			Item target = MyUser.ItemInven.FindItem(1);
			Assert.Same(target, Fighter.ItemEquipSlots[WEAPON]);
			Assert.Same(target, Fighter.ItemEquipSlotsPvp[WEAPON]);
			Assert.True(target.isCharacterEquipCheck(eDeckType.PVE, CHA));
			Assert.True(target.isCharacterEquipCheck(eDeckType.PVP, CHA));
		}

		// Item evolve: both items are used up and the new item comes in; the window's check sees
		// the new item still needs its reinforce steps before it can evolve again.
		[Fact]
		public void FusionReplyTurnsBothItemsIntoTheNewOne()
		{
			ReceiveItems(Info(1, SWORD3, 5), Info(2, SWORD3, 0));
			int gold;
			Assert.Equal(0, MyUser.IsEnableFusionItem(1, 2, out gold));

			Receive(S2CMethodPacketID._S2C_FusionItem, 1UL, 2UL, Info(9, SWORD4, 0), 400);

			Assert.Null(MyUser.ItemInven.FindItem(1));
			Assert.Null(MyUser.ItemInven.FindItem(2));
			Assert.Equal(4, MyUser.ItemInven.FindItem(9).grade);
			Assert.Equal(400, MyUser.Gold);
			Assert.Equal(2, MyUser.IsFusionItem(9, out gold));
		}

		// Auto-equip: the button's check allows it while a free item fits an empty slot; the reply
		// dresses the character.
		[Fact]
		public void AutoEquipReplyFillsTheEmptySlots()
		{
			FillStatTables();	// the reply recounts the characters' stats
			ReceiveItems(Info(1, SWORD3, 0), Info(2, ARMOR3, 0));
			Assert.Equal(0, MyUser.isEnableAutoEquip(eCharacterKind.None, eDeckType.PVE));

			Receive(S2CMethodPacketID._S2C_AutoEquip, (object)new ItemEquipInfo[] { Worn(1, eCharacterrEquipSlot.Weapon, eDeckType.PVE), Worn(2, eCharacterrEquipSlot.Armor, eDeckType.PVE) });

			Assert.Same(MyUser.ItemInven.FindItem(1), Fighter.ItemEquipSlots[WEAPON]);
			Assert.Same(MyUser.ItemInven.FindItem(2), Fighter.ItemEquipSlots[ARMOR]);
			Assert.Equal(2, MyUser.isEnableAutoEquip(eCharacterKind.None, eDeckType.PVE));	// slots left, nothing free fits
			Assert.Equal(0, MyUser.isEnableAutoEquip(eCharacterKind.None, eDeckType.PVP));	// the PVP set is still empty
		}

		// 2 while the free items fit none of the empty slots (another class's weapon), 0 once an item
		// that fits comes in, 1 when every slot is held.
		[Fact]
		public void AutoEquipIsRefusedWhenNothingFitsOrAllIsWorn()
		{
			int[] kinds = { COSTUME, 0, ARMOR3, SHIELD, RING, ERRING, NECKLACE };
			List<ItemInfo> items = new List<ItemInfo>();
			List<ItemEquipInfo> worn = new List<ItemEquipInfo>();
			for (int slot = 0; slot < kinds.Length; slot++)
			{
				if (kinds[slot] == 0)
					continue;
				items.Add(Info((ulong)(slot + 1), kinds[slot], 0));
				worn.Add(Worn((ulong)(slot + 1), (eCharacterrEquipSlot)slot, eDeckType.PVE));
			}
			items.Add(Info(20, STAFF3, 0));
			ReceiveItems(items.ToArray());
			Receive(S2CMethodPacketID._S2C_ItemEquipInfo, (object)worn.ToArray());
			Assert.Equal(2, MyUser.isEnableAutoEquip(eCharacterKind.None, eDeckType.PVE));	// only a staff for the weapon slot

			Receive(S2CMethodPacketID._S2C_AddItem, Info(2, SWORD3, 0));
			Assert.Equal(0, MyUser.isEnableAutoEquip(eCharacterKind.Fighter, eDeckType.PVE));

			Receive(S2CMethodPacketID._S2C_ItemEquip, 2UL, CHA, WEAPON, eDeckType.PVE);
			Assert.Equal(1, MyUser.isEnableAutoEquip(eCharacterKind.None, eDeckType.PVE));
		}

		// Inventory sort (the item windows): worn items first, then the chosen order; the quick
		// button turns high-grade-first into low-grade-first.
		[Fact]
		public void EquipSortPutsWornItemsFirstThenTheChosenGradeOrder()
		{
			ReceiveItems(Info(1, SWORD3, 0), Info(2, SWORD4, 0), Info(3, ARMOR3, 0));
			Receive(S2CMethodPacketID._S2C_ItemEquip, 2UL, CHA, WEAPON, eDeckType.PVE);
			FieldInfo key = typeof(NHInvenSort).GetField("m_eEquipItemKey", BindingFlags.NonPublic | BindingFlags.Static);
			object saved = key.GetValue(null);
			try
			{
				List<Item> list = MyUser.ItemInven.itemList;
				NHInvenSort.SetEquipIconSortFunc(1);
				NHInvenSort.EquipIconSortFunc(ref list);
				Assert.Equal(new ulong[] { 2, 3, 1 }, Oids(list));	// same grade: the higher kind first

				NHInvenSort.SetEquipIconQuickSortFunc();
				NHInvenSort.EquipIconSortFunc(ref list);
				Assert.Equal(new ulong[] { 2, 3, 1 }, Oids(list));	// the worn grade 4 still leads

				NHInvenSort.EquipIconSortFunc(ref list, eCharacterKind.None, eDeckType.PVP);	// nothing worn in PVP
				Assert.Equal(new ulong[] { 3, 1, 2 }, Oids(list));
			}
			finally
			{
				key.SetValue(null, saved);
			}
		}

		static ulong[] Oids(List<Item> items)
		{
			ulong[] oids = new ulong[items.Count];
			for (int i = 0; i < oids.Length; i++)
				oids[i] = items[i].OID;
			return oids;
		}

		static GemstoneInfo Gem(ulong oid, eGemType type, byte grade, short point)
		{
			GemstoneInfo info = new GemstoneInfo();
			info.m_OID = oid;
			info.m_GemType = (int)type;
			info.m_Grade = grade;
			info.m_Reinforce = point;
			return info;
		}

		// Gems: the gem list comes in marked new; two fully reinforced gems of one grade and type
		// fuse, and the reply raises the target a grade and uses up the other.
		[Fact]
		public void GemFusionReplyRaisesTheTargetGrade()
		{
			Receive(S2CMethodPacketID._S2C_GemstoneList, (short)2, new GemstoneInfo[] { Gem(1, eGemType.Attack, 2, POINT_PER_GRADE), Gem(2, eGemType.Attack, 2, POINT_PER_GRADE) });
			GemstoneInven inven = MyUser.gemstoneInven;
			Assert.Equal(2, inven.itemCount);
			Assert.True(inven.IsNewGemstone(1));
			Assert.Equal(3, inven.FindGemstone(1).Reinforce);

			int gold;
			byte grade;
			Assert.True(MyUser.isEnableGemstoneFusion(1, 2, out gold, out grade));
			Assert.Equal(3, grade);

			Receive(S2CMethodPacketID._S2C_GemstoneFusionResult, 1UL, 2UL, grade, 800);
			Assert.Equal(3, inven.FindGemstone(1).Grade);
			Assert.Null(inven.FindGemstone(2));
			Assert.Equal(800, MyUser.Gold);
		}

		// Gem make: items go in (the create tab's check names their kinds), the reply uses them up,
		// worn or not, and the made gems come in marked new.
		[Fact]
		public void GemMakeReplyTurnsTheItemsIntoGems()
		{
			ReceiveItems(Info(1, SWORD3, 0), Info(2, ARMOR3, 0));
			Receive(S2CMethodPacketID._S2C_ItemEquip, 2UL, CHA, ARMOR, eDeckType.PVE);
			List<int> kinds;
			Assert.True(MyUser.isEnableMakeGemstone(new ulong[] { 1, 2 }, out kinds));
			Assert.Equal(new int[] { SWORD3, ARMOR3 }, kinds.ToArray());
			Assert.False(MyUser.isEnableMakeGemstone(new ulong[] { 1, 9 }, out kinds));

			Receive(S2CMethodPacketID._S2C_GemstoneMakeResult, new GemstoneInfo[] { Gem(5, eGemType.Attack, 1, 0) }, new ulong[] { 1, 2 }, 600);
			Assert.Equal(0, MyUser.ItemInven.ItemCnt);
			Assert.Null(Fighter.ItemEquipSlots[ARMOR]);
			Assert.True(MyUser.gemstoneInven.IsNewGemstone(5));
			Assert.Equal(600, MyUser.Gold);
		}

		// The gem screen waits on its create request; the reply reaches it while it is up. An empty
		// result is a failed create: the failure shows at once and the OK button replaces Complete.
		[Fact]
		public void GemMakeReplyEndsTheGemScreensWait()
		{
			// The failure text comes from the UI_ST sheet, as the language download leaves it.
			string savedPersistent = Engine.PersistentDataPath;
			Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "ItemJobTests_" + Guid.NewGuid().ToString("N"));
			try
			{
				string lang = LocalizeArdor.m_eNowLanguage.ToString();
				Directory.CreateDirectory(Path.Combine(Engine.PersistentDataPath, lang, "xml"));
				File.WriteAllText(Path.Combine(Engine.PersistentDataPath, lang, "xml", "UI_ST.xml"), "<Form></Form>");
				PlayerPrefs.SetInt(lang + "UI_ST", CurrentBundleVersion.StringVersion);
				IEnumerator load = LocalizeArdor.GetXmlDocWWW(LocalizeArdor.m_eNowLanguage, "UI_ST");
				while (load.MoveNext()) { }

				new GameObject("UI Root").AddComponent<UIStateMachine>().PrefabPopups = new GameObject[0];
				new GameObject("MyQuestMgr").AddComponent<MyQuestMgr>();
				GameObject screenObj = new GameObject("Container_JewelManagement");
				screenObj.SetActive(false);
				Container_JewelManagement screen = screenObj.AddComponent<Container_JewelManagement>();
				screen.m_goBtnComplete = new GameObject("Complete");
				screen.m_goBtnOK = new GameObject("OK");
				screen.m_aniCreate = new GameObject("JewelCreateAni").AddComponent<JewelAnimCtrl>();
				screen.m_aniCreate.m_RunAnim = screen.m_aniCreate.gameObject.AddComponent<Animation>();
				GameObject createObj = new GameObject("Create");
				createObj.SetActive(false);
				JewelContainer_Create create = createObj.AddComponent<JewelContainer_Create>();
				create.m_uiJSlot = new UISprite[0];
				create.m_ulJChance = new UILabel[0];
				create.m_goIocnParent = new GameObject[0];
				typeof(JewelContainer_Create).GetField("m_goResJewelIcon", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(create, new InJewelIcon[0]);
				create.m_goResPanel = new GameObject("ResPanel");
				create.m_ulRes = new GameObject("Res").AddComponent<UILabel>();
				create.m_ulCompleteMsg = new GameObject("CompleteMsg").AddComponent<UILabel>();
				create.m_ulInfoMsg = new GameObject("InfoMsg").AddComponent<UILabel>();
				createObj.SetActive(true);
				screen.m_JewelContainer_Create = create;
				screenObj.SetActive(true);
				screen.BtnShow(false);

				Receive(S2CMethodPacketID._S2C_GemstoneMakeResult, new GemstoneInfo[0], new ulong[0], 600);
				Engine.Frame();
				Assert.True(create.m_goResPanel.activeSelf);
				Assert.True(screen.m_goBtnOK.activeSelf);
				Assert.False(screen.m_goBtnComplete.activeSelf);
				Assert.True(MyQuestMgr.Instance.WaitCallComplete);
			}
			finally
			{
				Directory.Delete(Engine.PersistentDataPath, true);
				Engine.PersistentDataPath = savedPersistent;
			}
		}

		// Gem reinforce: the materials' points add up to the target's (capped at its grade's need),
		// and the reply sets the target's new total and uses up the materials.
		[Fact]
		public void GemReinforceReplySetsThePointsAndUsesTheMaterials()
		{
			const short ADD = 120;	// a grade 2 material of no reinforce gives a grade 2 target 120 points
			Fill("ProtoData.GemPointProto", "m_GetPointMap", delegate(IDictionary map) {
				Dictionary<byte, int> byReinforce = new Dictionary<byte, int>();
				byReinforce.Add(0, ADD);
				Dictionary<byte, Dictionary<byte, int>> byGrade = new Dictionary<byte, Dictionary<byte, int>>();
				byGrade.Add(2, byReinforce);
				map[(byte)2] = byGrade;
			});
			Receive(S2CMethodPacketID._S2C_GemstoneList, (short)4, new GemstoneInfo[] {
				Gem(1, eGemType.Attack, 2, 0), Gem(2, eGemType.Attack, 2, 0), Gem(3, eGemType.Depense, 2, 0), Gem(4, eGemType.Attack, 2, 0) });

			short point;
			int gold;
			Assert.True(MyUser.isEnableGemstoneReinforce(1, new ulong[] { 2, 3 }, out point, out gold));
			Assert.Equal(2 * ADD, point);
			Assert.True(MyUser.isEnableGemstoneReinforce(1, new ulong[] { 2, 3, 4 }, out point, out gold));
			Assert.Equal(POINT_PER_GRADE, point);		// 3 * ADD is over the need
			Assert.False(MyUser.isEnableGemstoneReinforce(1, new ulong[] { 2, 9 }, out point, out gold));

			Receive(S2CMethodPacketID._S2C_GemstoneReinforceResult, 1UL, new ulong[] { 2, 3 }, (short)(2 * ADD), 700);
			Gemstone target = MyUser.gemstoneInven.FindGemstone(1);
			Assert.Equal(2 * ADD, target.ReinforcePoint);
			Assert.Equal(2 * ADD / (POINT_PER_GRADE / 3), target.Reinforce);
			Assert.Null(MyUser.gemstoneInven.FindGemstone(2));
			Assert.Null(MyUser.gemstoneInven.FindGemstone(3));
			Assert.Equal(700, MyUser.Gold);
		}

		// Fusion needs both gems full, of one grade and one type, below the top grade
		// (MAX_GEMSTONE_GRADE, as the evolve screen's own check).
		[Theory]
		[InlineData(5, 5, 1, 1, true)]
		[InlineData(6, 6, 1, 1, false)]		// top grade
		[InlineData(4, 3, 1, 1, false)]		// grades differ
		[InlineData(4, 4, 1, 2, false)]		// types differ
		public void GemFusionNeedsTwoFullGemsOfOneGradeAndType(int targetGrade, int srcGrade, int targetType, int srcType, bool enable)
		{
			Receive(S2CMethodPacketID._S2C_GemstoneList, (short)3, new GemstoneInfo[] {
				Gem(1, (eGemType)targetType, (byte)targetGrade, POINT_PER_GRADE), Gem(2, (eGemType)srcType, (byte)srcGrade, POINT_PER_GRADE),
				Gem(3, (eGemType)srcType, (byte)srcGrade, (short)(POINT_PER_GRADE - 1)) });

			int gold;
			byte grade;
			Assert.Equal(enable, MyUser.isEnableGemstoneFusion(1, 2, out gold, out grade));
			if (enable)
				Assert.Equal(targetGrade + 1, grade);
			Assert.False(MyUser.isEnableGemstoneFusion(1, 3, out gold, out grade));	// the material is not full
		}
	}

	/// <summary>
	/// The item jobs from the login on, through the game server's stand-in (in this process) and the
	/// client's network code, on the project's Assets (Item.xml, ItemReinforce, ItemReinforceRate) and starter account
	/// (two swords 101, staff 102, bow 103, armor 104, ring 105; 5000 gold). The client's item tables are caches other
	/// tests fill with their own rows: only what the replies carry is read on the client.
	/// </summary>
	[Collection("Engine")]
	public class ItemServerJobTests : GameTest
	{
		readonly User m_User;
		readonly Account m_Account;

		// A new account signed in and in the town.
		public ItemServerJobTests()
		{
			// The language files, as the login's download leaves them.
			foreach (string file in Directory.GetFiles(Path.Combine(Harness.Assets, "CDN/Language/US")))
				Harness.Sheet(Path.GetFileNameWithoutExtension(file));
			Harness.StartServer();
			m_User = Harness.SignIn(91, "Smith");
			m_Account = Harness.Server.accounts.FindByName("Smith");
		}

		Item Find(int kind, int nth = 0)
		{
			return m_User.ItemInven.itemList.FindAll(i => i.KindID == kind)[nth];
		}

		const byte WEAPON = (byte)eCharacterrEquipSlot.Weapon;

		// Equip the sword on the fighter, refused for the staff; unequip takes it off on both sides.
		[Fact]
		public void EquipAndUnequipChangeTheAccount()
		{
			Character fighter = m_User.MainCharacter;
			Item sword = Find(101);
			Assert.Equal(S2CMethodPacketID._S2C_ItemEquip, Harness.Request("C2S_ItemEquip", sword.OID, fighter.OID, WEAPON, eDeckType.PVE));
			Assert.Same(sword, fighter.ItemEquipSlots[WEAPON]);
			Assert.Equal(sword.OID, m_Account.itemEquips[0].m_ItemOID);
			Assert.Equal(S2CMethodPacketID._S2C_ErrCode, Harness.Request("C2S_ItemEquip", Find(102).OID, fighter.OID, WEAPON, eDeckType.PVE));

			Assert.Equal(S2CMethodPacketID._S2C_ItemUnEquip, Harness.Request("C2S_ItemUnEquip", sword.OID, fighter.OID, WEAPON, eDeckType.PVE));
			Assert.Null(fighter.ItemEquipSlots[WEAPON]);
			Assert.Empty(m_Account.itemEquips);
		}

		// Sell one, then two at once: the gold goes up by their sell prices (50 each); a sold item is gone.
		[Fact]
		public void SellPaysThePrice()
		{
			Item bow = Find(103);
			Assert.Equal(S2CMethodPacketID._S2C_SellItem, Harness.Request("C2S_SellItem", bow.OID));
			Assert.Equal(5050, m_User.Gold);
			Assert.Equal(S2CMethodPacketID._S2C_SellItemAll, Harness.Request("C2S_SellItemAll", new object[] { new ulong[] { Find(102).OID, Find(105).OID } }));
			Assert.Equal(5150, m_User.Gold);
			Assert.Equal(5150, m_Account.gold);
			Assert.Equal(3, m_User.ItemInven.ItemCnt);
			Assert.Equal(S2CMethodPacketID._S2C_ErrCode, Harness.Request("C2S_SellItem", bow.OID));
		}

		// Reinforce the sword with the staff: the grade 1 step costs 3000 and succeeds (rate 100 %), the material is
		// used up; the next step, for the armor with the ring, is more than the 2000 left and refused.
		[Fact]
		public void ReinforceAppliesTheStepAndRefusesWithoutGold()
		{
			Item sword = Find(101), staff = Find(102);
			Assert.Equal(S2CMethodPacketID._S2C_ReinforceItem, Harness.Request("C2S_ReinforceItem", sword.OID, staff.OID, (byte)0));
			Assert.Equal(1, m_User.ItemInven.FindItem(sword.OID).Reinforce);
			Assert.Null(m_User.ItemInven.FindItem(staff.OID));
			Assert.Equal(2000, m_User.Gold);
			Assert.Equal(S2CMethodPacketID._S2C_ErrCode, Harness.Request("C2S_ReinforceItem", Find(104).OID, Find(105).OID, (byte)0));
			Assert.Equal(2000, m_Account.gold);
			Assert.Equal(0, m_Account.items.Find(i => i.m_KindID == 104).m_Reinforce);
		}

		// Evolve: refused while the sword is not fully reinforced; once it is (grade 1 has one step), it and the
		// second sword make the grade 2 sword of Item.xml.
		[Fact]
		public void EvolveMakesTheNextGradesItem()
		{
			Item sword = Find(101), second = Find(101, 1);
			Assert.Equal(S2CMethodPacketID._S2C_ErrCode, Harness.Request("C2S_FusionItem", sword.OID, second.OID));
			Harness.Request("C2S_ReinforceItem", sword.OID, Find(102).OID, (byte)0);
			Assert.Equal(S2CMethodPacketID._S2C_FusionItem, Harness.Request("C2S_FusionItem", sword.OID, second.OID));
			Assert.Null(m_User.ItemInven.FindItem(sword.OID));
			Assert.Null(m_User.ItemInven.FindItem(second.OID));
			Assert.Equal(Find(201).OID, m_Account.items.Find(i => i.m_KindID == 201).m_OID);
		}

		// Auto-equip for the fighter: the sword, armor and ring go on; a second time nothing is left to wear.
		[Fact]
		public void AutoEquipDressesTheCharacter()
		{
			Character fighter = m_User.MainCharacter;
			Assert.Equal(S2CMethodPacketID._S2C_AutoEquip, Harness.Request("C2S_AutoEquip", (byte)eCharacterKind.Fighter, (byte)eDeckType.PVE));
			Assert.Same(Find(101), fighter.ItemEquipSlots[WEAPON]);
			Assert.Same(Find(104), fighter.ItemEquipSlots[(int)eCharacterrEquipSlot.Armor]);
			Assert.Same(Find(105), fighter.ItemEquipSlots[(int)eCharacterrEquipSlot.Ring]);
			Assert.Equal(3, m_Account.itemEquips.Count);
			Assert.Equal(S2CMethodPacketID._S2C_ErrCode, Harness.Request("C2S_AutoEquip", (byte)eCharacterKind.Fighter, (byte)eDeckType.PVE));
		}

		// Choosing the wizard as the main character (the Character window's close sends it); an unknown one is refused.
		[Fact]
		public void SelectCharacterMakesItTheMainOne()
		{
			Character wizard = m_User.FindCharacter(eCharacterKind.Wizard);
			Assert.Equal(S2CMethodPacketID._S2C_SelectCharacter, Harness.Request("C2S_SelectCharacter", wizard.OID));
			Assert.Same(wizard, m_User.MainCharacter);
			Assert.Equal(wizard.OID, m_Account.mainCharOID);
			Assert.Equal(S2CMethodPacketID._S2C_ErrCode, Harness.Request("C2S_SelectCharacter", 999999UL));
		}
	}
}

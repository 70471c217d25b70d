using System;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The old character screen's item tab from the town (run/'s windows): an item's compare panel sells it (the common
	// popup's confirm, C2S_SellItem) and wears another (C2S_ItemEquip in its equip slot); the screen redraws after each.
	[Collection("Engine")]
	public class ItemScreenJobTests : GameTest
	{
		// The inventory list's icon that shows an item of that kind.
		static TownInvenItemIcon Icon(int kind)
		{
			return Array.Find(UnityEngine.Object.FindObjectsOfType<TownInvenItemIcon>(), i => i.name == "TownInvenItemIcon(Clone)" && i.item != null && i.item.KindID == kind);
		}

		[Fact]
		public void SellOneAndWearOneOnTheCharacterScreen()
		{
			Harness.StartServer(false, 1);
			Harness.ToTown("Trader");
			Harness.RunUntil(() => Player.Find("uiBtnSubMenu", false) != null);
			Harness.Wait(3f);
			foreach (string tap in new[] { "uiButtonBack", "m_OpenBtn", "CharMgrBtn", "m_Tap[2]" })
			{
				Harness.Click(tap);
				Harness.Wait(0.5f);
			}
			User user = ArdorServer.MyUser;
			int gold = user.Gold, count = user.ItemInven.ItemCnt;

			// The ring sold for its price: the gold, the list and its count redrawn.
			Item ring = Icon(105).item;
			Icon(105).SendMessage("OnClick");
			Harness.Click("SellBtn");
			Assert.Equal(ring.SellGold.ToString(), Text("ItemSet/Gold/GoldLabel"));
			Harness.Click("Popup/RightBtn");
			Harness.RunUntil(() => user.Gold == gold + ring.SellGold);
			Harness.Wait(0.5f);
			Assert.Equal((gold + ring.SellGold).ToString("n0"), Text("CommonCredit/GoldValue"));
			Assert.Equal("(" + (count - 1) + "/" + user.ItemInven.InvenFullCnt + ")", Text("InvenItem/m_ItemTotalCount"));
			Assert.Null(Icon(105));
			Assert.Equal(gold + ring.SellGold, Harness.Server.accounts.FindByName("Trader").gold);

			// The armour worn: its slot shows it and the defence goes up by its value.
			int def = int.Parse(Text("m_DEF_T"));
			Item armor = Icon(104).item;
			Icon(104).SendMessage("OnClick");
			Harness.Click("EquipBtn");
			Harness.RunUntil(() => user.MainCharacter.ItemEquipSlots[(int)eCharacterrEquipSlot.Armor] == armor);
			Harness.Wait(0.5f);
			Assert.Same(armor, Player.Find("ItemMgr/ItemSlots[1]", false).GetComponent<TownInvenItemIcon>().item);
			Assert.Equal(def + armor.DefValue, int.Parse(Text("m_DEF_T")));
		}

		// From the start to the new town's character window, its item tab up (the starter's account: 5000 gold).
		static User ToCharacterWindow(string name, string starter = null)
		{
			Harness.StartServer(false, 1, starter);
			Harness.ToTown(name);
			Harness.RunUntil(() => Player.Find("uiBtnSubMenu", false) != null);
			Harness.Wait(3f);
			Taps("uiButtonBack", "uiBtnCharacter", "uitoggles[1]");
			return ArdorServer.MyUser;
		}

		static new void Taps(params string[] names)
		{
			foreach (string name in names)
			{
				Harness.Click(name);
				Harness.Wait(1f);	// the windows' fades
			}
		}

		// The self-closing message shows the code's text for it (once shown: it opens with its last text); frames until it has gone.
		static void Message(eCommon id)
		{
			Harness.RunUntil(() => NHPopup_SimpleMessage.self != null && NHPopup_SimpleMessage.self.isAfterShow);
			Assert.False(string.IsNullOrEmpty(TextLoader.Get(id)));
			Assert.Equal(TextLoader.Get(id), NHPopup_SimpleMessage.self.uiLabDescription.text);
			Harness.RunUntil(() => !NHPopup_SimpleMessage.isVisible);
		}

		// The sword's popup's Reinforce opens the item window on it (the popup closed, so a material's popup shows
		// again): the staff as material, success shown, the step's gold taken (both town bars); evolved with the other
		// sword into the next grade's; then the armor with the ring, refused for gold.
		[Fact]
		public void ReinforceAndEvolveFromTheCharacterWindowsItemPopup()
		{
			User user = ToCharacterWindow("Forger");
			Taps("Icon_TrainingSword_1/uiBtn", "uiButtonReinforce", "Icon_TrainingStaff_1/uiBtn", "uiButtonRegistor", "Reinforce/uiButtonReinforce", "uiBtnYes");
			Harness.RunUntil(() => Player.Find("Popup_ItemPreview/uiLabDesc", false) != null);
			Assert.Equal(TextLoader.Get(eCommon.ITEM_REINFORCE_SUCCESS), Text("Popup_ItemPreview/uiLabDesc"));
			Assert.Equal(2000, user.Gold);
			Assert.Equal("2,000", Text("CommonCredit/GoldValue"));
			Taps("Popup_ItemPreview/uiButtonOK", "EvolutionTab", "Evolution/m_uiEquipIconInv/uiGridIdentified/Icon_TrainingSword_1/uiBtn", "uiButtonRegistor",
				"Evolution/m_uiEquipIconInv/uiGridIdentified/Icon_TrainingSword_1/uiBtn", "uiButtonRegistor", "Evolution/uiButtonEvolution", "uiBtnYes");
			Harness.RunUntil(() => Player.Find("Popup_ItemPreview/uiLabDesc", false) != null);
			Assert.Equal(TextLoader.Get(Files.ItemName, 201), Text("Popup_ItemPreview/uiLabName"));
			Assert.Single(user.ItemInven.itemList.FindAll(i => i.KindID == 201));
			Taps("Popup_ItemPreview/uiButtonOK", "ReinforceTab", "Reinforce/m_uiEquipIconInv/uiGridIdentified/Icon_TrainingArmor_1/uiBtn", "uiButtonRegistor",
				"Reinforce/m_uiEquipIconInv/uiGridIdentified/Icon_CopperRing_1/uiBtn", "uiButtonRegistor");
			Harness.Click("Reinforce/uiButtonReinforce");
			Message(eCommon.GLOBAL_NOTENOUGHT_GOLD);
			Assert.Equal(2000, Harness.Server.accounts.FindByName("Forger").gold);
		}

		// The plus slot at the end of the item and the summon inventory buys one step of room for crowns (the 5 slots and
		// the price it shows, the next step's price after); the item one's next step is refused for crowns.
		[Fact]
		public void InventoryRoomIsBoughtForCrownsFromThePlusSlot()
		{
			string starter = System.IO.Path.Combine(Harness.Data, "starter.json");
			System.IO.Directory.CreateDirectory(Harness.Data);
			System.IO.File.WriteAllText(starter, System.IO.File.ReadAllText(Harness.Starter).Replace("\"cash\": 100", "\"cash\": 160"));
			User user = ToCharacterWindow("Hoarder", starter);
			int items = user.ItemInven.invenCount, summons = user.SummonInven.InvenCnt;
			Assert.Equal(TextLoader.Get(eCommon.CHARACTER_INVENTORY_BUYSLOT, 5), Text("equipItemInv/uiScvIdentified/InvenPlus/uiLabCount"));
			Assert.Equal("70", Text("equipItemInv/uiScvIdentified/InvenPlus/uiLabPrice"));
			Harness.Click("equipItemInv/uiScvIdentified/InvenPlus/uiButtonBuy");
			Message(eCommon.CHARACTER_INVENTORY_BUYSUCCESS);
			Assert.Equal(items + 5, user.ItemInven.invenCount);
			Assert.Equal("80", Text("equipItemInv/uiScvIdentified/InvenPlus/uiLabPrice"));
			Taps("uitoggles[0]");
			Harness.Click("summonInven/uiScvIdentified/InvenPlus/uiButtonBuy");
			Message(eCommon.CHARACTER_INVENTORY_BUYSUCCESS);
			Assert.Equal(summons + 5, user.SummonInven.InvenCnt);
			Assert.Equal(0, user.Cash);
			Taps("uitoggles[1]");
			Harness.Click("equipItemInv/uiScvIdentified/InvenPlus/uiButtonBuy");
			Message(eCommon.GLOBAL_CASHSHORTAGE);
			Assert.Equal(items + 5, Harness.Server.accounts.FindByName("Hoarder").invenCount);
		}

		// The item tabs' refusals show the code's texts: a staff for the warrior, a sale of nothing, a worn sword, nothing
		// left to wear automatically; a sale of the ring redraws the old town bar's gold too.
		[Fact]
		public void ItemTabsRefusalsShowTheirTexts()
		{
			User user = ToCharacterWindow("Picky");
			Harness.Click("Icon_TrainingStaff_1/uiBtn");
			Message(eCommon.CHARACTER_ITEM_NOTEQUIPCLASS);
			Taps("Icon_TrainingSword_1/uiBtn", "uiButtonReinforce", "Reinforce/m_uiEquipIconInv/uiButtonSell");
			Harness.Click("uiBittonSell");
			Message(eCommon.ITEM_SELL_UNUSUALITEM);
			Taps("Reinforce/m_uiEquipIconInv/uiGridIdentified/Icon_CopperRing_1/uiBtn", "uiBittonSell", "uiBtnYes");
			Harness.RunUntil(() => user.Gold == 5050);
			Assert.Equal("5,050", Text("CommonCredit/GoldValue"));
			Taps("Item/uiBtnClose", "uiBtnAutoEquip", "uiButtonFighter", "uiBtnAutoEquip", "uiButtonWizard", "uiBtnAutoEquip", "uiButtonArcher");
			Harness.Click("Icon_TrainingSword_1/uiBtn");
			Message(eCommon.CHARACTER_ITEM_AREADYEQUIP);
			Harness.Click("uiBtnAutoEquip");
			Message(eCommon.CHARACTER_ITEM_NOTAUTOTARGET);
		}

		// The wizard chosen in the character window: on its close the town's actor and the old bar's face are the wizard's,
		// and the wizard walks where the ground is tapped.
		[Fact]
		public void NewMainCharacterShowsInTheTownAtOnce()
		{
			User user = ToCharacterWindow("Shifter");
			Taps("uiButtonNextCharacter", "uiBtnClose");
			Harness.RunUntil(() => Actor.ControlActor != null && Actor.ControlActor.name == "Wizard(Clone)");
			Assert.Equal(eCharacterKind.Wizard, user.MainCharacter.KindID);
			Assert.Single(UnityEngine.Object.FindObjectsOfType<CharacterControl>());
			Assert.Equal("face_01", Player.Find("UserInfo/CharSprite", false).GetComponent<UISprite>().spriteName);
			CharacterControl wizard = Actor.ControlActor;
			Engine.Tap(new Vector3(5f, 0f, 5f) - Camera.main.transform.forward * 10f);
			Harness.RunUntil(() => Mathf.Abs(wizard.transform.position.x - 5f) + Mathf.Abs(wizard.transform.position.z - 5f) < 1f);
		}

		// The stat totals by buff type: the warrior's innate cooldown-percent buff (1500: 15) shows in its own row
		// (Label_Info_20), the flat cooldown's row (Label_Info_19) keeps 0, and the buff time after it its row
		// (Label_Info_21), in the character screen's panel and in the stat popup alike.
		[Fact]
		public void CooldownPercentTotalShowsInItsOwnStatRow()
		{
			Harness.StartServer(false, 1);
			Harness.ToTown("Cooler");
			Harness.RunUntil(() => Player.Find("uiBtnSubMenu", false) != null);
			Harness.Wait(3f);
			Taps("uiButtonBack", "m_OpenBtn", "CharMgrBtn");
			System.Collections.IDictionary innate = ProtoMap("ProtoData.PCPSkillProto"), buffs = ProtoMap("ProtoData.SummonsBFSkillProto");
			try
			{
				innate[(byte)eCharacterKind.Fighter] = new System.Collections.Generic.List<ProtoData.PCPSKillProtoInfo> { new ProtoData.PCPSKillProtoInfo { m_OepnLevel = 1, m_BufID1 = 9001 } };
				buffs[9001] = new ProtoData.SummonsBFSKillInfo { ID = 9001, Type = (short)eBuffType.CooltimmeDecPer, OptionVlu1 = 1500 };
				TownInven inven = (TownInven)UnityEngine.Object.FindObjectOfType(typeof(TownInven));
				UILabel[] panel = InfoRows(inven.SelectInfo.Parent.transform);
				inven.InventorySet(TownInven.eInvenMode.Character, null, false);
				Assert.Equal(new[] { "0", "15", "0" }, new[] { panel[18].text, panel[19].text, panel[20].text });

				InfoRows(Prefabs.Get(typeof(InDetailStatInfo), "InDetailStatInfo").GetComponent<InDetailStatInfo>().Parent.transform);
				((Container_CharMgr)UnityEngine.Object.FindObjectOfType(typeof(Container_CharMgr))).StatsPopup();
				string rows = "InDetailStatInfo(Clone)/Parent/Label_Info_";
				Harness.RunUntil(() => Player.Find(rows + "20/Value", false) != null && Text(rows + "20/Value") != "");	// shown two frames after it loads
				Assert.Equal(new[] { "0", "15", "0" }, new[] { Text(rows + "19/Value"), Text(rows + "20/Value"), Text(rows + "21/Value") });
			}
			finally
			{
				innate.Clear();
				buffs.Clear();
			}
		}

		static System.Collections.IDictionary ProtoMap(string proto)
		{
			return (System.Collections.IDictionary)typeof(Item).Assembly.GetType(proto).GetField("m_InfoMap", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		}

		// The stat rows as the prefab holds them under its parent: Label_Info_1 to 34 (the seven groups' 2, 4, 4, 6, 7,
		// 8 and 3 buff types), each its caption and its value; the values.
		static UILabel[] InfoRows(Transform parent)
		{
			UILabel[] values = new UILabel[34];
			for (int i = 0; i < values.Length; i++)
			{
				GameObject row = new GameObject("Label_Info_" + (i + 1));
				row.transform.parent = parent;
				new GameObject("Caption").AddComponent<UILabel>().transform.parent = row.transform;
				values[i] = new GameObject("Value").AddComponent<UILabel>();
				values[i].transform.parent = row.transform;
			}
			return values;
		}
	}
}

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

		static string Text(string path)
		{
			return Player.Find(path, false).GetComponent<UILabel>().text;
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
	}
}

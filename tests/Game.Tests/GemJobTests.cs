using System.IO;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The old character screen's jobs from the start (run/'s windows, the server in its own process): the
	// gem screens (make, reinforce, equip) and the deck (equip, swap, unequip).
	[Collection("Engine")]
	public class GemJobTests : GameTest
	{
		// From the start to the character screen (the old menu's character button), its summon tab up.
		static User ToCharacterScreen(string starter = null)
		{
			Harness.StartServer(true, 1, starter);
			Harness.ToTown("Jeweler");
			Harness.RunUntil(() => Player.Find("uiBtnSubMenu", false) != null);
			Harness.Wait(3f);
			Taps("uiButtonBack", "m_OpenBtn", "CharMgrBtn");
			return ArdorServer.MyUser;
		}

		[Fact]
		public void GemMadeFromAnItemReinforcesTheStartersGem()
		{
			ToCharacterScreen();
			Taps("m_Tap[1]", "BtnJewel");
			User user = ArdorServer.MyUser;
			int gold = user.Gold, items = user.ItemInven.ItemCnt;

			// The make tab: one item in, the make confirmed; the item is used up, its gold off the coins, and the likeliest gem comes.
			Taps("Container_JewelManagement(Clone)/m_Toggle[2]", "m_InJewelInvenItem/m_Grid/TownInvenItemIcon(Clone)#1", "m_goBtnComplete", "RightBtn");
			Harness.RunUntil(() => user.gemstoneInven.gemStoneList.Count == 2);
			Gemstone made = user.gemstoneInven.gemStoneList[1];
			Assert.Equal(items - 1, user.ItemInven.ItemCnt);
			int makeGold = gold - user.Gold;
			Assert.True(makeGold > 0);
			Harness.RunUntil(() => Text("CommonCredit/GoldValue") == string.Format("{0:n0}", user.Gold));	// the screen's coins follow
			Harness.RunUntil(() => Text("Global/CreditInfo_NowGold") == string.Format("{0:n0}", user.Gold));
			Harness.RunUntil(() => Player.Find("m_goBtnOK", false) != null);
			Assert.Equal(cJewelManager.Instance.GetSpriteName((byte)made.gemType, made.Grade), Player.Find("m_goIocnParent[0]/InJewelIcon(Clone)/m_icon", false).GetComponent<UISprite>().spriteName);
			Taps("m_goBtnOK");

			// The reinforce tab: one gem the goal, the other its material, for the table's gold.
			Taps("Container_JewelManagement(Clone)/m_Toggle[0]", "m_InJewelInven/m_Grid/InJewelIcon(Clone)#1", "m_InJewelInven/m_Grid/InJewelIcon(Clone)#1");
			Gemstone goal = ((JewelContainer_STR)UnityEngine.Object.FindObjectOfType(typeof(JewelContainer_STR))).m_GoalSlot.m_myGemstone;
			int cost = int.Parse(Text("m_ulBtnCost"));
			Assert.True(cost > 0);
			Taps("m_goBtnComplete", "RightBtn");
			Harness.RunUntil(() => Player.Find("m_goBtnOK", false) != null);
			Assert.Equal("Reinforce Success", Text("m_JewelContainer_STR/m_ulRes"));
			Assert.Equal(1, goal.Reinforce);
			Assert.Equal(new[] { goal }, user.gemstoneInven.gemStoneList.ToArray());
			Assert.Equal(gold - makeGold - cost, user.Gold);
			Assert.Equal(string.Format("{0:n0}", user.Gold), Text("Global/CreditInfo_NowGold"));
		}

		// A summon's detail, its first button the gem equip screen: its first slot opened for crowns, the
		// starter's gem put in it (the screen redraws the slot), then taken out for gold.
		[Fact]
		public void GemGoesIntoASummonsOpenedSlotFromTheEquipScreen()
		{
			User user = ToCharacterScreen();
			int cash = user.Cash, gold = user.Gold;
			Gemstone gem = user.gemstoneInven.gemStoneList[0];
			Taps("TownInvenSummonIcon(Clone)#2", "m_BuyBtn", "m_viewMgr/m_Jewel_Slot[0]/m_ubLock", "RightBtn");
			Summons summon = ((Container_JewelEquip)UnityEngine.Object.FindObjectOfType(typeof(Container_JewelEquip))).m_target;
			Harness.RunUntil(() => summon.isOpenGemSlot(0));
			Assert.True(user.Cash < cash);
			Harness.RunUntil(() => Text("Global/CreditInfo_NowCrown") == string.Format("{0:n0}", user.Cash));	// the screen's crowns follow
			Taps("m_jewelInvCtrl/m_InJewelInven/m_Grid/InJewelIcon(Clone)#1", "m_equipMgr/m_Jewel_Slot[0]", "m_equipMgr/EquipBtn");
			Harness.RunUntil(() => summon.GemStoneSlot[0] != null);
			Assert.Same(gem, summon.GemStoneSlot[0]);
			Assert.Equal(cJewelManager.Instance.GetSpriteName((byte)gem.gemType, gem.Grade), Player.Find("m_viewMgr/m_Jewel_Slot[0]/m_usIcon", false).GetComponent<UISprite>().spriteName);
			Taps("m_viewMgr/m_Jewel_Slot[0]/m_ubPull", "RightBtn");
			Harness.RunUntil(() => summon.GemStoneSlot[0] == null);
			Assert.True(user.Gold < gold);
			Harness.RunUntil(() => Text("Global/CreditInfo_NowGold") == string.Format("{0:n0}", user.Gold));
			Assert.Null(Player.Find("m_viewMgr/m_Jewel_Slot[0]/m_ubPull", false));
		}

		// The fuse tab with four full grade-1 gems of one type and 700 gold: two fused into the next grade (the result
		// shown, its gold off the screen's coins, the gem back in the list), the other two refused for the gold left
		// with the code's popup.
		[Fact]
		public void FullGemsFuseIntoTheNextGradeThenAreRefusedForGold()
		{
			string starter = Path.Combine(Harness.Data, "starter.json");
			Directory.CreateDirectory(Harness.Data);
			string full = "{ \"type\": 1, \"grade\": 1, \"reinforce\": 300 }";
			File.WriteAllText(starter, File.ReadAllText(Harness.Starter).Replace("\"gold\": 5000", "\"gold\": 700").Replace("{ \"type\": 1, \"grade\": 1 }", string.Join(", ", full, full, full, full)));
			User user = ToCharacterScreen(starter);
			int gold = user.Gold;
			Taps("m_Tap[1]", "BtnJewel", "Container_JewelManagement(Clone)/m_Toggle[1]", "m_InJewelInven/m_Grid/InJewelIcon(Clone)#1", "m_InJewelInven/m_Grid/InJewelIcon(Clone)#1");
			Gemstone goal = ((JewelContainer_Evol)UnityEngine.Object.FindObjectOfType(typeof(JewelContainer_Evol))).m_GoalSlot.m_myGemstone;
			int cost = int.Parse(Text("m_ulBtnCost"));
			// The material taken out and put back: the fuse is priced once, not twice.
			Taps("m_JewelContainer_Evol/Sprite_Slot02", "m_InJewelInven/m_Grid/InJewelIcon(Clone)#1");
			Assert.Equal(cost, int.Parse(Text("m_ulBtnCost")));
			Taps("m_goBtnComplete", "RightBtn");
			Harness.RunUntil(() => Player.Find("m_goBtnOK", false) != null);
			Assert.Equal("Fuse Success", Text("m_JewelContainer_Evol/m_ulRes"));
			Assert.Equal(cJewelManager.Instance.GetSpriteName(1, 2), Player.Find("m_JewelContainer_Evol/m_goIocnParent/InJewelIcon(Clone)/m_icon", false).GetComponent<UISprite>().spriteName);
			Assert.Equal(2, goal.Grade);
			Assert.Equal(gold - cost, user.Gold);
			Assert.Equal(string.Format("{0:n0}", user.Gold), Text("Global/CreditInfo_NowGold"));
			Taps("m_goBtnOK");
			Assert.Contains(goal, Player.Find("m_InJewelInven", false).GetComponent<InJewelInven>().Items);

			Taps("m_InJewelInven/m_Grid/InJewelIcon(Clone)#2", "m_InJewelInven/m_Grid/InJewelIcon(Clone)#2", "m_goBtnComplete");
			Assert.Equal("Not enough gold.\nBuy gold in the store?", Text("Popup/NormalSet/Info"));
		}

		// A summon's detail, its equip button the deck popup on the first free slot: one of the main summon's
		// kind refused with the code's message; one of another kind equipped, swapped for its twin, then
		// taken out by a tap on its deck slot; the screen redraws the deck and takes its loading screen down.
		[Fact]
		public void DeckTakesASummonFromTheCharacterScreenSwapsAndLetsItGo()
		{
			SummonsDeck deck = ToCharacterScreen().MainDeck;
			Taps("TownInvenSummonIcon(Clone)#2", "m_EquipBtn", "OkBtn");
			Assert.Equal("A summon of that kind is already in the deck.", Text("Popup/NormalSet/Info"));
			Taps("SingleBtn", "CancelBtn", "TownInvenSummonIcon(Clone)#4", "m_EquipBtn", "OkBtn");
			Harness.RunUntil(() => deck.GetSummons(1) != null);
			Summons first = deck.GetSummons(1);
			Harness.RunUntil(() => DeckIcon() == "Summon_" + first.KindID);
			Taps("TownInvenSummonIcon(Clone)#6", "m_EquipBtn", "SummonIcons[1]", "OkBtn");
			Harness.RunUntil(() => deck.GetSummons(1) != first);
			Assert.Equal(first.KindID, deck.GetSummons(1).KindID);
			Harness.RunUntil(() => !GlobalData.Instance.bTownUIUpdate && !UIStateMachine.StaticUIMachine.Loading.gameObject.activeSelf);	// the deck redrawn
			Taps("SummonMgr/SummonSlots[1]");
			Harness.RunUntil(() => deck.GetSummons(1) == null);
			Assert.False(UIStateMachine.StaticUIMachine.Loading.gameObject.activeSelf);
		}

		static string DeckIcon()
		{
			return Player.Find("SummonMgr/SummonSlots[1]/Icon", false).GetComponent<UISprite>().spriteName;
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The store's jobs through the client's network code and handlers against the game server's
	/// stand-in (in this process, over TCP) with the tree's Assets: the summon gacha (crowns and friend
	/// points), the item draw's room, the black market and its stack items, an in-app purchase that the store says is paid, and
	/// a stage entry's regen countdown. A new account of 100 crowns each time.
	/// </summary>
	[Collection("Engine")]
	public class StoreJobTests : GameTest
	{
		const int CROWNS = 100;
		readonly User m_Me;

		public StoreJobTests()
		{
			// The summons' text sheet as the language download leaves it (the user's summons read it).
			Harness.Sheet("Summon_ST", "<root></root>");
			File.WriteAllText(Path.Combine(Harness.Data, "starter.json"), "{ \"cash\": " + CROWNS + ", \"fpoint\": 500, \"mana\": 30, \"summonsInvenCount\": 50 }");
			Harness.StartServer(starter: Path.Combine(Harness.Data, "starter.json"));
			ArdorServer.showServerErrorPopup = false;
			cStoreManager.Instance.Init();
			m_Me = Harness.SignIn(91, "Shopper");
		}

		// The server's refusal of the last request.
		static ErrorCode Refused()
		{
			Harness.Reply(S2CMethodPacketID._S2C_ErrCode);
			return NHNet.lastErrorCodeType;
		}

		static int Price(eCDGroup group)
		{
			return TableData<TableINAPTable, DataINAPTable>.Instance.GetInAppGroup(group)[0].CD_Pay;
		}

		static byte Code(eCDGroup group)
		{
			return TableData<TableINAPTable, DataINAPTable>.Instance.GetInAppGroup(group)[0].cdCode;
		}

		// One crown summon, then ten and one, from the crown list, each paying the table's price; the
		// next ten finds too few crowns and changes nothing.
		[Fact]
		public void SummonGachaPaysTheTablesPriceUntilTheCrownsRunShort()
		{
			int summons = m_Me.SummonInven.summonsCount;
			ArdorServerCaller.Instance.C2S_GachaSummons(GachaType.Cash, false);
			Harness.RunUntil(() => m_Me.SummonInven.summonsCount == summons + 1);
			// The tables as the server read them (in this process) from the tree's Assets.
			int[] crownList = TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.Find(eGachaDisplaySummonType.Crown).SummonID;
			Assert.Equal(CROWNS - Price(eCDGroup.GachaSummon), m_Me.Cash);
			ArdorServerCaller.Instance.C2S_GachaTenSummons(Code(eCDGroup.Gacha10Summon));
			Harness.RunUntil(() => m_Me.SummonInven.summonsCount == summons + 12);
			int left = CROWNS - Price(eCDGroup.GachaSummon) - Price(eCDGroup.Gacha10Summon);
			Assert.Equal(left, m_Me.Cash);
			foreach (Summons s in m_Me.SummonInven.summonsList.GetRange(summons, 12))
				Assert.Contains(s.KindID, crownList);

			Assert.True(left < Price(eCDGroup.Gacha10Summon));
			ArdorServerCaller.Instance.C2S_GachaTenSummons(Code(eCDGroup.Gacha10Summon));
			Assert.Equal(ErrorCode.SummonGachaFail, Refused());
			Assert.Equal(left, m_Me.Cash);
			Assert.Equal(summons + 12, m_Me.SummonInven.summonsCount);
		}

		// The friend-point ten draw as the store's friend tab asks it (by name, with its row's code): ten and one for the
		// row's points; the next finds too few points and changes nothing.
		[Fact]
		public void FriendTenDrawPaysItsPointsUntilTheyRunShort()
		{
			int summons = m_Me.SummonInven.summonsCount, points = m_Me.FPoint, price = Price(eCDGroup.Gacha10SummonsFpoint);
			byte ten = Code(eCDGroup.Gacha10SummonsFpoint);
			Assert.Equal(S2CMethodPacketID._S2C_GachaTenResult, Harness.Request(S2CMethodPacketID._S2C_GachaTenResult, "C2S_GachaTenSummons", ten));
			Harness.RunUntil(() => m_Me.SummonInven.summonsCount == summons + 11);
			Assert.Equal(points - price, m_Me.FPoint);
			Assert.Equal(CROWNS, m_Me.Cash);

			Assert.True(m_Me.FPoint < price);
			Assert.Equal(S2CMethodPacketID._S2C_ErrCode, Harness.Request(S2CMethodPacketID._S2C_GachaTenResult, "C2S_GachaTenSummons", ten));
			Assert.Equal(summons + 11, m_Me.SummonInven.summonsCount);
		}

		// A stage's entry takes its mana and tells the time to the next regen, which the town's timers count down from.
		[Fact]
		public void StageEntryKeepsTheRegenCountdown()
		{
			Assert.Equal(S2CMethodPacketID._S2C_ScenarioJoinComplete, Harness.Request(S2CMethodPacketID._S2C_ScenarioJoinComplete, "C2S_CreateScenarioGame", 1001, 0UL, (byte)0));
			Assert.True(m_Me.mana.RemainRegenTime > TimeSpan.Zero, m_Me.mana.RemainRegenTime.ToString());
		}

		// The black market's goods (Event_LStore) each as many times as its limit allows, for its price;
		// the potions they hold are counted and one is used; past the limit, or with no potion, refused.
		[Fact]
		public void BlackMarketSellsUpToTheLimitAndItsPotionsAreUsed()
		{
			ArdorServerCaller.Instance.C2S_LShopGoods();
			Harness.RunUntil(() => cStoreManager.Instance.RcvLimitStoreDataFromSvr);
			LimitedShopGood good = cStoreManager.Instance.GetDicLimitShopGood(1);
			Assert.True(good.RemainCount > 0 && good.RemainCount == good.SellLimit);
			for (int i = good.RemainCount; i > 0; i--)
			{
				int cash = m_Me.Cash, potions = m_Me.stackItem.Potion;
				ArdorServerCaller.Instance.C2S_LShopBuy(good.StoreID);
				Harness.Reply(S2CMethodPacketID._S2C_LShopBuyResult);
				Assert.Equal(cash - good.Price, m_Me.Cash);
				Assert.True(m_Me.stackItem.Potion > potions);
			}
			ArdorServerCaller.Instance.C2S_LShopBuy(good.StoreID);
			Assert.Equal(ErrorCode.PurchaseFail, Refused());

			short held = m_Me.stackItem.Potion;
			ArdorServerCaller.Instance.C2S_UseStackItem(eStackItemType.Potion);
			Harness.RunUntil(() => m_Me.stackItem.Potion == held - 1);
			ArdorServerCaller.Instance.C2S_UseStackItem(eStackItemType.PartyResScroll);
			Assert.Equal(ErrorCode.Unavailable, Refused());
		}

		// Room for five more summons (the inventory's plus button's request, 22): the row's price times the
		// expansion's number (GetInvenBuyCount), as the button shows it; the next one costs more than is left.
		[Fact]
		public void SummonRoomCostsThePriceTimesTheExpansionsNumber()
		{
			int rooms = m_Me.SummonInven.InvenCnt, price = Price(eCDGroup.BuySummonInven) * m_Me.SummonInven.GetInvenBuyCount(m_Me.clearedAct.ClearActNo);
			Assert.Equal(S2CMethodPacketID._S2C_BuyStackItem, Harness.Request("C2S_BuyStackItem", (byte)22));
			Assert.Equal(rooms + 5, m_Me.SummonInven.InvenCnt);
			Assert.Equal(CROWNS - price, m_Me.Cash);
			Assert.True(m_Me.Cash < Price(eCDGroup.BuySummonInven) * m_Me.SummonInven.GetInvenBuyCount(m_Me.clearedAct.ClearActNo));
			Assert.Equal(S2CMethodPacketID._S2C_ErrCode, Harness.Request("C2S_BuyStackItem", (byte)22));
			Assert.Equal(rooms + 5, m_Me.SummonInven.InvenCnt);
		}

		// An item draw needs room in the item inventory (this account has none): refused with the code's error, nothing paid.
		[Fact]
		public void ItemDrawWithoutRoomIsRefused()
		{
			int points = m_Me.FPoint, items = m_Me.ItemInven.ItemCnt;
			ArdorServerCaller.Instance.C2S_ItemTenGacha(Code(eCDGroup.Gacha10ItemFPoint));
			Assert.Equal(ErrorCode.ItemGachaFail, Refused());
			Assert.Equal(points, Harness.Server.accounts.FindByName("Shopper").fpoint);
			Assert.Equal(items, m_Me.ItemInven.ItemCnt);
		}

		// A purchase the store says is paid (only a test sets that) sends its receipt to the server,
		// which has nothing to verify it with: refused, and no crowns are credited.
		[Fact]
		public void PaidReceiptIsRefusedAndNothingIsCredited()
		{
			MethodInfo result = typeof(HiveModuleDelegate).GetMethod("ResultDelegate", BindingFlags.NonPublic | BindingFlags.Static);
			C2SModule.Social.SetCommonResultDelegate((Action<C2SModule.Api, C2SModule.Parameter, C2SModule.Error>)
				Delegate.CreateDelegate(typeof(Action<C2SModule.Api, C2SModule.Parameter, C2SModule.Error>), result));
			C2SModule.Inapp.testPaidResult = new C2SModule.Parameter();
			C2SModule.Inapp.testPaidResult["receipt"] = new Dictionary<string, object> { { "GOOGLEPLAY_RECEIPT", "{}" }, { "GOOGLEPLAY_SIGNATURE", "x" } };
			NHHiveAPI.Inapp.Purchase("crown_100");
			Assert.Equal(ErrorCode.InApp_VerificationErr, Refused());
			Assert.Equal(CROWNS, m_Me.Cash);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The store's jobs through the client's network code and handlers against the game server's
	/// stand-in (in this process, over TCP) with the tree's Assets: the summon gacha, the black market
	/// and its stack items, and an in-app purchase that the store says is paid. A new account of 100
	/// crowns each time.
	/// </summary>
	[Collection("Engine")]
	public class StoreJobTests : IDisposable
	{
		const int CROWNS = 100;
		readonly string m_Dir = Path.Combine(Path.GetTempPath(), "StoreJobTests_" + Guid.NewGuid().ToString("N"));
		readonly string m_SavedContent = Engine.ContentPath, m_SavedData = Engine.PersistentDataPath;
		readonly GameServer m_Server;
		readonly User m_Me;

		public StoreJobTests()
		{
			Engine.Reset();
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.csproj")))
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			// The summons' text sheet as the language download leaves it (the user's summons read it).
			Engine.PersistentDataPath = Path.Combine(m_Dir, "persistent");
			string lang = LocalizeArdor.m_eNowLanguage.ToString();
			Directory.CreateDirectory(Path.Combine(Engine.PersistentDataPath, lang, "xml"));
			File.WriteAllText(Path.Combine(Engine.PersistentDataPath, lang, "xml", "Summon_ST.xml"), "<root></root>");
			PlayerPrefs.SetInt(lang + "Summon_ST", CurrentBundleVersion.StringVersion);
			System.Collections.IEnumerator load = LocalizeArdor.GetXmlDocWWW(LocalizeArdor.m_eNowLanguage, "Summon_ST");
			while (load.MoveNext()) { }
			File.WriteAllText(Path.Combine(m_Dir, "starter.json"), "{ \"cash\": " + CROWNS + ", \"summonsInvenCount\": 50 }");
			m_Server = new GameServer(FreePort(), FreePort(), Path.Combine(root, "Assets"), Path.Combine(m_Dir, "starter.json"));
			m_Server.Start();

			GameObject net = new GameObject("ZenriMexMgr");
			net.AddComponent<ZenriMexMgrComponent>();
			net.AddComponent<NHNet>();
			NHNet.showIndicator = false;
			ArdorServer.showServerErrorPopup = false;
			cStoreManager.Instance.Init();
			ZenriMexMgr.Disconnect();
			Engine.Frame();
			ArdorServer.m_CanReconnectTry = false;
			NHNet.lastReceivedID = (S2CMethodPacketID)0xFFFF;
			Assert.True(ZenriMexMgr.Connect("127.0.0.1", (ushort)m_Server.port));
			RunUntil(() => NHNet.lastReceivedID == S2CMethodPacketID._S2C_ConnectInfo);
			ArdorServerCaller.Instance.C2S_vidLoginReq(91, 1, 1, "pc", "key", eMarketType.GO, true, "os");
			RunUntil(() => ZenriMexMgr.ModeID == ClientMode.CreateUser);
			ArdorServerCaller.Instance.C2S_CreateUser("Shopper");
			RunUntil(() => ZenriMexMgr.ModeID == ClientMode.InTown && ArdorServer.MyUser != null);
			m_Me = ArdorServer.MyUser;
		}

		public void Dispose()
		{
			C2SModule.Inapp.testPaidResult = null;
			C2SModule.Social.SetCommonResultDelegate(null);
			ZenriMexMgr.Disconnect();
			Engine.Frame();
			ZenriMexMgr.ModeID = ClientMode.None;	// the next start is not in town
			m_Server.Stop();
			ArdorServer.MyUser = null;
			ArdorServer.showServerErrorPopup = true;
			// The login read the tree's quest tables; other tests read their own.
			ProtoData.QuestProto.Clear(); ProtoData.SubQuestProto.Clear(); ProtoData.MissionProto.Clear();
			ProtoData.DQListProto.Clear(); ProtoData.AQListProto.Clear(); ProtoData.RWDListProto.Clear();
			Engine.Reset();
			Engine.ContentPath = m_SavedContent;
			Engine.PersistentDataPath = m_SavedData;
			Directory.Delete(m_Dir, true);
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		static void RunUntil(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
				Engine.Frame();
				System.Threading.Thread.Sleep(1);
			}
		}

		// The server's refusal of the last request.
		static ErrorCode Refused()
		{
			NHNet.lastReceivedID = (S2CMethodPacketID)0xFFFF;
			RunUntil(() => NHNet.lastReceivedID == S2CMethodPacketID._S2C_ErrCode);
			return NHNet.lastErrorCodeType;
		}

		static int Price(eCDGroup group)
		{
			return TableData<TableINAPTable, DataINAPTable>.Instance.GetInAppGroup(group)[0].CD_Pay;
		}

		// One crown summon, then ten and one, from the crown list, each paying the table's price; the
		// next ten finds too few crowns and changes nothing.
		[Fact]
		public void SummonGachaPaysTheTablesPriceUntilTheCrownsRunShort()
		{
			int summons = m_Me.SummonInven.summonsCount;
			ArdorServerCaller.Instance.C2S_GachaSummons(GachaType.Cash, false);
			RunUntil(() => m_Me.SummonInven.summonsCount == summons + 1);
			// The tables as the server read them (in this process) from the tree's Assets.
			int[] crownList = TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.Find(eGachaDisplaySummonType.Crown).SummonID;
			Assert.Equal(CROWNS - Price(eCDGroup.GachaSummon), m_Me.Cash);
			ArdorServerCaller.Instance.C2S_GachaTenSummons(false);
			RunUntil(() => m_Me.SummonInven.summonsCount == summons + 12);
			int left = CROWNS - Price(eCDGroup.GachaSummon) - Price(eCDGroup.Gacha10Summon);
			Assert.Equal(left, m_Me.Cash);
			foreach (Summons s in m_Me.SummonInven.summonsList.GetRange(summons, 12))
				Assert.Contains(s.KindID, crownList);

			Assert.True(left < Price(eCDGroup.Gacha10Summon));
			ArdorServerCaller.Instance.C2S_GachaTenSummons(false);
			Assert.Equal(ErrorCode.SummonGachaFail, Refused());
			Assert.Equal(left, m_Me.Cash);
			Assert.Equal(summons + 12, m_Me.SummonInven.summonsCount);
		}

		// The black market's goods (Event_LStore) each as many times as its limit allows, for its price;
		// the potions they hold are counted and one is used; past the limit, or with no potion, refused.
		[Fact]
		public void BlackMarketSellsUpToTheLimitAndItsPotionsAreUsed()
		{
			ArdorServerCaller.Instance.C2S_LShopGoods();
			RunUntil(() => cStoreManager.Instance.RcvLimitStoreDataFromSvr);
			LimitedShopGood good = cStoreManager.Instance.GetDicLimitShopGood(1);
			Assert.True(good.RemainCount > 0 && good.RemainCount == good.SellLimit);
			for (int i = good.RemainCount; i > 0; i--)
			{
				int cash = m_Me.Cash, potions = m_Me.stackItem.Potion;
				NHNet.lastReceivedID = (S2CMethodPacketID)0xFFFF;
				ArdorServerCaller.Instance.C2S_LShopBuy(good.StoreID);
				RunUntil(() => NHNet.lastReceivedID == S2CMethodPacketID._S2C_LShopBuyResult);
				Assert.Equal(cash - good.Price, m_Me.Cash);
				Assert.True(m_Me.stackItem.Potion > potions);
			}
			ArdorServerCaller.Instance.C2S_LShopBuy(good.StoreID);
			Assert.Equal(ErrorCode.PurchaseFail, Refused());

			short held = m_Me.stackItem.Potion;
			ArdorServerCaller.Instance.C2S_UseStackItem(eStackItemType.Potion);
			RunUntil(() => m_Me.stackItem.Potion == held - 1);
			ArdorServerCaller.Instance.C2S_UseStackItem(eStackItemType.PartyResScroll);
			Assert.Equal(ErrorCode.Unavailable, Refused());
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
			NHNet.lastReceivedID = (S2CMethodPacketID)0xFFFF;
			NHHiveAPI.Inapp.Purchase("crown_100");
			RunUntil(() => NHNet.lastReceivedID == S2CMethodPacketID._S2C_ErrCode);
			Assert.Equal(ErrorCode.InApp_VerificationErr, NHNet.lastErrorCodeType);
			Assert.Equal(CROWNS, m_Me.Cash);
		}
	}
}

using System;
using System.Collections;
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
	/// Job tests of summon management (level-up, sell, reinforce limit, skill text), the store
	/// (crown packs, crown-priced items), summon reviews and the ranking pages, driven through the
	/// classes the UI and the server handlers call. Text tables and the small XML files are written
	/// in a temp folder that stands for Assets/. From the start through run/ (the tree's Assets): the
	/// old town bar's refills and the old store's item draw, black-market tab and item tab, the ten draw's popup and the NH store's item draws.
	/// </summary>
	[Collection("Engine")]
	public class SummonStoreJobTests : GameTest
	{
		TcpListener m_Listener;
		Socket m_Server;

		public SummonStoreJobTests()
		{
			Engine.ContentPath = Path.Combine(Harness.Data, "Assets");
		}

		public override void Dispose()
		{
			if (m_Server != null)
			{
				m_Server.Close();
				m_Listener.Stop();
			}
			base.Dispose();
		}

		void Write(string path, string text)
		{
			string full = Path.Combine(Engine.ContentPath, path);
			Directory.CreateDirectory(Path.GetDirectoryName(full));
			File.WriteAllText(full, text);
		}

		static readonly FieldInfo s_GameConfig = typeof(GameConfig).GetField("ConfigValues", BindingFlags.NonPublic | BindingFlags.Static);

		static readonly FieldInfo s_LanguageIndex = typeof(NHCommonUtils).GetField("languageSelectionIndex", BindingFlags.NonPublic | BindingFlags.Static);

		// The game's config (two languages) and the store's texts; dropped again by ClearTexts.
		void WriteTexts()
		{
			Write("Resources/GameConfig.txt", "ID\tValue\n1\tKO\n2\t\"KO\nEN\"\n3\t\"한국어\nEnglish\"\n100\tKO\n");
			Write("Resources/GameString/Common.txt", "ID\tKO\tEN\n"
				+ Row(eCommon.SHOP_BUYPOPUP_ASKTITLE, "구매") + Row(eCommon.SHOP_BUYPOPUP_ASKDESC, "{0} 을(를) 구매할까요?")
				+ Row(eCommon.SHOP_BUY_CROWNITEMTITLE, "크라운 {0}개") + Row(eCommon.SHOP_BUYPOPUP_ASKBUTTON, "예")
				+ Row(eCommon.SHOP_BUYPOPUP_CANCLEBUTTON, "아니오"));
			s_GameConfig.SetValue(null, null);
			s_LanguageIndex.SetValue(null, -1);
			TextLoader.Clear();
		}

		static string Row(eCommon key, string text)
		{
			return (int)key + "\t" + text + "\t" + text + "\n";
		}

		static void ClearTexts()
		{
			TextLoader.Clear();
			s_GameConfig.SetValue(null, null);
			s_LanguageIndex.SetValue(null, -1);
		}

		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field).SetValue(target, value);
		}

		// The review popup, inactive, with the editor and the list its prefab gives it.
		static NHPopup_EvaluationView NewReviewPopup()
		{
			GameObject popupGo = new GameObject("Popup_EvaluationView");
			popupGo.SetActive(false);
			NHPopup_EvaluationView popup = popupGo.AddComponent<NHPopup_EvaluationView>();
			popup.uitoggleScore = new UIToggle[5];
			for (int i = 0; i < 5; i++)
				popup.uitoggleScore[i] = Child<UIToggle>(popupGo, "Score" + i);
			popup.uiinputMsg = Child<UIInput>(popupGo, "Message");
			popup.uiBtnDelete = Child<UIButton>(popupGo, "Delete");
			popup.uiBtnEvaluate = Child<UIButton>(popupGo, "Evaluate");
			popup.uiScvIdentified = Child<UIScrollView>(popupGo, "List");
			popup.uiScvIdentified.gameObject.AddComponent<UIPanel>();
			popup.uiWrapContent = Child<NHWarpContent>(popup.uiScvIdentified.gameObject, "Wrap");
			return popup;
		}

		static T Child<T>(GameObject parent, string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go.AddComponent<T>();
		}

		// The GUI manager and the yes/no popup as its prefab would be, woken once and left hidden.
		static NHPopup_YesNo MakeYesNoPopup()
		{
			GameObject manager = new GameObject("GUIManager");
			manager.SetActive(false);
			NHGUIManager gui = manager.AddComponent<NHGUIManager>();
			gui.windowRoot = new GameObject("WindowRoot");
			manager.SetActive(true);

			GameObject popupGo = new GameObject("Popup_YesNo");
			popupGo.SetActive(false);
			NHPopup_YesNo popup = popupGo.AddComponent<NHPopup_YesNo>();
			popup.uiBtnYes = Child<UIButton>(popupGo, "Yes");
			popup.uiBtnNo = Child<UIButton>(popupGo, "No");
			popup.uiLabTitle = Child<UILabel>(popupGo, "Title");
			popup.uiLabDescription = Child<UILabel>(popupGo, "Description");
			popup.uiLabYes = Child<UILabel>(popupGo, "YesLabel");
			popup.uiLabNo = Child<UILabel>(popupGo, "NoLabel");
			popupGo.SetActive(true);
			popupGo.SetActive(false);
			return popup;
		}

		// Store / IAP: a crown pack of the store list, bought and confirmed, goes to the platform
		// SDK, which answers unpaid: no receipt reaches the game and nothing is verified.
		[Fact]
		public void ConfirmedCrownPurchaseEndsUnpaid()
		{
			Engine.Reset();
			WriteTexts();
			List<string> answers = new List<string>();
			C2SModule.Social.SetCommonResultDelegate((api, arg, error) => answers.Add(api + (error != null ? " unpaid" : " paid")));
			NHPopup_YesNo popup = MakeYesNoPopup();

			DataVC pack = new DataVC();
			Set(pack, "PID", "crown_pack_100");
			Set(pack, "VC", 100);
			GameObject itemGo = new GameObject("StoreCreditItem");
			itemGo.SetActive(false);
			NHGUIItem_StoreCreditList item = itemGo.AddComponent<NHGUIItem_StoreCreditList>();
			item.uiButtonDoit = Child<UIButton>(itemGo, "Buy");
			itemGo.SetActive(true);
			item.SetItemInfo(pack);

			TextWriter savedOut = Console.Out;
			StringWriter log = new StringWriter();
			TextWriter savedErr = Console.Error;
			Console.SetOut(log);
			Console.SetError(log);
			try
			{
				item.uiButtonDoit.gameObject.SendMessage("OnClick");
				for (int i = 0; i < 5; ++i)
					Engine.Frame();
				Assert.True(popup.gameObject.activeSelf, log.ToString());		// 구매 확인을 묻는다
				Assert.Equal("구매", popup.uiLabTitle.text);
				Assert.Equal("크라운 100개 을(를) 구매할까요?", popup.uiLabDescription.text);
				Assert.Equal("예", popup.uiLabYes.text);
				Assert.DoesNotContain("error log", log.ToString());	// 확인 전에는 결제하지 않는다

				popup.uiBtnYes.gameObject.SendMessage("OnClick");
				for (int i = 0; i < 5; ++i)
					Engine.Frame();
			}
			finally
			{
				Console.SetOut(savedOut);
				Console.SetError(savedErr);
				ClearTexts();
			}

			Assert.False(popup.gameObject.activeSelf);
			// The purchase's result came to the game's result delegate as the store's: unpaid (an error), nothing paid.
			Assert.Equal(new[] { "INAPP_PURCHASE unpaid" }, answers);
		}

		// ---- summons: kinds of each rank put in the Summons.xml cache (ProtoData.SummonsProto,
		// whose reader needs the downloaded text), and the smallest user level, skill-up and
		// friendship files ----

		const int KIND_BASE = 9800;		// kind KIND_BASE + r has rank r (1 Normal .. 7 Myth)

		static readonly object s_ProtoLock = new object();

		static IDictionary ProtoMap(string proto, string field)
		{
			return (IDictionary)typeof(User).Assembly.GetType(proto).GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).GetValue(null);
		}

		void EnsureSummonKinds()
		{
			// The user levels, the skill-up rows and the friendship rows load through their own
			// readers (once in the run, so only if nobody loaded them before).
			Write("BundleResources/xml/UserLevel.xml", "<root><UserLevel><Level>1</Level><ReqExp>0</ReqExp><MP>0</MP></UserLevel></root>");
			Write("BundleResources/xml/SummonsSkillup.xml", "<root><SummonSkillup><ID>" + KIND_BASE + "</ID><SkillLevel>1</SkillLevel><SkillName>a</SkillName>"
				+ "<A1>0</A1><A2>0</A2><A3>0</A3><B1>0</B1><B2>0</B2><B3>0</B3></SummonSkillup></root>");
			Write("BundleResources/xml/Fship_List.xml", "<root><Fship_List><Rank>1</Rank><Max>100</Max><First>0</First><Repeat>0</Repeat></Fship_List></root>");
			lock (s_ProtoLock)
			{
				Type proto = typeof(User).Assembly.GetType("ProtoData.SummonsProto");
				IDictionary text = ProtoMap("ProtoData.SummonsProto", "m_TextInfoMap");
				IDictionary info = ProtoMap("ProtoData.SummonsProto", "m_InfoMap");
				for (byte rank = 1; rank <= 7; rank++)
				{
					int kind = KIND_BASE + rank;
					if (!text.Contains(kind))
						text.Add(kind, new ProtoData.SummonTextInfo { m_ID = kind });
					if (!info.Contains(kind))
						info.Add(kind, new ProtoData.SummonsProtoInfo { ID = kind, Rank = rank, BaseMaxLv = 30, Type = 1, Element = 1, HP = 100, ATK = 10, DEF = 10 });
				}
				FieldInfo max = proto.GetField("m_MaxSummonsID", BindingFlags.NonPublic | BindingFlags.Static);
				if ((int)max.GetValue(null) < KIND_BASE + 7)
					max.SetValue(null, KIND_BASE + 7);

			}
		}

		static SummonsInfo Summon(ulong oid, byte rank, int exp, short reinforce = 0, byte maxReinforce = 0)
		{
			SummonsInfo info = new SummonsInfo();
			info.m_OID = oid;
			info.m_KindID = KIND_BASE + rank;
			info.m_Exp = exp;
			info.m_Reinforce = reinforce;
			info.m_MaxReinforce = maxReinforce;
			return info;
		}

		// A user as the login fills it (S2C_SetuserInfo, S2C_CharacterList, the summons and deck
		// lists): user exp 1000, gold 5000, main summon 5; summon 6 is in the PVE deck of
		// character 70, summon 7 in its PVP deck.
		User NewSummonUser()
		{
			EnsureSummonKinds();
			ZenriMex.UserInfo info = new ZenriMex.UserInfo();
			info.m_OID = 1;
			info.m_Name = "tester";
			info.m_Exp = 1000;
			info.m_Gold = 5000;
			info.m_InvenCnt = 20;
			info.m_SummonsInvenCnt = 20;
			info.m_GemstoneInvenCnt = 20;
			info.m_MainSummonsOID = 5;
			info.m_MainChaOID = 70;
			User user = new User();
			user.SetUserInfo(info);
			CharacterInfo cha = new CharacterInfo();
			cha.m_OID = 70;
			cha.m_KindID = (byte)eCharacterKind.Fighter;
			user.AddCharacter(new CharacterInfo[] { cha });
			user.AddSummons(new SummonsInfo[] {
				Summon(1, 3, 100), Summon(2, 1, 50), Summon(3, 1, 70), Summon(4, 3, 1000),
				Summon(5, 1, 10), Summon(6, 1, 20), Summon(7, 1, 30) });
			DeckInfo pve = new DeckInfo { m_CharOID = 70, m_SummonsOID = 6, m_SlotNo = 0, m_DeckType = (byte)eDeckType.PVE };
			DeckInfo pvp = new DeckInfo { m_CharOID = 70, m_SummonsOID = 7, m_SlotNo = 0, m_DeckType = (byte)eDeckType.PVP };
			user.InitDeck(new DeckInfo[] { pve, pvp });
			return user;
		}

		// Summon level-up: the level-up window checks the feed, sends C2S_LevelUp, and the server's
		// S2C_LevelUp takes the eaten summons away and gives the target its new exp and the gold left.
		[Fact]
		public void SummonLevelUpFeedsTheMaterialsToTheTarget()
		{
			Connect();
			User user = NewSummonUser();
			ArdorServer.MyUser = user;

			int exp;
			Assert.Equal(0, user.IsEnableExpUpSummons(1, new ulong[] { 2, 3 }, out exp));
			Assert.Equal(100 + 50 + 70, exp);

			bool replied = false;
			NHNet.Request("C2S_LevelUp", 1UL, new ulong[] { 2, 3 }).OnReceived((S2CMethodPacketID id, object parameters) =>
			{
				if (id != S2CMethodPacketID._S2C_LevelUp)
					return NHNet.eWait.Continue;
				replied = true;
				return NHNet.eWait.Stop;
			});
			BinaryReader request = ReceiveRequest(C2SMethodPacketID._C2S_LevelUp);
			Assert.Equal(1UL, (ulong)Packet.Read(request, typeof(ulong)));
			Assert.Equal(new ulong[] { 2, 3 }, (ulong[])Packet.Read(request, typeof(ulong[])));

			SendToClient(S2CMethodPacketID._S2C_LevelUp, 1UL, new ulong[] { 2, 3 }, exp, 0, 4800);
			RunUntil(() => replied);

			Assert.Null(user.SummonInven.FindSummons(2));
			Assert.Null(user.SummonInven.FindSummons(3));
			Assert.Equal(exp, user.SummonInven.FindSummons(1).Exp);
			Assert.Equal(4800, user.Gold);
		}

		// The level-up check's refusals, in the order it makes them.
		[Theory]
		[InlineData(99UL, new ulong[] { 2 }, 1)]		// no such target
		[InlineData(4UL, new ulong[] { 2 }, 2)]			// target already at the user's exp
		[InlineData(1UL, new ulong[] { 2, 99 }, 3)]		// a material is missing
		[InlineData(1UL, new ulong[] { 1 }, 4)]			// the target fed to itself
		[InlineData(1UL, new ulong[] { 5 }, 5)]			// the main summon
		[InlineData(1UL, new ulong[] { 6 }, 6)]			// in the PVE deck
		[InlineData(1UL, new ulong[] { 7 }, 6)]			// in the PVP deck
		public void LevelUpRefusesWhatCannotBeFed(ulong target, ulong[] materials, int expected)
		{
			User user = NewSummonUser();
			int exp;
			Assert.Equal(expected, user.IsEnableExpUpSummons(target, materials, out exp));
		}

		// Selling: worn summons are refused, the price is the table gold of the others; the
		// server's S2C_SellSummonAll takes sold summons out of the decks too.
		[Fact]
		public void SellSumsTableGoldAndTheSoldSummonLeavesItsDeck()
		{
			Connect();
			User user = NewSummonUser();
			ArdorServer.MyUser = user;
			if (TableSummons.isInitialized)
				((ITableData)TableSummons.Instance).DestroyInstance();
			DataSummons normal = new DataSummons();
			Set(normal, "ID", KIND_BASE + 1);
			Set(normal, "Gold", 30);
			DataSummons rare = new DataSummons();
			Set(rare, "ID", KIND_BASE + 3);
			Set(rare, "Gold", 200);
			TableSummons.Create(new DataSummons[] { normal, rare });
			try
			{
				int gold;
				Assert.True(user.isEnableSummonSell(new ulong[] { 1, 2 }, out gold));
				Assert.Equal(200 + 30, gold);
				Assert.False(user.isEnableSummonSell(new ulong[] { 2, 6 }, out gold));
				Assert.Equal(1, user.IsSellSummons(99));
				Assert.Equal(2, user.IsSellSummons(7));
			}
			finally
			{
				((ITableData)TableSummons.Instance).DestroyInstance();
			}

			// A sale the server made (as after a deck change elsewhere): summons 6 and 7 go.
			Character cha = user.GetCharacter(70);
			Assert.NotNull(cha.summonsDeck.GetSummons(0));
			ZenriMexMgr.DoExecer(Message(S2CMethodPacketID._S2C_SellSummonAll, new ulong[] { 6, 7 }, 5100));
			Assert.Null(user.SummonInven.FindSummons(6));
			Assert.Null(user.SummonInven.FindSummons(7));
			Assert.Null(cha.summonsDeck.GetSummons(0));
			Assert.Null(cha.PVPsummonsDeck.GetSummons(0));
			Assert.Equal(5100, user.Gold);
		}

		// A summon is full once its points reach (over-reinforce + rank + 2) * 15; the full point
		// the reinforce windows show must be that same number for every rank.
		[Theory]
		[InlineData(1, 0)]
		[InlineData(6, 10)]
		[InlineData(7, 10)]
		public void FullReinforcePointIsWhereTheSummonBecomesFull(byte rank, byte maxReinforce)
		{
			EnsureSummonKinds();
			Summons below = new Summons(Summon(1, rank, 0, (short)((maxReinforce + rank + 2) * 15 - 1), maxReinforce));
			Summons full = new Summons(Summon(2, rank, 0, (short)((maxReinforce + rank + 2) * 15), maxReinforce));
			Assert.False(below.isFullReinforce);
			Assert.True(full.isFullReinforce);
			Assert.Equal(full.ReinforcePoint, full.fullReinforcePoint);
		}

		// Store gacha: the store window's single crown summon button asks the server for a cash
		// summon draw in the request's own form (GachaType, IsTutorial), as NHNet calls it by name.
		[Fact]
		public void StoreSummonButtonSendsTheCashSummonRequest()
		{
			Connect();
			User user = NewSummonUser();
			user.Cash = 300;
			ArdorServer.MyUser = user;
			if (TableINAPTable.isInitialized)
				((ITableData)TableINAPTable.Instance).DestroyInstance();
			DataINAPTable summon = new DataINAPTable();
			Set(summon, "CD_CODE", 1);
			Set(summon, "CD_GROUP", eCDGroup.GachaSummon);
			Set(summon, "CD_TYPE", DataINAPTable.eCDType.Cash);
			Set(summon, "CD_Pay", 300);
			TableINAPTable.Create(new DataINAPTable[] { summon });
			try
			{
				GameObject storeGo = new GameObject("Window_Store");
				storeGo.SetActive(false);
				NHWindow_Store store = storeGo.AddComponent<NHWindow_Store>();
				store.uiButtonCrownPackages = new UIButton[] { Child<UIButton>(storeGo, "Summon"), Child<UIButton>(storeGo, "Summon10"), Child<UIButton>(storeGo, "Item"), Child<UIButton>(storeGo, "Item10") };
				store.uiButtonsCrownSummonNav = new UIButton[] { Child<UIButton>(storeGo, "CrownPrev"), Child<UIButton>(storeGo, "CrownNext") };
				store.uiButtonsFriendSummonNav = new UIButton[] { Child<UIButton>(storeGo, "FriendPrev"), Child<UIButton>(storeGo, "FriendNext") };
				store.uiTabs = new UIToggle[0];
				storeGo.SetActive(true);

				store.uiButtonCrownPackages[0].gameObject.SendMessage("OnClick");
				BinaryReader request = ReceiveRequest(C2SMethodPacketID._C2S_GachaSummons);
				Assert.Equal(GachaType.Cash, (GachaType)Packet.Read(request, typeof(GachaType)));
				Assert.False((bool)Packet.Read(request, typeof(bool)));
				Assert.Equal(request.BaseStream.Length, request.BaseStream.Position);
			}
			finally
			{
				((ITableData)TableINAPTable.Instance).DestroyInstance();
			}
		}

		// ---- server on 127.0.0.1 (as ServerLayerTests) ----

		void Connect()
		{
			Engine.Reset();
			GameObject net = new GameObject("ZenriMexMgr");
			net.AddComponent<ZenriMexMgrComponent>();
			net.AddComponent<NHNet>();
			NHNet.showIndicator = false;

			m_Listener = new TcpListener(IPAddress.Loopback, 0);
			m_Listener.Start();
			Assert.True(ZenriMexMgr.Connect("127.0.0.1", (ushort)((IPEndPoint)m_Listener.LocalEndpoint).Port));
			m_Server = m_Listener.AcceptSocket();
			m_Server.ReceiveTimeout = 5000;
			RunUntil(() => ZenriMexMgr.isConnected);
			SendToClient(S2CMethodPacketID._S2C_ConnectInfo, new byte[0], new byte[0], (ushort)0);
			ReceiveRequest(C2SMethodPacketID._C2S_SendPing);
		}

		static BinaryReader Message(S2CMethodPacketID id, params object[] args)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write((ushort)id);
			Packet.Write(bw, args);
			bw.Flush();
			stream.Position = 0;
			return new BinaryReader(stream);
		}

		void SendToClient(S2CMethodPacketID id, params object[] args)
		{
			byte[] body = ((MemoryStream)Message(id, args).BaseStream).ToArray();
			byte[] frame = new byte[4 + body.Length];
			BitConverter.GetBytes(body.Length).CopyTo(frame, 0);
			body.CopyTo(frame, 4);
			m_Server.Send(frame);
		}

		BinaryReader ReceiveRequest(C2SMethodPacketID id)
		{
			while (true)
			{
				int length = BitConverter.ToInt32(ReceiveBytes(4), 0);
				BinaryReader br = new BinaryReader(new MemoryStream(ReceiveBytes(length)));
				ushort received = br.ReadUInt16();
				if (received == (ushort)id)
					return br;
				Assert.Equal((ushort)C2SMethodPacketID._C2S_SendPing, received);
			}
		}

		byte[] ReceiveBytes(int count)
		{
			byte[] bytes = new byte[count];
			int got = 0;
			while (got < count)
			{
				RunUntil(() => m_Server.Poll(1000, SelectMode.SelectRead));
				int n = m_Server.Receive(bytes, got, count - got, SocketFlags.None);
				Assert.True(n > 0, "connection closed");
				got += n;
			}
			return bytes;
		}

		static void RunUntil(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
				Engine.Frame();
				System.Threading.Thread.Sleep(1);
			}
		}

		// Summon reviews: the next page of a summon's reviews is asked for as the review popup
		// does while scrolling; the server's list fills the user's reviews for that page.
		[Fact]
		public void ReviewPageRequestFillsTheUsersReviews()
		{
			Connect();
			ArdorServer.MyUser = new User();
			const int kind = 31;
			Evaluate reviews = ArdorServer.MyUser.Evaluation;
			reviews.SetEvaluate(kind, 2, 1, new EvaluateInfo[] { new EvaluateInfo { Name = "old", Score = 1, Msg = "x" } });

			// NHPopup_EvaluationView.OnEvaluationItem: clear the page, then ask for it.
			bool replied = false;
			reviews.OnPageClear(kind, 2);
			NHNet.Request("C2S_GetEvaluate", new object[] { kind, (byte)2 }).OnReceived((S2CMethodPacketID id, object parameters) =>
			{
				if (id != S2CMethodPacketID._S2C_EvaluateList)
					return NHNet.eWait.Continue;
				replied = true;
				return NHNet.eWait.Stop;
			});
			Assert.Null(reviews.GetEavluate(kind, 2));

			BinaryReader request = ReceiveRequest(C2SMethodPacketID._C2S_GetEvaluate);
			Assert.Equal(kind, (int)Packet.Read(request, typeof(int)));
			Assert.Equal((byte)2, (byte)Packet.Read(request, typeof(byte)));

			EvaluateInfo a = new EvaluateInfo { Name = "a", Score = 5, Msg = "good" };
			EvaluateInfo b = new EvaluateInfo { Name = "b", Score = 2, Msg = "meh" };
			SendToClient(S2CMethodPacketID._S2C_EvaluateList, 3, (byte)2, kind, (byte)2, new EvaluateInfo[] { a, b });
			RunUntil(() => replied);

			EvaluateInfo[] page = reviews.GetEavluate(kind, 2);
			Assert.Equal(new[] { "a", "b" }, new[] { page[0].Name, page[1].Name });
			Assert.Equal("meh", page[1].Msg);
			Assert.Equal(3, reviews.MaxPageNo(kind));
			Assert.Equal(3.5f, reviews.GetEvaluateAverage(kind));
		}

		// Rankings: the rank screen's ranking pages come from the server's S2C_PVERanking /
		// S2C_PVPRanking; this week's page is read as this week's (curRank), a page keeps each
		// player once, also when it is sent again, and a player whose name is part of another's is
		// still listed.
		[Fact]
		public void RankingPagesKeepEveryPlayerOnce()
		{
			Connect();
			User user = new User();
			ArdorServer.MyUser = user;
			PVERankingInfo bob = new PVERankingInfo { Ranking = 1, Name = "Bob", StageNo = 9, ClearTime = 100 };
			PVERankingInfo bo = new PVERankingInfo { Ranking = 2, Name = "Bo", StageNo = 8, ClearTime = 200 };
			for (int sent = 0; sent < 2; sent++)
				ZenriMexMgr.DoExecer(Message(S2CMethodPacketID._S2C_PVERanking, 77L, 1, true, new PVERankingInfo[] { bob, bo }));

			Assert.Equal(1, user.PVEInfo.GetPVERankCounter(true));
			List<PVERankingInfo> pve = user.PVEInfo.GetPVEInfo(1, true);
			Assert.Equal(new[] { "Bob", "Bo" }, pve.ConvertAll(x => x.Name).ToArray());

			PVPRankingInfo ann = new PVPRankingInfo { Ranking = 1, Name = "Ann", Score = 50 };
			PVPRankingInfo an = new PVPRankingInfo { Ranking = 2, Name = "An", Score = 40 };
			for (int sent = 0; sent < 2; sent++)
				ZenriMexMgr.DoExecer(Message(S2CMethodPacketID._S2C_PVPRanking, 77L, ePVPLeagueType.Pro, 1, true, new PVPRankingInfo[] { ann, an }));
			List<PVPRankingInfo> pvp = user.pvpInfo.GetPVPInfo(ePVPLeagueType.Pro, 1, true);
			Assert.Equal(new[] { "Ann", "An" }, pvp.ConvertAll(x => x.Name).ToArray());
		}

		// Summon skill info: the skill popup shows the text of the summon's skill at its skill
		// level and at the next one; $NDMG$ is the damage of that level's first active skill and
		// "/10" divides it.
		[Fact]
		public void SkillTextShowsTheDamageOfTheCurrentAndNextSkillLevel()
		{
			EnsureSummonKinds();
			const int clan = 77, text = 5;
			Write("Resources/GameConfig.txt", "ID\tValue\n1\tKO\n2\t\"KO\nEN\"\n3\t\"한국어\nEnglish\"\n100\tKO\n");
			Write("Resources/GameString/SkillText.txt", "ID\tKO\tEN\n" + text + "\t피해 $NDMG$ (x$NDMG/10$)\t피해 $NDMG$ (x$NDMG/10$)\n");
			s_GameConfig.SetValue(null, null);
			s_LanguageIndex.SetValue(null, -1);
			TextLoader.Clear();
			if (TableSummons.isInitialized)
				((ITableData)TableSummons.Instance).DestroyInstance();
			if (TableSummonsSkillup.isInitialized)
				((ITableData)TableSummonsSkillup.Instance).DestroyInstance();
			if (TableSummonsSkill.isInitialized)
				((ITableData)TableSummonsSkill.Instance).DestroyInstance();
			DataSummons kind = new DataSummons();
			Set(kind, "ID", KIND_BASE + 1);
			Set(kind, "SummonClan", clan);
			Set(kind, "NormalSkillText", text);
			TableSummons.Create(new DataSummons[] { kind });
			DataSummonsSkillup[] levels = new DataSummonsSkillup[3];
			DataSummonsSkill[] skills = new DataSummonsSkill[3];
			for (int lv = 1; lv <= 3; lv++)
			{
				levels[lv - 1] = new DataSummonsSkillup();
				Set(levels[lv - 1], "m_ID", clan);
				Set(levels[lv - 1], "SKILL_LV", lv);
				Set(levels[lv - 1], "m_ActiveSkillID1", 500 + lv);
				skills[lv - 1] = new DataSummonsSkill();
				Set(skills[lv - 1], "m_ID", 500 + lv);
				Set(skills[lv - 1], "m_Damage", 100 * lv + 20);
			}
			TableSummonsSkillup.Create(levels);
			TableSummonsSkill.Create(skills);
			try
			{
				// 4 skill points are the first step (4) of the skill-up table: skill level 2.
				SummonsInfo info = Summon(1, 1, 0);
				info.m_SkillUpPoint = 4;
				Summons summon = new Summons(info);
				Assert.Equal(2, summon.skillLevel);
				Assert.Equal("피해 220 (x22)", summon.SkillDesc(false));
				Assert.Equal("피해 320 (x32)", summon.NextSkillDecs(false));
			}
			finally
			{
				((ITableData)TableSummons.Instance).DestroyInstance();
				((ITableData)TableSummonsSkillup.Instance).DestroyInstance();
				((ITableData)TableSummonsSkill.Instance).DestroyInstance();
				ClearTexts();
			}
		}

		// Summon reviews: the review popup opened for a summon whose first review page is not
		// there (none loaded yet, or cleared while a new list is on its way) shows the empty
		// editor with the default score and no error.
		[Fact]
		public void ReviewPopupOpensWithoutALoadedPage()
		{
			Engine.Reset();
			MakeYesNoPopup();
			ArdorServer.MyUser = new User();

			NHPopup_EvaluationView popup = NewReviewPopup();
			GameObject popupGo = popup.gameObject;
			popup.uiTweener = new UITweener[0];
			popupGo.SetActive(true);
			popupGo.SetActive(false);

			DataSummons kind = new DataSummons();
			Set(kind, "ID", 31);
			TextWriter savedErr = Console.Error;
			StringWriter log = new StringWriter();
			Console.SetError(log);
			try
			{
				NHGUIPopup<NHPopup_EvaluationView>.Show(kind);
				for (int i = 0; i < 5; ++i)
					Engine.Frame();
			}
			finally
			{
				Console.SetError(savedErr);
			}

			Assert.True(popupGo.activeSelf);
			Assert.True(log.ToString().Length == 0, log.ToString());
			Assert.True(popup.uitoggleScore[2].value);			// 기본 3 점
			Assert.True(popup.uiBtnEvaluate.isEnabled);
			Assert.False(popup.uiBtnDelete.isEnabled);
		}

		// Store: an item bought with crowns the user does not have gets the shortage message, and
		// its buy button still works once the user has the crowns.
		[Fact]
		public void CrownShortageLeavesTheBuyButtonWorking()
		{
			Engine.Reset();
			WriteTexts();
			Write("Resources/GameString/Common.txt", "ID\tKO\tEN\n"
				+ Row(eCommon.SHOP_BUYPOPUP_ASKTITLE, "구매") + Row(eCommon.SHOP_BUYPOPUP_ASKDESC, "{0} 을(를) 구매할까요?")
				+ Row(eCommon.SHOP_BUYPOPUP_ASKBUTTON, "예") + Row(eCommon.SHOP_BUYPOPUP_CANCLEBUTTON, "아니오")
				+ Row(eCommon.GLOBAL_CASHSHORTAGE, "보석이 부족합니다"));
			TextLoader.Clear();
			NHPopup_YesNo yesNo = MakeYesNoPopup();
			GameObject messageGo = new GameObject("Popup_SimpleMessage");
			messageGo.SetActive(false);
			NHPopup_SimpleMessage message = messageGo.AddComponent<NHPopup_SimpleMessage>();
			message.uiBtnClose = Child<UIButton>(messageGo, "Close");
			message.uiLabDescription = Child<UILabel>(messageGo, "Description");
			message.uiMainTween = Child<TweenAlpha>(messageGo, "Tween");
			messageGo.SetActive(true);
			messageGo.SetActive(false);

			User user = new User();
			user.Cash = 10;
			ArdorServer.MyUser = user;
			DataINAPTable potion = new DataINAPTable();
			Set(potion, "CD_CODE", 3);
			Set(potion, "CD_GROUP", eCDGroup.Potion);
			Set(potion, "CD_TYPE", DataINAPTable.eCDType.Cash);
			Set(potion, "CD_Pay", 50);
			GameObject itemGo = new GameObject("StoreCreditItem");
			itemGo.SetActive(false);
			NHGUIItem_StoreCreditList item = itemGo.AddComponent<NHGUIItem_StoreCreditList>();
			item.uiButtonDoit = Child<UIButton>(itemGo, "Buy");
			itemGo.SetActive(true);
			item.SetItemInfo(potion);

			TextWriter savedErr = Console.Error;
			StringWriter log = new StringWriter();
			Console.SetError(log);
			try
			{
				item.uiButtonDoit.gameObject.SendMessage("OnClick");
				for (int i = 0; i < 5; ++i)
					Engine.Frame();
				Assert.True(messageGo.activeSelf);
				Assert.Equal("보석이 부족합니다", message.uiLabDescription.text);
				Assert.False(yesNo.gameObject.activeSelf);
				for (int i = 0; i < 20 && messageGo.activeSelf; ++i)
				{
					message.uiBtnClose.gameObject.SendMessage("OnClick");
					Engine.Frame();
				}
				Assert.False(messageGo.activeSelf);
				for (int i = 0; i < 5; ++i)
					Engine.Frame();

				user.Cash = 50;
				item.uiButtonDoit.gameObject.SendMessage("OnClick");
				for (int i = 0; i < 5; ++i)
					Engine.Frame();
				Assert.True(yesNo.gameObject.activeSelf, log.ToString());
				yesNo.uiBtnNo.gameObject.SendMessage("OnClick");
				for (int i = 0; i < 5; ++i)
					Engine.Frame();
			}
			finally
			{
				Console.SetError(savedErr);
				ClearTexts();
			}
			Assert.False(yesNo.gameObject.activeSelf);
			Assert.True(log.ToString().Length == 0, log.ToString());
		}

		// ---- from the start, as run/'s input taps it (Player.Find), against the server stand-in ----

		static Account ToTown(string nick)
		{
			Harness.StartServer(false, 1);
			Harness.ToTown(nick);
			Harness.RunUntil(() => Harness.Server.accounts.FindByName(nick) != null);
			Harness.Click("Popup_NewUserEvent/uiButtonCancel");
			return Harness.Server.accounts.FindByName(nick);
		}

		static string Label(string name)
		{
			return Player.Find(name, false).GetComponent<UILabel>().text;
		}

		// The old town bar's mana, ticket and gold buttons open the old store on their goods; each bought once for its
		// row's crowns, both town bars show the new values at once; its draw tab's crown item draw (code 5) too, the item
		// the account's and the client's; with too few crowns the store refuses it itself. Its package tab lists the server's
		// packages, their goods by the reward table's names, a tap on one ends unpaid; its crown tab opens (its offers: the market's).
		[Fact]
		public void TownBarRefillsManaTicketsAndGoldForCrowns()
		{
			Account a = ToTown("Refill");
			string[][] buys = { new[] { "ManaShopBtn", "1", "ManaValue", "CreditInfo_NowToken" }, new[] { "TicketShopBtn", "2", "TicketValue", "CreditInfo_NowTicket" },
				new[] { "GoldShopBtn", "1", "GoldValue", "CreditInfo_NowGold" } };
			foreach (string[] buy in buys)
			{
				int cash = a.cash;
				Harness.Click("CommonCredit/" + buy[0]);
				Harness.Wait(1);
				Harness.Click("InStoreSmallItem(Clone)#" + buy[1]);
				Harness.Click("RightBtn");
				Harness.RunUntil(() => a.cash < cash);
				Harness.Wait(0.5f);
				string value = buy[0] == "GoldShopBtn" ? a.gold.ToString("N0") : (buy[0] == "ManaShopBtn" ? a.mana : a.ticket).ToString();
				Assert.Equal(value, Label("CommonCredit/" + buy[2]));
				Assert.Equal(value, Label("Global/" + buy[3]));
				Assert.Equal(a.cash.ToString("N0"), Label("Global/CreditInfo_NowCrown"));
			}

			int items = a.items.Count, left = a.cash;
			Harness.Click("CategoryToggles[0]");
			Harness.Click("InStoreBigItem5");
			Harness.Click("RightBtn");
			Harness.RunUntil(() => a.cash < left);
			Harness.Wait(0.5f);
			Assert.Equal(left - TableData<TableINAPTable, DataINAPTable>.Instance.GetInfo(5).CD_Pay, a.cash);
			Assert.Equal(items + 1, a.items.Count);
			Assert.Equal(a.items.Count, ArdorServer.MyUser.ItemInven.ItemCnt);
			Assert.Equal(a.cash.ToString("N0"), Label("CommonCredit/CashValue"));
			Assert.Equal(a.cash.ToString("N0"), Label("Global/CreditInfo_NowCrown"));

			left = a.cash;
			Harness.Click("InStoreBigItem5");
			Harness.Wait(1);
			Assert.Equal(LocalizeArdor.GetUIString("BUY_WANT_CASH_TITLE", "UI_ST"), Label("Popup/TitleText"));
			Assert.Equal(left, a.cash);

			Harness.Click("LeftBtn");
			Harness.Click("CategoryToggles[1]");
			Harness.RunUntil(() => Player.Find("goMonthPackPref(Clone)/ulTitle", false) != null);
			PackageStorePack[] packs = Player.Find("m_PackStore", false).GetComponentsInChildren<PackageStorePack>();
			Assert.Equal(cStoreManager.Instance.DicPackShopGood.Count, packs.Length);
			foreach (PackageStorePack pack in packs)
			{
				Assert.Equal(pack.m_MyPackageShopGood.Pack_NM, pack.ulTitle.text);
				Assert.Equal(TableData<TableGMS_RWD, DataGMS_RWD>.Instance.Find(pack.m_MyPackageShopGood.GoodProtoID[0]).GMS_Item_Name, pack.ulIcon[0].text);
			}
			Harness.Click("goMonthPackPref(Clone)");
			Harness.Wait(0.5f);
			Assert.Equal(LocalizeArdor.GetUIString("INAPP_PURCHASE_CANCEL_INFO", "UI_ST"), Label("Popup/NormalSet/Info"));
			Assert.Equal(left, a.cash);
			Harness.Click("SingleBtn");
			Harness.Click("CategoryToggles[3]");
			Assert.NotNull(Player.Find("CrownParent", false));
		}

		// While a black market is open (Event_LStore) the town's store mark and the old store's Limit tab mark show; the tab lists
		// the open goods (cStoreManager's) by their rows' names, prices and limits, with its end date. A purchase takes its crowns on
		// both top bars, shows its result popup and lowers the count; with the rest bought elsewhere (the NH store's black market's
		// request), one more from the tab (its count as it was) is refused with the code's message, nothing paid.
		[Fact]
		public void OldStoreLimitTabListsAndSellsTheBlackMarketsGoods()
		{
			Account a = ToTown("Limiter");
			Assert.NotNull(Player.Find("TopDownMenus/m_StoreEvent", false));
			Harness.Click("CommonCredit/ManaShopBtn");
			Harness.Wait(1);
			Assert.NotNull(Player.Find("Container_Store(Clone)/m_EventMark[2]", false));
			Harness.Click("CategoryToggles[2]");
			Harness.RunUntil(() => Player.Find("LimitStoreLuckPack/ulName", false) != null);
			LimitStoreLuckPack[] packs = Player.Find("m_LimitStore", false).GetComponentsInChildren<LimitStoreLuckPack>();
			Assert.Equal(cStoreManager.Instance.DicLimitShopGood.Count, packs.Length);
			DateTime end = DateTime.MaxValue;	// 먼저 닫는 상품의 끝
			foreach (LimitStoreLuckPack pack in packs)
			{
				DataEvent_LStore row = TableData<TableEvent_LStore, DataEvent_LStore>.Instance.Find(pack.MyLimitedShopGood.StoreID);
				Assert.Equal(new[] { row.LStor_Name, row.D_Cost.ToString(), row.LStor_Sell_Limit.ToString() }, new[] { pack.ulName.text, pack.ulPrice.text, pack.ulCount.text });
				end = DateTime.Parse(row.LStore_End_Time) < end ? DateTime.Parse(row.LStore_End_Time) : end;
			}
			Assert.Equal(string.Format(LocalizeArdor.GetUIString("UI_PACKSTORE_LIMIT_TIME", "UI_ST"), string.Format("{0:MM/dd}", end)), Label("m_uiLimitStoreEndTime"));

			LimitStoreLuckPack first = packs[0];
			int cash = a.cash, count = first.MyLimitedShopGood.BuyCount;
			Harness.Click("LimitStoreLuckPack");
			Harness.Click("RightBtn");
			Harness.RunUntil(() => Player.Find("Container_LimitStoreGacha/OkBtn", false) != null);
			Harness.Wait(0.5f);
			Assert.Equal(cash - first.MyLimitedShopGood.Price, a.cash);
			Assert.Equal(a.cash.ToString("N0"), Label("CommonCredit/CashValue"));
			Assert.Equal(a.cash.ToString("N0"), Label("Global/CreditInfo_NowCrown"));
			Assert.Equal(first.ulName.text, Label("Container_LimitStoreGacha/m_ulTitle"));
			Assert.Equal((count - 1).ToString(), first.ulCount.text);
			Harness.Click("Container_LimitStoreGacha/OkBtn");

			Harness.Click("CommonCredit/BtnExit");
			for (int i = 1; i < count; i++)
				Assert.Equal(S2CMethodPacketID._S2C_LShopBuyResult, Harness.Request(S2CMethodPacketID._S2C_LShopBuyResult, "C2S_LShopBuy", first.MyLimitedShopGood.StoreID));
			Assert.Equal(cash - count * first.MyLimitedShopGood.Price, a.cash);
			Harness.Click("CommonCredit/ManaShopBtn");
			Harness.Click("CategoryToggles[2]");
			Harness.Click("LimitStoreLuckPack");
			Harness.Click("RightBtn");
			Harness.RunUntil(() => Player.Find("ErrPopUp/m_ErrTextLable", false) != null);
			Assert.Equal(ProtoData.ErrPopupMsgProto.GetPopupMsg((int)ErrorCode.PurchaseFail), Label("ErrPopUp/m_ErrTextLable"));
			Assert.Equal(cash - count * first.MyLimitedShopGood.Price, a.cash);
			Assert.Equal(a.cash.ToString("N0"), Label("CommonCredit/CashValue"));
		}

		// The NH store, closed while its black market's goods are still asked for: a refusal after it (a good that is not
		// sold) gets the common error popup.
		[Fact]
		public void StoreClosedBeforeTheBlackMarketsAnswerLeavesTheErrorPopupOn()
		{
			ToTown("Leaver");
			typeof(NHPopup_StoreBlackMarket).GetNestedType("Data", BindingFlags.NonPublic).GetField("goodsList").SetValue(null, null);	// not asked yet, as at a start
			Harness.Click("uiBtnStore");
			Harness.RunUntil(() => !ArdorServer.showServerErrorPopup);	// the goods asked, the answer not yet in
			Harness.Click("Store/uiButtonBack");
			Harness.RunUntil(() => Player.Find("Store/uiButtonBack", false) == null);
			Assert.Equal(S2CMethodPacketID._S2C_ErrCode, Harness.Request(S2CMethodPacketID._S2C_LShopBuyResult, "C2S_LShopBuy", 0));
			Harness.RunUntil(() => Player.Find("ErrPopUp/m_ErrTextLable", false) != null);
			Assert.Equal(ErrorCode.ShopisClosed.ToString(), Label("ErrPopUp/m_ErrTextLable"));	// no message row: its name
		}

		// The NH store's item draws (its third and fourth columns), one and ten, on the crown tab and then the friend one:
		// each shows its result popup (a ten draw's slots, after its clip, its items' icons), its items are the account's and the
		// client's, paid by its row (the crowns on both top bars at once); with the crowns spent, a crown item draw gets the
		// code's message and is not sent.
		[Fact]
		public void ItemDrawsShowTheirResultsUntilTheCrownsRunShort()
		{
			Account a = ToTown("ItemDrawer");
			Harness.Click("uiBtnStore");
			Harness.Wait(1);
			string[] tabs = { "uiTabs[0]", "uiButtonCrownPackages", "Popup_Gacha10Effect", "uiTabs[1]", "uiButtonFriendPackages", "Popup_GachaFriend10Effect" };
			eCDGroup[] groups = { eCDGroup.GachaItem, eCDGroup.Gacha10Item, eCDGroup.GachaItemFPoint, eCDGroup.Gacha10ItemFPoint };
			for (int i = 0; i < groups.Length; i++)
			{
				int tab = i / 2 * 3, items = a.items.Count, balance = a.cash + a.fpoint;
				string close = i % 2 == 0 ? "Popup_GachaEffect/uiButtonCancel" : tabs[tab + 2] + "/CloseBtn";
				Harness.Click(tabs[tab]);
				GlobalData.Instance.bTownUIUpdate = false;	// as the old store leaves it (Container_Store.UpdateState)
				Harness.Click(tabs[tab + 1] + "[" + (2 + i % 2) + "]");
				Harness.RunUntil(() => Player.Find(close, false) != null);
				Harness.Wait(0.5f);
				Assert.Equal(items + (i % 2 == 0 ? 1 : 11), a.items.Count);
				Assert.Equal(a.items.Count, ArdorServer.MyUser.ItemInven.ItemCnt);
				Assert.Equal(balance - TableData<TableINAPTable, DataINAPTable>.Instance.GetInAppGroup(groups[i])[0].CD_Pay, a.cash + a.fpoint);
				Assert.Equal(a.fpoint, ArdorServer.MyUser.FPoint);
				Assert.Equal(a.cash.ToString("N0"), Label("Global/CreditInfo_NowCrown"));
				Assert.Equal(a.cash.ToString("N0"), Label("CommonCredit/CashValue"));
				Harness.RunUntil(() => Player.Find(close, false) != null);	// a ten draw's: its reveal's clip has run
				for (int s = 0; i % 2 == 1 && s < 11; s++)
				{
					string icon = Player.Find(close, false).GetComponentInParent<InGacha10Effect>().m_GachaIcon[s].Icon.spriteName;
					Assert.NotEmpty(icon);
					Assert.Equal(((ProtoData.ItemProtoInfo)typeof(Item).Assembly.GetType("ProtoData.ItemProto").GetMethod("GetItemInfo").Invoke(null, new object[] { a.items[items + s].m_KindID })).m_IconName, icon);
				}
				Harness.Click(close);
				Harness.RunUntil(() => Player.Find(close, false) == null);
			}

			int held = a.items.Count;
			Assert.True(a.cash < TableData<TableINAPTable, DataINAPTable>.Instance.GetInAppGroup(eCDGroup.GachaItem)[0].CD_Pay);
			Harness.Click("uiTabs[0]");
			Harness.Click("uiButtonCrownPackages[2]");
			Harness.RunUntil(() => NHPopup_SimpleMessage.self != null && NHPopup_SimpleMessage.self.isAfterShow);
			Assert.Equal(TextLoader.Get(eCommon.GLOBAL_CASHSHORTAGE), Label("Popup_SimpleMessage/uiLabDescription"));
			Assert.Equal(held, a.items.Count);
		}

		// Back on the crown tab from the friend one, a ten draw's popup (the NH store's: its close is the popup's Cancel) opens
		// all its slots at a tap (each its summon's icon) and closes, the store's draw buttons work again and the next draw
		// is made; both top bars show the crowns each draw spent.
		[Fact]
		public void TenDrawPopupClosesAndTheNextDrawIsMade()
		{
			Account a = ToTown("Drawer");
			Harness.Click("uiBtnStore");
			Harness.Wait(1);
			Harness.Click("uiTabs[1]");
			Harness.Wait(0.5f);
			Harness.Click("uiTabs[0]");
			Assert.True(Player.Find("uiTabs[0]", false).GetComponent<UIToggle>().value);
			GlobalData.Instance.bTownUIUpdate = false;	// as the old store leaves it: the draws' replies redraw the old bar
			Harness.Click("uiButtonCrownPackages[1]");
			Harness.RunUntil(() => Player.Find("Popup_Gacha10Effect/AllOpenBtn", false) != null);
			Harness.Wait(0.5f);
			Harness.Click("Popup_Gacha10Effect/AllOpenBtn");
			Assert.NotNull(Player.Find("Popup_Gacha10Effect/CloseBtn", false));
			foreach (InGachaSummonIcon icon in Player.Find("Popup_Gacha10Effect/CloseBtn", false).GetComponentInParent<InGacha10Effect>().m_GachaIcon)
				Assert.True(icon.summon != null && icon.Icon.spriteName.Length > 0);
			Assert.Equal(a.cash.ToString("N0"), Label("Global/CreditInfo_NowCrown"));
			Assert.Equal(a.cash.ToString("N0"), Label("CommonCredit/CashValue"));
			int summons = a.summons.Count;
			Harness.Click("Popup_Gacha10Effect/CloseBtn");
			Harness.RunUntil(() => Player.Find("Popup_Gacha10Effect", false) == null);
			Assert.True(Player.Find("uiButtonCrownPackages[0]", false).GetComponent<UIButton>().isEnabled);
			GlobalData.Instance.bTownUIUpdate = false;
			Harness.Click("uiButtonCrownPackages[0]");
			Harness.RunUntil(() => a.summons.Count == summons + 1);
			Harness.Wait(0.5f);
			Assert.Equal(a.cash.ToString("N0"), Label("Global/CreditInfo_NowCrown"));
			Assert.Equal(a.cash.ToString("N0"), Label("CommonCredit/CashValue"));
		}

		// The old store's item tab lists the table's potion, scrolls and rooms; the potion (its first row) bought for its crowns
		// (both top bars) is in the stack counts the old item inventory shows.
		[Fact]
		public void ItemTabSellsAPotionToTheOldInventory()
		{
			Account a = ToTown("PotionBuyer");
			Harness.Click("CommonCredit/ManaShopBtn");
			Harness.Wait(1);
			Harness.Click("CategoryToggles[6]");
			InStoreSmallItem[] goods = UnityEngine.Object.FindObjectsOfType<InStoreSmallItem>();
			foreach (eCDGroup group in new[] { eCDGroup.ResScroll, eCDGroup.PartyResSCroll, eCDGroup.Potion, eCDGroup.BuySummonInven, eCDGroup.BuyItemInven })
				Assert.Contains(goods, g => g.m_InAppInfo.m_CDGroup == group);
			DataINAPTable potion = TableData<TableINAPTable, DataINAPTable>.Instance.GetInAppGroup(eCDGroup.Potion)[0];
			int cash = a.cash;
			Array.Find(goods, g => g.m_Code == potion.CD_CODE).SendMessage("OnClick");
			Harness.Click("RightBtn");
			Harness.RunUntil(() => a.cash < cash);
			Harness.Wait(0.5f);
			Assert.Equal(cash - potion.CD_Pay, a.cash);
			Assert.Equal(a.cash.ToString("N0"), Label("CommonCredit/CashValue"));
			Assert.Equal(a.cash.ToString("N0"), Label("Global/CreditInfo_NowCrown"));
			foreach (string tap in new[] { "CommonCredit/BtnExit", "m_OpenBtn", "CharMgrBtn", "m_Tap[2]" })
			{
				Harness.Click(tap);
				Harness.Wait(0.5f);
			}
			Assert.Equal("X" + potion.CD_VL, Player.Find("InvenItem/StackInfo", false).GetComponent<TownInvenBottom_OneItem>().m_Slot_1.m_Value.text);
		}

		// The NH store's package button lists the server's packages, a row each (cStoreManager has them from the same
		// reply); opened again, the same rows from what it kept.
		[Fact]
		public void StorePackageButtonListsTheServersPackages()
		{
			ToTown("Packer");
			for (int i = 0; i < 2; i++)
			{
				Taps("uiBtnStore", "uiButtonPackage");
				Harness.Wait(1f);
				Assert.NotEmpty(cStoreManager.Instance.DicPackShopGood);
				Assert.Equal(cStoreManager.Instance.DicPackShopGood.Count, Player.Find("Popup_StorePackageMonthly/uiTable", false).GetComponentsInChildren<NHGUIItem_StorePackage>().Length);
				Taps("Popup_StorePackageMonthly/uiButtonCancel", "Store/uiButtonBack");
			}
		}

		// Summon reviews: the review popup, kept hidden between openings, asks for the second page as its tenth row
		// shows each time it opens (its list starts again from the first page).
		[Fact]
		public void ReviewPopupAsksForTheNextPageEachTimeItOpens()
		{
			Connect();
			MakeYesNoPopup();
			ArdorServer.MyUser = new User();
			EvaluateInfo[] first = new EvaluateInfo[10];
			for (int i = 0; i < first.Length; i++)
				first[i] = new EvaluateInfo { Name = "u" + i, Score = 3, Msg = "ok" };
			ArdorServer.MyUser.Evaluation.SetEvaluate(31, 1, 2, first);

			NHPopup_EvaluationView popup = NewReviewPopup();
			GameObject popupGo = popup.gameObject;
			popup.uiWrapContent.m_uiCellH = Screen.height / 12f;	// rows for more than ten in the view
			popup.uiWrapContent.m_uiCellMultiWidth = 1;
			popup.uiGoPrefab = new GameObject("Review");
			popup.uiGoPrefab.AddComponent<NHGUIItem_EvaluationView>();
			popup.uiTweener = new UITweener[0];
			popupGo.SetActive(true);
			popupGo.SetActive(false);

			DataSummons kind = new DataSummons();
			Set(kind, "ID", 31);
			for (int open = 0; open < 2; open++)
			{
				NHGUIPopup<NHPopup_EvaluationView>.Show(kind);
				BinaryReader request = ReceiveRequest(C2SMethodPacketID._C2S_GetEvaluate);
				Assert.Equal(31, (int)Packet.Read(request, typeof(int)));
				Assert.Equal((byte)2, (byte)Packet.Read(request, typeof(byte)));
				SendToClient(S2CMethodPacketID._S2C_EvaluateList, 11, (byte)2, 31, (byte)1, new EvaluateInfo[] { new EvaluateInfo { Name = "u10", Score = 5, Msg = "good" } });
				RunUntil(() => ArdorServer.MyUser.Evaluation.GetEavluate(31, 2) != null);
				popup.HideWindow(null, true);
			}
		}
	}
}

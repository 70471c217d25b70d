using System;
using System.IO;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The wave mode and the guerrilla dungeons from the town, as a user taps them (Player.Find: the names the run's input
	// names), against the game server's stand-in on the game's own data; their rooms and results as the battle sends them.
	[Collection("Engine")]
	public class WaveGuerrillaJobTests : GameTest
	{
		// A new guest past the tutorial, in the town, its new-user reward taken.
		static Account SignIn(string nick, string starter = null)
		{
			Harness.StartServer(false, 1, starter);
			Harness.ToTown(nick);
			Harness.RunUntil(() => Harness.Server.accounts.FindByName(nick) != null);
			Harness.Click("NHGUIItem_NewUserEvent_0/uiWidgetOnOff[0]");
			Harness.Click("Popup_SimpleReward/uiButtonOK");
			Harness.RunUntil(() => Player.Find("Popup_NewUserEvent", false) == null);
			Harness.Wait(2);
			return Harness.Server.accounts.FindByName(nick);
		}

		// A new account signed in by the client's network code alone (the language files the download leaves): the
		// requests as the windows send them.
		static User SignInToRequest(ulong vid, string name)
		{
			foreach (string file in Directory.GetFiles(Path.Combine(Harness.Assets, "CDN/Language/US")))
				Harness.Sheet(Path.GetFileNameWithoutExtension(file));
			Harness.StartServer();
			ArdorServer.showServerErrorPopup = false;
			return Harness.SignIn(vid, name);
		}

		// The label's text once its window has filled it.
		static string Label(string name)
		{
			Harness.RunUntil(() => Player.Find(name, false) != null && Player.Find(name, false).GetComponent<UILabel>().text != "");
			return Player.Find(name, false).GetComponent<UILabel>().text;
		}

		// From the old menu: the world map, its adventure menu, the wave (its item acts on the tap's release). The window
		// shows the day's record and the wave's mana; yesterday's 12 waves (the server's clock turned a day) earn the 10
		// waves' row (1,000 gold), taken once from the reward list; with 5 mana the start is refused with the code's own
		// message.
		[Fact]
		public void WaveWindowRewardAndManaFromTheTown()
		{
			Directory.CreateDirectory(Harness.Data);
			string starter = Path.Combine(Harness.Data, "starter.json");
			File.WriteAllText(starter, File.ReadAllText(Harness.Starter).Replace("\"mana\": 30", "\"mana\": 5"));
			Account a = SignIn("Waver", starter);
			Harness.Server.waves[a] = new GameServer.WaveRecord { day = DateTime.Today, best = 12 };
			Harness.Server.clockOffset = TimeSpan.FromDays(1);
			int gold = a.gold;

			Harness.Click("AdventureBtn");
			Harness.Click("Container_WorldMap(Clone)/AdventureBtn");
			Assert.Equal("Wave", Label("m_Item[0]/m_Title"));
			Player.Find("m_Item[0]", false).SendMessage("OnPress", true);
			Player.Find("m_Item[0]", false).SendMessage("OnPress", false);
			Assert.Equal("Today's record: 0 waves", Label("m_LabelDailyRwdTitle"));
			Assert.Equal("10", Label("m_LabelNeedMana"));
			Assert.Equal("5", Label("m_LabelCurrMana"));

			Harness.Click("BtnReward");
			Harness.Click("m_BtnGetReward");
			Harness.RunUntil(() => Player.Find("m_Complete", false) != null);
			Assert.Equal(gold + 1000, a.gold);
			Assert.True(Harness.Server.waves[a].rewarded);

			Harness.Click("BtnStart");
			Assert.Equal("Not enough mana to enter.", Label("NormalSet/Info"));
			Assert.Equal(5, a.mana);
		}

		// From the town, the wave entered for its mana and played in full auto (the old battle UI's auto button): the five
		// rounds' 25 waves cleared, the result (S2C_WaveGameResult) in the code's result window, its rewards flown in one by
		// one; each round's sure rewards (500 gold, 20 crowns) and the grade 5 gem in the account and the client; back to
		// the town from the result.
		[Fact]
		public void WavePlayedInAutoToItsResultAndBackToTown()
		{
			Account a = SignIn("Waver");
			int gold = a.gold, cash = a.cash, gems = a.gemstones.Count;
			StartWave();
			Assert.Equal("1 / 25 Wave", Label("GameUI/ActInfoName"));
			Assert.Equal(20, a.mana);
			Harness.Click("AutoOff");
			Harness.RunUntil(() => Player.Find("m_LabelTitle", false) != null, 60);	// 다섯 판 (판 사이의 페이드 3 초)
			Assert.Equal("25 waves cleared", Label("Container_WaveResult(Clone)/m_LabelTitle"));
			Assert.Equal(gold + 2500, a.gold);
			Assert.Equal(cash + 100, a.cash);
			Assert.Equal(5, a.gemstones[gems].m_Grade);
			Assert.NotNull(ArdorServer.MyUser.gemstoneInven.FindGemstone(a.gemstones[gems].m_OID));
			Assert.Equal(25, Harness.Server.waves[a].best);

			Harness.Click("m_BtnPopupConfirm");	// 보상이 다 날아온 뒤에 보인다
			Harness.Click("BtnGoTown");
			Harness.RunUntil(() => Application.loadedLevelName == "Town_SW1");
			Assert.Equal(a.gold.ToString("N0"), Label("Global/CreditInfo_NowGold"));
		}

		// The wave lost in its last round (four rounds cleared, the player dead at wave 21): the result counts the waves
		// cleared before the one reached, not a full clear.
		[Fact]
		public void WaveLostInItsLastRoundCountsOnlyItsClearedWaves()
		{
			Account a = SignIn("Waver");
			StartWave();
			Label("GameUI/ActInfoName");
			Harness.Click("AutoOff");
			Harness.RunUntil(() => Label("GameUI/ActInfoName") == "21 / 25 Wave", 60);
			GameMgr.Instance.player.ChangeState(eActorStateID.Die);
			Harness.RunUntil(() => Player.Find("m_LabelTitle", false) != null);
			Assert.Equal(Label("GameUI/ActInfoName"), (Harness.Server.waves[a].best + 1) + " / 25 Wave");
		}

		// The wave from the old menu (the world map, its adventure menu, the wave's item), started for its mana.
		static void StartWave()
		{
			Harness.Click("AdventureBtn");
			Harness.Click("Container_WorldMap(Clone)/AdventureBtn");
			Label("m_Item[0]/m_Title");
			Player.Find("m_Item[0]", false).SendMessage("OnPress", true);
			Player.Find("m_Item[0]", false).SendMessage("OnPress", false);
			Label("m_LabelNeedMana");
			Harness.Click("BtnStart");
		}

		// The wave's pause popup with its texts; its town button leaves the room (the player's town actor, which the
		// server keeps only outside a room, is back) for the town.
		[Fact]
		public void WavePausedAndLeftForTheTown()
		{
			Account a = SignIn("Waver");
			StartWave();
			Label("GameUI/ActInfoName");
			Harness.Click("GameBtnMgr/PauseBtn");
			Assert.Equal("Pause", Label("Popup/TitleText"));
			Assert.Equal("Town", Label("LeftBtn/leftBtnText"));
			Assert.Equal("The battle is paused.\nGo back to the town, or continue?", Label("NormalSet/Info"));
			Harness.Click("LeftBtn");
			Harness.RunUntil(() => Application.loadedLevelName == "Town_SW1" && a.session.townActor != null);
		}

		// A result short of the end (the wave reached: 11 is 10 cleared) gives its whole rounds' rewards (two).
		[Fact]
		public void WaveResultGivesItsRoundsRewards()
		{
			SignInToRequest(85, "Orbit");
			Account a = Harness.Server.accounts.FindByName("Orbit");
			int gold = a.gold, gems = a.gemstones.Count;
			Harness.Request(S2CMethodPacketID._S2C_RoomInfo, "C2S_CreateGame", (short)0, eGameOpenType.WAVE, eGameDifficultyType.None, 0UL, (byte)0);
			Assert.Equal(S2CMethodPacketID._S2C_WaveGameResult, Harness.Request(S2CMethodPacketID._S2C_WaveGameResult, "C2S_GameReusltReq",
				11, new int[0], 60000.0, 10, 10, 100, (short)0));
			Assert.Equal(gold + 1000, a.gold);
			Assert.Equal(2, a.gemstones[gems].m_Grade);
			Assert.Equal(10, Harness.Server.waves[a].best);
		}

		// From the world map: the guerrilla the server's schedule has open now; its popup lists the schedule's two stages;
		// asking more tickets than held, the play is refused with the code's message; once its time is over (the window
		// asked again, ending in seconds), with the code's "ended" message.
		[Fact]
		public void GuerrillaRefusedForTicketsAndTime()
		{
			SignIn("Raider");
			GameServer.GuerrillaDG g = Harness.Server.guerrillas[0];
			g.ticket = 9;
			Harness.Click("uiBtnWorldMap");
			Harness.Click("uiBtnGueriilaDungeon");
			Assert.Equal("9", Label("Popup_DungeonViewGuerilla/uiLblCurrPlayCount"));
			Assert.Equal("x 500", Label("NHGUIItem_GuerillaDungeonList(Clone)/uiGriRewards/icon/uiGoIconAnchor/NHGUIItem_RewardCommon(Clone)/uiLabCount"));
			Harness.Click("Popup_DungeonViewGuerilla/uiBtnPlay");
			Assert.Equal("Not enough tickets.", Label("uiLabDescription"));

			g.ticket = 2;
			g.open = DateTime.Now.TimeOfDay - TimeSpan.FromSeconds(56);
			g.minutes = 1;
			Harness.Click("Popup_DungeonViewGuerilla/uiBtnClose");
			Harness.RunUntil(() => Player.Find("Popup_DungeonViewGuerilla", false) == null);
			Harness.Click("uiBtnGueriilaDungeon");
			EventList.GuerillaDungeon info = ArdorServer.MyUser.evnetList.guerillaDg;
			Harness.RunUntil(() => info.NeedTicket == 2 && ServerTime.Now.Ticks > info.EndGdTimeTick);
			Player.Find("NHGUIItem_GuerillaDungeonList(Clone)/uiLabOpenTime", false).GetComponent<UILabel>().text = "";
			Label("NHGUIItem_GuerillaDungeonList(Clone)/uiLabOpenTime");	// its stage's timer runs on past the end: none left
			Harness.Click("Popup_DungeonViewGuerilla/uiBtnPlay");
			Harness.RunUntil(() => Label("uiLabDescription") == "The guerrilla dungeon has ended.");	// the message popup, told anew
		}

		// The open guerrilla's easy stage from the world map, played in auto mode with the account's two other characters
		// as AI bots (the guerrilla boss: bots to make four, as the multi raid): the monsters lose their HP (the room's), the
		// boss dies, the result popup with the gold given; the stage's rewards.
		[Theory]
		[InlineData(eGameOpenType.GuerillaMulti, 1, "Popup_ResultGoldDungeonGame")]
		[InlineData(eGameOpenType.GuerillaBoss, 3, "Popup_ResultBossGame")]
		public void GuerrillaPlayedInAutoToItsResult(eGameOpenType type, int easy, string result)
		{
			Account a = SignIn("Raider");
			GameServer.GuerrillaDG g = Harness.Server.guerrillas[0];
			g.type = type;
			g.easy = easy;
			g.hard = easy + 1;
			int gold = a.gold;
			Harness.Click("uiBtnWorldMap");
			Harness.Click("uiBtnGueriilaDungeon");
			Label("Popup_DungeonViewGuerilla/uiLblCurrPlayCount");
			Harness.Click("Popup_DungeonViewGuerilla/uiBtnPlay");
			Label("Popup_MultiReserve/uiLblTitle");
			Harness.Click("Popup_MultiReserve/uiBtnPlay");
			Harness.RunUntil(() => NHGameController.Instance != null && NHGameController.Instance.isGameProgress);
			Assert.Equal(type, ZenriMexMgr.gameOpenType);
			for (int i = 0; i < 3 && GlobalData.Instance.m_Auto != eAutoMode.AUTOMODE_FULL_AUTO; i++)
			{
				Harness.Click("uiAutoPlayButton");
				Harness.Wait(0.5f);
			}
			Harness.RunUntil(() => Player.Find(result, false) != null, 60);
			Assert.Equal(gold + 500, a.gold);
			Assert.Equal("500", Label(result + "/uiAcquiredGold"));
		}

		// A stage opens only in the guerrilla's window (the server's clock), for its tickets; the clear (the stage's boss,
		// 102, killed) gives the easy stage's rewards (500 gold, 20 crowns).
		[Fact]
		public void GuerrillaStageOpensInItsWindowAndItsClearRewards()
		{
			User me = SignInToRequest(86, "Gueril");
			Account a = Harness.Server.accounts.FindByName("Gueril");
			GameServer.GuerrillaDG g = Harness.Server.guerrillas[0];
			g.open = DateTime.Now.TimeOfDay + TimeSpan.FromHours(1);
			g.minutes = 60;
			Assert.Equal(S2CMethodPacketID._S2C_ErrCode, Harness.Request(S2CMethodPacketID._S2C_RoomInfo, "C2S_CreateGuerrillaMulti", 1));
			Assert.Equal(ErrorCode.GuerrillaDungeonIsClosed, NHNet.lastErrorCodeType);

			g.open = TimeSpan.Zero;
			g.minutes = 1440;
			int gold = a.gold, cash = a.cash;
			Assert.Equal(S2CMethodPacketID._S2C_RoomInfo, Harness.Request(S2CMethodPacketID._S2C_RoomInfo, "C2S_CreateGuerrillaMulti", 1));
			Assert.Equal(eGameOpenType.GuerillaMulti, ZenriMexMgr.gameOpenType);
			Assert.Equal(3, me.mana.CurTicket);
			Assert.Equal(S2CMethodPacketID._S2C_GameReward, Harness.Request(S2CMethodPacketID._S2C_GameReward, "C2S_GameReusltReq",
				102, new int[0], 0.0, 10, 10, 100, (short)0));
			Assert.Equal(gold + 500, a.gold);
			Assert.Equal(cash + 20, a.cash);
		}

		// A cleared wave whose result counts no reward and no gem (grade 0): the rolling stops and the popup's confirm
		// shows all the same, and closes it.
		[Fact]
		public void WaveClearedWithNothingWonClosesItsPopup()
		{
			SignIn("Waver");
			StartWave();
			Label("GameUI/ActInfoName");
			new ArdorServer().S2C_WaveGameResult(new GemstoneInfo(), new byte[4], new int[4], new short[4], 1, 5, 5, 0);
			Harness.Click("m_BtnPopupConfirm");
			Assert.Null(Player.Find("m_RollAniNode", false));
			Harness.RunUntil(() => Player.Find("m_EffectPopup", false) == null);
		}

		// A wave's row (Wave_List) that sets no target (0) for its first monster: each monster keeps its own target type.
		[Fact]
		public void WaveRowKeepsEachMonstersTargetType()
		{
			string dir = Path.Combine(Harness.Data, "content");
			Directory.CreateDirectory(Path.Combine(dir, "BundleResources/xml"));
			File.WriteAllText(Path.Combine(dir, "BundleResources/xml/Wave_List.xml"),
				"<root><Wave_List><c0>1</c0><c1>0</c1><c2>1</c2><c3>103;104;</c3><c4>0;2;</c4><c5>0</c5></Wave_List></root>");
			System.Collections.IDictionary rows = (System.Collections.IDictionary)typeof(ProtoData.WaveProto)
				.GetField("m_InfoMap", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
			Engine.ContentPath = dir;
			rows.Clear();
			try
			{
				ProtoData.WaveInfo wave = ProtoData.WaveProto.GetWaveInfo(1);
				Assert.Equal(new[] { 103, 104 }, wave.m_MonList);
				Assert.Equal(new byte[] { 0, 2 }, wave.m_TargetTypeList);
			}
			finally
			{
				rows.Clear();	// the next reader reads the tree's table
			}
		}

		// The entry check the windows ask (Mana.IsEnableJoinResource) for a guerrilla, multi or boss: the open guerrilla's
		// tickets, as its popup shows them; 2 of the 5 held joinable, not with 1 left.
		[Theory]
		[InlineData(eGameOpenType.GuerillaMulti)]
		[InlineData(eGameOpenType.GuerillaBoss)]
		public void GuerrillaJoinableForItsTickets(eGameOpenType type)
		{
			SignIn("Checker");
			Harness.Server.guerrillas[0].type = type;
			Harness.Server.guerrillas[0].ticket = 2;
			Harness.Click("uiBtnWorldMap");
			Harness.Click("uiBtnGueriilaDungeon");
			Assert.Equal("2", Label("Popup_DungeonViewGuerilla/uiLblCurrPlayCount"));
			Mana mana = ArdorServer.MyUser.mana;
			Assert.True(mana.IsEnableJoinResource(type, (short)Harness.Server.guerrillas[0].easy));
			mana.CurTicket = 1;
			Assert.False(mana.IsEnableJoinResource(type, (short)Harness.Server.guerrillas[0].easy));
		}
	}
}

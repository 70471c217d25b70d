using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The single boss raid and gold dungeon from the town's world map, as a user taps them (Player.Find: the names the
	// run's input names), against the game server's stand-in on the game's own data: each played in full auto to its
	// result popup, its rewards in the account and the town after; entered again without what it needs (the raid's
	// tickets, the day's entries) and refused with the code's own message.
	[Collection("Engine")]
	public class BossGoldJobTests : GameTest
	{
		const double FIGHT = 90;

		// A new guest in the town (at that hour of the server's clock, if given), its entry reward taken, the world map open.
		static Account ToWorldMap(string nick, int hour = -1)
		{
			Harness.StartServer(false, 1);
			if (hour >= 0)
				Harness.Server.clockOffset = System.DateTime.Today.AddHours(hour).AddMinutes(1) - System.DateTime.Now;
			Harness.ToTown(nick);
			Harness.RunUntil(() => Player.Find("NHGUIItem_NewUserEvent_0/uiWidgetOnOff[0]", false) != null);
			Harness.Click("NHGUIItem_NewUserEvent_0/uiWidgetOnOff[0]");
			Harness.Click("Popup_SimpleReward/uiButtonOK");
			Harness.RunUntil(() => Player.Find("Popup_NewUserEvent", false) == null);
			Harness.Wait(2);
			Harness.Click("uiBtnWorldMap");
			return Harness.Server.accounts.FindByName(nick);
		}

		// The world map's dungeon button, then its popup's play button (a button taken while its window opens does nothing).
		static void Enter(string dungeon, string play)
		{
			for (int i = 0; i < 30 && Player.Find(play, false) == null; i++)
			{
				Harness.Click(dungeon);
				Harness.Wait(1);
			}
			Harness.Click(play);
		}

		// Plays the game entered in full auto (the auto button steps manual, semi, full) to its result popup.
		static string Result<TGame>(string popup) where TGame : NHGameController
		{
			Harness.RunUntil(() => NHGameController.Instance is TGame && NHGameController.Instance.isGameProgress);
			for (int i = 0; i < 3 && GlobalData.Instance.m_Auto != eAutoMode.AUTOMODE_FULL_AUTO; i++)
			{
				Harness.Click("uiAutoPlayButton");
				Harness.Wait(0.5f);
			}
			Harness.RunUntil(() => Player.Find(popup + "/uiAcquiredGold", false) != null && Label(popup + "/uiAcquiredGold") != "", FIGHT);
			return Label(popup + "/uiAcquiredGold");
		}

		static string Label(string name)
		{
			Harness.RunUntil(() => Player.Find(name, false) != null);
			return Player.Find(name, false).GetComponent<UILabel>().text;
		}

		// The rows' rewards of that kind.
		static int Reward(int[] rows, eRewardType type)
		{
			int sum = 0;
			foreach (int no in rows)
			{
				DataRWDList row = TableData<TableRWDList, DataRWDList>.Instance.Find(no);
				sum += row != null && row.RWD_Type == type ? row.RWD_VL : 0;
			}
			return sum;
		}

		// Back to the town from the result popup: its gold there.
		static void ToTownWith(string popup, Account a)
		{
			Harness.Click(popup + "/uiConfirmButton");
			Harness.RunUntil(() => Application.loadedLevelName == "Town_SW1");
			Assert.Equal(a.gold.ToString("N0"), Label("Global/CreditInfo_NowGold"));
		}

		// The raid (its boss spawned by the raid's own spawner) cleared: its tickets taken, its rewards given; with the
		// tickets left too few, refused.
		[Fact]
		public void BossRaidClearedThenRefusedForTickets()
		{
			Account a = ToWorldMap("Raider");
			DataBossBTL raid = TableData<TableBossBTL, DataBossBTL>.Instance.Find(1);
			int gold = a.gold, cash = a.cash, tickets = a.ticket;
			Enter("uiBtnBossDungeon", "Popup_DungeonViewBossRaid/uiBtnPlayRaid");
			Assert.Equal(Reward(raid.Rewards, eRewardType.Gold).ToString("N0"), Result<NHBossRaidGame>("Popup_ResultBossGame"));
			Assert.Equal(gold + Reward(raid.Rewards, eRewardType.Gold), a.gold);
			Assert.Equal(cash + Reward(raid.Rewards, eRewardType.Cash), a.cash);
			Assert.Equal(tickets - raid.NEED_TIKT, (int)a.ticket);
			ToTownWith("Popup_ResultBossGame", a);

			Assert.True(a.ticket < raid.NEED_TIKT);
			Enter("uiBtnBossDungeon", "Popup_DungeonViewBossRaid/uiBtnPlayRaid");
			Assert.Equal("Not enough tickets to enter this dungeon.", Label("ErrPopUp/m_ErrTextLable"));
		}

		// The day's gold dungeon (the server's clock at tomorrow's, another weekday) cleared: its rewards given; entered
		// again past the day's entries, refused.
		[Fact]
		public void GoldDungeonClearedThenRefusedForTheDaysEntries()
		{
			Account a = ToWorldMap("Miner", 24);
			DataGoldDungeon dungeon = TableData<TableGoldDungeon, DataGoldDungeon>.Instance.GetDGList(DataGoldDungeon.EnumDGType.E_SINGLE, Harness.Server.Now.DayOfWeek)[0];
			int gold = a.gold;
			Enter("uiBtnGoldDungeon", "Popup_DungeonViewGold/uiBtnPlay");
			Assert.Equal(Reward(dungeon.Rewards, eRewardType.Gold).ToString("N0"), Result<NHGoldDungeonGame>("Popup_ResultGoldDungeonGame"));
			Assert.Equal(gold + Reward(dungeon.Rewards, eRewardType.Gold), a.gold);
			ToTownWith("Popup_ResultGoldDungeonGame", a);

			Assert.Equal(1, TableBalance.LimitEnterSingleWeekDG);
			Enter("uiBtnGoldDungeon", "Popup_DungeonViewGold/uiBtnPlay");
			Assert.Equal("No entries left for today.", Label("ErrPopUp/m_ErrTextLable"));
			Assert.Equal(gold + Reward(dungeon.Rewards, eRewardType.Gold), a.gold);
		}

		// The multi raid (the co-op row open at 09:00) and the multi gold dungeon (12:00), each from its popup's own multi
		// tab: its act cleared, the open row's play button, quick start; alone, the room filled with the code's bots,
		// cleared in auto, its rewards given.
		static void MultiFromItsTab<TGame>(int hour, string dungeon, string popup, string result, System.Func<int[]> rows) where TGame : NHGameController
		{
			Account a = ToWorldMap("Party" + hour, hour);
			a.clearedActs.Add(new ClearedActInfo { ActNo = 1, DifficultyType = (byte)eGameDifficultyType.Easy, GameType = (byte)eGameOpenType.ScenarioGame });
			a.session.Send(S2CMethodPacketID._S2C_UpdateClearedAct, eGameOpenType.ScenarioGame, (short)1, eGameDifficultyType.Easy);
			int gold = a.gold;
			int[] rewards = rows();
			Enter(dungeon, popup + "/uiTabsTab[1]");
			Harness.RunUntil(() => Player.Find("NHGUIItem_GoldBossMultiList(Clone)", false) != null);
			Harness.Click(popup + "/uiBtnMulti[1]");
			Label("Popup_MultiReserve/uiLblTitle");
			Harness.Wait(0.5f);
			Harness.Click("Popup_MultiReserve/uiBtnPlay");
			Assert.Equal(Reward(rewards, eRewardType.Gold).ToString("N0"), Result<TGame>(result));
			Assert.Equal(gold + Reward(rewards, eRewardType.Gold), a.gold);
		}

		[Fact]
		public void MultiBossRaidFromItsTabClearedWithBots()
		{
			MultiFromItsTab<NHBossMultiRaidGame>(9, "uiBtnBossDungeon", "Popup_DungeonViewBossRaid", "Popup_ResultBossGame", () => TableData<TableBossBTL, DataBossBTL>.Instance.Find(2).Rewards);
		}

		[Fact]
		public void MultiGoldDungeonFromItsTabClearedWithBots()
		{
			MultiFromItsTab<NHBaseScenarioGame>(12, "uiBtnGoldDungeon", "Popup_DungeonViewGold", "Popup_ResultGoldDungeonGame", () => TableData<TableGoldDungeon, DataGoldDungeon>.Instance.Find(2001).Rewards);
		}
	}
}

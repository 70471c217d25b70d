using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The battles' jobs from the start, as a user taps them (Player.Find: the names the run's input names), against the
	// game server's stand-in on the game's own data (Assets, starter.json): a new account's tutorial played once and
	// saved; a story stage from the town's world map cleared (its rewards and the next act in the town), failed, and
	// refused for mana with the code's own message.
	[Collection("Engine")]
	public class BattleRunJobTests : IDisposable
	{
		readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "BattleRunJobTests_" + Guid.NewGuid().ToString("N"));
		readonly string m_SavedDataPath = Engine.PersistentDataPath, m_SavedContent = Engine.ContentPath;
		GameServer m_Server;

		public void Dispose()
		{
			if (m_Server != null)
				m_Server.Stop();
			Engine.Reset();
			TableDataManager.DestroyAllTables();
			Time.timeScale = 1f;
			LoadLevel.loadingLveelNmae = "Town_SW1";	// the level a room named (static), as a new start has it
			Engine.PersistentDataPath = m_SavedDataPath;
			Engine.ContentPath = m_SavedContent;
			if (ZenriMexMgr.ModeID != ClientMode.None)
				ZenriMexMgr.ModeID = ClientMode.Login;
			ArdorServer.MyUser = null;
			NHUIHelper.curMainChar = null;
			System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
			typeof(BundleDownLoader).GetField("m_isUseBundle", hidden).SetValue(null, false);
			typeof(NoticeListMgr).GetField("instance", hidden).SetValue(null, null);
			typeof(NHEventManager).GetField("instance", hidden).SetValue(null, null);
			if (Directory.Exists(m_DataPath))
				Directory.Delete(m_DataPath, true);
		}

		// The server stand-in answers on its own threads, one request at a time under its lock; the game's frames
		// take the same lock, so the two never read the game's shared tables (ProtoData) at once.
		static object s_ServerLock = new object();

		static void Frames(Func<bool> until, float seconds = 120f)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (DateTime.Now < end && !until())
			{
				lock (s_ServerLock)
					Engine.Frame();
				Thread.Sleep(2);
			}
			if (!until())
			{
				// What the battle was doing, for the failure's message.
				var it = Actor.ActorListIter;
				string actors = "";
				while (it.MoveNext())
					actors += string.Format(" {0}[{1} {2}/{3}]", it.Current.name, it.Current.CurStateID, it.Current.NowHP, it.Current.HP);
				Assert.Fail(string.Format("timed out in {0}, game {1}, {2}:{3}\n{4}", Application.loadedLevelName,
					NHGameController.Instance == null ? "-" : NHGameController.Instance.GetStateName(), GlobalData.Instance.m_Auto, actors, Player.Screen()));
			}
		}

		static void Wait(float seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			Frames(() => DateTime.Now >= end);
		}

		static void Click(string name)
		{
			Frames(() => Player.Find(name, false) != null);
			Player.Find(name, false).SendMessage("OnClick");
		}

		// Taps a button until what it opens is there (a button taken while its window still opens does nothing).
		static void ClickUntil(string name, string opened)
		{
			for (int i = 0; i < 30 && Player.Find(opened, false) == null; i++)
			{
				Click(name);
				Wait(1);
			}
			Assert.NotNull(Player.Find(opened, false));
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		// A new guest signed in to the server stand-in, up to the town.
		Account SignIn(string nick, long tutorialsDone)
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.csproj")))
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			int port = FreePort(), httpPort = FreePort();
			m_Server = new GameServer(port, httpPort, Path.Combine(root, "Assets"), Path.Combine(root, "stubs/GameServer/starter.json"));
			m_Server.accounts.tutorialsDone = tutorialsDone;
			m_Server.Start();
			s_ServerLock = typeof(GameServer).GetField("m_Lock", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m_Server);
			Engine.Reset();
			ArdorServer.MyUser = null;
			ArdorServer.m_CanReconnectTry = false;
			OptionMgr.GuerillaCall = false;
			NHUIHelper.UnregisterAllUnusedData();	// no UI helper of an earlier run's objects
			typeof(NHEventManager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			Scenes.Register(new StartSettings { ContentPath = Path.Combine(root, "Assets"), DataPath = m_DataPath, ServerPort = port, CDSUrl = "http://127.0.0.1:" + httpPort + "/mcc/mcc_check_v2.php" });
			Application.LoadLevel(Scenes.Boot);
			foreach (string tap in new[] { "m_GuestBtn", "RightBtn", "m_TouchBoxCollider" })
				Click(tap);
			Frames(() => Player.Find("NickName", false) != null);
			Player.Find("NickName", false).GetComponent<NickNMSet>().m_Input.value = nick;
			Click("NickName/Btn");
			Click("RightBtn");
			Frames(() => m_Server.accounts.FindByName(nick) != null);
			return m_Server.accounts.FindByName(nick);
		}

		// A new account's first town entry starts the tutorial (its event's macro asks the server for the tutorial's
		// room); the tutorial battle played over its two floors to its boss saves the tutorial's flag on the server
		// and goes back to the town, where the tutorial's event (first of the entry's) is not played again: the
		// entry's next one is.
		[Fact]
		public void TutorialPlayedOnceForANewAccount()
		{
			Account a = SignIn("Rookie", 0);
			Frames(() => Application.loadedLevelName == BattleScenes.TutorialFloors[0]);
			Frames(() => NHGameController.Instance is NHTutorialGame && NHGameController.Instance.isGameProgress);	// started: manual play
			Auto();
			Frames(() => Application.loadedLevelName == BattleScenes.TutorialFloors[1]);
			Frames(() => Application.loadedLevelName == "Town_SW1");
			Assert.Equal(1L, a.tutorialSave);
			Assert.True(ArdorServer.MyUser.tutorialSave.isComplteTutorial(1));
			Frames(() => Player.Find("Popup_NewUserEvent", false) != null);
		}

		// Opens the stage (the world map, region 1, the act), enters it and plays it in auto mode.
		static void PlayStage(string act)
		{
			ClickUntil(act + "/uiBtnEnter", "uiBtnInGame");
			Click("uiBtnInGame");
			Frames(() => NHGameController.Instance is NHScenarioGame && NHGameController.Instance.isGameProgress);
			Auto();
		}

		// The auto button steps through the modes (kept from the last battle) up to full auto.
		static void Auto()
		{
			for (int i = 0; i < 3 && GlobalData.Instance.m_Auto != eAutoMode.AUTOMODE_FULL_AUTO; i++)
			{
				Click("uiAutoPlayButton");
				Wait(0.5f);
			}
			Assert.Equal(eAutoMode.AUTOMODE_FULL_AUTO, GlobalData.Instance.m_Auto);
		}

		static string Label(string name)
		{
			Frames(() => Player.Find(name, false) != null);
			return Player.Find(name, false).GetComponent<UILabel>().text;
		}

		// From the town's world map: act 1 (two floors of monsters, the chief on the second) cleared, its gold and exp
		// in the account and the town, act 2 opened; act 2 (its chief too strong) failed, nothing given; act 2 again
		// with the mana left too low refused with the code's own message.
		[Fact]
		public void StoryStageClearedFailedAndRefusedForMana()
		{
			Account a = SignIn("Hero", 1);
			Click("NHGUIItem_NewUserEvent_0/uiWidgetOnOff[0]");
			Click("Popup_SimpleReward/uiButtonOK");
			Frames(() => Player.Find("Popup_NewUserEvent", false) == null);
			int gold = a.gold, exp = a.exp, mana = a.mana;

			Wait(2);
			Click("uiBtnWorldMap");
			ClickUntil("Region_001/uiBtnEnter", "Popup_Region/Act1/uiBtnEnter");
			PlayStage("Act1");
			Frames(() => Application.loadedLevelName == BattleScenes.Floors[1]);
			Frames(() => Player.Find("Popup_ResultScenarioGame/uiConfirmButton", false) != null);
			DataScenarioGame act1 = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(1001);
			Assert.Equal(gold + act1.ACT_Gold, a.gold);
			Assert.Equal(exp + act1.ACT_EXP, a.exp);
			Assert.Equal(mana - act1.NEED_MP, a.mana);
			Click("Popup_ResultScenarioGame/uiConfirmButton");
			Frames(() => Application.loadedLevelName == "Town_SW1");
			Assert.Equal((gold + act1.ACT_Gold).ToString("N0"), Label("Global/CreditInfo_NowGold"));
			Assert.Equal(1, ArdorServer.MyUser.clearedAct.ClearActNo);

			// The town opens on the region again: act 2 is open now.
			gold = a.gold;
			PlayStage("Popup_Region/Act2");
			Frames(() => Player.Find("Popup_ResultFailScenarioGame/uiConfirmButton", false) != null);
			Assert.Equal(gold, a.gold);
			Assert.Equal(1, ArdorServer.MyUser.clearedAct.ClearActNo);
			Click("Popup_ResultFailScenarioGame/uiConfirmButton");

			ClickUntil("Popup_Region/Act2/uiBtnEnter", "uiBtnInGame");
			Click("uiBtnInGame");
			Assert.Equal("Not enough mana to enter this stage.", Label("ErrPopUp/m_ErrTextLable"));
			Assert.True(a.mana < TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(1002).NEED_MP);
		}
	}
}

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
	// The missions', quests' and events' jobs from the start, as a user taps them (Player.Find: the names the run's
	// input names), against the game server's stand-in on the game's own data (Assets, starter.json): a new guest
	// takes its entry rewards once, a daily mission's reward, and the maid's main quest and its reward.
	[Collection("Engine")]
	public class MissionQuestEventJobTests : IDisposable
	{
		readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "MissionQuestEventJobTests_" + Guid.NewGuid().ToString("N"));
		readonly string m_SavedDataPath = Engine.PersistentDataPath, m_SavedContent = Engine.ContentPath;

		public void Dispose()
		{
			Engine.Reset();
			TableDataManager.DestroyAllTables();
			Engine.PersistentDataPath = m_SavedDataPath;
			Engine.ContentPath = m_SavedContent;
			if (ZenriMexMgr.ModeID != ClientMode.None)
				ZenriMexMgr.ModeID = ClientMode.Login;
			typeof(BundleDownLoader).GetField("m_isUseBundle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
			if (Directory.Exists(m_DataPath))
				Directory.Delete(m_DataPath, true);
		}

		static void Frames(Func<bool> until)
		{
			for (int frame = 0; frame < 5000 && !until(); frame++)
			{
				Engine.Frame();
				Thread.Sleep(4);
			}
			Assert.True(until(), "timed out");
		}

		static void Wait(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds;
			Frames(() => Time.realtimeSinceStartup >= end);
		}

		static void Click(string name)
		{
			Frames(() => Player.Find(name, false) != null);
			Player.Find(name, false).SendMessage("OnClick");
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		// Every claim is answered from the account: a reward is added once; a second claim, or one not earned, is refused.
		[Fact]
		public void EntryRewardsDailyMissionAndMainQuestFromTheStart()
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.csproj")))
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			int port = FreePort(), httpPort = FreePort();
			GameServer server = new GameServer(port, httpPort, Path.Combine(root, "Assets"), Path.Combine(root, "stubs/GameServer/starter.json"));
			server.accounts.tutorialsDone = 1;	// past the tutorial a new account plays first
			server.Start();
			try
			{
				Engine.Reset();
				ArdorServer.MyUser = null;				// a new run: no user, nothing to reconnect, no event playing
				ArdorServer.m_CanReconnectTry = false;
				OptionMgr.GuerillaCall = false;			// the town's login-complete not yet sent
				NHUIHelper.UnregisterAllUnusedData();	// no UI helper of an earlier run's objects
				typeof(NHEventManager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
				Scenes.Register(new StartSettings { ContentPath = Path.Combine(root, "Assets"), DataPath = m_DataPath, ServerPort = port, CDSUrl = "http://127.0.0.1:" + httpPort + "/mcc/mcc_check_v2.php" });
				Application.LoadLevel(Scenes.Boot);
				foreach (string tap in new[] { "m_GuestBtn", "RightBtn", "m_TouchBoxCollider" })
					Click(tap);
				Frames(() => Player.Find("NickName", false) != null);
				Player.Find("NickName", false).GetComponent<NickNMSet>().m_Input.value = "Tester";
				Click("NickName/Btn");
				Click("RightBtn");

				// Shown on entry: the new-user attendance, its first day's reward taken.
				Frames(() => Player.Find("Popup_NewUserEvent", false) != null);
				Account a = server.accounts.FindByName("Tester");
				int cash = a.cash;
				Click("NHGUIItem_NewUserEvent_0/uiWidgetOnOff[0]");
				Frames(() => Player.Find("Popup_SimpleReward", false) != null);
				int first = Convert.ToInt32(((System.Collections.Generic.List<object>)a.starter["newUserAttendance"])[0]);
				Assert.Equal(cash + TableData<TableRWDList, DataRWDList>.Instance.Find(first).RWD_VL, a.cash);
				Frames(() => Player.Find("Popup_NewUserEvent", false) == null);

				// The day's first mission: its reward (a summons) once; a second claim and the week's unfinished one are refused.
				Click("uiBtnSubMenu");
				Click("uiBtnMission");
				int summons = a.summons.Count;
				Click("uiBtnSend#1");
				Frames(() => Player.Find("Popup_RewardQuest", false) != null);
				Assert.Equal(summons + 1, a.summons.Count);
				QuestMgr quests = ArdorServer.MyUser.questMgr;
				Assert.True(quests.GetDayQuest(quests.DayQuestIDs[0]).isRewarded);
				foreach (ulong oid in new[] { quests.DayQuestOIDs[0], quests.WeekQuestOIDs[0] })
				{
					NHNet.lastErrorCodeType = ErrorCode.None;
					ArdorServerCaller.Instance.C2S_GetQuestReward(oid);
					Frames(() => NHNet.lastErrorCodeType == ErrorCode.RewardReceiveFail);
				}
				Assert.Equal(summons + 1, a.summons.Count);
				Click("ErrPopUp/OkBtn");

				// Closing the mission window shows the login reward; it claims on each hiding: the second is refused.
				Click("Popup_RewardQuest/uiButtonOK");
				Click("Mission/uiBtnClose");
				Frames(() => Player.Find("Popup_RewardLogin", false) != null);
				Click("uiBtnQuest");
				Wait(2);
				Click("Quest/uiBtnClose");
				Wait(2);
				Click("Popup_RewardLogin/uiButtonOK");
				Frames(() => Player.Find("ErrPopUp/m_ErrTextLable", false) != null);
				Assert.Equal("EventRewardFail", Player.Find("ErrPopUp/m_ErrTextLable", false).GetComponent<UILabel>().text);
				Click("ErrPopUp/OkBtn");

				// The maid gives the first main quest; done at once, its reward takes the next one.
				Click("uiBtnQuest");
				Click("npc_maid/uiButton");
				Frames(() => quests.CurScenarioQuest != null);
				Click("uiBtnQuest");
				Click("Main/uiBtnSend");
				Frames(() => quests.CurScenarioQuest.questID == 2);
				Assert.True(a.quests.Exists(q => q.m_QuestID == 1 && q.m_QuestType == (byte)eQuestType.Scenario && q.m_bRecvReward));
			}
			finally
			{
				server.Stop();
			}
		}

		// The common events' flags (CommonEventSave): event n is bit n-1 of the 64 the server keeps; a new day clears a daily
		// event's flag, and a weekly one's only when its week ends (Sunday).
		[Fact]
		public void CommonEventFlagsKeepTheirBitsAndClearByTheirRepeat()
		{
			DateTime tuesday = new DateTime(2026, 12, 8, 10, 0, 0);
			ServerTime.Init(tuesday.Ticks);
			TableDataManager.DestroyAllTables();
			TableData<TableEvent, DataEvent>.Create(new[] { Common(1, DataEvent.eRepeatType.Repeat_Day), Common(64, DataEvent.eRepeatType.Repeat_Week) });
			CommonEventSave save = new CommonEventSave(0, tuesday.Ticks);
			save.SetEvent(1, true);
			save.SetEvent(64, true);
			Assert.Equal(1L | long.MinValue, save.GetSaveData());

			ServerTime.Init(tuesday.AddDays(1).Ticks);
			CommonEventSave kept = new CommonEventSave(save.GetSaveData(), save.GetSaveTime());
			Assert.False(kept.IsActive(1));
			Assert.True(kept.IsActive(64));
			ServerTime.Init(tuesday.AddDays(5).Ticks);
			kept.SyncDateInfo();
			Assert.False(kept.IsActive(64));
		}

		static DataEvent Common(int saveIndex, DataEvent.eRepeatType repeat)
		{
			DataEvent evt = new DataEvent();
			foreach (object[] f in new[] { new object[] { "ID", saveIndex }, new object[] { "SaveIndex", saveIndex }, new object[] { "Trigger", "10" },
				new object[] { "RepeatType", repeat }, new object[] { "Checks", "None" } })
				typeof(DataEvent).GetField((string)f[0]).SetValue(evt, f[1]);
			return evt;
		}
	}
}

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The missions', quests' and events' jobs from the start: the program (run/, a process of its own) is tapped through
	// as a user (--input), against the game server's stand-in on the game's own data (Assets, starter.json): a new
	// guest takes its entry rewards, a daily mission's reward and the maid's main quest and its reward, each once; the
	// login reward's popup, claiming again when it hides a second time, gets the code's own refusal.
	[Collection("Engine")]
	public class MissionQuestEventJobTests : IDisposable
	{
		readonly string m_Dir = Path.Combine(Path.GetTempPath(), "MissionQuestEventJobTests_" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			TableDataManager.DestroyAllTables();
			if (Directory.Exists(m_Dir))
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
			Directory.CreateDirectory(m_Dir);
			File.WriteAllText(Path.Combine(m_Dir, "input.txt"), string.Join("\n",
				"wait m_GuestBtn", "click m_GuestBtn", "click RightBtn", "click m_TouchBoxCollider", "wait NickName", "type m_Input Tester", "submit m_Input",
				"wait 1", "click RightBtn",
				"wait Popup_NewUserEvent", "wait 1", "click NHGUIItem_NewUserEvent_0/uiWidgetOnOff[0]", "wait Popup_SimpleReward", "wait 1", "screen",
				"click Popup_SimpleReward/uiButtonOK", "wait 3", "click uiBtnSubMenu", "click uiBtnMission", "wait 2", "click uiBtnSend#1",
				"wait Popup_RewardQuest", "wait 1", "screen", "click Popup_RewardQuest/uiButtonOK", "wait 1", "click Mission/uiBtnClose",
				"wait Popup_RewardLogin", "wait 1", "click uiBtnQuest", "wait 2", "click Quest/uiBtnClose", "wait 2", "click Popup_RewardLogin/uiButtonOK",
				"wait ErrPopUp/m_ErrTextLable", "screen", "click ErrPopUp/OkBtn",
				"click uiBtnQuest", "wait 2", "click npc_maid/uiButton", "wait 8", "click uiBtnQuest", "wait 2", "click Main/uiBtnSend",
				"wait Popup_RewardQuest", "wait 1", "screen", "quit"));
			ProcessStartInfo start = new ProcessStartInfo("dotnet", string.Join(" ", Path.Combine(AppContext.BaseDirectory, "run.dll"), "120s", "--content", Path.Combine(root, "Assets"),
				"--data", Path.Combine(m_Dir, "data"), "--port", port.ToString(), "--cds", "http://127.0.0.1:" + httpPort + "/mcc/mcc_check_v2.php", "--input", Path.Combine(m_Dir, "input.txt")));
			start.RedirectStandardOutput = true;
			try
			{
				Process run = Process.Start(start);
				string output = run.StandardOutput.ReadToEnd();
				run.WaitForExit();
				Assert.True(run.ExitCode == 0, output);
				foreach (string shown in new[] { "uiLabDescription: \"New user reward\"", "uiLabTitle: \"Daily mission reward\"",
					"ErrPopUp/m_ErrTextLable: \"EventRewardFail\"", "uiLabTitle: \"Main quest reward\"" })
					Assert.Contains(shown, output);

				// Each reward added to the account once.
				Account a = server.accounts.FindByName("Tester");
				Assert.Equal(DateTime.Today, a.onceRewarded);
				Assert.Single(a.quests, q => q.m_QuestType == (byte)eQuestType.Day && q.m_bRecvReward);
				Assert.Single(a.events, e => e.Type == eEventType.Login && e.RecvReward == 1);
				Assert.True(a.quests.Exists(q => q.m_QuestID == 1 && q.m_QuestType == (byte)eQuestType.Scenario && q.m_bRecvReward));
				Assert.True(a.quests.Exists(q => q.m_QuestID == 2 && q.m_QuestType == (byte)eQuestType.Scenario && !q.m_bRecvReward));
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

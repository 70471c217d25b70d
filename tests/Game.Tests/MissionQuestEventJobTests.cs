using System;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The missions', quests' and events' jobs from the start, as a user taps them (Player.Find: the names the run's
	// input names), against the game server's stand-in on the game's own data (Assets, starter.json): a new guest
	// takes its entry rewards once, the event popup's stay-online step and attendance, a daily mission's reward, and the maid's main quest and its reward.
	[Collection("Engine")]
	public class MissionQuestEventJobTests : GameTest
	{
		// Every claim is answered from the account: a reward is added once; a second claim, or one not earned, is refused.
		[Fact]
		public void EntryRewardsDailyMissionAndMainQuestFromTheStart()
		{
			Harness.StartServer(false, 1);	// past the tutorial a new account plays first
			Harness.ToTown("Tester");

			// Shown on entry: the new-user attendance, its first day's reward taken.
			Harness.RunUntil(() => Player.Find("Popup_NewUserEvent", false) != null);
			Account a = Harness.Server.accounts.FindByName("Tester");
			int cash = a.cash;
			Harness.Click("NHGUIItem_NewUserEvent_0/uiWidgetOnOff[0]");
			Harness.RunUntil(() => Player.Find("Popup_SimpleReward", false) != null);
			int first = Convert.ToInt32(((System.Collections.Generic.List<object>)a.starter["newUserAttendance"])[0]);
			Assert.Equal(cash + TableData<TableRWDList, DataRWDList>.Instance.Find(first).RWD_VL, a.cash);
			Harness.RunUntil(() => Player.Find("Popup_NewUserEvent", false) == null);

			// The event popup: the first stay-online step (due at once) and the day's attendance, once; the next step,
			// its minutes not gone by, is refused; reopened, the popup shows that step under way.
			Harness.Click("uiBtnEvent");
			Harness.Click("uiBtnReceive");
			Harness.RunUntil(() => a.events.Find(e => e.ID == 11).RecvReward == 1);
			Harness.Click("Popup_SimpleReward/uiButtonOK");
			int gold = a.gold, day = Convert.ToInt32(((System.Collections.Generic.List<object>)a.starter["attendance"])[0]);
			Harness.Click("AttendanceTab");
			Harness.Click("uiGoRewardClickObejct");
			Harness.RunUntil(() => a.gold != gold);
			Assert.Equal(gold + TableData<TableRWDList, DataRWDList>.Instance.Find(day).RWD_VL, a.gold);
			Harness.Click("Popup_SimpleReward/uiButtonOK");
			NHNet.lastErrorCodeType = ErrorCode.None;
			ArdorServerCaller.Instance.C2S_EventRewardReq(12);
			Harness.RunUntil(() => NHNet.lastErrorCodeType == ErrorCode.EventRewardFail);
			Harness.Click("ErrPopUp/OkBtn");
			Harness.Click("Popup_EventView/uiButtonOK");
			Harness.RunUntil(() => Player.Find("Popup_EventView", false) == null);
			Harness.Click("uiBtnEvent");
			Harness.Wait(1);
			Assert.True(Player.Find("KeepConnect/uitoggle[1]", false).GetComponent<UIToggle>().value);
			Harness.Click("Popup_EventView/uiButtonOK");

			// The day's first mission: its reward (a summons) once; a second claim and the week's unfinished one are refused.
			Harness.Click("uiBtnSubMenu");
			Harness.Click("uiBtnMission");
			int summons = a.summons.Count;
			Harness.Click("uiBtnSend#1");
			Harness.RunUntil(() => Player.Find("Popup_RewardQuest", false) != null);
			Assert.Equal(summons + 1, a.summons.Count);
			QuestMgr quests = ArdorServer.MyUser.questMgr;
			Assert.True(quests.GetDayQuest(quests.DayQuestIDs[0]).isRewarded);
			foreach (ulong oid in new[] { quests.DayQuestOIDs[0], quests.WeekQuestOIDs[0], 0UL })
			{
				NHNet.lastErrorCodeType = ErrorCode.None;
				if (oid == 0)
					ArdorServerCaller.Instance.C2S_AttendanceRewardReq();	// the day's attendance, taken above
				else
					ArdorServerCaller.Instance.C2S_GetQuestReward(oid);
				Harness.RunUntil(() => NHNet.lastErrorCodeType == ErrorCode.RewardReceiveFail);
			}
			Assert.Equal(summons + 1, a.summons.Count);
			Harness.Click("ErrPopUp/OkBtn");

			// Closing the mission window shows the login reward; it claims on each hiding: the second is refused.
			Harness.Click("Popup_RewardQuest/uiButtonOK");
			Harness.Click("Mission/uiBtnClose");
			Harness.RunUntil(() => Player.Find("Popup_RewardLogin", false) != null);
			Harness.Click("uiBtnQuest");
			Harness.Wait(2);
			Harness.Click("Quest/uiBtnClose");
			Harness.Wait(2);
			Harness.Click("Popup_RewardLogin/uiButtonOK");
			Harness.RunUntil(() => Player.Find("ErrPopUp/m_ErrTextLable", false) != null);
			Assert.Equal(ProtoData.ErrPopupMsgProto.GetPopupMsg((int)ErrorCode.EventRewardFail), Player.Find("ErrPopUp/m_ErrTextLable", false).GetComponent<UILabel>().text);
			Harness.Click("ErrPopUp/OkBtn");

			// The maid gives the first main quest; done at once, its reward takes the next one.
			Harness.Click("uiBtnQuest");
			Harness.Click("npc_maid/uiButton");
			Harness.RunUntil(() => quests.CurScenarioQuest != null);
			Harness.Click("uiBtnQuest");
			Harness.Click("Main/uiBtnSend");
			Harness.RunUntil(() => quests.CurScenarioQuest.questID == 2);
			Assert.True(a.quests.Exists(q => q.m_QuestID == 1 && q.m_QuestType == (byte)eQuestType.Scenario && q.m_bRecvReward));
		}

		// In town at the server's midnight, Sunday's: the day's and the week's quests the client restores itself (none done)
		// take the server's, its summons counted for the "own summons" mission, its gold for the week's.
		[Fact]
		public void NewDaysMissionsCountFromTheAccountAfterTheReset()
		{
			Harness.StartServer(false, 1);
			DateTime midnight = DateTime.Today.AddDays(7 - (int)DateTime.Today.DayOfWeek);
			Harness.Server.clockOffset = midnight.AddSeconds(-20) - DateTime.Now;
			Harness.ToTown("Tester");
			Harness.RunUntil(() => Actor.ControlActor != null);
			Account a = Harness.Server.accounts.FindByName("Tester");
			QuestMgr quests = ArdorServer.MyUser.questMgr;
			Harness.RunUntil(() => ServerTime.Now > midnight.AddSeconds(4) && Array.TrueForAll(quests.DayQuestIDs, id => quests.GetDayQuest(id).isDBLoaded)
				&& Array.TrueForAll(quests.WeekQuestIDs, id => quests.GetWeekQuest(id).isDBLoaded), 40);
			Mission own = Array.Find(Array.ConvertAll(quests.DayQuestIDs, id => quests.GetDayQuest(id).missions[0]),
				m => TableData<TableMission, DataMission>.Instance.Find(m.ID).m_Type == (int)eMissionType.CardCollector);
			Assert.Equal(Math.Min(a.summons.Count, own.completeDoneCnt), own.doneCount);
			Mission gold = quests.GetWeekQuest(quests.WeekQuestIDs[0]).missions[0];
			Assert.Equal(Math.Min(a.gold, gold.completeDoneCnt), gold.doneCount);
		}

		// The common events' flags (CommonEventSave): event n is bit n-1 of the 64 the server keeps; a new day clears a daily
		// event's flag, and a weekly one's only when its week ends (Sunday).
		[Fact]
		public void CommonEventFlagsKeepTheirBitsAndClearByTheirRepeat()
		{
			DateTime tuesday = new DateTime(2026, 12, 8, 10, 0, 0);
			ServerTime.Init(tuesday.Ticks);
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

		// An hourly event's flag stays for the rest of its hour and clears in the next hour of the same server day.
		[Fact]
		public void CommonEventHourlyFlagClearsInTheNextHour()
		{
			DateTime ten = new DateTime(2026, 12, 8, 10, 0, 0);
			ServerTime.Init(ten.Ticks);
			TableData<TableEvent, DataEvent>.Create(new[] { Common(1, DataEvent.eRepeatType.Repeat_Hour) });
			CommonEventSave save = new CommonEventSave(0, ten.Ticks);
			save.SetEvent(1, true);
			ServerTime.Init(ten.AddMinutes(30).Ticks);
			save.SyncDateInfo();
			Assert.True(save.IsActive(1));
			ServerTime.Init(ten.AddHours(1).Ticks);
			save.SyncDateInfo();
			Assert.False(save.IsActive(1));
		}

		// A tray badge with nothing to show when the tray first opened shows what changed while it was closed: the day's
		// mission reward (a summons) marks the summons button when the tray opens again.
		[Fact]
		public void TrayBadgeShowsWhatChangedWhileTheTrayWasClosed()
		{
			Harness.StartServer(false, 1);
			Harness.ToTown("Tester");
			Harness.Click("Popup_NewUserEvent/uiButtonCancel");
			Harness.Click("uiBtnSubMenu");
			Assert.Null(Player.Find("uiBtnSummon/Badges/Badge_New", false));
			Harness.Click("uiBtnMission");
			Harness.Click("uiBtnSend#1");
			Harness.Click("Popup_RewardQuest/uiButtonOK");
			Harness.Click("Mission/uiBtnClose");
			Harness.Click("Popup_RewardLogin/uiButtonOK");
			Harness.Click("uiBtnSubMenu");
			Assert.NotNull(Player.Find("uiBtnSummon/Badges/Badge_New", false));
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

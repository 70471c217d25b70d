// Stands in for the game's servers (not rebuilt): attendance and events. The account keeps its days of
// attendance (one a day, counted at the town's LoginComplete), its new-user attendance (one a day until
// its list ends), its events (made from the starter file's "events" when the account is: a login
// reward, the stay-online steps, each with a reward of the game's GMS_RWD table) and the 64 flags of
// its common events (CommonEventSave). The attendance lists are RWDList rows, one a day. A reward is
// given once, on the day (or the step) it is earned: else RewardReceiveFail (EventRewardFail for an
// event, EventOver once it has ended).
using System;
using System.Collections.Generic;
using ZenriMex;

public partial class GameServer
{
	// The events of a new account: { "id", "type" (eEventType), "reward" (GMS_RWD), "spec", "days" }.
	public static void MakeEvents(Account a, Dictionary<string, object> starter)
	{
		object list;
		if (!starter.TryGetValue("events", out list))
			return;
		foreach (Dictionary<string, object> e in (List<object>)list)
		{
			ZenriMex.EventInfo info = new ZenriMex.EventInfo();
			info.ID = Convert.ToInt32(e["id"]);
			info.Type = (eEventType)Enum.Parse(typeof(eEventType), (string)e["type"]);
			info.RewardValue = Convert.ToInt32(e["reward"]);
			info.Spec = e.ContainsKey("spec") ? Convert.ToInt32(e["spec"]) : 0;
			info.BeginTimeTick = DateTime.Today.Ticks;
			info.EndTimeTick = DateTime.Today.AddDays(Convert.ToInt32(e["days"])).Ticks;
			a.events.Add(info);
		}
	}

	static string RewardList(Account a, string key)
	{
		object list;
		return a.starter.TryGetValue(key, out list) ? string.Join(";", ((List<object>)list).ConvertAll(x => x.ToString())) : "";
	}

	// The day counted (once a day) and the attendances told: a reward is there while the day's is
	// not taken. The stay-online step under way starts with the connection.
	void SendAttendance(Session s, Account a)
	{
		DateTime today = DateTime.Today;
		if (a.lastAttend != today)
		{
			a.attendCount++;
			a.lastAttend = today;
		}
		string onceList = RewardList(a, "newUserAttendance");
		if (a.onceLast != today && a.onceCount < onceList.Split(';').Length && onceList != "")
		{
			a.onceCount++;
			a.onceLast = today;
		}
		s.Send(S2CMethodPacketID._S2C_Attendance, a.attendCount, RewardList(a, "attendance"), a.attendRewarded != today);
		if (a.onceCount > 0)
			s.Send(S2CMethodPacketID._S2C_OnceAttendance, a.onceCount, onceList, a.onceLast == today && a.onceRewarded != today);

		List<ZenriMex.EventInfo> steps = a.events.FindAll(e => e.Type == eEventType.TSLogin);
		int done = steps.FindAll(e => e.RecvReward != 0).Count;
		s.stepStart = DateTime.Now;
		if (done < steps.Count)
			s.Send(S2CMethodPacketID._S2C_TSEventBegin, steps[done].ID, (byte)done, (short)steps[done].Spec);
	}

	void C2S_AttendanceRewardReq(Session s)
	{
		Account a = s.account;
		string list = RewardList(a, "attendance");
		if (a.lastAttend != DateTime.Today || a.attendRewarded == DateTime.Today || list == "")
		{
			Log("attendance reward: {0}", a.attendRewarded == DateTime.Today ? "already taken" : "not earned");
			s.Send(S2CMethodPacketID._S2C_ErrCode, (short)ErrorCode.RewardReceiveFail, (ushort)C2SMethodPacketID._C2S_AttendanceRewardReq);
			return;
		}
		string[] days = list.Split(';');
		a.attendRewarded = DateTime.Today;
		GiveRewardRow(s, a, int.Parse(days[(a.attendCount - 1) % days.Length]));
		s.Send(S2CMethodPacketID._S2C_Attendance, a.attendCount, list, false);
		s.Send(S2CMethodPacketID._S2C_AttendanceReward);
	}

	void C2S_OnceAttendanceRewardReq(Session s)
	{
		Account a = s.account;
		string list = RewardList(a, "newUserAttendance");
		if (a.onceLast != DateTime.Today || a.onceRewarded == DateTime.Today)
		{
			Log("new-user attendance reward: {0}", a.onceRewarded == DateTime.Today ? "already taken" : "not earned");
			s.Send(S2CMethodPacketID._S2C_ErrCode, (short)ErrorCode.RewardReceiveFail, (ushort)C2SMethodPacketID._C2S_OnceAttendanceRewardReq);
			return;
		}
		a.onceRewarded = DateTime.Today;
		GiveRewardRow(s, a, int.Parse(list.Split(';')[a.onceCount - 1]));
		s.Send(S2CMethodPacketID._S2C_OnceAttendance, a.onceCount, list, false);
		s.Send(S2CMethodPacketID._S2C_OnceAttendanceReward);
	}

	void GiveRewardRow(Session s, Account a, int rwdID)
	{
		DataRWDList reward = TableData<TableRWDList, DataRWDList>.Instance.Find(rwdID);
		if (reward != null)
			GiveReward(s, a, reward.RWD_Type, reward.ID_VL, reward.RWD_VL, false);
	}

	// An event's reward: once, while it runs; a stay-online step once its minutes (Spec) have gone
	// by on this connection, after the steps before it.
	void C2S_EventRewardReq(Session s, int EventId)
	{
		Account a = s.account;
		int index = a.events.FindIndex(e => e.ID == EventId);
		ErrorCode err = ErrorCode.None;
		if (index < 0 || a.events[index].RecvReward != 0)
			err = ErrorCode.EventRewardFail;
		else if (a.events[index].EndTimeTick < DateTime.Now.Ticks)
			err = ErrorCode.EventOver;
		else if (a.events[index].Type == eEventType.TSLogin)
		{
			List<ZenriMex.EventInfo> steps = a.events.FindAll(e => e.Type == eEventType.TSLogin);
			if (steps.FindIndex(e => e.RecvReward == 0) != steps.FindIndex(e => e.ID == EventId) || DateTime.Now < s.stepStart.AddMinutes(a.events[index].Spec))
				err = ErrorCode.EventRewardFail;
		}
		if (err != ErrorCode.None)
		{
			Log("event {0} reward: {1}", EventId, index >= 0 && a.events[index].RecvReward != 0 ? "already taken" : err.ToString());
			s.Send(S2CMethodPacketID._S2C_ErrCode, (short)err, (ushort)C2SMethodPacketID._C2S_EventRewardReq);
			return;
		}
		ZenriMex.EventInfo info = a.events[index];
		info.RecvReward = 1;
		a.events[index] = info;
		DataGMS_RWD reward = TableData<TableGMS_RWD, DataGMS_RWD>.Instance.Find(info.RewardValue);
		if (reward != null)
			GiveReward(s, a, reward.GMS_RWD_Type, reward.GMS_ID_VL, reward.GMS_VL, false);
		s.Send(S2CMethodPacketID._S2C_EventReward, new int[] { EventId });
		CountMissions(s, a);

		List<ZenriMex.EventInfo> rest = a.events.FindAll(e => e.Type == eEventType.TSLogin && e.RecvReward == 0);
		if (info.Type == eEventType.TSLogin && rest.Count > 0)
		{
			s.stepStart = DateTime.Now;
			s.Send(S2CMethodPacketID._S2C_TSEventBegin, rest[0].ID, (byte)(a.events.FindAll(e => e.Type == eEventType.TSLogin).Count - rest.Count), (short)rest[0].Spec);
		}
	}

	// The common events' flags (64, one a bit) and the time they were brought to.
	void C2S_CommonEventSaveReq(Session s, long SaveData, long SaveTimeTick)
	{
		s.account.commonEventSave = SaveData;
		s.account.commonEventSaveTime = SaveTimeTick;
	}
}

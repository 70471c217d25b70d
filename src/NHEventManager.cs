using System;
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

/// <summary>
/// 이벤트 매니저 : 게임 곳곳의 트리거(DataEvent.eTrigger)에서 이벤트 테이블(TableEvent)을 찾아,
/// 조건(Checks)을 모두 만족하는 이벤트의 출력 명령(OutputCommands)을 실행합니다.
///
/// 출력 명령은 한 줄에 하나, 조건과 같은 "이름[인자, 인자]" 형식입니다.
///   Story[대화 키 또는 ID]      대화 팝업 (NHPopup_Story)
///   Monologue[독백 키 또는 ID]  독백 팝업 (NHPopup_Monologue)
///   PlayMaker[프리팹 이름]      PlayMaker 매크로 프리팹(PLAYMAKER_PATH 폴더)을 만듭니다.
///                               매크로 오브젝트가 없어질 때 끝납니다.
///   SaveTag[태그]               태그를 저장합니다 (IsNotSavedTag 조건).
///   Popup[팝업 이름]            NHGUIManager 의 팝업 (Popup_NewUserEvent, Popup_RewardLogin ...). 닫힐 때 끝납니다.
///   Quest[NPC 오브젝트 이름]    그 NPC 의 퀘스트를 받거나 보상을 요청합니다 (MyQuestMgr.CheckNpc).
/// 팝업이 열려 있거나 매크로가 살아 있는 동안 이벤트가 진행 중(IsPlaying, WaitingNeeded)입니다.
/// 이벤트가 끝나면 LinkEvent 가 이어서 실행됩니다.
///
/// 실행 기록은 이벤트 ID 별로 PlayerPrefs 에 남기고 RepeatType 으로 다시 실행할 수 있는지 판단합니다.
/// 공통(Common) 이벤트는 유저의 CommonEventSave (SaveIndex 번째 비트, 서버에 저장: C2S_CommonEventSaveReq) 에 남깁니다.
/// 알 수 없는 조건은 만족하지 않은 것으로, 알 수 없는 명령은 건너뜁니다.
/// </summary>
public class NHEventManager
{
	const string SAVE_KEY_FORMAT = "NHEventManager_Event_{0}";
	const string TAG_KEY_FORMAT = "NHEventManager_Tag_{0}";

	static NHEventManager instance = null;

	public static NHEventManager Instance
	{
		get
		{
			if (instance == null)
				instance = new NHEventManager();
			return instance;
		}
	}

	DataEvent playingEvent = null;
	int openedPopupCount = 0;
	GameObject macroObject = null;
	bool playingMacro = false;
	HashSet<int> triggeredEvents = new HashSet<int>();

	#region State
	/// <summary>이벤트가 진행 중인가.</summary>
	public bool IsPlaying
	{
		get
		{
			UpdatePlayingEvent();
			return playingEvent != null;
		}
	}

	/// <summary>진행 중인 이벤트가 끝날 때까지 기다려야 하는가.</summary>
	public bool WaitingNeeded
	{
		get { return IsPlaying; }
	}

	/// <summary>진행 중인 이벤트가 PlayMaker 매크로를 돌리고 있는가.</summary>
	public bool IsPlayPlayMaker
	{
		get
		{
			UpdatePlayingEvent();
			return playingMacro;
		}
	}

	public bool IsPlayingEvent(DataEvent.eType type)
	{
		return IsPlaying && playingEvent.Type == type;
	}
	#endregion State

	#region Check
	/// <summary>
	/// 트리거에 걸린 이벤트 중 조건을 만족하는 첫 이벤트를 실행합니다. 실행했으면 true.
	/// 이미 진행 중인 이벤트가 있으면 새 이벤트를 시작하지 않습니다.
	/// </summary>
	public bool CheckEvent(DataEvent.eTrigger trigger, object arg = null)
	{
		if (IsPlaying)
			return false;

		List<DataEvent> events = TableData<TableEvent, DataEvent>.Instance.GetEvents(trigger);
		if (events == null)
			return false;

		for (int i = 0, cnt = events.Count; i < cnt; ++i)
		{
			DataEvent evt = events[i];
			if (!CanPlay(evt, DateTime.Now))
				continue;

			if (!CheckAll(evt))
				continue;

			Play(evt);
			return true;
		}
		return false;
	}

	bool CheckAll(DataEvent evt)
	{
		if (evt.PrecedeEvent > 0 && !IsCompleted(evt.PrecedeEvent))
			return false;

		for (int i = 0, cnt = evt.CheckList.Count; i < cnt; ++i)
		{
			if (!Check(evt.CheckList[i]))
				return false;
		}
		return true;
	}

	bool Check(DataEvent.Check check)
	{
		switch (check.Type)
		{
			case DataEvent.Check.eType.None:
				return true;
			case DataEvent.Check.eType.IsTrigger:
				return triggeredEvents.Contains(check.ValueOne);
			case DataEvent.Check.eType.IsCompleted:
				return IsCompleted(check.ValueOne);
			case DataEvent.Check.eType.IsNotSavedTag:
				return !NHPlayerPrefsHelper.GetBoolean(string.Format(TAG_KEY_FORMAT, check.ValueString), false);
			case DataEvent.Check.eType.IsCompleteTutorial:
				return IsCompleteTutorial(check.ValueOne);
			case DataEvent.Check.eType.IsNotCompleteTutorial:
				return !IsCompleteTutorial(check.ValueOne);
			case DataEvent.Check.eType.IsInAct:
				return ZenriMexMgr.ActNo == check.ValueOne;
			case DataEvent.Check.eType.IsInGameFloorIndex:
				return NHGameController.Instance != null && NHGameController.Instance.GetFloor() == check.ValueOne;
			case DataEvent.Check.eType.InSpecialTime:
				// 야간 (0시 ~ 7시)
				return DateTime.Now.Hour < 7;
			case DataEvent.Check.eType.CheckRewardNewUser:
				return ZenriMexMgr.MyUser != null && ZenriMexMgr.MyUser.evnetList.newAttendacne != null && ZenriMexMgr.MyUser.evnetList.newAttendacne.IsReward;
			case DataEvent.Check.eType.CheckRewardAttendacne:
				return ZenriMexMgr.MyUser != null && ZenriMexMgr.MyUser.evnetList.attendanceInfo != null && ZenriMexMgr.MyUser.evnetList.attendanceInfo.GetRewardCheck();
			case DataEvent.Check.eType.CheckRewardLogin:
				return ZenriMexMgr.MyUser != null && ZenriMexMgr.MyUser.evnetList.GetEventList(eEventType.Login).Exists(x => x.RecvReward == 0);
			default:
				return false;
		}
	}

	// 공통 이벤트의 기록 (유저가 없으면 null: PlayerPrefs 에 남긴다).
	static CommonEventSave CommonSave(DataEvent evt)
	{
		User user = ZenriMexMgr.MyUser;
		return evt.Type == DataEvent.eType.Common && user != null ? user.commonEventSave : null;
	}

	static bool IsCompleteTutorial(int tutorialID)
	{
		User user = ZenriMexMgr.MyUser;
		if (user == null || user.tutorialSave == null)
			return false;

		return user.tutorialSave.isComplteTutorial((byte)tutorialID);
	}

	static bool IsCompleted(int eventID)
	{
		return PlayerPrefs.HasKey(string.Format(SAVE_KEY_FORMAT, eventID));
	}

	/// <summary>
	/// 반복 타입으로 다시 실행할 수 있는지 판단합니다.
	/// </summary>
	public static bool CanPlay(DataEvent evt, DateTime now)
	{
		CommonEventSave save = CommonSave(evt);
		if (save != null)
		{
			save.SyncDateInfo();
			return !save.IsActive(evt.SaveIndex);
		}

		string key = string.Format(SAVE_KEY_FORMAT, evt.ID);
		if (!PlayerPrefs.HasKey(key))
			return true;

		DateTime last = new DateTime(long.Parse(PlayerPrefs.GetString(key, "0")));
		switch (evt.RepeatType)
		{
			case DataEvent.eRepeatType.Always:
				return true;
			case DataEvent.eRepeatType.Repeat_Hour:
				return now.Date != last.Date || now.Hour != last.Hour;
			case DataEvent.eRepeatType.Repeat_Day:
				return now.Date != last.Date;
			case DataEvent.eRepeatType.Repeat_Week:
				// 주는 일요일에 시작합니다.
				return now.Date.AddDays(-(int)now.DayOfWeek) != last.Date.AddDays(-(int)last.DayOfWeek);
			case DataEvent.eRepeatType.Repeat_Month:
				return now.Year != last.Year || now.Month != last.Month;
			default:
				return false;
		}
	}
	#endregion Check

	#region Play
	void Play(DataEvent evt)
	{
		playingEvent = evt;
		openedPopupCount = 0;
		macroObject = null;
		playingMacro = false;

		triggeredEvents.Add(evt.ID);
		CommonEventSave save = CommonSave(evt);
		if (save != null)
		{
			save.SetEvent(evt.SaveIndex, true);
			ArdorServerCaller.Instance.C2S_CommonEventSaveReq(save.GetSaveData(), save.GetSaveTime());
		}
		else
			PlayerPrefs.SetString(string.Format(SAVE_KEY_FORMAT, evt.ID), DateTime.Now.Ticks.ToString());

		string commands = (evt.OutputCommands ?? string.Empty).Replace("\"", string.Empty);
		string[] lines = commands.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < lines.Length; ++i)
			RunCommand(lines[i].Trim());

		UpdatePlayingEvent();
	}

	void RunCommand(string command)
	{
		if (command.Length == 0)
			return;

		string[] parts = command.Replace("]", string.Empty).Replace("[", ",").Split(',');
		string name = parts[0].Trim();
		string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
		int id;
		bool isID = int.TryParse(arg, out id);

		switch (name)
		{
			case "Story":
				++openedPopupCount;
				if (isID)
					NHPopup_Story.ShowPopup(id, OnPopupClosed);
				else
					NHPopup_Story.ShowPopup(arg, OnPopupClosed);
				break;
			case "Monologue":
				++openedPopupCount;
				if (isID)
					NHPopup_Monologue.ShowPopup(id, OnPopupClosed);
				else
					NHPopup_Monologue.ShowPopup(arg, OnPopupClosed);
				break;
			case "PlayMaker":
				{
					string path = NHCommonUtils.Fmt("{0}/{1}.prefab", TableData<TableResourcePath, DataResourcePath>.Instance.FindPathByID(eResourcePath.PLAYMAKER_PATH), arg);
					GameObject prefab = NHAssets.Load<GameObject>(path);
					if (prefab == null)
					{
						Debug.LogWarning(NHCommonUtils.Fmt("NHEventManager : macro not found ({0})", arg));
						break;
					}
					macroObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
					playingMacro = (macroObject != null);
				}
				break;
			case "Popup":
				++openedPopupCount;
				NHMonoSingleton<NHGUIManager>.Instance.ShowPopup(arg, OnPopupClosed);
				break;
			case "Quest":
				if (MyQuestMgr.Instance != null)
					MyQuestMgr.Instance.CheckNpc(arg);
				break;
			case "SaveTag":
				NHPlayerPrefsHelper.SetBoolean(string.Format(TAG_KEY_FORMAT, arg), true);
				break;
			default:
				Debug.LogWarning(NHCommonUtils.Fmt("NHEventManager : unknown command ({0})", command));
				break;
		}
	}

	void OnPopupClosed(PopupReply reply)
	{
		if (openedPopupCount > 0)
			--openedPopupCount;

		UpdatePlayingEvent();
	}

	/// <summary>
	/// 팝업이 모두 닫히고 매크로가 없어지면 이벤트가 끝나고, 이어지는 이벤트(LinkEvent)를 실행합니다.
	/// </summary>
	void UpdatePlayingEvent()
	{
		if (playingEvent == null)
			return;

		if (playingMacro && macroObject == null)
			playingMacro = false;

		if (openedPopupCount > 0 || playingMacro)
			return;

		DataEvent finished = playingEvent;
		playingEvent = null;

		if (finished.LinkEvent > 0)
		{
			DataEvent link = TableData<TableEvent, DataEvent>.Instance.FindFromID(finished.LinkEvent);
			if (link != null)
				Play(link);
		}
	}
	#endregion Play
}

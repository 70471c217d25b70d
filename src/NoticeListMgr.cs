/*
 * Keeps one shared list of notices, sorted by start tick and then by id, and shows the front entry
 * through registered print callbacks. Each add or remove calls OnNoticeTrigger, which acts only in
 * town or in-game modes. It sorts the list, then either shows the front notice now through
 * GetNotice or starts a coroutine on NHLevelTransaction.Instance.m_Notice that waits whole minutes
 * until the notice's begin tick. GetNotice hands the front notice to the callbacks, then moves its
 * repeat time forward or removes it, and triggers again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;
using UnityEngine;

/// <summary>
/// 공지사항 관리 클래스
/// 그룹별로 관리 말고
/// 그냥 리스트 방식으로 관리중일 때 추가/삭제 되면 Update
/// 0번은 항상 출력
/// </summary>
public class NoticeListMgr
{
	/// <summary>
	/// Created on the first read of Instance.
	/// </summary>
	private static NoticeListMgr instance;

	// List Peek Index
	private const int LIST_PEEK_INDEX = 0;

	/// <summary>
	/// Sorted by NoticeListUpdate before index 0 is read, so index 0 is the notice shown next.
	/// </summary>
	private List<NoticeMessage> noticeList = new List<NoticeMessage>();

	/// <summary>
	/// While true, GetNotice returns without showing or advancing anything.
	/// </summary>
	public bool bprintUI;
	/// <summary>
	/// Each callback gets the notice and its bMessage flag.
	/// </summary>
	private List<Action<NoticeMessage, bool>> printMessageFunc = new List<Action<NoticeMessage, bool>>();
	private Coroutine waitRoutine;

	public class NoticeMessage
	{
		/// <summary>
		/// NoticeInfo에서 서버 프로토콜 파싱해서 만들어준다.
		/// </summary>
		public NoticeMessage(NoticeInfo info)
		{
			groupID = info.GroupNo;
			noticeType = info.Type;

			//언어셋을 다르게 하려면 이렇게 해라...이건 노가다 클라단에서 지원만 된다.
			for (int i = 0, iMax = info.MsgInfos.Length; i < iMax; ++i)
            {
				// Keys are indexes into MsgInfos, which noticeDesc matches against
				// NHCommonUtils.LanguageSelectionIndex; three entries give keys 0, 1 and 2.
				if (localTxt.ContainsKey(i))
                {
					localTxt[i] = info.MsgInfos[i].Msg;
                }
                else
                {
					localTxt.Add(i, info.MsgInfos[i].Msg);
				}			
			}
			repeatTerm = info.RepeatTerm;
			beginTick = info.BeginTimeTick;
			endTick = info.EndTimeTick;
			bMsg = false;
		}

		/// <summary>
		/// 서버에 요청 없이 클라에서 Push 해버리는 운영성 TextMessgae용
		/// </summary>
		public NoticeMessage(long groupID, string message)
		{
			this.groupID = groupID;
			noticeType = eNoticeType.center;
			
			// Only the language selected now gets text, so noticeDesc is empty after the selection
			// changes.
			localTxt.Add(NHCommonUtils.LanguageSelectionIndex, message);
			// A zero repeat term makes RepeatTickUpdate return false, so this message is removed
			// after it is shown once.
			repeatTerm = 0;

			// A begin tick of 0 sorts this message ahead of server notices that have later begin
			// ticks.
			beginTick = 0;
			endTick = 0;
			bMsg = true;
		}

		private long groupID;
		public long uniqueID { get { return groupID; } }

		private eNoticeType noticeType;
		public eNoticeType NoticeType { get { return noticeType; } }

		private Dictionary<int, string> localTxt = new Dictionary<int, string>();
		public string noticeDesc { 
			get 
			{
				if (localTxt.ContainsKey(NHCommonUtils.LanguageSelectionIndex))
                {
					return localTxt[NHCommonUtils.LanguageSelectionIndex];
                }
				// Empty text makes GetNotice skip every callback for this notice.
				return string.Empty;
			} 
		}

		private byte repeatTerm;
		public byte RepeatTerm { get { return repeatTerm; } }

		private long beginTick;
		public long BeginTimeTick { get { return beginTick; } }

		private long endTick;
		public long EndTimeTick { get { return endTick; } }
		
		private bool bMsg;
		public bool bMessage { get { return bMsg; } }

		/// <summary>
		/// BeginTick을 계속 주기적으로 설정해주는 메서드.
		/// </summary>
		public bool RepeatTickUpdate()
		{
			if (repeatTerm == 0)
			{
				return false;
			}

			DateTime dateTime;
			DateTime endTicker;
			// Once the start has passed, it moves to now plus repeatTerm minutes: 5 minutes is
			// 3,000,000,000 ticks ahead. It returns false if that lands after endTick.
			if (beginTick <= ServerTime.Now.Ticks)
			{
				var repeatTimeSpan = new TimeSpan(0, repeatTerm, 0);
				beginTick = ServerTime.Now.Ticks + repeatTimeSpan.Ticks;
				dateTime = new DateTime(beginTick);
				endTicker = new DateTime(endTick);
				if (dateTime.Ticks > endTicker.Ticks)
				{
					return false;
				}
			}

			// Also reached when beginTick is still in the future, which leaves it unchanged.
			return true;
		}
	}

	public static NoticeListMgr Instance
	{
		get
		{
			if (instance == null)
				instance = new NoticeListMgr();
			return instance;
		}
	}

	public NoticeListMgr()
	{
	}

	#region ListMethod
	/// <summary>
	/// 운영성으로 띄워지는 것
	/// </summary>
	/// <param name="msg"></param>
	public void NoticeAdd(string msg)
	{
		if (string.IsNullOrEmpty(msg))
		{
			return;
		}

		// Draws ids from 1 to 99 until one is not already used in the list.
		long groupID = 0;
		var rand = new System.Random();
		while (true)
		{
			groupID = rand.Next(1, 100);
			int findex = noticeList.FindIndex(x => x.uniqueID == groupID);
			if (findex == -1)
			{
				break;
			}
		}
		
		noticeList.Add(new NoticeMessage(groupID, msg));
		OnNoticeTrigger();
	}

	/// <summary>
	/// 운영성으로 띄워지는 것
	/// </summary>
	public void NoticeAdd(NoticeInfo info)
	{
		noticeList.Add(new NoticeMessage(info));
		OnNoticeTrigger();
	}

	/// <summary>
	/// 운영성으로 띄워지는 것
	/// </summary>
	public void NoticeAdd(NoticeInfo[] info)
	{
		for (int i = 0, iMax = info.Length; i < iMax; ++i)
        {
			noticeList.Add(new NoticeMessage(info[i]));
		}
		OnNoticeTrigger();
	}

	/// <summary>
	/// 클라에서 강제로 없애는거...이건 안쓰는게 나을거다.
	/// </summary>
	public void NoticeRemove(NoticeMessage notice)
	{
		// NoticeMessage does not override Equals, so this matches only that same instance.
		int findex = noticeList.FindIndex(x => x.Equals(notice));

		if (findex > -1)
		{
			noticeList.RemoveAt(findex);
		}
		OnNoticeTrigger();
	}

	public void NoticeRemove(long groupID)
	{
		int findex = noticeList.FindIndex(x => x.uniqueID == groupID);

		if (findex > -1)
		{
			noticeList.RemoveAt(findex);
		}
		OnNoticeTrigger();
	}

	/// <summary>
	/// 공지 출력해먼은 함수.
	/// 공지 출력 타입에 따른 함수를 자료구조화 시켜주면 된다.
	/// </summary>
	public void SetNoticePrintFuncAdd(Action<NoticeMessage, bool> func)
	{
		// Matches by delegate Target, so two methods on the same object count as one callback.
		int findex = printMessageFunc.FindIndex(x => x.Target.Equals(func.Target));

		if (findex == -1)
		{
			printMessageFunc.Add(func);
		}
	}

	public void SetNoticePrintFuncRemove(Action<NoticeMessage, bool> func)
	{
		int findex = printMessageFunc.FindIndex(x => x.Target.Equals(func.Target));

		if (findex > -1)
		{
			printMessageFunc.Remove(func);
		}
	}
	#endregion ListMethod

	#region Manager
	/// <summary>
	/// 공지가 추가되거나 변경될때 트리거를 여기서 앤다.
	/// </summary>
	public void OnNoticeTrigger()
	{
		if (noticeList.Count == 0)
		{
			return;
		}

		var workState = ZenriMexMgr.ModeID;
		// In any other client mode, notices stay queued until the next trigger.
		if (workState != ClientMode.InTown && workState != ClientMode.InGame)
		{
			return;
		}

		NoticeListUpdate();

		var info = noticeList[LIST_PEEK_INDEX];

		if (info.BeginTimeTick < ServerTime.Now.Ticks)
		{
			var spanTicker = info.BeginTimeTick - ServerTime.Now.Ticks;
			
			if (spanTicker > 0)
			{
				NHLevelTransaction.Instance.m_Notice.StartCoroutine(WaitGetNotice(info.RepeatTerm));
			}
			else
			{
				GetNotice();
			}
		}
		else
		{
			// A begin tick 90 seconds ahead gives 1.5 minutes, which rounds up to a 2-minute wait.
			var waitSpan = new TimeSpan(info.BeginTimeTick - ServerTime.Now.Ticks);
			StartWaitNotice((int)Math.Ceiling(waitSpan.TotalMinutes));
		}
	}

	private void StartWaitNotice(int wait)
	{
		var notice = NHLevelTransaction.Instance.m_Notice;
		// Stops the pending wait so a newer schedule replaces it.
		if (waitRoutine != null)
		{
			notice.StopCoroutine(waitRoutine);
		}
		waitRoutine = notice.StartCoroutine(WaitGetNotice(wait));
	}

	private void NoticeListUpdate()
	{
		if (noticeList.Count == 0)
		{
			return;
		}

		// Orders by ascending begin tick, and by uniqueID when ticks are equal.
		noticeList.Sort((x, y) =>
		{
			if (x.BeginTimeTick > y.BeginTimeTick)
			{
				return 1;
			}
			else if (x.BeginTimeTick < y.BeginTimeTick)
			{
				return -1;
			}
			else
			{
				if (x.uniqueID > y.uniqueID)
				{
					return 1;
				}
				else if (x.uniqueID < y.uniqueID)
				{
					return -1;
				}
				else
				{
					return 0;
				}				
			}
		}
		);
	}

	/// <summary>
	/// 공지의 BegineTime타입일때.
	/// </summary>
	IEnumerator WaitGetNotice(int wait)
	{
		var _time = new TimeSpan(0, wait, 0);
		
		// Uses Unity scaled time, so the wait depends on the time scale.
		yield return new WaitForSeconds((float)_time.TotalSeconds);
		GetNotice();
	}

	void GetNotice()
	{
		if (noticeList.Count == 0)
		{
			return;
		}

		if (printMessageFunc.Count == 0)
		{
			return;
		}

		if (bprintUI)
		{
			return;
		}

		var msgInfo = noticeList[LIST_PEEK_INDEX];

		Action<NoticeMessage, bool> msgFunc = null;
		for (int i = 0, iMax = printMessageFunc.Count; i < iMax; ++i)
		{
			msgFunc = printMessageFunc[i];
			if (!string.IsNullOrEmpty(msgInfo.noticeDesc))
			{
				msgFunc.Invoke(msgInfo, msgInfo.bMessage);	//떠야할 메세지가 있으면 출력한다.
			}
		}

		// Removing the notice calls OnNoticeTrigger on its own, so the next notice is scheduled.
		if (!msgInfo.RepeatTickUpdate())	//갱신실패면 없앤다.
		{
			NoticeRemove(msgInfo);
		}
		else
		{
			// Waits repeatTerm minutes, matching the begin tick just set by RepeatTickUpdate.
			StartWaitNotice(msgInfo.RepeatTerm);	//갱신
		}
		
		// The sort runs again here, so a notice that was moved forward can give up the front slot.
		OnNoticeTrigger();	//상태갱신되면 다시 트리거를 체크해줘야함.
	}
	#endregion Manager
}

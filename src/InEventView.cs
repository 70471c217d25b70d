/*
 * A popup with three tabs (login-keep at index 0, attendance at 1, running events at 2), each
 * showing one content panel. Awake registers four entry functions in deleCall, and ShowWindow
 * calls the one for the requested type with its arguments. Every entry function runs Init, which
 * resets tabs, disables tabs with nothing to show and hides panels, then picks a tab. TapFunc then
 * sets m_eEvent and fills the matching panel. SetNowState mirrors which panel is open into
 * cPersistData, and on close marks the login or attendance popup as finished.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;

public class InEventView : GUIPopupWindow {
	
	private enum eEvent
	{
		LoginWait,
		Attendance,
		NowEventList,
	}

	public UIToggle[] m_Tap;
	public Animation[] m_TapAnim;

	public UIEventTrigger m_AttendacnceTrigger;
	public InEventLogin	m_Login;
	public InEventNowList m_NowList;
	public InEventAttendance m_Attendance;

	/// <summary>
	/// ShowWindow calls SetNowState(true) before the entry function changes this, so opening uses
	/// the tab from the previous showing, or Attendance the first time.
	/// </summary>
	private eEvent m_eEvent = eEvent.Attendance;

	private int m_AttendanceCount;
	private string m_AttendanceReward = string.Empty;
	private bool m_AttendanceLogin = false;

	protected void Awake()
	{
		if (UIStateMachine.StaticUIMachine == null) {
			return;
		}
		deleCall [(int)UIStateMachine.eCallPopupFuncType.InEventView_Now] = new deleCallFunc (SetNowEventList);
		deleCall [(int)UIStateMachine.eCallPopupFuncType.InEventView_Login] = new deleCallFunc (SetLoginKeep);
		deleCall [(int)UIStateMachine.eCallPopupFuncType.InEventView_Attendance] = new deleCallFunc (SetAttendance);
		deleCall [(int)UIStateMachine.eCallPopupFuncType.InEventView_Update] = new deleCallFunc (EventUpdateFunc);

		UIStateMachine.StaticUIMachine.MoveToContentsRoot (UIStateMachine.StaticUIMachine.rootPopupCommon.transform, this.transform);
	}
	
	public override void ShowWindow( int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0f )
	{
		SetNowState (true);

		base.ShowWindow( type, arg1, arg2, arg3, localPositionZ );
		
		// type must have a registered delegate. Awake registers none when there is no UI state
		// machine.
		deleCall[type](arg1, arg2, arg3);
		
		// Registers CloseFunc with the UI state machine's path for this popup; CloseFunc removes
		// it again.
		UIStateMachine.StaticUIMachine.AddPath(this.gameObject, new System.Action[]{ CloseFunc });
	}
	
	public void CloseFunc()
	{
		SetNowState (false);

		HideWindow( null );
		
		if( UIStateMachine.StaticUIMachine != null )
		{
			UIStateMachine.StaticUIMachine.RemovePath( this.gameObject );
		}
	}

	void SetNowState(bool active)
	{
		// 연출 진행 중인것을 알기 위해 추가
		if (m_eEvent == eEvent.LoginWait) {
			cPersistData.Instance.bShowLoginWait = active;
			if (!active) {
				cPersistData.Instance.SetStatusFirstPopUpEventUnit(cPersistData.eEventOrdering.LOGIN, cPersistData.eEventStatus.FINISH);
			}
		}
		else if (m_eEvent == eEvent.Attendance) {
			cPersistData.Instance.bShowAttendance = active;
			if (!active) {
				cPersistData.Instance.SetStatusFirstPopUpEventUnit(cPersistData.eEventOrdering.ATTENDANCE, cPersistData.eEventStatus.FINISH);
			}
		}
		else if (m_eEvent == eEvent.NowEventList) {
			cPersistData.Instance.bShowNowEventList = active;
		}
	}

	void Init()
	{
		for (byte i = 0; i < m_Tap.Length; i++) {
			m_Tap[i].enabled = true;
			EventDelegate.Set(m_Tap[i].onChange, TapFunc);
			m_Tap[i].startsActive = false;
			m_Tap[i].value = false;
			m_Tap[i].Set (false);
		}

		User myUser = ZenriMexMgr.MyUser;
		
		List<ZenriMex.EventInfo> tsLoginList = myUser.evnetList.GetEventList (eEventType.TSLogin);
		if (tsLoginList == null || tsLoginList.Count == 0) {
			// An empty list disables the tab rather than hiding it. The entry functions also avoid
			// selecting it.
			m_Tap [0].enabled = false;
		}
		if (tsLoginList != null) {
			tsLoginList.Clear ();
		}
		
		tsLoginList = myUser.evnetList.NowEventList ();
		if (tsLoginList == null || tsLoginList.Count == 0) {
			m_Tap [2].enabled = false;
		}
		
		m_AttendanceCount = 0;
		m_AttendanceReward = string.Empty;
		m_AttendanceLogin = false;

		NGUITools.SetActive (m_Login.gameObject, false);
		NGUITools.SetActive (m_NowList.gameObject, false);
		NGUITools.SetActive (m_Attendance.gameObject, false);
		NGUITools.SetActive (m_AttendacnceTrigger.gameObject, false);
	}

	void TapFunc()
	{
		for (byte i = 0; i < m_Tap.Length; i++) {
			if (m_Tap [i].value) {
				// The cases rely on the tab order in m_Tap matching the three panels.
				switch (i) {
				case 0:
					m_eEvent = eEvent.LoginWait;
					LoginKeepFunc ();
					break;
				case 1:
					m_eEvent = eEvent.Attendance;
					AttendanceFunc ();
					break;
				case 2:
					m_eEvent = eEvent.NowEventList;
					EventListFunc ();
					break;
				}
				m_TapAnim [i].PlayQueued (m_TapAnim [i].clip.name, QueueMode.CompleteOthers);
			}
		}
	}

	// 출석
	public void SetAttendance( object arg1 = null, object arg2 = null, object arg3 = null )
	{
		Init ();

		// arg1 must be a boxed int and arg2 a string, or the casts throw. AttendanceFunc later
		// overwrites both from OptionMgr, so only m_AttendanceLogin reaches the attendance panel
		// from here.
		m_AttendanceCount = (int)arg1;
		m_AttendanceReward = (string)arg2;
		m_AttendanceLogin = true;
		
		NGUITools.SetActive (m_AttendacnceTrigger.gameObject, true);
		
		m_Tap [1].value = true;
		TapFunc ();
	}
	public void SetLoginKeep(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		Init ();

		User myUser = ZenriMexMgr.MyUser;

		List<ZenriMex.EventInfo> loginList = myUser.evnetList.GetEventList (eEventType.TSLogin);
		if (loginList == null || loginList.Count == 0) {
			// Falls back to the attendance tab when there are no login-keep events.
			m_Tap [1].value = true;
		}
		else {
			m_Tap [0].value = true;
		}
		TapFunc ();
	}

	// 진행 이벤트
	public void SetNowEventList( object arg1 = null, object arg2 = null, object arg3 = null )
	{
		Init ();

		User myUser = ZenriMexMgr.MyUser;
		List<ZenriMex.EventInfo> nowEList = myUser.evnetList.NowEventList ();
		if (nowEList == null || nowEList.Count == 0) {
			m_Tap [1].value = true;
		}
		else {
			m_Tap[2].value = true;
		}
		TapFunc ();
	}

	public void EventUpdateFunc( object arg1 = null, object arg2 = null, object arg3 = null )
	{
		// Only the running-events panel is refreshed; other states ignore the update call.
		switch (m_eEvent) {
		case eEvent.NowEventList:
			EventListFunc ();
			break;
		}
	}

	void AttendanceFunc()
	{
		NGUITools.SetActive (m_Login.gameObject, false);
		NGUITools.SetActive (m_NowList.gameObject, false);
		NGUITools.SetActive (m_Attendance.gameObject, true);
		
		m_AttendanceCount = OptionMgr.OptionAttendanceCount;
		m_AttendanceReward = OptionMgr.OptionAttendanceList;
		m_Attendance.SetAttendance (m_AttendanceCount, m_AttendanceReward, m_AttendanceLogin);
	}

	void LoginKeepFunc()
	{
		NGUITools.SetActive (m_Login.gameObject, true);
		NGUITools.SetActive (m_NowList.gameObject, false);
		NGUITools.SetActive (m_Attendance.gameObject, false);
		
		m_Login.SetLoginEvent ();
	}

	void EventListFunc()
	{
		NGUITools.SetActive (m_Login.gameObject, false);
		NGUITools.SetActive (m_NowList.gameObject, true);
		NGUITools.SetActive (m_Attendance.gameObject, false);
		
		m_NowList.SetNowEventList ();
	}

	public void OnClickAttdanceReward()
	{
		// The attendance trigger is hidden once its reward click has been passed on.
		m_Attendance.OnCliceReward ();
		
		NGUITools.SetActive (m_AttendacnceTrigger.gameObject, false);
	}
}

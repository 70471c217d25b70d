/*
 * Drives the town screen's button layer. It lays out the right-hand button band for the current
 * town. It turns button presses into UI state changes, popups, server calls and platform-service
 * calls, and passes chat text on to registered listeners. A CountTimer coroutine runs once per
 * second. It is started from Start and restarted by name on every enable. It keeps the guerrilla
 * dungeon countdown, the invite button and notice printing in step with shared singletons such as
 * cPersistData, cInviteManager, cMassageManager and UIStateMachine. Each start of that coroutine
 * first calls BottomBtnPosSet, so the layout follows GlobalData.Instance.m_NowTownNo at that
 * moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using C2SModule;
using ZenriMex;

public class InTownBtnMgr : MonoBehaviour {
	/// <summary>
	/// Label and button pair for the latest chat line; ChatTextSet writes the label and makes it
	/// visible.
	/// </summary>
	[Serializable]
	public struct ChatSet {
		public UILabel labeInfo;
		public UIButton Btn;
	}
	public ChatSet  TownChatSet;

	public InTownTopDownMenu TopDownMenus;			// 일반 메뉴

	bool m_bWorldSide;
	
	public InTownUserInfo	 UserInfoSet;
	public UIWidget		 BtnSystem;
	public UIWidget		 BtnStore;
	public UIWidget		 BuffEvent;
	public UIWidget		 BuffBosst;
	
	/// <summary>
	/// Guerrilla dungeon countdown widgets; active and time are written by GureillaDgSet and hidden
	/// from the inspector, while CountTimer drives the button's visibility and timeTxt.
	/// </summary>
	[Serializable]
	public struct GuerillaSet {
		[HideInInspector]public bool active;
		[HideInInspector]public Int64 time;

		public UILabel 	timeTxt;
		public UIButton	btn;
	}
	public GuerillaSet	 TownGueriilaSet;
	/// <summary>
	/// Two alternative right-hand button rows: BottomBtnPosSet shows RightBtnBand3 in town 0 and
	/// RightBtnBand4 otherwise, placing buttons RightBtnBandWidth apart.
	/// </summary>
	public UIButton[]	 RightBtnBand3;
	public UIButton[]	 RightBtnBand4;
	public float		 RightBtnBandWidth = 0f;
	public UIWidget m_InviteBtn;
	/// <summary>
	/// Chat listeners, called in registration order by ChatTextSet.
	/// </summary>
	private List<Action<string>> m_ChatFunc = new List<Action<string>>();
	bool m_bWorldMenu = true;
	/// <summary>
	/// Reused countdown text buffer, cleared on each tick rather than replaced.
	/// </summary>
	StringBuilder m_txt = new StringBuilder();

	#region FUNC

	/// <summary>
	/// Hides the guerrilla button until the first tick decides whether an event is running.
	/// </summary>
	void Start() {
		if (TownGueriilaSet.btn != null)
			NGUITools.SetActive(TownGueriilaSet.btn.gameObject, false);
		StartCoroutine(CountTimer());
	}

	/// <summary>
	/// Re-enabling the screen hides the guerrilla button and restarts the loop, so layout and
	/// countdown refresh at once.
	/// </summary>
	void OnEnable() {
		if (TownGueriilaSet.btn != null)
			NGUITools.SetActive(TownGueriilaSet.btn.gameObject, false);
		TickCounterStart();
	}

	/// <summary>
	/// Hides every button in both bands, then shows one band and lines its buttons up leftward from
	/// the x of RightBtnBand3[0], keeping each button's own y; RightBtnBand3 must hold at least one
	/// button. With x = 300 and RightBtnBandWidth = 80, three buttons land at 300, 220 and 140.
	/// </summary>
	void BottomBtnPosSet() {
		for (byte i = 0; i < RightBtnBand3.Length; i++) {
			NGUITools.SetActive(RightBtnBand3[i].gameObject, false);
		}

		for (byte i = 0; i < RightBtnBand4.Length; i++) {
			NGUITools.SetActive(RightBtnBand4[i].gameObject, false);
		}

		// 0 == 월드 1 == 솔로
		if (GlobalData.Instance.m_NowTownNo == 0) {
			float x = RightBtnBand3[0].transform.localPosition.x;
			float y = 0f;
			for (byte i = 0; i < RightBtnBand3.Length; i++) {
				NGUITools.SetActive(RightBtnBand3[i].gameObject, true);
				y = RightBtnBand3[i].transform.localPosition.y;
				RightBtnBand3[i].transform.localPosition = new Vector3(x - i * RightBtnBandWidth, y, 0);
			}
		}
		else {
			float x = RightBtnBand3[0].transform.localPosition.x;
			float y = 0f;
			for (byte i = 0; i < RightBtnBand4.Length; i++) {
				NGUITools.SetActive(RightBtnBand4[i].gameObject, true);
				y = RightBtnBand4[i].transform.localPosition.y;
				RightBtnBand4[i].transform.localPosition = new Vector3(x - i * RightBtnBandWidth, y, 0);
			}
		}
	}
	
    /// <summary>
    /// Stopping by name first keeps a restart from leaving a second name-started CountTimer running
    /// beside the new one.
    /// </summary>
    public void TickCounterStart() {
        StopCoroutine("CountTimer");
		StartCoroutine("CountTimer");
	}

    public void TickCounterEnd() {
        StopCoroutine("CountTimer");
	}

	public void ChatFuncAdd(Action<string> func) {
		m_ChatFunc.Add(func);
	}

	/// <summary>
	/// Matching is by the delegate's Target object, not its method, so the first callback
	/// registered from the same instance is removed; at most one entry goes per call.
	/// </summary>
	public void ChatFuncRemove(Action<string> func) {
		int idx = m_ChatFunc.FindIndex(x => x.Target.Equals(func.Target));
		if (0 <= idx) {
			m_ChatFunc.RemoveAt(idx);
		}
	}

	public void TopDownEnable(bool active) {
	}

	public void TopDownMenuOpen() {

	}

	public void TownMenuOpen(bool open = true) {
		

	}

	public void TownMenuSide(bool open = true) {
		

	}
	
	public void WorldMenuOpen(bool open = true) {
		

	}

	public void WorldMenuSide(bool open = true) {
		

	}

	//케릭터 상세 정보로 이동
	public void GoToCharMgr() {
		UIStateMachine.StaticUIMachine.TownUI.CharMgrSPos		= 2;
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Character);
	}
	
	//月드 진출
	public void GotoAdvence() {
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_World, true);
	}

	public void GotoOption() {
		// Opens the options popup under the shared popup root and turns on the fade overlay behind
		// it.
		UIStateMachine.ShowPopup("CommonOptionSet", UIStateMachine.StaticUIMachine.rootPopupCommon.transform);
		UIStateMachine.StaticUIMachine.FadeEvent.gameObject.SetActive(true);
	}
	
	public void GotoPost() {
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Post);
	}
	
	public void GotoFriend() {
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_FRIEND);
	}

	public void GotoChat() {
		UIStateMachine.ShowPopup("CommonChat", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 42);
	}

	public void GoToShop() {
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Store);
	}

	public void GoToDaily() {
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Daily);
	}
	
	public void GoToEvent() {
        // Builds the promotion request: type event, forced display, and an addtionalInfo JSON
        // string carrying the saved server_id with character fixed at "0"; when Promotion.Show
        // returns false, its error is logged.
        Parameter parameters = new Parameter();
		parameters["type"] = "event";
		parameters["forced"] = true;

		Parameter addtionalInfo = new Parameter();
		addtionalInfo["server"] = PlayerPrefs.GetString("server_id");
		addtionalInfo["character"] = "0";

		parameters["addtionalInfo"] = MiniJSON.Json.Serialize(addtionalInfo);

		Error error;
		if(!Promotion.Show(parameters, out error)) {
			HiveModuleDelegate.Log(error);
		}
	}
	
	public void GoToEventPopup() {
        UIStateMachine.ShowPopup("InEventView", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 54);
	}
	
	public void GoToMission() {
		CommonPopUp.PopupSet Info		= new CommonPopUp.PopupSet();
		Info.TitleText					= "Mission";
		Info.LeftText					= "확인";

		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(Info, "QA 5 Build");
	}
	
	/// <summary>
	/// Shows the chat label with the new text, then hands the same string to every listener in
	/// m_ChatFunc.
	/// </summary>
	public void ChatTextSet(string info) {
		NGUITools.SetActive(TownChatSet.labeInfo.gameObject, true);
		TownChatSet.labeInfo.text		= info;
		for (int i = 0; i < m_ChatFunc.Count; ++i) {
			m_ChatFunc[i].Invoke(info);
		}
	}

	void DislbleQuickLabel() {
	}

	/// <summary>
	/// Toggles the user info panel, the system and store buttons and both buff widgets together;
	/// only showing them refreshes the user info.
	/// </summary>
	public void WorldMapSet(bool active) {
		NGUITools.SetActive(UserInfoSet.gameObject	, active);
		NGUITools.SetActive(BtnSystem.gameObject, active);
		NGUITools.SetActive(BtnStore.gameObject	, active);
		BuffEvent.gameObject.SetActive(active);
		BuffBosst.gameObject.SetActive(active);

		if (active == true) {
			UserInfoSet.UserInfoUpdate();
		}
	}

	[HideInInspector]
	public void GureillaDgSet(bool active, Int64 endT) {
		// While CountTimer runs, it recomputes button visibility each second from cPersistData's
		// event end time, so the state set here holds only until the next tick.
		TownGueriilaSet.active	= active;
		TownGueriilaSet.time	= endT;

		if (active == false) {
			if (TownGueriilaSet.btn != null)
				NGUITools.SetActive(TownGueriilaSet.btn.gameObject, false);
		}
		else {
			if (TownGueriilaSet.btn != null)
				NGUITools.SetActive(TownGueriilaSet.btn.gameObject, true);
		}
	}

	public void GoToGuerrilla() {
		ArdorServerCaller.Instance.C2S_GuerillaDG(cPersistData.Instance.m_GurelliaEventInfo.ID);
	}

	public void LeftMenuSet() {

	}

	/// <summary>
	///  메인 월드로 이동
	/// </summary>
	public void GoToMainTown() {
		// Acts only when the quest manager reports a town ID above zero; the town number is reset
		// to 0 and the change flag set before the server is asked to leave the solo town.
		if (MyQuestMgr.Instance.m_NowTownID > 0) {
			GlobalData.Instance.m_bChangeTown = true;
			GlobalData.Instance.m_NowTownNo = 0;
			ArdorServerCaller.Instance.C2S_LeaveSoloTown();
		}
	}

	public void OpenInviteWindow() {
		UIStateMachine.ShowPopup("InInviteView", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 61);
	}
	
	public void showPGSAchievement() {
		GooglePlayManager.getInstance().showPGSAchievement();
		// The logout check runs one fixed-update step after the achievements view is requested.
		StartCoroutine(CheckPgsLogout());
	}
	
	IEnumerator CheckPgsLogout() {
		yield return new WaitForFixedUpdate();	
		GooglePlayManager.getInstance().getGooglePlayServiceLogoutCheck();
	}

	void OnDestroy() {
		// Turns the notice off so it does not stay printed after this menu is destroyed.
		cMassageManager.Instance.PrintNoticeOff();
	}

    IEnumerator CountTimer() {
        // Layout is applied once per coroutine start, not on every tick.
        BottomBtnPosSet();
        
        while (true) {
			// The button is hidden at the top of every tick and shown again only while time
			// remains, so it disappears once the end time passes or is unset.
			if (TownGueriilaSet.btn != null)
				NGUITools.SetActive(TownGueriilaSet.btn.gameObject, false);

			Int64 _tick = 0;
			if (cPersistData.Instance.m_GurelliaEventInfo.EndTime > 0) {
				// Both values are in 100-nanosecond ticks; an EndTime of 0 or below leaves _tick
				// at 0.
				_tick = cPersistData.Instance.m_GurelliaEventInfo.EndTime - ServerTime.Now.Ticks;
			}

			if (_tick > 0) {
				if (TownGueriilaSet.btn != null)
					NGUITools.SetActive(TownGueriilaSet.btn.gameObject, true);
				TimeSpan remainT = new TimeSpan(_tick);

				m_txt.Remove(0, m_txt.Length);
				// Formats days, hours and minutes with localized units; 936,000,000,000 remaining
				// ticks is 93,600 seconds, or 1 day 2 hours, giving 1, day unit, space, 2, hour
				// unit, space, 0, minute unit.
				m_txt.AppendFormat("{0}{1} {2}{3} {4}{5}", remainT.Days, LocalizeArdor.GetUIString("TIME_DAY_UNIT"), remainT.Hours, LocalizeArdor.GetUIString("TIME_HOUR_UNIT"), 
					remainT.Minutes, LocalizeArdor.GetUIString("TIME_MINUTE_UNIT"));

				TownGueriilaSet.timeTxt.text	= m_txt.ToString();
			}

			// The invite button is shown while any invite request is pending, and SetActive is
			// called only when its state must change.
			if (cInviteManager.Instance.InviteReqCount() > 0) {
				if (!m_InviteBtn.cachedGameObject.activeSelf) {
					NGUITools.SetActive(m_InviteBtn.gameObject, true);
				}
			}
			else {
				if (m_InviteBtn.cachedGameObject.activeSelf == true) {
					NGUITools.SetActive(m_InviteBtn.gameObject, false);
				}
			}

			// A pending notice starts printing only outside tutorials and only on the main or
			// world town screens; on other screens it is not started.
			if (cMassageManager.Instance.GetNotice() != null && !cMassageManager.Instance.bNoticePrint && !MyQuestMgr.Instance.NowTutorialPlaying) {
				switch (UIStateMachine.StaticUIMachine.NowUIStateKey) {
					case eUIState.TW_Main:
					case eUIState.TW_World: {
						cMassageManager.Instance.PrintNotice(cMassageManager.Instance.GetNotice(), "FF0000");
					}
					break;
				}
			}
			// While a notice prints, it is stopped and disabled on any screen other than main or
			// world, and on those two only when a tutorial is playing.
			if (cMassageManager.Instance.bNoticePrint) {
				switch (UIStateMachine.StaticUIMachine.NowUIStateKey) {
					case eUIState.TW_Main:
					case eUIState.TW_World: {
						if (MyQuestMgr.Instance.NowTutorialPlaying) {
							cMassageManager.Instance.PrintNoticeOff();
							cMassageManager.Instance.PrintNoticeEnable(false);
						}
					}
					break;
					
					default: {
						cMassageManager.Instance.PrintNoticeOff();
						cMassageManager.Instance.PrintNoticeEnable(false);
					}
					break;
				}
			}

			yield return new WaitForSeconds(1.0f);
        }
	}
	#endregion	
	
}

/*
 * Drives the in-battle button bar: Start chooses the Pause or Option button by game mode and wires
 * the clicks. OnPause and GotoOption open the shared popup with callbacks into PauseCancel and
 * GotoTown. Pausing saves Time.timeScale and sets it to zero; PauseCancel restores the saved
 * value, while GotoTown forces it to 1. CountTimer checks the server notice once a second, showing
 * it only in IG_Main outside tutorials.
 */
using UnityEngine;
using System.Collections;

public class InGameBtnMgr : MonoBehaviour {
	
	public UIButton OptionBtn;
	public UIButton PauseBtn;

	/// <summary>
	/// The time scale in effect before the pause popup opened; only PauseCancel reads it back.
	/// </summary>
	private float m_OldTimeScale;
	
	[System.Serializable]
	public  struct ChatSet
	{
		public UILabel  labeInfo;
		public UIButton Btn;
	}

	public ChatSet TownChatSet;
	public ChatSet CameraSet;
	public ChatSet SingleCameraSet;

	void Start()
	{
		// Multiplayer games get the Option button and no pause button, so time is only frozen in
		// other games.
		if(ZenriMex.ZenriMexMgr.isMultiGame)
		{
			OptionBtn.gameObject.SetActive(true);
			PauseBtn.gameObject.SetActive(false);
		}
		else
		{
			OptionBtn.gameObject.SetActive(false);
			PauseBtn.gameObject.SetActive(true);
		}

		EventDelegate.Set(PauseBtn.onClick	,OnPause);
		EventDelegate.Set(OptionBtn.onClick		,GotoOption);
		EventDelegate.Set(TownChatSet.Btn.onClick	,GotoChat);

		TownChatSet.labeInfo.text	= string.Empty;

		if (ZenriMex.ZenriMexMgr.gameOpenType != ZenriMex.eGameOpenType.PVP)
		{
			CameraTextSet();
		}

		// On the first enable, OnEnable runs before Start and has already started the timer, so
		// stopping first leaves a single running copy.
		StopCoroutine("CountTimer");
		StartCoroutine("CountTimer");
	}

	// 20150527 : 대기실에서 재입장시 메시지 뜨지 않는 문제
	void OnEnable()
	{
		// Deactivating the object stops its coroutines, so the notice checks have to restart each
		// time it is re-enabled.
		StopCoroutine("CountTimer");
		StartCoroutine("CountTimer");
	}

	/// <summary>
	/// Each reference goes through Unity's overloaded bool check, so unassigned or destroyed
	/// widgets are skipped instead of throwing.
	/// </summary>
	public void DisableButton()
	{
		if (PauseBtn)
		{
			PauseBtn.gameObject.SetActive(false);
		}
		if (OptionBtn)
		{
			OptionBtn.gameObject.SetActive(false);
		}
		if (TownChatSet.Btn)
		{
			TownChatSet.Btn.gameObject.SetActive(false);
		}
		if (TownChatSet.labeInfo)
		{
			TownChatSet.labeInfo.gameObject.SetActive(false);
		}
		if (CameraSet.Btn)
		{
			CameraSet.Btn.gameObject.SetActive(false);
		}
		if (CameraSet.labeInfo)
		{
			CameraSet.labeInfo.gameObject.SetActive(false);
		}
		if (SingleCameraSet.Btn)
		{
			SingleCameraSet.Btn.gameObject.SetActive(false);
		}
		if (SingleCameraSet.labeInfo)
		{
			SingleCameraSet.labeInfo.gameObject.SetActive(false);
		}
	}

	public void GotoOption()
	{
		CommonPopUp.PopupSet popupSet;
		popupSet	=	new CommonPopUp.PopupSet();
		popupSet.TitleText		=	LocalizeArdor.GetUIString("GOTO_TOWN_TITLE", "UI_ST");
		popupSet.LeftText		=	LocalizeArdor.GetUIString("BUTTON_NO"		, "UI_ST");
		popupSet.RightText		=	LocalizeArdor.GetUIString("BUTTON_YES"		, "UI_ST");
		popupSet.RightFunc		= 	new CommonPopUp.VoidFunc(GotoTown);
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet		, LocalizeArdor.GetUIString("GOTO_TOWN_INFO"		, "UI_ST"));
	}

	public void OnPause()
	{
		// 만약 디렉팅 캠이면 포기하자
		if (SingletonUtil<CameraMgr>.Instance.m_eCamActor == CameraMgr.eCameraActor.Skill_1
		    ||	 SingletonUtil<CameraMgr>.Instance.m_eCamActor == CameraMgr.eCameraActor.Skill_2
		    ||	 SingletonUtil<CameraMgr>.Instance.m_eCamActor == CameraMgr.eCameraActor.Skill_3)
		{
			return;
		}

		// Reached only when no skill directing camera is active. The current scale is kept so
		// that, for example, a scale of 0.5 comes back as 0.5 rather than 1.
		m_OldTimeScale = Time.timeScale;
		Time.timeScale = 0.0f;

		CommonPopUp.PopupSet popupSet;
		popupSet	=	new CommonPopUp.PopupSet();
		popupSet.TitleText		=	LocalizeArdor.GetUIString("Pause"		,"UI_ST");
		popupSet.LeftText		=	LocalizeArdor.GetUIString("WORLDMAP_TOWN"	,"UI_ST");
		popupSet.RightText		=	LocalizeArdor.GetUIString("Continue"	,"UI_ST");
		// Closing the popup and pressing Continue both run PauseCancel, so only GotoTown leaves
		// without restoring the saved scale.
		popupSet.CloseFunc		= 	new CommonPopUp.VoidFunc(PauseCancel);
		popupSet.LeftFunc		= 	new CommonPopUp.VoidFunc(GotoTown);
		popupSet.RightFunc		= 	new CommonPopUp.VoidFunc(PauseCancel);
		// The localized text holds line breaks as a backslash followed by n; they become real
		// newlines here.
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet,LocalizeArdor.GetUIString("Pause_Comment"	,"UI_ST").Replace("\\n","\n"));
	}

	void PauseCancel()
	{
		Time.timeScale = m_OldTimeScale;
		
		UIStateMachine.StaticUIMachine.Popup.gameObject.SetActive(false);
	}

	void GotoTown()
	{
		// Time has to run again before loading, because it may still be frozen by the pause popup.
		Time.timeScale = 1.0f;

		if (ZenriMex.ZenriMexMgr.gameOpenType != ZenriMex.eGameOpenType.PVP)
		{
			UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);

			// On the clear, failure and result screens the reward mode is exited; in any other
			// state the room is left.
			if (UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.IG_Clear &&
			    UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.IG_Failed && 
					UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.IG_PVEResult && UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.IG_WAVEResult)
			{
				ZenriMex.ArdorServerCaller.Instance.C2S_LeaveRoom();
			}
			else
			{
				ZenriMex.ArdorServerCaller.Instance.C2S_ExitRewardMode(false);
			}
		}
		else
		{
			PvpMgr.Instance.StopFight();
			PvpMgr.Instance.SendPVPResult(false);
		}
	}

	public void GotoChat()
	{
		UIStateMachine.ShowPopup("CommonChat_InGame", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 43);
	}

	public void ChatTextSet(string info)
	{
		// Cancelling the pending call first means each new message restarts the 15-second
		// countdown instead of stacking timers.
		CancelInvoke("DislbleQuickLabel");
		NGUITools.SetActive(TownChatSet.labeInfo.gameObject,true);
		TownChatSet.labeInfo.text	= info;

		Invoke("DislbleQuickLabel",15.0f);
	}

	void DislbleQuickLabel()
	{
	}

	public void CameraSetting()
	{
		if (ZenriMex.ZenriMexMgr.gameOpenType == ZenriMex.eGameOpenType.PVP)
		{
			PvpMgr.Instance.SetTargetInit();
		}
	}

	public void CameraSettingSingle()
	{
		if (Actor.ControlActor != null)
		{
			Actor.ControlActor.m_MainCamera.SetCameraMode(true);
			CameraTextSet();
		}
	}

	public void CameraTextSet()
	{
		// Modes other than these three leave the label text unchanged.
		switch (GlobalData.Instance.m_eCameraMode) 
		{
		case eCameraMode.CM_Auto:
			SingleCameraSet.labeInfo.text = LocalizeArdor.GetUIString("CAMERA_AUTO", "UI_ST");	//自动
			break;

		case eCameraMode.CM_ZoomIn:
			SingleCameraSet.labeInfo.text = LocalizeArdor.GetUIString("CAMERA_ZOOM", "UI_ST");	//接近
			break;

		case eCameraMode.CM_ZoomOut:
			SingleCameraSet.labeInfo.text = LocalizeArdor.GetUIString("CAMERA_WIDE", "UI_ST");	//拉远
			break;
		}
	}

	void OnDestroy()
	{
		// Turns the notice off so it does not stay on screen once this bar is destroyed.
		cMassageManager.Instance.PrintNoticeOff();	 
	}

	IEnumerator CountTimer()
	{
		while(true)
		{
			// 공지가 켜져 있는 경우 체크해서 출력 해준다.
			if (cMassageManager.Instance.GetNotice() != null && cMassageManager.Instance.bNoticePrint == false && 
			    ZenriMex.ZenriMexMgr.gameOpenType != ZenriMex.eGameOpenType.TutorialGame )
			{
				var stateKey	= UIStateMachine.StaticUIMachine.NowUIStateKey;
				if (stateKey == eUIState.IG_Main)
				{
					cMassageManager.Instance.PrintNotice(cMassageManager.Instance.GetNotice(),"FF0000");
				}
			}

			if (cMassageManager.Instance.bNoticePrint)
			{
				var stateKey	= UIStateMachine.StaticUIMachine.NowUIStateKey;				
				// A notice already printing is stopped and blocked as soon as the state leaves
				// IG_Main.
				if (stateKey != eUIState.IG_Main)
				{
					cMassageManager.Instance.PrintNoticeOff();
					cMassageManager.Instance.PrintNoticeEnable(false);
				}
				else if (ZenriMex.ZenriMexMgr.gameOpenType == ZenriMex.eGameOpenType.TutorialGame)
				{
					// 튜토리얼이면 꺼버린다.
					cMassageManager.Instance.PrintNoticeOff();			// 메시지 출력을 종료 
					cMassageManager.Instance.PrintNoticeEnable(false);	// 더이상 출력 못하게 금지
				}
			}

			// WaitForSeconds uses scaled time, so while the pause popup holds Time.timeScale at
			// zero these checks stall.
			yield return new WaitForSeconds(1.0f);
		}
	}
}

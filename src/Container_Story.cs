/*
 * Runs a story dialogue screen as a UI state. EnterState anchors the widgets to the UI root, hides
 * the town controls and every HUD child, registers SetEnd with the state machine and hides the
 * dialogue parts; ExitState undoes these steps. While the state is active, callers use SetText to
 * show a line with a portrait, DecoAnimPlayFunc for the board decoration, and the skip counter.
 * SetEnd pauses time and asks whether to skip; the yes path ends the event through the handler for
 * the current client mode.
 */
using System;
using System.Collections;
using UnityEngine;
using ZenriMex;

public class Container_Story : UIStateActor
{
#region UIObject Var
	public UIWidget m_Widget;
	public UIWidget m_BottomWidget;
	public UITexture	m_LeftPerson;
	public UITexture	m_RightPerson;
	public UITexture	m_LeftPersonBase;
	public UITexture	m_RightPersonBase;
	public UIWidget m_Board;
	public UIWidget m_Deco;
	public UILabel m_LeftText;
	public UILabel m_RightText;
	public UILabel m_LeftName;
	public UILabel m_RightNam;
	
	public UILabel m_PrologueLabel;
	
	public UIButton m_SkipBtn;
	public UIButton m_EndBtn;

	InTownHud[] m_HudObjects;
#endregion
#region Member Var
	/// <summary>
	/// The skip count: SetSkipInit resets it, SetSkip increments it and Skip reads it.
	/// </summary>
	int m_SkipIdx;
	/// <summary>
	/// EndOk flips this flag, so after InitSetEnd the first confirmed skip makes it true.
	/// </summary>
	bool m_bEnd;
#endregion

	public int Skip { get { return m_SkipIdx; }}
	public bool End { get { return m_bEnd; }}

	public GameObject m_Back;

	/// <summary>
	/// Whether DecoPlay has been started since the last EnterState.
	/// </summary>
	bool		m_bDecoPlay;
	Animation	m_boardAnim;
	Animation	m_decoAnim;

	public UIWidget[]	m_Widgets;
	public override void EnterState( eUIState key, object arg1 = null, object arg2 = null)
	{
		base.EnterState(key, arg1, arg2);

		if(UIStateMachine.StaticUIMachine != null)
		{
			m_Widget.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
			m_BottomWidget.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
			for(byte i=0 ; i < m_Widgets.Length ; ++i)
			{
				m_Widgets[i].SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);
			}
		}
		if(UIStateMachine.StaticUIMachine.TownUI != null)
		{
			NGUITools.SetActive(m_Machine.TownUI.TownBtnMgr.BtnStore.gameObject, false);
			m_Machine.TownUI.CommonCredit.gameObject.SetActive(false);
			m_Machine.TownUI.TownBtnMgr.LeftMenuSet();
			m_Machine.TownUI.TownBtnMgr.TopDownEnable(false);
		}

		// Every HUD child is hidden for the scene; ExitState shows them again.
		for(int i=0 ; i < HUDRoot.go.transform.childCount ; ++i)
		{
			HUDRoot.go.transform.GetChild(i).gameObject.SetActive(false);
		}

		m_bDecoPlay = false;
		// m_decoAnim is set here, so DecoAnimPlayFunc needs EnterState to have run first.
		m_decoAnim = m_Deco.GetComponent<Animation>();
		UIStateMachine.StaticUIMachine.AddPath(gameObject, SetEnd);

		SetVisibleUI(false);

		m_EndBtn.gameObject.SetActive(true);
	}

	public override void ExitState()
	{
		for(int i=0 ; i < HUDRoot.go.transform.childCount ; ++i)
		{
			HUDRoot.go.transform.GetChild(i).gameObject.SetActive(true);
		}
		// Once the HUD is shown again, follow targets are pointed at the current main camera.
		UIFollowTarget[] arruft = HUDRoot.go.GetComponentsInChildren<UIFollowTarget>();
		foreach(UIFollowTarget uft in arruft)
		{
			uft.gameCamera = Camera.main;
		}

		if(ZenriMexMgr.ModeID == ClientMode.InTown)
		{
			NGUITools.SetActive(m_Machine.TownUI.TownBtnMgr.BtnStore.gameObject, true);
			UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.LeftMenuSet();
			UIStateMachine.StaticUIMachine. TownUI.TownBtnMgr.TopDownEnable(true);
			m_Machine.TownUI.CommonCredit.gameObject.SetActive(true);
		}
		
		// The portrait materials are cleared, so the next SetLeftPerson or SetRightPerson builds
		// new ones.
		if(this.m_LeftPerson.material != null)
		{
			m_LeftPerson.material = null;
		}
		if(this.m_RightPerson.material != null)
		{
			m_RightPerson.material = null;
		}
		
		m_EndBtn.gameObject.SetActive(false);
		
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		
		base.ExitState();
		if(UIStateMachine.StaticUIMachine.TownUI != null && MyQuestMgr.Instance != null)
		{
			MyQuestMgr.Instance.NowIntroPlaying = false;
		}
	}

	// 업데이트 시점 
	public override void UpdateState()
	{
	}

	public void SetVisibleUI(bool bVisible)
	{
		if(!!m_LeftPerson)
		{
			m_LeftPerson.gameObject.SetActive(bVisible);
		}
		if(!!m_RightPerson)
		{
			m_RightPerson.gameObject.SetActive(bVisible);
		}
		m_Board.gameObject.SetActive(bVisible);
		m_Deco.gameObject.SetActive(bVisible);
		m_RightText.gameObject.SetActive(bVisible);
		m_SkipBtn.gameObject.SetActive(bVisible);
	}

	public void SetLeftPerson(string character)
	{
		if(m_LeftPerson.material == null)
		{
			// The material is created once per portrait; later calls only swap the main texture
			// and the mask, whose name is the character name with "_a" appended.
			m_LeftPerson.material = SingletonDontD<UIDataMgr>.Instance.GetNewNGUIMastMaterial();
		}
		m_LeftPerson.material.SetTexture("_MainTex", SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(character,false));
		m_LeftPerson.material.SetTexture("_Mask", SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(character + "_a", true));
		if(!!m_LeftPerson)
		{
			// Turning the portrait off and then on makes Unity run its components' OnDisable and
			// OnEnable again, even if it was already showing. The other portrait is hidden, so
			// only one is visible.
			m_LeftPerson.gameObject.SetActive(false);
			m_LeftPerson.gameObject.SetActive(true);
		}
		if(!!m_RightPerson)
		{
			m_RightPerson.gameObject.SetActive(false);
		}
	}

	public void SetRightPerson(string character)
	{
		if(m_RightPerson.material == null)
		{
			m_RightPerson.material = SingletonDontD<UIDataMgr>.Instance.GetNewNGUIMastMaterial();
		}
		m_RightPerson.material.SetTexture("_MainTex", SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(character,false));
		m_RightPerson.material.SetTexture("_Mask", SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(character + "_a", true));
		if(!!m_RightPerson)
		{
			m_RightPerson.gameObject.SetActive(false);
			m_RightPerson.gameObject.SetActive(true);
		}
		if(!!m_LeftPerson)
		{
			m_LeftPerson.gameObject.SetActive(false);
		}
	}

	public void SetText(bool bLeft, string character, string text)
	{
		NGUITools.SetActive(m_RightText.gameObject, true);
		// Literal backslash-n sequences become line breaks. The text always goes to the right-hand
		// label, whichever side speaks.
		m_RightText.text = text.Replace("\\n","\n");

		if(bLeft)
		{
			SetLeftPerson(character);
		}
		else
		{
			SetRightPerson(character);

		}
		m_SkipBtn.gameObject.SetActive(true);
		m_Board.gameObject.SetActive(true);
	}


	public void GoToMain()
	{
		if(ZenriMexMgr.ModeID == ClientMode.InTown)
		{
			// Town mode sets the current key and switches the town UI to TW_Main; other modes
			// switch the game UI to IG_Main.
			UIStateMachine.StaticUIMachine.NowUIStateKey = eUIState.TW_Main;
			UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Main, null, null);
		}
		else
		{
			UIStateMachine.StaticUIMachine.GameUI.CheageMenuState(eUIState.IG_Main, null, null);
		}
	}

	public void SetSkipInit()
	{
		m_SkipIdx = 0;
	}
	public void SetSkip()
	{
		m_SkipIdx++;
	}




	public void InitSetEnd()
	{
		m_bEnd = false;
	}
	public void SetEnd()
	{
		// timeScale 0 freezes scaled time, including WaitForSeconds in DecoPlay, until EndCancel
		// or EndOk sets it back to 1.
		Time.timeScale = 0f;	
		
		CommonPopUp.PopupSet popInfo = new CommonPopUp.PopupSet();
		popInfo.NullSet();
		popInfo.TitleText = LocalizeArdor.GetUIString("SKIP_TITLE", "UI_ST");
		popInfo.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
		popInfo.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
		popInfo.LeftFunc	= EndCancel;
		popInfo.RightFunc	= EndOk;
		popInfo.CloseFunc	= EndCancel;
		
		// The popup's left and close buttons and their colliders are enabled so that cancel can be
		// reached.
		UIStateMachine.StaticUIMachine.Popup.LeftBtn.enabled = true;
		UIStateMachine.StaticUIMachine.Popup.CloseBtn.enabled = true;
		UIStateMachine.StaticUIMachine.Popup.LeftBtn.GetComponent<BoxCollider>().enabled = true;
		UIStateMachine.StaticUIMachine.Popup.CloseBtn.GetComponent<BoxCollider>().enabled = true;
		
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popInfo, LocalizeArdor.GetUIString("SKIP_INFO", "UI_ST").Replace("\\n", "\n"));
	}

	void EndCancel()
	{
		Time.timeScale = 1f;
		// Registers SetEnd again with AddPath, as EnterState did.
		UIStateMachine.StaticUIMachine.AddPath(gameObject, SetEnd);
	}
	void EndOk()
	{
		SetVisibleUI(false);
		Time.timeScale = 1f;
		m_bEnd = !m_bEnd;

		m_EndBtn.gameObject.SetActive(false);

		// How the event end is signalled depends on the mode. In town, a quest manager receives
		// its FSM event, and without one QuestEventSender is used; game mode goes through GameMgr,
		// and any other mode through QuestEventSender.
		if(ZenriMexMgr.ModeID == ClientMode.InTown)
		{
			if(MyQuestMgr.Instance != null)
			{
				MyQuestMgr.Instance.m_Fsm.SendEvent("On Event End");
				
			}
			else
			{
				QuestEventSender.EvendEnd();
			}
		}
		else if(ZenriMexMgr.ModeID == ClientMode.InGame)
		{
			GameMgr.Instance.EventEnd();
		}
		else
		{
			QuestEventSender.EvendEnd();
		}
	}

	public void DecoAnimPlayFunc( bool active )
	{
		// The first call after each EnterState starts DecoPlay. Later calls only show the deco and
		// the board again when active is true, without replaying the clip.
		if(!m_bDecoPlay)
		{
			StartCoroutine("DecoPlay");
			m_bDecoPlay = true;
		}
		else
		{
			if( active )
			{
				m_decoAnim.gameObject.SetActive(true);
				NGUITools.SetActive((this.m_Board).gameObject, true);
			}
		}
	}

	IEnumerator DecoPlay()
	{
		// Waits 0.1 s of scaled time, then shows the deco and the board and plays the deco clip
		// from the start.
		yield return new WaitForSeconds(0.1f);

		m_decoAnim.gameObject.SetActive(true);
		NGUITools.SetActive((this.m_Board).gameObject, true);
		m_decoAnim.PlayQueued(m_decoAnim.clip.name,QueueMode.PlayNow);
	}
}

/*
 * Runs the world-map screen as a UI state. On entry it resets the act and town clouds and either
 * plays an intro animation or jumps the map to its final frame. It then lays out the act and town
 * entry buttons from the player's progress and centers the scroll view on an act or town.
 * EnterState calls Init, which sets up the level selector, act and town entries, new-marks, map
 * textures and the chat label. SetCenterAct and SetCenterTown run at once without the intro, or
 * later from EnableWidget after it. Cloud reveals and first-visit markers are stored in
 * cPersistData flags, so each plays only once.
 */
using System;
using System.Text;
using UnityEngine;
using HutongGames.PlayMaker;
using SmoothMoves;
using ProtoData;
using ZenriMex;


/// <summary>
/// A UIStateActor whose EnterState and ExitState are called by the UI state machine (m_Machine)
/// when the town UI switches to and from TW_World.
/// </summary>
public class Container_InWorld : UIStateActor
{

	// ------------------------------------------------------------------
	//! Public member Variables
	// ------------------------------------------------------------------
	public UIPanel MapScroll;
	public UIWidget RoundSprite;
	public UIWidget BottomWidget;
	/// <summary>
	/// ClickAct turns this on and PopupBackEnable turns it off.
	/// </summary>
	public UIWidget PopupBack;				// 팝업 안뜰 경우 Back 버튼 막기.

	private InWorldActInfo[] ActInfoIcons;
	
	/// <summary>
	/// Town entries by index 0 to 3; OpenTown and SetCenterTown address indices 0 to 3 directly, so
	/// the array needs at least four elements.
	/// </summary>
	public InWorldTownEnter[] m_TonwEnter;	// 타운(계급 오픈)
	/// <summary>
	/// Entry i is set up as act number i + 1. OpenCloud reads m_Enter[i + 1] for cloud i, so this
	/// array must be at least one longer than m_Clouds.
	/// </summary>
	public InWorldActEnter[]  m_Enter;		// 장(맵 오픈)
	/// <summary>
	/// Prefabs; m_ActGroup holds their instances at the same indices, created on first use by
	/// OpenActEnter.
	/// </summary>
	public InWorldActGroup[]  ActGroup;
	public GameObject ActGroupParent;

	private InWorldActGroup[] m_ActGroup;

	// 시나리오 미리 Select(실제는 이 기능 쓰지 않음.)
	public InWorldSingleLvSelect StageSelectLv;
	
	/// <summary>
	/// Shared town title bar, taken from TownUI on the first EnterState.
	/// </summary>
	private TownCredit m_Credit;

	/// <summary>
	/// Set from arg1 in EnterState and by WorldMapIntroAnim; cleared in EnableWidget when the intro
	/// ends.
	/// </summary>
	public bool WorldPlaying;					// 월드 플레잉 완료 여부(Intro Play 스테이트 추가)
	public Animation WorldAnim;					// 애니메이션 재생 여부
	public GameObject[] WorldAnimObjs;			// 플레이되는 동안 숨길 오브젝트들.
	public UIWidget[] Widgets;					// 보일 오브젝트들.

	[Serializable]
	public struct ChatSet 
	{
		public GameObject	parent;
		public UILabel		labeInfo;
		public UIButton		Btn;
	}
	public ChatSet m_chatSet;

	public GameObject LastAct_Effect;
	[HideInInspector]
	public GameObject m_LastAct_Particle;
	
	public GameObject GoCompleteQuest;

	/// <summary>
	/// Cached on first use by SetCenterAct or SetCenterTown.
	/// </summary>
	private UIScrollView m_ScrollMap;
	/// <summary>
	/// Cloud i covers act number i + 2 (m_Enter index i + 1); its reveal state is stored in
	/// bWorldActCloud at index i + 1.
	/// </summary>
	public GameObject[]	m_Clouds;
	public GameObject[]	m_CloudsTown;

	public Animation	m_CloudAnim;
	/// <summary>
	/// Indexed like m_Clouds and m_CloudsTown; each clip is played when its cloud is revealed.
	/// </summary>
	public AnimationClip[] m_CloudAnimClip;
	public AnimationClip[] m_CloudAnimTownClip;

	//new mark
	public UISprite m_NewMark = null;
	public UISprite m_NewMarkStore = null;

	/// <summary>
	/// Popup to open once the intro ends; set from arg2 in EnterState and read and reset only by
	/// EnableWidget.
	/// </summary>
	GlobalData.eStartShowTownView m_showVIew = GlobalData.eStartShowTownView.None;

	private StringBuilder m_txt = new StringBuilder();


	// ------------------------------------------------------------------
	//! Public Functions
	// ------------------------------------------------------------------
	public InWorldActGroup FristGroup
	{
		// Returns instance 0, which stays null until OpenActEnter(1) creates it; null too before
		// the array exists.
		get 
		{ 
			if(m_ActGroup != null)
			{
				return m_ActGroup[0];
			}
			return null;
		}
	}


	public InWorldActInfo FirstActInfoIcon
	{
		get { return (FristGroup == null) ? null : FristGroup.FirstActInfo; }
	}

	public UITexture[] m_WorldMap;

	[HideInInspector]
	public eGameDifficultyType	SingleActLv = eGameDifficultyType.Easy;	
	[HideInInspector]
	public int GotoSingleIdx = -1;

	/// <summary>
	/// 1-based act number to center on, with -1 meaning no centering; m_nCenterTownID below is a
	/// 0-based town index with the same -1 rule. Init resets both.
	/// </summary>
	public int				m_nCenterActID = -1;
	public int				m_nCenterTownID = -1;
	

	#region SM_UIMgr_State
	/// <summary>
	/// arg1 must be a boxed bool (true plays the intro) and arg2 a boxed eStartShowTownView; any
	/// other type fails the casts.
	/// </summary>
	public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
	{
		base.EnterState(key, arg1, arg2);
		
		m_Machine.TownUI.CurUIState = eUIState.TW_World;
		
		if(m_Credit == null)
		{
			m_Credit = UIStateMachine.StaticUIMachine.TownUI.CommonCredit;
		}
		
		WorldPlaying = false;

        if (arg1 != null)
            WorldPlaying = (bool)arg1;


        // Every cloud starts visible; SetCenterAct, SetCenterTown or OpenCloud then hide the ones
        // for unlocked areas.
        for (byte i = 0; i < m_Clouds.Length; ++i)
        {
            NGUITools.SetActive(m_Clouds[i].gameObject, true);
        }

        for (byte i = 0; i < m_CloudsTown.Length; ++i)
        {
            NGUITools.SetActive(m_CloudsTown[i].gameObject, true);
        }
		
		NGUITools.SetActive(m_Credit.gameObject, false);
        if (!WorldPlaying)
        {
            // Setting normalizedTime to 1 puts the world animation at its last frame, so the map
            // looks settled without playing the intro.
            WorldAnim[WorldAnim.clip.name].wrapMode = WrapMode.Once;
            WorldAnim[WorldAnim.clip.name].normalizedTime = 1.0f;
         	for (byte i = 0; i < WorldAnimObjs.Length; ++i)
            {
                NGUITools.SetActive(WorldAnimObjs[i].gameObject, false);
            }
            
           	UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.WorldMapSet(true);
			NGUITools.SetActive(m_Credit.gameObject, true);
			
			UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.WorldMenuOpen(true);
			
			// Runs before Init resets the center IDs, so it uses the IDs set before this state was
			// entered.
			SetCenterAct();
			SetCenterTown();
		}
		
		Init();
        UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.LeftMenuSet();


        UIStateMachine.StaticUIMachine.ContainerIngBack(false, 0.1f);
        ArdorServerCaller.Instance.C2S_FriendList();

        InTownTopDownMenu.Instance.NewMarkUpdate(eNewmarkType.End);
        InTownTopDownMenu.Instance.NewMarkUpdateNotSide(eNewmarkType.End);

        {
            bool isReward = MyQuestMgr.Instance.isReward;
            bool isComplete = MyQuestMgr.Instance.isComplete;
            // Quest info is looked up only when the main quest is complete and its reward not yet
            // claimed.
            if (!isReward && isComplete)
            {
                int questCode = MyQuestMgr.Instance.MainQusetIDInUI;
                QuestProto.GetInfo(questCode);
            }
        }

        InTownTopDownMenu.Instance.NewMarkUpdate(eNewmarkType.End);

		// The title bar's back action returns to the town via GoBackTown.
		m_Credit.TitleSet(true, string.Empty, GoBackTown);
		
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TopDownMenus.gameObject, true);

		SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc( UIStateMachine.StaticUIMachine.m_UI3DGroup );
		
		Actor.ControlActor.ChangeState( eActorStateID.UIMode );
		
		m_showVIew = GlobalData.eStartShowTownView.None;

		if (arg1 != null)
		{
			bool bIntro = (bool)arg1;

			// Started after Init so the entries exist before the animation. m_showVIew is set
			// below, but EnableWidget runs later through Invoke, so it still sees the arg2 value.
			if (bIntro)
				WorldMapIntroAnim();
		}


		if (arg2 != null)
		{
			m_showVIew = (GlobalData.eStartShowTownView)arg2;	
		}
		
	}


	/// <summary>
	/// Reverses EnterState and Init: removes the chat callback added in Init and frees the icon,
	/// NPC face and world-map texture bundles.
	/// </summary>
	public override void ExitState()
	{
		UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.WorldMapSet(false);
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TopDownMenus.gameObject, false);
		NGUITools.SetActive(m_Machine.TownUI.TownBtnMgr.BtnStore.gameObject, true);
		
		UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.ChatFuncRemove(ChatLabelFunc);
		
		base.ExitState();
		
		SingletonDontD<UIDataMgr>.Instance.SummonIconBundleFree();
		SingletonDontD<UIDataMgr>.Instance.NPCFaceAtlasBundleFree();
		SingletonDontD<UIDataMgr>.Instance.MapDitherTextureFree(UIDataMgr.eBundleListType.WorldMapDitherTexture);
		SingletonDontD<UIDataMgr>.Instance.MapDitherTextureFree(UIDataMgr.eBundleListType.WorldMapTexture);
	}	
	
	public override void UpdateState()
	{
			
	}
		
	#endregion

	private void Init()
	{
		// Init runs ShowWorldMapSelect, OpenAct, OpenTown and AdventureNewMark in that order, then
		// loads missing map textures and hooks up the chat label.
		PopupBack.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
		ShowWorldMapSelect();

		MapScroll.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
		BottomWidget.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);

		// Clears any centering request after EnterState has used it, so a later intro does not
		// re-center unless an ID is set again.
		m_nCenterActID = -1;
		m_nCenterTownID = -1;

		// Act 장 활성화
		OpenAct(cPersistData.Instance.m_SingleActLv);

		// Town
		OpenTown();

		// 신규 추가 뉴마크
		AdventureNewMark();

		// Loads only the map pieces whose texture is empty. For n = 0 it loads "WorldMap1" with
		// index 1, and for n = 2 it loads "WorldMap3" with index 3.
		int i = 0;
		for (int n = 0; n < m_WorldMap.Length; n++)
		{
			if (m_WorldMap[n].mainTexture == null)
			{
				i = n + 1;
				m_WorldMap[n].mainTexture = SingletonDontD<UIDataMgr>.Instance.GetMapDitherTexture(UIDataMgr.eBundleListType.WorldMapTexture, "WorldMap"+i, i);
			}
		}

		// The world chat panel stays hidden until OpenActEnter opens an act group. Its label
		// starts with the town chat's current text, and ChatLabelFunc keeps it updated.
		NGUITools.SetActive(m_chatSet.parent, false);
		if (UIStateMachine.StaticUIMachine.TownUI != null)
		{
			UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.ChatFuncAdd(ChatLabelFunc);
			m_chatSet.labeInfo.text = UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TownChatSet.labeInfo.text;
		}
	}

	/// <summary>
	/// Each town entry is set up, and towns 0 to 3 are made visible once ActNo reaches 12, 37, 71
	/// and 111. For example, ActNo 40 shows towns 0 and 1. SetCenterTown uses the same thresholds
	/// for the town clouds.
	/// </summary>
	void OpenTown()
	{
		for(byte i = 0; i < m_TonwEnter.Length; ++i)
		{
			m_TonwEnter[i].SetTownEnter();
		}

		User myUser = ZenriMexMgr.MyUser;
		if (myUser.ActNo >= 12)
		{
			NGUITools.SetActive(m_TonwEnter[0].gameObject, true);
		}
		if (myUser.ActNo >= 37)
		{
			NGUITools.SetActive(m_TonwEnter[1].gameObject, true);
		}
		if (myUser.ActNo >= 71)
		{
			NGUITools.SetActive(m_TonwEnter[2].gameObject, true);
		}
		if (myUser.ActNo >= 111)
		{
			NGUITools.SetActive(m_TonwEnter[3].gameObject, true);
		}
	}


	public void AdventureNewMark()
	{
		NGUITools.SetActive(m_NewMark.gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.AdventureGuild));
		NGUITools.SetActive(m_NewMarkStore.gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.LStore));
	}



	/// <summary>
	/// Sets up each entry as act i + 1 at the given difficulty and wires its click to OpenActEnter,
	/// which expects a 1-based act index.
	/// </summary>
	public void OpenAct(eGameDifficultyType actLv)
	{
		for(byte i = 0; i < m_Enter.Length; ++i)
		{
			m_Enter[i].SetActEnter((byte)(i + 1), actLv);

			m_Enter[i].ClickFunc = OpenActEnter;
			
		}

		SingleActLv = actLv;
	}


	/// <summary>
	/// Used instead of the Easy cloud logic for harder difficulties. It hides every act cloud, then
	/// shows cloud i again only when IsOpenSceanarioAct returns 0 for act entry i + 1 and the quest
	/// reward flag is set.
	/// </summary>
	public void OpenCloud(eGameDifficultyType actLv)
	{
		User myUser = ZenriMexMgr.MyUser;
		bool bReward = MyQuestMgr.Instance.isReward;
		QuestMgr questMgr = ZenriMexMgr.MyUser.questMgr;
 
		for (byte i = 0; i < m_Clouds.Length; ++i)
		{
			NGUITools.SetActive(m_Clouds[i].gameObject, false);
		}

		for (byte i = 0; i < m_Clouds.Length; ++i)
		{
			int nSceanarioAct = myUser.clearedAct.IsOpenSceanarioAct((short)m_Enter[i+1].MinID, actLv, questMgr.CurScenarioQuest);

			if (nSceanarioAct == 0)
			{
				if (bReward)
					NGUITools.SetActive(m_Clouds[i].gameObject, true);
			}
		}
	}

	/// <summary>
	/// idx is 1-based: idx 3 uses prefab ActGroup[2]. If any group is already active, it returns
	/// without change, so only one detail map is open at a time. Each instance is created once
	/// under ActGroupParent and reused.
	/// </summary>
	public void OpenActEnter(int idx)
	{
		if(m_ActGroup == null)
		{
			m_ActGroup = new InWorldActGroup[ActGroup.Length];
		}

		for(byte i = 0; i < m_ActGroup.Length; ++i)
		{
			if (m_ActGroup[i] != null && m_ActGroup[i].gameObject.activeSelf)
			{
				return;
			}
		}
		
		if(m_ActGroup[(int)(idx-1)] == null)
		{
			m_ActGroup[(int)(idx-1)] = NGUITools.AddChild(ActGroupParent, ActGroup[(int)(idx-1)].gameObject).GetComponent<InWorldActGroup>();	
		}
		
		m_ActGroup[(int)(idx-1)].m_worldMgr = this;
		m_ActGroup[(int)(idx-1)].SetDetailMap((byte)idx);

		NGUITools.SetActive(m_chatSet.parent, true);
	}


	/// <summary>
	/// The popup is parented to this container's transform.
	/// </summary>
	public void OpenAdventureMenu()
	{
		UIStateMachine.ShowPopup("InAdventure", transform);
	}




	/// <summary>
	/// The store tab is set before the state change so the store opens on items.
	/// </summary>
	public void GoToShop()
	{
		UIStateMachine.StaticUIMachine.TownUI.StoreState = Container_Store.eStoreState.Item;
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Store);
	}

	void GoBackTown()
	{
		// CurUIState is set first because the next line reads it back as the target state.
		UIStateMachine.StaticUIMachine.TownUI.CurUIState = eUIState.TW_Main;
		m_Machine.TownUI.CheageMenuState(UIStateMachine.StaticUIMachine.TownUI.CurUIState);
	}
	


	/// <summary>
	/// Close callback set by ClickAct; it restores the last-act particle and removes the Back
	/// blocker.
	/// </summary>
	public void PopupBackEnable()
	{
        if (m_LastAct_Particle != null && !m_LastAct_Particle.activeSelf)
            m_LastAct_Particle.gameObject.SetActive(true);

        NGUITools.SetActive(PopupBack.gameObject, false);
	}
	

	public void ClickAct(int idx)
	{
        if (m_LastAct_Particle != null)
            m_LastAct_Particle.gameObject.SetActive(false);

		NGUITools.SetActive(PopupBack.gameObject, true);
		
		// When the dungeon view closes, PopupBackEnable runs and undoes the changes above.
		m_Machine.TownUI.m_DGView.m_CloseFunc = PopupBackEnable;
	}
	public void TeamInfo(Team team = null)
	{
	}
	
	public void InviteWait(string name, byte slotNo)
	{
	}
	
	public void InviteCancel(string name)
	{
	}
	
	
	public void JoinTeamMember()
	{
	}
	
	/// <summary>
	/// Hides the widgets by alpha, shows the animation objects, and springs the map back to the
	/// origin. It plays the clip once and schedules EnableWidget after the clip's length. Invoke
	/// looks the method up by name, so renaming EnableWidget stops it from running.
	/// </summary>
	void WorldMapIntroAnim()
	{
		for (byte i = 0; i < Widgets.Length; ++i)
			Widgets[i].alpha = 0.0f;

		for (byte i = 0; i < WorldAnimObjs.Length; ++i)
		{
			NGUITools.SetActive(WorldAnimObjs[i].gameObject, true);
		}

		SpringPanel.Begin(MapScroll.gameObject, Vector3.zero, 50.0f);
		WorldPlaying = true;
		NGUITools.SetActive(m_Credit.gameObject, false);
			
		UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.WorldMapSet(false);

		WorldAnim[WorldAnim.clip.name].wrapMode = WrapMode.Once;
		WorldAnim.PlayQueued(WorldAnim.clip.name, QueueMode.PlayNow);
		Invoke("EnableWidget", WorldAnim[WorldAnim.clip.name].length);
	}

	/// <summary>
	/// Undoes WorldMapIntroAnim, centers the map, and opens the popup chosen by m_showVIew.
	/// m_showVIew is then reset to None so the popup does not open again.
	/// </summary>
	void EnableWidget()
	{
		NGUITools.SetActive(m_Credit.gameObject, true);
		UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.WorldMapSet(true);
		m_Credit.TitleSet(true, string.Empty, GoBackTown);

		for (byte i = 0; i < WorldAnimObjs.Length; ++i)
		{
			NGUITools.SetActive(WorldAnimObjs[i].gameObject, false);
		}

		for (byte i = 0; i < Widgets.Length; ++i)
			Widgets[i].alpha = 1.0f;

		UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.WorldMenuOpen(true);
			
		SetCenterAct();
		SetCenterTown();

		WorldPlaying = false;

		switch (m_showVIew)
		{
		// The Day and Boss cases open the same dungeon view with a different info type. The last
		// argument is true for the Single variants and false for the Multi ones.
		case GlobalData.eStartShowTownView.DaySingle:
			UIStateMachine.ShowPopup("InDungeonView", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, (int)UIStateMachine.eCallPopupFuncType.InDungeonView_MultiDGInfo, true);
			break;
		case GlobalData.eStartShowTownView.DayMulti:
			UIStateMachine.ShowPopup("InDungeonView", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, (int)UIStateMachine.eCallPopupFuncType.InDungeonView_MultiDGInfo, false);
			break;
		case GlobalData.eStartShowTownView.BossSingle:
			UIStateMachine.ShowPopup("InDungeonView", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, (int)UIStateMachine.eCallPopupFuncType.InDungeonView_BossDGInfo, true);
			break;
		case GlobalData.eStartShowTownView.BossMulti:
			UIStateMachine.ShowPopup("InDungeonView", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, (int)UIStateMachine.eCallPopupFuncType.InDungeonView_BossDGInfo, false);
			break;
		case GlobalData.eStartShowTownView.PVP:
            UIStateMachine.ShowPopup("InAdventurePvpUI", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, (int)UIStateMachine.eCallPopupFuncType.InAdventurePvpUI_SetView);
			break;
		case GlobalData.eStartShowTownView.PVE:
			{
				TownUI townUI = UIStateMachine.StaticUIMachine.TownUI;
				if (townUI)
				{
					// The flag is set before the ranking request that carries openUIOnce.
					townUI.m_bOpenPveMainUI = true;
					ArdorServerCaller.Instance.C2S_PVERanking(0, 0, reqOnlyIfChanged: false, openUIOnce: true);
                    UIStateMachine.ShowPopup("InAdventurePveUI", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, (int)UIStateMachine.eCallPopupFuncType.InAdventurePveUI);
				}
			}
			break;
		case GlobalData.eStartShowTownView.SingleAct:
			// 장창을 띄워주나 중앙으로 맞추지 않는다.
			break;
		case GlobalData.eStartShowTownView.WAVE:
			{
				ZenriMex.ArdorServerCaller.Instance.C2S_ReqWaveInfo();
                UIStateMachine.ShowPopup("InAdventureWave", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, (int)UIStateMachine.eCallPopupFuncType.InAdventureWave);
			}
			break;
		}
		m_showVIew = GlobalData.eStartShowTownView.None;
	}


	/// <summary>
	/// With m_nCenterActID at -1, it only hides clouds, up to the highest act index with a stored
	/// reveal flag, and returns. Otherwise it converts the ID to the m_Enter index, scrolls there,
	/// updates clouds and marks the first visit.
	/// </summary>
	public void SetCenterAct()
	{
		User user = ZenriMexMgr.MyUser;
		int nCenterAct = -1;
		byte i = 0;

		if (m_nCenterActID == -1)
		{
			// The scan stops at index 1. If flags are true at 0 and 3, nCenterAct is 3 and clouds
			// 0 to 2 are hidden. If no flag above 0 is set, nCenterAct ends at 0 and no cloud is
			// hidden.
			for (nCenterAct = cPersistData.Instance.bWorldActCloud.Length - 1; nCenterAct > 0; nCenterAct--)
			{
				if (cPersistData.Instance.bWorldActCloud[nCenterAct])
					break;
			}
			
			for (i = 0; i < nCenterAct; ++i)
			{
				NGUITools.SetActive(m_Clouds[i].gameObject, false);
			}
			return;
		}
		else
			nCenterAct = m_nCenterActID - 1;

		if (m_ScrollMap == null)
			m_ScrollMap = gameObject.GetComponentInChildren<UIScrollView>();

		// center Position
		Vector2 vMaxCentor = new Vector2(896.0f, -857.0f);
		Vector2 vMinCentor = new Vector2(-169.0f, 140.0f);

		Vector3 v3Pos = new Vector3();
		// Scrolling is skipped when NowTutorialNo is 2; the cloud and first-act handling below
		// still run.
		if (MyQuestMgr.Instance.NowTutorialNo != 2)
		{
			if (-m_Enter[nCenterAct].transform.localPosition.x > vMaxCentor.x)
				v3Pos.x = vMaxCentor.x;
			else if (-m_Enter[nCenterAct].transform.localPosition.x < vMaxCentor.y)
				v3Pos.x = vMaxCentor.y;
			else
				v3Pos.x = -m_Enter[nCenterAct].transform.localPosition.x;

			if (-m_Enter[nCenterAct].transform.localPosition.y < vMinCentor.x)
				v3Pos.y = vMinCentor.x;
			else if (-m_Enter[nCenterAct].transform.localPosition.y > vMinCentor.y)
				v3Pos.y = vMinCentor.y;
			else
				v3Pos.y = -m_Enter[nCenterAct].transform.localPosition.y;

			v3Pos.z = -m_Enter[nCenterAct].transform.localPosition.z;

			SpringPanel.Begin(m_ScrollMap.gameObject, v3Pos, 15);
		}

		// Clouds
		if (cPersistData.Instance.m_SingleActLv == eGameDifficultyType.Easy)
		{
			if (m_nCenterActID > 0)
			{
				// n is the cloud for the centered act. For m_nCenterActID 5, nCenterAct is 4 and n
				// is 3, so clouds 0 to 2 are hidden, and cloud 3 checks its flag at index 4. On
				// the first visit it records the flag and plays its reveal clip; after that it is
				// hidden. With ID 1, n is -1 and no cloud changes.
				int n = m_nCenterActID - 2;

				for (i = 0; i < m_Clouds.Length; ++i)
				{
					if (n > i)
						NGUITools.SetActive(m_Clouds[i].gameObject, false);
					if (n == i)
					{
						if (!cPersistData.Instance.bWorldActCloud[nCenterAct])
						{
							cPersistData.Instance.SetWorldMapCloudAct(nCenterAct);
							NGUITools.SetActive(m_Clouds[n].gameObject, true);
							m_CloudAnim.PlayQueued(m_CloudAnimClip[n].name, QueueMode.PlayNow);
						}
						else
							NGUITools.SetActive(m_Clouds[n].gameObject, false);
					}
				}
			}
		}
		else
		{
			OpenCloud(cPersistData.Instance.m_SingleActLv);
		}

		// The first-act marker is shown once per act and persisted, so later visits skip it.
		if (!cPersistData.Instance.bWorldActFirst[nCenterAct])
		{
			m_Enter[nCenterAct].SetFisrtAct();
			cPersistData.Instance.SetWorldMapFirstAct(nCenterAct);
		}
	}


	public void SetCenterTown()
	{
		User user = ZenriMexMgr.MyUser;
		int nCenterTown = -1;

		// 하드 이상일 때는 타운 열지 않는다.
		if (cPersistData.Instance.m_SingleActLv != eGameDifficultyType.Easy)
		{
			for (byte i = 0; i < m_CloudsTown.Length; ++i)
			{
				NGUITools.SetActive(m_CloudsTown[i].gameObject, false);
			}
			return;
		}

		if (m_nCenterTownID == -1)
		{
            // With no town requested, all town clouds are shown, then hidden again using the same
            // ActNo thresholds as OpenTown.
            for (byte i = 0; i < m_CloudsTown.Length; ++i)
            {
                NGUITools.SetActive(m_CloudsTown[i].gameObject, true);
            }

            if (user.ActNo >= 12)
            {
                NGUITools.SetActive(m_CloudsTown[0].gameObject, false);
            }
            if (user.ActNo >= 37)
            {
                NGUITools.SetActive(m_CloudsTown[1].gameObject, false);
            }
            if (user.ActNo >= 71)
            {
                NGUITools.SetActive(m_CloudsTown[2].gameObject, false);
            }
            if (user.ActNo >= 111)
            {
                NGUITools.SetActive(m_CloudsTown[3].gameObject, false);
            }

            return;
		}
		else
			nCenterTown = m_nCenterTownID;

		if (m_ScrollMap == null)
			m_ScrollMap = gameObject.GetComponentInChildren<UIScrollView>();

		// center Position
		Vector2 vMaxCentor = new Vector2(896.0f, -857.0f);
		Vector2 vMinCentor = new Vector2(-169.0f, 140.0f);

		// Same clamped centering as SetCenterAct, using the town entry's position.
		Vector3 v3Pos = new Vector3();
		if (-m_TonwEnter[nCenterTown].transform.localPosition.x > vMaxCentor.x)
			v3Pos.x = vMaxCentor.x;
		else if (-m_TonwEnter[nCenterTown].transform.localPosition.x < vMaxCentor.y)
			v3Pos.x = vMaxCentor.y;
		else
			v3Pos.x = -m_TonwEnter[nCenterTown].transform.localPosition.x;

		if (-m_TonwEnter[nCenterTown].transform.localPosition.y < vMinCentor.x)
			v3Pos.y = vMinCentor.x;
		else if (-m_TonwEnter[nCenterTown].transform.localPosition.y > vMinCentor.y)
			v3Pos.y = vMinCentor.y;
		else
			v3Pos.y = -m_TonwEnter[nCenterTown].transform.localPosition.y;

		v3Pos.z = m_TonwEnter[nCenterTown].transform.localPosition.z;

		Vector3 poss = new Vector3(-m_TonwEnter[nCenterTown].transform.localPosition.x, -m_TonwEnter[nCenterTown].transform.localPosition.y, m_TonwEnter[nCenterTown].transform.localPosition.z);
		SpringPanel.Begin(m_ScrollMap.gameObject, v3Pos, 15);


		// Town cloud n and its persisted flag share index n. Clouds below n are hidden, and cloud
		// n plays its reveal clip the first time it is reached.
		if (m_nCenterTownID > -1)
		{
			int n = m_nCenterTownID;

			for (byte i = 0; i < m_CloudsTown.Length; ++i)
			{
				if (n > i)
					NGUITools.SetActive(m_CloudsTown[i].gameObject, false);
				if (n == i)
				{
					if (!cPersistData.Instance.bWorldTownCloud[nCenterTown])
					{
						cPersistData.Instance.SetWorldMapCloudTown(nCenterTown);
						NGUITools.SetActive(m_CloudsTown[n].gameObject, true);
						m_CloudAnim.PlayQueued(m_CloudAnimTownClip[n].name, QueueMode.PlayNow);
					}
					else
						NGUITools.SetActive(m_CloudsTown[n].gameObject, false);
				}
			}
		}

		// Then hides every town cloud up to and including the centered index.
		for(byte i = 0; i < nCenterTown+1; ++i)
			NGUITools.SetActive(m_CloudsTown[i].gameObject, false);

		// The first-town marker is shown once per town and persisted.
		if (!cPersistData.Instance.bWorldTownFirst[nCenterTown])
		{
			m_TonwEnter[nCenterTown].SetFirstTown();
			cPersistData.Instance.SetWorldMapFirstTown(nCenterTown);
		}
	}

	/// <summary>
	/// The difficulty selector is hidden unless IsOpenSceanarioAct returns more than 0 for act 1 on
	/// Normal. When shown, it is anchored to the UI root and linked back to this container before
	/// SetLvSelect.
	/// </summary>
	public void ShowWorldMapSelect()
	{
		User user = ZenriMexMgr.MyUser;

		NGUITools.SetActive(StageSelectLv.gameObject, false);
        if (user.clearedAct.IsOpenSceanarioAct(1, eGameDifficultyType.Normal, ZenriMexMgr.MyUser.questMgr.CurScenarioQuest) > 0)
		{
			if (!StageSelectLv.gameObject.activeSelf)
				NGUITools.SetActive(StageSelectLv.gameObject, true);

			StageSelectLv.GetComponent<UIWidget>().SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
			StageSelectLv.InWorld = this;
			StageSelectLv.SetLvSelect();
		}
	}

	/// <summary>
	/// Added as a town chat callback in Init and removed in ExitState; copies each chat line into
	/// the world map's chat label.
	/// </summary>
	private void ChatLabelFunc(string chatTxt)
	{
		NGUITools.SetActive(m_chatSet.labeInfo.gameObject, true);
		m_chatSet.labeInfo.text = chatTxt;
	}
	
	public void GotoChat()
	{
        UIStateMachine.ShowPopup("CommonChat", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, (int)UIStateMachine.eCallPopupFuncType.CommonChat_SetChatTown);
	}
}

/*
 * Hosts one dungeon entry popup that can show a single act, a multi dungeon, a boss list or
 * guerilla content, and also hands off to the party room. ShowWindow dispatches by type index into
 * the deleCall table filled in Awake. Each show method sets labels and a close callback, calls
 * Init to hide every sub-panel and wire the sub-panels back to this view, and calls OpenFunc to
 * register the window with the UI state machine. It then enables the panels it needs. m_eDungeon
 * and the stored act and boss arguments let ReDungeonView rebuild the last view, and CloseFunc
 * runs the pending close callback once before hiding and unregistering the window.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;
using ZenriMex;

/// <summary>
/// <b>[File]</b> InDungeonView.cs
/// <b>[Description]</b> 인던 UI
/// </summary>
public class InDungeonView : GUIPopupWindow
{
	/// <summary>
	/// Records which content was last shown; ReDungeonView switches on it.
	/// </summary>
	private enum eDungeonView
	{
		Act,
		Boss,
		Multi,
		SingleBoss,
		SingleMulti,
		Guerilla,
	}

	private eDungeonView				m_eDungeon;

	public UILabel						m_Title;
	public UILabel						m_CharacterTxt;
	public UILabel						m_LeftTxt;
	public UILabel						m_RightTxt;
	
	// Content Window ----------------------------------------
	public InDungeonSingleAct			m_SingleAct;
	public InDungeonMulti				m_Multi;
	public InDungeonBoss				m_Boss;
	public InDungeonGuerilla			m_Guerilla;
	// -------------------------------------------------------
	
	// Content Set Window ------------------------------------
	public InDungeonSingleActInfo		m_SingleActInfo;
	public InDungeonDailyInfo			m_DailyInfo;
	public InDungeonBossInfo			m_BossRewardInfo;
	public InDungeonRightMenu			m_RightMenu;	
	public InDungeonGuerillaInfo		m_GuerillaInfo;
	// -------------------------------------------------------
	
	public InDungeonUserInfo			m_UserInfo;
	public InDungeonButtonSet			m_BtnSet;
	
	private TownUI						m_TownUI;
	private eGameDifficultyType			m_eDiffcult;
	/// <summary>
	/// Kept so ReDungeonView can call SetSingleActInfo again with the same values.
	/// </summary>
	private int							m_nActIdx			= -1;
	private int							m_nActGroupIdx		= -1;	// 액트번호
	/// <summary>
	/// Boss group passed on to InDungeonBoss, where -1 means its default group; Init resets it to
	/// -1.
	/// </summary>
	private int							m_bossGroupID		= -1;

	/// <summary>
	/// Run once by CloseFunc and then cleared; InDungeonBoss.GotoBoss sets it to null beforehand so
	/// that it is skipped.
	/// </summary>
	public System.Action				m_CloseFunc;

	public InDungeonRightItemFriend FirstItem {
		get {
			// Null when the right menu holds no friend items.
			return m_RightMenu.m_ItemFriend.Count <= 0 ? null : m_RightMenu.m_ItemFriend[0];
		}
	}

	/// <summary>
	/// Looked up on each access from the single button of the button set.
	/// </summary>
	public BoxCollider m_OkBtn { get { return m_BtnSet.m_BtnSingle.m_Btn.GetComponent<BoxCollider>(); } }

	private bool						m_bSingle;

	// Boss Info
	private Container_InWorld			m_InWorld;
	public GameObject					m_BossWidget;
	public UILabel						m_BossTitle;
	public UILabel						m_BossInfo;

	// Goods
	public UISprite						m_GoodsTicket;
	public UISprite						m_GoodsToken;
	public UILabel						m_GoodsValue;

	protected void Awake ()
	{
		// Without a state machine the handler table stays empty and base.Awake is not called.
		if(UIStateMachine.StaticUIMachine == null)					return;

		// ShowWindow's type argument indexes this table: 0 guerilla, 1 team, 2 join, 3 invite
		// wait, 4 invite cancel, 5 multi, 6 boss, 7 single act, 8 re-show.
		deleCall[0]	= GuerillaInfo;
		deleCall[1]	= TeamInfo;
		deleCall[2]	= JoinDungeon;
		deleCall[3]	= InviteWait;
		deleCall[4]	= InviteCancel;
		deleCall[5]	= MultiDGInfo;
		deleCall[6]	= BossDGInfo;
		deleCall[7]	= SetSingleActInfo;
		deleCall[8]	= ReDungeonView;

		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon.transform, this.transform);
		
		base.Awake ();
	}
	
	public override void ShowWindow (int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
	{
		// The base window is shown with no arguments; the three optional arguments go only to the
		// chosen handler.
		base.ShowWindow(null, null);
		deleCall[type].Invoke(arg1, arg2, arg3);
	}

	public void SetSingleActInfo(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		// All three arguments are required: list index, difficulty and act number.
		if(arg1 == null || arg2 == null || arg3 == null)	return;
		int idx	= (int)arg1;
		// The difficulty arrives boxed and is unboxed as a byte before it is converted to the
		// enum.
		eGameDifficultyType eDiff	= (eGameDifficultyType)(byte)arg2; 
		int nActIdx = (int)arg3;

		m_nActGroupIdx = nActIdx;	// 액트번호 저장
		m_nActIdx = idx;
		m_eDiffcult	= eDiff;
		m_eDungeon = eDungeonView.Act;
		
		m_CharacterTxt.text = LocalizeArdor.GetUIString("DGVIEW_CHARACTER", "UI_ST");
		m_LeftTxt.text		= LocalizeArdor.GetUIString("DGVIEW_ACTINFO", "UI_ST");
		m_RightTxt.text		= LocalizeArdor.GetUIString("DGVIEW_FRIEND_INFO", "UI_ST");
		
		m_CloseFunc			= SingleActClose;
		
		// Init must come before the panels below are enabled, because it deactivates all of them.
		Init();
		OpenFunc();
		
		NGUITools.SetActive(m_UserInfo.gameObject, true);
		NGUITools.SetActive(m_GoodsToken.gameObject, true);
		// The single-act view shows mana next to the token icon.
		m_GoodsValue.text	= ZenriMexMgr.MyUser.mana.CurMana.ToString();
		
		m_UserInfo.SetUserInfo(true);
		m_SingleAct.SetSingleAct(idx, eDiff);
	}

	public void MultiDGInfo(object param1 = null, object param2 = null, object param3 = null)
	{
		m_eDungeon			= eDungeonView.Multi;
		m_CharacterTxt.text = LocalizeArdor.GetUIString("DGVIEW_CHARACTER", "UI_ST");
		m_LeftTxt.text		= LocalizeArdor.GetUIString("DGVIEW_MULTI_REWARD", "UI_ST");
		m_RightTxt.text		= LocalizeArdor.GetUIString("DGVIEW_MULTI_LIST", "UI_ST");
		
		m_CloseFunc			= AdventureMenuOpen;
		
		Init();
		OpenFunc();
		
		NGUITools.SetActive(m_UserInfo.gameObject, true);
		NGUITools.SetActive(m_GoodsToken.gameObject, true);
		m_GoodsValue.text	= ZenriMexMgr.MyUser.mana.CurMana.ToString();
		
		// param1 must be a boxed bool that selects single or multi mode.
		m_bSingle			= (bool)param1;
		m_Multi.SetMultiDungeon(m_bSingle);
		m_UserInfo.SetUserInfo(m_bSingle);
	}

	public void BossDGInfo(object param1 = null, object param2 = null, object param3 = null)
	{
		m_eDungeon			= eDungeonView.Boss;
		m_CharacterTxt.text = LocalizeArdor.GetUIString("DGVIEW_CHARACTER", "UI_ST");
		m_LeftTxt.text		= LocalizeArdor.GetUIString("DGVIEW_LV_SELECTS", "UI_ST");
		m_RightTxt.text		= LocalizeArdor.GetUIString("DGVIEW_BOSS_LIST", "UI_ST");
		
		m_CloseFunc			= AdventureMenuOpen;
		
		Init();
		OpenFunc();

		NGUITools.SetActive(m_UserInfo.gameObject, true);
		NGUITools.SetActive(m_GoodsTicket.gameObject, true);
		m_GoodsValue.text	= ZenriMexMgr.MyUser.mana.CurTicket.ToString();

		// Init has already reset m_bossGroupID, so the group comes only from param2. A null or -1
		// uses the default group 1, which selects the item whose m_ID is 0.
		m_bSingle			= (bool)param1;
		if(param2 != null) {
			m_bossGroupID		= (int)param2;
			if (m_bossGroupID == -1) {
				m_Boss.SetBossDungeon(m_bSingle);
			} else {
				m_Boss.SetBossDungeon(m_bSingle, m_bossGroupID);
			}
		} else {
			m_bossGroupID = -1;
			m_Boss.SetBossDungeon(m_bSingle);
		}
		
		m_UserInfo.SetUserInfo(m_bSingle);
	}

	public void GuerillaInfo(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		m_eDungeon			= eDungeonView.Guerilla;
		m_CharacterTxt.text = LocalizeArdor.GetUIString("DGVIEW_CHARACTER", "UI_ST");
		m_LeftTxt.text		= LocalizeArdor.GetUIString("DGVIEW_LV_SELECTS", "UI_ST");
		m_RightTxt.text		= LocalizeArdor.GetUIString("DGVIEW_GUERILLA", "UI_ST");

		Init();
		OpenFunc();
		
		NGUITools.SetActive(m_UserInfo.gameObject, true);
		// The guerilla view assigns no close callback of its own.
		NGUITools.SetActive(m_GoodsTicket.gameObject, true);
		m_GoodsValue.text	= ZenriMexMgr.MyUser.mana.CurTicket.ToString();
		
		m_UserInfo.SetUserInfo(false);
		m_Guerilla.SetGuerillaInfo();
	}

	public void CloseFunc()
	{
		if(m_CloseFunc != null)
		{
			m_CloseFunc();
		}
		
		// Cleared after running so that a second close does nothing extra.
		m_CloseFunc	= null;

		HideWindow(null);
		
		if(UIStateMachine.StaticUIMachine != null)
			UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
		
		// In the town main and world states, the town user info is refreshed so the currency
		// counts shown there update.
		switch(UIStateMachine.StaticUIMachine.NowUIStateKey)
		{
		case eUIState.TW_Main:
		case eUIState.TW_World:
			UIStateMachine.StaticUIMachine.TownUI.UserInfo.UserInfoUpdate();
			break;
		}
	}

	public void ReDungeonView(object param1 = null, object param2 = null, object param3 = null)
	{
		// The pending user-info action becomes the close callback. GuerillaInfo keeps it, while
		// the other show methods below assign their own.
		m_CloseFunc = m_UserInfo.m_CurAction;
		m_UserInfo.m_CurAction	= null;
		
		if(UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_World && m_InWorld == null && UIStateMachine.StackPeek() != null)
		{
			m_InWorld	= UIStateMachine.StackPeek().GetComponent<Container_InWorld>();
		}
		
		switch(m_eDungeon)
		{
		case eDungeonView.Act:
			if(m_InWorld != null)
			{
				NGUITools.SetActive(m_InWorld.PopupBack.gameObject, true);
				m_CloseFunc = m_InWorld.PopupBackEnable;
			}
			
			SetSingleActInfo(m_nActIdx, m_eDiffcult, m_nActGroupIdx);
			break;
		case eDungeonView.Boss:
			if(m_InWorld != null)
			{
				NGUITools.SetActive(m_InWorld.PopupBack.gameObject, true);
				m_CloseFunc = m_InWorld.PopupBackEnable;
			}
			
			// m_bossGroupID is read and boxed before BossDGInfo's Init resets it, so the last
			// group carries over.
			BossDGInfo(m_bSingle, m_bossGroupID);
			break;
		case eDungeonView.Multi:
			if(m_InWorld != null)
			{
				NGUITools.SetActive(m_InWorld.PopupBack.gameObject, true);
				m_CloseFunc = m_InWorld.PopupBackEnable;
			}
			
			MultiDGInfo(m_bSingle);
			break;
		case eDungeonView.Guerilla:
			GuerillaInfo();
			break;
		}
	}
	
	/// <summary>
	/// 인벤 유효성 체크 확인창.
	/// </summary>
	public void GoToInvenCheck_Boss(CommonPopUp.VoidFunc GoFunc)
	{
		User user = ZenriMexMgr.MyUser;
		CommonPopUp.PopupSet set	= new CommonPopUp.PopupSet();
		set.TitleText				= LocalizeArdor.GetUIString("DUNGEON_INTO_WARRING", "UI_ST");
		set.LeftText				= LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
		set.RightText				= LocalizeArdor.GetUIString("BUTTON_STANCE", "UI_ST");
		set.RightFunc				= GoFunc;
		
		// Only the first failing check is shown. The full-inventory warning keeps GoFunc on its
		// right button, so the player can still enter, while a gold shortfall offers the gold shop
		// instead.
		if(user.ItemInven.IsFull == true)
		{
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, LocalizeArdor.GetUIString("DUNGEON_INTO_WARRING_ITEMINVEN", "UI_ST").Replace("\\n", "\n"));
			
			return;
		}
		else if(m_UserInfo.BoostTotalAmount > user.Gold)
		{
			set.TitleText				= LocalizeArdor.GetUIString("BOOST_ITEM_TOTAL_GOLD_WORRING_TITLE", "UI_ST");
			set.LeftText				= LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
			set.RightText				= LocalizeArdor.GetUIString("BUTTON_MOVE", "UI_ST");
			set.RightFunc				= m_UserInfo.GotoGoldShop;
			
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, LocalizeArdor.GetUIString("BUY_WANT_GOLD_INFO", "UI_ST").Replace("\\n", "\n"));
			
			return;
		}
	
		// When no warning applies, entry proceeds at once.
		GoFunc.Invoke();
	}

	/// <summary>
	/// 인벤 유효성 체크 확인창.
	/// </summary>
	public void GoToInvenCheck(CommonPopUp.VoidFunc GoFunc)
	{
		User user = ZenriMexMgr.MyUser;
		CommonPopUp.PopupSet set	= new CommonPopUp.PopupSet();
		set.TitleText				= LocalizeArdor.GetUIString("DUNGEON_INTO_WARRING", "UI_ST");
		set.LeftText				= LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
		set.RightText				= LocalizeArdor.GetUIString("BUTTON_STANCE", "UI_ST");
		set.RightFunc				= GoFunc;
		
		// Same flow as GoToInvenCheck_Boss, except that the summon inventory is checked first.
		if(user.SummonInven.IsFull == true)
		{
			string str				= LocalizeArdor.GetUIString("DUNGEON_INTO_WARRING_SUMMONINVEN", "UI_ST");

			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, str.Replace("\\n", "\n"));
			
			return;
		}
		else if(user.ItemInven.IsFull == true)
		{
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, LocalizeArdor.GetUIString("DUNGEON_INTO_WARRING_ITEMINVEN", "UI_ST").Replace("\\n", "\n"));
			
			return;
		}
		else if(m_UserInfo.BoostTotalAmount > user.Gold)
		{
			set.TitleText				= LocalizeArdor.GetUIString("BOOST_ITEM_TOTAL_GOLD_WORRING_TITLE", "UI_ST");
			set.LeftText				= LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
			set.RightText				= LocalizeArdor.GetUIString("BUTTON_MOVE", "UI_ST");
			set.RightFunc				= m_UserInfo.GotoGoldShop;
			
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, LocalizeArdor.GetUIString("BUY_WANT_GOLD_INFO", "UI_ST").Replace("\\n", "\n"));
			
			return;
		}
	
		GoFunc.Invoke();
	}

	public void TeamInfo(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		if(arg1 == null)	return;
		// The cast throws if arg1 is not a Team.
		Team team	= (Team)arg1;
		
		m_TownUI	= UIStateMachine.StaticUIMachine.TownUI;
		
		Init();
	}
	
	public void JoinDungeon(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		Init ();
		// 35 is the ShowPopup type for joining a party room.
		UIStateMachine.ShowPopup("InDungeonPartyRoom", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 35);
	}

	public void InviteWait(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		if(arg1 == null || arg2 == null)	return;
		
		string szMsg	= (string)arg1;
		byte resType	= (byte)arg2;
		
		Init();
		// 35, 33 and 34 are ShowPopup type codes for InDungeonPartyRoom; the extra arguments are
		// passed to that mode.
		UIStateMachine.ShowPopup("InDungeonPartyRoom", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 33, szMsg, resType);
	}
	
	public void InviteCancel(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		if(arg1 == null)	return;
		
		string szMsg	= (string)arg1;
		
		Init();
		UIStateMachine.ShowPopup("InDungeonPartyRoom", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 34, szMsg);
	}

	public void BossInfoSet(int monsterID)
	{
		NGUITools.SetActive(m_BossWidget, true);

		// The name and description come from the monster table, and the description's line breaks
		// are converted like those in the localized strings.
		ProtoData.MonsterProtoInfo info = ProtoData.MonsterProto.GetMosterInfo(monsterID);
		m_BossTitle.text = info.m_MonName;
		m_BossInfo.text = info.m_MonDescLNG.Replace("\\n", "\n");
	}

	public void BossInfoClose()
	{
		NGUITools.SetActive(m_BossWidget, false);
	}
	
	private void Init()
	{
		// Sub-panels call back through m_View, so it is assigned on every show.
		m_UserInfo.m_View	= this;
		m_SingleAct.m_View	= this;
		m_Multi.m_View		= this;
		m_Boss.m_View		= this;
		m_Guerilla.m_View	= this;
		
		m_TownUI			= UIStateMachine.StaticUIMachine.TownUI;
		
		NGUITools.SetActive(m_DailyInfo.gameObject, false);
		NGUITools.SetActive(m_BossRewardInfo.gameObject, false);
		NGUITools.SetActive(m_SingleActInfo.gameObject, false);
		NGUITools.SetActive(m_RightMenu.gameObject, false);
		NGUITools.SetActive(m_UserInfo.gameObject, false);
		NGUITools.SetActive(m_GuerillaInfo.gameObject, false);
		
		NGUITools.SetActive(m_GoodsTicket.gameObject, false);
		NGUITools.SetActive(m_GoodsToken.gameObject, false);
		m_GoodsValue.text	= string.Empty;
		
		// The world container is cached only in the world state and only if the stack top has one;
		// once found, it is kept.
		if(UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_World && m_InWorld == null && UIStateMachine.StackPeek() != null)
		{
			m_InWorld	= UIStateMachine.StackPeek().GetComponent<Container_InWorld>();
		}

		m_bossGroupID = -1;
	}
	
	private void OpenFunc()
	{
		// Registers CloseFunc as this window's back action.
		if(UIStateMachine.StaticUIMachine != null)
			UIStateMachine.StaticUIMachine.AddPath(this.gameObject, CloseFunc);
		
		NGUITools.SetActive(gameObject, true);
	}
	
	private void SingleActClose()
	{
		if(m_InWorld != null)
		{
			m_InWorld.PopupBackEnable();

			// Reopens the act entry for the stored act number.
			m_InWorld.OpenActEnter (m_nActGroupIdx);
		}
	}
	
	private void AdventureMenuOpen()
	{
		if(m_InWorld != null)
		{
			m_InWorld.PopupBackEnable();
		}

		// While the dungeon store flag is set, the adventure menu is not reopened.
		if(UIStateMachine.StaticUIMachine.TownUI.m_bDungeonStoreSet)	return;

		UIStateMachine.ShowPopup("InAdventure", transform);
	}
}

/*
 * Central UI controller kept as a single scene instance. It holds state actors keyed by eUIState,
 * registries of named windows and popups, stacks of open windows and popups, and an ordered set of
 * back-key close paths. A window or popup is shown straight from its registered instance when one
 * exists. Otherwise its prefab is loaded asynchronously through cAssetCacheManager and
 * instantiated, and the registry is then checked again before the window is entered or the popup
 * is shown. Each frame, Update keeps the popup and event roots on their layers, ticks the current
 * actor, and sends Escape to RemovePath, which closes the newest path or, when none is left, opens
 * a quit prompt or pauses the game. It also runs full-screen fades and the background intro
 * animation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZenriMex;

/// <summary>
/// Subclasses supply CheageMenuState, Active3dObj, SetObjClass and TownMainUIExit; the base
/// versions of all four have empty bodies.
/// </summary>
public class UIStateMachine : MonoBehaviour
{
	#region Static

	/// <summary>
	/// Invalid is -1, so InDungeonView_GuerillaInfo is 0 and each later entry counts up by one;
	/// TypeEnd is the first value past the last real entry.
	/// </summary>
	public enum eCallPopupFuncType : int
	{
		Invalid				= -1,
		InDungeonView_GuerillaInfo,
		InDungeonView_TeamInfo,
		InDungeonView_JoinDungeon,
		InDungeonView_InviteWait,
		InDungeonView_InviteCancel,
		InDungeonView_MultiDGInfo,
		InDungeonView_BossDGInfo,
		InDungeonView_SingleActInfo,
		InDungeonView_ReDungeonView,

		InDetailSummonSkillInfo_SetSkillView,
		InDetailSummonSkillInfo_SkillPreviewSceneLoadEnd,
		InDetailSummonSkillInfo_SkillReView,

		InDetailSummon_Normal,
		InDetailSummon_Normal_Whale,
		InDetailSummon_Equip,
		InDetailSummon_UnEquip,
		InDetailSummon_ReReinforce,
		InDetailSummon_ReSkillUp,
		InDetailSummon_ReEvolve,
		InDetailSummon_ReCompose,
		InDetailSummon_ReDraw,
		InDetailSummon_ReOverRein,
		InDetailSummon_LeaderMarkUpdate,
		InDetailSummon_SetAverage,
		InDetailSummon_EnableEvaluate,
		InDetailSummon_EnableEvaluateReSet,

		InPartyRoom_SetBossParty,
		InPartyRoom_SetMultiParty,
		InPartyRoom_SetGueriilaParty,
		InPartyRoom_SetOwner,
		InPartyRoom_SetNotOwner,
		InPartyRoom_TeamInfo,
		InPartyRoom_InviteSlot,
		InPartyRoom_InviteWait,
		InPartyRoom_InviteCancel,
		InPartyRoom_JoinMember,

		InGachaEffect_SummonFunc,
		InGachaEffect_ItemFunc,
		InGachaEffect10_SummonFunc,
		InGachaEffect_Short_SummonFunc,
		InGachaEffect_Short_ItemFunc,

		InCharacterDetail_CharacterInfoSet,

		CommonChat_SetChatTown,
		CommonChat_SetChatGame,
		CommonChat_InputChannelText,
		CommonChat_InputTownText,
		CommonChat_InputWhisperText,

		InDetailItem_SetItem,
		InDetailItem_SetStackItem,

		InDetailStat_Mine,

		InSort_Costume,
		InSort_Item,
		InSort_Summon,

		InEventView_Now,
		InEventView_Login,
		InEventView_Attendance,
		InEventView_Update,
		InNewUesrEventView_Func,
		InNewUesrEventView_CompleteFunc,

		InFriendView_Info,

		InCharSummonEquipView,

		InInviteView,

		InAdventureRankView_SetFunc,
		InAdventureRankView_UpdateFunc_PVE,
		InAdventureRankView_UpdateFunc_PVP,
		InAdventureRankView_UpdateFunc_MyRank,
		InAdventureRankRewardView_PVP,		//랭크보상(PVE, PVP) 팝업
		InAdventureRankRewardView_PVE,		//랭크보상(PVE, PVP) 팝업

		InAdventurePveUI,

		InAdventurePvpUI_SetView,

		InAdventurePvpUI_HistoryView,
		InAdventurePvpUI_PvpUserView,

		InPvePvpRewardView_PVE,
		InPvePvpRewardView_PVP,

		InGameResult_Friendship,
        InAdventurePveRewardList,

		Container_LimitStoreGacha,
		Container_LoginReward,
		
		InAdventureWave,
		InAdventureWaveRewardView,		//웨이브 보상(PVE) 팝업
		
		Jewel_Management,

		TypeEnd,
	}

	/// <summary>
	/// One back-key close path. m_Keys repeats the dictionary key it is stored under in m_Path, so
	/// RemovePath can delete the entry after finding it by value. m_nInstanceID stops the same
	/// GameObject from being added twice, and m_Func holds the callbacks that RemovePath runs one
	/// per back press.
	/// </summary>
	private struct UIPathInfo
	{
		public int m_Keys;
		public string m_Objectname;
		public int m_nInstanceID;
		public Action[] m_Func;
	}
	#endregion
	
	#region StateInfo
	private static UIStateMachine Instance;

	/// <summary>
	/// Finds the first active UIStateMachine through FindObjectOfType on first use and caches it;
	/// it returns null when there is none. OnDestroy clears the cache so the next access searches
	/// again. Most static helpers below dereference this without checking, so they need a live
	/// machine; only Add, AddPopup and ChangePopupName check for null first.
	/// </summary>
	public static UIStateMachine StaticUIMachine
	{
		get
		{
			if (Instance == null)
			{
				UIStateMachine machine = FindObjectOfType(typeof(UIStateMachine)) as UIStateMachine;
				if (machine == null)
				{
					return null;
				}
				Instance = machine;
			}
			return Instance;
		}
	}
	
	/// <summary>스테이트 맵</summary>
	private Dictionary<eUIState, UIStateActor> m_stateMap = new Dictionary<eUIState, UIStateActor>();

	/// <summary>현재 상태</summary>
	protected UIStateActor m_state;
	/// <summary>현재 상태키</summary>
	private eUIState m_nowUIState;

	/// <summary>
	/// Set by ChangeUIState, forced to TW_Main by StackPop when the window stack empties, and read
	/// by ContainerIngBack to suppress the intro background in the quest state.
	/// </summary>
	public eUIState NowUIStateKey
	{
		get { return m_nowUIState;}
		set {m_nowUIState = value;}
	}

	#endregion

	#region Public Variable
	/// <summary>
	/// Recorded by StackPush and StackPop, and reset to NONE when StackPop leaves the window stack
	/// empty.
	/// </summary>
	public enum eLastStackAction
	{
		NONE,
		PUSH,
		POP,
	}
	#endregion

	#region FadeFunc
	//fade 후 처리 변수
	public delegate void FadeInOutFunc();
	
	public UIRoot 		root;
	public UIPanel		rootPopup;
	public UIPanel		rootEvent;
	public UIPanel		rootPopup_Child;
	public UIPanel		rootEvnet_Child;
	public UIPanel		rootPopupCommon;
	public UIPanel		rootPopupCommon_Child;
	public UICamera		rootCamera;
	
	public UIWidget 	FadeBackWidget;
	public UIWidget FadeWidget;
	public UIWidget FadeEvent;
	public UIWidget FadePageEvent;
	public UIWidget	UIScene_BackIntro;
	[HideInInspector]
	public float fadeT = 3f;
	/// <summary>
	/// Fetched once from the first widget DoFadeIn fades, then reused by later fades. It is enabled
	/// while a fade runs and disabled when the fade ends.
	/// </summary>
	private BoxCollider m_FadeEventCollider;

	/// <summary>
	/// Invoked at the end of every fade. It is not cleared afterwards, so it runs again after each
	/// later fade until it is reassigned.
	/// </summary>
	public FadeInOutFunc fadeFunc;
	#endregion
	
	#region Common
	public CommonSysMsg	SystemMsg;
	public CommonAlramMsg AlramMsg;
	#endregion

	#region 3DObjects
	public GameObject			    UI3DGroupObj;
	[HideInInspector]
	public CommonUI3DGroup	    	m_UI3DGroup;
	#endregion

	public Transform				EffectBackTarget = null;
	public GameObject				EffectBackAnim = null;

	#region SceneRoot
	/// <summary>
	/// Each of these three getters looks up the component on the singleton's GameObject on first
	/// use and caches it in its private field. A missing component returns null and is looked up
	/// again on the next access.
	/// </summary>
	public TownUI TownUI {
		get { 
			if (mTownUI == null )	{
				mTownUI = StaticUIMachine.GetComponent<TownUI>();
				if (mTownUI == null ) {
					return null;
				}
			}
			return mTownUI; }
	}

	public GameUI GameUI {
		get { 
			if (mGameUI == null	)	{
				mGameUI = StaticUIMachine.GetComponent<GameUI>();
				if(mGameUI == null ) {
					return null;
				}
			}
			return mGameUI; }
	}

	public GameUI_Pvp GameUI_PVP {
		get { 
			if (mGameUI_PVP == null	)	{
				mGameUI_PVP = StaticUIMachine.GetComponent<GameUI_Pvp>();
				if(mGameUI_PVP == null ) {
					return null;
				}
			}
			return mGameUI_PVP; }
	}

	private TownUI mTownUI;
	private GameUI mGameUI;
	private GameUI_Pvp mGameUI_PVP;
	
	public HUDText UIHudText;
	public HUDText UICenterHudText;

	public InTownHud TownHUD;
	public InGameHud GameHUD;
	#endregion

	public CommonPopUp	Popup;
	public CommonOptionSet	Option;
	public CommonLoading Loading;
	public CommonTutorial Tutorial;

	#region GameObject Animation
	/// <summary>
	/// Both are fetched lazily from UIScene_BackIntro by ContainerIngBack; BackAnimPlay uses the
	/// Animation.
	/// </summary>
	private Animation	 UIScene_BackIntroAnim		= null;

	private UIPlayAnimation UIPlayAnim = null;
	#endregion

	public GameObject LoadingAni;


#region Windows
	/// <summary>윈도우 맵</summary>
	protected Dictionary<string, UIStateActor> windows = new Dictionary<string, UIStateActor>();

	/// <summary>윈도우 인스턴스 맵</summary>
	protected Dictionary<string, GameObject> windowsInstant = new Dictionary<string, GameObject>();

	/// <summary>윈도우 리소스 맵</summary>
	protected Dictionary<string, GameObject> windowsResource = new Dictionary<string, GameObject>();

	/// <summary>
	/// Popups keyed by GameObject name. ChangePopupName keeps the key equal to the object's name,
	/// and AddPopup destroys a different earlier instance registered under the same name.
	/// </summary>
	private Dictionary<string, GUIPopupWindow> popupWindows = new Dictionary<string, GUIPopupWindow>();

	/// <summary>
	/// Navigation stack of state windows. Its top decides whose particles UIParticleEnableFunc
	/// toggles.
	/// </summary>
	private Stack<UIStateActor> windowStack = new Stack<UIStateActor>();
	/// <summary>
	/// PopupStackPush never adds a popup twice; it compares GameObject instance IDs.
	/// </summary>
	private Stack<GUIPopupWindow> popupStack = new Stack<GUIPopupWindow>();

	private eLastStackAction _laststackState = eLastStackAction.NONE;

	public eLastStackAction lastStackAction
	{
		get { return _laststackState; }
		set { _laststackState = value; }
	}
    #endregion

	public Transform SceneWindowRoot;

	/// <summary>
	/// Back-key paths keyed by rising integers; the highest key is the most recently added path and
	/// is closed first.
	/// </summary>
	private Dictionary<int, UIPathInfo> m_Path = new Dictionary<int,UIPathInfo>();

	/// <summary>
	/// Popup prefabs that ShowPopup instantiates directly and MoveToContentsRoot never reparents.
	/// Both loops stop at the first null slot.
	/// </summary>
	public GameObject[]  PrefabPopups;

	/// <summary>
	/// Toggled by UIParticleEnableFunc only when no window is on the stack.
	/// </summary>
	public GameObject[] m_Particles;

	#region Function

	//현재 UI 상태 변경
	public virtual void CheageMenuState(eUIState state, System.Object arg1 = null, System.Object arg2 = null)
	{
	}
	#endregion

	#region override Function
	/// <summary>
	/// Clearing the static Instance lets StaticUIMachine find a new machine after this one is
	/// destroyed; the cached scene UIs are dropped with it.
	/// </summary>
	protected virtual void OnDestroy()
	{
		mTownUI		= null;
		mGameUI		= null;
		mGameUI_PVP = null;
		Instance	= null;
	}
	#endregion

	#region Function

	/// <summary>
	/// Replaces any actor already stored for key. Passing null only removes the key. The stored
	/// actor gets a back-reference to this machine through SetStateMachine.
	/// </summary>
	public void AddState(eUIState key, UIStateActor stateActor)
	{
		if (m_stateMap.ContainsKey(key))
		{
			m_stateMap.Remove(key);
		}

		if (stateActor != null)
		{
			m_stateMap.Add(key, stateActor);
			m_stateMap[key].SetStateMachine(this);
		}
	}

	//상태 변경
	public void ChangeUIState(eUIState key, UIStateActor value = null)
	{
		// An actor already registered for key takes priority; value is registered only when key
		// has none.
		UIStateActor newState = GetState(key);
		if (newState == null && value != null)
		{
			AddState(key, value);
			newState = value;
		}

		// Runs before the same-state check, so it fires even when the state does not change.
		Active3dObj(key);

		if (newState != null && m_stateMap != null && newState.Equals(m_state) )
			return;

		// The old actor is exited even when no new actor was found, and in that case m_state still
		// points at it. NowUIStateKey takes the actor's own UIStateKey, which need not equal key.
		if (m_state != null) m_state.ExitState();

		if (newState != null)
		{
			m_nowUIState = newState.UIStateKey;
			m_state = newState;
		}
	}

	public UIStateActor GetCurrentState()
	{
		return m_state;
	}

	//현재 State값을 대입
	public void SetCurrentState(UIStateActor val)
	{
		// Replaces the current actor without calling ExitState and without updating NowUIStateKey.
		m_state = val; 
	}

	//State 값 recompose
	public UIStateActor GetState(eUIState key)
	{
		UIStateActor retValue = null;
		if (m_stateMap.TryGetValue(key, out retValue))
		{
			return retValue;
		}
		return null;
	}
	#endregion

	#region Scene Function
	/// <summary>
	/// Fade-in goes from black to clear; bBack picks FadeBackWidget instead of FadeWidget. The
	/// arguments are packed into an object array for DoFadeIn.
	/// </summary>
	public void FadeIn(bool bBack = false)
	{
		System.Object[] obj = new System.Object[2] { true, bBack };
		StartCoroutine(DoFadeIn(obj));
	}
	
	public void FadeOut(bool bBack = false)
	{
		System.Object[] obj = new System.Object[2] { false, bBack };
		StartCoroutine(DoFadeIn(obj));
	}
	
	/// <summary>
	/// Sets the widget color each frame: fade-in lerps black to clear and fade-out clear to black
	/// over fadeT seconds, always starting from the full colour rather than the widget's current
	/// one. For example, with fadeT 3 and a 0.5 s frame, a fade-in first writes alpha 1 - 0.5/3 ≈
	/// 0.83. It then writes the final colour, disables the collider and calls fadeFunc.
	/// </summary>
	private IEnumerator DoFadeIn(System.Object[] value)
	{
		bool bFadeIn = (bool)value[0];
		bool bBack = (bool)value[1];
		
		UIWidget widget = null;
		if (bBack == true)
		{
			widget = FadeBackWidget;
		}
		else
		{
			widget = FadeWidget;
		}
		
		float currentTime = 0f;
		if (widget.gameObject.activeSelf == false)
		{
			widget.gameObject.SetActive(true);
		}
		if (m_FadeEventCollider == null)
		{
			m_FadeEventCollider = widget.GetComponent<BoxCollider>();
		}

		m_FadeEventCollider.enabled = true;
		
		Color colorLerp;
		while (true)
		{
			currentTime += Time.deltaTime;
			if (bFadeIn == true)
			{
				// If the widget is already fully clear, the loop ends at once with no animated
				// frame; the fade-out branch does the same for black.
				if (widget.color == Color.clear)
				{
					colorLerp = Color.clear;
					break;
				}
				else	//widget.color != Color.clear
				{
					colorLerp = Color.Lerp(Color.black, Color.clear, currentTime / fadeT);
					// Color.Lerp clamps t to 1, so alpha reaches exactly 0 once currentTime passes
					// fadeT.
					if (colorLerp.a <= 0)
					{
						break;
					}
				}
			}
			else
			{
				if (widget.color == Color.black)
				{
					colorLerp = Color.black;
					break;
				}
				else	//widget.color != Color.black
				{
					colorLerp = Color.Lerp(Color.clear, Color.black, currentTime / fadeT);
					if (colorLerp.a >= 1)
					{
						break;
					}
				}
			}
			
			// A hard limit of 3 seconds, independent of fadeT, that snaps to the target colour.
			if (currentTime > 3f)
			{
				if (bFadeIn == true)
				{
					colorLerp = Color.clear;
				}
				else
				{
					colorLerp = Color.black;
				}
				break;
			}
			
			widget.color = colorLerp;
			yield return null;
		}

		// Every break path leaves colorLerp holding the target or last colour, so the widget ends
		// on it.
		widget.color = colorLerp;

		m_FadeEventCollider.enabled = false;

		if (fadeFunc != null)
		{
			fadeFunc.Invoke();
		}
	}
	
	/// <summary>
	/// Sets FadeWidget instantly, without touching the collider or running fadeFunc.
	/// </summary>
	public void BlackScreen(bool bBlack = true)
	{
		if (bBlack == true)
		{
			FadeWidget.color = Color.black;
		}
		else
		{
			FadeWidget.color = Color.clear;
		}
	}
	
	/// <summary>
	/// Resets the dim (FadeBackWidget transparent and hidden) and hides the intro object, then,
	/// when isActive is true, restarts BackAnimPlay. The intro is never replayed in the TW_Quest
	/// state.
	/// </summary>
	public void ContainerIngBack(bool isActive, float waitT = 0.1f)
	{
		if (UIScene_BackIntro == null)
		{
			return;
		}
		
		if (UIScene_BackIntroAnim == null)
		{
			UIScene_BackIntroAnim = UIScene_BackIntro.GetComponent<Animation>();
		}
		if (UIPlayAnim == null)
		{
			UIPlayAnim = UIScene_BackIntro.GetComponent<UIPlayAnimation>();
		}
		FadeBackWidget.color = new Color(0f, 0f, 0f, 0f);
		NGUITools.SetActive(FadeBackWidget.gameObject, false);
		//초대랑 퀘스트 정보 있을 시 미출력
		if (StaticUIMachine.NowUIStateKey == eUIState.TW_Quest )
		{
			isActive = false;
		}

		NGUITools.SetActive(UIScene_BackIntro.gameObject, false);
		
		if (isActive == true)
		{
			// BackAnimPlay is started by name because StopCoroutine with a string only stops
			// coroutines started with the same string, so any earlier run is cancelled first.
			StopCoroutine("BackAnimPlay");
			StartCoroutine("BackAnimPlay", waitT);
		}
	}
	
	/// <summary>
	/// Activates the intro object, then tries each frame to play its default clip until
	/// Animation.Play returns true. After that it dims the screen with FadeBackWidget at half
	/// alpha.
	/// </summary>
	private IEnumerator BackAnimPlay(float waitT)
	{
		UIScene_BackIntro.gameObject.SetActive(true);
		
		do
		{
			yield return null;
		}
		while (!UIScene_BackIntroAnim.Play(UIScene_BackIntroAnim.clip.name));
		FadeBackWidget.color = new Color(0f, 0f, 0f, 0.5f);
		FadeBackWidget.gameObject.SetActive(true);
	}
	#endregion

	#region Path 관리
	/// <summary>
	/// Registers Obj's close callbacks as the newest back-key path. The first path gets key 0.
	/// After that, an object whose instance ID is already present is ignored, and a new one gets
	/// the highest key plus one; for keys {0, 1, 4} the new key is 5, and gaps left by removals are
	/// never reused.
	/// </summary>
	public void AddPath(GameObject Obj, params Action[] CloseFunc)
	{
		UIPathInfo PathInfo = new UIPathInfo();
		PathInfo.m_Objectname = Obj.name;
		PathInfo.m_nInstanceID = Obj.GetInstanceID();
		PathInfo.m_Func = CloseFunc;

		if (m_Path.Count == 0)
		{
			PathInfo.m_Keys = 0;
			m_Path.Add(0, PathInfo);
			return;
		}

		int nIndex = m_Path.Values.ToList().FindIndex(x => x.m_nInstanceID == Obj.GetInstanceID());
		if (nIndex > -1)
		{
			return;
		}

		//key 내림차순 정렬
		int[] keydata = new int[m_Path.Count];
		m_Path.Keys.CopyTo(keydata, 0);
		// Descending order puts the highest key at index 0.
		Array.Sort(keydata, delegate(int x, int y) { return y.CompareTo(x); });

		PathInfo.m_Keys = keydata[0] + 1;
		m_Path.Add(keydata[0] + 1, PathInfo);
	}
	
	/// <summary>
	/// With Obj, drops that object's path without running its callbacks. Without Obj it acts as a
	/// back press: it runs the first non-null callback of the newest path, clears that slot, and
	/// deletes the path once every slot is null, so a path with three callbacks takes three
	/// presses. With no paths, an explicit Obj is ignored; a back press opens a quit prompt in
	/// login or town mode, or otherwise handles the in-game exit.
	/// </summary>
	public void RemovePath(GameObject Obj = null)
	{
		if (m_Path.Count == 0)
		{
			if (Obj != null)
			{
				return;
			}
						
			// The yes button calls GameQuitFunc; the login and town prompts differ only in their
			// localization table.
			if (ZenriMexMgr.ModeID == ClientMode.Login)
			{
				CommonPopUp.PopupSet PopSet = new CommonPopUp.PopupSet();
				PopSet.TitleText = LocalizeArdor.GetUIString("GAME_QUIT_TITLE", "UI_ST_LOGIN");
				PopSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST_LOGIN");
				PopSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST_LOGIN");
				PopSet.RightFunc = GameQuitFunc;

				Popup.NormalPopupSet(PopSet, LocalizeArdor.GetUIString("GAME_QUIT_INFO", "UI_ST_LOGIN"));
			}
			else if (ZenriMexMgr.ModeID == ClientMode.InTown)
			{
				CommonPopUp.PopupSet PopSet = new CommonPopUp.PopupSet();
				PopSet.TitleText = LocalizeArdor.GetUIString("GAME_QUIT_TITLE", "UI_ST");
				PopSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
				PopSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
				PopSet.RightFunc = GameQuitFunc;
				
				Popup.NormalPopupSet(PopSet, LocalizeArdor.GetUIString("GAME_QUIT_INFO", "UI_ST"));
			}
			else
			{

				//게임 도중 종료시 던전타입을 체크해서 해당광장으로 
				switch (ZenriMexMgr.gameOpenType)
				{
				case eGameOpenType.BossGame:
					// Difficulty picks the single or multi town view; any other difficulty leaves
					// m_eShowTownView as it was.
					switch (ZenriMexMgr.gameDiffType)
					{
					case eGameDifficultyType.Easy:
						GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.BossSingle;
						break;
					case eGameDifficultyType.Normal:
						GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.BossMulti;
						break;
					}
					break;
				case eGameOpenType.Week:
					switch (ZenriMexMgr.gameDiffType)
					{
					case eGameDifficultyType.Easy:
						GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.DaySingle;
						break;
					case eGameDifficultyType.Normal:
						GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.DayMulti;
						break;
					}
					break;
				case eGameOpenType.ScenarioGame:
					GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.SingleAct;
					break;
				case eGameOpenType.PVE:
					GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.PVE;
					break;
				case eGameOpenType.PVP:
					GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.PVP;
					break;
				}

				// Multiplayer games open the option screen instead of pausing. Single games pause
				// through the PVP or the regular button manager.
				if (ZenriMexMgr.isMultiGame)
				{
					GameUI.GameBtnMgr.GotoOption();
				}
				else
				{
					if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
						GameUI.GameBtnMgr.OnPause();
					else
						GameUI_PVP.BtnMgr.OnPause();
				}
			}
			
			return;
		}
		
		if (Obj != null)
		{
			int nIndex = m_Path.Values.ToList().FindIndex(x => x.m_nInstanceID == Obj.GetInstanceID());
			if (nIndex > -1)
			{
				// The index is a position in the value list, not a key, so removal uses the stored
				// m_Keys.
				m_Path.Remove(m_Path.Values.ToList()[nIndex].m_Keys);
			}

			return;
		}
		
		
		
		//key 내림차순 정렬
		int[] keydata = new int[m_Path.Count];
		m_Path.Keys.CopyTo(keydata, 0);
		Array.Sort(keydata, delegate(int x, int y) { return y.CompareTo(x); });
		
		int KeyMaxValue = keydata[0];
		
		UIPathInfo PathInfo =  m_Path[KeyMaxValue];
		int ObjIstanceID = PathInfo.m_nInstanceID;
		Action[] Func = PathInfo.m_Func;
		
		// Only one callback runs per call: the first non-null slot is invoked and then nulled, so
		// the next press moves on to the following slot.
		for (byte i = 0; i < Func.Length; i++ )
		{
			if (Func[i] != null)
			{
				Func[i]();
				Array.Clear(Func, i, 1);
				
				int nIndex = Array.FindIndex(Func, x => x != null);
				
				if (nIndex < 0)
				{
					m_Path.Remove(KeyMaxValue);
				}
				return;
			}
		}
	}

	/// <summary>
	/// Reacts on the frame Escape is released and does nothing while a tutorial is playing or
	/// matching is in progress.
	/// </summary>
	private void BackKeyFunc()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if ((bool)MyQuestMgr.Instance && MyQuestMgr.Instance.NowTutorialPlaying)	return;
			//튜토리얼은 닫기 제외

			if ((ZenriMexMgr.gameOpenType == eGameOpenType.TutorialGame))	return;//튜토리얼일 때

			if ((bool)cPersistData.Instance.bMatching)	return;//매칭 상태일 때

			RemovePath();
		}
	}

	private void GameQuitFunc()
	{
		UnityEngine.Application.Quit();
	}

	/// <summary>
	/// When the child panels are not assigned, index 1 is taken because GetComponentsInChildren
	/// lists the root's own panel first; each root needs at least one nested panel. bMatching is
	/// reset so the back key is not blocked from an earlier scene.
	/// </summary>
	protected virtual void Start()
	{
		if (rootPopup != null && rootPopup_Child == null)
		{
			rootPopup_Child = rootPopup.GetComponentsInChildren<UIPanel>(true)[1];
		}
		
		if (rootEvent != null && rootEvnet_Child == null)
		{
			rootEvnet_Child = rootEvent.GetComponentsInChildren<UIPanel>(true)[1];
		}

		cPersistData.Instance.bMatching = false;
	}

	#endregion
	
	#region Main Update

	//update function
	protected virtual void Update()
	{
		// Only the root's layer number is compared. Whenever it differs, the whole subtree,
		// inactive children included, is set to the named layer again.
		if (rootPopup != null && rootPopup.gameObject.layer != 20)
		{
			ChangeLayersRecursively(rootPopup.transform, "UIPopup");
		}
		if (rootEvent != null && rootEvent.gameObject.layer != 19)
		{
			ChangeLayersRecursively(rootEvent.transform, "UIEvent");
		}
		
		// Ticks the current actor before the back key is handled in the same frame.
		if (m_state)
			m_state.UpdateState();
		
		BackKeyFunc();
	}
	#endregion
	
	/// <summary>
	/// GetComponentsInChildren with true also returns trans itself and inactive descendants, so
	/// every object in the hierarchy is set to the layer.
	/// </summary>
	public static void ChangeLayersRecursively(Transform trans, string name)
	{
		trans.gameObject.layer = LayerMask.NameToLayer(name);
		Transform[] aTransform;
		aTransform = trans.GetComponentsInChildren<Transform>(true);
		
		foreach(Transform t in aTransform)	{
			t.gameObject.layer = LayerMask.NameToLayer(name);
		}
	}
	
	/// <summary>
	/// Moves current under root and immediately destroys its former parent, along with anything
	/// else still under it. Nothing moves for an object named like a popup prefab, when root is
	/// missing, or when it is already under root; a null slot in PrefabPopups also ends the method
	/// without moving anything.
	/// </summary>
	public void MoveToContentsRoot(Transform root, Transform current)
	{
		//Popup 이면 move 하지 않는다.
		for (int i = 0; i < StaticUIMachine.PrefabPopups.Length; ++i)
		{
			if (null == StaticUIMachine.PrefabPopups[i])	return;
			if (StaticUIMachine.PrefabPopups[i].name == current.gameObject.name)	return;
		}
		
		//안전을 위해서 추가.
		if (!root)	return;
		
		if (current.parent != null && current.parent == root)	return;
		
		GameObject msg = null;
		if (current.parent != null)
		{
			msg = current.parent.gameObject;
		}
		// Reparenting comes first so current is no longer a child when its old parent is
		// destroyed.
		current.parent = root;
		
		if (msg != null)
		{
			DestroyImmediate(msg);
		}
	}

	#region Scene Control

	/// <summary>
	/// Polls the window registry every frame for up to 3 seconds while the instantiated window
	/// registers itself. On success it hides Loading, calls TownMainUIExit and enters the window.
	/// If nothing registers in time it ends without entering, and Loading is left as it was.
	/// </summary>
	public static IEnumerator DelayedShowWindow(string windowName, eUIState key, System.Object arg1, System.Object arg2)
	{
		//달리기때만 해도 loading창이 여는 경우가 있으므로 3초동안 찾아봄
		var window = Find(windowName);
		float tryTime = Time.time;
		while (window == null && (Time.time - tryTime < 3f))
		{
			window = Find(windowName);
			yield return null;
		}
		
		if (window != null)
		{
			NGUITools.SetActive(StaticUIMachine.Loading.gameObject, false);
			
			StaticUIMachine.TownMainUIExit();
			window.EnterState(key, arg1, arg2);
		}
	}

	public static UIStateActor Find(string name)
	{
		if (!StaticUIMachine.windows.ContainsKey(name))	return null;

		return StaticUIMachine.windows[name];
	}

	/// <summary>
	/// A new name is simply added. For an existing name, a different window destroys the stored
	/// GameObject and takes its place; re-adding the same window only reassigns it.
	/// </summary>
	public static void AddPopup(string windowName, GUIPopupWindow window)
	{
		if (StaticUIMachine == null)
			return;

		if (!StaticUIMachine.popupWindows.ContainsKey(windowName))
		{
			StaticUIMachine.popupWindows.Add(windowName, window);
		}
		else
		{
			if( window != StaticUIMachine.popupWindows[windowName] )
				DestroyImmediate(StaticUIMachine.popupWindows[windowName].gameObject);
			StaticUIMachine.popupWindows[windowName] = window;
		}
	}

	public virtual void SetObjClass(string windowName, GUIPopupWindow obj)
	{

	}

	#region stack

	public static bool IsContained(UIStateActor window)
	{
		return StaticUIMachine.windowStack.Contains(window);
	}

	public static int StackCount
	{
		get { return StaticUIMachine.windowStack.Count; }
	}

	public static void StackClear()
	{
		StaticUIMachine.windowStack.Clear();
		StaticUIMachine.popupStack.Clear();
	}

	public static UIStateActor StackPeek()
	{
		if (StaticUIMachine.windowStack.Count > 0)
		{
			return StaticUIMachine.windowStack.Peek();
		}
		return null;
	}

	/// <summary>
	/// No duplicate check, so the same window can be pushed more than once.
	/// </summary>
	public static void StackPush(UIStateActor window)
	{
		StaticUIMachine.lastStackAction = UIStateMachine.eLastStackAction.PUSH;
		StaticUIMachine.windowStack.Push(window);
	}

	/// <summary>
	/// Stack&lt;T&gt;.Pop throws when the stack is empty, so callers must push first. Emptying the
	/// stack only resets the key and action; no actor is exited or entered.
	/// </summary>
	public static void StackPop()
	{
		StaticUIMachine.lastStackAction = UIStateMachine.eLastStackAction.POP;
		StaticUIMachine.windowStack.Pop();

		//스택이 더 안잡혀 있음 강제로 타운메인으로 가도록 스테이트 체인지
		if (StaticUIMachine.windowStack.Count == 0)
		{
			StaticUIMachine.NowUIStateKey = eUIState.TW_Main;
			StaticUIMachine.lastStackAction = (UIStateMachine.eLastStackAction.NONE);
		}
	}

	public static GUIPopupWindow PopupStackPeek()
	{
		if (StaticUIMachine.popupStack.Count > 0)
		{
			return StaticUIMachine.popupStack.Peek();
		}
		return null;
	}

	/// <summary>
	/// Particles are hidden before the duplicate check, so even a repeated push turns them off.
	/// </summary>
	public static void PopupStackPush(GUIPopupWindow window)
	{
		StaticUIMachine.UIParticleEnableFunc(false);

		foreach (GUIPopupWindow popup in StaticUIMachine.popupStack)
		{
			if (popup.gameObject.GetInstanceID() == window.gameObject.GetInstanceID())
			{
				return;
			}
		}

		StaticUIMachine.popupStack.Push(window);
	}

	/// <summary>
	/// Destroyed entries are skipped. activeSelf ignores the parents, so a popup under an inactive
	/// root still counts as shown.
	/// </summary>
	public static bool IsPopupWindowShow
	{
		get {	
			foreach (GUIPopupWindow popup in StaticUIMachine.popupWindows.Values)
			{
				if (popup == null)
					continue;

				if (popup.gameObject.activeSelf)
					return true;
			}

			return false;
		}
	}

	public static bool IsActivePopupWindow(string name)
	{
		if (!StaticUIMachine.popupWindows.ContainsKey(name))	return false;
		
		return StaticUIMachine.popupWindows[name].gameObject.activeSelf;
	}

	/// <summary>
	/// Particles come back only when the last popup closes; popping an empty stack throws.
	/// </summary>
	public static void PopupStackPop()
	{
		StaticUIMachine.popupStack.Pop();
		if (StaticUIMachine.popupStack.Count == 0)
		{
			StaticUIMachine.UIParticleEnableFunc(true);
		}
	}
    #endregion

	/// <summary>
	/// Unlike AddPopup, an existing entry's GameObject is always destroyed, even when the same
	/// window is added again.
	/// </summary>
	public static void Add(string windowName, UIStateActor window)
	{
		if (StaticUIMachine == null)
			return;

		if (!StaticUIMachine.windows.ContainsKey(windowName))
		{
			StaticUIMachine.windows.Add(windowName, window);
		}
		else
		{
			DestroyImmediate(StaticUIMachine.windows[windowName].gameObject);
			StaticUIMachine.windows[windowName] = window;
		}
	}

	/// <summary>
	/// Unregisters the window without destroying it.
	/// </summary>
	public static void Del(string windowName)
	{
		if (StaticUIMachine.windows.ContainsKey(windowName))
		{
			StaticUIMachine.windows.Remove(windowName);
		}
	}

	/// <summary>
	/// Toggles the top window's particles when a window is stacked, otherwise this machine's own. A
	/// stacked window with no particles leaves the machine's particles untouched.
	/// </summary>
	private void UIParticleEnableFunc(bool enable)
	{
		if (StackPeek() != null)
		{
			if (StackPeek().m_Particles == null || StackPeek().m_Particles.Length == 0)
			{
				return;
			}

			for (byte i = 0; i < StackPeek().m_Particles.Length; i++)
			{
				StackPeek().m_Particles[i].SetActive(enable);
			}
		}
		else
		{
			if (m_Particles == null || m_Particles.Length == 0)
			{
				return;
			}

			for (byte i = 0; i < m_Particles.Length; i++)
			{
				m_Particles[i].SetActive(enable);
			}
		}
	}

	public static void RemovePopup(string windowName)
	{
		if (StaticUIMachine.popupWindows.ContainsKey(windowName))
		{
			StaticUIMachine.popupWindows.Remove(windowName);
		}
	}

	public static GUIPopupWindow FindPopup(string name)
	{
		if (!StaticUIMachine.popupWindows.ContainsKey(name))	return null;
		
		return StaticUIMachine.popupWindows[name];
	}

	/// <summary>
	/// A registered popup is shown directly. Otherwise a matching prefab in PrefabPopups is reused
	/// from a child of createPos with that name, or instantiated under createPos, then registered
	/// and shown immediately. With no matching prefab, an async load starts and null is returned; a
	/// null slot returns null before that fallback.
	/// </summary>
	public static GUIPopupWindow ShowPopup(string popupName, Transform createPos, int type = -1, System.Object arg1 = null, System.Object arg2 = null, System.Object arg3 = null, float localPositionZ = 0)
	{
		GUIPopupWindow popup = FindPopup(popupName);

		if (popup == null)
		{
			for(int i = 0; i < StaticUIMachine.PrefabPopups.Length; ++i)
			{
				if(null == StaticUIMachine.PrefabPopups[i])	{
					return null;
				}

				if(StaticUIMachine.PrefabPopups[i].name == popupName)
				{
					GameObject goPrif = null;
					Transform tPopup = createPos.FindChild(popupName);
					if (tPopup != null)
					{
						goPrif = tPopup.gameObject;
					}
					else
					{
						goPrif = NGUITools.AddChild(createPos.gameObject, StaticUIMachine.PrefabPopups[i]);
					}
					
					GUIPopupWindow popupPref = goPrif.GetComponent<GUIPopupWindow>();
					// Sets the object's name to the prefab name and registers it under that name,
					// so later FindPopup calls find this instance.
					ChangePopupName(popupPref, StaticUIMachine.PrefabPopups[i].name);
					popupPref.ShowWindow(type, arg1, arg2, arg3, localPositionZ);
					
					return popupPref;
				}
			}
			
			StaticUIMachine.StartCoroutine(AsyncPopupPrefLoad(popupName, type, arg1, arg2, arg3, localPositionZ));
			return null;
		}
		else
		{
			popup.ShowWindow(type, arg1, arg2, arg3, localPositionZ);
			return popup;
		}
	}

	protected virtual void Active3dObj(eUIState state)
	{
	}

	/// <summary>
	/// Drops the entry under the object's current name, renames the object, then stores it under
	/// the new name, overwriting any popup already there without destroying it.
	/// </summary>
	public static void ChangePopupName(GUIPopupWindow popup, string newName)
	{
		if (StaticUIMachine != null)
		{
			StaticUIMachine.popupWindows.Remove(popup.gameObject.name);
			popup.gameObject.name = newName;
			
			if (StaticUIMachine.popupWindows.ContainsKey(newName))
			{
				StaticUIMachine.popupWindows[newName] = popup;
			}
			else
			{
				StaticUIMachine.popupWindows.Add(newName, popup);
			}
		}
	}

	/// <summary>
	/// Loads the prefab, caches only the first loaded asset per name, and instantiates it at the
	/// origin. InitPref does not register popups, so DelayedShowPopupWindow shows one only if it
	/// has been added to popupWindows under popupName by then.
	/// </summary>
	private static IEnumerator AsyncPopupPrefLoad(string popupName, int type, System.Object arg1, System.Object arg2, System.Object arg3, float localPositionZ)
	{
		ResourceRequest async = cAssetCacheManager.Instance.AsyncPrefSceneLoad(popupName);
		while (!async.isDone)
		{
			yield return null;
		}
		
		GameObject goPrif = async.asset as GameObject;
		if (goPrif == null)
		{
			yield break;
		}
		
		if (!StaticUIMachine.windowsResource.ContainsKey(popupName))
		{
			StaticUIMachine.windowsResource.Add(popupName, goPrif);
		}

		if (InitPref(popupName, goPrif) == null)
		{
			yield break;
		}
		
		yield return StaticUIMachine.StartCoroutine(DelayedShowPopupWindow(popupName, type, arg1, arg2, arg3, localPositionZ));
	}

	public static IEnumerator DelayedShowPopupWindow(string windowName, int type, System.Object arg1, System.Object arg2, System.Object arg3, float localPositionZ)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();//2프레임이상 기다려야 텍스트가 바로 안뜸
		
		// Looked up once after the waits, with no retry unlike DelayedShowWindow.
		GUIPopupWindow popup = FindPopup(windowName);

		if (popup != null)
		{
			popup.ShowWindow(type, arg1, arg2, arg3, localPositionZ);
		}
	}

	/// <summary>
	/// windowName is both the registry key and the resource name loaded when no window is
	/// registered. A registered window is entered at once after TownMainUIExit; otherwise Loading
	/// is shown during the async load.
	/// </summary>
	public static void Show(eUIState key, string windowName, System.Object arg1 = null, System.Object arg2 = null, bool loadOnMainLobby = false)
	{
        UIStateActor window = Find(windowName);

        if (window == null)  //리소스 파일로 찾는다.
        {
			if (!StaticUIMachine.Loading.gameObject.activeSelf)
			{
				NGUITools.SetActive(StaticUIMachine.Loading.gameObject, true);
			}
            StaticUIMachine.StartCoroutine(AsyncPrefLoad(windowName, key, arg1, arg2));
        }
        else
        {
			StaticUIMachine.TownMainUIExit();

            window.EnterState(key, arg1, arg2);
        }
	}

    /// <summary>
    /// Loads windowName additively as a scene, then polls for its window like AsyncPrefLoad does.
    /// </summary>
    static IEnumerator AsyncSceneLoad(string windowName, eUIState key, System.Object arg1 = null, System.Object arg2 = null)
    {
		AsyncOperation async = cAssetCacheManager.Instance.AdditiveAsyncSceneLoad(windowName);
        while (!async.isDone)
        {
            yield return null;
        }
		yield return StaticUIMachine.StartCoroutine(DelayedShowWindow(windowName, key, arg1, arg2));
    }

    static IEnumerator AsyncPrefLoad(string windowName, eUIState key, System.Object arg1 = null, System.Object arg2 = null)
    {
		ResourceRequest async = cAssetCacheManager.Instance.AsyncPrefSceneLoad(windowName);
        while (!async.isDone)
        {
            yield return null;
        }

        GameObject goPrif = async.asset as GameObject;
        // A failed load stops here, leaving the Loading object that Show activated.
        if (goPrif == null)
        {
            yield break;
        }

		if (!StaticUIMachine.windowsResource.ContainsKey(windowName))
        {
			StaticUIMachine.windowsResource.Add(windowName, goPrif);
        }

        if (InitPref(windowName, goPrif) == null)
        {
            yield break;
        }

		yield return StaticUIMachine.StartCoroutine(DelayedShowWindow(windowName, key, arg1, arg2));
    }

    /// <summary>
    /// Instantiates at the origin and then copies the prefab's localPosition; with no parent this
    /// equals its world position. Only the first instance per name is recorded, and later instances
    /// under the same name are not tracked.
    /// </summary>
    static GameObject InitPref(string windowName, GameObject goPrif)
    {
        GameObject obj = Instantiate(goPrif, Vector3.zero, Quaternion.identity) as GameObject;
        obj.transform.localPosition = goPrif.transform.localPosition;
		if (!StaticUIMachine.windowsInstant.ContainsKey(windowName))
        {
			StaticUIMachine.windowsInstant.Add(windowName, obj);
        }

        return obj;
    }

    /// <summary>
    /// Destroys the tracked instance, forces a garbage collection and Resources.UnloadUnusedAssets,
    /// then drops the entry. An entry whose object is already destroyed stays in the map.
    /// </summary>
    static void DestroyPref(string windowName)
    {
        if (string.IsNullOrEmpty(windowName) == true)
            return;

		if (StaticUIMachine.windowsInstant.ContainsKey(windowName))
        {
			GameObject obj = StaticUIMachine.windowsInstant[windowName];
            if (obj != null)
            {
				Destroy(obj);
				obj = null;
				System.GC.Collect();
				Resources.UnloadUnusedAssets();

				StaticUIMachine.windowsInstant.Remove(windowName);
            }
        }
    }

    /// <summary>
    /// The instance is destroyed before its cached prefab is handed to cAssetCacheManager for
    /// unloading and removed from windowsResource.
    /// </summary>
    public static void DestroyScene(string windowName)
    {
		if (string.IsNullOrEmpty(windowName) == true)
			return;

        DestroyPref(windowName);

		if (StaticUIMachine.windowsResource.ContainsKey(windowName))
        {
			GameObject obj = StaticUIMachine.windowsResource[windowName];
            if (obj != null)
            {
				StaticUIMachine.StartCoroutine(cAssetCacheManager.Instance.UnloadPrefSceneLoad(obj));
                StaticUIMachine.windowsResource.Remove(windowName);
            }
        }
    }

	/// <summary>
	/// Called just before a window is entered, both directly in Show and after a delayed load.
	/// </summary>
	protected virtual void TownMainUIExit()
	{
	}
    #endregion 
}

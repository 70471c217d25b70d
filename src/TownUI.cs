/*
 * Runs the town screen as a UIStateMachine subclass. Awake darkens the screen, sends the
 * login-complete call once per process, resets the credit title and chat text, and enters the main
 * town view. Start reports that the level has loaded, applies the graphics and vsync options, and
 * loads the Inven scene additively. CheageMenuState sends menu states to container windows, and
 * any other state returns to the main view. The class also caches summon illustration animations
 * keyed by their File5 value, and it runs the matching popups, whose countdown coroutines share
 * one StringBuilder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenriMex;
using ProtoData;
using SmoothMoves;
using UnityEngine;

public class TownUI : UIStateMachine
{
	public InTownUserInfo UserInfo;

	public InTownBtnMgr TownBtnMgr;

	public TownCredit CommonCredit;

	[HideInInspector]
	public TownInven CommonInven;

	public CommonChat ChatInfo;

	[HideInInspector]
	public InDungeonView m_DGView;

	[HideInInspector]
	public InDetailSummon m_DetailSum;

	[HideInInspector]
	public InDetailItem m_DetailItem;

	[HideInInspector]
	public InGachaEffect m_GachaEffect;

	[HideInInspector]
	public InGacha10Effect m_Gacha10Effect;

	[HideInInspector]
	public InFriendCommon m_CommonFriend;

	[HideInInspector]
	public InAttendance m_Attendance;

	public GameObject LvUpObj;

	public GameObject m_GuerillaFx;

	/// <summary>
	/// Reads through to the cPersistData singleton on every access, so it always reflects what is
	/// stored there; this class never writes it.
	/// </summary>
	public cPersistData.GurelliaInfo GurelliaEventInfo => cPersistData.Instance.m_GurelliaEventInfo;

	public InTownSysBtnMgr m_SysBtns;

	public UISprite rootEventForward;

	[HideInInspector]
	public Container_Store.eStoreState StoreState = Container_Store.eStoreState.Cash;

	[HideInInspector]
	public Container_SumMgr.eSumMgrState SumMgrState;

	[HideInInspector]
	public Summons SumMgrTarget;

	[HideInInspector]
	public int CharMgrSPos;

	[HideInInspector]
	public bool m_bDungeonStoreSet;

	[HideInInspector]
	public bool m_bPVPSet;

	[HideInInspector]
	public bool m_bPVESet;

	[HideInInspector]
	public bool m_bWAVESet;

	[HideInInspector]
	public bool m_bOpenPveMainUI;

	public Transform BoneAnchorPos;

	private List<GameObject> m_ItemObj = new List<GameObject>();

	private int m_nAttendCount = -1;

	private string m_nAttendRewardList = string.Empty;

	/// <summary>
	/// Keyed by the summon's File5 value, not by the summon index, so summons that share a File5
	/// value share one instance.
	/// </summary>
	private Dictionary<int, BoneAnimation> m_BoneAnimMap = new Dictionary<int, BoneAnimation>();

	[HideInInspector]
	public eUIState CurUIState;

	public bool m_Init;

	public UIWidget[] Widget_Other;

	/// <summary>
	/// Shared by AskBotJoin, MultiMatchingPopup and both countdown coroutines; each caller resets
	/// Length to 0 before appending, and each popup stops the other countdown before it starts its
	/// own.
	/// </summary>
	private StringBuilder m_strBuilder = new StringBuilder();

	private void Awake()
	{
		BlackScreen(true);
		// OptionMgr.GuerillaCall is static, so the login-complete call goes out only on the first
		// town load, not on later returns to town.
		if (!OptionMgr.GuerillaCall)
		{
			ArdorServerCaller.Instance.C2S_LoginComplete();
			OptionMgr.GuerillaCall = true;
		}
		CommonCredit.TitleSet(false, string.Empty);
		TownBtnMgr = GetComponent<InTownBtnMgr>();
		TownBtnMgr.ChatTextSet(string.Empty);
		// TW_Main falls into the default branch of CheageMenuState, which calls ChangeUIState and
		// TownMainUIEnter, so the town widgets are active before Start runs.
		CheageMenuState(eUIState.TW_Main);
		if (MyQuestMgr.Instance != null)
		{
			MyQuestMgr.Instance.SetTownSceneStartCheck();
		}
		// Creates the TW01 camera only if none exists yet, because the persistent data outlives
		// this scene.
		if (cPersistData.Instance.TW01Camera == null)
		{
			cPersistData.Instance.SetTW01();
		}
	}

	protected override void Start()
	{
		// The level-load-end call is sent only in InTown mode.
		if (ZenriMexMgr.ModeID == ClientMode.InTown)
		{
			ZenriMex.ArdorServerCaller.Instance.C2S_LevelLoadEnd();
		}
		base.Start();
		ChangeUIState(eUIState.TW_Main);
		TownBtnMgr.TownMenuOpen(false);
		// OptionGraphicSet 0 selects Good, 1 selects Simple, and any other value selects Fast.
		if (OptionMgr.OptionGraphicSet == 0)
		{
			QualitySettings.currentLevel = QualityLevel.Good;
		}
		else if (OptionMgr.OptionGraphicSet == 1)
		{
			QualitySettings.currentLevel = QualityLevel.Simple;
		}
		else
		{
			QualitySettings.currentLevel = QualityLevel.Fast;
		}
		// Passed straight through; Unity treats 0 as vsync off and 1 to 4 as the number of vblanks
		// to wait per frame.
		QualitySettings.vSyncCount = OptionMgr.OptionSpeedSet;
		cAssetCacheManager.Instance.AdditiveSceneLoad("Inven");
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Container states call Show with the window name. Only Character, SummonMgr, World, PVPSet
	/// and JewelEquip forward arg1, and only World and PVPSet also forward arg2. Any state not
	/// listed, such as TW_Main, goes back to the main town view.
	/// </summary>
	public override void CheageMenuState(eUIState state, object arg1 = null, object arg2 = null)
	{
		switch (state)
		{
		case eUIState.TW_Character:
			Show(state, "Container_Character", arg1);
			break;
		case eUIState.TW_SummonMgr:
			Show(state, "Container_Summon", arg1);
			break;
		case eUIState.TW_Store:
			Show(state, "Container_Store");
			break;
		case eUIState.TW_Quest:
			Show(state, "Container_Quest");
			break;
		case eUIState.TW_World:
			Show(state, "Container_WorldMap", arg1, arg2);
			break;
		case eUIState.TW_Post:
			Show(state, "Container_Post");
			break;
		case eUIState.TW_FRIEND:
			Show(state, "Container_Friend");
			break;
		case eUIState.TW_SumBook:
			Show(state, "Container_Challenge");
			break;
		case eUIState.TW_Daily:
			Show(state, "Container_DailyMission");
			break;
		case eUIState.TW_Library:
			Show(state, "Container_Library");
			break;
		case eUIState.TW_PVPSet:
			Show(state, "Container_PvpSet", arg1, arg2);
			break;
		case eUIState.Common_Story:
			UIStateMachine.Show(eUIState.Common_Story, "Container_Story");
			break;
		case eUIState.TW_Jewel:
			Show(state, "Container_JewelManagement");
			break;
		case eUIState.TW_JewelEquip:
			Show(state, "Container_JewelEquip", arg1);
			break;
		default:
			ChangeUIState(state);
			TownMainUIEnter();
			break;
		}
	}

	/// <summary>
	/// Full-screen containers hide the 3D town root. Every other state, including TW_Quest,
	/// TW_Jewel, TW_JewelEquip and Common_Story, falls to default and shows it.
	/// </summary>
	protected override void Active3dObj(eUIState state)
	{
		switch (state)
		{
		case eUIState.TW_Store:
		case eUIState.TW_Character:
		case eUIState.TW_SummonMgr:
		case eUIState.TW_World:
		case eUIState.TW_Post:
		case eUIState.TW_FRIEND:
		case eUIState.TW_SumBook:
		case eUIState.TW_Daily:
		case eUIState.TW_Library:
		case eUIState.TW_PVPSet:
			StartCoroutine(AsyncSetActiveTW01Root(false));
			break;
		default:
			StartCoroutine(AsyncSetActiveTW01Root(true));
			break;
		}
	}

	/// <summary>
	/// Waits one frame before toggling, so the change lands after the current frame's UI switch.
	/// </summary>
	private IEnumerator AsyncSetActiveTW01Root(bool active)
	{
		yield return null;
		cPersistData.Instance.SetActiveTW01Root(active);
	}

	public void GoToScenarioGame_1()
	{
	}

	/// <summary>
	/// Hides every cached illustration but keeps it in the map, so a later enable reuses it without
	/// loading it again.
	/// </summary>
	public void EventAnimFunc()
	{
		foreach (KeyValuePair<int, BoneAnimation> item in m_BoneAnimMap)
		{
			item.Value.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// With enable false, destroys the cached instance for the summon's File5 value and removes it
	/// from the map. With enable true, loads and caches the instance if it is missing, then shows
	/// it, clears the tint alpha on its background materials, and plays its loop clip. If the
	/// illustration cannot be loaded, the call returns without changing anything.
	/// </summary>
	public void EventAnimFunc(int _idx, bool enable = true)
	{
		SummonsProtoInfo summonsInfo = SummonsProto.GetSummonsInfo(_idx);
		int file = summonsInfo.File5;
		if (!enable)
		{
			if (m_BoneAnimMap.ContainsKey(file))
			{
				UnityEngine.Object.Destroy(m_BoneAnimMap[file].gameObject);
				m_BoneAnimMap.Remove(file);
			}
			return;
		}
		if (!m_BoneAnimMap.ContainsKey(file))
		{
			BoneAnimation summonIllustBone = SingletonDontD<UIDataMgr>.Instance.GetSummonIllustBone(file);
			if (summonIllustBone == null)
			{
				return;
			}
			// Parents the instance under the machine's rootEvent and then moves it to
			// BoneAnchorPos, so every illustration appears at the same anchor.
			m_BoneAnimMap.Add(file, NGUITools.AddChild(UIStateMachine.StaticUIMachine.rootEvent.gameObject, summonIllustBone.gameObject).GetComponent<BoneAnimation>());
			m_BoneAnimMap[file].transform.localPosition = BoneAnchorPos.localPosition;
			BundleDownLoader._refresh_shader(m_BoneAnimMap[file].gameObject);
			m_BoneAnimMap[file].gameObject.SetActive(false);
		}
		m_BoneAnimMap[file].gameObject.SetActive(true);
		if (enable)
		{
			for (byte b = 0; b < m_BoneAnimMap[file].gameObject.renderer.materials.Length; b++)
			{
				// Only materials whose name contains "sum_bg" are changed; _TintColor becomes
				// white with alpha 0.
				if (m_BoneAnimMap[file].gameObject.renderer.materials[b].name.Contains("sum_bg"))
				{
					m_BoneAnimMap[file].gameObject.renderer.materials[b].SetColor("_TintColor", new Color(1f, 1f, 1f, 0f));
				}
			}
			// Tries the clip named "loop" and then "Loop". If neither exists, the object stays
			// active but no animation is started.
			AnimationStateSM animationStateSM = m_BoneAnimMap[file]["loop"];
			if (animationStateSM == null)
			{
				animationStateSM = m_BoneAnimMap[file]["Loop"];
				if (animationStateSM == null)
				{
					return;
				}
			}
			// A normalizedSpeed of 0.25 plays the loop at a quarter of its normal rate.
			animationStateSM.normalizedSpeed = 0.25f;
			animationStateSM.wrapMode = WrapMode.Loop;
			animationStateSM.clip.wrapMode = WrapMode.Loop;
			m_BoneAnimMap[file].clip = animationStateSM.clip;
			m_BoneAnimMap[file].Play(animationStateSM.clip.name);
		}
	}

	/// <summary>
	/// A null rewardList makes the call do nothing, so the stored count, list and reward flag keep
	/// their old values. Otherwise the values are stored for AttendanceEnable and OptionAttendance
	/// is cleared.
	/// </summary>
	public void SetAttendance(int Count, string rewardList, bool m_bReward)
	{
		if (rewardList == null)
		{
			return;
		}
		cPersistData.Instance.AttendenceReward = m_bReward;
		OptionMgr.OptionAttendanceCount = Count;
		OptionMgr.OptionAttendanceList = rewardList;
		OptionMgr.OptionAttendance = false;
	}

	public void AttendanceEnable()
	{
        UIStateMachine.ShowPopup("InEventView", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 55, OptionMgr.OptionAttendanceCount, OptionMgr.OptionAttendanceList);
	}

	/// <summary>
	/// Places the level-up effect at the local position of the controlled actor's head HUD.
	/// NGUITools.AddChild resets the child's scale, so the prefab's scale is copied back
	/// afterwards.
	/// </summary>
	public void LvUpFunc(int Lv)
	{
		Vector3 localPosition = Actor.ControlActor.GetComponent<CharacterControl>().HeadHud.Hud.transform.localPosition;
		InGameClearLvUp component = NGUITools.AddChild(root.gameObject, LvUpObj).GetComponent<InGameClearLvUp>();
		component.transform.localScale = LvUpObj.transform.localScale;
		component.transform.localPosition = localPosition;
		component.SetLvUp(Lv);
	}

	private void GradeOpenURL()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
	}

	public override void SetObjClass(string windowName, GUIPopupWindow obj)
	{
	}

	/// <summary>
	/// Deactivates the 3D UI group and turns the town widgets, title, user info, new marks and
	/// top-down menu back on. It also returns the controlled actor to Idle and records TW_Main as
	/// the current key.
	/// </summary>
	private void TownMainUIEnter()
	{
		SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc(UIStateMachine.StaticUIMachine.m_UI3DGroup);
		for (byte b = 0; b < Widget_Other.Length; b++)
		{
			Widget_Other[b].gameObject.SetActive(true);
		}
		CommonCredit.TitleSet(false, string.Empty);
		UserInfo.UserInfoUpdate();
		InTownTopDownMenu.Instance.NewMarkUpdate(eNewmarkType.End);
		InTownTopDownMenu.Instance.NewMarkUpdateNotSide(eNewmarkType.End);
		NGUITools.SetActive(TownBtnMgr.TopDownMenus.gameObject, true);
		if (Actor.ControlActor != null)
		{
			Actor.ControlActor.ChangeState(eActorStateID.Idle);
		}
		UIStateMachine.StaticUIMachine.NowUIStateKey = eUIState.TW_Main;
		// A delay of one frame's deltaTime runs QuestSet about one frame later, after this frame's
		// UI changes.
		Invoke("QuestSet", Time.deltaTime);
	}

	private void QuestSet()
	{
		// Returns early when no quest manager exists or when MainQusetIDInUI is 0.
		if (MyQuestMgr.Instance == null)
		{
			return;
		}
		int mainQusetIDInUI = MyQuestMgr.Instance.MainQusetIDInUI;
		if (mainQusetIDInUI == 0)
		{
			return;
		}
		QuestProtoInfo info = QuestProto.GetInfo(mainQusetIDInUI);
		bool isReward = MyQuestMgr.Instance.isReward;
		bool isComplete = MyQuestMgr.Instance.isComplete;
	}

	/// <summary>
	/// The reverse of TownMainUIEnter: hides the loading overlay if it is showing, then the extra
	/// widgets and the top-down menu.
	/// </summary>
	protected override void TownMainUIExit()
	{
		if (Loading.gameObject.activeSelf)
		{
			NGUITools.SetActive(Loading.gameObject, false);
		}
		for (byte b = 0; b < Widget_Other.Length; b++)
		{
			Widget_Other[b].gameObject.SetActive(false);
		}
		NGUITools.SetActive(TownBtnMgr.TopDownMenus.gameObject, false);
	}

	public void SetLoginEvent(int itemID, int[] rewarValues)
	{
	}

	public void ActiveLoginEvent(bool active)
	{
	}

	/// <summary>
	/// Clears the matching flag and replaces any open popup with a Cancel/OK prompt. Closing the
	/// popup counts the same as Cancel, so both refuse the bot.
	/// </summary>
	public void AskBotJoin()
	{
		cPersistData.Instance.bMatching = false;
		Popup.ClosePopupWindow();
		CommonPopUp.PopupSet set = default(CommonPopUp.PopupSet);
		set.NullSet();
		set.TitleText = LocalizeArdor.GetUIString("MATCHING_TITLE");
		set.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL");
		set.RightText = LocalizeArdor.GetUIString("BUTTON_OK");
		set.CloseFunc = DenyBot;
		set.LeftFunc = DenyBot;
		set.RightFunc = AcceptBot;
		m_strBuilder.Length = 0;
		m_strBuilder.AppendFormat("{0}{1}{2}", LocalizeArdor.GetUIString("BOT_SELECT"), "0", LocalizeArdor.GetUIString("SECOND"));
		// Localized strings hold a literal backslash-n, which is turned into a real line break
		// here.
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, m_strBuilder.ToString().Replace("\\n", "\n"));
		StopCoroutine("CountTIme");
		// Started by name, because StopCoroutine(string) can only stop coroutines that were
		// started by name.
		StartCoroutine("CountBotJoinTime", 5f);
	}

	private void DenyBot()
	{
		// Shows the loading overlay before sending the refusal, which covers the screen while the
		// server reply is pending.
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
		ArdorServerCaller.Instance.C2S_AddAIReqResult(false);
	}

	private void AcceptBot()
	{
		ArdorServerCaller.Instance.C2S_AddAIReqResult(true);
	}

	/// <summary>
	/// Adds up deltaTime and shows whole elapsed seconds, truncated; at 3.7 s the label reads 3.
	/// The loop ends once time exceeds endTime, for example at 5 seconds. Nothing closes the popup
	/// or sends a reply when it ends.
	/// </summary>
	private IEnumerator CountBotJoinTime(float endTime)
	{
		float time = 0f;
		while (true)
		{
			time += Time.deltaTime;
			m_strBuilder.Length = 0;
			m_strBuilder.AppendFormat("{0}{1}{2}", LocalizeArdor.GetUIString("BOT_SELECT"), ((int)time).ToString(), LocalizeArdor.GetUIString("SECOND"));
			UIStateMachine.StaticUIMachine.Popup.NormalSet.Info.text = m_strBuilder.ToString().Replace("\\n", "\n");
			if (time > endTime)
			{
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// A one-button Cancel popup, where both Cancel and close leave the room. It stops the bot
	/// countdown and starts a 20-second counter.
	/// </summary>
	public void MultiMatchingPopup()
	{
		cPersistData.Instance.bMatching = false;
		Popup.ClosePopupWindow();
		CommonPopUp.PopupSet set = default(CommonPopUp.PopupSet);
		set.NullSet();
		set.TitleText = LocalizeArdor.GetUIString("MATCHING_TITLE");
		set.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL");
		set.CloseFunc = CancelMatching;
		set.LeftFunc = CancelMatching;
		m_strBuilder.Length = 0;
		m_strBuilder.AppendFormat("{0}{1}{2}", LocalizeArdor.GetUIString("MATCHING_DESC"), "0", LocalizeArdor.GetUIString("SECOND"));
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, m_strBuilder.ToString().Replace("\\n", "\n"));
		StopCoroutine("CountBotJoinTime");
		StartCoroutine("CountTIme", 20f);
	}

	private void CancelMatching()
	{
		ArdorServerCaller.Instance.C2S_LeaveRoom();
	}

	/// <summary>
	/// Works like CountBotJoinTime but uses the MATCHING_DESC text, so the label reads from 0 up to
	/// about 20.
	/// </summary>
	private IEnumerator CountTIme(float endTime)
	{
		float time = 0f;
		while (true)
		{
			time += Time.deltaTime;
			m_strBuilder.Length = 0;
			m_strBuilder.AppendFormat("{0}{1}{2}", LocalizeArdor.GetUIString("MATCHING_DESC"), ((int)time).ToString(), LocalizeArdor.GetUIString("SECOND"));
			UIStateMachine.StaticUIMachine.Popup.NormalSet.Info.text = m_strBuilder.ToString().Replace("\\n", "\n");
			if (time > endTime)
			{
				break;
			}
			yield return null;
		}
	}
}

/*
 * Drives the in-game HUD. On start it wires the potion, dodge and player-skill buttons, picks the
 * stage title from the game open type, and sets the UI state machine to IG_Main. A result screen
 * is reached by first storing reward data with RewardOther and one of the RewardValue methods,
 * then switching state through CheageMenuState. That switch hides the shared widget list and shows
 * the matching result container. The nested WaveResultInfo holds the wave-mode result that the
 * wave result screen reads back. The potion count is kept locally and drops by one per use, and
 * the click handler is removed once it reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;
using Holoville.HOTween;
using ProtoData;
using UnityEngine;

public class GameUI : UIStateMachine
{
	/// <summary>
	/// Wave-mode result handed to the wave result screen. Flags are stored as bytes and only the
	/// value 1 reads as true, so 2 or 255 count as false.
	/// </summary>
	[Serializable]
	public struct WaveResultInfo
	{
		private GemstoneInfo Gem;

		private byte bCleard;

		private byte ClearWaveNo;

		private byte highClearWaveNo;

		private byte IsNewRecord;

		public GemstoneInfo GemInfo
		{
			get
			{
				return this.Gem;
			}
		}

		public bool IsClear
		{
			get
			{
				return this.bCleard == 1;
			}
		}

		public byte GetClearWaveNo
		{
			get
			{
				return this.ClearWaveNo;
			}
		}

		public byte GetHighClearWaveNo
		{
			get
			{
				return this.highClearWaveNo;
			}
		}

		public bool GetIsNewRecode
		{
			get
			{
				return this.IsNewRecord == 1;
			}
		}

		/// <summary>
		/// Overwrites every field at once without checking any value.
		/// </summary>
		public void SetResultInfo(GemstoneInfo Gem, byte bCleard, byte ClearWaveNo, byte highClearWaveNo, byte IsNewRecord)
		{
			this.Gem = Gem;
			this.bCleard = bCleard;
			this.ClearWaveNo = ClearWaveNo;
			this.highClearWaveNo = highClearWaveNo;
			this.IsNewRecord = IsNewRecord;
		}
	}

	public UILabel ActInfoName;

	public CommonChat ChatInfo;

	public UIStateActor container_DieWait;

	public InGameUserInfo UserInfo;

	public InGameCombo Combo;

	public InGameBossBar BossBar;

	public InGameSummonSkill Skills;

	public InGamePartyInfo PartyInfo;

	public InGamePvePortalHP PvePortalHP;

	public InGamePveBarTime PveBarTime;

	public InGamePveResurrection PveResurrectionPanel;

	public InGamePvpMgr PvpUIMgr;

	public InGameCamText CamText;

	public InGameSumVisual SumVisual;

	public InGameDungeonIntro DungeonIntro;

	public GameObject BSIntroObj;

	public GameObject multiWait;

	public InGameBtn HpItem;

	public InGameOwnSkillBtn PlayerSkill;

	public InGameBtn AvoidBtn;

	public TweenAlpha warningEffect;

	public UISprite[] PlayerSkillIcon;

	public GameObject[] AutoButtons;

	public InGameLeftMsg LeftMsg;

	public InGameCondition ConsitionInfo;

	public InGameBtnMgr GameBtnMgr;

	public InGameWave waveView;

	private InGameFailed m_failFunc;

	public GameObject FailedObj;

	private int[] m_AddExp;

	private int[] m_AddGolds;

	private ulong[] m_SummonOIDs;

	private int[] m_Exps;

	private int m_AddFpoint;

	/// <summary>
	/// Held by value, so SetResultInfo is called on this field directly, and GetWaveResultInfo
	/// hands out a copy.
	/// </summary>
	private GameUI.WaveResultInfo m_WaveResultInfo;

	private Container_InGame mInGameUI;

	/// <summary>
	/// One entry per summon slot, filled by InGameSummonSkill.SummonSkillSet with the summon's
	/// level, or -1 for an empty slot.
	/// </summary>
	[HideInInspector]
	public int[] SummonLevels = new int[5];

	/// <summary>
	/// Local potion count shown on the HP button. Start seeds it from the user's stack and HpCnt
	/// decrements it.
	/// </summary>
	public int m_PosionCnt;

	[HideInInspector]
	public int UserLevel;

	[HideInInspector]
	public int UserExp;

	public Transform BoneAnchorPos;

	/// <summary>
	/// Hidden and restored as a group when a result or other state replaces the main HUD, and faded
	/// together by WidgetAlphaVaue.
	/// </summary>
	public UIWidget[] other_Widgets;

	/// <summary>
	/// The three reward lists are parallel: index i of each list gives one reward's type, value and
	/// count.
	/// </summary>
	private List<byte> m_RewardTypeList = new List<byte>();

	private List<int> m_RewardValueList = new List<int>();

	private List<short> m_RewardCountList = new List<short>();

	/// <summary>
	/// Created under the root the first time it is read, then hidden. The SetActive call reads the
	/// property again, which returns the field just assigned instead of creating a second copy.
	/// </summary>
	public InGameFailed m_failed
	{
		get
		{
			if (this.m_failFunc == null)
			{
				this.m_failFunc = NGUITools.AddChild(this.root.gameObject, this.FailedObj).GetComponent<InGameFailed>();
				NGUITools.SetActive(this.m_failed.gameObject, false);
			}
			return this.m_failFunc;
		}
	}

	public int[] AddExp
	{
		get
		{
			return this.m_AddExp;
		}
	}

	public int[] AddGolds
	{
		get
		{
			return this.m_AddGolds;
		}
	}

	public ulong[] SummonOIDs
	{
		get
		{
			return this.m_SummonOIDs;
		}
	}

	public int[] Exps
	{
		get
		{
			return this.m_Exps;
		}
	}

	public int AddFPoint
	{
		get
		{
			return this.m_AddFpoint;
		}
	}

	public List<byte> RewardTypeList
	{
		get
		{
			return this.m_RewardTypeList;
		}
	}

	public List<int> RewardValueList
	{
		get
		{
			return this.m_RewardValueList;
		}
	}

	public List<short> RewardCountList
	{
		get
		{
			return this.m_RewardCountList;
		}
	}

	/// <summary>
	/// Returns a copy of the struct, so changes made by the caller do not reach this object.
	/// </summary>
	public GameUI.WaveResultInfo GetWaveResultInfo
	{
		get
		{
			return this.m_WaveResultInfo;
		}
	}

	/// <summary>
	/// Starts behind a black screen with the boss bar and the multiplayer wait popup hidden, before
	/// Start sets anything up.
	/// </summary>
	private void Awake()
	{
		base.BlackScreen(true);
		if (this.BossBar != null)
		{
			this.BossBar.gameObject.SetActive(false);
		}
		if (this.multiWait != null && this.multiWait.activeSelf)
		{
			NGUITools.SetActive(this.multiWait.gameObject, false);
		}
	}

	protected override void Start()
	{
		base.Start();
		// With a client mode set, the potion button loses its handler when the stack holds no
		// potions. Under ClientMode.None the handler is kept.
		this.HpItem.ClickEvent = new InGameBtn.OnClickFunc(this.HpCnt);
		if (ZenriMexMgr.ModeID != ClientMode.None && ZenriMexMgr.MyUser.stackItem.Potion <= 0)
		{
			this.HpItem.ClickEvent = null;
		}
		if (GameMgr.Instance != null)
		{
			this.AvoidBtn.ClickEvent = new InGameBtn.OnClickFunc(GameMgr.Instance.OnClickAvoidBtn);
			if (this.PlayerSkill != null)
			{
				// Every skill icon is hidden first so that only the main character's icon ends up
				// shown. The icon index is the kind's byte value minus one, so kind 1 shows icon
				// 0.
				for (byte b = 0; (int)b < this.PlayerSkillIcon.Length; b += 1)
				{
					NGUITools.SetActive(this.PlayerSkillIcon[(int)b].gameObject, false);
				}
				if (ZenriMexMgr.ModeID != ClientMode.None)
				{
					eCharacterKind kindID = ZenriMexMgr.MyUser.MainCharacter.KindID;
					NGUITools.SetActive(this.PlayerSkillIcon[(byte)kindID - 1].gameObject, true);
				}
				// The skill button's handler belongs to the controlled actor, which may not exist
				// yet, so a coroutine waits for it.
				base.StartCoroutine(this.SetPlayerSkillCallback());
			}
		}
		if (ZenriMexMgr.ModeID != ClientMode.None)
		{
			this.m_PosionCnt = ZenriMexMgr.MyUser.stackItem.Potion;
			this.HpItem.Lebel_label.text = this.m_PosionCnt.ToString();
		}
		GlobalData.Instance.bStartGameUI = true;
		// Act number used by the title lookups below. Outside ClientMode.InGame it stays 0.
		int num = 0;
		if (ZenriMexMgr.ModeID == ClientMode.InGame)
		{
			num = ZenriMexMgr.ActNo;
		}
		this.ActInfoName.text = string.Empty;
		// Reset here and refilled with the current experience only for scenario and PVE games, so
		// every other mode reports 0 as the earlier experience.
		cPersistData.Instance.beforExp = 0;
		switch (ZenriMexMgr.gameOpenType)
		{
		case eGameOpenType.TutorialGame:
			this.ActInfoName.text = string.Empty;
			break;
		case eGameOpenType.BossGame:
		{
			// The title comes from the first entry of the boss group.
			BossBTLInfo bossBTLInfo = BossBTLProto.GetBossGroupInfo(num)[0];
			this.ActInfoName.text = bossBTLInfo.m_BossName;
			break;
		}
		case eGameOpenType.Week:
		{
			MultiDungeonInfo weekMultiDGInfo = MultiDungeonProto.GetWeekMultiDGInfo(num, false);
			this.ActInfoName.text = weekMultiDGInfo.m_ActNM;
			break;
		}
		case eGameOpenType.ScenarioGame:
		{
			cPersistData.Instance.beforExp = ZenriMexMgr.MyUser.Exp;
			string actName = ActLockupProto.GetActName((short)num, ZenriMexMgr.gameDiffType);
			this.ActInfoName.text = actName;
			break;
		}
		case eGameOpenType.PVE:
		{
			cPersistData.Instance.beforExp = ZenriMexMgr.MyUser.Exp;
			string text = string.Format(LocalizeArdor.GetUIString("UI_PVE_ROOM_TITLE", "UI_ST"), num);
			this.ActInfoName.text = text;
			break;
		}
		case eGameOpenType.PVP:
			if (this.PvpUIMgr != null)
			{
				this.PvpUIMgr.SetPvpUI();
			}
			break;
		}
		UIStateMachine.StaticUIMachine.NowUIStateKey = eUIState.IG_Main;
	}

	/// <summary>
	/// Checks once per frame until Actor.ControlActor is set, then binds the skill button to its
	/// handler and ends.
	/// </summary>
	private IEnumerator SetPlayerSkillCallback()
	{
		for (;;)
		{
			if (Actor.ControlActor != null)
			{
				break;
			}
			yield return null;
		}
		this.PlayerSkill.ClickEvent = new InGameBtn.OnClickFunc(Actor.ControlActor.OnPlayerSkillClick);
		yield break;
	}

	/// <summary>
	/// Chained tutorial dialog test: each step uses Invoke to schedule the next one by name ten
	/// seconds later.
	/// </summary>
	private void TestTutorial()
	{
		Tutorial.SetReadXML(1);
		Tutorial.SetDialougInGame(CommonTutorialInGame.eTutorialInGame.HPItem, Vector3.zero, 1);
		base.Invoke("TestTutorial2", 10f);
	}

	private void TestTutorial2()
	{
		Tutorial.SetDialougInGame(CommonTutorialInGame.eTutorialInGame.Field, Vector3.zero, 1);
		base.Invoke("TestTutorial3", 10f);
	}

	private void TestTutorial3()
	{
		Tutorial.SetDialougInGame(CommonTutorialInGame.eTutorialInGame.Target, Vector3.zero, 1);
	}

	/// <summary>
	/// Both intro methods only cache the Container_InGame of the IG_Main state on their first call.
	/// </summary>
	public void DungeonIntroSet()
	{
		if (this.mInGameUI == null)
		{
			this.mInGameUI = UIStateMachine.StaticUIMachine.GetState(eUIState.IG_Main).GetComponent<Container_InGame>();
		}
	}

	public void DungeonIntroAnim()
	{
		if (this.mInGameUI == null)
		{
			this.mInGameUI = UIStateMachine.StaticUIMachine.GetState(eUIState.IG_Main).GetComponent<Container_InGame>();
		}
	}

	public void PartyUI()
	{
	}

	/// <summary>
	/// Uses one potion. The call is ignored when no potions are left. If the controlled actor is
	/// dead, the button is disabled and no potion is spent. The handler is removed once the count
	/// drops to 0, for example going from 1 to 0.
	/// </summary>
	public void HpCnt()
	{
		if (this.m_PosionCnt <= 0)
		{
			return;
		}
		if (Actor.ControlActor.CurStateID == eActorStateID.Die)
		{
			this.HpItem.ClickEvent = null;
			return;
		}
		this.m_PosionCnt--;
		this.HpItem.Lebel_label.text = this.m_PosionCnt.ToString();
		GameMgr.Instance.OnHpBtnClick();
		if (this.m_PosionCnt <= 0)
		{
			this.HpItem.ClickEvent = null;
		}
	}

	/// <summary>
	/// Re-reads the potion count from the user's stack, but only while the local count is above 0.
	/// Once it reaches 0, this method no longer refreshes it.
	/// </summary>
	public void HpCntUpdate()
	{
		if (this.m_PosionCnt <= 0)
		{
			return;
		}
		this.m_PosionCnt = ZenriMexMgr.MyUser.stackItem.Potion;
		this.HpItem.Lebel_label.text = this.m_PosionCnt.ToString();
		if (this.m_PosionCnt <= 0)
		{
			this.HpItem.ClickEvent = null;
		}
	}

	protected override void Update()
	{
		base.Update();
		if (this.BossBar != null)
		{
			this.BossBar.UpdateFunc();
		}
	}

	public void OnAutoClick()
	{
		GameMgr.Instance.SetAutoHunt(eAutoMode.AUTOMODE_END);
	}

	/// <summary>
	/// Hides every auto button and stops its animation, then shows and plays only the button at the
	/// current auto mode's index; for example, mode 2 shows AutoButtons[2]. Only the first entry is
	/// checked for null.
	/// </summary>
	public void OnAutoAnimPlay(bool bActive = true)
	{
		if (this.AutoButtons[0] == null)
		{
			return;
		}
		for (int i = 0; i < this.AutoButtons.Length; i++)
		{
			this.AutoButtons[i].gameObject.SetActive(false);
			Animation component = this.AutoButtons[i].gameObject.GetComponent<Animation>();
			if (component != null)
			{
				component.Stop();
			}
		}
		if (bActive)
		{
			byte m_Auto = (byte)GlobalData.Instance.m_Auto;
			this.AutoButtons[(int)m_Auto].gameObject.SetActive(true);
			Animation component2 = this.AutoButtons[(int)m_Auto].gameObject.GetComponent<Animation>();
			if (component2 != null)
			{
				component2.Play();
			}
		}
	}

	public void OnOptionClick()
	{
	}

	public void OnChattingClick()
	{
	}

	/// <summary>
	/// Result states hide the shared widgets and open their own container. Clear and Failed both
	/// use Container_Result and are told apart by the true or false argument. Any other state
	/// switches directly, and GameUIEnter brings the widgets back.
	/// </summary>
	public override void CheageMenuState(eUIState state, object arg1 = null, object arg2 = null)
	{
		this.GameUIExit();
		switch (state)
		{
		case eUIState.IG_Clear:
			UIStateMachine.Show(state, "Container_Result", true, null, false);
			break;
		case eUIState.IG_Failed:
			UIStateMachine.Show(state, "Container_Result", false, null, false);
			break;
		case eUIState.IG_DieWait:
			UIStateMachine.Show(state, "Container_DieWait", null, null, false);
			break;
		case eUIState.Common_Story:
			UIStateMachine.Show(state, "Container_Story", null, null, false);
			break;
		case eUIState.IG_PVEResult:
			UIStateMachine.Show(state, "Container_PVEResult", null, null, false);
			break;
		case eUIState.IG_WAVEResult:
			UIStateMachine.Show(state, "Container_WaveResult", null, null, false);
			break;
		default:
			this.ChangeUIState(state, null);
			this.GameUIEnter();
			break;
		}
	}

	/// <summary>
	/// Replaces the previous reward data instead of appending to it.
	/// </summary>
	private void SetRewardValue(byte[] typeArray, int[] valueArray, short[] countArray)
	{
		this.m_RewardTypeList.Clear();
		this.m_RewardValueList.Clear();
		this.m_RewardCountList.Clear();
		this.m_RewardTypeList.AddRange(typeArray);
		this.m_RewardValueList.AddRange(valueArray);
		this.m_RewardCountList.AddRange(countArray);
	}

	/// <summary>
	/// Each reward setter stores the lists before changing state, so the result screen can read
	/// them as it opens.
	/// </summary>
	public void RewardValue(byte[] typeArray, int[] valueArray, short[] countArray)
	{
		this.SetRewardValue(typeArray, valueArray, countArray);
		this.CheageMenuState(eUIState.IG_Clear, null, null);
	}

	public void RewardValuePVE(byte[] typeArray, int[] valueArray, short[] countArray)
	{
		this.SetRewardValue(typeArray, valueArray, countArray);
		this.CheageMenuState(eUIState.IG_PVEResult, null, null);
	}

	public void RewardValueWAVE(byte[] typeArray, int[] valueArray, short[] countArray, GemstoneInfo Gem, byte bCleard, byte ClearWaveNo, byte highClearWaveNo, byte IsNewRecord)
	{
		this.SetRewardValue(typeArray, valueArray, countArray);
		this.m_WaveResultInfo.SetResultInfo(Gem, bCleard, ClearWaveNo, highClearWaveNo, IsNewRecord);
		this.CheageMenuState(eUIState.IG_WAVEResult, null, null);
	}

	/// <summary>
	/// Only stores experience, gold, summon and point data. Unlike the RewardValue methods, it does
	/// not open a result screen.
	/// </summary>
	public void RewardOther(int[] AddExps, int[] AddGolds, ulong[] SummonsOIDs = null, int[] Exps = null, int fpoint = 0)
	{
		this.m_AddExp = AddExps;
		this.m_AddGolds = AddGolds;
		this.m_SummonOIDs = SummonsOIDs;
		this.m_Exps = Exps;
		this.m_AddFpoint = fpoint;
	}

	public void SetAttributeOnOff(byte element)
	{
		this.Skills.SetAttributeOnOff(element);
	}

	public void SetAttributeAllOff()
	{
		this.Skills.SetAttributeOff();
	}

	public void SetBossIconOnOff(int _enableIdx)
	{
		this.Skills.SetBossIconOnOff(_enableIdx);
	}

	private void GameUIExit()
	{
		for (byte b = 0; (int)b < this.other_Widgets.Length; b = (byte)(b + 1))
		{
			this.other_Widgets[(int)b].gameObject.SetActive(false);
		}
	}

	private void GameUIEnter()
	{
		for (byte b = 0; (int)b < this.other_Widgets.Length; b = (byte)(b + 1))
		{
			this.other_Widgets[(int)b].gameObject.SetActive(true);
		}
		// Re-entering always hides the boss bar and sets the state key back to IG_Main.
		this.BossBar.gameObject.SetActive(false);
		UIStateMachine.StaticUIMachine.NowUIStateKey = eUIState.IG_Main;
	}

	public void WidgetAlphaVaue(float alphaValue)
	{
		for (byte b = 0; (int)b < this.other_Widgets.Length; b = (byte)(b + 1))
		{
			this.other_Widgets[(int)b].alpha = alphaValue;
		}
	}

	public void WidgetEnableCheck(bool enable)
	{
		for (byte b = 0; (int)b < this.other_Widgets.Length; b = (byte)(b + 1))
		{
			this.other_Widgets[(int)b].gameObject.SetActive(enable);
		}
	}

	/// <summary>
	/// Inside each active widget, hides every active descendant that carries a TweenPosition or
	/// TweenAlpha, including the widget itself.
	/// </summary>
	public void WidgetTweenSearch()
	{
		for (byte b = 0; (int)b < this.other_Widgets.Length; b = (byte)(b + 1))
		{
			if (this.other_Widgets[(int)b].gameObject.activeSelf)
			{
				Transform[] componentsInChildren = this.other_Widgets[(int)b].GetComponentsInChildren<Transform>();
				for (int i = 0; i < componentsInChildren.Length; i++)
				{
					if (componentsInChildren[i].gameObject.activeSelf)
					{
						TweenPosition component = componentsInChildren[i].GetComponent<TweenPosition>();
						TweenAlpha component2 = componentsInChildren[i].GetComponent<TweenAlpha>();
						if (component != null || component2 != null)
						{
							componentsInChildren[i].gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The Unity object check skips the update when no portal bar is assigned or it has been
	/// destroyed.
	/// </summary>
	public void UpdatePvePortalHP(int nCurr, int nMax)
	{
		if (this.PvePortalHP)
		{
			this.PvePortalHP.UpdatePortalHP(nCurr, nMax);
		}
	}

	public void UpdatePveTimeBar(double nCurr, double nMax)
	{
		if (this.PveBarTime)
		{
			this.PveBarTime.UpdateTimeBar((float)nCurr, (float)nMax);
		}
	}

	/// <summary>
	/// The timer is set only for a positive time; a time of 0 just toggles the panel.
	/// </summary>
	public void SetPveResurrectionPanel(bool active, int time = 0)
	{
		if (this.PveResurrectionPanel)
		{
			NGUITools.SetActive(this.PveResurrectionPanel.gameObject, active);
			if (time > 0)
			{
				this.PveResurrectionPanel.SetTimeInfo(time);
			}
		}
	}

	/// <summary>
	/// Changes the popup only when the requested state differs from the current one.
	/// </summary>
	public void MultiWaitPopup(bool _enable)
	{
		if (this.multiWait.activeSelf != _enable)
		{
			NGUITools.SetActive(this.multiWait.gameObject, _enable);
		}
	}
}

/*
 * Shows one cooperative dungeon entry in a list, set up either as a scheduled multi dungeon by
 * SetMultiDGItem or as a guerrilla dungeon by SetGuerrillaItem. Each setter fills in the title,
 * recommended power, rewards and boss icon, then restarts the timer and refreshes the lock and
 * button state. UpdateTimer calls ReflashState once a second along with a countdown routine, and
 * stops when the countdown runs out. While the item is enabled, ReflashState is also registered
 * with NHGlobalEvent, and successful reserve or cancel replies mark that event dirty. Buttons are
 * mapped to ButtonEvent by their array position, so the order of uiBtns must match the enum.
 */
using ZenriMex;
using System;
using System.Text;
using UnityEngine;
using System.Collections;

public class NHGUIItem_MultiDungeonList : MonoBehaviour
{
	/// <summary>
	/// Values double as indexes into uiBtns: Awake casts each button index to this enum, and
	/// ReflashStateMulti looks up the reserve and cancel buttons by these values.
	/// </summary>
	private enum ButtonEvent
	{
		RESERVE = 0,
		CANCEL = 1,
		MAKEROOM = 2,
		QUICKPLAY = 3,
	}

	public GameObject[] uiSprMode;
	public UILabel uiLblTitle;
	public GameObject playRoot;
	public GameObject playMultiRoot;
	public GameObject playGuerrillaRoot;
	public UILabel uiLblPlayTime;
	public UILabel uiLblGuerrillaTime;
	public UILabel uiLblGuerrillaTicket;
	public GameObject reserveRoot;
	public UILabel uiLblReserveTime;
	public UILabel uiLblStageInfo;
	public UILabel uiLblPower;
	public GameObject uiBossAnchor;
	public NHGUIItem_MonsterIcon pfMonsterIcon;
	/// <summary>
	/// Created once from pfMonsterIcon under uiBossAnchor on the first setter call, then reused by
	/// later setups.
	/// </summary>
	private NHGUIItem_MonsterIcon loadedIcon;
	public UIGrid uiGrid;
	public GameObject lockObj;
	public GameObject[] descObj;
	public GameObject[] bg;
	public UIButton[] uiBtns;

	/// <summary>
	/// Reward slots handed by ref to CommFunc.MakeRWDListItem; the array only grows, so slots past
	/// the current reward count are not touched.
	/// </summary>
	private RewardItemPackage[] rwdPackages = null;

	private CoopDGReserveState eReserveState;
	private eGameOpenType gameOpenType;

	private int tableID = 0;
	/// <summary>
	/// listIDX picks the entry in CoopDGReservation.CoopDGList and listSubIDX picks one of that
	/// entry's DungeonIDs; the pair also keys the reserve timers and the server requests.
	/// </summary>
	private int listIDX = 0;
	private int listSubIDX = 0;

	public DateTime openDate;
	/// <summary>
	/// openDate plus three minutes; once openDate has passed, DoMultiRefreshTimeLabel counts down
	/// to this time instead.
	/// </summary>
	private DateTime excuteDate;
	private DateTime guerillaCloseDate;

	/// <summary>
	/// Written by ReflashStateGuerrilla, or through the out parameter in ReflashStateMulti; it
	/// decides whether lockObj is shown.
	/// </summary>
	private bool m_bBlock = false;
	public bool isBlock {
		get {
			return m_bBlock;
		}
	}

	private bool m_bGuerrilla = false;
	public bool isGuerrilla {
		get {
			return m_bGuerrilla;
		}
		set {
			m_bGuerrilla = value;
		}
	}

	/// <summary>
	/// Shared buffer for countdown and stage-info text; every user clears it before writing.
	/// </summary>
	private StringBuilder m_txt = new StringBuilder();

	private void Awake()
	{
		// eBtn is a new local on each pass, so each closure keeps its own value; for example the
		// button at index 2 starts OnClickEvent(MAKEROOM).
		for (int index = 0, max = uiBtns.Length; index < max; ++index)
		{
			ButtonEvent eBtn = (ButtonEvent)index;
			EventDelegate.Set(uiBtns[index].onClick, delegate ()
			{
				StartCoroutine(OnClickEvent(eBtn));
			});
		}
	}

	private void OnEnable()
	{
		NHGlobalEvent.Add(ReflashState);

		StartCoroutine(UpdateTimer());
	}

	private void OnDisable()
	{
		StopCoroutine(UpdateTimer());

		NHGlobalEvent.Remove(ReflashState);
	}

	/// <summary>
	/// Runs as a coroutine so the make-room and quick-play paths can wait on the modal yes/no
	/// popup. Reserve and cancel do nothing for guerrilla items. They send tableID and the sub
	/// index as a byte, stop waiting on their own reply or an error code, and return Continue for
	/// any other packet.
	/// </summary>
	private IEnumerator OnClickEvent(ButtonEvent _event)
	{
		switch (_event)
		{
			case ButtonEvent.RESERVE:
				{
					if (isGuerrilla)
						yield break;

					NHNet.Request("C2S_ReserveCoopDG", tableID, (byte)listSubIDX).OnReceived((id, parameters) =>
					{
						switch (id)
						{
							case S2CMethodPacketID._S2C_ReserveCoopDG:
								{
									// Marks global state dirty so every registered ReflashState,
									// this one included, picks up the new reservation; a local
									// timer is then scheduled for the open time.
									NHGlobalEvent.SetDirty(true);

									AddTimer();

									return NHNet.eWait.Stop;
								}
							case S2CMethodPacketID._S2C_ErrCode:
								return NHNet.eWait.Stop;
						}
						return NHNet.eWait.Continue;
					});
					break;
				}
			case ButtonEvent.CANCEL:
				{
					if (isGuerrilla)
						yield break;

					NHNet.Request("C2S_CancelCoopDG", tableID, (byte)listSubIDX).OnReceived((id, parameters) =>
					{
						switch (id)
						{
							case S2CMethodPacketID._S2C_CancelCoopDG:
								{
									NHGlobalEvent.SetDirty(true);

									CancelTimer();

									return NHNet.eWait.Stop;
								}
							case S2CMethodPacketID._S2C_ErrCode:
								return NHNet.eWait.Stop;
						}
						return NHNet.eWait.Continue;
					});
					break;
				}
			case ButtonEvent.MAKEROOM:
				{
					// When every summon slot is empty the player is warned and can back out; any
					// reply other than No goes on to the ticket check.
					SummonsDeck curSummonsDeck = ArdorServer.MyUser.MainCharacter.summonsDeck as SummonsDeck;
					if (curSummonsDeck.IsFullEmptySummonSlot())
					{
						yield return NHGUIPopup<NHPopup_YesNo>.ShowModal(
							TextLoader.Get(eCommon.WARNING_NOSUMMON_DESC),
							TextLoader.Get(eCommon.WARNING_NOSUMMON_TITLE));

						if (NHPopup_YesNo.lastReply == PopupReply.No)
							yield break;
					}
					if (isPlayable())
					{
						// The second argument is false here and true for QUICKPLAY; the remaining
						// arguments identify the dungeon.
						NHGUIPopup<NHPopup_PartyInvite>.Show(gameOpenType, false, tableID, listSubIDX);
					}
					break;
				}
			case ButtonEvent.QUICKPLAY:
				{
					SummonsDeck curSummonsDeck = ArdorServer.MyUser.MainCharacter.summonsDeck as SummonsDeck;
					if (curSummonsDeck.IsFullEmptySummonSlot())
					{
						yield return NHGUIPopup<NHPopup_YesNo>.ShowModal(
							TextLoader.Get(eCommon.WARNING_NOSUMMON_DESC),
							TextLoader.Get(eCommon.WARNING_NOSUMMON_TITLE));

						if (NHPopup_YesNo.lastReply == PopupReply.No)
							yield break;
					}
					if (isPlayable())
					{
						NHGUIPopup<NHPopup_PartyInvite>.Show(gameOpenType, true, tableID, listSubIDX);
					}
					break;
				}
			default:
				break;
		}
	}

	/// <summary>
	/// Only the two guerrilla types use tickets. If the ticket count needed is greater than the
	/// player's current count, a shortage message is shown and false is returned; every other type
	/// passes.
	/// </summary>
	bool isPlayable()
	{
		if (gameOpenType == eGameOpenType.GuerillaBoss || gameOpenType == eGameOpenType.GuerillaMulti)
		{
			EventList.GuerillaDungeon gDGInfo = ArdorServer.MyUser.evnetList.guerillaDg;
			if (gDGInfo.NeedTicket > ArdorServer.MyUser.mana.CurTicket)
			{
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.GLOBAL_TICKETSHORTAGE));
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// uiSprMode needs at least four entries, in the order Week, BossGame, GuerillaMulti,
	/// GuerillaBoss; bg[0] serves the two scheduled types and bg[1] the two guerrilla types.
	/// </summary>
	private void SetModeDeco(eGameOpenType type)
	{
		NGUITools.SetActive(uiSprMode[0].gameObject, type == eGameOpenType.Week);
		NGUITools.SetActive(uiSprMode[1].gameObject, type == eGameOpenType.BossGame);

		NGUITools.SetActive(uiSprMode[2].gameObject, type == eGameOpenType.GuerillaMulti);
		NGUITools.SetActive(uiSprMode[3].gameObject, type == eGameOpenType.GuerillaBoss);

		NGUITools.SetActive(bg[0], type == eGameOpenType.Week || type == eGameOpenType.BossGame);
		NGUITools.SetActive(bg[1], type == eGameOpenType.GuerillaMulti || type == eGameOpenType.GuerillaBoss);
	}


	IEnumerator UpdateTimer()
	{
		while (true)
		{
			ReflashState();

			if (isGuerrilla)
			{
				if (DoGuerrillaRefreshTimeLabel())
					yield break;
			}
			else
			{
				if (DoMultiRefreshTimeLabel())
					yield break;
			}


			yield return new WaitForSeconds(1.0f);
		}
	}

	public void ReflashState(bool _onlyBody = true)
	{
		if (isGuerrilla)
			ReflashStateGuerrilla(_onlyBody);
		else
			ReflashStateMulti(_onlyBody);
	}

	//---------------------------------------------------------
	//SetGuerrilla에서 쓰이는 함수
	//---------------------------------------------------------
	public void SetGuerrillaItem(int index)
	{
		// Set first so that ReflashState and UpdateTimer take the guerrilla branch.
		isGuerrilla = true;

		EventList.GuerillaDungeon gDGInfo = ArdorServer.MyUser.evnetList.guerillaDg;
		// The open type, close time and ticket cost come from the shared gDGInfo, so they are the
		// same for every guerrilla item; only the id, title, rewards and boss come from the entry
		// at this index.
		EventList.GuerillaDungeon.DungeonInfo info = gDGInfo.GuerillaDgInfo[index];

		// ui setting
		gameOpenType = gDGInfo.eGameOpenType;
		SetModeDeco(gameOpenType);

		tableID = info.id;

		// deco setting
		NGUITools.SetActive(descObj[0].gameObject, true);
		NGUITools.SetActive(descObj[1].gameObject, false);

		guerillaCloseDate = new DateTime(gDGInfo.EndGdTimeTick);

		uiLblTitle.text = info.GetStageTitle();
		uiLblPower.text = NHCommonUtils.RecommendBattlePower(info.tableDgStageData.ReqBattlePoint, NHUIHelper.curMainChar.StatInfo.m_BattlePower);
		// Shown negated as a cost, so a NeedTicket of 2 reads -2.
		uiLblGuerrillaTicket.text = (-gDGInfo.NeedTicket).ToString();

		// reward Init
		int[] rewards = info.clearRewards;

		// The reward array grows when a later dungeon has more rewards than it can hold.
		if (rwdPackages == null || rwdPackages.Length < rewards.Length)
			Array.Resize(ref rwdPackages, rewards.Length);

		for (int r = 0, rMax = rewards.Length; r < rMax; ++r)
		{
			// Zero ids are skipped, and that slot's package is left as it was.
			if (rewards[r] == 0)
				continue;

			CommFunc.MakeRWDListItem(uiGrid.gameObject, ref rwdPackages[r], rewards[r]);
		}

		// boss setting
		if (null == loadedIcon)
		{
			GameObject objIcon = NGUITools.AddChild(uiBossAnchor, pfMonsterIcon.gameObject);
			loadedIcon = objIcon.GetComponent<NHGUIItem_MonsterIcon>();
		}

		int bossMonsterID = info.dgBossID;
		DataMonster infoMonData = TableData<TableMonster, DataMonster>.Instance.Find(bossMonsterID) as DataMonster;
		// Returning here also skips the root toggles and the timer restart below, so a missing
		// boss row leaves those as an earlier setup left them.
		if (infoMonData == null)
			return;

		loadedIcon.SetMonsterIcon(infoMonData);

		NGUITools.SetActive(reserveRoot, false);
		NGUITools.SetActive(playRoot, true);
		NGUITools.SetActive(playMultiRoot, false);
		NGUITools.SetActive(playGuerrillaRoot, true);

		// Coroutines only start on an active, enabled object; if this one is inactive, OnEnable
		// starts the timer later.
		if (isActiveAndEnabled)
		{
			StopCoroutine(UpdateTimer());
			StartCoroutine(UpdateTimer());
		}
		ReflashState();
	}

	bool DoGuerrillaRefreshTimeLabel()
	{
		bool end = false;
		// For example, a close time of 10:30:00 and a server time of 09:15:05 gives 01:14:55.
		// Hours exclude whole days, so a span of 1 day 2 hours shows 02 in the hour field.
		TimeSpan remainTerm = guerillaCloseDate - ServerTime.Now;

		string potionTxt = "00:00";
		this.m_txt.Remove(0, this.m_txt.Length);

		bool isReserve = false;

		// A negative span leaves the buffer empty, so the label falls back to 00:00, and returning
		// true ends UpdateTimer.
		if (remainTerm.Ticks >= 0)
			this.m_txt.AppendFormat("{0:D2}:{1:D2}:{2:D2}", remainTerm.Hours, remainTerm.Minutes, remainTerm.Seconds);
		else
			end = true;

		if (this.m_txt.Length > 0)
			potionTxt = this.m_txt.ToString();

		uiLblGuerrillaTime.text = potionTxt;
		return end;
	}


	void ReflashStateGuerrilla(bool _onlyBody = true)
	{
		EventList.GuerillaDungeon gDGInfo = ArdorServer.MyUser.evnetList.guerillaDg;

		// The lock is the inverse of the shared guerrilla open check, so all guerrilla items lock
		// and unlock together.
		m_bBlock = !gDGInfo.IsGuerillaDgOpen();

		NGUITools.SetActive(lockObj.gameObject, m_bBlock);
	}

	//
	// 세팅쪽 함수 
	//
	void AddTimer()
	{
		// Uses the listIDX and listSubIDX stored by SetMultiDGItem.
		DataCoopDGOpenTime info = ArdorServer.MyUser.CoopDGReservation.CoopDGList[listIDX];

		SingletonDontD<NHTimerMgr>.Instance.MultiReserveTimer(info.openDate, info.ID, listSubIDX);
	}
	void CancelTimer()
	{
		DataCoopDGOpenTime info = ArdorServer.MyUser.CoopDGReservation.CoopDGList[listIDX];

		SingletonDontD<NHTimerMgr>.Instance.MultiCancelTimer(info.ID, listSubIDX);
	}

	/// <summary>
	/// Works in two phases: before openDate the reserve label counts down to opening, and after it
	/// the play label counts down to excuteDate. For example, with openDate 12:00 and now 12:01:30,
	/// the play label shows 00:01:30; after 12:03 both spans are negative, the label reads 00:00
	/// and true stops the timer.
	/// </summary>
	bool DoMultiRefreshTimeLabel()
	{
		bool end = false;
		TimeSpan remainTerm = openDate - ServerTime.Now;

		string potionTxt = "00:00";
		this.m_txt.Remove(0, this.m_txt.Length);

		bool isReserve = false;

		if (remainTerm.Ticks >= 0)
			this.m_txt.AppendFormat("{0:D2}:{1:D2}:{2:D2}", remainTerm.Hours, remainTerm.Minutes, remainTerm.Seconds);
		else
		{
			isReserve = true;
			remainTerm = excuteDate - ServerTime.Now;
			if (remainTerm.Ticks >= 0)
				this.m_txt.AppendFormat("{0:D2}:{1:D2}:{2:D2}", remainTerm.Hours, remainTerm.Minutes, remainTerm.Seconds);
			else
				end = true;
		}

		if (this.m_txt.Length > 0)
			potionTxt = this.m_txt.ToString();

		if (isReserve)
			uiLblPlayTime.text = potionTxt;
		else
			uiLblReserveTime.text = potionTxt;
		return end;
	}

	// 모드당 세팅된 아이템수가 변경되어 추가함
	public int GetListIDX(int index)
	{
		// Each list entry holds two dungeons, so flat index 5 maps to entry 2 with sub index 1.
		return index / 2;
	}

	public int GetListSubIDX(int index)
	{
		return index % 2;
	}

	public void SetMultiDGItem(int index, int subIndex)
	{
		listIDX = index;
		listSubIDX = subIndex;

		// Get Data
		var user = ArdorServer.MyUser;
		DataCoopDGOpenTime info = user.CoopDGReservation.CoopDGList[listIDX];

		//gameMode setting
		gameOpenType = NHConvert.ToMultiGameOpenType(info.DgType);
		SetModeDeco(gameOpenType);

		int stageValue = info.DungeonIDs[listSubIDX];
		tableID = info.ID;

		openDate = info.openDate;
		excuteDate = openDate.AddMinutes(3);

		NGUITools.SetActive(playMultiRoot, true);
		NGUITools.SetActive(playGuerrillaRoot, false);
		bool bOpen = info.IsOpened(listSubIDX);
		// Only Week and BossGame fill in stage data; any other converted type keeps the title,
		// rewards and boss from an earlier setup.
		switch (gameOpenType) {
		case eGameOpenType.Week:
			this.SetDungeonItem(stageValue, bOpen);
			break;
		case eGameOpenType.BossGame:
			this.SetRaidItem(stageValue, bOpen);
			break;
		}

		if (isActiveAndEnabled)
		{
			StopCoroutine(UpdateTimer());
			StartCoroutine(UpdateTimer());
		}

		ReflashState(true);
	}

	/// <summary>
	/// Looks up the gold dungeon row, then the scenario act it requires, to build the difficulty
	/// and region/act condition text.
	/// </summary>
	void SetDungeonItem(int dgID, bool bOpen)
	{
		DataGoldDungeon infoDgTab = TableData<TableGoldDungeon, DataGoldDungeon>.Instance.Find(dgID);

		uiLblTitle.text = TextLoader.Get(Files.MultiDG_ST, infoDgTab.ACT_NM);

		int reqPower = infoDgTab.ReqBattlePoint;
		uiLblPower.text = NHCommonUtils.RecommendBattlePower(reqPower, NHUIHelper.curMainChar.StatInfo.m_BattlePower);

		var curDungeon = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(infoDgTab.Difficulty, infoDgTab.Limit_SigleAct);
		var iDifficulty = curDungeon.Difficulty;
		var iRegionID = curDungeon.RegionID;
		var iActID = curDungeon.ActID;

		this.m_txt.Remove(0, this.m_txt.Length);
		// Easy is the fallback for any difficulty other than Normal or Hard.
		eCommon type = eCommon.LEVEL_EASY_ADD;
		switch (iDifficulty)
		{
			case eGameDifficultyType.Normal:
				type = eCommon.LEVEL_NORMAL_ADD;
				break;
			case eGameDifficultyType.Hard:
				type = eCommon.LEVEL_HARD_ADD;
				break;
		}

		// The NGUI color tag turns the whole condition line red while the dungeon is not open.
		if (bOpen == false)
			this.m_txt.Append("[FF0000]");

		this.m_txt.Append(TextLoader.Get(type));
		this.m_txt.Append(" ");
		this.m_txt.AppendFormat(TextLoader.Get(eCommon.DUNGEON_OPENCONDITION), iRegionID, iActID);

		this.uiLblStageInfo.text = this.m_txt.ToString();

		// deco setting
		NGUITools.SetActive(descObj[0].gameObject, bOpen);
		NGUITools.SetActive(descObj[1].gameObject, !bOpen);

		// reward Init
		int[] rewards = infoDgTab.Rewards;

		if (rwdPackages == null || rwdPackages.Length < rewards.Length)
			Array.Resize(ref rwdPackages, rewards.Length);

		for (int r = 0, rMax = rewards.Length; r < rMax; ++r)
		{
			if (rewards[r] == 0)
				continue;

			CommFunc.MakeRWDListItem(uiGrid.gameObject, ref rwdPackages[r], rewards[r]);
		}

		// boss setting
		if (loadedIcon == null)
		{
			GameObject objIcon = NGUITools.AddChild(uiBossAnchor, pfMonsterIcon.gameObject);
			loadedIcon = objIcon.GetComponent<NHGUIItem_MonsterIcon>();
		}

		// For gold dungeons the boss id comes from the stage-set table by dungeon id, while raids
		// read it directly from their row.
		int bossMonsterID = TableData<TableGoldDungeonStageSet, DataGoldDungeonStageSet>.Instance.GetBossID(infoDgTab.ID);
		DataMonster infoMonData = TableData<TableMonster, DataMonster>.Instance.Find(bossMonsterID) as DataMonster;
		if (infoMonData == null)
			return;

		loadedIcon.SetMonsterIcon(infoMonData);
	}

	/// <summary>
	/// Same layout as SetDungeonItem, but built from the boss battle table: the title comes from
	/// No, the condition from Boss_ACT_Diff_Info and Limit_SingleACT, and the boss from
	/// Monster1_NUM.
	/// </summary>
	void SetRaidItem(int dgID, bool bOpen)
	{
		DataBossBTL infoDgTab = TableData<TableBossBTL, DataBossBTL>.Instance.Find(dgID);

		uiLblTitle.text = TextLoader.Get(Files.BossBTL, infoDgTab.No);

		int reqPower = infoDgTab.ReqBattlePoint;
		uiLblPower.text = NHCommonUtils.RecommendBattlePower(reqPower, NHUIHelper.curMainChar.StatInfo.m_BattlePower);

		var curDungeon = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(infoDgTab.Boss_ACT_Diff_Info, infoDgTab.Limit_SingleACT);
		var iDifficulty = curDungeon.Difficulty;
		var iRegionID = curDungeon.RegionID;
		var iActID = curDungeon.ActID;

		this.m_txt.Remove(0, this.m_txt.Length);
		eCommon type = eCommon.LEVEL_EASY_ADD;
		switch (iDifficulty)
		{
			case eGameDifficultyType.Normal:
				type = eCommon.LEVEL_NORMAL_ADD;
				break;
			case eGameDifficultyType.Hard:
				type = eCommon.LEVEL_HARD_ADD;
				break;
		}

		if (bOpen == false)
			this.m_txt.Append("[FF0000]");

		this.m_txt.Append(TextLoader.Get(type));
		this.m_txt.Append(" ");
		this.m_txt.AppendFormat(TextLoader.Get(eCommon.DUNGEON_OPENCONDITION), iRegionID, iActID);

		this.uiLblStageInfo.text = this.m_txt.ToString();

		// deco setting
		NGUITools.SetActive(descObj[0].gameObject, bOpen);
		NGUITools.SetActive(descObj[1].gameObject, !bOpen);

		// reward Init
		int[] rewards = infoDgTab.Rewards;

		if (rwdPackages == null || rwdPackages.Length < rewards.Length)
			Array.Resize(ref rwdPackages, rewards.Length);

		for (int r = 0, rMax = rewards.Length; r < rMax; ++r)
		{
			if (rewards[r] == 0)
				continue;

			CommFunc.MakeRWDListItem(uiGrid.gameObject, ref rwdPackages[r], rewards[r]);
		}

		// boss setting
		if (loadedIcon == null)
		{
			GameObject objIcon = NGUITools.AddChild(uiBossAnchor, pfMonsterIcon.gameObject);
			loadedIcon = objIcon.GetComponent<NHGUIItem_MonsterIcon>();
		}

		int bossMonsterID = infoDgTab.Monster1_NUM;
		DataMonster infoMonData = TableData<TableMonster, DataMonster>.Instance.Find(bossMonsterID) as DataMonster;
		if (infoMonData == null)
			return;

		loadedIcon.SetMonsterIcon(infoMonData);
	}

	/// <summary>
	/// Reads the state and lock for this entry on every call, but changes roots and buttons only
	/// when the state differs from the previous call. Reserveable shows the reserve button,
	/// cancelable shows the cancel button, playable shows the play root, and any other state leaves
	/// the roots unchanged.
	/// </summary>
	void ReflashStateMulti(bool _onlyBody = true)
	{
		var preReserveState = eReserveState;
		eReserveState = ArdorServer.MyUser.CoopDGReservation.GetStateReserve(listIDX, listSubIDX, out m_bBlock);

		NGUITools.SetActive(lockObj.gameObject, m_bBlock);

		if (preReserveState == eReserveState)
			return;

		switch (eReserveState)
		{
			case CoopDGReserveState.E_STATE_RESERVEABLE:
				NGUITools.SetActive(playRoot, false);
				NGUITools.SetActive(reserveRoot, true);
				NGUITools.SetActive(uiBtns[(int)ButtonEvent.RESERVE].gameObject, true);
				NGUITools.SetActive(uiBtns[(int)ButtonEvent.CANCEL].gameObject, false);
				break;
			case CoopDGReserveState.E_STATE_CANCELABLE:
				NGUITools.SetActive(playRoot, false);
				NGUITools.SetActive(reserveRoot, true);
				NGUITools.SetActive(uiBtns[(int)ButtonEvent.RESERVE].gameObject, false);
				NGUITools.SetActive(uiBtns[(int)ButtonEvent.CANCEL].gameObject, true);
				break;
			case CoopDGReserveState.E_STATE_PLAYABLE:
				NGUITools.SetActive(reserveRoot, false);
				NGUITools.SetActive(playRoot, true);
				break;
		}
	}
}

/*
 * Drives the PVP arena popup, which shows the player's league rank, score and win rates, the
 * opponent list, a paged ranking list and the reward table, plus a carousel for picking the
 * character whose PVP summon deck is used. ShowWindow stores the requested tab and starts
 * RequestPvpInfo; when the server's own-rank reply arrives, it refreshes ReflashState and turns on
 * the tab toggle, whose onChange lands in OnTabEvent to build that tab's list lazily. ReflashState
 * also runs through NHGlobalEvent while the popup is enabled, and restarts a one-second
 * UpdateLabel loop for the countdown and ticket labels. The character picked in the carousel is
 * sent to the server by SyncMainCharacter before leaving or starting a battle.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using ZenriMex;
using DeckType = ZenriMex.eDeckType;

// ============================================================================
// NHPopup_DungeonViewPVP : 던전 진입 팝업
// ============================================================================
public class NHPopup_DungeonViewPVP : NHGUIPopup<NHPopup_DungeonViewPVP>
{
	/// <summary>
	/// Number of summon slots; ShowWindow builds exactly this many icons, one under each
	/// uiGoSummonsAnchor entry.
	/// </summary>
	public const int MAX_SUMMON_COUNT = 5;
	/// <summary>
	/// Serves two limits: the highest rank shown by name only and with its own reward row, and the
	/// highest ranking page RequestNextRankList will fetch.
	/// </summary>
	private const int MAX_RANK_PAGE = 10;
	private const string noneText = "-";

	/// <summary>
	/// Values double as indexes into uiTabs, so Awake wires toggle ii to tab (EnumPvpTabType)ii.
	/// E_TAB_MAX stands for "not shown yet" in m_eTabType.
	/// </summary>
	public enum EnumPvpTabType
	{
		E_TAB_USERLIST = 0,
		E_TAB_RANK = 1,
		E_TAB_REWARD = 2,
		E_TAB_MAX = 3,
	}

	//-----------------------------------------------------------------------------
	// Variables
	//-----------------------------------------------------------------------------
	[System.Serializable]
	public struct TabInfo
	{
		public GameObject	uiTargetList;
		public UIToggle		uiToggle;
		public UIGrid		uiGrid;
	}

	/// <summary>
	/// Remembers the grade sprite spawned under uiAnchorMyGrade and the file name it came from, so
	/// ReflashState reloads the asset only when the mark changes.
	/// </summary>
	private struct RankMyGrade
	{
		public UISprite		uiSprMyGrade;
		public string		fileName;
	}

	public UIButton					uiBtnClose;					// 나가기

	// User Info
	public UILabel					uiLblCurrTicket;			// 보유 티켓 수
	
	public TabInfo[]				uiTabs;
	public NHGUIItem_PvpBattleList	itemBattle;					// 배틀 리스트
	public NHGUIItem_PvpRankRewardList itemReward;				// 보상 목록
	public NHGUIItem_PvpPveRankList	itemRank;					// 랭킹 목록
	// 배틀 탭
	public UIButton					uiBtnPlayPVP;				// 플레이 버튼
	public UILabel					uiLblNeedTicket;			// 소모 티켓 수
	public UILabel					uiLblRemainTime;			// 남은 기간
	public UILabel					uiLblRefindTime;			// 탐색 갱신 시간
	// 랭킹 탭
	public UILabel					uiLblRankTitle;				// 각 단계별 명칭
	public UILabel					uiLblRank;					// 나의 순위
	public UILabel					uiLblRankInfo;				// 나의 순위 정보
	public GameObject				uiAnchorMyGrade;
	private RankMyGrade				uiMyGrade = new RankMyGrade();
	public GameObject[]				anchorRankRwds;				// 승급 보상 아이템 앵커
	RewardItemPackage[]				rwdPackages;				// 승급 보상 아이템

	public UILabel					uiLblWinningRate;			// 나의 승률
	public UILabel					uiLblDefenceRate;			// 나의 방어전 승률
	public UILabel					uiLblNullRank;				// 랭킹 없을 때
	
	// 소환수 관련 UI 처리 List
	public UIButton					uiBtnSummonChange;			// 변경 버튼
	public UIButton					uiBtnLeftChar;
	public UIButton					uiBtnRightChar;
	public UIGrid					uigriSummons;
	public GameObject[]				uiGoSummonsAnchor;			// 소환수 슬롯
	private RotateGameObject		rc;
	private bool					bSyncFailed = false;
	public NHGUIItem_SummonIconLong	pfSummonInvIcon;
	public GameObject[]				uiGoChars;
	public UIGrid					uiGriCharRoot;
	public UILabel					uiLblPartyWarning;			// 편성된 소환수가 없을때 라벨

	/// <summary>
	/// OID of the opponent picked in the battle list; 0 means none is picked, which OnClickPlayPVP
	/// rejects. It is cleared each time the list is requested or rebuilt.
	/// </summary>
	private static ulong			m_SelectPvpUserOID = 0;
	public static ulong SelectPvpUserOID { get { return m_SelectPvpUserOID; } }

	public UIButton					uiBtnRefreshUserList;		// 리스트 갱신
	public UIButton					uiBtnDefenceHistory;		// 방어기록

	public UIScrollView				uiRankScrView;

	List<NHGUIItem_PvpBattleList>	loadedBattleItems	= new List<NHGUIItem_PvpBattleList>();
	List<NHGUIItem_PvpRankRewardList>loadedRewardItems	= new List<NHGUIItem_PvpRankRewardList>();
	List<NHGUIItem_PvpPveRankList>	loadedRankItems		= new List<NHGUIItem_PvpPveRankList>();
	List<NHGUIItem_SummonIconLong>	loadedSummonIcons	= new List<NHGUIItem_SummonIconLong>();
	private List<UITweener>			loadedUITweenSummons= new List<UITweener>();

	/// <summary>
	/// One builder shared by every label writer; each use empties it first, because the one-second
	/// label loop and refreshes reuse it.
	/// </summary>
	private StringBuilder			m_txt = new StringBuilder();

	private PVPInfo					PvpInfo = null;
	/// <summary>
	/// Stays E_TAB_MAX until ShowWindow runs, so OnTabEvent ignores toggle changes fired during
	/// setup.
	/// </summary>
	private EnumPvpTabType			m_eTabType	= EnumPvpTabType.E_TAB_MAX;
	/// <summary>
	/// Non-null while a next-page ranking request is running, which keeps drags from starting a
	/// second one.
	/// </summary>
	private Coroutine				ReqRankFunc = null;			// 다음 랭킹 페이지 요청

	//-----------------------------------------------------------------------------
	// Command
	//-----------------------------------------------------------------------------

	protected override void Awake()
	{
		base.Awake();

		PvpInfo = ArdorServer.MyUser.pvpInfo;

		if (uiBtnClose != null) {
			EventDelegate.Set(uiBtnClose.onClick, OnClickCencel);
		}

		if (uiBtnPlayPVP != null) {
			EventDelegate.Set(uiBtnPlayPVP.onClick, OnClickPlayPVP);
		}

		if (uiBtnRefreshUserList != null) {
			EventDelegate.Set(uiBtnRefreshUserList.onClick, OnClickRefreshUserList);
		}

		if (uiBtnDefenceHistory != null) {
			EventDelegate.Set(uiBtnDefenceHistory.onClick, OnClickDefenceHistory);
		}

		if (uiRankScrView != null) {
			uiRankScrView.onDragFinished = OnRankDragFinished;
		}

		// 탭
		for(int ii = 0, maxValue = uiTabs.Length; ii < maxValue; ++ii) {
			// Copied into a loop-local so each lambda captures its own tab value rather than the
			// shared loop counter.
			EnumPvpTabType _eCaptureType = (EnumPvpTabType)ii;
			EventDelegate.Set(uiTabs[ii].uiToggle.onChange, ()=>{ this.OnTabEvent(_eCaptureType); });
		}

		// 기타
		if (uiBtnSummonChange != null) {
			EventDelegate.Set(uiBtnSummonChange.onClick, OnClickChangeSummon);
		}

		if (uiBtnLeftChar != null) {
			EventDelegate.Set(uiBtnLeftChar.onClick, ()=>{OnClickChangeCharacter(-1);});
		}

		if (uiBtnRightChar != null) {
			EventDelegate.Set(uiBtnRightChar.onClick, ()=>{OnClickChangeCharacter(1);});
		}

		// Carousel over uiGoChars; CallbackMoveChar is told when an item gains or loses focus.
		rc = gameObject.AddComponent<RotateGameObject>();
		if (null != rc) {
			rc.SetInfo(uiGoChars, uiGriCharRoot, 1, CallbackMoveChar);
		}
	}

	//-----------------------------------------------------------------------------
	// Functions
	//-----------------------------------------------------------------------------

	public static void ShowPopup(EnumPvpTabType eTabType)
	{
		User user = ArdorServer.MyUser;

		// Starts the popup on the server's current main character; the carousel may change this
		// local choice later, and SyncMainCharacter pushes it back.
		NHUIHelper.curMainChar = user.MainCharacter;

		Show(eTabType);
	}
	
	void ShowWindow(EnumPvpTabType eTabType)
	{
		m_eTabType = eTabType;

		// Started by name, so OnDisable's StopAllCoroutines also ends it.
		StartCoroutine("RequestPvpInfo");

		// The summon icons are built only on the first show and reused afterwards, together with
		// the tweens found under each anchor.
		if(loadedSummonIcons.Count == 0)
		{
			for(int ii = 0, maxValue = MAX_SUMMON_COUNT; ii < maxValue; ++ii)
			{
				GameObject newObject		= NGUITools.AddChild(uiGoSummonsAnchor[ii], pfSummonInvIcon.gameObject);
				NHGUIItem_SummonIconLong	item		= newObject.GetComponent<NHGUIItem_SummonIconLong>();
				item.SetMode(NHGUIItem_SummonIconLong.eType.MainDeck);
				loadedSummonIcons.Add(item);

				loadedUITweenSummons.AddRange(uiGoSummonsAnchor[ii].GetComponentsInChildren<UITweener>());
			}
			uigriSummons.Reposition();
		}

		// Carousel index is KindID - 1; CallbackMoveChar reads user.Characters at the focused
		// index, so the two must line up.
		rc.SetFocus((int)NHUIHelper.curMainChar.KindID-1);

		NHGlobalEvent.SetDirty(false);
	}

	void HideWindow()
	{
	}

	void OnEnable()
	{
		// ReflashState runs through the global event only while the popup is enabled; OnDisable
		// unregisters it.
		NHGlobalEvent.Add(this.ReflashState);
	}

	void OnDisable()
	{
		NHGlobalEvent.Remove(this.ReflashState);

		StopAllCoroutines();
		// StopAllCoroutines may have stopped RequestNextRankList before it cleared this handle;
		// clearing it here keeps later drags from being blocked.
		ReqRankFunc = null;
	}

	void ReflashState(bool _onlyBody)
	{
		// Skips refreshes that arrive before the popup has finished showing.
		if (isAfterShow == false) {
			return;
		}

		User						user = ArdorServer.MyUser;
		UserStatInfo				charStatInfo = user.ToCharacterStatInfo(DeckType.PVE);

		// Without PVP data only the rank and time labels are reset to dashes; the summon slots and
		// tickets are left as they were.
		if (PvpInfo == null) {
			uiLblRankTitle.text = "-";
			uiLblRank.text = "-";
			uiLblRankInfo.text = "-";
			uiLblRemainTime.text = "-";
			return;
		}

		bool bCanRecvReward = PvpInfo.CanRecvReward;					// 보상 받을수 있는가?

		int nTotalUserCnt = PvpInfo.TotalUserCnt;
		long nCurrWeekEndTick = PvpInfo.CurrWeekEndTick;
		
		PVPRankingInfo rankInfo = PvpInfo.PVPRankInfo;
		// Ranking 0 means the player has no rank this week yet, and the "not played" text is shown
		// in place of rank details.
		bool bRankLoop = rankInfo.Ranking == 0;

		// 계급 표시
		string markFilename;		// 마크 파일 이름
		string rankName;
		string rankNameNo;
		string rankNameEx;
		float rankPossessionRatio;		// 보유중인 수치(%) : 0.025 => 98.7%

		CommFunc.RankNGUIData(rankInfo.Ranking
								, nTotalUserCnt
								, bFormat : true
								, out rankPossessionRatio
								, out markFilename
								, out rankName
								, out rankNameNo
								, out rankNameEx);

		if (bRankLoop) {
			uiLblRankTitle.text = TextLoader.Get(eCommon.UI_PVE_NOT_PLAYED);
			uiLblRank.text = "-";
			uiLblRankInfo.text = "-";
			uiLblWinningRate.text = "-";
			uiLblDefenceRate.text = "-";
		}
		else {
			// 계급, 순위
			{
				m_txt.Remove(0, m_txt.Length);
				// Ranks 1 to 10 show the rank name alone; lower ranks add the extra number text
				// returned by RankNGUIData.
				if (rankInfo.Ranking > MAX_RANK_PAGE) {
					m_txt.AppendFormat("{0}({1})",
										rankName,
										rankNameNo);
				}
				else {
					m_txt.AppendFormat("{0}",
										rankName);
				}
				uiLblRankTitle.text = rankNameEx;
				uiLblRank.text = m_txt.ToString();
			}

			// 점수
			{
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat("{0} {1}", TextLoader.Get(eCommon.LADDER_SCORE_TITLE), PvpInfo.score.ToString());
				uiLblRankInfo.text = m_txt.ToString();
			}

			// 승률 표시
			m_txt.Remove(0, m_txt.Length);
			float fWinningRate = 0f;
			// Guards the division; e.g. 3 wins and 1 loss gives 0.75, shown as "75.00%". With no
			// battles the dash is shown instead.
			if (PvpInfo.BattleWin + PvpInfo.BattleLose > 0) {
				fWinningRate = System.Convert.ToSingle(PvpInfo.BattleWin) / (PvpInfo.BattleWin + PvpInfo.BattleLose);
				m_txt.AppendFormat("{0} : {1}{2} {3}{4} ({5}%)",
									TextLoader.Get(eCommon.WIN_RATE),
									PvpInfo.BattleWin, TextLoader.Get(eCommon.WIN_UNIT),
									PvpInfo.BattleLose, TextLoader.Get(eCommon.LOSE_UNIT),
									string.Format("{0:f2}", fWinningRate * 100f));
			}
			else {
				m_txt.AppendFormat("{0} : {1}",
									TextLoader.Get(eCommon.WIN_RATE),
									noneText);
			}
			uiLblWinningRate.text = m_txt.ToString();

			// 방어전 승률 표시
			m_txt.Remove(0, m_txt.Length);
			float fDefenceRate = 0f;
			// Same calculation as the battle win rate, using defence results; e.g. 2 wins and 2
			// losses shows "50.00%".
			if (PvpInfo.DefenceWin + PvpInfo.DefenceLose > 0) {
				fDefenceRate = System.Convert.ToSingle(PvpInfo.DefenceWin) / (PvpInfo.DefenceWin + PvpInfo.DefenceLose);
				m_txt.AppendFormat("{0} : {1}{2} {3}{4} ({5}%)",
									TextLoader.Get(eCommon.DEFENCE_RATE),
									PvpInfo.DefenceWin, TextLoader.Get(eCommon.WIN_UNIT),
									PvpInfo.DefenceLose, TextLoader.Get(eCommon.LOSE_UNIT),
									string.Format("{0:f2}", fDefenceRate * 100f));
			}
			else {
				m_txt.AppendFormat("{0} : {1}",
									TextLoader.Get(eCommon.DEFENCE_RATE),
									noneText);
			}
			uiLblDefenceRate.text = m_txt.ToString();

			// 승급 보상 랭킹 계산
			int nRewardRank = rankInfo.Ranking;
			// Past rank 10 the reward row is picked by ratio rather than rank: a ratio of 0.025
			// gives floor(2.5) = 2.
			if (rankInfo.Ranking > MAX_RANK_PAGE) {
				nRewardRank = Mathf.FloorToInt(rankPossessionRatio * 100);
			}
			// 승급 보상 목록 채크
			int[] pvpRwdIDs = TablePVP_RWD.Instance.GetPvpReward(nRewardRank);
			// The array is sized from the first reward list, grown for a longer one, and reused on
			// later refreshes.
			if (rwdPackages == null || rwdPackages.Length < pvpRwdIDs.Length) {
				System.Array.Resize(ref rwdPackages, pvpRwdIDs.Length);
			}
			// 승급 보상 목록 표시
			for(byte ii=0; ii<pvpRwdIDs.Length; ++ii) {
				CommFunc.MakeRWDListItem(anchorRankRwds[ii], ref rwdPackages[ii], pvpRwdIDs[ii]);
			}
		}

		// An empty file name means no mark; the sprite already on screen is then left in place.
		if (!markFilename.Equals(string.Empty)) {
			string markName = Path.GetFileNameWithoutExtension(markFilename);
			// Reloads only when no sprite exists or the mark's base name differs from the one on
			// screen, so repeated refreshes don't respawn it.
			if(uiMyGrade.uiSprMyGrade == null  ||  !uiMyGrade.fileName.Equals(markName)) {
				if(uiMyGrade.uiSprMyGrade != null) {
					Destroy(uiMyGrade.uiSprMyGrade);
				}

				GameObject rankGradeBundle = NHAssets.Load<GameObject>(markFilename);
				if(rankGradeBundle) {
					uiMyGrade.uiSprMyGrade = NGUITools.AddChild(uiAnchorMyGrade, rankGradeBundle).GetComponent<UISprite>();
					uiMyGrade.fileName = markName;
				}
			}
		}

		// Reads the deck of the carousel's current character, not the server's main character, so
		// the slots follow the picked character.
		List<Summons> summons = NHUIHelper.curMainChar.PVPsummonsDeck.SummonSlot;

		if (summons.Count <= 0) {
			if(uiLblPartyWarning != null) {
				NGUITools.SetActive(uiLblPartyWarning.gameObject, true);
			}
		}
		else if(uiLblPartyWarning != null) {
			NGUITools.SetActive(uiLblPartyWarning.gameObject, false);
		}

		for(int ii=0, nMaxValue=MAX_SUMMON_COUNT; ii<nMaxValue; ++ii) {
			// SummonSlot is indexed up to MAX_SUMMON_COUNT, with null marking an empty slot. Slots
			// past the list count are treated as empty.
			bool bContent = (ii < summons.Count && null != summons[ii]);
			
			loadedSummonIcons[ii].gameObject.SetActive(bContent);
			if (bContent == false) {
				continue;
			}

			loadedSummonIcons[ii].SetSummonInfo(summons[ii], OnClickSummonItem, default(DeckType));
			loadedSummonIcons[ii].ReflashState(true);
		}

		// Ticket cost of one PVP entry.
		uiLblNeedTicket.text = user.mana.GetUseTicket(eGameOpenType.PVP).ToString();

		// StartCoroutine cannot run on an inactive object; stopping first keeps one label loop at
		// a time.
		if(isActiveAndEnabled) {
			StopCoroutine("UpdateLabel");
			StartCoroutine("UpdateLabel");
		}
	}

	void ResetPvpUserList()
	{
		// Destroys from the end of the list, so removing the last entry never shifts the rest.
		while (loadedBattleItems.Count > 0) {
			NGUITools.Destroy(loadedBattleItems[loadedBattleItems.Count - 1].gameObject);
			loadedBattleItems.Remove(loadedBattleItems[loadedBattleItems.Count - 1]);
		}
	}

	void ResetPvpRankList()
	{
		while (loadedRankItems.Count > 0) {
			NGUITools.Destroy(loadedRankItems[loadedRankItems.Count - 1].gameObject);
			loadedRankItems.Remove(loadedRankItems[loadedRankItems.Count - 1]);
		}

		// Also drops the cached ranking data, so the next visit to the rank tab requests it again.
		PvpInfo.PVPRankingListClear();
	}

	// 내 순위 정보 요청, 보상 수령
	IEnumerator RequestPvpInfo()
	{
		// Week -1 and page -1 ask for the player's own rank. Returning Stop ends the wait;
		// Continue keeps listening for other packets.
		yield return NHNet.Request("C2S_PVPRanking", ePVPLeagueType.Pro, -1, (short)-1, false, true).OnReceived((S2CMethodPacketID SRFCID, object parameters) => {
			if (SRFCID == S2CMethodPacketID._S2C_PVPMyRanking) {
				NHAsyncServerCaller.Params_S2C_PVPMyRanking ack = parameters as NHAsyncServerCaller.Params_S2C_PVPMyRanking;

				int nWeekNo = PvpInfo.WeekNo;
				// A new week makes the cached ranking stale; week 0 means no week is stored yet,
				// so nothing is reset.
				if (nWeekNo != 0 && ack.WeekNo != nWeekNo) {
					ResetPvpRankList();
				}

				PvpInfo.PVPMyRankInfo(ack.WeekNo, ack.CanRecvReward, ack.info, ack.prevInfo, ack.totalUser);
				ReflashState(false);

				// Setting a toggle that is already on does not fire onChange, so the tab is built
				// directly; otherwise turning it on fires OnTabEvent.
				if (uiTabs[(int)m_eTabType].uiToggle.value) {
					OnTabEvent(m_eTabType);
				}
				else {
					uiTabs[(int)m_eTabType].uiToggle.value = true;
				}
				return NHNet.eWait.Stop;
			}
			return NHNet.eWait.Continue;
		});

		// Runs after the rank reply has updated CanRecvReward, so a pending weekly reward is
		// claimed right after the popup opens.
		if (PvpInfo.CanRecvReward) {
			yield return NHNet.Request("C2S_PVPReward", ePVPLeagueType.Pro).OnReceived((S2CMethodPacketID SRFCID, object parameters) => {
				if (SRFCID == S2CMethodPacketID._S2C_PVPReward) {
					PvpInfo.PVPMyRankRewardComplete();

					NHAsyncServerCaller.Params_S2C_PVPReward ack = parameters as NHAsyncServerCaller.Params_S2C_PVPReward;
					NHPopup_RewardPVP.ShowPopup(ack);
					return NHNet.eWait.Stop;
				}
				return NHNet.eWait.Continue;
			});
		}
	}

	IEnumerator UpdateLabel()
	{
		while (true) {
			UpdateDateLabel();
			UpdateTicket();
			UpdateRefindTime();
			yield return new WaitForSeconds(1f);
		}
	}

	// 남은 기간 표시
	void UpdateDateLabel()
	{
		if (PvpInfo == null) {
			return;
		}

		System.DateTime now = ServerTime.Now;
		// CurrWeekEndTick is a DateTime tick count; the remaining span is split into days, hours
		// and minutes.
		System.DateTime weekEnd = new System.DateTime(PvpInfo.CurrWeekEndTick);
		System.TimeSpan remain = weekEnd - now;

		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat("({0}{1} {2}{3} {4}{5})",
							remain.Days, TextLoader.Get(eCommon.TIME_DAY_UNIT),
							remain.Hours, TextLoader.Get(eCommon.TIME_HOUR_UNIT),
							remain.Minutes, TextLoader.Get(eCommon.TIME_MINUTE_UNIT));
		uiLblRemainTime.text = m_txt.ToString();
	}

	// 보유 티켓 표시
	void UpdateTicket()
	{
		User user = ArdorServer.MyUser;
		if (user == null) {
			return;
		}

		int nCurTicket = user.mana.CurTicket;
		uiLblCurrTicket.text = nCurTicket.ToString();
	}

	// 탐색 갱신 시간 표시
	void UpdateRefindTime()
	{
		if (PvpInfo == null) {
			return;
		}

		System.DateTime remainTime;
		System.DateTime updateTime = PvpInfo.updateTIme;
		// No refresh time is stored yet, so the label is left as it is.
		if (updateTime.Ticks <= 0) {
			return;
		}

		m_txt.Remove(0, m_txt.Length);
		if (PvpInfo.nextFindTime > ServerTime.Now.Ticks) {
			long nRemainTick = PvpInfo.nextFindTime - ServerTime.Now.Ticks;
			// The remaining ticks are wrapped in a DateTime only so "HH:mm:ss" can format them;
			// e.g. 90 seconds left shows 00:01:30. Once the time has passed it shows 00:00:00.
			remainTime = new System.DateTime(nRemainTick);
		}
		else {
			remainTime = new System.DateTime(0);
		}
		m_txt.AppendFormat("{0}-{1}", TextLoader.Get(eCommon.PVPLIST_REFIND), remainTime.ToString("HH:mm:ss"));
		uiLblRefindTime.text = m_txt.ToString();
	}

	// 선택한 캐릭터를 서버의 메인 캐릭터로 맞춘다
	void SyncMainCharacter(System.Action _callback)
	{
		// Cleared on every call; PlayPVP reads it after the callback to decide whether to go on.
		bSyncFailed = false;
		User user = ArdorServer.MyUser;
		Character mainChar = user.MainCharacter;
		// Nothing to send when the carousel choice already matches the server's main character.
		if (mainChar == NHUIHelper.curMainChar && _callback != null) {
			_callback();
			return;
		}

		NHNet.Request("C2S_SelectCharacter", NHUIHelper.curMainChar.OID).OnReceived((S2CMethodPacketID SRFCID, object parameters) => {
			// The callback runs on success or error alike; the error case is recorded in
			// bSyncFailed.
			if (SRFCID == S2CMethodPacketID._S2C_SelectCharacter || SRFCID == S2CMethodPacketID._S2C_ErrCode) {
				bSyncFailed = (SRFCID == S2CMethodPacketID._S2C_ErrCode);
				if (_callback != null) {
					_callback();
				}
				return NHNet.eWait.Stop;
			}
			return NHNet.eWait.Continue;
		});
	}

	void OnClickCencel()
	{
		// Closing waits for the character sync so the server keeps the last character the player
		// picked.
		SyncMainCharacter(() => {
			if (NHGUIManager.Instance != null) {
				NHGUIManager.Instance.HideAdditiveWindows();
			}

			// Unregisters before SetDirty(true) so the flag raised for other windows does not
			// refresh this one while it closes.
			NHGlobalEvent.Remove(this.ReflashState);
			NHGlobalEvent.SetDirty(true);

			OnBack();
		});
	}

	void CallbackMoveChar(GameObject target, bool bChoice)
	{
		// "_Sprite_On" is the highlight child of a carousel item and is shown only while that item
		// has focus.
		Transform trOn = target.transform.FindChild("_Sprite_On");
		if (null != trOn) {
			trOn.gameObject.SetActive(bChoice);
		}

		if (bChoice) {
			User user = ArdorServer.MyUser;
			// Carousel index is used directly as an index into user.Characters.
			NHUIHelper.curMainChar = user.Characters[rc.CurrentIndex];
			NHGlobalEvent.SetDirty(true);

			// Replays the summon slot tweens each time a new character takes focus.
			loadedUITweenSummons.ForEach(tween => tween.PlayForward());
		}
	}

	void OnClickChangeSummon()
	{
		NHPopup_DungeonViewPVPTeamEdit.ShowPopup();
	}

	void OnClickChangeCharacter(int _step)
	{
		rc.Move(_step);
	}

	public void OnClickSummonItem(NHGUIItem_SummonIconLong _item)
	{
	}

	void SetActiveTabs()
	{
		// Shows each tab's content only while its toggle is on.
		for(int ii = 0, maxValue = (int)EnumPvpTabType.E_TAB_MAX; ii < maxValue; ++ii) {
			NGUITools.SetActive(uiTabs[ii].uiTargetList, uiTabs[ii].uiToggle.value);
		}
	}

	void OnTabEvent(EnumPvpTabType eTabType)
	{
		// onChange fires for toggles turning off too; those calls, and any before ShowWindow, are
		// ignored.
		if (m_eTabType == EnumPvpTabType.E_TAB_MAX || !uiTabs[(int)eTabType].uiToggle.value) {
			return;
		}

		m_eTabType = eTabType;

		switch (eTabType) {
		case EnumPvpTabType.E_TAB_USERLIST:
			InitMakePvpUserList();
			break;
		case EnumPvpTabType.E_TAB_RANK:
			StartCoroutine(InitMakePvpRankList());
			break;
		case EnumPvpTabType.E_TAB_REWARD:
			StartCoroutine(MakeRankRewardList());
			break;
		}
	}

	// 배틀 탭
	void InitMakePvpUserList()
	{
		// First visit requests the list from the server; later visits rebuild the rows only if
		// none exist.
		if (!PvpInfo.isContainUserList) {
			StartCoroutine("RequestPvpUserList", false);
		}
		else if (loadedBattleItems.Count == 0) {
			MakePvpUserScroll();
		}
	}

	void MakePvpUserScroll()
	{
		m_SelectPvpUserOID = 0;

		UIGrid grid = uiTabs[(int)EnumPvpTabType.E_TAB_USERLIST].uiGrid;
		CommFunc.MakeScrollList<NHGUIItem_PvpBattleList>(grid, itemBattle, loadedBattleItems, PvpInfo.targetList.Count, SetPvpUserItem);
	}

	IEnumerator RequestPvpUserList(bool bRefresh)
	{
		m_SelectPvpUserOID = 0;

		// bRefresh false fetches the current list; true asks for a new search, which
		// OnClickRefreshUserList may charge for.
		yield return NHNet.Request("C2S_GetPVPUserList", bRefresh).OnReceived((S2CMethodPacketID SRFCID, object parameters) => {
			if (SRFCID == S2CMethodPacketID._S2C_RefreshPVPUser) {
				ResetPvpUserList();

				NHAsyncServerCaller.Params_S2C_RefreshPVPUser ack = parameters as NHAsyncServerCaller.Params_S2C_RefreshPVPUser;
				PvpInfo.RefreshTargetUser(ack.time, ack.infos);
				MakePvpUserScroll();
				return NHNet.eWait.Stop;
			}

			// An update to the player's own info can come before the list; it marks the state
			// dirty and keeps waiting for the list.
			if (SRFCID == S2CMethodPacketID._S2C_UpdateMyPVPInfo) {
				NHAsyncServerCaller.Params_S2C_UpdateMyPVPInfo ackInfo = parameters as NHAsyncServerCaller.Params_S2C_UpdateMyPVPInfo;
				PvpInfo.UpdateMyPVPInfo(ackInfo.myInfo);
				NHGlobalEvent.SetDirty(true);
			}
			else if (SRFCID == S2CMethodPacketID._S2C_ErrCode) {
				return NHNet.eWait.Stop;
			}
			return NHNet.eWait.Continue;
		});
	}

	void SetPvpUserItem(NHGUIItem_PvpBattleList item, int index)
	{
		item.SetUserInfoItem(PvpInfo.targetList[index], OnUserClickEvent);
	}

	public void OnUserClickEvent(ulong _oid)
	{
		m_SelectPvpUserOID = _oid;

		PVPBaseUserInfo info = PvpInfo.targetList.Find(x => x.m_UserOID == m_SelectPvpUserOID);
		// The play button is enabled only when the picked entry's m_VsRet is 0.
		uiBtnPlayPVP.isEnabled = info.m_VsRet == 0;
	}

	IEnumerator PlayPVP()
	{
		bool bSync = false;
		// The server must use the picked character before the battle starts; a failed sync ends
		// the flow here.
		SyncMainCharacter(() => { bSync = true; });
		while (!bSync) {
			yield return null;
		}
		if (bSyncFailed) {
			yield break;
		}

		User user = ArdorServer.MyUser;

		// 소환수가 편성되지 않은 캐릭터 확인
		int emptyIdx = user.Characters.FindIndex(x => x.PVPsummonsDeck.IsFullEmptySummonSlot());
		if (emptyIdx > -1) {
			yield return NHPopup_YesNo.ShowModal(TextLoader.Get(eCommon.WARNING_NOSUMMON_DESC), TextLoader.Get(eCommon.WARNING_NOSUMMON_TITLE));
			if (NHPopup_YesNo.lastReply == PopupReply.Cancel) {
				yield break;
			}
		}

		// Entry needs enough tickets; otherwise only the "not enough tickets" message is shown.
		if (user.mana.IsEnableJoinResource(eGameOpenType.PVP, 0)) {
			m_txt.Remove(0, m_txt.Length);
			PVPBaseUserInfo info = PvpInfo.targetList.Find(x => x.m_UserOID == m_SelectPvpUserOID);
			// Spaces are removed from the opponent name before it is put into the start message.
			m_txt.AppendFormat(TextLoader.Get(eCommon.PVP_START_INFO), info.m_Name.Replace(" ", string.Empty));

			NHPopup_YesNo.Show((PopupReply reply) => {
				if (reply == PopupReply.Ok) {
					GoToPvp();
				}
			}, m_txt.ToString(), TextLoader.Get(eCommon.PVP_ARENA));
		}
		else {
			NHPopup_Confirm.Show(TextLoader.Get(eCommon.WORLDMAP_GOACT_FAILINFO_TICKET), TextLoader.Get(eCommon.WARRING_TITLE));
		}
	}

	void OnClickPlayPVP()
	{
		if (m_SelectPvpUserOID <= 0) {
			NHPopup_SimpleMessage.Show(TextLoader.Get(eCommon.PVP_START_NOTSELETETARGET));
			return;
		}

		// Restarting by name makes sure only one start flow runs at a time.
		StopCoroutine("PlayPVP");
		StartCoroutine("PlayPVP");
	}

	void GoToPvp()
	{
		// The target and battle flag are stored before the request, for the arena scene that loads
		// after the join reply.
		GlobalData.Instance.m_PvpTargetOID = m_SelectPvpUserOID;
		GlobalData.Instance.m_PvpBattle = true;

		NHNet.Request("C2S_PVPBattleStart", m_SelectPvpUserOID).OnReceived((S2CMethodPacketID SRFCID, object parameters) => {
			switch (SRFCID) {
			case S2CMethodPacketID._S2C_PvPJoinComplete:
				NHLevelTransaction.FadeOut_And_LoadLevel_WithLoading("PVP_Arena", false);
				return NHNet.eWait.Stop;
			case S2CMethodPacketID._S2C_ErrCode:
				return NHNet.eWait.Stop;
			default:
				return NHNet.eWait.Continue;
			}
		});
	}

	void OnClickRefreshUserList()
	{
		int nReqCash = PvpInfo.refreshReqCash;
		// A cost of 0 means the new search is free and starts without asking.
		if (nReqCash == 0) {
			StartCoroutine("RequestPvpUserList", true);
			return;
		}

		// Needs cash strictly above the cost: with a cost of 10 and cash of 10 the "not enough"
		// message is shown.
		if (nReqCash < ArdorServer.MyUser.Cash) {
			NHPopup_CrownConfirm.Show((PopupReply reply) => {
				if (reply == PopupReply.Ok) {
					StartCoroutine("RequestPvpUserList", true);
				}
			}, TextLoader.Get(eCommon.PVP_USER_RESEARCH_INFO), TextLoader.Get(eCommon.PVP_USER_RESEARCH), nReqCash);
		}
		else {
			NHPopup_Confirm.Show(TextLoader.Get(eCommon.PVP_USER_RESEARCH_INFO2), TextLoader.Get(eCommon.PVP_USER_RESEARCH));
		}
	}

	void OnClickDefenceHistory()
	{
		NHPopup_PVPDefenseRecord.ShowPopup();
	}

	// 보상 탭
	IEnumerator MakeRankRewardList()
	{
		// The reward table does not change while the popup is open, so its rows are built only
		// once.
		if (loadedRewardItems.Count > 0) {
			yield break;
		}

		// Waits one frame before filling the grid.
		yield return null;

		UIGrid grid = uiTabs[(int)EnumPvpTabType.E_TAB_REWARD].uiGrid;
		int pveListCount = TablePVP_RWD.Instance.DataCount();
		CommFunc.MakeScrollList<NHGUIItem_PvpRankRewardList>(grid, itemReward, loadedRewardItems, pveListCount, SetRankRewardItem);
	}

	void SetRankRewardItem(NHGUIItem_PvpRankRewardList item, int index)
	{
		item.SetPvpRankReward(TablePVP_RWD.Instance.Find(index));
	}

	// 랭킹 탭
	IEnumerator InitMakePvpRankList()
	{
		// A negative span means the hourly ranking refresh has passed, so cached pages are dropped
		// and requested again.
		if (RefreshRankTime().Ticks < 0) {
			ResetPvpRankList();
		}

		if (PvpInfo.PVPRankCount == 0) {
			yield return StartCoroutine(RequestRankList());
		}
		else if (loadedRankItems.Count == 0) {
			MakeRankList();
		}

		StartCoroutine(UpdateRankTime());
		yield return null;
	}

	// 랭킹 갱신까지 남은 시간
	System.TimeSpan RefreshRankTime()
	{
		System.DateTime refreshTime = new System.DateTime(PvpInfo.RankTick);
		// Ranking refreshes one hour after RankTick; e.g. RankTick at 10:00 with server time 10:45
		// leaves 15 minutes.
		refreshTime = refreshTime.AddMinutes(60);
		System.TimeSpan remain = refreshTime - ServerTime.Now;
		return remain;
	}

	IEnumerator UpdateRankTime()
	{
		while (true) {
			System.TimeSpan sp = RefreshRankTime();
			// Rounds the minutes up and never shows below zero; 14m30s left shows 15, and 3
			// minutes overdue gives -3 + 1 = -2, shown as 0.
			uiLblNullRank.text = string.Format(TextLoader.Get(eCommon.RANKING_COOLTIME_REMAINTIMEDESC), System.Math.Max(0, sp.Minutes + 1));
			yield return new WaitForSeconds(10f);
		}
	}

	void MakeRankList()
	{
		UIGrid grid = uiTabs[(int)EnumPvpTabType.E_TAB_RANK].uiGrid;
		CommFunc.MakeScrollList<NHGUIItem_PvpPveRankList>(grid, itemRank, loadedRankItems, PvpInfo.PVPRankCount, SetRankItem);
	}

	IEnumerator RequestRankList()
	{
		bool bResetRequest = false;
		ResultType bSuccess;

		do {
			int _weekNo = -1;
			short _pageNo = -1;
			// With nothing cached, week and page -1 ask for the first page; after that the stored
			// week and next page number are sent.
			if (PvpInfo.RankInfos.Count > 0) {
				_weekNo = PvpInfo.WeekNo;
				_pageNo = (short)PvpInfo.RankPageNo;
			}

			bSuccess = ResultType.Failed;

			yield return NHAsyncServerCaller.Request("C2S_PVPRanking", ePVPLeagueType.Pro, _weekNo, _pageNo, true, true).OnResult(
				new NHAsyncServerCaller.Delegate_S2C_PVPRanking((result, _ack) => {
					bSuccess = result;

					// 랭킹이 갱신되었으면 처음부터 다시 요청
					if (PvpInfo.PVPRankCount > 0 && PvpInfo.RankTick != _ack.ranktick) {
						ResetPvpRankList();
						PvpInfo.RankTick = _ack.ranktick;
						bResetRequest = true;
					}
					else {
						bResetRequest = false;
						PvpInfo.RankTick = _ack.ranktick;
						// An empty page adds nothing and leaves the page counter unchanged.
						if (_ack.rankingList.Length > 0) {
							PvpInfo.RankInfos.AddRange(_ack.rankingList);
							PvpInfo.RankPageNo++;
							MakeRankList();
						}
					}
				}));

			// A failed request ends the loop even when a reset was pending.
			if (bSuccess != ResultType.Success) {
				yield break;
			}
		} while (bResetRequest);
	}

	void OnRankDragFinished()
	{
		if (ReqRankFunc != null || !isActiveAndEnabled) {
			return;
		}

		UIGrid grid = uiTabs[(int)EnumPvpTabType.E_TAB_RANK].uiGrid;
		float listHeight = grid.cellHeight * loadedRankItems.Count;
		// finalClipRegion holds the panel center in x, y and its size in z, w. Scrolling down
		// lowers y, so w - y grows; with w 400 and 10 rows of 100, the next page loads once y
		// drops below -700.
		Vector4 clipRegion = uiRankScrView.panel.finalClipRegion;
		if (clipRegion.w - uiRankScrView.panel.finalClipRegion.y > listHeight + uiRankScrView.panel.finalClipRegion.w * 0.25f) {
			// StartCoroutine runs the body up to its first yield before this assignment, so
			// RequestNextRankList still sees a null handle on its first check.
			ReqRankFunc = StartCoroutine("RequestNextRankList");
		}
	}

	IEnumerator RequestNextRankList()
	{
		if (ReqRankFunc != null) {
			yield break;
		}

		// Stops fetching after 10 pages.
		if (PvpInfo.RankPageNo < MAX_RANK_PAGE) {
			yield return StartCoroutine(RequestRankList());
		}

		yield return null;
		// Clears the handle one frame after the request so the next drag can fetch another page.
		ReqRankFunc = null;
	}

	void SetRankItem(NHGUIItem_PvpPveRankList item, int index)
	{
		// Row index maps straight into the cached RankInfos list, which RequestRankList appends to
		// page by page.
		PVPRankingInfo info = PvpInfo.RankInfos[index];
		item.SetPvpRankItem(index, info);
	}
}

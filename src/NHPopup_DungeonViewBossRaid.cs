/*
 * Drives a boss raid lobby popup with two tabs. The single tab lists raid dungeons from the boss
 * battle table. The multi tab lists co-op raid slots that the user can reserve, cancel or enter.
 * Clicking a list item, or forcing a click on a stored index, fills the lower boss panel through
 * SetBossInfo and sets the action buttons. A RotateGameObject carousel picks the character kept in
 * NHUIHelper.curMainChar, and while the popup is enabled ReflashState redraws the play counts and
 * that character's summon icons. Before a raid starts or the popup closes, SyncMainCharacter asks
 * the server to select that character when it differs from the user's main one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
/// <summary>
/// 보스 레이드 던젼 타입 팝업입니다.
/// </summary>
public class NHPopup_DungeonViewBossRaid : NHGUIPopup<NHPopup_DungeonViewBossRaid>
{
	#region 메크로 정의 
	/// <summary>
	/// ShowWindow builds one icon per anchor up to this count, and ReflashState reads this many
	/// entries from the deck's SummonSlot list, so uiGoSummonsAnchor and that list need at least
	/// this many entries.
	/// </summary>
	public const int MAX_SUMMON_COUNT = 5;
	//-------------------------------------------
	// 전체				tab_dungeon_boss_raid(개인 | 혼합)					// 인덱스가 Type임
	public enum EnumTabType
	{
		E_TAB_SINGLE		= 0,		// 개인
		E_TAB_MULTI			= 1,		// 혼합

		/// <summary>
		/// E_TAB_MAX means no tab is chosen yet and is the starting value of m_eTabType.
		/// </summary>
		E_TAB_MAX
	}


	//-------------------------------------------
	// 왼쪽		좌측 : Dungeon_boss_raid_lobby_bg_upper_side
	// 탭타입1	UIToggle----frame_null_s_02 : normal if not show
	//			UIToggle----frame_active_s_02 : tab UI if show
	[Serializable]
	public struct TabInfo
	{
		// 좌측으로 툴바 토글 
		public UIToggle uiToggle;
		public UIGrid uiGrid;	// 프리팹 붙이는곳 
	}
	/// <summary>
	/// Indexed by EnumTabType. Awake binds each toggle to the tab whose value equals its position,
	/// and the list builders take the grid at that tab's index.
	/// </summary>
	public TabInfo[] uiTabs;
	
	//------------------------------------------------
	// dungeon_boss_raid_back_btn
	public UIButton	uiBtnClose;


	//------------------------------------------------
	// 윗쪽
	// 오른쪽 상단  : tab_dungeon_boss_raid_player_number
	// 프리팹 리스트 : NHGUIItem_RaidDungeonList
	public NHGUIItem_RaidDungeonList itemDungeon;
	public UILabel				uiLblCurrPlayCount;				// top_refresh_label
	public UILabel				uiLblLimitPlayCount;			// top_change_label
	public UILabel				uiLblRefreshTime;
	public GameObject			playCountRoot;
	public UIButton				uiBtnPlayRaid;					// 해당 보스 레이드 버튼활성화
	//-------------------------------------------------
	private int					m_CurrDay = 0;
	/// <summary>
	/// Loaded from the table on the first single-tab visit. MakeDungeonList returns early once this
	/// is set, so the single list is built only once per popup instance.
	/// </summary>
	private List<DataBossBTL>	m_BossInfos = null;
	/// <summary>
	/// Kept in list order, so a dungeon index is also an index into this list and into m_BossInfos.
	/// </summary>
	private List<NHGUIItem_RaidDungeonList> loadedDungeonItems = new List<NHGUIItem_RaidDungeonList>();

	//------------------------------------------------
	// multi
	public NHGUIItem_GoldBossMultiList itemMulti;
	/// <summary>
	/// Button i stands for CoopDGReserveState i + 1. OnMultiClickEvent shows only the button for
	/// the selected slot's state.
	/// </summary>
	public UIButton[]				uiBtnMulti;
	/// <summary>
	/// Co-op list indexes. Each entry gives two rows, so row r reads entry r / 2 with sub index r %
	/// 2.
	/// </summary>
	private List<int>				m_RefIDXList = null;
	private List<NHGUIItem_GoldBossMultiList> loadedMultiItems = new List<NHGUIItem_GoldBossMultiList>();
	private EnumTabType				m_eTabType = EnumTabType.E_TAB_MAX;
	//-------------------------------------------------
	// 하단의 보스정보	lbx_character_bg_intro
									// wnd_dungeon_boss_raid_character_info
									// txt_dungeon_name
	public UILabel					uiLblDungeonName;
	public UILabel					uiLblPower;
	public GameObject				bossAnchor;						// 보스 몬스터가 보여지는데 
	public NHGUIItem_MonsterIcon	pfMonsterIcon;
	/// <summary>
	/// Created on the first SetBossInfo call and reused after that.
	/// </summary>
	private NHGUIItem_MonsterIcon	loadedIcon;
	public UILabel					uiLblElement;					// 불,물,.. 등등
	public UILabel					uiLblBossDesc;					// 보스에 대한 설명 

	//-------------------------------------------------
	// sub scene
								// dungeon_boss_raid_character_lobby_bg_low
	public UIButton				uiBtnSummonChange;				// 진화탭으로 넘겨주기  lobby_chg_tab_btn_summon 
	public UIButton				uiBtnLeftChar;					// dungeon_boss_raid_character_move_btn_l
	public UIButton				uiBtnRightChar;					// dungeon_boss_raid_character_move_btn_r
	//--------------------------------------------
	// 아래 summon 이미지 표시
	public UIGrid				uigriSummons;
	public GameObject[] 		uiGoSummonsAnchor;			// 5개가 있습니다.
	private RotateGameObject	rc = null;
	/// <summary>
	/// Set by SyncMainCharacter when the server answers with an error code. PlayRaid and PlayMulti
	/// end after the sync when this is true.
	/// </summary>
	private bool				bSyncFailed = false;
	public NHGUIItem_SummonIconLong pfSummonInvIcon;
	//-------------------------------------------------
	public GameObject[]			uiGoChars;
	public UIGrid				uiGriCharRoot;
	//-------------------------------------------------
	// 선택된 보스 정보
	private DataBossBTL			dgInfo;
	//-------------------------------------------------
	// Summon 선택 UITweener
	private List<NHGUIItem_SummonIconLong> loadedSummonIcons = new List<NHGUIItem_SummonIconLong>();
	/// <summary>
	/// Tweens collected from every summon anchor in ShowWindow. CallbackMoveChar plays them forward
	/// when a character is chosen.
	/// </summary>
	private List<UITweener> loadedUITweenSummons = new List<UITweener>();
	#endregion
	#region Public 초기화 
	/// <summary>
	/// Static, so the last chosen dungeon survives closing the popup. OnTabEvent re-selects it when
	/// the single tab opens, and -1 means none.
	/// </summary>
	static int		m_SelectDungeon = -1;
	public static int SelectDungeonIndex { get { return m_SelectDungeon; } }
	/// <summary>
	/// Static multi-row selection. It is re-selected by InitMultiList and is read by OnClickEvent
	/// to find the slot.
	/// </summary>
	static int		m_SelectMulti = -1;
	public static int SelectMulti { get { return m_SelectMulti; } }
	//-------------------------------------------------
	StringBuilder m_txt = new StringBuilder();
	/// <summary>
	/// Binds every button and toggle. The loops copy the counter into st and eTabType first, so
	/// each lambda captures its own value instead of the single shared loop variable.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Day of the month at creation. UpdateRefreshTime compares it with the server clock to
		// detect a new day.
		m_CurrDay = ServerTime.Now.Day;

		//-------------------------------------
		// 윗쪽
		if(null != uiBtnClose)
			EventDelegate.Set(uiBtnClose.onClick, OnClickCencel);
		if(null != uiBtnPlayRaid)
			EventDelegate.Set(uiBtnPlayRaid.onClick, OnClickPlayRaid);
		//--------------------------------------
		// multi 버튼
		for(int i = 0, max = uiBtnMulti.Length; i < max; ++i)
		{
			// Button 0 maps to state 1, button 1 to state 2, and so on. This matches the state - 1
			// check in OnMultiClickEvent.
			CoopDGReserveState st = (CoopDGReserveState)(i + 1);
			EventDelegate.Set(uiBtnMulti[i].onClick, () => { OnClickEvent(st); });
		}
		for(int i = 0, max = uiTabs.Length; i < max; ++i)
		{
			EnumTabType eTabType = (EnumTabType)i;
			EventDelegate.Set(uiTabs[i].uiToggle.onChange, () => { OnTabEvent(eTabType); });
		}

		//------------------------------------------
		// 하단 캐릭터 인벤
		// 소환수를 바꾸기 버튼 탭	UIButton	lobby_chg_tab_btn_summon
		if(null != uiBtnSummonChange)
			EventDelegate.Set(uiBtnSummonChange.onClick, OnClickChangeSummon);

		// 캐릭터 좌측이동
		if(null != uiBtnLeftChar)
			EventDelegate.Set(uiBtnLeftChar.onClick, () => { OnClickChangeCharacter(-1); });
		// 캐릭터 우측이동
		if(null != uiBtnRightChar)
			EventDelegate.Set(uiBtnRightChar.onClick, () => { OnClickChangeCharacter(1); });

		// The carousel rotates the uiGoChars objects, and CallbackMoveChar is registered with it
		// to update the chosen character.
		rc = gameObject.AddComponent<RotateGameObject>();
		if(null != rc)
		{
			rc.SetInfo(uiGoChars, uiGriCharRoot, 1, this.CallbackMoveChar);
		}
	}
	#endregion
	#region 보스레이드 보기 
	//-------------------------------------------------
	// 탭 UI보여주기 : show
	public static void ShowPopup()
	{
		//-----------------------------------------
		// 나의 주인장 파악 
		User user = ArdorServer.MyUser;
		// The carousel character starts as the user's main character. SyncMainCharacter therefore
		// sends no request unless the player rotates to another character.
		NHUIHelper.curMainChar = user.MainCharacter;
		NHGUIPopup<NHPopup_DungeonViewBossRaid>.Show();
	}
	//--------------------------------------
	// show before data apply
	private void ShowWindow()
	{
		// Icons and tweens are built only on the first show, and later shows reuse them.
		if(0 == loadedSummonIcons.Count)
		{
			// SmmonInventory 개수만큼 아이콘을 만들어 붙이면 됩니다.
			for(int i = 0, max = MAX_SUMMON_COUNT; i < max; ++i)
			{
				// One icon is placed under each anchor, so loadedSummonIcons[i] matches deck slot
				// i.
				GameObject goIcon = NGUITools.AddChild(uiGoSummonsAnchor[i], pfSummonInvIcon.gameObject);
				var zz = goIcon.GetComponent<NHGUIItem_SummonIconLong>();
				zz.SetMode(NHGUIItem_SummonIconLong.eType.MainDeck);
				loadedSummonIcons.Add(zz);
				loadedUITweenSummons.AddRange(uiGoSummonsAnchor[i].GetComponentsInChildren<UITweener>());
			}
			uigriSummons.Reposition();
		}

		//--------------------------------
		rc.SetFocus((int)NHUIHelper.curMainChar.KindID - 1);
		//--------
		// 갱신시간 
		StartCoroutine("UpdateRefreshTime");

		// The refresh-time coroutine is started by name just above. It ends on a new day and is
		// started again only here.
		NHGlobalEvent.SetDirty(false);
	}
	//-- after hide
	private void HideWindow()
	{
		
	}
	#endregion
	#region 
	private void OnEnable()
	{
		// ReflashState is registered only while the object is enabled.
		NHGlobalEvent.Add(ReflashState);
	}

	private void OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}

	//-------------------------------------------------
	//-------------------------------------------------
	private void ReflashState(bool _onlyBody)
	{
		// Nothing is redrawn until the base popup reports that the show has finished.
		if(false == isAfterShow)
			return;

		// 남은횟수 & 초기화 제어 
		User user = ArdorServer.MyUser;
		// When every daily entry is used, the counter is hidden and the countdown label, written
		// by UpdateRefreshTime, is shown instead.
		if(false == IsRaidPlayable())
		{
			NGUITools.SetActive(playCountRoot.gameObject, false);
			NGUITools.SetActive(uiLblRefreshTime.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(playCountRoot.gameObject, true);
			NGUITools.SetActive(uiLblRefreshTime.gameObject, false);

			// Used entries are clamped to the limit so the remainder cannot go negative. With a
			// limit of 5: 2 used shows 3 of 5, and 7 counted shows 0 of 5.
			int		Count = Math.Min(user.BossDGCount, TableBalance.LimitEnterSingleBossDG);
			uiLblCurrPlayCount.text = (TableBalance.LimitEnterSingleBossDG - Count).ToString();	// top_refresh_label : 하루 리프레시
			uiLblLimitPlayCount.text = TableBalance.LimitEnterSingleBossDG.ToString();			// top_change_label : 하루 제한 횟수
		}

		//---------------------------------
		// 소환수 인벤토리 만 최신화 
		List<Summons>	summons = NHUIHelper.curMainChar.summonsDeck.SummonSlot;
		for(int i = 0, max = MAX_SUMMON_COUNT; i < max; ++i)
		{
			// All MAX_SUMMON_COUNT slots are read, so SummonSlot must hold that many entries even
			// when slots are empty. Empty slots pass null to the icon.
			bool issummons = null != summons[i];
			loadedSummonIcons[i].SetSummonInfo(!issummons ? null : summons[i], OnClickSummonItem);
			//--------------------------------
			// 콜백을 지웠으므로  변경 외형 복구
			loadedSummonIcons[i].ApplyBossRecommandElement(null == dgInfo ? eElement.None : (eElement)dgInfo.ReqElemental);
			
			// The icon is refreshed after its summon and recommended element are applied, so it
			// draws both.
			loadedSummonIcons[i].ReflashState(true);
		}
	}
	//---------------------------------------------------
	// body 내용바꾸기 
	private void SetBossInfo(int bossID, int reqBattlePoint, string title, string element)
	{
		// 아바타 붙이기
		if(null == this.loadedIcon)
		{
			// Instantiated under bossAnchor the first time a boss is shown.
			GameObject goIcon = NGUITools.AddChild(bossAnchor, pfMonsterIcon.gameObject);
			this.loadedIcon = goIcon.GetComponent<NHGUIItem_MonsterIcon>();
		}
		// The boss ID is looked up in the monster table to draw its icon, and the same ID keys the
		// description text below.
		DataMonster info = TableData<TableMonster, DataMonster>.Instance.Find(bossID);
		loadedIcon.SetMonsterIcon(info);

		//--------------------------
		// 보스 공략법 
		uiLblElement.text = element;
		uiLblDungeonName.text = title;

		//보스 전투력 권장 
		this.uiLblPower.text = NHCommonUtils.RecommendBattlePower(reqBattlePoint, NHUIHelper.curMainChar.StatInfo.m_BattlePower);

		//----------------------------
		// 보스의 간략한 소개  
		uiLblBossDesc.text = TextLoader.Get(Files.MonsterBossDesc, bossID);
	}
	
	//-------------------------------------
	private void OnTabEvent(EnumTabType eTabType)
	{
		// pass check
		if(false == this.uiTabs[(int)eTabType].uiToggle.value)
			return;

		//------------------------------
		// 혼합 보스
		m_eTabType = eTabType;
		// Runs only for a toggle that just turned on, because OnTabEvent ignores the off event of
		// the tab being left.
		switch(eTabType)
		{
		case EnumTabType.E_TAB_SINGLE:
			MakeDungeonList();
			// MakeDungeonList selects index 0 on its first run, and then the stored index replaces
			// it if it is in range. On the first visit the stored index is -1, so row 0 stays
			// selected.
			ForceClickDGList(m_SelectDungeon);
			break;

		case EnumTabType.E_TAB_MULTI:		// multi
			// The multi list is built one frame later inside InitMultiList.
			StartCoroutine(InitMultiList());
			break;
		}
	}

	//-----------------------------------------
	// 보스 던전 
	void	MakeDungeonList()
	{
		// The list is already built, so nothing is reloaded.
		if(null != m_BossInfos)
			return;

		UIGrid uiGrid = uiTabs[(int)EnumTabType.E_TAB_SINGLE].uiGrid;
		m_BossInfos = TableData<TableBossBTL, DataBossBTL>.Instance.GetRaidList(DataBossBTL.EnumRaidType.E_RAID_SINGLE);
		// Fills loadedDungeonItems with one item per boss, and SetDungeonItem receives each index.
		CommFunc.MakeScrollList<NHGUIItem_RaidDungeonList>(uiGrid, itemDungeon, loadedDungeonItems, m_BossInfos.Count, SetDungeonItem);
		ForceClickDGList(0);
	}
	/// <summary>
	/// Updates the countdown to the next entry reset once per second while the single tab is on. It
	/// stops after handling a day change.
	/// </summary>
	IEnumerator UpdateRefreshTime()
	{
		while(true)
		{
			// 보스 레이드 탭 보이지 않는다면(켜져있지 않다면) 실행되지 않음
			while(false == this.uiTabs[(int)EnumTabType.E_TAB_SINGLE].uiToggle.value)
			{
				yield return null;
			}

			//----------------------------
			User user = ArdorServer.MyUser;
			// 자정이 되었는가 
			if(m_CurrDay == ServerTime.Now.Day)
			{
				// 표시를 하고 있는 경우에만
				if(true == this.uiLblRefreshTime.isActiveAndEnabled)
				{
					// 다음 리프래시까지의 시간 갱신 표시 
					DateTime serverTime = ServerTime.Now;
					// Hours and Minutes drop whole days and seconds. For example, 1 h 5 m 59 s
					// left shows as 01:05.
					TimeSpan remainTime = user.BossDGCountRefreshTime - serverTime;
					
					// One builder is cleared and reused on every tick.
					m_txt.Remove(0, m_txt.Length);
					m_txt.AppendFormat("{0:D2}:{1:D2}", remainTime.Hours, remainTime.Minutes);
					uiLblRefreshTime.text = m_txt.ToString();
				}
			}
			else
			{
				// On a new day the user's boss entry info is reset with the daily limit through
				// SetBossDGInfo and the new day is stored. The coroutine then ends, and only
				// ShowWindow starts it again.
				user.SetBossDGInfo((short)TableBalance.LimitEnterSingleBossDG);
				m_CurrDay = ServerTime.Now.Day;

				// UI 업데이트 !!
				NHGlobalEvent.SetDirty(false) ;
				yield break;
			}
			// Update time: 1s 
			yield return new WaitForSeconds(1f);
		}
	}
	//---------------------------------
	// index 순서대로 채우기 
	private void SetDungeonItem(NHGUIItem_RaidDungeonList item, int index)
	{
		// Index i of the grid takes boss i, and OnDgClickEvent receives the clicks.
		item.SetRaidDungeonItem(index, m_BossInfos[index], OnDgClickEvent);
	}
	
	//---------------------------------------------
	private void ForceClickDGList(int select)
	{
		// Out-of-range values, such as -1 before any choice, are ignored.
		if(0 <= select && loadedDungeonItems.Count > select)
			loadedDungeonItems[select].OnItemSelect();
	}

	//------------------------------------------------
	// list 클릭했을 때, 아니면 강제로 누른 것 
	public void OnDgClickEvent(int i, bool unLock)
	{
		// The index and the lock flag are stored before the range check. A negative index still
		// updates the play button but leaves the boss panel as it was.
		m_SelectDungeon = i;
		this.uiBtnPlayRaid.isEnabled = unLock;

		if(0 > m_SelectDungeon)
			return;

		dgInfo = m_BossInfos[m_SelectDungeon];
		int _bossID		= dgInfo.Monster1_NUM;
		int _battlePoint= dgInfo.ReqBattlePoint;
		string _title	= TextLoader.Get(Files.BossBTL, dgInfo.No);
		string _eElem	= dgInfo.GetStrReqElementIcon();
		SetBossInfo(_bossID, _battlePoint, _title, _eElem);
	}

	//------------------------------------------------
	private void OnClickPlayRaid()
	{
		// There is nothing to play until a dungeon is selected.
		if(0 > m_SelectDungeon)
			return;

		// The coroutine is started by name so that StopCoroutine can end an earlier run that is
		// still waiting. Only one start sequence runs at a time.
		StopCoroutine("PlayRaid");
		StartCoroutine("PlayRaid");
	}
	private IEnumerator PlayRaid()
	{
		// 1_) 여기서 메인캐릭터를 넘겨줍니다(능력치 계산) : 꼭 동기화가 된 다음에 이전해 주세요 
		bool bSync = false;
		// The callback fires either at once or when the server replies. The loop checks once per
		// frame until then.
		SyncMainCharacter(() => { bSync = true; });
		while(!bSync)
			yield return null;
		if(bSyncFailed)
			yield break;


		// 2_) adventure_dungeon_scene NHGUIPopup_RaidPrepare.cs 참조하여 팝업(Modal) 
		DataBossBTL bossInfo = m_BossInfos[m_SelectDungeon];

		//-----------------------------------
		// 3_) 소환수가 없으면 확인 
		SummonsDeck deck = ZenriMex.ArdorServer.MyUser.MainCharacter.summonsDeck;
		// With no summons equipped, the player must confirm, and a No answer ends the sequence.
		if(deck.IsFullEmptySummonSlot())
		{
			yield return NHGUIPopup<NHPopup_YesNo>.ShowModal(TextLoader.Get(eCommon.WARNING_NOSUMMON_DESC), TextLoader.Get(eCommon.WARNING_NOSUMMON_TITLE));
			if(NHGUIPopup<NHPopup_YesNo>.lastReply == PopupReply.No)
				yield break;
		}

		//--------------------------
		// 보상 조사
		int[]	rewards = bossInfo.Rewards;
		// Returns how many summon inventory slots the rewards lack. A positive count opens the buy
		// popup, and any reply other than Ok cancels.
		int		needCnt = NHPopup_InventoryBuy.IsPassSummonInvenSpace(NHPopup_InventoryBuy.eContentType.BOSS_RAID, rewards);
		if(0 < needCnt)
		{
			yield return NHGUIPopup<NHPopup_InventoryBuy>.ShowModal(NHGUIItem_InvenPlus.InvenMode.SummonInv, needCnt, true);
			if(NHGUIPopup<NHPopup_InventoryBuy>.lastReply != PopupReply.Ok)
				yield break;
		}

		// The same check is done for item inventory space, after the summon check has passed.
		needCnt = NHPopup_InventoryBuy.IsPassItemInvenSpace(NHPopup_InventoryBuy.eContentType.BOSS_RAID, rewards);
		if(0 < needCnt)
		{
			yield return NHGUIPopup<NHPopup_InventoryBuy>.ShowModal(NHGUIItem_InvenPlus.InvenMode.ItemInv, needCnt, true);
			if(NHGUIPopup<NHPopup_InventoryBuy>.lastReply != PopupReply.Ok)
				yield break;
		}


		//------------------------------------
		// 4_) 
		if(IsRaidPlayable())
			ArdorServerCaller.Instance.C2S_CreateBossSingle(bossInfo.No);
		else
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.GLOBAL_PLAY_LIMIT));
	}
	//-------------------------------------------------
	// 조사 
	private bool IsRaidPlayable()
	{
		// maxQuestion
		User user = ArdorServer.MyUser;
		// True while the entries used today are below the daily limit.
		return user.BossDGCount < TableBalance.LimitEnterSingleBossDG;
	}

	#endregion
	#region mlti BossRaid
	/// <summary>
	/// Waits one frame before building the list, as the Korean note explains, then re-selects the
	/// stored multi row.
	/// </summary>
	private IEnumerator InitMultiList()
	{
		//-----------------------------------
		// 서버 요청이 갔지만, 리스트만 받는게 아니라, localList도 받아서 처리해 주어야 하므로, 1프레임 기다려 주어야 합니다.
		// 지연 조정을 잘해 주어야 합니다.
		// 리스트 초기화가 리젠 되지 않으므로, 기간 만료에 변경된 text를 바로 반영할 수 없으므로 재 열기를 시켜 주어야 합니다.
		yield return null;

		MakeMultiList();
		ForceClickMultiList(m_SelectMulti);
	}
	public int CustomSort(Transform a, Transform b)
	{
		NHGUIItem_GoldBossMultiList aT = a.GetComponent<NHGUIItem_GoldBossMultiList>();
		NHGUIItem_GoldBossMultiList bT = b.GetComponent<NHGUIItem_GoldBossMultiList>();

		// The minus flips the order so opened slots come first. Then earlier openDate comes first,
		// then sub index 0 before 1.
		int compare = -aT.isOpened.CompareTo(bT.isOpened);
		if(compare != 0)
			return compare;

		compare = aT.openDate.CompareTo(bT.openDate);
		if(compare != 0)
			return compare;

		compare = aT.listSubIDX.CompareTo(bT.listSubIDX);
		return compare;
	}
	private void MakeMultiList()
	{
		User user = ArdorServer.MyUser;

		// When the reservation data asks for a refresh, the existing rows are destroyed so that
		// the block below rebuilds them.
		bool doRefresh = user.CoopDGReservation.DoRefreshList();
		if(doRefresh)
		{
			ResetMultiList();
		}

		if(0 == loadedMultiItems.Count)
		{
			if(null != m_RefIDXList)
				m_RefIDXList.Clear();

			// The index list is fetched again on each rebuild, so it stays in step with the new
			// rows.
			m_RefIDXList = user.CoopDGReservation.RefIDXList(DataCoopDGOpenTime.EnumMultiDGType.E_MULTI_TYPE_RAID);

			// Two rows per co-op entry, one for each sub dungeon. For example, 3 entries give 6
			// rows.
			int listCount = (m_RefIDXList.Count * 2);

			//--------------------------
			UIGrid uiGrid = uiTabs[(int)EnumTabType.E_TAB_MULTI].uiGrid;
			// The grid orders rows with CustomSort instead of by creation order.
			uiGrid.sorting = UIGrid.Sorting.Custom;
			uiGrid.onCustomSort = CustomSort;

			CommFunc.MakeScrollList<NHGUIItem_GoldBossMultiList>(uiGrid, itemMulti, loadedMultiItems, listCount, SetMultiDGItem);

			// The first child in grid order is selected, which may not be loadedMultiItems[0].
			if(0 < uiGrid.transform.childCount)
			{
				NHGUIItem_GoldBossMultiList item = uiGrid.GetChildList()[0].GetComponent<NHGUIItem_GoldBossMultiList>();
				item.OnItemSelect();
			}
		}
	}
	public void SetMultiDGItem(NHGUIItem_GoldBossMultiList item, int index)
	{
		// Row 5 reads entry m_RefIDXList[2] with sub index 1. Row 4 reads the same entry with sub
		// index 0.
		int listIDX = m_RefIDXList[(int)(index/2)];
		int listSubIDX = (index % 2);
		item.SetMultiDGItem(index, listIDX, listSubIDX, OnMultiClickEvent);
	}
	private void ResetMultiList()
	{
		// Rows are destroyed from the end until the list is empty.
		while(loadedMultiItems.Count > 0)
		{
			NGUITools.Destroy(loadedMultiItems[loadedMultiItems.Count-1].gameObject);
			loadedMultiItems.Remove(loadedMultiItems[loadedMultiItems.Count-1]);
		}
	}

	//------------------------------------------------
	// list 클릭했을 때
	public void OnMultiClickEvent(int idx, CoopDGReserveState state, bool bBlock)
	{
		// The index is stored before the range check, so a negative index leaves the buttons and
		// panel as they were.
		m_SelectMulti = idx;
		if(0 > m_SelectMulti)
			return;

		//---------------------------
		// 우측 버튼 바꿔주기 
		for(int i = 0, max = uiBtnMulti.Length; i < max; ++i)
		{
			// Every button takes the block flag, and only the button at state - 1 stays active.
			// For state 2, only button 1 shows.
			uiBtnMulti[i].isEnabled = !bBlock;
			NGUITools.SetActive(uiBtnMulti[i].gameObject, i == (int)(state - 1));
		}


		int listIDX = m_RefIDXList[(int)(m_SelectMulti/2)];
		int listSubIDX = (m_SelectMulti % 2);

		//---------------------------------
		User user = ArdorServer.MyUser;
		DataCoopDGOpenTime coopDG = user.CoopDGReservation.CoopDGList[listIDX];
		// The sub index chooses which of the entry's dungeon IDs is shown.
		int ID = coopDG.DungeonIDs[listSubIDX];	// select multiDG


		//--------------------------------		
		dgInfo = TableData<TableBossBTL, DataBossBTL>.Instance.Find(ID);

		int _bossID		= dgInfo.Monster1_NUM;
		int _battlePoint= dgInfo.ReqBattlePoint;
		string _title	= TextLoader.Get(Files.BossBTL, dgInfo.No);
		string _eElem	= dgInfo.GetStrReqElementIcon();
		SetBossInfo(_bossID, _battlePoint, _title, _eElem);
	}

	//-------------------------------------------
	private void AddTimer(int listIDX, int listSubIDX)
	{
		User user = ArdorServer.MyUser;
		DataCoopDGOpenTime coopDGInfo = user.CoopDGReservation.CoopDGList[listIDX];
		// Schedules a local timer for this slot at the co-op entry's open date.
		SingletonDontD<NHTimerMgr>.Instance.MultiReserveTimer(coopDGInfo.openDate, coopDGInfo.ID, listSubIDX);
	}
	private void CancelTimer(int listIDX, int listSubIDX)
	{
		User user = ArdorServer.MyUser;
		DataCoopDGOpenTime coopDGInfo = user.CoopDGReservation.CoopDGList[listIDX];
		SingletonDontD<NHTimerMgr>.Instance.MultiCancelTimer(coopDGInfo.ID, listSubIDX);
	}

	//-----------------------------
	private void OnClickEvent(CoopDGReserveState state)
	{
		// Reads the stored m_SelectMulti, so a multi row must be selected before a state button is
		// clicked.
		int listIDX	= m_RefIDXList[(int)(m_SelectMulti/2)];
		int listSubIDX = (m_SelectMulti % 2);
		User user = ArdorServer.MyUser;
		DataCoopDGOpenTime coopDG = user.CoopDGReservation.CoopDGList[listIDX];
		int tableID = coopDG.ID; // 개최시간 ID

		switch(state)
		{
		case CoopDGReserveState.E_STATE_RESERVEABLE:
			NHNet.Request("C2S_ReserveCoopDG", tableID, (byte)(listSubIDX)).
				OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
				{
					switch(SRFCID)
					{
					case S2CMethodPacketID._S2C_ReserveCoopDG:
						// On success the view is marked dirty and a timer is added for the slot.
						// An error code ends the wait with no change.
						NHGlobalEvent.SetDirty(true);
						AddTimer(listIDX, listSubIDX);
						return NHNet.eWait.Stop;

					case S2CMethodPacketID._S2C_ErrCode:
						return NHNet.eWait.Stop;
					}
					// Any other packet keeps the wait going.
					return NHNet.eWait.Continue;
				});
			break;

		case CoopDGReserveState.E_STATE_CANCELABLE:
			NHNet.Request("C2S_CancelCoopDG", tableID, (byte)(listSubIDX)).
				OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
				{
					switch(SRFCID)
					{
					case S2CMethodPacketID._S2C_CancelCoopDG:
						NHGlobalEvent.SetDirty(true);
						// A successful cancel removes the slot's timer, mirroring AddTimer.
						CancelTimer(listIDX, listSubIDX);
						return NHNet.eWait.Stop;

					case S2CMethodPacketID._S2C_ErrCode:
						return NHNet.eWait.Stop;
					}
					return NHNet.eWait.Continue;
				});
			break;

		case CoopDGReserveState.E_STATE_PLAYABLE:
			StopCoroutine("PlayMulti");
			StartCoroutine(PlayMulti(tableID, listSubIDX));
			break;
		}
	}
	/// <summary>
	/// Like PlayRaid, it syncs the chosen character first and stops if the sync failed.
	/// </summary>
	private IEnumerator PlayMulti(int tableID, int listSubIDX)
	{
		bool bSync = false;
		SyncMainCharacter(()=>{bSync = true;});
		while(!bSync)
			yield return null;
		if(bSyncFailed)
			yield break;

		// Opens the multi entry popup for this open-time ID and sub dungeon.
		NHGUIPopup<NHPopup_MultiReserve>.Show(NHConvert.ToMultiGameOpenType(DataCoopDGOpenTime.EnumMultiDGType.E_MULTI_TYPE_RAID),
			tableID, listSubIDX,
			TextLoader.Get(eCommon.MULTIDUNGEON_TITLE), TextLoader.Get(eCommon.MULTIDUNGEON_ENTANCE_ASKDESC));
	}
	private void ForceClickMultiList(int select)
	{
		if(0 <= select && loadedMultiItems.Count > select)
			loadedMultiItems[select].OnItemSelect();
	}
	//--------------------------------------------
	private void SyncMainCharacter(Action _callback)
	{
		// Cleared on every call, so a flag left over from an earlier failure does not block a new
		// attempt.
		bSyncFailed = false;
		User user = ArdorServer.MyUser;

		// 주인장과 같다면 바뀔 필요가 없으네
		Character mainCharacter = user.MainCharacter;
		// When the carousel already shows the server's main character, nothing is sent and the
		// callback runs at once.
		if(mainCharacter == NHUIHelper.curMainChar && null != _callback)
		{
			_callback();
			return;
		}

		//------------------------------------
		// 있는 캐릭터이다 
		NHNet.Request("C2S_SelectCharacter", NHUIHelper.curMainChar.OID)
			.OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
			{
				// Both success and an error code call the callback, so a waiting coroutine always
				// wakes up. Only the error sets bSyncFailed.
				switch(SRFCID)
				{
				case S2CMethodPacketID._S2C_SelectCharacter:
					if(null != _callback)
						_callback();
					return NHNet.eWait.Stop;
				case S2CMethodPacketID._S2C_ErrCode:
					bSyncFailed = true;
					if(null != _callback)
						_callback();
					return NHNet.eWait.Stop;
				}
				return NHNet.eWait.Continue;
			});
	}
	#endregion
	#region ETC

	//---------------------------------
	public void OnClickSummonItem(NHGUIItem_SummonIconLong _item)
	{
		// After a fade, opens the Character window on its summons tab.
		NHLevelTransaction.FadeOut(()=>
		                           {
			NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Character",
			                                                  NHWindow_Character.eTapType.SUMMONS);
		});
	}
	//----------------------------------------------
	private void OnClickCencel()
	{
		// 파기 
		SyncMainCharacter(()=>
		                  {
			// The popup closes only after the sync reply, so the chosen character is sent to the
			// server first. The close also runs after an error reply.
			if(null != NHMonoSingleton<NHGUIManager>.Instance)
				NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveWindows();
			NHGlobalEvent.Remove(ReflashState);
			NHGlobalEvent.SetDirty(true);
			OnBack();
		});
	}
	#endregion
	//============================================
	#region 캐릭터 돌리기 
	// 캐릭터내의 header와 dim처리.
	// True는 선택하여 보임이고, False는 올때의 처리 
	private void CallbackMoveChar(GameObject target, bool bChoice)
	{
		// The _Sprite_On child is shown for the chosen character and hidden for the others.
		var dimSprite = target.transform.FindChild("_Sprite_On") as Transform;
		if(null != dimSprite)
			dimSprite.gameObject.SetActive(bChoice);

		if(true == bChoice)
		{
			// 선택되었다면 
			User user = ArdorServer.MyUser;
			// The carousel index is used directly on user.Characters, while ShowWindow focuses
			// KindID - 1. The character list order must therefore follow KindID.
			NHUIHelper.curMainChar = user.Characters[rc.CurrentIndex];
			NHGlobalEvent.SetDirty(true);

			// Replays the summon slot tweens so the icons animate for the new character.
			loadedUITweenSummons.ForEach((UITweener a) => { a.PlayForward(); });
		}
	}
	#endregion
	#region Tab 전환 
	//-------------------------------
	// 소환수를 바꾸기 눌렀을때 
	private void OnClickChangeSummon()
	{
		// After a fade, opens the Character window with no tab given.
		NHLevelTransaction.FadeOut(()=>
		                           {
			NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Character");
		});
	}
	//----------------------------
	// 캐릭터 고르기 
	private void OnClickChangeCharacter(int _step)
	{
		// Moves the carousel one step left (-1) or right (+1). The carousel reports the choice
		// through the callback registered in Awake.
		rc.Move(_step);
	}


	//------------------------------------------------------------
	#endregion
}

/*
 * Drives the gold dungeon entry popup, where the player picks a dungeon to enter alone or a
 * multiplayer reservation slot and then enters it. The single tab lists the table's single
 * dungeons for today's weekday, and the multi tab lists two rows for each of the user's
 * reservation entries. Clicking a row in either list sets the shared dgInfo and fills the boss
 * panel through SetBossInfo. Before anything is played, SyncMainCharacter tells the server which
 * character is selected. While the popup is enabled, global events call ReflashState to redraw the
 * play counts and summon icons, and the UpdateRefreshTime coroutine ticks the reset timer and
 * rebuilds the list when the day changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ZenriMex;

// 골드 던전 진입 확인 팝업
// 싱글/멀티 진입을 확인하는 팝업이다.
public class NHPopup_DungeonViewGold : NHGUIPopup<NHPopup_DungeonViewGold>
{
	/// <summary>
	/// Number of summon icons that ShowWindow builds and that ReflashState fills, so the main
	/// character's SummonSlot list must hold at least this many entries.
	/// </summary>
	public const int MAX_SUMMON_COUNT = 5;
	
	/// <summary>
	/// The enum order matches the uiTabs array: Awake casts each array index to this enum, and
	/// OnTabEvent indexes uiTabs by it. E_TAB_MAX is the starting value of m_eTabType, before any
	/// tab has been picked.
	/// </summary>
	public enum EnumTabType
	{
		E_TAB_SINGLE,
		E_TAB_MULTI,
		E_TAB_MAX,
	}
	[System.Serializable]
	public struct TabInfo
	{
		public UIToggle uiToggle;
		public UIGrid uiGrid;
	}
	/// <summary>
	/// Each entry's position must match its EnumTabType value.
	/// </summary>
	public TabInfo[]	uiTabs;
	public UIButton		uiBtnClose;
	
	public NHGUIItem_GoldDungeonList	itemDungeon;
	
	public UILabel		uiLblCurrPlayCount;		// 플레이 가능한 회차.
	public UILabel		uiLblLimitPlayCount;	// 최대 플레이 회차.
	public UILabel		uiLblRefreshTime;		// 초기화 시간.
	/// <summary>
	/// Shown when entries remain; hidden when uiLblRefreshTime is shown in its place.
	/// </summary>
	public GameObject	playCountRoot;			// 플레이 가능한 회차가 없을 때, 다음 초기화 시간을 표시하기 위함.
	
	public UIButton		uiBtnPlay;
	/// <summary>
	/// Static, so the chosen row outlives this popup instance and is selected again when the single
	/// tab opens. It indexes both m_DGInfos and loadedDungeonItems, and -1 means nothing is
	/// selected.
	/// </summary>
	static int m_SelectDungeon = -1;								// 현재 선택한 던전 정보.
	public static int SelectDungeonIndex	{ get { return m_SelectDungeon; } }
	/// <summary>
	/// Day of the month taken in Awake; UpdateRefreshTime compares it with the server day to detect
	/// a day change.
	/// </summary>
	int m_CurrDay;
	
	EnumTabType		m_eTabType	= EnumTabType.E_TAB_MAX;
	StringBuilder	m_txt		= new StringBuilder();
	
	// for d/g
	List<DataGoldDungeon>	m_DGInfos;
	/// <summary>
	/// One row per entry of m_DGInfos, in the same order.
	/// </summary>
	List<NHGUIItem_GoldDungeonList>	loadedDungeonItems = new List<NHGUIItem_GoldDungeonList>();
	

	// for multi
	public NHGUIItem_GoldBossMultiList	itemMulti;
	public UIButton[]					uiBtnMulti;
	/// <summary>
	/// Each entry yields two rows: row r uses entry r/2 with sub-index r%2, so row 5 maps to entry
	/// 2, sub-index 1.
	/// </summary>
	List<int>							m_RefIDXList;
	List<NHGUIItem_GoldBossMultiList>	loadedMultiItems	= new List<NHGUIItem_GoldBossMultiList>();
	/// <summary>
	/// Static row index into the doubled multi list; -1 means none.
	/// </summary>
	static int							m_SelectMulti		= -1;
	public static int					SelectMulti			{ get { return m_SelectMulti; } }
	
	public UILabel						uiLblDungeonName;
	public UILabel						uiLblPower;
	
	public GameObject					bossAnchor;
	public NHGUIItem_MonsterIcon		pfMonsterIcon;
	NHGUIItem_MonsterIcon				loadedIcon;
	
	public UILabel				uiLblElement;
	
	public UIButton				uiBtnSummonChange;
	
	public UIButton				uiBtnLeftChar;
	public UIButton				uiBtnRightChar;
	
	public UIGrid				uigriSummons;
	public GameObject[]			uiGoSummonsAnchor;
	
	RotateGameObject			rc;
	/// <summary>
	/// Set by SyncMainCharacter on an error reply, and read by PlayDG and PlayMulti once the sync
	/// callback has run.
	/// </summary>
	bool						bSyncFailed = false;
	
	public NHGUIItem_SummonIconLong	pfSummonInvIcon;
	List<NHGUIItem_SummonIconLong>	loadedSummonIcons		= new List<NHGUIItem_SummonIconLong>();
	/// <summary>
	/// Tweeners found under every summon anchor, played forward whenever a new character is chosen.
	/// </summary>
	List<UITweener>					loadedUITweenSummons	= new List<UITweener>();
	
	public GameObject[]			uiGoChars;
	public UIGrid				uiGriCharRoot;
	
#region MonoBehaviour

	protected void Awake()
	{
		base.Awake();
		
		m_CurrDay	= ServerTime.Now.Day;
		
		if( null != uiBtnClose )		EventDelegate.Set( uiBtnClose.onClick,	OnClickCencel );
		if( null != uiBtnPlay )			EventDelegate.Set( uiBtnPlay.onClick,	OnClickPlayDG );
		
		// Button i sends state 1+i, so button 0 sends state value 1; OnMultiClickEvent later shows
		// only the button at index state-1. The copy into st is needed because i is declared
		// outside the loop, and a lambda capturing it would see only its final value.
		int i=0, cnt=uiBtnMulti.Length;
		for( ; i<cnt; ++i )
		{
			ZenriMex.CoopDGReserveState	st = (ZenriMex.CoopDGReserveState)(1+i);
			EventDelegate.Set( uiBtnMulti[i].onClick,	() => OnClickEvent(st) );
		}
		
		for( i=0, cnt=uiTabs.Length; i<cnt; ++i )
		{
			// Copied per iteration for the same reason as st above.
			EnumTabType	eTabType = (EnumTabType)i;
			EventDelegate.Set( uiTabs[i].uiToggle.onChange, () => OnTabEvent(eTabType) );
		}
		
		if( null != uiBtnSummonChange )	EventDelegate.Set( uiBtnSummonChange.onClick,	OnClickChangeSummon );
		if( null != uiBtnLeftChar )		EventDelegate.Set( uiBtnLeftChar.onClick,		() => OnClickChangeCharacter(-1) );
		if( null != uiBtnRightChar )	EventDelegate.Set( uiBtnRightChar.onClick,		() => OnClickChangeCharacter(1) );
		
		// Carousel over uiGoChars; it reports each character that gains or loses focus through
		// CallbackMoveChar.
		rc = this.gameObject.AddComponent<RotateGameObject>();
		if( null != rc )
		{
			rc.SetInfo( uiGoChars, uiGriCharRoot, 1,
						new Action<GameObject, bool>(CallbackMoveChar) );
		}
	}

	public static void ShowPopup()
	{
		User		curUserInfo		= ArdorServer.MyUser;
		// Starts the popup's selection at the server's main character, which SyncMainCharacter
		// compares against later.
		NHUIHelper.curMainChar		= curUserInfo.MainCharacter;
		
		NHGUIPopup<NHPopup_DungeonViewGold>.Show();
	}
	
	protected void ShowWindow()
	{
		// Icons are built only on the first show; later shows reuse them.
		if( 0 == loadedSummonIcons.Count )
		{
			int idx=0, arrLen=MAX_SUMMON_COUNT;
			for( ; idx<arrLen; ++idx )
			{
				GameObject sGo = NGUITools.AddChild(uiGoSummonsAnchor[idx], pfSummonInvIcon.gameObject);
				NHGUIItem_SummonIconLong invIcon = sGo.GetComponent<NHGUIItem_SummonIconLong>();
				invIcon.SetMode( NHGUIItem_SummonIconLong.eType.MainDeck );
				
				loadedSummonIcons.Add( invIcon );
				loadedUITweenSummons.AddRange( uiGoSummonsAnchor[idx].GetComponentsInChildren<UITweener>() );
			}
			
			uigriSummons.Reposition();
		}
		
		// Kind IDs start at 1, so KindID 1 focuses carousel position 0.
		rc.SetFocus( (int)NHUIHelper.curMainChar.KindID-1 );
		
		StartCoroutine("UpdateRefreshTime");
		NHGlobalEvent.SetDirty(false);
	}
	
	protected void HideWindow()
	{
	}
	
	protected void OnEnable()
	{
		// ReflashState listens only while the popup is enabled.
		NHGlobalEvent.Add(ReflashState);
	}
	
	protected void OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}
#endregion

	void ReflashState(bool _onlyBody)
	{
		// Ignored until the popup has been shown, since the summon icons only exist after
		// ShowWindow.
		if( !isAfterShow )
			return;
		
		User			curUserInfo		= ArdorServer.MyUser;
		if( IsDGPlayable() )
		{	// 진입 가능 판정.
			NGUITools.SetActive( playCountRoot.gameObject,		true );
			NGUITools.SetActive( uiLblRefreshTime.gameObject,	false );
			
			// The clamp keeps the remaining count at zero or above. With limit 3 and a count of 1,
			// the labels read "2" and "3".
			int playCnt = Math.Min(curUserInfo.WeekDGCount, TableBalance.LimitEnterSingleWeekDG);
			
			uiLblCurrPlayCount.text		= (TableBalance.LimitEnterSingleWeekDG - playCnt).ToString();
			uiLblLimitPlayCount.text	= TableBalance.LimitEnterSingleWeekDG.ToString();
		}
		else
		{
			NGUITools.SetActive( playCountRoot.gameObject,		false );
			NGUITools.SetActive( uiLblRefreshTime.gameObject,	true );
		}
		
		Character		mainChar		= NHUIHelper.curMainChar;
		
		List<Summons>	existSummons	= mainChar.summonsDeck.SummonSlot;
		int i=0, cnt=MAX_SUMMON_COUNT;
		bool bExists = false;
		for( ; i<cnt; ++i )
		{
			// An empty slot passes null to the icon. The element hint uses the current dgInfo, or
			// 0 before any dungeon has been clicked.
			bExists = ( null == existSummons[i] ) ? false : true;
			
			loadedSummonIcons[i].SetSummonInfo( !bExists ? null : existSummons[i], OnClickSummonItem, (eDeckType)0 );
			loadedSummonIcons[i].ApplyBossRecommandElement( (ZenriMex.eElement)(null == dgInfo ? 0 : dgInfo.ReqElemental) );
			loadedSummonIcons[i].ReflashState(true);
		}
	}
	
	void SetBossInfo( int bossID, int reqBattlePoint, string title, string element )
	{
		// The boss icon is created once and reused for every selection.
		if( null == loadedIcon )
		{
			loadedIcon = NGUITools.AddChild(bossAnchor, pfMonsterIcon.gameObject).GetComponent<NHGUIItem_MonsterIcon>();
		}
		
		DataMonster	dataMon	= TableData<TableMonster, DataMonster>.Instance.Find( bossID );
		
		loadedIcon.SetMonsterIcon( dataMon );
		uiLblElement.text		= element;
		uiLblDungeonName.text	= title;
		uiLblPower.text			= NHCommonUtils.RecommendBattlePower( reqBattlePoint, NHUIHelper.curMainChar.StatInfo.m_BattlePower );
	}
	
	void OnTabEvent( EnumTabType eTabType )
	{
		// A switch fires onChange on both toggles, so only the toggle that is turning on is
		// handled.
		if( !uiTabs[(int)eTabType].uiToggle.value )
			return;
		
		m_eTabType = eTabType;
		switch( m_eTabType )
		{
			case EnumTabType.E_TAB_SINGLE :
				MakeDungeonList();
				
				// On the first build, MakeDungeonList has already clicked row 0; this then
				// re-selects the remembered row if it is still in range.
				ForceClickDGList(m_SelectDungeon);
			break;

			case EnumTabType.E_TAB_MULTI :
				// Built through a coroutine that waits one frame before filling the list.
				StartCoroutine( InitMultiList() );
			break;
		}
	}
	
	void MakeDungeonList()
	{
		// A non-null m_DGInfos means the list is already built; RefreshDGDungeonList nulls it to
		// force a rebuild.
		if( null != m_DGInfos )
			return;
		
		UIGrid uiGrid = uiTabs[(int)EnumTabType.E_TAB_SINGLE].uiGrid;
		
		// Filtered to single dungeons for the current server weekday.
		m_DGInfos = TableData<TableGoldDungeon, DataGoldDungeon>.Instance.GetDGList( DataGoldDungeon.EnumDGType.E_SINGLE, ServerTime.Now.DayOfWeek );
		CommFunc.MakeScrollList<NHGUIItem_GoldDungeonList>( uiGrid, itemDungeon, loadedDungeonItems, m_DGInfos.Count, SetDungeonItem );
		
		ForceClickDGList(0);
	}

	void RefreshDGDungeonList()
	{
		// Rows are destroyed from the end until none remain.
		while( 0!=loadedDungeonItems.Count )
		{
			NGUITools.Destroy(loadedDungeonItems[loadedDungeonItems.Count-1].gameObject);
			loadedDungeonItems.Remove(loadedDungeonItems[loadedDungeonItems.Count-1]);
		}
		
		if( null != m_DGInfos )
			m_DGInfos.Clear();
		
		m_DGInfos = null;
	}
	
	public void OnClickSummonItem( NHGUIItem_SummonIconLong _item )
	{
		NHLevelTransaction.FadeOut(
			delegate()
			{
				NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Character", new object[]{NHWindow_Character.eTapType.SUMMONS});
			}
		);
	}

	System.Collections.IEnumerator UpdateRefreshTime()
	{
		for(;;)
		{
			// Pauses while the single tab (index 0) is not active.
			while( !uiTabs[0].uiToggle.value )
			{
				yield return null;
			}
			
			ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
			// Same day: show the time left as HH:MM. With 2h05m30s left the label reads "02:05".
			// Only the Hours and Minutes parts are shown, so whole days are not counted.
			if( m_CurrDay == ZenriMex.ServerTime.Now.Day )
			{
				// 진입 가능 판정.
				if( true == uiLblRefreshTime.isActiveAndEnabled )
				{
					DateTime	serverTime	= ServerTime.Now;
					TimeSpan	remainTime	= user.WeekDGCountRefreshTime - serverTime;
					
					m_txt.Remove(0, m_txt.Length);
					m_txt.AppendFormat( "{0:D2}:{1:D2}", remainTime.Hours, remainTime.Minutes );
					uiLblRefreshTime.text = m_txt.ToString();
				}
			}
			else
			{
				// A new day resets the weekly count to the limit, then rebuilds the list for the
				// new weekday, and the coroutine ends.
				user.SetWeekDGInfo((short)TableBalance.LimitEnterSingleWeekDG);
				m_CurrDay = ZenriMex.ServerTime.Now.Day;
				RefreshDGDungeonList();
				
				MakeDungeonList();
				NHGlobalEvent.SetDirty(false);
				yield break;
			}
			
			// 1초마다 한번 씩만 갱신.
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Called by MakeScrollList once for each row index.
	/// </summary>
	void SetDungeonItem( NHGUIItem_GoldDungeonList item, int index )
	{
		item.SetGoldDungeonItem( index
								, m_DGInfos[index]
								, OnDgClickEvent
								);
	}
	
	void ForceClickDGList(int select)
	{
		// The range check makes -1 or a stale index a no-op.
		if( 0 <= select && loadedDungeonItems.Count > select )
		{
			loadedDungeonItems[select].OnItemSelect();
		}
	}
	
	/// <summary>
	/// Shared selection, set by both single and multi clicks and read by ReflashState for the
	/// element hint. PlayDG uses its own local copy instead.
	/// </summary>
	DataGoldDungeon dgInfo;
	public void OnDgClickEvent( int i, bool unLock )
	{	// 1계층 정보 보여 주기.
		// Stored before the sign check, so a negative index clears the selection.
		m_SelectDungeon = i;
		
		if( m_SelectDungeon < 0 )
			return;
		
		dgInfo	= m_DGInfos[m_SelectDungeon];
		int		bossID	= TableData<TableGoldDungeonStageSet, DataGoldDungeonStageSet>.Instance.GetBossID( dgInfo.ID );
		int		reqBattlePoint	= dgInfo.ReqBattlePoint;
		string	title			= TextLoader.Get( Files.MultiDG_ST, dgInfo.ACT_NM );
		string	element			= dgInfo.GetStrReqElementIcon();
		SetBossInfo(bossID, reqBattlePoint, title, element);
		
		// Play is enabled only for an unlocked dungeon.
		uiBtnPlay.isEnabled = unLock;
	}
	
	void OnClickPlayDG()
	{
		if( m_SelectDungeon < 0 )
			return;
		
		// Restarted by name, so a repeated tap never runs two entry flows at once.
		StopCoroutine("PlayDG");
		StartCoroutine("PlayDG");
	}
		
	IEnumerator PlayDG()
	{
		// 캐릭터 정보를 동기화 한다.
		bool bSync = false;
		// Waits for the sync callback, then gives up if the server rejected the character change.
		SyncMainCharacter(() => bSync=true);
		while( !bSync )
			yield return null;
		if( bSyncFailed )
			yield break;
		
		SummonsDeck	summonDeck	= ZenriMex.ArdorServer.MyUser.MainCharacter.summonsDeck;
		
		// 소환수 없이 입장 가능.
		// '소환수 없이 전투를 하면 전투가 어려울 수 있습니다.', '진행하시겠습니까?'
		// [예], [아니오]
		// '예'	: 소환수 없이 진입한다.
		if( true == summonDeck.IsFullEmptySummonSlot() )
		{
			// A modal yes/no warning about entering without summons; Cancel aborts the entry.
			yield return NHGUIPopup<NHPopup_YesNo>.ShowModal( TextLoader.Get(eCommon.WARNING_NOSUMMON_DESC), 
															  TextLoader.Get(eCommon.WARNING_NOSUMMON_TITLE) );
			if( NHGUIPopup<NHPopup_YesNo>.lastReply == PopupReply.Cancel )
				yield break;
		}
		
		// 던전 진입 가능한지 인벤토리 체크.
		int needCnt = 0;
		// The value is the number of missing slots. When any are missing, the purchase popup
		// opens, and any reply other than Ok aborts.
		needCnt = NHPopup_InventoryBuy.IsPassSummonInvenSpace( NHPopup_InventoryBuy.eContentType.GOLD_DUNGEON );
		if( 0 < needCnt )
		{
			yield return NHGUIPopup<NHPopup_InventoryBuy>.ShowModal( NHGUIItem_InvenPlus.InvenMode.SummonInv, needCnt, true );
			if( NHGUIPopup<NHPopup_InventoryBuy>.lastReply != PopupReply.Ok )
				yield break;
		}
		
		needCnt = 0;
		needCnt = NHPopup_InventoryBuy.IsPassItemInvenSpace( NHPopup_InventoryBuy.eContentType.GOLD_DUNGEON );
		if( 0 < needCnt )
		{
			yield return NHGUIPopup<NHPopup_InventoryBuy>.ShowModal( NHGUIItem_InvenPlus.InvenMode.ItemInv, needCnt, true );
			if( NHGUIPopup<NHPopup_InventoryBuy>.lastReply != PopupReply.Ok )
				yield break;
		}

		// The dungeon is read from the selected index, not from the shared dgInfo field.
		DataGoldDungeon dgInfo = m_DGInfos[m_SelectDungeon];
		// The limit is checked again right before the request.
		if( IsDGPlayable() )
		{
			// Returning Stop ends the wait for replies, and Continue keeps listening. On join, the
			// first floor's scene is loaded for the dungeon ID the server returns.
			NHNet.Request("C2S_CreateWeekSingle"
						, new object[]{dgInfo.ID} 
						).OnReceived( (ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
			{
				switch( SRFCID )
				{
					case ZenriMex.S2CMethodPacketID._S2C_WeekSingleJoinComplete:
						NHAsyncServerCaller.Params_S2C_WeekSingleJoinComplete argsA = parameters as NHAsyncServerCaller.Params_S2C_WeekSingleJoinComplete;
						DataGoldDungeon		goldDungeon	= TableData<TableGoldDungeon, DataGoldDungeon>.Instance.Find(argsA.stateID);
						DataFloor			dfInfo		= goldDungeon.GetDataFloor(1);
						NHLevelTransaction.FadeOut_And_LoadLevel_WithLoading(dfInfo.SceneName);
						return NHNet.eWait.Stop;
						
					case ZenriMex.S2CMethodPacketID._S2C_ErrCode:
						NHAsyncServerCaller.Params_S2C_ErrCode args = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
						// An error reply ends the wait only when its C2SPacketID is 141; other
						// error packets leave it listening.
						if( args.C2SPacketID == 141 )	return NHNet.eWait.Stop;
						break;
				}
				
				return NHNet.eWait.Continue;
			});
		}
		else
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show( TextLoader.Get(eCommon.GLOBAL_PLAY_LIMIT) );
			yield break;
		}
	}
	
	bool IsDGPlayable()
	{
		User		curUserInfo		= ArdorServer.MyUser;
		// Playable while the weekly count is below the limit.
		return ( curUserInfo.WeekDGCount < TableBalance.LimitEnterSingleWeekDG ) ? true : false;
	}
	
	IEnumerator InitMultiList()
	{
		yield return null;
		
		MakeMultiList();
		
		ForceClickMultiList(m_SelectMulti);
	}
	
	/// <summary>
	/// Sort order for the multi rows: opened rows first (the negated compare puts true before
	/// false), then ascending openDate, then sub-index.
	/// </summary>
	public int CustomSort(Transform a, Transform b)
	{
		NHGUIItem_GoldBossMultiList ta = a.GetComponent<NHGUIItem_GoldBossMultiList>();
		NHGUIItem_GoldBossMultiList tb = b.GetComponent<NHGUIItem_GoldBossMultiList>();
		
		int r;
		r = (-ta.isOpened.CompareTo( tb.isOpened ));	if( r != 0 )	return r;
		r = ta.openDate.CompareTo( tb.openDate );		if( r != 0 )	return r;
		r = ta.listSubIDX.CompareTo( tb.listSubIDX );
		return r;
	}
	
	void MakeMultiList()
	{
		User curUserInfo = ZenriMex.ArdorServer.MyUser;
		// When the reservation data asks for a refresh, the rows are destroyed so the block below
		// rebuilds them.
		bool bRefresh = curUserInfo.CoopDGReservation.DoRefreshList();
		if( bRefresh )
		{
			ResetMultiList();
		}
		
		if( 0 == loadedMultiItems.Count )
		{
			// 신청현황
			if( null != m_RefIDXList )
				m_RefIDXList.Clear();
			m_RefIDXList = curUserInfo.CoopDGReservation.RefIDXList( DataCoopDGOpenTime.EnumMultiDGType.E_MULTI_TYPE_GOLD );
			
			// Two rows for each reservation entry.
			int refListSize = m_RefIDXList.Count * 2;
			
			UIGrid listGrid	= uiTabs[(int)EnumTabType.E_TAB_MULTI].uiGrid;
			listGrid.sorting	= UIGrid.Sorting.Custom;
			listGrid.onCustomSort = CustomSort;
			CommFunc.MakeScrollList<NHGUIItem_GoldBossMultiList>( listGrid, itemMulti, loadedMultiItems, refListSize, SetMultiDGItem );
			
			// Selects the first child in sorted grid order, which need not be loadedMultiItems[0].
			if( 0 < listGrid.transform.childCount )
			{
				NHGUIItem_GoldBossMultiList item = listGrid.GetChildList()[0].GetComponent<NHGUIItem_GoldBossMultiList>();
				item.OnItemSelect();
			}
		}
	}
	
	public void SetMultiDGItem( NHGUIItem_GoldBossMultiList item, int index )
	{
		int t = m_RefIDXList[index/2];
		int i = index % 2;
		item.SetMultiDGItem( index, t, i, OnMultiClickEvent );
	}
	
	void ResetMultiList()
	{
		while( 0!=loadedMultiItems.Count )
		{
			NGUITools.Destroy(loadedMultiItems[loadedMultiItems.Count-1].gameObject);
			loadedMultiItems.Remove(loadedMultiItems[loadedMultiItems.Count-1]);
		}
	}
	
	public void OnMultiClickEvent( int idx, ZenriMex.CoopDGReserveState state, bool bBlock )
	{
		m_SelectMulti = idx;
		
		if( m_SelectMulti < 0 )
			return;
		
		int i=0, cnt = uiBtnMulti.Length;
		for( ; i<cnt; ++i )
		{
			uiBtnMulti[i].isEnabled = !bBlock;
			// Only the button for the row's state is shown; state 2 shows uiBtnMulti[1]. bBlock
			// disables all of them.
			NGUITools.SetActive( uiBtnMulti[i].gameObject, i == ((int)state-1) );
		}
		
		int t = m_RefIDXList[m_SelectMulti/2];
		int j = m_SelectMulti % 2;
		
		User curUserInfo = ZenriMex.ArdorServer.MyUser;
		DataCoopDGOpenTime entity = curUserInfo.CoopDGReservation.CoopDGList[t];
		
		// The sub-index chooses which of the entry's two dungeons the row shows.
		int tableID = entity.DungeonIDs[j];
		dgInfo = TableData<TableGoldDungeon, DataGoldDungeon>.Instance.Find(tableID);
		
		int bossID = TableData<TableGoldDungeonStageSet, DataGoldDungeonStageSet>.Instance.GetBossID( dgInfo.ID );
		int reqBattlePoint = dgInfo.ReqBattlePoint;
		string title = TextLoader.Get( Files.MultiDG_ST, dgInfo.ACT_NM );
		string element = dgInfo.GetStrReqElementIcon();
		SetBossInfo(bossID, reqBattlePoint, title, element);
	}
	
	void AddTimer( int listIDX, int listSubIDX )
	{
		User curUserInfo = ZenriMex.ArdorServer.MyUser;
		DataCoopDGOpenTime entity = curUserInfo.CoopDGReservation.CoopDGList[listIDX];
		
		// 골드 던전 신청 타이머 등록
		SingletonDontD<NHTimerMgr>.Instance.MultiReserveTimer( entity.openDate, entity.ID, listSubIDX );
	}
	
	void CancelTimer( int listIDX, int listSubIDX )
	{
		User curUserInfo = ZenriMex.ArdorServer.MyUser;
		DataCoopDGOpenTime entity = curUserInfo.CoopDGReservation.CoopDGList[listIDX];
		
		// 골드 던전 신청 타이머 등록 취소.
		SingletonDontD<NHTimerMgr>.Instance.MultiCancelTimer( entity.ID, listSubIDX );
	}
	
	void OnClickEvent( ZenriMex.CoopDGReserveState state )
	{
		// Maps the selected row back to an entry and sub-index, just as SetMultiDGItem does.
		int t = m_RefIDXList[m_SelectMulti/2];
		int i = m_SelectMulti % 2;
		
		User curUserInfo = ZenriMex.ArdorServer.MyUser;
		DataCoopDGOpenTime entity = curUserInfo.CoopDGReservation.CoopDGList[t];
		int entityID = entity.ID;
		switch( state )
		{
			case ZenriMex.CoopDGReserveState.E_STATE_RESERVEABLE :
				// On success the UI is marked dirty and a timer is registered. An error reply ends
				// the wait with no change.
				NHNet.Request("C2S_ReserveCoopDG"
							, new object[]{entityID, (byte)i} ).OnReceived( (ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
				{
					switch( SRFCID )
					{
						case ZenriMex.S2CMethodPacketID._S2C_ReserveCoopDG :
							NHGlobalEvent.SetDirty(true);
							AddTimer( t, i );
							return NHNet.eWait.Stop;
							
						case ZenriMex.S2CMethodPacketID._S2C_ErrCode :
							return NHNet.eWait.Stop;
					}
					
					return NHNet.eWait.Continue;
				});
				break;
				
			case ZenriMex.CoopDGReserveState.E_STATE_CANCELABLE :
				// Mirrors the reservation path: success marks the UI dirty and removes the timer.
				NHNet.Request("C2S_CancelCoopDG"
							, new object[]{entityID, (byte)i} ).OnReceived( (ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
				{
					switch( SRFCID )
					{
						case ZenriMex.S2CMethodPacketID._S2C_CancelCoopDG :
							NHGlobalEvent.SetDirty(true);
							CancelTimer( t, i );
							return NHNet.eWait.Stop;
							
						case ZenriMex.S2CMethodPacketID._S2C_ErrCode :
							return NHNet.eWait.Stop;
					}
					
					return NHNet.eWait.Continue;
				});
				break;
				
			case ZenriMex.CoopDGReserveState.E_STATE_PLAYABLE :
				StopCoroutine("PlayMulti");
				// The entry ID is passed in as the tableID argument.
				StartCoroutine( PlayMulti( entityID, i ) );
				break;
		}
	}
	
	IEnumerator PlayMulti( int tableID, int listSubIDX )
	{
		// 캐릭터 정보를 동기화 한다.
		bool bSync = false;
		SyncMainCharacter(() => bSync=true);
		while( !bSync )
			yield return null;
		if( bSyncFailed )
			yield break;
		
		// Do Acitve
		NHGUIPopup<NHPopup_MultiReserve>.Show(
								NHConvert.ToMultiGameOpenType( DataCoopDGOpenTime.EnumMultiDGType.E_MULTI_TYPE_GOLD )
							,	tableID
							,	listSubIDX
							,	TextLoader.Get(eCommon.MULTIDUNGEON_TITLE)
							,	TextLoader.Get(eCommon.MULTIDUNGEON_ENTANCE_ASKDESC)
						);
	}
	
	void ForceClickMultiList(int select)
	{
		if( 0 <= select && loadedMultiItems.Count > select )
		{
			loadedMultiItems[select].OnItemSelect();
		}
	}
	
	void SyncMainCharacter(System.Action _callback)
	{
		// Cleared on every call so a failure from an earlier sync does not carry over.
		bSyncFailed = false;
		User curUserInfo = ZenriMex.ArdorServer.MyUser;
		Character	curCharater	= curUserInfo.MainCharacter;
		// When the chosen character already is the server's main character, the callback runs at
		// once with no request.
		if( curCharater == NHUIHelper.curMainChar && null != _callback )
		{
			_callback();
			
			return;
		}
				
		// Otherwise the server is asked to switch. The callback runs on success or error, and an
		// error sets bSyncFailed first so the waiting coroutine sees it.
		NHNet.Request("C2S_SelectCharacter"
					, new object[]{NHUIHelper.curMainChar.OID} ).OnReceived( (ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
		{
			switch( SRFCID )
			{
				case ZenriMex.S2CMethodPacketID._S2C_SelectCharacter:
					if ( null != _callback )
						_callback();
					return NHNet.eWait.Stop;
				case ZenriMex.S2CMethodPacketID._S2C_ErrCode:
					bSyncFailed = true;
					if ( null != _callback )
						_callback();
					return NHNet.eWait.Stop;
			}
			return NHNet.eWait.Continue;
		});
	}
	
	void OnClickCencel()
	{
		// Closing first syncs the chosen character with the server, then hides the additive
		// windows, stops listening and goes back.
		SyncMainCharacter(delegate()
		{
			if( null != NHMonoSingleton<NHGUIManager>.Instance )
			{
				NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveWindows();
			}
			
			NHGlobalEvent.Remove(ReflashState);
			NHGlobalEvent.SetDirty(true);

			OnBack();
		});
	}

	void CallbackMoveChar( GameObject target, bool bChoice )
	{
		// The "_Sprite_On" child marks whether this character is the focused one.
		Transform findObject = target.transform.FindChild("_Sprite_On");
		if( null != findObject )	findObject.gameObject.SetActive( bChoice );
		if( bChoice )
		{
			User curUserInfo = ArdorServer.MyUser;
			// Takes the newly focused character by carousel index, marks the UI dirty so
			// ReflashState redraws its deck, and replays the summon tweens.
			NHUIHelper.curMainChar = curUserInfo.Characters[rc.CurrentIndex];
			
			NHGlobalEvent.SetDirty(true);
			
			loadedUITweenSummons.ForEach( delegate(UITweener a)
			{
				a.PlayForward();
			});
		}
	}
	
	void OnClickChangeSummon()
	{
		NHLevelTransaction.FadeOut(
			delegate()
			{
				NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Character");
			}
		);
	}
	
	void OnClickChangeCharacter(int _step)
	{
		// Steps the carousel by -1 or +1; CallbackMoveChar then applies the new choice.
		rc.Move(_step);
	}
}

/*
 * Drives the weekly PVE dungeon popup. On show it requests the player's PVE ranking from the
 * server and fills the rank labels, the rank-reward icons and the summon slots of the browsed
 * character. It builds each of three tabbed lists (dungeon floors, ranking pages, reward table)
 * the first time that tab is opened. Server replies and global events both end in ReflashState,
 * which restarts a one-second loop for the remaining-week time and the ticket count. The browsed
 * character lives in NHUIHelper.curMainChar and is sent to the server by SyncMainCharacter before
 * closing or starting a dungeon. Starting a dungeon checks the summon slots, inventory space and
 * tickets in turn, and any of these checks can stop the flow.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using ZenriMex;

public class NHPopup_DungeonViewPVE : NHGUIPopup<NHPopup_DungeonViewPVE>
{
    /// <summary>
    /// Number of summon icons built and refreshed; ReflashState reads deck slots 0 to 4, so the
    /// summon slot list must hold at least this many entries.
    /// </summary>
    public const int MAX_SUMMON_COUNT = 5;
    /// <summary>
    /// Serves two purposes: a ranking above 10 is shown as a grade with a description and picks its
    /// reward by percentile, and rank paging stops once RankPageNo reaches 10.
    /// </summary>
    private const int MAX_RANK_PAGE     = 10;
    
	/// <summary>
	/// Text placed in labels that have no value, such as when PVE data is missing or the player has
	/// no rank.
	/// </summary>
	private const string noneText = "-";

	public UIButton uiBtnClose;
	public UILabel uiLblCurrTicket;

    /// <summary>
    /// One entry per tab, indexed by the EnumPveTabType value; Awake binds toggle n to tab n, so
    /// the array order must match the enum order.
    /// </summary>
    [System.Serializable]
    public struct TabInfo
    {
        public UIToggle uiToggle;
        public UIGrid uiGrid;
    }
    public TabInfo[] uiTabs;  
	public NHGUIItem_PveDungeonList itemDungeon;
    public NHGUIItem_PveRankRewardList itemReward;
    public NHGUIItem_PvpPveRankList itemRank;

	public UIButton uiBtnPlayPVE;
    public UILabel uiLblNeedTicket;
	public UILabel uiLblRemainTime;

    public UILabel uiLblRankTitle;
    public UILabel uiLblRank;
    public UILabel uiLblRankInfo;
    public GameObject uiAnchorMyGrade;
    /// <summary>
    /// Holds the spawned grade sprite together with the icon file name it came from, so the sprite
    /// is rebuilt only when that name changes.
    /// </summary>
    private struct RankMyGrade
    {
        public UISprite uiSprMyGrade;
        public string fileName;
    }
    private RankMyGrade uiMyGrade;
    public GameObject[] anchorRankRwds;
    /// <summary>
    /// Reward packages written through one anchor each; the array only grows, and is reused across
    /// refreshes.
    /// </summary>
    private RewardItemPackage[] rwdPackages;

    public UIButton     uiBtnSummonChange;
    public UIButton     uiBtnLeftChar, uiBtnRightChar;
    public UIGrid       uigriSummons;
    public GameObject[] uiGoSummonsAnchor;

    /// <summary>
    /// Added in Awake; it moves the focus among uiGoChars and reports focus changes to
    /// CallbackMoveChar.
    /// </summary>
    private RotateGameObject    rc;
    /// <summary>
    /// Set when the character-select request returns an error code; PlayPVE reads it after the sync
    /// callback and aborts if it is set.
    /// </summary>
    private bool                bSyncFailed = false;

    public enum EnumPveTabType
    {
        E_TAB_FLOOR = 0,
        E_TAB_RANK,
        E_TAB_REWARD,
        E_TAB_MAX
    }

    private enum PVE_REWARD
    {
        E_PVE_REWARD_CHALLENGE = 0,
        E_PVE_REWARD_RESET,
        E_PVE_REWARD_EXPLORE1,
        E_PVE_REWARD_EXPLORE2,
        E_PVE_REWARD_EXPLORE3,
        E_PVE_REWARD_MAX
    }

    public NHGUIItem_SummonIconLong pfSummonInvIcon;

    public static int SelectPveID
    {
        get{ return m_SelectPveID; }
    }
    /// <summary>
    /// Static, so the selection is shared through SelectPveID; it stays -1 until a dungeon row is
    /// clicked, and OnClickPlayPVE ignores values of 0 or below.
    /// </summary>
    static int m_SelectPveID = -1;

    private List<NHGUIItem_PveDungeonList>      loadedDungeonItems = new List<NHGUIItem_PveDungeonList>();
    private List<NHGUIItem_PveRankRewardList>   loadedRewardItems   = new List<NHGUIItem_PveRankRewardList>();
    private List<NHGUIItem_PvpPveRankList>      loadedRankItems     = new List<NHGUIItem_PvpPveRankList>();
    private List<NHGUIItem_SummonIconLong>  loadedSummonIcons   = new List<NHGUIItem_SummonIconLong>();
    private List<UITweener>   loadedUITweenSummons = new List<UITweener>();

    /// <summary>
    /// Act derived from the player's ranked stage number; it decides which dungeon rows can be
    /// played and where the floor list scrolls.
    /// </summary>
    private int m_nCurrentAct = 1;
    private StringBuilder m_txt = new StringBuilder();

    public GameObject[] uiGoChars;
    public UIGrid uiGriCharRoot;

    /// <summary>
    /// Row count of the PVE table, set by MakeDungeonList before the rows are filled, because
    /// SetDungeonItem maps list positions to dungeon ids from it.
    /// </summary>
    private int                 m_nPveDgMaxCount = 0;
    /// <summary>
    /// Stays E_TAB_MAX until ShowWindow picks a tab; while it does, OnTabEvent builds nothing.
    /// </summary>
    private EnumPveTabType      m_eTabType = EnumPveTabType.E_TAB_MAX;

    public UIScrollView uiRankScrView;
    public UILabel uiLblNullRank;

    // 데이터

    private PVE                 pveInfo;
    /// <summary>
    /// Non-null while a next-page rank request is running, which stops drag events from starting
    /// another one.
    /// </summary>
    private UnityEngine.Coroutine ReqRankFunc;

    protected override void Awake()
    {
        base.Awake();

        // Cached reference to the user's PVE object; the reset methods and rank requests change
        // its fields in place.
        pveInfo 			= ArdorServer.MyUser.PVEInfo;

		if( uiBtnClose != null )
			EventDelegate.Set( uiBtnClose.onClick, OnClickCencel );

		if( uiBtnPlayPVE != null )
			EventDelegate.Set( uiBtnPlayPVE.onClick, OnClickPlayPVE );

        if( uiRankScrView != null )
            uiRankScrView.onDragFinished = OnRankDragFinished;

        // Copies the loop index into _e so that each toggle's lambda captures its own tab value
        // and not the shared loop variable.
        for( int n=0; n<uiTabs.Length; ++n )
        {
            EnumPveTabType _e = (EnumPveTabType)n;
            EventDelegate.Set(uiTabs[n].uiToggle.onChange, ()=>{ OnTabEvent(_e); });
        }

        if( uiBtnSummonChange != null )
            EventDelegate.Set(uiBtnSummonChange.onClick, OnClickChangeSummon);

        if( uiBtnLeftChar != null )
            EventDelegate.Set(uiBtnLeftChar.onClick, ()=>{ OnClickChangeCharacter(-1); });

        if( uiBtnRightChar != null )
            EventDelegate.Set(uiBtnRightChar.onClick, ()=>{ OnClickChangeCharacter(1); });

        rc = gameObject.AddComponent<RotateGameObject>();
        if( null != rc )
        {
            // The focus callback runs for both focusing and unfocusing, with the bool telling
            // which.
            rc.SetInfo(uiGoChars, uiGriCharRoot, 1, CallbackMoveChar);
        }
    }

    /// <summary>
    /// Seeds curMainChar with the server-side main character, so browsing starts there and
    /// SyncMainCharacter has nothing to send unless the player switches.
    /// </summary>
    public static void ShowPopup(EnumPveTabType  eTabType)
    {
        User _user = ArdorServer.MyUser;
        NHUIHelper.curMainChar = _user.MainCharacter;

        Show(eTabType);
    }

    void ShowWindow(EnumPveTabType eTabType)
    {
        m_eTabType = eTabType;

        // Started by name, so OnDisable's StopAllCoroutines ends it if the popup closes before the
        // server answers.
        StartCoroutine("RequestPveInfo");

        // Summon icons are created only on the first show and reused afterwards; each anchor's
        // tweeners are collected along with its icon.
        if( loadedSummonIcons.Count == 0 )
        {
            for( int i=0; i<MAX_SUMMON_COUNT; ++i )
            {
                GameObject goIcon = NGUITools.AddChild(uiGoSummonsAnchor[i], pfSummonInvIcon.gameObject);
                NHGUIItem_SummonIconLong item = goIcon.GetComponent<NHGUIItem_SummonIconLong>();
                item.SetMode(NHGUIItem_SummonIconLong.eType.MainDeck);
                loadedSummonIcons.Add(item);
                loadedUITweenSummons.AddRange(uiGoSummonsAnchor[i].GetComponentsInChildren<UITweener>());
            }
            uigriSummons.Reposition();
        }

        // 현재 설정값 따라서 보여지게.
        rc.SetFocus((int)(NHUIHelper.curMainChar.KindID-1));

        // Clears the global dirty flag after the initial setup.
        NHGlobalEvent.SetDirty(false);
    }

    void HideWindow()
    {
    }

    private void OnEnable()
    {
        // Global refresh events reach ReflashState only while the popup is enabled.
        NHGlobalEvent.Add(ReflashState);
    }

    private void OnDisable()
    {
        NHGlobalEvent.Remove(ReflashState);
        // Also ends UpdateLabel, UpdateRankTime and any pending server request coroutine.
        StopAllCoroutines();
    }

    /// <summary>
    /// Redraws the rank area and summon icons from pveInfo and then restarts the label loop; it
    /// does nothing until the popup has finished showing.
    /// </summary>
    void ReflashState(bool _onlyBody)
    {
        if( !isAfterShow )
            return;

        User _user = ArdorServer.MyUser;
        UserStatInfo _statInfo = _user.ToCharacterStatInfo(eDeckType.PVE);

        // With no PVE data it only sets placeholders, leaving the summon icons and timer loop
        // untouched.
        if( pveInfo == null )
        {
            uiLblRankTitle.text = noneText;
            uiLblRank.text = noneText;
            uiLblRankInfo.text = noneText;
            uiLblRemainTime.text = noneText;

            return;
        }

        // PVE 주차 정보 갱신.
        bool            bCanRecvReward  = pveInfo.CanRecvReward;
        int             nTotalUser      = pveInfo.TotalUser;
        long            nEndTick        = pveInfo.CurrWeekEndTick;
        PVERankingInfo  pveMyInfo       = pveInfo.MyPVERank;

        Int16 nStageNo = pveMyInfo.StageNo;
        // A Ranking of 0 sets bPlayed, and that branch shows the not-played text.
        bool bPlayed = (pveMyInfo.Ranking != 0) ? false : true;

        // 내가 플레이한 스테이지 정보.
        m_nCurrentAct = TableData<TablePVE, DataPVE>.Instance.GetCurrentAct(nStageNo);

        // 현재 갱신된 내 랭킹 정보 갱신.
        float  fPer;
        string sMyGradeIcon;
        string sMyGradeName;
        string sMyGradeDiscript;
        string sMyGradeTitle;
        // Fills the percentile and the grade icon, name, description and title from the ranking
        // and the total user count.
        CommFunc.RankNGUIData( pveMyInfo.Ranking, nTotalUser, false, out fPer, out sMyGradeIcon, out sMyGradeName, out sMyGradeDiscript, out sMyGradeTitle );

        if( bPlayed )
        {
            uiLblRankTitle.text = TextLoader.Get(eCommon.UI_PVE_NOT_PLAYED);
            uiLblRank.text = noneText;
            uiLblRankInfo.text = noneText;
        }
        else
        {
            m_txt.Remove( 0, m_txt.Length );
            // For example, ranking 7 shows only the grade name, while ranking 250 shows
            // "Name(Description)".
            if( pveMyInfo.Ranking > MAX_RANK_PAGE )
            {
                m_txt.AppendFormat( "{0}({1})",  sMyGradeName, sMyGradeDiscript ); 
            }
            else
            {
                m_txt.AppendFormat( "{0}",  sMyGradeName);
            }

            uiLblRankTitle.text = sMyGradeTitle;
            uiLblRank.text = m_txt.ToString();

            // 클리어 정보
            PVERankingInfo pveMyClearInfo = pveInfo.MyPVERank;
            // ClearTime is in tenths of a second: 1234 becomes 123.4, rounds to 123, and shows 2
            // minutes 3 seconds.
            float ftime = (float)pveMyClearInfo.ClearTime * 0.1f;
            int nMinutes = Convert.ToInt32(ftime) / 60;
            int nSeconds = Convert.ToInt32(ftime) % 60;
            m_txt.Remove( 0, m_txt.Length );
            // The localized room title is concatenated in front and is expected to use {0} for the
            // stage number; the clear text, minutes and seconds fill {1} to {5}.
            m_txt.AppendFormat( TextLoader.Get(eCommon.UI_PVE_ROOM_TITLE) + " {1} {2}{3} {4}{5}",
                pveMyClearInfo.StageNo, TextLoader.Get( eCommon.CLEAR_TIME ),
                nMinutes, TextLoader.Get( eCommon.TIME_MINUTE_UNIT ),
                nSeconds, TextLoader.Get( eCommon.TIME_SECOND_UNIT )
                );

            uiLblRankInfo.text = m_txt.ToString();
            
            // 랭킹보상받기
            {
                int nRanking    = pveMyInfo.Ranking;
                // Beyond the top ranks, the reward lookup key is the floored percentile times 100,
                // so 0.153 becomes 15.
                if( pveMyInfo.Ranking > MAX_RANK_PAGE )
                {
                    nRanking = Mathf.FloorToInt(fPer * 100);
                }
                int[] lstPveReward = TableData<TablePVE_RWD, DataPVE_RWD>.Instance.GetPveReward( nRanking );

                // The package array is sized from the first reward list and grown for a longer one;
                // later lists are written into the same slots, one anchor per entry.
                if( rwdPackages == null || rwdPackages.Length < lstPveReward.Length )
                {
                    Array.Resize( ref rwdPackages, lstPveReward.Length );
                }

                // anchorRankRwds must hold at least as many anchors as the longest reward list
                // returned.
                for( byte i = 0; i < lstPveReward.Length; i++ )
                {
                    CommFunc.MakeRWDListItem( anchorRankRwds[i], ref rwdPackages[i], lstPveReward[i] );
                }
            }

        }

        // 내 pvp 등급 아이콘
        if( !sMyGradeIcon.Equals( string.Empty ) )
        {
            // The icon is compared by file name without extension; the old sprite is destroyed
            // before the new prefab is loaded and attached.
            string sFileName = System.IO.Path.GetFileNameWithoutExtension( sMyGradeIcon );
            if( uiMyGrade.uiSprMyGrade == null || !uiMyGrade.fileName.Equals( sFileName ) )
            {
                if( uiMyGrade.uiSprMyGrade != null )
                    GameObject.Destroy( uiMyGrade.uiSprMyGrade );

                GameObject goTrophy = NHAssets.Load<GameObject>( sMyGradeIcon );
                if( goTrophy )
                {
                    uiMyGrade.uiSprMyGrade = NGUITools.AddChild( uiAnchorMyGrade, goTrophy ).GetComponent<UISprite>();
                    uiMyGrade.fileName = sFileName;
                }
            }
        }

        // An empty deck slot passes null, so that icon shows no summon but keeps the click
        // handler.
        List<Summons> summonsDeck = NHUIHelper.curMainChar.summonsDeck.SummonSlot;
        for( int i = 0, count = MAX_SUMMON_COUNT; i < count; ++i )
        {
            bool bNewLoad = ( null == summonsDeck[i] ? false : true );
            loadedSummonIcons[i].SetSummonInfo( ( false == bNewLoad ? null : summonsDeck[i] ), OnClickSummonItem );
            loadedSummonIcons[i].ReflashState();
        }

        // Stops and restarts the loop so only one runs; Unity cannot start coroutines on an
        // inactive object, hence the check.
        if( base.isActiveAndEnabled )
        {
            StopCoroutine("UpdateLabel");
            StartCoroutine("UpdateLabel");
        }
    }

    // CallBack. ============================================================================{
    public void OnClickSummonItem( NHGUIItem_SummonIconLong _item )
    {
        // Whichever icon was clicked, it fades out and opens the Character window on its summons
        // tab.
        NHLevelTransaction.FadeOut(()=>{ NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Character", NHWindow_Character.eTapType.SUMMONS); });
    }
    // }=====================================================================================

    void ResetPveDungeonList()
    {
        // Destroys the rows from the end of the list until it is empty.
        while( loadedDungeonItems.Count > 0 )
        {
            NGUITools.Destroy( loadedDungeonItems[loadedDungeonItems.Count-1].gameObject );
            loadedDungeonItems.Remove( loadedDungeonItems[loadedDungeonItems.Count-1] );
        }
    }

    void ResetPveRankList()
    {
        while( loadedRankItems.Count > 0 )
        {
            NGUITools.Destroy( loadedRankItems[loadedRankItems.Count-1].gameObject );
            loadedRankItems.Remove( loadedRankItems[loadedRankItems.Count-1] );
        }

        // Also empties the cached ranking and page counter, so the next RequestRankList starts
        // again from the first page.
        pveInfo.RankInfos.Clear();
        pveInfo.RankPageNo = 0;
    }

    /// <summary>
    /// Pve 초기 정보.
    /// </summary>
    IEnumerator RequestPveInfo()
    {
        User _user = ArdorServer.MyUser;

        // Asks for week 0 and page 0; the handler keeps waiting (Continue) until a
        // _S2C_PVEMyRanking reply arrives.
        yield return NHNet.Request("C2S_PVERanking", 0, (Int16)0, false, true).OnReceived((SRFCID, parameters) =>
            {
                if(SRFCID == S2CMethodPacketID._S2C_PVEMyRanking)
                {
                    NHAsyncServerCaller.Params_S2C_PVEMyRanking _ack = parameters as NHAsyncServerCaller.Params_S2C_PVEMyRanking;

                    // A stored week of 0 means nothing was loaded yet; only a change from a
                    // nonzero week clears the built lists.
                    int prevWeekNo = pveInfo.WeekNo;
                    // 주차가 한번이라도 갱신됬으면 도전 목록, 랭킹목록 리셋!.
                    if( prevWeekNo != 0 && _ack.WeekNo != prevWeekNo )
                    {
                        ResetPveDungeonList();
                        ResetPveRankList();
                    }

                    pveInfo.SetMyInfo( _ack.WeekNo
                        , _ack.CanRecvReward
                        , _ack.myPageNo
                        , _ack.prevInfo
                        , _ack.info
                        , _ack.totalUser
                        , _ack.PrevTotalUser
                        , _ack.CurrWeekEndTick );
                    
                    ReflashState(false);

                    // If the chosen tab's toggle is already on, its list is built directly;
                    // otherwise turning the toggle on reaches OnTabEvent through the handler bound
                    // in Awake.
                    if(uiTabs[(int)m_eTabType].uiToggle.value)
                    {
                        OnTabEvent(m_eTabType);
                    }
                    else
                    {
                        uiTabs[(int)m_eTabType].uiToggle.value = true;
                    }
                    return NHNet.eWait.Stop;
                }
                return NHNet.eWait.Continue;
            });

        // 랭킹 안내받기전 주차가 바꼈으면 PVE.pveLastInfo를 보상으로 받는다!
        if( _user.PVEInfo.CanRecvReward )
        {
            // Runs only after the ranking reply has been handled and only when a reward is
            // pending; the reply marks the reward as complete and opens the reward popup.
            yield return NHNet.Request( "C2S_PVEReward" )
                .OnReceived(( SRFCID, parameters ) =>
                {
                    if( SRFCID == S2CMethodPacketID._S2C_PVEReward )
                    {
                        _user.PVEInfo.PVEMyRankRewardComplete();

                        NHAsyncServerCaller.Params_S2C_PVEReward _ack = parameters as NHAsyncServerCaller.Params_S2C_PVEReward;

                        NHPopup_RewardPVE.ShowPopup( _ack );
                        return NHNet.eWait.Stop;
                    }
                    return NHNet.eWait.Continue;
                } );
        }
    }

    /// <summary>
    /// Refreshes the countdown and ticket labels once a second until it is stopped by name or by
    /// OnDisable.
    /// </summary>
    IEnumerator UpdateLabel()
    {
		while(true)
		{
			UpdateDateLabel();
            UpdateTicket();
			yield return new WaitForSeconds(1);
		}
    }

    private void UpdateDateLabel()
    {
        if( pveInfo == null )
            return;

		DateTime dt = ServerTime.Now;
		// The week end is stored as DateTime ticks; the label shows the days, hours and minutes
		// left, which turn negative after the end passes.
		DateTime rdt = new DateTime( pveInfo.CurrWeekEndTick );
		TimeSpan ts = rdt - dt;

		m_txt.Remove( 0, m_txt.Length );
        m_txt.AppendFormat( "({0}{1} {2}{3} {4}{5})",
            ts.Days, TextLoader.Get( eCommon.TIME_DAY_UNIT ),
			ts.Hours, TextLoader.Get( eCommon.TIME_HOUR_UNIT ),
			ts.Minutes, TextLoader.Get( eCommon.TIME_MINUTE_UNIT ) );

		uiLblRemainTime.text = m_txt.ToString();
    }

    private void UpdateTicket()
    {
		User _user = ArdorServer.MyUser;

		if( _user == null )
			return;

        // Shows the user's current ticket count from the mana data.
        int _t = _user.mana.CurTicket;
        uiLblCurrTicket.text = _t.ToString();
    }

    /// <summary>
    /// Sends the browsed character to the server only if it differs from the main character; the
    /// callback then runs on success and on error alike, with bSyncFailed marking the error.
    /// </summary>
    void SyncMainCharacter( System.Action _callback )
    {
        bSyncFailed = false;
        User    _user = ArdorServer.MyUser;
        Character _old = _user.MainCharacter;

		// An unchanged character calls the callback at once with no request; with a null callback,
		// the request is sent even when nothing changed.
		if( _old == NHUIHelper.curMainChar && _callback != null )
		{
			_callback();
			return;
		}

        // 서버와 싱크 이후 시트로 돌아감
        NHNet.Request( "C2S_SelectCharacter", NHUIHelper.curMainChar.OID )
            .OnReceived( ( SRFCID, parameters ) =>
            {
                switch( SRFCID )
                {
                    case S2CMethodPacketID._S2C_SelectCharacter:
                        if( _callback != null )
                            _callback();
                        return NHNet.eWait.Stop;
                    case S2CMethodPacketID._S2C_ErrCode:
                        bSyncFailed = true;
                        if( _callback != null )
                            _callback();
                        return NHNet.eWait.Stop;
                }
                return NHNet.eWait.Continue;
            } );
    }

    /// <summary>
    /// The window closes only after the sync reply arrives; the listener is removed before
    /// SetDirty(true), so this popup does not refresh itself while closing.
    /// </summary>
    private void OnClickCencel()
    {
        SyncMainCharacter( () =>
            {
                if( NHMonoSingleton<NHGUIManager>.Instance != null ){
                    NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveWindows();
                }

                NHGlobalEvent.Remove(ReflashState);
                NHGlobalEvent.SetDirty(true);

                OnBack();
            } );
    }


    /// <summary>
    /// Lights the child named "_Sprite_On" on the focused character; on focus it switches
    /// curMainChar to Characters[rc.CurrentIndex], so the order of uiGoChars must match the
    /// character list, which ShowWindow also assumes by focusing KindID-1.
    /// </summary>
    void CallbackMoveChar(GameObject target, bool bChoice)
    {
        Transform tr = target.transform.FindChild("_Sprite_On");
        if( null != tr )
        {
            tr.gameObject.SetActive(bChoice);
        }

        if( bChoice )
        {
            User _user = ArdorServer.MyUser;
            NHUIHelper.curMainChar = _user.Characters[rc.CurrentIndex];

            NHGlobalEvent.SetDirty( true );
        }
    }

    void OnClickChangeSummon()
    { NHLevelTransaction.FadeOut( ()=>{ NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Character");} ); }

    void OnClickChangeCharacter(int _step)
    { rc.Move(_step); }

    /// <summary>
    /// Toggle changes fire when a tab turns off as well as on, so only the tab that turned on
    /// builds its list, and nothing is built before the first show.
    /// </summary>
    void OnTabEvent(EnumPveTabType eTabType)
    {
        if( m_eTabType == EnumPveTabType.E_TAB_MAX || !uiTabs[(int)eTabType].uiToggle.value )
            return;

        m_eTabType = eTabType;
        switch( eTabType )
        {
            case EnumPveTabType.E_TAB_FLOOR:
                MakeDungeonList();
                break;

            case EnumPveTabType.E_TAB_RANK:
                StartCoroutine(InitMakePveRankList());
                break;

            case EnumPveTabType.E_TAB_REWARD:
                StartCoroutine( MakeRankRewardList() );
                break;
        }
    }

    /// <summary>
    /// Builds the floor list once; later visits keep the existing rows.
    /// </summary>
    private void MakeDungeonList()
    {
        UIGrid _grid = uiTabs[(int)EnumPveTabType.E_TAB_FLOOR].uiGrid;
        if( 0 < loadedDungeonItems.Count )
            return;

        DataPVE dataPve = TableData<TablePVE, DataPVE>.Instance.GetPveInfo(m_nCurrentAct, 1);

        int nCheckAqID = dataPve.AchievementQuestID;
        bool bActive = isPveAchievement(nCheckAqID);

        // One row per PVE table entry, each filled by SetDungeonItem.
        int nPveListCount = m_nPveDgMaxCount = TableData<TablePVE, DataPVE>.Instance.DataCount();
        CommFunc.MakeScrollList<NHGUIItem_PveDungeonList>( _grid, itemDungeon, loadedDungeonItems, nPveListCount
            , (item, index) => { SetDungeonItem( item, index ); } );

        // Scrolls to the current act and then selects its row.
        SetScrollPosition(_grid, m_nCurrentAct, m_nPveDgMaxCount);

        NHGUIItem_PveDungeonList tempPve = loadedDungeonItems.Find(x => x.PveID == m_nCurrentAct);
        tempPve.OnItemSelect();
    }

    /// <summary>
    /// Counts how many whole cells fit in the panel and, if the index lies past that, springs the
    /// panel by the overflow; for example, panel 400 with cell 100 fits 4, so index 7 moves the
    /// panel to -300.
    /// </summary>
    void SetScrollPosition(UIGrid grid, int index, int max)
    {
        int nCellIndex = index;

        UIPanel pPanel = NGUITools.FindInParents<UIPanel>(grid.gameObject);

        int nMulCellHeight = (int)Math.Truncate( (double)(pPanel.height / grid.cellHeight) );

        float nPos = 0;

        if( nCellIndex > nMulCellHeight )
        {
            nPos -= ( grid.cellHeight * (nCellIndex-nMulCellHeight) );
        }

        float nLastPos = nPos;

        // SpringPanel animates the panel toward the target with strength 6 instead of jumping.
        SpringPanel.Begin( pPanel.gameObject, new Vector3(0, nLastPos), 6f );
    }

    private void SetDungeonItem(NHGUIItem_PveDungeonList item, int index)
    {
        // Rows run in reverse: with 20 table rows, list position 0 shows dungeon 20 and position
        // 19 shows dungeon 1.
        int nIndex = m_nPveDgMaxCount - index;
        DataPVE dataPve = TableData<TablePVE, DataPVE>.Instance.GetPveInfo(nIndex, 1);

        int nCheckAqID = dataPve.AchievementQuestID;
        bool bActive = isPveAchievement(nCheckAqID);

        NHGUIItem_PveDungeonList.EnumPveState eState = NHGUIItem_PveDungeonList.EnumPveState.E_PVE_STATE_CHALLENGE;
        
        // No achievement means CHALLENGE, an achieved id at or above the current act means RESET,
        // and an achieved id below it means EXPLORE; ids above the current act are also flagged in
        // the item.
        if( !bActive)
        {
            eState = NHGUIItem_PveDungeonList.EnumPveState.E_PVE_STATE_CHALLENGE;
        }
        else if(nIndex >= m_nCurrentAct)
        {
            eState = NHGUIItem_PveDungeonList.EnumPveState.E_PVE_STATE_RESET;
        }
        else
        {
            eState = NHGUIItem_PveDungeonList.EnumPveState.E_PVE_STATE_EXPLORE;
        }

        item.SetPveItem( nIndex, eState, nIndex > m_nCurrentAct, OnDgClickEvent );
    }

    /// <summary>
    /// Stores the clicked dungeon id, shows its ticket cost, and enables Play only for ids up to
    /// the current act.
    /// </summary>
    public void OnDgClickEvent(int i)
    {
        m_SelectPveID = i;
        uiLblNeedTicket.text = TableData<TablePVE, DataPVE>.Instance.GetPveInfo(m_SelectPveID, 1).Ticket.ToString();
		uiBtnPlayPVE.isEnabled = ( m_SelectPveID <= m_nCurrentAct  ? true: false ) ;
    }

    /// <summary>
    /// Returns true if the quest manager reports the achievement complete or if the achievement
    /// object exists with isComplete set.
    /// </summary>
    public bool isPveAchievement(int aqID)
    {
        QuestMgr qMgr = ArdorServer.MyUser.questMgr;

        if( qMgr.isCompleteAchivement(aqID) )
        {
            return true;
        }
        else
        {
            Achievements achievement = qMgr.GetAchievement(aqID);
            if( achievement != null )
            {
                if( achievement.isComplete )
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Restarting PlayPVE by name means repeated clicks never run two start flows at once.
    /// </summary>
    private void OnClickPlayPVE()
    {
        if( m_SelectPveID <= 0 )
        {
            return;
        }

        StopCoroutine( "PlayPVE" );
        StartCoroutine( "PlayPVE" );
    }

    IEnumerator PlayPVE()
    {
        // The sync callback sets _waiting, and the loop yields a frame at a time until then; if
        // the callback ran synchronously, no frame is spent.
        bool _waiting = false;
        SyncMainCharacter( () => { _waiting = true; } );

        while( _waiting == false )
            yield return null;
        if( bSyncFailed )
            yield break;

        // 비어있는 슬롯이 있으면 경고창 띄우기.
        SummonsDeck deck = ArdorServer.MyUser.MainCharacter.summonsDeck;
        // A deck with every summon slot empty asks for confirmation first, and No cancels the
        // start.
        if( deck.IsFullEmptySummonSlot() ) {
            yield return NHGUIPopup<NHPopup_YesNo>.ShowModal( TextLoader.Get( eCommon.WARNING_NOSUMMON_DESC ), TextLoader.Get( eCommon.WARNING_NOSUMMON_TITLE ) );
            if( NHGUIPopup<NHPopup_YesNo>.lastReply == PopupReply.No )
                yield break;
        }

        // 보상 받을 인벤토리 공간 확인.
        int[] rewards = TableData<TablePVE_RWD, DataPVE_RWD>.Instance.Find( m_SelectPveID ).Rewards;
        // A positive result is the number of summon inventory slots missing for the rewards; any
        // reply other than Ok from the buy popup cancels.
        int needCnt = NHPopup_InventoryBuy.IsPassSummonInvenSpace( NHPopup_InventoryBuy.eContentType.PVE, rewards );
        if( 0 < needCnt ) {
            yield return NHGUIPopup<NHPopup_InventoryBuy>.ShowModal( NHGUIItem_InvenPlus.InvenMode.SummonInv, needCnt, true );
            if( NHGUIPopup<NHPopup_InventoryBuy>.lastReply != PopupReply.Ok )
                yield break;
        }

        // Repeats the same space check for the item inventory using the same reward list.
        needCnt = NHPopup_InventoryBuy.IsPassItemInvenSpace( NHPopup_InventoryBuy.eContentType.PVE, rewards );
        if( 0 < needCnt ) {
            yield return NHGUIPopup<NHPopup_InventoryBuy>.ShowModal( NHGUIItem_InvenPlus.InvenMode.ItemInv, needCnt, true );
            if( NHGUIPopup<NHPopup_InventoryBuy>.lastReply != PopupReply.Ok )
                yield break;
        }

		User _user = ArdorServer.MyUser;

		// Tickets are checked at Easy difficulty; if enough, a yes/no confirmation leads to
		// GoToPve, otherwise a ticket shortage notice is shown.
		if( _user.mana.IsEnableJoinResource( eGameOpenType.PVE, (short)m_SelectPveID, eGameDifficultyType.Easy) )
		{
			m_txt.Remove( 0, m_txt.Length );
			
			m_txt.AppendFormat( TextLoader.Get(eCommon.PVE_START_INFO), m_SelectPveID );
			
			NHGUIPopup<NHPopup_YesNo>.Show( ( PopupReply _reply ) =>
				{
					if( _reply == PopupReply.Ok )
					{
						GoToPve();
					}
				}, m_txt.ToString(), TextLoader.Get( eCommon.PVE_DUNGEON ) );
		}
		else
		{
			NHGUIPopup<NHPopup_Confirm>.Show( TextLoader.Get( eCommon.WORLDMAP_GOACT_FAILINFO_TICKET ), TextLoader.Get( eCommon.WARRING_TITLE ) );
		}
    }

    void GoToPve()
    {
		// Asks the server to create the game for the selected dungeon id.
		ArdorServerCaller.Instance.C2S_CreatePVEGame( m_SelectPveID );
    }

    // PVE 보상안내
	IEnumerator MakeRankRewardList()
	{
		// Builds the reward table only once and waits a frame before creating the rows.
		if( 0 < this.loadedRewardItems.Count ){ 
            yield break; 
        }

        yield return null;

		UIGrid _grid = uiTabs[(int)EnumPveTabType.E_TAB_REWARD].uiGrid;
        int nPveListCount = TableData<TablePVE_RWD, DataPVE_RWD>.Instance.DataCount();
		
		CommFunc.MakeScrollList<NHGUIItem_PveRankRewardList>( _grid, itemReward, loadedRewardItems, nPveListCount
			, (item, index) => { SetRankRewardItem( item, index ); } );
	}

	void SetRankRewardItem(NHGUIItem_PveRankRewardList item, int index)
	{
		// The list position is passed directly to Find as the reward table key.
		item.SetPveRankReward(  TableData<TablePVE_RWD, DataPVE_RWD>.Instance.Find( index ) );
	}

    /// <summary>
    /// pve Rank 초기화.
    /// </summary>
	IEnumerator InitMakePveRankList()
	{
        
		// Cached rank pages more than 60 minutes past RankTick are dropped before anything else
		// happens.
		if( RefreshRankTime().Ticks < 0 )
		{
			ResetPveRankList();
		}

		// An empty cache triggers a server fetch; cached data with no rows only rebuilds the rows;
		// otherwise the existing list stays.
		if( pveInfo.RankInfos.Count == 0 )
		{
			yield return StartCoroutine( RequestRankList() );
		}
		else if( loadedRankItems.Count == 0 )
		{
			MakeRankList();
		}

        // Starts the cooldown label loop each time this runs.
        StartCoroutine( UpdateRankTime() );

		yield return null;
	}

    /// <summary>
    /// Returns the time left until RankTick plus 60 minutes; a RankTick of 0 lands in year 1, so
    /// the result is negative and forces a reset.
    /// </summary>
    TimeSpan RefreshRankTime()
    {
        DateTime dt = new DateTime(pveInfo.RankTick);
        dt = dt.AddMinutes(60);

        TimeSpan sp = dt - ServerTime.Now;
        return sp;
    }

    IEnumerator UpdateRankTime()
    {
        while( true )
        {
            TimeSpan sp = RefreshRankTime();
            // Shows the remaining minutes plus one, never below 0: 14 minutes 30 seconds left
            // shows 15, and 5 minutes past expiry gives -4, which shows 0.
            uiLblNullRank.text = string.Format( TextLoader.Get( eCommon.RANKING_COOLTIME_REMAINTIMEDESC ), Math.Max( 0, sp.Minutes + 1) );
            yield return new WaitForSeconds(10);
        }
    }

    void MakeRankList()
    {
        UIGrid _grid = uiTabs[(int)EnumPveTabType.E_TAB_RANK].uiGrid;
        // Rows are created from the count of cached rank entries, and each row reads its entry
        // through SetRankItem.
        CommFunc.MakeScrollList<NHGUIItem_PvpPveRankList>( _grid, itemRank, loadedRankItems, pveInfo.RankInfos.Count
            , (item, index) => { SetRankItem( item, index ); } );
    }

    /// <summary>
    /// PVE Rank 요청
    /// </summary>
    IEnumerator RequestRankList()
    {
        User _user = ArdorServer.MyUser;
        PVE _pve = _user.PVEInfo;

        // Repeats the request while the server's rank tick differs from the cached one, so an
        // expired snapshot is refetched from page one.
        bool bResetRequest = false;
        ResultType bSuccess;
        do
        {
            // An empty cache sends -1 for week and page; later requests send the stored week and
            // the next page number.
            int weekNo = -1;
            Int16 pageNo = -1;
            // 최초 요청이 아니면 기존의 weekno, pageno 로 변경.
            if( pveInfo.RankInfos.Count > 0 )
            {
                weekNo = _pve.WeekNo;
                pageNo = (Int16)pveInfo.RankPageNo;
            }

            bSuccess = ResultType.Failed;
            // 랭킹정보 요청.
            yield return NHAsyncServerCaller.Request( "C2S_PVERanking", weekNo, pageNo, true, true )
            .OnResult( (ResultType result, NHAsyncServerCaller.Params_S2C_PVERanking _ack ) =>
            {
                bSuccess = result;
                // 이전의 요청과 주간시간 다르면 리셋후 요청.(날짜 변경됨.)
                if( pveInfo.RankInfos.Count > 0 && pveInfo.RankTick != _ack.ranktick )
                {
                    ResetPveRankList();
                    pveInfo.RankTick = _ack.ranktick;

                    bResetRequest = true;
                }
                else
                {
                    bResetRequest = false;
                    pveInfo.RankTick = _ack.ranktick;
                    // An empty page changes nothing except RankTick; a non-empty page is appended,
                    // advances the page counter and rebuilds the rows.
                    if( _ack.rankingList.Length > 0 )
                    {
                        pveInfo.RankInfos.AddRange( _ack.rankingList );
                        pveInfo.RankPageNo += 1;

                        MakeRankList();
                    }
                }

            } );

            // Any result other than Success ends the loop without retrying.
            if( bSuccess != ResultType.Success )
                yield break;

        } while( bResetRequest );
        
    }

    /// <summary>
    /// Rank 스크롤시 발생되는 이벤트 연결
    /// </summary>
    private void OnRankDragFinished()
    {
        // Request중이면 무시.
        if( ReqRankFunc != null || !isActiveAndEnabled )
            return;

        UIGrid _grid = uiTabs[(int)EnumPveTabType.E_TAB_RANK].uiGrid;
        // Content height is the cell height times the built rows.
        float panelSize = _grid.cellHeight * loadedRankItems.Count;

        Vector4 v4ClipArea = uiRankScrView.panel.finalClipRegion;  // 보여지는 영역.
        // Requests the next page once the visible bottom edge passes the content end by more than
        // a quarter of the view: with a view of 400, y -750 and 10 rows of 100, 1150 exceeds 1100.
        if( (v4ClipArea.w + -uiRankScrView.panel.finalClipRegion.y) > panelSize + (uiRankScrView.panel.finalClipRegion.w * 0.25f ) )
        {
            ReqRankFunc = StartCoroutine("RequestNextRankList");
        }
    }

    IEnumerator RequestNextRankList()
    {
        // Request 중이면 무시.
        if( ReqRankFunc != null )
            yield break;

        // Paging stops after MAX_RANK_PAGE pages have been loaded.
        if( pveInfo.RankPageNo < MAX_RANK_PAGE )
            yield return StartCoroutine( RequestRankList() );

        yield return null;

        // Clearing the handle lets the next drag request another page.
        ReqRankFunc = null;
    }

    void SetRankItem(NHGUIItem_PvpPveRankList item, int index)
    {
        // The row index maps directly into the cached ranking list.
        PVERankingInfo info = pveInfo.RankInfos[index];
        item.SetPveRankItem( index, info );
    }
}

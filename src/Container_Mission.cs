/*
 * Drives the daily and weekly mission screen. Two category toggles choose the mode, a pool of four
 * row items is recycled as the list scrolls, and labels show the time left on each mission set.
 * EnterState prepares the town UI, selects the Day tab through Init and starts TickCounter.
 * SetWarpContent_Day or SetWarpContent_Week stores one list, clears the other and fills the pool.
 * Each clip move of the scroll panel then runs WarpContent, which moves rows that leave the view
 * to the other end and rebinds them through UpdateItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ProtoData;
using ZenriMex;
using UnityEngine;


public class Container_Mission : UIStateActor
{
    public enum eMisstion { Day, Week }

    /// <summary>
    /// The current tab. UpdateState, UpdateFunc and UpdateItem use it to choose between the day and
    /// week lists.
    /// </summary>
    private     eMisstion   m_eMission = eMisstion.Day;
    public      eMisstion   eDeilyMission{ get { return m_eMission; } }

    [System.NonSerialized] private TownCredit   m_credit    = null;

    
    private List< Mission > m_Mission;
    
    [SerializeField]
    public UIToggle[]       CategoryTaps;
    [SerializeField]
    public Animation[]      CategoryAnim;
    public      UILabel[]       m_DayTimes;
    public      UILabel[]       m_WeekTimes;
    
    public      InMissionComplete   m_Complete;
    public      InMissionDayMgr     m_DayMgr;
    public      InMissionWeekMgr    m_WeekMgr;
    
    #region Grid Settings
    /// <summary>
    /// Pooled rows that CreateTaskItem grows and never shrinks. WarpContent recycles them as the
    /// view scrolls.
    /// </summary>
    private     List< InMissionItem > m_missionItem = new List<InMissionItem>();

    /// <summary>
    /// Items per row. WarpContent divides the pool size by it with integer division to get the row
    /// count, so it must not be zero.
    /// </summary>
    public      int         m_ItemWitdh = 1;
    public      float       m_ItemCellW;
    public      float       m_ItemCellH;
    public      GameObject  m_ScrollObject;
    public      UIScrollView    m_ScrollView;
    public      UIGrid      m_grid;
    public      GameObject  MissionItem;

    /// <summary>
    /// The range of list indexes a row may wrap to; the max is the list count and is exclusive.
    /// When the two are equal, as with an empty list, WarpContent allows any wrap.
    /// </summary>
    private     int         m_nMinID = 0;
    private     int         m_nMaxID = 0;

    public      UISprite[]  m_NewMark;
    #endregion

    /// <summary>
    /// At most one of these lists is set at a time, because each SetWarpContent call sets the other
    /// one to null.
    /// </summary>
    private List< DayQuest >    m_DayQuest;
    private List< WeekQuest >   m_WeekQuest;
    
    /// <summary>
    /// Reused by TickCounter for each label text.
    /// </summary>
    StringBuilder   m_txt = new StringBuilder();

    #region Public Interface
    public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
    {
        base.EnterState (key, arg1, arg2);
        // The town menus, the back layer and the credit title bar are set up only when the static
        // UI machine exists. The title's exit button runs ExitFunc.
        if( UIStateMachine.StaticUIMachine != null )
        {
            m_Machine.ContainerIngBack( true , 0.1f );
            UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TownMenuSide( true );
            UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.LeftMenuSet();

            m_credit = UIStateMachine.StaticUIMachine.TownUI.CommonCredit;
            m_credit.TitleSet( true , LocalizeArdor.GetUIString( "CREDIT_DEILY" , "UI_ST" ) , new TownCredit.ExitFunc( ExitFunc ) );
        }        
        // Init selects the Day tab, so the Day content loads before the new marks are refreshed.
        Init();

        NewMarkUpdate();

        UIStateMachine.StaticUIMachine.AddPath( gameObject , ExitFunc );
        Actor.ControlActor.ChangeState(eActorStateID.UIMode);

        // Starts the remaining-time loop by name. It keeps refreshing the labels every 30 seconds.
        StartCoroutine( "TickCounter" );
    }

    public override void ExitState()
    {
        UIStateMachine.StaticUIMachine.RemovePath( gameObject );

        UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TopDownEnable( false );
        UIStateMachine.StaticUIMachine.ContainerIngBack( false , 0.1f );
        
        base.ExitState ();

        // Frees the store atlas bundles once the state has been left.
        SingletonDontD< UIDataMgr >.Instance.StoreAtlasBundleFree();
        SingletonDontD< UIDataMgr >.Instance.LimitStoreAtlasBundleFree();
    }

    public override void UpdateState ()
    {
        // A one-shot refresh. The global flag is cleared after the current tab's completion panel,
        // manager and new mark are updated, so each time the flag is raised causes a single
        // refresh.
        if( GlobalData.Instance.bTownUIUpdate == true )
        {
            switch( m_eMission )
            {
            case eMisstion.Day:
                {
                    m_Complete.SetDeilyDayQuest();
                    m_DayMgr.SetFunc();
                    NewMarkUpdate( eNewmarkType.DayQuest );
                }
                break;
            case eMisstion.Week:
                {
                    m_Complete.SetDeilyWeekQuest();
                    m_WeekMgr.SetFunc();
                    NewMarkUpdate( eNewmarkType.WeekQuest );
                }
                break;
            }
            GlobalData.Instance.bTownUIUpdate = false;
        }
    }
    #endregion

    void     Init()
    {
        // Every toggle calls CategoryFunc when it changes. Tab 0 is then switched on and
        // CategoryFunc is run directly, so the Day view loads on entry.
        for( byte index = 0 ; index < CategoryTaps.Length ; ++index )
        {
            CategoryTaps[ index ].startsActive = false;
            EventDelegate.Set( CategoryTaps[ index ].onChange , CategoryFunc );
        }
        CategoryTaps[ 0 ].value = true;
        CategoryFunc();
    }
    
    void    CategoryFunc()
    {
        // Only toggles whose value is true are handled. Index 0 means Day and index 1 means Week;
        // any other index only plays its animation.
        for( byte index = 0 ; index < CategoryTaps.Length ; ++index )
        {
            if( CategoryTaps[ index ].value == true )
            {
                switch( index )
                {
                case 0:
                    m_eMission = eMisstion.Day;
                    m_Complete.SetDeilyDayQuest();
                    m_DayMgr.SetFunc();
                break;
                case 1:
                    m_eMission = eMisstion.Week;
                    m_Complete.SetDeilyWeekQuest();
                    m_WeekMgr.SetFunc();
                break;
                }


				// PlayNow starts the tab animation at once instead of queueing it behind one that
				// is already running.
				CategoryAnim[ index ].PlayQueued ( CategoryAnim[ index ].clip.name, QueueMode.PlayNow );

            }
        }
    }

    public      void    UpdateFunc()
    {
        switch( m_eMission )
        {
        case eMisstion.Day:
            m_Complete.SetDeilyDayQuest();
            m_DayMgr.UpdateFunc();
            m_nMinID = 0;
            // This reads the stored list, so SetWarpContent_Day must have run before UpdateFunc is
            // called in Day mode.
            m_nMaxID = m_DayQuest.Count;
            break;
        case eMisstion.Week:
            m_Complete.SetDeilyWeekQuest();
            m_WeekMgr.UpdateFunc();
            m_nMinID = 0;
            m_nMaxID = m_WeekQuest.Count;
            break;
        }

        // The grid is disabled so it does not re-lay out rows that were placed by hand. OnMove is
        // hooked so that scrolling triggers WarpContent, and ResetPosition returns the view to its
        // start.
        m_grid.enabled = false;
        m_ScrollView.panel.onClipMove = OnMove;
        m_ScrollView.ResetPosition();
    }

    #region Warp Grid
    public      void    SetWarpContent_Day( List< DayQuest > _list )
    {
        // Makes sure there are four pooled rows, which CreateTaskItem also activates. The loop
        // below then hides rows past the end of the list.
        CreateTaskItem( 4 , m_grid.gameObject );

        m_WeekQuest = null;
        m_DayQuest = _list;
        
        for( byte index = 0 ; index < 4 ; ++index )
        {
            if( m_DayQuest.Count > index )
            {
                NGUITools.SetActive( m_missionItem[ index ].gameObject, true );
                m_missionItem[ index ].SetDayQuestInfo( m_DayQuest[ index ], index );
            }
            else
            {
                NGUITools.SetActive( m_missionItem[ index ].gameObject, false );
            }

            // Rows stack downward from 0. With a cell height of 100 they sit at 0, -100, -200 and
            // -300, which WarpContent turns back into list indexes 0 to 3.
            m_missionItem[ index ].transform.localPosition = new Vector3( 0, -( m_ItemCellH* index ), 0 );
        }

        m_nMinID = 0;
        // The wrap range covers the whole list, even though only four rows exist.
        m_nMaxID = m_DayQuest.Count;

        m_grid.enabled = false;
        m_ScrollView.panel.onClipMove = OnMove;
        m_ScrollView.ResetPosition();
    }

    public      void    SetWarpContent_Week( List< WeekQuest > _list )
    {
        // Same steps as the Day version, but for the week list.
        CreateTaskItem( 4 , m_grid.gameObject );

        m_DayQuest = null;
        m_WeekQuest = _list;

        for( byte index = 0 ; index < 4 ; ++index )
        {
            if( m_WeekQuest.Count > index )
            {
                NGUITools.SetActive( m_missionItem[ index ].gameObject, true );
                m_missionItem[ index ].SetWeekQuestInfo( m_WeekQuest[ index ], index );
            }
            else
            {
                NGUITools.SetActive( m_missionItem[ index ].gameObject, false );
            }
            m_missionItem[ index ].transform.localPosition = new Vector3( 0, -( m_ItemCellH * index ), 0 );            
        }

        m_nMinID = 0;
        m_nMaxID = m_WeekQuest.Count;

        m_grid.enabled = false;
        m_ScrollView.panel.onClipMove = OnMove;
        m_ScrollView.ResetPosition();
    }
    #endregion

    #region Private Functions
    public List<InMissionItem> CreateTaskItem(int Count, GameObject parent)
     {
        for( int index = 0 ; index < Count ; ++index )
        {
            // Adds rows only when the pool is short. For example, a pool of 2 asked for 4 creates
            // two more from the MissionItem prefab.
            if( m_missionItem.Count <= index )
            {
                InMissionItem newItem = NGUITools.AddChild( parent, MissionItem ).GetComponent<InMissionItem>();
                m_missionItem.Add( newItem );
            }
        }

        for( int index = 0 ; index < Count ; ++index )
        {
            // Reparents and activates the first Count rows. Rows beyond Count are left as they
            // are.
            m_missionItem[ index ].transform.parent = parent.transform;
            NGUITools.SetActive( m_missionItem[ index ].gameObject, true );
        }
        return m_missionItem;
    }

    public      Mission SearchMission( ulong OID )
    {
        var user = ZenriMexMgr.MyUser;
        var questMgr = user.questMgr;
        // Looks the mission up by object ID in the current user's quest manager.
        var mission = questMgr.GetMission((ulong)OID);
        return mission;
    }


    #region Grid Functions
    private     void    OnMove( UIPanel panel )
    {
        WarpContent();
    }

    private     void    WarpContent()
    {
        if( m_ScrollView == null )
        {
            return;
        }

        UIPanel panel = m_ScrollView.panel;

        // The cell height rounded to whole units. It is used as the row stride that turns a y
        // position into a row index.
        int sAxisInt = System.Convert.ToInt32(m_ItemCellH);
        int nRow = m_missionItem.Count / m_ItemWitdh;

        // Half the pool's total height. With a cell height of 100, four rows and a width of 1,
        // this is 200 and fWrap is 400.
        float fDist = sAxisInt * nRow * 0.5f;
        // The panel corners are converted into the grid's local space so they can be compared with
        // each row's localPosition. Corners 0 and 2 are opposite corners, so their midpoint is the
        // center of the view.
        Vector3[] corners = panel.worldCorners;
        for( byte index = 0 ; index < 4 ; ++index )
        {
            Vector3 nPos = corners[ index ];
            nPos = m_grid.transform.InverseTransformPoint( nPos );
            corners[ index ] = nPos;
        }

        Vector3 center = Vector3.Lerp( corners[ 0 ], corners[ 2 ], 0.5f );
        float fWrap = fDist * 2f;

        float fMin = corners[ 0 ].y - sAxisInt;
        float fMax = corners[ 2 ].y + sAxisInt;

        for( int i = 0 ; i < m_missionItem.Count ; ++i )
        {
            Transform t = m_missionItem[ i ].transform;

            float y = t.localPosition.y - center.y;

            // A row more than fDist below the center moves up by fWrap. Example: a row at -400
            // with the center at -50 gives -350, so it moves to 0, which is index 0, and shows
            // entry 0.
            if( y < -fDist )
            {
                Vector3 v = t.localPosition;
                v.y += fWrap;
                y = v.y - center.y;

                int nRealIndex = Mathf.RoundToInt( v.y / sAxisInt );
                int nListID = Mathf.Abs( nRealIndex );
                // Rows sit at or below 0, so nRealIndex is zero or negative. The upward move is
                // kept only if the row does not go above row 0. A rejected row stays where it is.
                if( m_nMinID == m_nMaxID || (m_nMinID <= -(nRealIndex) && (nRealIndex) <= m_nMaxID-1))
                {
                    t.localPosition = v;
                    UpdateItem( i, nListID );
                }
            }
            else if( y > fDist )
            {
                Vector3 v = t.localPosition;
                v.y -= fWrap;
                y = v.y - center.y;

                int nRealIndex = Mathf.RoundToInt( v.y / sAxisInt );
                int nListID = Mathf.Abs( nRealIndex );
                if( m_nMinID == m_nMaxID || (m_nMinID <= nListID && nListID <= m_nMaxID-1))
                {
                    t.localPosition = v;
                    UpdateItem( i, nListID );
                }
            }
        }
    }

    void    UpdateItem( int itemID, int listID )
    {
        if( m_eMission == eMisstion.Day )
        {
            // An index past the end of the list hides the row instead of binding it.
            if( m_DayQuest.Count > listID )
            {
                m_missionItem[ itemID ].SetDayQuestInfo( m_DayQuest[ listID ], listID );
                NGUITools.SetActive( m_missionItem[ itemID ].gameObject, true );
            }
            else
            {
                NGUITools.SetActive( m_missionItem[ itemID ].gameObject, false );
            }
        }
        else if( m_eMission == eMisstion.Week )
        {
            if( m_WeekQuest.Count > listID )
            {
                m_missionItem[ itemID ].SetWeekQuestInfo( m_WeekQuest[ listID ], listID );
                NGUITools.SetActive( m_missionItem[ itemID ].gameObject, true );
            }
            else
            {
                NGUITools.SetActive( m_missionItem[ itemID ].gameObject, false );
            }
        }
    }


    void    ExitFunc()
    {
        // Returns control to the town UI's current menu state. This is used as both the back
        // action and the credit title exit.
        m_Machine.TownUI.CheageMenuState( UIStateMachine.StaticUIMachine.TownUI.CurUIState );
    }
    #endregion

    /// <summary>
    /// With the default End type, every mark is hidden and then marks 0 and 1 are set from
    /// NewmarkMgr. The DayQuest and WeekQuest types refresh only their own mark. At least two marks
    /// are needed.
    /// </summary>
    void    NewMarkUpdate( eNewmarkType newType = eNewmarkType.End )
    {
        switch( newType )
        {
        case eNewmarkType.DayQuest:
            NGUITools.SetActive( m_NewMark[0].gameObject , NewmarkMgr.IsOnNewMark( eNewmarkType.DayQuest ) );
            break;
        case eNewmarkType.WeekQuest:
            NGUITools.SetActive( m_NewMark[1].gameObject , NewmarkMgr.IsOnNewMark( eNewmarkType.WeekQuest ) );
            break;
        case eNewmarkType.End:
            for( byte index = 0 ; index < m_NewMark.Length ; ++index )
            {
                NGUITools.SetActive( m_NewMark[ index ].gameObject , false );
            }
            NGUITools.SetActive( m_NewMark[0].gameObject , NewmarkMgr.IsOnNewMark( eNewmarkType.DayQuest ) );
            NGUITools.SetActive( m_NewMark[1].gameObject , NewmarkMgr.IsOnNewMark( eNewmarkType.WeekQuest ) );
            break;
        }
    }

    IEnumerator  TickCounter()
    {
        var user = ZenriMexMgr.MyUser;
        var questMgr = user.questMgr;

        while( true )
        {
            TimeSpan dayRemainTime = questMgr.dayQuestRemainTime;
            // The builder is cleared before each format so the day and week texts do not run
            // together.
            m_txt.Remove( 0 , m_txt.Length );
            // The day text uses only the Hours (0 to 23) and Minutes parts of the span. For
            // example, 5 hours 7 minutes gives 5 and 7, each followed by its localized unit
            // string.
            m_txt.AppendFormat( "({0}{1} {2}{3})" , dayRemainTime.Hours , LocalizeArdor.GetUIString( "TIME_HOUR_UNIT" , "UI_ST" ) , dayRemainTime.Minutes , LocalizeArdor.GetUIString( "TIME_MINUTE_UNIT" , "UI_ST" ) );
            for( byte index = 0 ; index < m_DayTimes.Length ; ++index )
            {
                m_DayTimes[ index ].text = m_txt.ToString();
            }

            TimeSpan weekRemainTime = questMgr.weekQuestRemainTime;            
            m_txt.Remove( 0 , m_txt.Length );
            m_txt.AppendFormat( "({0}{1} {2}{3} {4}{5})" , weekRemainTime.Days , LocalizeArdor.GetUIString( "TIME_DAY_UNIT" , "UI_ST" ) , weekRemainTime.Hours , LocalizeArdor.GetUIString( "TIME_HOUR_UNIT" , "UI_ST" ) , weekRemainTime.Minutes , LocalizeArdor.GetUIString( "TIME_MINUTE_UNIT" , "UI_ST" ) );
            for( byte index = 0 ; index < m_WeekTimes.Length ; ++index )
            {
                m_WeekTimes[ index ].text = m_txt.ToString();
            }

            // The labels refresh every 30 seconds. The loop ends only when the coroutine is
            // stopped or the object is disabled or destroyed.
            yield return new WaitForSeconds( 30f );
        }
    }
    #endregion
}

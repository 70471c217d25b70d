/*
 * Shows a popup for choosing how the town inventory is sorted, with one toggle per category tab.
 * Awake registers OnSortFunc in deleCall slot 49 and hooks each toggle's change event to TapFunc.
 * ShowWindow dispatches to that slot, which stores the caller's callback and checks the tab that
 * matches the current SummonSortKey. When the user switches to a different tab, the matching Sort
 * method sets that category's default key, and SortOk saves it to PlayerPrefs under "SortKey",
 * runs the callback and hides the window. m_eCur is shared by all these steps: it records the tab
 * now shown and stops the current tab from saving again.
 */
using UnityEngine;
using System;

using ZenriMex;

public class TownInvenSort : GUIPopupWindow
{
    /// <summary>
    /// Category of the tab now checked; each Sort method compares against it and returns early for
    /// the tab already selected.
    /// </summary>
    TownInvenSortFunc.eCategory m_eCur;
    public UIToggle[] m_Toggle;
    public UILabel[] m_ToggleTxt;
    public UIButton[] m_ToggleBtn;
    /// <summary>
    /// Callback run after a new key is saved; it is kept across openings when no new one is passed
    /// in.
    /// </summary>
    System.Action OkFunc;
    /// <summary>
    /// Sort key that SortOk saves; each Sort method overwrites it with its category's default
    /// before saving.
    /// </summary>
    private TownInvenSortFunc.eSummonSorting sortState = TownInvenSortFunc.eSummonSorting.FIRE;
    /// <summary>
    /// Filled from the child components on first use and reused on later openings.
    /// </summary>
    UITweener[] m_tweener;

    protected void Awake()
    {
        // Without the state machine the window is not reparented, slot 49 stays unset and no
        // toggle is hooked.
        if( UIStateMachine.StaticUIMachine == null ) return;

        this.deleCall[49] = new deleCallFunc( OnSortFunc );
        UIStateMachine.StaticUIMachine.MoveToContentsRoot( UIStateMachine.StaticUIMachine.rootEvent.transform, this.transform );
        this.gameObject.GetComponent<UIWidget>().SetAnchor( UIStateMachine.StaticUIMachine.root.gameObject );
        for( byte i = 0; i < m_Toggle.Length; ++i )
        {
            // EventDelegate.Set replaces any earlier handlers, so a toggle change calls only
            // TapFunc.
            EventDelegate.Set( m_Toggle[i].onChange, TapFunc );
        }
    }

    public override void ShowWindow( int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0 )
    {
        base.ShowWindow( null, null, 0 );
        // type selects the deleCall entry; 49 reaches OnSortFunc through the registration in
        // Awake.
        this.deleCall[type]( arg1, arg2, arg3 );

        // Resetting before playing makes the open animation start from its beginning on every
        // opening.
        TweenerReset();
        TweenerPlay();
    }

    public void OnSortFunc( object arg1 = null, object arg2 = null, object arg3 = null )
    {
        System.Action a = null;
        // A non-null arg1 must be a System.Action; a null arg1 keeps the previous OkFunc.
        if( arg1 != null ) a = (System.Action)arg1;
        if( a != null ) OkFunc = a;

        NGUITools.SetActive( gameObject, true );

        this.sortState = TownInvenSortFunc.SummonSortKey;
        // Maps the saved key to its tab, so both directions of a key share one tab: DOWNLEVEL, for
        // example, selects the Level tab.
        switch( sortState )
        {
        // 최근
        case TownInvenSortFunc.eSummonSorting.PICKUP:
            this.m_eCur = TownInvenSortFunc.eCategory.Lately;
            break;

        // 랭크
        case TownInvenSortFunc.eSummonSorting.UPRANK:
        case TownInvenSortFunc.eSummonSorting.DOWNRANK:
            this.m_eCur = TownInvenSortFunc.eCategory.Rank;
            break;

        // 레벨
        case TownInvenSortFunc.eSummonSorting.UPLEVEL:
        case TownInvenSortFunc.eSummonSorting.DOWNLEVEL:
            this.m_eCur = TownInvenSortFunc.eCategory.Level;
            break;

        // 속성
        case TownInvenSortFunc.eSummonSorting.WATER:
        case TownInvenSortFunc.eSummonSorting.FIRE:
        case TownInvenSortFunc.eSummonSorting.WIND:
        case TownInvenSortFunc.eSummonSorting.GROUND:
        case TownInvenSortFunc.eSummonSorting.LIGHT:
        case TownInvenSortFunc.eSummonSorting.DARK:
            this.m_eCur = TownInvenSortFunc.eCategory.Element;
            break;

        // 직업
        case TownInvenSortFunc.eSummonSorting.FIGHTER:
        case TownInvenSortFunc.eSummonSorting.WIZARD:
        case TownInvenSortFunc.eSummonSorting.ARCHER:
            this.m_eCur = TownInvenSortFunc.eCategory.Jobs;
            break;

        // 강화
        case TownInvenSortFunc.eSummonSorting.UPREINFORCE:
        case TownInvenSortFunc.eSummonSorting.DOWNREINFORCE:
            this.m_eCur = TownInvenSortFunc.eCategory.Reinforce;
            break;
        }

        // Clears every toggle so that only the tab for m_eCur ends up checked.
        for( byte i = 0; i < m_Toggle.Length; ++i ) 
        { 
            m_Toggle[i].startsActive = false; m_Toggle[i].value = false; m_Toggle[i].Set(false);
        }
        // The toggle index is the numeric eCategory value, the same index order that TapFunc maps
        // back to Sort methods.
        m_Toggle[System.Convert.ToByte( m_eCur )].value = true; m_Toggle[System.Convert.ToByte( m_eCur )].Set(true);

        // The key is read again after the tab is chosen.
        this.sortState = TownInvenSortFunc.SummonSortKey;
    }

    void SortOk()
    {
        // A hidden window saves nothing and does not run the callback.
        if( !gameObject.activeSelf ) return;

        // Example: switching from the Level tab to the Rank tab stores (int)UPRANK.
        PlayerPrefs.SetInt( "SortKey", (int)sortState );
        if( OkFunc != null ) OkFunc();
        this.SortExit();
    }

    private void TweenerReset()
    {
        if( m_tweener == null ) m_tweener = GetComponentsInChildren<UITweener>();

        for( byte i = 0; i < m_tweener.Length; i++ ) m_tweener[i].ResetToBeginning();
    }
    private void TweenerPlay()
    {
        if( m_tweener == null ) m_tweener = GetComponentsInChildren<UITweener>();

        for( byte i = 0; i < m_tweener.Length; i++ ) m_tweener[i].PlayForward();
    }

    public void SortExit()
    {
        NGUITools.SetActive( gameObject, false );
    }

    void TapFunc()
    {
        // Each checked toggle is handled; indexes 0 to 5 map to Lately, Rank, Level, Element, Jobs
        // and Reinforce.
        for( byte i = 0; i < m_Toggle.Length; ++i )
        {
            if( !m_Toggle[i].value ) continue;

            switch( i )
            {
            case 0: SortLately();    break;
            case 1: SortRank();      break;
            case 2: SortLevel();     break;
            case 3: SortElement();   break;
            case 4: SortJobs();      break;
            case 5: SortReinforce(); break;
            }
        }
    }

    private void SortLately()
    {
        // Returning when the tab is already current means re-selecting it neither saves nor closes
        // the window.
        if( m_eCur == TownInvenSortFunc.eCategory.Lately )
            return;

        this.sortState = TownInvenSortFunc.eSummonSorting.PICKUP;
        m_eCur = TownInvenSortFunc.eCategory.Lately;

        SortOk();
    }

    void SortRank()
    {
        if( m_eCur == TownInvenSortFunc.eCategory.Rank )
            return;

        sortState = TownInvenSortFunc.eSummonSorting.UPRANK;
        m_eCur = TownInvenSortFunc.eCategory.Rank;

        SortOk();
    }

    void SortLevel()
    {
        if( m_eCur == TownInvenSortFunc.eCategory.Level )
            return;

        sortState = TownInvenSortFunc.eSummonSorting.UPLEVEL;
        m_eCur = TownInvenSortFunc.eCategory.Level;

        SortOk();
    }

    void SortElement()
    {
        if( m_eCur == TownInvenSortFunc.eCategory.Element )
            return;

        // The Element tab always starts at FIRE, whichever element was saved before.
        sortState = TownInvenSortFunc.eSummonSorting.FIRE;
        m_eCur = TownInvenSortFunc.eCategory.Element;

        SortOk();
    }

    void SortJobs()
    {
        if( m_eCur == TownInvenSortFunc.eCategory.Jobs ) return;

        User mUser = ZenriMexMgr.MyUser;
        // The job key follows the main character's kind; for any other kind, sortState keeps its
        // previous value.
        switch ( mUser.MainCharacter.KindID )
        {
        case eCharacterKind.Fighter:
            sortState = TownInvenSortFunc.eSummonSorting.FIGHTER;
            break;
        case eCharacterKind.Wizard:
            sortState = TownInvenSortFunc.eSummonSorting.WIZARD;
            break;
        case eCharacterKind.Archer:
            sortState = TownInvenSortFunc.eSummonSorting.ARCHER;
            break;
        }
        m_eCur = TownInvenSortFunc.eCategory.Jobs;

        SortOk();
    }

    void SortReinforce()
    {
        if( m_eCur == TownInvenSortFunc.eCategory.Reinforce )
            return;

        sortState = TownInvenSortFunc.eSummonSorting.UPREINFORCE;
        m_eCur = TownInvenSortFunc.eCategory.Reinforce;

        SortOk();
    }
}

/*
 * A shorter gacha reveal with the same flow as InGachaEffect but no rank display, particle or
 * sound. ShowWindow dispatches to SetSummonAnimFunc or SetItemAnimFunc, which store the result,
 * play GachaAnim and register SkipResultView with the UI state machine. CallByResultView sends the
 * result to a store on top of the UI stack or to a detail popup, and CloseFunc unregisters the
 * path and hides the window. ParticleFunc and SetSoundPlay have empty bodies, so their callers run
 * but nothing happens.
 */
using UnityEngine;
using System;

public class InGachaEffect_Short : GUIPopupWindow {
    public enum eGachaMode {
        Summon = 0, Item,
    }

    eGachaMode m_eGacha = eGachaMode.Summon;
    public eGachaMode eGacha {
        get{ return m_eGacha; }
    }

    ZenriMex.Item m_item = null;
    public ZenriMex.Item EffectItem {
        get {
            return m_item;
        }
    }

    ZenriMex.Summons m_summon = null;
    public ZenriMex.Summons EffectSummon {
        get {
            return m_summon;
        }
    }

    TownUI m_TownUI = null;
    InGachaShortAnimKey m_AnimKey = null;
    public Animation[] GachaAnim; // 가챠 Anim

    #region UNITY EVENT

    protected void Awake()
    {
		if(UIStateMachine.StaticUIMachine == null)
			return;
		
        // Entries 39 and 40 of the base delegate table; ShowWindow's type argument picks one of
        // them.
        deleCall[39] = new deleCallFunc( SetSummonAnimFunc );
        deleCall[40] = new deleCallFunc( SetItemAnimFunc );
        
        UIStateMachine.StaticUIMachine.MoveToContentsRoot( UIStateMachine.StaticUIMachine.rootEvnet_Child.transform, transform );
    }
	public override void ShowWindow ( int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0 )
	{
        // Shows the base window, then runs the handler stored for type.
        base.ShowWindow( null, null, 0 );
        ( deleCall[type] as deleCallFunc )( arg1, arg2, arg3 );
	}

 	void OnDestroy()
	{
		m_TownUI = null;
	}

    public void SetSummonAnimFunc( object param1 = null, object param2 = null, object param3 = null )
    {
        // A null summon returns before the popup is activated.
        ZenriMex.Summons param = (ZenriMex.Summons)param1;
        if ( param == null ) return;

        NGUITools.SetActive( gameObject, true );
        if ( UIStateMachine.StaticUIMachine != null ) {
            NGUITools.SetActive( UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true );
        }

        ParticleFunc();
        GachaAnimFunc();

        m_summon = param;
        m_eGacha = eGachaMode.Summon;
        // Looked up here because SkipResultView calls through it.
        m_AnimKey = GetComponentInChildren<InGachaShortAnimKey>();

        // AddPath is called here with no check for the machine, so both setters need
        // UIStateMachine.StaticUIMachine.
        UIStateMachine.StaticUIMachine.AddPath( gameObject, new Action[]{ SkipResultView } );
    }

    public void SetItemAnimFunc( object param1 = null, object param2 = null, object param3 = null )
    {
        ZenriMex.Item param = (ZenriMex.Item)param1;
        if ( param == null ) return;

        NGUITools.SetActive( gameObject, true );
        if ( UIStateMachine.StaticUIMachine != null ) {
            NGUITools.SetActive( UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true );
        }

        ParticleFunc();
        GachaAnimFunc();

        m_item = param;
        m_eGacha = eGachaMode.Item;
        m_AnimKey = GetComponentInChildren<InGachaShortAnimKey>();

        UIStateMachine.StaticUIMachine.AddPath( gameObject, new Action[]{ SkipResultView } );
    }

    void GachaAnimFunc()
    {
        for ( byte i=0; i<GachaAnim.Length; i++ )
        {
            GachaAnim[i].PlayQueued( GachaAnim[i].clip.name, QueueMode.PlayNow );
        }
    }

    void GachaAnimFuncStop()
    {
        for ( byte i=0; i<GachaAnim.Length; i++ )
        {
            if( GachaAnim[i].isPlaying ) GachaAnim[i].Stop();
        }
    }

    /// <summary>
    /// Empty, so this reveal spawns no particle.
    /// </summary>
    void ParticleFunc()
    {
    }

    public void SetSoundPlay()
    {
    }

    public void SkipResultView()
    {
        // Stops GachaAnim, then through InGachaShortAnimKey shows the result and closes; both
        // steps run only when the state machine exists.
        GachaAnimFuncStop();

        m_AnimKey._CallByView();
        m_AnimKey._EnableFunc();
    }
    #endregion // UNITY EVENT

    #region CALLBY CLASS

    public void CallByResultView()
    {
        if ( m_TownUI == null ) {
            m_TownUI = UIStateMachine.StaticUIMachine.TownUI;
        }

		// A store on top of the UI stack takes the result and the method returns early, so
		// m_summon and m_item keep their values on that path.
		Container_Store StoreContainer = UIStateMachine.StackPeek().GetComponent<Container_Store>();
		if ( StoreContainer != null )
		{
			switch ( m_eGacha )
			{
			case eGachaMode.Summon: StoreContainer.SetResultViewSummon( m_summon ); break;
			case eGachaMode.Item: StoreContainer.SetResultViewItem( m_item ); break;
			}
			return;
		}
		else
		{
	   	    switch ( m_eGacha ) {
	   	        case eGachaMode.Summon: UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 12, m_summon); break;
				case eGachaMode.Item: UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, 47, m_item); break;
		   	}
		}

        m_summon = null;
        m_item = null;
    }

    #endregion CALLBY CLASS

    public void CloseFunc()
    {
        // Undoes the AddPath made when the reveal started, then hides the window.
        UIStateMachine.StaticUIMachine.RemovePath( gameObject );
        HideWindow( null );
    }
}

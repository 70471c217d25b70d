/*
 * Popup that lets the player choose how the summon inventory is sorted, with one toggle per sort
 * group. ShowWindow runs the handler stored under slot 52 of deleCall, which is OnSortFunc.
 * OnSortFunc keeps the callback, registers the popup with the UI state machine and checks the
 * toggle for the group of the current key. A tap on another toggle reaches a group method through
 * TapFunc. That method picks a starting key for the group, and SortOk stores it in
 * InvenSortFunc.SummonSortKey, runs the callback and closes the popup.
 */
using UnityEngine;
using System;

public class InInvenSortSummon : GUIPopupWindow
{
	/// <summary>
	/// Starts as a copy of the shared summon key and is copied again at the end of each opening.
	/// </summary>
	private InvenSortFunc.eSortSummon m_SortState = InvenSortFunc.SummonSortKey;
	public UIToggle[] m_Toggle;
	/// <summary>
	/// Group whose toggle is checked; it is the guard that stops a group method from running again
	/// for the group already shown.
	/// </summary>
	private InvenSortFunc.eGroupSummon m_eCurGroup;
	private Action m_OkFunc;
	private UITweener[] m_tweener;
	
	void Awake()
	{
		if (UIStateMachine.StaticUIMachine == null)
			return;
		
		// Slot 52 is the type ShowWindow must be given to reach OnSortFunc.
		deleCall[52] = new GUIPopupWindow.deleCallFunc(OnSortFunc);
		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootEvent.transform, this.transform);
		
		for( byte i = 0; i < m_Toggle.Length; i++)
			EventDelegate.Set( m_Toggle[i].onChange, TapFunc);
		
		this.gameObject.GetComponent<UIWidget>().SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);
		UIStateMachine.ChangeLayersRecursively( this.transform, "UIEvent" );
	}
	
	public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0.0f)
	{
		base.ShowWindow(null, null);
		((GUIPopupWindow.deleCallFunc)deleCall[type])(arg1, arg2, arg3);
		TweenerReset();
		TweenerPlay();
	}
	
	public void OnSortFunc( object arg1 = null, object arg2 = null, object arg3 = null)
	{
		if( arg1 != null )
			m_OkFunc = (Action)arg1;

		NGUITools.SetActive( this.gameObject, true);
		UIStateMachine.StaticUIMachine.AddPath(this.gameObject, new Action[]{CloseFunc});
		
		// Keys map to six groups; for example, WIND and DARK both select ELEMENT, and
		// REINFORCE_DOWN selects REINFORCE.
		switch( m_SortState)
		{
		case InvenSortFunc.eSortSummon.PICKUP:	m_eCurGroup = InvenSortFunc.eGroupSummon.PICKUP;	break;
		case InvenSortFunc.eSortSummon.RANK_UP:
		case InvenSortFunc.eSortSummon.RANK_DOWN:	m_eCurGroup = InvenSortFunc.eGroupSummon.RANK;	break;
		case InvenSortFunc.eSortSummon.LEVEL_UP:
		case InvenSortFunc.eSortSummon.LEVEL_DOWN:	m_eCurGroup = InvenSortFunc.eGroupSummon.LEVEL;	break;
		case InvenSortFunc.eSortSummon.WATER:
		case InvenSortFunc.eSortSummon.FIRE:
		case InvenSortFunc.eSortSummon.WIND:
		case InvenSortFunc.eSortSummon.GROUND:
		case InvenSortFunc.eSortSummon.LIGHT:
		case InvenSortFunc.eSortSummon.DARK:	m_eCurGroup = InvenSortFunc.eGroupSummon.ELEMENT;	break;
		case InvenSortFunc.eSortSummon.FIGHTER:
		case InvenSortFunc.eSortSummon.WIZARD:
		case InvenSortFunc.eSortSummon.ARCHER:	m_eCurGroup = InvenSortFunc.eGroupSummon.JOB;	break;
		case InvenSortFunc.eSortSummon.REINFORCE_UP:
		case InvenSortFunc.eSortSummon.REINFORCE_DOWN:	m_eCurGroup = InvenSortFunc.eGroupSummon.REINFORCE;	break;
		}
		
		// Every toggle is cleared so that only the current group's toggle stays true for TapFunc.
		for( byte i = 0; i < m_Toggle.Length; i++ )
		{
			m_Toggle[i].startsActive = false;
			m_Toggle[i].value = false;
			m_Toggle[i].Set(false);
		}
		// The group's numeric value indexes m_Toggle, so the eGroupSummon order must agree with
		// the toggle order and with TapFunc's cases 0 to 5. The onChange this fires reaches a
		// group method that returns at once, because m_eCurGroup already matches.
		m_Toggle[ Convert.ToByte(m_eCurGroup) ].value = true;
		m_Toggle[ Convert.ToByte(m_eCurGroup) ].Set(true);
		
		m_SortState = InvenSortFunc.SummonSortKey;
		
	}
	
	/// <summary>
	/// Runs on every toggle change; each checked toggle is dispatched by its position in m_Toggle.
	/// </summary>
	void TapFunc()
	{
		for( byte i = 0; i < m_Toggle.Length; i++ )
		{
			if( !m_Toggle[i].value )
				continue;
			
			switch(i)
			{
			case 0:	PickUpSort();	break;
			case 1:	RankSort();	break;
			case 2:	LevelSort();	break;
			case 3:	ElementSort();	break;
			case 4:	JobSort();	break;
			case 5:	ReinforceSort();	break;
			}
		}
	}
	
	void PickUpSort()
	{	if( m_eCurGroup == InvenSortFunc.eGroupSummon.PICKUP )	return;
		m_SortState = InvenSortFunc.eSortSummon.PICKUP;
		m_eCurGroup		= InvenSortFunc.eGroupSummon.PICKUP;
		
		SortOk();
	}
	
	void RankSort()
	{
		if( m_eCurGroup == InvenSortFunc.eGroupSummon.RANK )	return;
		m_SortState = InvenSortFunc.eSortSummon.RANK_UP;
		m_eCurGroup		= InvenSortFunc.eGroupSummon.RANK;
		
		SortOk();
	}
	
	void LevelSort()
	{
		if( m_eCurGroup == InvenSortFunc.eGroupSummon.LEVEL )	return;
		m_SortState = InvenSortFunc.eSortSummon.LEVEL_UP;
		m_eCurGroup		= InvenSortFunc.eGroupSummon.LEVEL;
		
		SortOk();
	}
	
	void ElementSort()
	{
		if( m_eCurGroup == InvenSortFunc.eGroupSummon.ELEMENT )	return;
		// A new choice of the element group always starts at FIRE, not at the first element in the
		// switch above.
		m_SortState = InvenSortFunc.eSortSummon.FIRE;
		m_eCurGroup		= InvenSortFunc.eGroupSummon.ELEMENT;
		
		SortOk();
	}
	
	void JobSort()
	{
		if( m_eCurGroup == InvenSortFunc.eGroupSummon.JOB )	return;
		// A new choice of the job group always starts at FIGHTER.
		m_SortState = InvenSortFunc.eSortSummon.FIGHTER;
		m_eCurGroup		= InvenSortFunc.eGroupSummon.JOB;
		
		SortOk();
	}
	
	void ReinforceSort()
	{
		if( m_eCurGroup == InvenSortFunc.eGroupSummon.REINFORCE )	return;
		m_SortState = InvenSortFunc.eSortSummon.REINFORCE_UP;
		m_eCurGroup		= InvenSortFunc.eGroupSummon.REINFORCE;
		
		SortOk();
	}
	
	void SortOk()
	{
		// Skips toggle events that happen while the popup is inactive, so the shared key and the
		// callback are left alone.
		if( gameObject.activeSelf == false )	return;
		
		// The key is stored before the callback so that the callback sorts with the new choice.
		InvenSortFunc.SummonSortKey = m_SortState;
		if( m_OkFunc != null )
			m_OkFunc();
		
		CloseFunc();
	}
	
	public void CloseFunc()
	{
		// Removes the entry that OnSortFunc added with AddPath and hides the popup.
		UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
		NGUITools.SetActive(this.gameObject, false);
	}
	
	void TweenerReset()
	{
		// The child tweens are cached on first use and replayed from the start on each ShowWindow.
		if( m_tweener == null ) m_tweener = this.GetComponentsInChildren<UITweener>();
		for( byte i = 0; i < m_tweener.Length; i++)
			m_tweener[i].ResetToBeginning();
	}
	
	void TweenerPlay()
	{
		if( m_tweener == null ) m_tweener = this.GetComponentsInChildren<UITweener>();
		for( byte i = 0; i < m_tweener.Length; i++)
			m_tweener[i].PlayForward();
	}
}

/*
 * Popup that lets the player choose how the item inventory is sorted, with one toggle per sort
 * group. ShowWindow runs the handler stored under slot 51 of deleCall, which is OnSortFunc: it
 * keeps the callback, registers the popup with the UI state machine and checks the toggle for the
 * group of the current key. A tap on another toggle goes through TapFunc to one of the group
 * methods, which picks that group's first key and passes it to SortOk. SortOk writes
 * InvenSortFunc.ItemSortKey, runs the callback and closes the popup.
 */
using UnityEngine;
using System;

public class InInvenSortItem : GUIPopupWindow
{
	/// <summary>
	/// The field initializer copies the shared key, and OnSortFunc copies it again at the end of
	/// each opening.
	/// </summary>
	private InvenSortFunc.eSortItem m_SortState = InvenSortFunc.ItemSortKey;
	public UIToggle[] m_Toggle;
	/// <summary>
	/// Group whose toggle is checked; each group method compares against it, so picking the current
	/// group again does nothing.
	/// </summary>
	private InvenSortFunc.eGroupItem m_eCurGroup;
	private Action m_OkFunc;
	private UITweener[] m_tweener;
	
	
	void Awake()
	{
		if (UIStateMachine.StaticUIMachine == null)
			return;
		
		// Slot 51 is the type ShowWindow must be given to reach OnSortFunc.
		deleCall[51] = new GUIPopupWindow.deleCallFunc(OnSortFunc);
		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootEvent.transform, this.transform);
		this.gameObject.GetComponent<UIWidget>().SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);
		
		for( byte i = 0; i < m_Toggle.Length; i++)
			EventDelegate.Set( m_Toggle[i].onChange, TapFunc);
		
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
		
		// Each key collapses to its group; for example, RANK_DOWN selects the RANK group, so
		// toggle 1 is checked.
		switch( m_SortState)
		{
		case InvenSortFunc.eSortItem.PICKUP:	m_eCurGroup = InvenSortFunc.eGroupItem.PICKUP;	break;
		case InvenSortFunc.eSortItem.RANK_UP:
		case InvenSortFunc.eSortItem.RANK_DOWN:	m_eCurGroup = InvenSortFunc.eGroupItem.RANK;	break;
		case InvenSortFunc.eSortItem.LEVEL_UP:
		case InvenSortFunc.eSortItem.LEVEL_DOWN:	m_eCurGroup = InvenSortFunc.eGroupItem.LEVEL;	break;
		case InvenSortFunc.eSortItem.FIGHTER:
		case InvenSortFunc.eSortItem.WIZARD:
		case InvenSortFunc.eSortItem.ARCHER:	m_eCurGroup = InvenSortFunc.eGroupItem.JOB;	break;
		case InvenSortFunc.eSortItem.EQUAL_SET:	m_eCurGroup = InvenSortFunc.eGroupItem.EQUAL_SET;	break;
		}
		
		// Clearing every toggle first leaves only the current group's toggle true, and that is the
		// one TapFunc acts on.
		for( byte i = 0; i < m_Toggle.Length; i++ )
		{
			m_Toggle[i].startsActive = false;
			m_Toggle[i].value = false;
			m_Toggle[i].Set(false);
		}
		// The group's numeric value is used as the toggle index, so the eGroupItem order must
		// match both the m_Toggle order and TapFunc's case numbers. Checking this toggle fires
		// onChange, but the group method returns early because m_eCurGroup already holds that
		// group, so the popup does not close as it opens.
		m_Toggle[ Convert.ToByte(m_eCurGroup) ].value = true;
		m_Toggle[ Convert.ToByte(m_eCurGroup) ].Set(true);
		
		m_SortState = InvenSortFunc.ItemSortKey;
	}
	
	/// <summary>
	/// Runs on every toggle change and dispatches each checked toggle by its index.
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
			case 3:	JobSort();	break;
			case 4:	EqualSort();	break;
			}
		}
	}
	
	void PickUpSort()
	{	if( m_eCurGroup == InvenSortFunc.eGroupItem.PICKUP )	return;
		m_SortState = InvenSortFunc.eSortItem.PICKUP;
		m_eCurGroup		= InvenSortFunc.eGroupItem.PICKUP;
		
		SortOk();
	}
	
	void LevelSort()
	{
		if( m_eCurGroup == InvenSortFunc.eGroupItem.LEVEL )	return;
		// A new choice of the level group always starts at LEVEL_UP.
		m_SortState = InvenSortFunc.eSortItem.LEVEL_UP;
		m_eCurGroup		= InvenSortFunc.eGroupItem.LEVEL;
		
		SortOk();
	}
	
	void RankSort()
	{
		if( m_eCurGroup == InvenSortFunc.eGroupItem.RANK )	return;
		m_SortState = InvenSortFunc.eSortItem.RANK_UP;
		m_eCurGroup		= InvenSortFunc.eGroupItem.RANK;
		
		SortOk();
	}
	
	void JobSort()
	{
		if( m_eCurGroup == InvenSortFunc.eGroupItem.JOB )	return;
		m_SortState = InvenSortFunc.eSortItem.FIGHTER;
		m_eCurGroup		= InvenSortFunc.eGroupItem.JOB;
		
		SortOk();
	}
	
	void EqualSort()
	{
		if (m_eCurGroup == InvenSortFunc.eGroupItem.EQUAL_SET) return;
		
		m_SortState = InvenSortFunc.eSortItem.EQUAL_SET;
		m_eCurGroup = InvenSortFunc.eGroupItem.EQUAL_SET;
		
		SortOk();
	}
	
	void SortOk()
	{
		// Toggle changes that arrive while the popup is hidden neither write the shared key nor
		// run the callback.
		if( gameObject.activeSelf == false )	return;
		
		// The key is written before m_OkFunc runs, so the callback already sees the new order.
		InvenSortFunc.ItemSortKey = m_SortState;
		if( m_OkFunc != null )
			m_OkFunc();
			
		CloseFunc();
	}
	
	public void CloseFunc()
	{
		// Undoes the AddPath entry made in OnSortFunc, then hides the popup.
		UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
		NGUITools.SetActive(this.gameObject, false);
	}
	
	private void TweenerReset()
	{
		// The tweens are looked up only on first use and reused after that.
		if( m_tweener == null ) m_tweener = this.GetComponentsInChildren<UITweener>();
		for( byte i = 0; i < m_tweener.Length; i++)
			m_tweener[i].ResetToBeginning();
	}
	
	private void TweenerPlay()
	{
		if( m_tweener == null ) m_tweener = this.GetComponentsInChildren<UITweener>();
		for( byte i = 0; i < m_tweener.Length; i++)
			m_tweener[i].PlayForward();
	}
}

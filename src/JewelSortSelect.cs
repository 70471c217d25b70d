/*
 * Popup of sort toggles for the jewel inventory. OnShow activates it, turns every toggle off,
 * registers CloseFunc with the UI state machine and replays the child tweens from the start.
 * Turning a toggle on maps its index to a jewel sort and stores that sort in cJewelManager. It
 * then passes the sort to the callback given to OnShow and closes the popup, which also removes it
 * from the state machine path.
 */
using UnityEngine;
using System;
using ZenriMex;

public class JewelSortSelect : MonoBehaviour
{	
	public UIToggle[] m_Toggle;
	
	private Action<InvenSortFunc.eSortJewel> m_OkFunc;
	private UITweener[] m_tweener;
	
	private InvenSortFunc.eSortJewelList m_ChoicedSort;
	/// <summary>
	/// Seeded from the manager's stored sort when the component is created, so it holds a valid
	/// sort before any toggle is picked.
	/// </summary>
	private InvenSortFunc.eSortJewel m_SortState = cJewelManager.Instance.JewelChoicedSort;	
	
	private void Awake()
	{		
		// Without a state machine the toggles are never wired up, so picking one does nothing
		// here.
		if (UIStateMachine.StaticUIMachine == null)
		{
			return;
		}

		for (byte i = 0; i < m_Toggle.Length; ++i)
		{
			EventDelegate.Set(m_Toggle[i].onChange, new EventDelegate.Callback(this.TapFunc));
		}
	}

	public void OnShow(Action<InvenSortFunc.eSortJewel> okFunc = null)
	{
		this.gameObject.SetActive(true);

		OnSortFunc(okFunc);

		TweenerReset();
		TweenerPlay();
	}
	
	public void OnSortFunc(Action<InvenSortFunc.eSortJewel> okFunc = null)
	{
		m_OkFunc = okFunc;

		UIStateMachine.StaticUIMachine.AddPath(this.gameObject, new Action[1] {this.CloseFunc});

		for (byte i = 0; i < m_Toggle.Length; ++i)
		{
			m_Toggle[i].startsActive = false;
			m_Toggle[i].value = false;
			m_Toggle[i].Set(false);
		}
	}

	public bool IsActive()
	{
		return this.gameObject.activeSelf;
	}
		
	private void TapFunc()
	{
		// Every toggle that is on gets handled. After the first one closes the popup, SortOk
		// returns early for the rest.
		for (byte i = 0; i < m_Toggle.Length; ++i)
		{
			if (!m_Toggle[i].value)
				continue;
			
			SelectedList(i);
		}		
	}
	
	private void SelectedList(int idx)
	{
		// The toggle index is shifted by one into the list-sort enum, so toggle 0 maps to value 1.
		// Indices above 5 keep the previous sort state.
		m_ChoicedSort = (InvenSortFunc.eSortJewelList)(idx + 1);
		
		m_Toggle[idx].value = true;
		m_Toggle[idx].Set(true);
		
		switch (idx)
		{
		case 0 :
			m_SortState = InvenSortFunc.eSortJewel.ATTACK;
			break;
		case 1 :
			m_SortState = InvenSortFunc.eSortJewel.DEFENCE;
			break;
		case 2 :
			m_SortState = InvenSortFunc.eSortJewel.DOT_AGAINST;
			break;
		case 3 :
			m_SortState = InvenSortFunc.eSortJewel.DOT_TIME;
			break;
		case 4 :
			m_SortState = InvenSortFunc.eSortJewel.STATUS;
			break;
		case 5 :
			m_SortState = InvenSortFunc.eSortJewel.STATUS_TIME;
			break;

		default :
			break;
		}

		SortOk();
	}
	
	
	private void SortOk()
	{
		// Once the popup is inactive, the sort is not stored, the callback is skipped and the
		// close is not repeated.
		if (!this.gameObject.activeSelf)
		{
			return;
		}
		
		cJewelManager.Instance.JewelChoicedSort = m_SortState;
				
		if (m_OkFunc != null)
		{
			m_OkFunc(m_SortState);
		}
		
		// Sorting하고 창 꺼주고
		CloseFunc();
	}
	
	public void CloseFunc()
	{
		UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);

		NGUITools.SetActive(this.gameObject, false);
	}
	
	private void TweenerReset()
	{
		// Child tweens are collected on first use and reused after that.
		if (m_tweener == null)
		{
			m_tweener = this.GetComponentsInChildren<UITweener>();
		}
		
		for (byte i = 0; i < m_tweener.Length; ++i)
		{
			m_tweener[i].ResetToBeginning();
		}
	}
	
	private void TweenerPlay()
	{
		if (m_tweener == null)
		{
			m_tweener = this.GetComponentsInChildren<UITweener>();
		}
		
		for (byte i = 0; i < m_tweener.Length; ++i)
		{
			m_tweener[i].PlayForward();
		}
	}
}

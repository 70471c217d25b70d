/*
 * Holds a friend-invite popup and its list entries. The popup wires its invite, cancel and close
 * buttons in Start and then shows itself with its tweens playing. Invite only runs the optional
 * GoActFunc and leaves the panel open, while cancel and close rewind the tweens and hide it, and
 * cancel also runs CancelFunc. Each InWorldFriendInviteItem shows one friend's name, level and
 * online state, and reports its index through clickFunc when a press is released.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ZenriMex;

public class InWorldFriendInvite : MonoBehaviour
{
	// Delegate
	public delegate void VoidFunc();

	// Variables
	// Pubilc
	public UILabel			Title;

	public UIButton			CloseBtn;
	public UIButton			CancleBtn;
	public UIButton			InviteBtn;

	public VoidFunc			GoActFunc;
	public VoidFunc			CancelFunc;
	public VoidFunc			CloseFunc;

	public UIGrid			GridParent;

	public GameObject		FriendItem;

	List<InWorldFriendInviteItem>	m_friendItem = new List<InWorldFriendInviteItem>();
	UITweener[]				m_tweener;

	/// <summary>
	/// Index of the highlighted entry in m_friendItem; SelectItem treats a negative value as
	/// nothing highlighted.
	/// </summary>
	int						m_nSelectIdx;

	void Start()
	{
		EventDelegate.Set(InviteBtn		.onClick,		InviteFunc);
		EventDelegate.Set(CancleBtn		.onClick,		InviteCancel);
		EventDelegate.Set(CloseBtn		.onClick,		ExitFunc);

		SetFriendInfo ();
	}

	public void SetFriendInfo()
	{
		gameObject.SetActive(true); 
		TweenPlay ();
	}

	#region ItemFunctions

	/// <summary>
	/// Clears the highlight on the old entry before turning it on for idx, so at most one entry
	/// shows its Select sprite; idx must lie inside m_friendItem.
	/// </summary>
	void SelectItem(int idx)
	{
		if (m_nSelectIdx > -1)
		{
			m_friendItem[m_nSelectIdx].Select.gameObject.SetActive(false);
		}

		m_nSelectIdx	= idx;

		m_friendItem[m_nSelectIdx].Select.gameObject.SetActive(true);
	}

	#endregion

	#region ButtonFunc

	void InviteFunc()
	{
		if (GoActFunc != null)
		{
			GoActFunc();
		}
	}

	void InviteCancel()
	{
		if (CancelFunc != null)
		{
			CancelFunc();
		}

		TweenEnable ();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Unlike InviteCancel, closing runs no callback.
	/// </summary>
	void ExitFunc()
	{
		TweenEnable ();
		gameObject.SetActive(false);
	}

	#endregion

	void TweenEnable()
	{
		if (m_tweener == null)
		m_tweener = GetComponentsInChildren<UITweener>();
		
		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].ResetToBeginning();
		}
	}
	
	void TweenPlay()
	{
		if (m_tweener == null)
		m_tweener = GetComponentsInChildren<UITweener>();
		
		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].PlayForward();
		}
	}
}


public class InWorldFriendInviteItem : MonoBehaviour
{
	// Delegate
	public delegate void VoidFunc(int id);

	// Variables
	// Public
	public int		m_ID	= -1;
	public ulong	m_OID;


	public UISprite	Icon;
	public UILabel	Name;
	public UILabel	Info;
	public UISprite	OnLine;
	public UISprite	OffLine;
	public UISprite	Select;

	public VoidFunc	clickFunc;

	UIScrollView 	scrollView;

	bool		bDown;
	bool		bScroll;

	/// <summary>
	/// Copied from the friend's PlayWithTime when the item is filled.
	/// </summary>
	DateTime	m_InviteTime;

	void Start()
	{
		scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
	}

	public void SetItem(int id, ZenriMex.Friend _friend)
	{
		m_ID	= id;
		m_OID	= _friend.OID;

		Icon.atlas	= null;

		Name.text	= _friend.m_Name;
		Info.text	= "Lv. " + _friend.level;

		// Both markers are hidden first, then exactly one of them is turned back on by the online
		// flag.
		NGUITools.SetActive(OnLine	.gameObject, false);
		NGUITools.SetActive(OffLine	.gameObject, false);

		if (_friend.IsOnline == true)
			NGUITools.SetActive(OnLine	.gameObject, true);
		else
			NGUITools.SetActive(OffLine .gameObject, true);

		m_InviteTime			= _friend.PlayWithTime;

		NGUITools.SetActive(Select	.gameObject, false);
	}

	/// <summary>
	/// A release that ends a drag clears bScroll and skips the click, so scrolling the list does
	/// not pick an entry; a plain release calls clickFunc with m_ID.
	/// </summary>
	void OnPress(bool isDown)
	{
		if (isDown)
		{
			bDown		= true;
		}
		else if (isDown == false)
		{
			bDown		= false;

			if (bScroll)
			{
				bScroll	= false;
				return;
			}

			OnClickedFunc();
		}
	}

	void OnClickedFunc()
	{
		if (clickFunc != null)
		{
			clickFunc(m_ID);
		}
	}
}

/*
 * Runs the friends screen as a UI state. On entry it requests the friend list and recommended
 * friends, asks the SNS module for friends when none are cached, wires the four category toggles,
 * registers a back path and sets up the title and background. The list, invite, request and add
 * panels share the m_eTap field: CategotyUpdate sets it from the active toggle, and
 * ServerCallUpdate reuses it to refresh that panel and the friend count. ExitState removes the
 * path and background, restores the side menu and frees the summon icon and store bundles.
 */
using UnityEngine;
using System;
using ZenriMex;

public class Container_Friend : UIStateActor
{
	/// <summary>
	/// Current tab. ServerCallUpdate refreshes only the panel it names, so it must match the
	/// selected toggle.
	/// </summary>
	public eFriendTap m_eTap;
	
	/// <summary>
	/// Toggles map by index to tabs in CategotyUpdate (0 LIST, 1 INVITE, 2 REQUEST, 3 ADD). Init
	/// needs at least one element.
	/// </summary>
	public UIToggle[] CategoryTep;
	

	public InFriendList NowFriendList;
	


	public InFriendInvite InviteFriend;
	
	
	public InFriendAdd AddFriendList;
	public InFriendRequest RequestFriendList;
	
	
	public UILabel m_labelFriendCnt;
	public UILabel m_labelFriendCntBG;
	

	
	public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
	{
		base.EnterState(key, arg1, arg2);

		ArdorServerCaller.Instance.C2S_FriendList();
		// Runs right after the request is sent, so it shows the currently cached data for the
		// remembered tab.
		ServerCallUpdate();
		
		// Recommendations are fetched from the server only when flagged for reload; otherwise they
		// are loaded from the local friend list.
		if (ZenriMexMgr.MyUser.friendlist.isReLoadRecommendFriend == true)
		{
			ArdorServerCaller.Instance.C2S_RecommendFriendList();
		}
		else
		{
			ZenriMexMgr.MyUser.friendlist.LoadRecommendFriend();
		}

		HiveInviteFunc();
		
		Init();
		NowFriendList.Init();
		
		UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseBtn);


		Actor.ControlActor.ChangeState(eActorStateID.UIMode);

		UIBackgroundSetting();
	}

	public override void ExitState()
	{
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);

		// Turns off the background that UIBackgroundSetting turns on, with the same 0.1f value.
		UIStateMachine.StaticUIMachine.ContainerIngBack(false, 0.1f);
		

		if (UIStateMachine.StaticUIMachine.TownUI.CurUIState == eUIState.TW_Main)
		{
			UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TownMenuSide(true);
		}
		
		if (UIStateMachine.StaticUIMachine.TownUI.CurUIState == eUIState.TW_World)
		{
			UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.WorldMenuSide(true);
		}

		base.ExitState();

		// 소환 아이콘 언로드
		UIDataMgr.Instance.SummonIconBundleFree();
		// 상점 번들 언로드
		UIDataMgr.Instance.StoreAtlasBundleFree();
	}

	public override void UpdateState()
	{
	}

	/// <summary>
	/// Shows and refreshes the panel for m_eTap without hiding the others, then updates the count
	/// labels.
	/// </summary>
	public void ServerCallUpdate()
	{
		switch(m_eTap)
		{
		case eFriendTap.LIST:
			NGUITools.SetActive(NowFriendList.gameObject, true);
			NowFriendList.FriendListUpdate();
			break;
		case eFriendTap.INVITE:
			NGUITools.SetActive(InviteFriend.gameObject, true);
			InviteFriend.SetInveteFriend();
			break;
		case eFriendTap.REQUEST:
			NGUITools.SetActive(RequestFriendList.gameObject, true);
			RequestFriendList.FriendRequestSet();
			break;
		case eFriendTap.ADD:
			NGUITools.SetActive(AddFriendList.gameObject, true);
			AddFriendList.FriendAddUpdate();
			break;
		}

		FriendCntUpdate();
	}
	
	private void FriendCntUpdate()
	{
		User myData = ZenriMexMgr.MyUser;
		FriendList mfList = myData.friendlist;

		// Above 30 friends, both numbers show the count. For example, 12 friends gives "12 / 30"
		// and 35 gives "35 / 35".
		if (mfList.NowFriends.Count > 30)
		{
			m_labelFriendCnt.text = string.Format("{0} / {1}", mfList.NowFriends.Count, mfList.NowFriends.Count);
		}
		else
		{
			m_labelFriendCnt.text = string.Format("{0} / {1}", mfList.NowFriends.Count, 30);
		}
		m_labelFriendCntBG.text = m_labelFriendCnt.text;
	}
	
	private void HiveInviteFunc()
	{

		User myData = ZenriMexMgr.MyUser;
		FriendList mfList = myData.friendlist;

		// The SNS friend query is skipped when invited friends are already cached. A failure is
		// only logged.
		if (myData.friendlist.HiveInvitedFriend.Count <= 0)
		{
			C2SModule.Error erro;
			C2SModule.Parameter _kParam = new C2SModule.Parameter();
			_kParam["type"] = "all";
			if (!C2SModule.Sns.Friends(_kParam, out erro))
			{
				HiveModuleDelegate.Log(erro);
			}
		}
	}
	
	/// <summary>
	/// Runs on each toggle change. It hides all four panels, then shows the panel of each toggle
	/// that is on. If no toggle is on, all stay hidden and m_eTap keeps its old value.
	/// </summary>
	private void CategotyUpdate()
	{
		NGUITools.SetActive(NowFriendList.gameObject, false);
		NGUITools.SetActive(InviteFriend.gameObject, false);
		NGUITools.SetActive(RequestFriendList.gameObject, false);
		NGUITools.SetActive(AddFriendList.gameObject, false);
		
		for (byte i = 0; i < CategoryTep.Length; i++)
		{
			if (true == CategoryTep[i].value)
			{

				switch(i)
				{
				case 0:
					m_eTap = eFriendTap.LIST;
					NGUITools.SetActive(NowFriendList.gameObject, true);
					NowFriendList.Init();
					NowFriendList.FriendListSet();
					break;
				case 1:
					m_eTap = eFriendTap.INVITE;
					NGUITools.SetActive(InviteFriend.gameObject, true);
					InviteFriend.SetInveteFriend();				
					break;
				case 2:
					m_eTap = eFriendTap.REQUEST;
					NGUITools.SetActive(RequestFriendList.gameObject, true);
					RequestFriendList.FriendRequestSet();
					break;
				case 3:

					m_eTap = eFriendTap.ADD;
					NGUITools.SetActive(AddFriendList.gameObject, true);
					AddFriendList.FriendAddSet();
					break;
				}

			}
		}
	}
	
	void Init()
	{
		for (byte i = 0; i < CategoryTep.Length; i++)
		{
			CategoryTep[i].startsActive = false;
			// EventDelegate.Set replaces the existing onChange delegates, so entering the state
			// again does not stack callbacks.
			EventDelegate.Set(CategoryTep[i].onChange, new EventDelegate.Callback(CategotyUpdate));
		}

		// Selects the friend list tab as the default.
		CategoryTep[0].value = true;
	}
	

	void UIBackgroundSetting()
	{
		if (UIStateMachine.StaticUIMachine != null)
		{
			// Passes CloseBtn as the title bar's close action.
			m_Machine.TownUI.CommonCredit.TitleSet(true, LocalizeArdor.GetUIString("FRIEND", "UI_ST"), CloseBtn);
			UIStateMachine.StaticUIMachine.ContainerIngBack(true, 0.1f);


			if (UIStateMachine.StaticUIMachine.TownUI.CurUIState == eUIState.TW_Main)
			{
				UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TownMenuSide(true);
			}

			if (UIStateMachine.StaticUIMachine.TownUI.CurUIState == eUIState.TW_World)
			{
				UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.WorldMenuSide(true);
			}

			UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.LeftMenuSet();
		}
	}

	void CloseBtn()
	{
		// Asks the town UI to change to its current menu state.
		m_Machine.TownUI.CheageMenuState(UIStateMachine.StaticUIMachine.TownUI.CurUIState);
	}

	public void HiveRecommendFunc()
	{
		
		C2SModule.Parameter _kParam = new C2SModule.Parameter();
		_kParam["type"] = "find_friends";
		C2SModule.Error erro;
		// Opens the SNS find_friends view. A failure is only logged.
		if (!C2SModule.Sns.Show(_kParam, out erro))
		{
			HiveModuleDelegate.Log(erro);
		}
	}

	public enum eFriendTap : int
	{
		LIST = 0,
		INVITE,
		REQUEST,
		ADD
	};
}

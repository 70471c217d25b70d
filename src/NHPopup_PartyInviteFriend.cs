/*
 * Lists online friends who are not yet in the team, so one can be invited into a given party slot.
 * ShowWindow stores the slot number, mode and stage ID, clears the selection and rebuilds the
 * list. Clicking an item stores its OID in the static m_OID, and the invite button sends an invite
 * to the friend with that OID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenriMex;

public class NHPopup_PartyInviteFriend : NHGUIPopup<NHPopup_PartyInviteFriend>
{
	#region Member Values 		///////////////////////////////////////////////////////////////
	public UIGrid			uiGrid;
	public NHGUIItem_PartyInviteFriend		item;
	public UIButton			uiBtnClose;
	public UIButton			uiBtnInvite;
	
	List<NHGUIItem_PartyInviteFriend> loadedItems  = new List<NHGUIItem_PartyInviteFriend>();
	
	List<Friend>				 frList		= new List<Friend>();
	
	/// <summary>
	/// Static, so the selection is shared by every instance; ShowWindow resets it so an earlier
	/// pick does not carry over.
	/// </summary>
	public static ulong m_OID;
	
	eGameOpenType gameOpenType;
	int stageID = 0;
	int slotNo = 0;
	#endregion
	
	#region System
	protected override void Awake()
	{
		base.Awake();

		if(uiBtnClose != null)
			EventDelegate.Set(uiBtnClose.onClick, OnCancel);
		if(uiBtnInvite != null)
			EventDelegate.Set(uiBtnInvite.onClick, OnClickInviteUser);
	}
	
	void ShowWindow(int slotNo, eGameOpenType gameOpenType, int stageID)
	{
		m_OID = 0;
		
		this.gameOpenType	= gameOpenType;
		this.stageID		= stageID;
		this.slotNo			= slotNo;
		
		MakeFriendList();
	}
	
	/// <summary>
	/// Items are destroyed from the last one back, each removed from loadedItems, until none
	/// remain.
	/// </summary>
	void Clear()
	{
		// 삭제
		while (loadedItems.Count > 0)
		{
			NGUITools.Destroy(loadedItems[loadedItems.Count - 1].gameObject);
			loadedItems.Remove(loadedItems[loadedItems.Count - 1]);
		}
		
		frList.Clear();
	}
	
	#endregion
	
	#region Friend List
	private void MakeFriendList()
	{
		Clear();
		
		Team		team = ZenriMexMgr.MyTeam;
		User		user = ArdorServer.MyUser;
		FriendList	fr	 = user.friendlist;
		
		frList.AddRange(fr.NowFriends.Values);
		
		// With no friends the grid is left empty, since Clear has already removed the old items.
		if(frList.Count == 0)
		{
			return;
		}
		
		List<TeamUserInfo> partyList = new List<TeamUserInfo>();
		if(team != null)
		{
			partyList = team.teamUserList;
		}
		
		frList.RemoveAll( delegate(Friend x) 
		                 {
			// Team entries may be null, so only non-null entries are compared by name.
			return x.IsOnline == false || partyList.Exists(delegate(TeamUserInfo y) {return y != null && y.userName == x.m_Name;});
		} );
		
		CommFunc.MakeScrollList<NHGUIItem_PartyInviteFriend>(uiGrid, item, loadedItems, frList.Count, SetFriend);
	}
	
	private void SetFriend(NHGUIItem_PartyInviteFriend item, int index)
	{
		item.SetFriendInfoItem(frList[index], OnClickEvent);
	}
	
	private void OnClickEvent(ulong uOID)
	{
		m_OID = uOID;
	}
	
	private void OnClickInviteUser()
	{
		Friend friend = frList.Find(delegate(Friend x) { return x.OID == m_OID; });
		
		// The popup closes only after an invite is sent; with no matching selection a message is
		// shown and it stays open.
		if(friend != null)
		{
			ArdorServerCaller.Instance.C2S_InviteTeam(friend.m_Name, (byte)slotNo, gameOpenType, stageID);
			base.OnCancel();
		}		
		else
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.PARTY_INVITEFRIEND));
		}
	}
	#endregion
}

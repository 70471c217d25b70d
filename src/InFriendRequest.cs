/*
 * Shows pending friend requests in pooled InFriendRequestItem rows, with the request count shown
 * against 30 and a button that answers them all at once. FriendRequestSet binds that button,
 * snapshots InvitedFriends and fills one row per request. TotalInviteCancel answers every pending
 * request with 0, where accepting a single one sends 1.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;
public class InFriendRequest : MonoBehaviour {

	public UILabel		CallByTotalCount	= null;
	public UILabel		CallByCount			= null;

	public UIButton		TotalDelteBtn		= null;

	public UIScrollView ReScroll			= null;
	public UIGrid		ReGrid				= null;
	public GameObject	RequestItem			= null;

	List<InFriendRequestItem> m_FItems = new List<InFriendRequestItem>();

	public void FriendRequestSet()
	{
        if ( ZenriMexMgr.ModeID == ClientMode.None ) { return; }

		EventDelegate.Set( TotalDelteBtn.onClick, TotalInviteCancel );

		User 		user 				= ZenriMexMgr.MyUser;
		FriendList 	list  				= user.friendlist;

		ulong[] FriendKeys 				= new ulong[list.InvitedFriends.Count];
		list.InvitedFriends.Keys.CopyTo( FriendKeys , 0 );

		// [FFFF00] is an NGUI color tag that draws the number yellow; the second label reads e.g.
		// 7/30.
		CallByTotalCount.text			= "[FFFF00]" + FriendKeys.Length;
		CallByCount.text				= FriendKeys.Length + "/30";

		CreateItem( FriendKeys.Length );
		for ( byte i = 0 ; i < FriendKeys.Length ; ++i ) {
			m_FItems[ i ].SetAcceptItem( i , list.InvitedFriends[ FriendKeys[ i ] ] );
			NGUITools.SetActive( m_FItems[ i ].gameObject , true );
		}

		ReGrid.Reposition();
		ReScroll.ResetPosition();
	}

	//friend create
	void CreateItem( int count )
	{
		for( int i = 0; i < count; i++)
		{
			if( m_FItems.Count <= i)
			{							
				GameObject obj = NGUITools.AddChild( ReGrid.gameObject , RequestItem );
				InFriendRequestItem item = obj.GetComponent<InFriendRequestItem>();
				
				m_FItems.Add( item );
			}
			NGUITools.SetActive( m_FItems[ i ].gameObject , false );
		}
		
		if( m_FItems.Count >= count)
		{
			for(int i = count;i < m_FItems.Count; i++)
			{
				NGUITools.SetActive( m_FItems[ i ].gameObject , false );
			}
		}
	}

	void TotalInviteCancel()
	{
        if ( ZenriMexMgr.ModeID == ClientMode.None ) { return; }

		User 		user 				= ZenriMexMgr.MyUser;
		FriendList 	list  				= user.friendlist;

		//null 이면 날림
		if ( list.InvitedFriends.Count <= 0 ) { return; }

		ulong[] FriendKeys 				= new ulong[list.InvitedFriends.Count];
		list.InvitedFriends.Keys.CopyTo( FriendKeys , 0 );

		for ( byte i = 0 ; i < FriendKeys.Length ; ++i ) {

			// Answer 0 for each pending key; rows are not rebuilt here.
			ArdorServerCaller.Instance.C2S_InviteAck( FriendKeys[ i ] , 0 );

		}


	}
}

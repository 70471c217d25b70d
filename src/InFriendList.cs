/*
 * Shows the current friends list with the player's friend points and a delete mode. FriendListSet
 * and FriendListUpdate read ZenriMexMgr.MyUser, reuse pooled InFriendListItem rows through
 * CreateItem and fill each row in normal or delete mode depending on m_bDelete. SetFriendDelete
 * flips that flag and rebuilds. SendFPPointAll sends friend points to everyone in one request, or
 * warns when no friend can receive them now. Init must run first so the mode buttons are wired.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
public class InFriendList : MonoBehaviour {

	public UILabel		FPoint				= null;

	public UIButton		SetBtn				= null;
	public UIButton		CancelBtn			= null;
	public UIButton		SendAllBtn			= null;

	public UIScrollView FScroll				= null;
	public UIGrid		FGrid				= null;
	public GameObject	ListItem			= null;

	/// <summary>
	/// Delete-mode flag; it chooses SetFriendDelete over SetFriendItem for every row and decides
	/// which header buttons show.
	/// </summary>
	bool 				m_bDelete			= false;

	List<InFriendListItem> m_FItems = new List<InFriendListItem>();
	
	StringBuilder m_txt = new StringBuilder();

	public void Init()
	{
		// Both buttons bind the same toggle, so Set enters delete mode and Cancel leaves it.
		EventDelegate.Set( SetBtn.onClick		, SetFriendDelete );
		EventDelegate.Set( CancelBtn.onClick	, SetFriendDelete );
	}

	public void FriendListSet()
	{
        if ( ZenriMexMgr.ModeID == ClientMode.None ) { return; }

		User 		user 				= ZenriMexMgr.MyUser;
		FriendList 	list  				= user.friendlist;

		// {0:n0} groups thousands with no decimals, e.g. 12345 shows as 12,345 under an English
		// culture.
		FPoint.text						= string.Format("{0:n0}", user.FPoint);


		// Keys are copied into an array so rows can be indexed; row order follows the dictionary's
		// enumeration order.
		ulong[] FriendKeys 				= new ulong[list.NowFriends.Count];
		list.NowFriends.Keys.CopyTo( FriendKeys , 0 );

		CreateItem( FriendKeys.Length );
		// Int index, so the loop ends for any number of friends.
		for ( int i = 0 ; i < FriendKeys.Length ; ++i ) {

			Friend info = list.GetFriend( FriendKeys[ i ] );

			if ( !m_bDelete ) {
				m_FItems[ i ].SetFriendItem( i , info );
			}
			else {
				m_FItems[ i ].SetFriendDelete( i , info );
			}
			
			NGUITools.SetActive( m_FItems[ i ].gameObject , true );
		}
		
		FGrid.Reposition();
		FScroll.ResetPosition();
	}

	public void FriendListUpdate() 
	{
        if ( ZenriMexMgr.ModeID == ClientMode.None ) { return; }

		User 		user 				= ZenriMexMgr.MyUser;
		FriendList 	list  				= user.friendlist;

		FPoint.text						= string.Format( "{0:n0}" , user.FPoint );
		
		ulong[] FriendKeys 				= new ulong[list.NowFriends.Count];
		list.NowFriends.Keys.CopyTo( FriendKeys , 0 );
		
		
		CreateItem( FriendKeys.Length );

		for ( int i = 0 ; i < FriendKeys.Length ; ++i ) {
			
			Friend info					= list.GetFriend( FriendKeys[ i ] );
			if ( !m_bDelete ) { 
				m_FItems[ i ].SetFriendItem( i , info );
			}
			else {
				m_FItems[ i ].SetFriendDelete( i , info );
			}
			
			NGUITools.SetActive( m_FItems[ i ].gameObject , true );
		}
		
		// Unlike FriendListSet this keeps the scroll position and only re-lays out the grid.
		FGrid.Reposition();
	}

	void SetFriendDelete()
	{
		//삭제모드
		m_bDelete = !m_bDelete;
		// Cancel is visible only in delete mode; Set and Send All only outside it.
		CancelBtn.active = m_bDelete;
		SetBtn.active = !m_bDelete;
		SendAllBtn.active = !m_bDelete;


		FriendListSet();
	}

	public void SendFPPointAll()
	{
		User 		user 				= ZenriMexMgr.MyUser;
		FriendList 	list  				= user.friendlist;

		//체크하는경우가 아니라 패킷보냄
		bool SendAll = false;
		// One friend with isSendFPoint true is enough to send the single send-all request.
		foreach ( Friend info in list.NowFriends.Values ) {
			if ( info.isSendFPoint ) { 
				SendAll					= true; 
				break; 
			}
		}

		//보낼것이 없으면 창띄움
		if ( SendAll ) {
			ArdorServerCaller.Instance.C2S_SendAllFPoint();
		}
		else {
			CommonPopUp.PopupSet popSet = new CommonPopUp.PopupSet();
			popSet.NullSet();
			popSet.TitleText			= LocalizeArdor.GetUIString( "WARRING_TITLE" , "UI_ST" );
			popSet.LeftText				= LocalizeArdor.GetUIString( "BUTTON_CLOSE" , "UI_ST" );

			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popSet , LocalizeArdor.GetUIString( "WARNING_DONT_SEND_FP" , "UI_ST" ) );
		}
	}


	//friend create
	void CreateItem( int count )
	{
		// Same pooling as the invite list: rows are created under FGrid as needed, rows 0 to
		// count-1 are hidden for the caller to re-show, and rows past count stay hidden.
		for( int i = 0; i < count; i++)
		{
			if( m_FItems.Count <= i)
			{							
				GameObject obj = NGUITools.AddChild( FGrid.gameObject , ListItem );
				InFriendListItem item = obj.GetComponent<InFriendListItem>();
				
				m_FItems.Add(item);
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
}

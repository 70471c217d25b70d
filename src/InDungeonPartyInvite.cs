/*
 * Shows a scrollable pop-up list of friends who can be invited into a party slot. SetInviteFriend
 * builds a fixed pool of rows, keeps the friend keys whose names match no current team member,
 * stores them in m_FriendKeys and binds the first rows. Each scroll of the panel runs WarpContent,
 * which moves rows that leave the view to the other end and rebinds them to another key index. A
 * click selects an online friend. OkFunc then runs SetPartyInvite, which passes the slot and the
 * friend's name to m_InviteFunc, so SetInviteFriend must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class InDungeonPartyInvite : MonoBehaviour {

	/// <summary>
	/// Prefab cloned under the grid once for each pooled row in CreateItem.
	/// </summary>
	public GameObject	ItemObjectl;
	/// <summary>
	/// Pooled rows reused while scrolling; each row's m_nID is the index into m_FriendKeys it
	/// currently shows.
	/// </summary>
	private List<InDungeonPartyInviteItem> m_Item = new List<InDungeonPartyInviteItem>();	
	private ulong[] m_FriendKeys;

	public UIPanel		m_Panel;
	public UIScrollView m_Scroll;
	public UIGrid		m_Grid;

	public int		m_ItemCreateCnt;
	public float		m_ItemCellW;
	/// <summary>
	/// Row height in local units; row i sits at y = -m_ItemCellH * i, so rows go downward from 0.
	/// </summary>
	public float		m_ItemCellH;

	/// <summary>
	/// Index into m_FriendKeys of the highlighted friend, or -1 when nothing is selected.
	/// </summary>
	private int			m_nSelectID = -1;
	private int			m_nInviteSlot = -1;

	/// <summary>
	/// m_nMinID and m_nMaxID bound the valid key indices, with max exclusive; top and bottom track
	/// the edge indices as rows wrap.
	/// </summary>
	private int			m_nMinID;
	private int			m_nMaxID;
	private int			m_nTopID;
	private int			m_nBottomID;

	public System.Action<byte,string>	m_InviteFunc;
	/// <summary>
	/// Run by OkFunc; SetInviteFriend points it at SetPartyInvite.
	/// </summary>
	private System.Action			m_OkFunc;
	
	UITweener[]	m_tweener;

	// Use this for initialization
	void Awake () {
		if( UIStateMachine.StaticUIMachine != null ){
			this.transform.parent = UIStateMachine.StaticUIMachine.rootEvent.transform;
			// Passing true includes inactive children, so hidden rows also take the root's layer.
			Transform[] childrens = this.gameObject.GetComponentsInChildren<Transform>(true);
			foreach( Transform child in childrens ){
				child.gameObject.layer = UIStateMachine.StaticUIMachine.rootEvent.gameObject.layer;
			}
		}
	}
	#region Inviat
	/// <summary>
	/// Rebuilds the list for the given slot and opens it; any earlier selection is cleared.
	/// </summary>
	public void SetInviteFriend( byte slot ){		
		
		SetFriend();	
		m_nInviteSlot = slot;
		
		m_OkFunc = SetPartyInvite;
		
		ZenriMex.Team myTeam = ZenriMex.ZenriMexMgr.MyTeam;
		ZenriMex.User myUser = ZenriMex.ZenriMexMgr.MyUser;

		ZenriMex.FriendList friendList = myUser.friendlist;
		
		ulong[] keys = new ulong[friendList.NowFriends.Count];
		friendList.NowFriends.Keys.CopyTo( keys, 0 );
		
		// A friend is kept when there is no team, or when no member's userName contains the
		// friend's name with spaces removed. For example, "Al Pha" becomes "AlPha" and is dropped
		// if a member is named "xAlPha". A null friend entry never matches, so it is kept.
		ulong[] values = System.Array.FindAll<ulong>( keys, delegate(ulong x)
			{
				if ( myTeam == null ) return true;
				int idx = myTeam.teamUserList.FindIndex( delegate( ZenriMex.TeamUserInfo y) { 
					if ( y == null ) return false; 
					if ( friendList.NowFriends[x] == null ) return false; 
					return y.userName.Contains( friendList.NowFriends[x].m_Name.Replace(" ", string.Empty) ); 
				} );
				if ( idx > -1 ) return false;
				return true;      
			} );		
		 
		// The array is reallocated only when the count changes; otherwise it is cleared and
		// reused.
		if ( m_FriendKeys == null || m_FriendKeys.Length != values.Length ) {
			m_FriendKeys = new ulong[values.Length];
		}
		
		if ( m_FriendKeys != null ) {
			System.Array.Clear( m_FriendKeys, 0, m_FriendKeys.Length );
		}
		
		System.Array.Copy( values, 0, m_FriendKeys, 0, values.Length );
		
		// Only the first m_Item.Count keys are bound here. Rows past the key count are placed but
		// skipped, staying hidden from CreateItem.
		for ( byte i=0; i<m_Item.Count; i++ ){
			m_Item[i].transform.localPosition = new Vector3( 0, -m_ItemCellH * i, 0 );
			if( i >= m_FriendKeys.Length ){
				continue;
			}
			m_Item[i].m_nID = i;
			// A key of 0 hides its row.
			if ( m_FriendKeys[i] != 0 ) {
				
				m_Item[i].SetFriend( m_FriendKeys[i] );
								
				NGUITools.SetActive( m_Item[i].m_Select.gameObject, false );
				NGUITools.SetActive( m_Item[i].gameObject, true );	
			} else {
				NGUITools.SetActive( m_Item[i].m_Select.gameObject, false );
				NGUITools.SetActive( m_Item[i].gameObject, false );	
			}
			
			m_Item[i].m_ClickFunc = OnClickFunc;
		}

		m_nMinID = 0;
		// When m_nMaxID equals m_nMinID the list is empty, and WarpContent rebinds no row.
		m_nMaxID = m_FriendKeys.Length;
		m_nTopID = 0;
		m_nBottomID = 0;
		m_nSelectID = -1;
		
		// Turned off so the grid does not lay out the rows; their positions are set here and in
		// WarpContent.
		m_Grid.enabled = false;
		
		m_Panel.onClipMove = OnMove;
		// Draws the list one level above the root UI panel.
		m_Panel.depth = UIStateMachine.StaticUIMachine.rootEvent.depth + 1;
		m_Scroll.ResetPosition();
		
		NGUITools.SetActive( gameObject, true );
		
		TweenPlay();
	}

	public void OkFunc(){
		if ( m_OkFunc != null ) {
			m_OkFunc();
		}	
		// Resetting the tweens lets the next TweenPlay start from the beginning.
		TweenEnable();
		NGUITools.SetActive( gameObject, false );
	}

	public void CloseFunc(){
		TweenEnable();
		NGUITools.SetActive( gameObject, false );	
	}

	/// <summary>
	/// Sends no invite when nothing is selected, the friend is offline, or an invite to that friend
	/// already exists.
	/// </summary>
	void SetPartyInvite(){
		if( m_nSelectID < 0 ){
			return;
		}
		ZenriMex.User myUser = ZenriMex.ZenriMexMgr.MyUser;
		ZenriMex.FriendList friendList = myUser.friendlist;
			
		if ( friendList.GetFriend(m_FriendKeys[m_nSelectID]).IsOnline == false ) {
			return;
		}
		if ( friendList.GetInviteToFriend(m_FriendKeys[m_nSelectID]) != null ) {
			return;
		}
		string name = friendList.GetFriend(m_FriendKeys[m_nSelectID]).m_Name.Replace(" ", string.Empty);
		
		//	초대하고 파티에 초대된 정보를 입력해야함		
		if ( m_InviteFunc != null ){
			// Invite / 초기화
			m_InviteFunc(System.Convert.ToByte(m_nInviteSlot), name);
		}		
	}
	#endregion

	#region Scroll

	/// <summary>
	/// idx is a key index taken from a row's m_nID. The old highlight is cleared first. If the new
	/// friend is offline, no row stays highlighted, yet m_nSelectID keeps its old value.
	/// </summary>
	void OnClickFunc( int idx ){
		ZenriMex.User myUser = ZenriMex.ZenriMexMgr.MyUser;
		ZenriMex.FriendList friendList = myUser.friendlist;
		if ( m_nSelectID > -1 ) {
			InDungeonPartyInviteItem olditem = m_Item.Find(delegate(InDungeonPartyInviteItem x) { return x.m_nID == m_nSelectID; } );
			if ( olditem != null ) {
				NGUITools.SetActive( olditem.m_Select.gameObject, false );
			}
		}

		// Rows are found by m_nID rather than by position because recycled rows change index.
		InDungeonPartyInviteItem item = m_Item.Find(delegate(InDungeonPartyInviteItem x) { return x.m_nID == idx; } );
		if ( item == null ) {
			return;
		}
		var friend = friendList.GetFriend( item.m_uOID );
		if ( friend.IsOnline == false ) {
			return;
		}

		m_nSelectID = idx;
		NGUITools.SetActive( item.m_Select.gameObject, true );
	}
	#endregion

	#region Setting Function
	void SetFriend(){
		if ( ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None ) {
			return;
		}
		
		// Item 생성
		CreateItem( m_ItemCreateCnt );	
	}

	/// <summary>
	/// Creates m_ItemCreateCnt rows only while the pool is smaller. For example, with an empty pool
	/// and a count of 8, it places 8 rows at y 0, -h, … -7h. It then hides rows below count.
	/// </summary>
	void CreateItem( int count ){
		// Item 생성		
		if ( m_Item.Count < m_ItemCreateCnt ) {
			for ( byte i=0; i<m_ItemCreateCnt; i++ ) {
				InDungeonPartyInviteItem item = NGUITools.AddChild( m_Grid.gameObject, ItemObjectl ).GetComponent<InDungeonPartyInviteItem>();
				item.transform.localPosition = new Vector3( 0, -m_ItemCellH * i, 0 );	

				NGUITools.SetActive( item.gameObject, false );
		
				m_Item.Add(item);
			}
		}
		
		for ( byte i=0; i<m_Item.Count; i++ ){
			if( i >= count ){
				continue;
			}
			NGUITools.SetActive( m_Item[i].gameObject, false );
		}		
	}
	#endregion

	#region
	void OnMove( UIPanel panel ){
		WarpContent();
	}

	/// <summary>
	/// Recycles rows with extents of half the pool height. For example, with h=100 and 8 rows,
	/// extents is 400 and a wrapped row moves 800. If the center is at -450, the row at y=0 is 450
	/// above it, moves to -800, and gets index 8. That binding needs at least 9 keys; otherwise the
	/// row stays put.
	/// </summary>
	void WarpContent (){
		if ( m_Scroll == null ) {
			return;	
		}
		
		UIPanel panel = m_Panel;

		// Convert.ToInt32 rounds the float height to the nearest integer.
		int h = System.Convert.ToInt32(m_ItemCellH);
		int count = m_Item.Count;
		
		float extents = h * count * 0.5f;
		
		// Corners are turned into grid-local space so they compare with row localPositions; corner
		// 0 is bottom-left and corner 2 is top-right.
		Vector3[] corners = panel.worldCorners;
		for ( byte i = 0; i < 4; i++ ) {
			Vector3 v = corners[i];
			v = m_Grid.transform.InverseTransformPoint( v );
			corners[i] = v;
		}
		
		Vector3 center = Vector3.Lerp( corners[0], corners[2], 0.5f );		
		
		float extents2 = extents * 2f;
		float min = corners[0].y - h;
		float max = corners[2].y + h;
			
		for ( int i = 0; i < m_Item.Count; i++ ) {
			Transform t = m_Item[i].transform;
			
			float distance = t.localPosition.y - center.y;

			int absDelta = 0;

			// The row has fallen below the view and wraps upward. -realIndex must be at least
			// m_nMinID, so rows never wrap above index 0.
			if ( distance < -extents ) {
				Vector3 pos = t.localPosition;
				pos.y += extents2;
				distance = pos.y - center.y;
				
				int realIndex = Mathf.RoundToInt( pos.y / h );
				absDelta = Mathf.Abs( realIndex );
				
				// When min and max are equal, meaning no friends, no row is updated.
				if ( ( m_nMinID != m_nMaxID ) && ( m_nMinID <= -realIndex && realIndex <= m_nMaxID - 1 ) ) {
					if ( m_nTopID != absDelta ) {
						m_nTopID = absDelta;

						if ( m_nTopID + m_ItemCreateCnt <= m_nMaxID )
						{
							m_nBottomID = absDelta + m_ItemCreateCnt;
						}
					} 
					
					UpdateItem( i, absDelta, pos );
				}
			}
			else if ( distance > extents ) {
				Vector3 pos = t.localPosition;
				pos.y -= extents2;
				distance = pos.y - center.y;
				
				int realIndex = Mathf.RoundToInt( pos.y / h );
				absDelta = Mathf.Abs( realIndex );

				if ( ( m_nMinID != m_nMaxID ) && ( m_nMinID <= absDelta && absDelta <= m_nMaxID - 1 ) ) {
					if ( m_nBottomID != absDelta ) {
						m_nBottomID = absDelta;

						if ( m_nBottomID - m_ItemCreateCnt >= 0 ) {
							m_nTopID = m_nBottomID - m_ItemCreateCnt;
						}
					} 
					UpdateItem( i, absDelta, pos );
				}
			}
		}
	}

	/// <summary>
	/// listID must be below m_FriendKeys.Length; WarpContent checks this before calling.
	/// </summary>
	void UpdateItem( int itemID, int listID, Vector3 pos ){
		m_Item[itemID].m_nID = listID;
		m_Item[itemID].transform.localPosition = pos;
		// SetFriend clears the row through Init before binding the new key.
		m_Item[itemID].SetFriend( m_FriendKeys[listID] );
	}
	#endregion

	#region tween
	/// <summary>
	/// Tweeners are looked up once on first use and cached; this one rewinds them.
	/// </summary>
	void TweenEnable(){
		if ( m_tweener == null ) {
			m_tweener = GetComponentsInChildren<UITweener>();
		}
		for ( byte i=0; i<m_tweener.Length; i++ ) {
			m_tweener[i].ResetToBeginning();
		}
	}	
	/// <summary>
	/// Plays every cached child tweener forward, which is the opening effect.
	/// </summary>
	void TweenPlay(){
		if ( m_tweener == null ) {
			m_tweener = GetComponentsInChildren<UITweener>();
		}
		for ( byte i=0; i<m_tweener.Length; i++ ) {
			m_tweener[i].PlayForward();
		}
	}	
	#endregion
}

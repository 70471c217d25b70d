/*
 * Lays out the add-friend page in three columns from the user's friend list: first the friends the
 * user has sent requests to, under RequestDeco, then the recommended friends, under SuggestedDeco
 * placed below them. Both fill methods size a shared row pool through CreateItem, which hides
 * every row. They then fill and show one row per entry and position it by hand from ItemSizeX and
 * ItemSizeY. The search box sends an invite by the typed name.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoData;
using ZenriMex;

public class InFriendAdd : MonoBehaviour {

	private List<InFriendAddItem> m_FItems = new List<InFriendAddItem>(); // 친구 아이템 리스트

	public UIWidget RequestDeco;
	public UIWidget SuggestedDeco;
	public float ItemSizeX;
	public float ItemSizeY;

	public UIScrollView AddScroll;

	public UIGrid AddGrid;
	public GameObject AddItem;
	public UIInput SeatchInput;

	public UIButton InviteBtn;

	List<RecommendFriendInfo> m_RecommendFriend;

	public void FriendAddSet()
	{
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;

		int index = 0;
		int RequestCount = 0;
		int Count = 0;

		User user = ZenriMexMgr.MyUser;
		FriendList friendlist = user.friendlist;

		RequestCount = friendlist.InviteToFriends.Count;
		Count = friendlist.RecommendFriend.Count;
		m_RecommendFriend = friendlist.RecommendFriend;

		ulong[] friendKeys = new ulong[friendlist.InviteToFriends.Count];
		friendlist.InviteToFriends.Keys.CopyTo(friendKeys, 0);

		CreateItem(RequestCount + Count);

		float posY;
        // posY is the downward distance to the first row's centre, which is half the header plus
        // half a row, so the row sits just under RequestDeco.
        posY = RequestDeco.localSize.y/2 + ItemSizeY/2;

		for( byte i = 0; i < friendKeys.Length; i++)
		{
			// index++ is evaluated before the argument, so the row at the old index receives
			// index-1, which is that same old index, as its id.
			m_FItems[index++].AddItemSet( index-1, true, friendlist.InviteToFriends[ friendKeys[ i]]);
			NGUITools.SetActive( m_FItems[index-1].gameObject, true);
			// For i = 4 the row goes to column 4 % 3 = 1 and row 4 / 3 = 1, giving x = ItemSizeX
			// and y = -posY - ItemSizeY.
			m_FItems[index-1].transform.localPosition = new Vector3( ItemSizeX * ( i % 3), -posY + -ItemSizeY * ( i / 3), 0);
		}

		// With no requests, the suggested header moves to twice the first-row offset, and posY
		// skips the header plus one row height.
		if( 0 >= friendKeys.Length)
		{
			SuggestedDeco.transform.localPosition = new Vector3( SuggestedDeco.transform.localPosition.x, -posY*2, 0);
			posY = posY + SuggestedDeco.localSize.y + ItemSizeY;
		}
		else
		{
			// The last request row's y is negative, so subtracting it adds its depth. The header
			// goes there, and posY then steps down by half the header and half a row to reach the
			// first recommended row.
			posY = posY+ -( m_FItems[friendKeys.Length-1].transform.localPosition.y);
			SuggestedDeco.transform.localPosition = new Vector3( SuggestedDeco.transform.localPosition.x, -posY, 0);
			posY = posY + SuggestedDeco.localSize.y/2 + ItemSizeY/2;
		}

		// Recommended rows continue the shared index after the requests, but their column and row
		// count restarts at zero under the new header.
		for( byte i = 0; i < this.m_RecommendFriend.Count; i++)
		{
			m_FItems[index++].AddRecommendItemSet( index-1, m_RecommendFriend[i]);
			NGUITools.SetActive( m_FItems[index-1].gameObject, true);
			m_FItems[index-1].transform.localPosition = new Vector3( ItemSizeX * ( i % 3), -posY + -ItemSizeY * ( i / 3), 0);
		}

		AddScroll.ResetPosition();
	}

	/// <summary>
	/// Uses the same layout as FriendAddSet but leaves the scroll view where it is, so a refresh
	/// does not jump back to the top.
	/// </summary>
	public void FriendAddUpdate () 
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
			return;

		int index = 0;
		int RequestCount = 0;
		int Count = 0;
		
		User user = ZenriMexMgr.MyUser;
		FriendList friendlist = user.friendlist;
		RequestCount = friendlist.InviteToFriends.Count;
		Count = friendlist.RecommendFriend.Count;
		m_RecommendFriend = friendlist.RecommendFriend;
		
		
		ulong[] friendKeys = new ulong[friendlist.InviteToFriends.Count];
		friendlist.InviteToFriends.Keys.CopyTo(friendKeys, 0);

		CreateItem(RequestCount + Count);

		float posY;
        posY = RequestDeco.localSize.y/2 + ItemSizeY/2;

		for( byte i = 0; i < friendKeys.Length; i++)
		{
			m_FItems[index++].AddItemSet( index-1, true, friendlist.InviteToFriends[ friendKeys[ i]]);
			NGUITools.SetActive( m_FItems[index-1].gameObject, true);
			m_FItems[index-1].transform.localPosition = new Vector3( ItemSizeX * ( i % 3), -posY + -ItemSizeY * ( i / 3), 0);
		}
		
		if( 0 >= friendKeys.Length)
		{
			SuggestedDeco.transform.localPosition = new Vector3( SuggestedDeco.transform.localPosition.x, -posY*2, 0);
			posY = posY + SuggestedDeco.localSize.y + ItemSizeY;
		}
		else
		{
			posY = posY+ -( m_FItems[friendKeys.Length-1].transform.localPosition.y);
			SuggestedDeco.transform.localPosition = new Vector3( SuggestedDeco.transform.localPosition.x, -posY, 0);
			posY = posY + SuggestedDeco.localSize.y/2 + ItemSizeY/2;
		}
		
		for( byte i = 0; i < this.m_RecommendFriend.Count; i++)
		{
			m_FItems[index++].AddRecommendItemSet( index-1, m_RecommendFriend[i]);
			NGUITools.SetActive( m_FItems[index-1].gameObject, true);
			m_FItems[index-1].transform.localPosition = new Vector3( ItemSizeX * ( i % 3), -posY + -ItemSizeY * ( i / 3), 0);
		}
	}

	void RecommondFriend()
	{
	}

	/// <summary>
	/// Instantiates AddItem under the grid until at least count rows exist, then hides them all,
	/// including leftovers from a longer earlier list. The callers show rows again as they fill
	/// them.
	/// </summary>
	private void CreateItem( int count)
	{
		for( var i = 0; i < count; i++)
		{
			if( m_FItems.Count <= i)
			{
				GameObject obj = NGUITools.AddChild( AddGrid.gameObject, AddItem);
				InFriendAddItem item = obj.GetComponent<InFriendAddItem>();
				m_FItems.Add( item);
			}
			NGUITools.SetActive( m_FItems[i].gameObject, false);
		}
		
		if( m_FItems.Count >= count)
		{
			for( var i = count; i < m_FItems.Count; i++)
			{
				NGUITools.SetActive( m_FItems[i].gameObject, false);
			}
		}
	}

	/// <summary>
	/// Empty input sends nothing.
	/// </summary>
	public void OnSummitIDSearch()
	{
		if(string.IsNullOrEmpty(SeatchInput.value))
			return;

		string UserName = SeatchInput.value;
		ArdorServerCaller.Instance.C2S_InviteFriend(UserName);
	}
}

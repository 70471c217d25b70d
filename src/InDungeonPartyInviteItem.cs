/*
 * Shows one row of the invite list. SetFriend clears the row, then fills icon, name, level and
 * online marker for a friend key and stores the key. Every frame Update checks the friend's online
 * flag and swaps the marker when it changes. OnPress reports m_nID to m_ClickFunc on release,
 * unless the scroll view had momentum while pressed, so a drag is not taken as a click.
 */
using UnityEngine;
using System.Text;

public class InDungeonPartyInviteItem : MonoBehaviour {

	public enum eOnlineState{
		Online,
		Offline,
	}
	
	[HideInInspector]
	public ulong m_uOID;
	
	public UISprite		m_Icon;
	public UILabel		m_FName;
	public UILabel		m_Info;
	/// <summary>
	/// Index 0 is the online marker and index 1 the offline one.
	/// </summary>
	public UISprite[]		m_OnOff;
	public UISprite		m_Select;
			
	private UIDragScrollView 	dragItem;
	private UIScrollView			scrollView;
	private bool		bDown;
	private bool		bScroll;	
	/// <summary>
	/// Last online state applied by SetOnOff.
	/// </summary>
	private bool		m_bConnect = false;
	
	public System.Action<int>	m_ClickFunc;

	[HideInInspector]
	public int		m_nID = -1;
	
	private eOnlineState 	m_eOnline = eOnlineState.Offline;

	StringBuilder m_txt = new StringBuilder();
	#region Common
	public void SetFriend( ulong OID ){
		Init();
		if ( ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None ) {
			return;
		}
	
		ZenriMex.User myUser = ZenriMex.ZenriMexMgr.MyUser;
		ZenriMex.FriendList friendList = myUser.friendlist;
		ZenriMex.Friend friend = friendList.GetFriend( OID );
		if( friend == null ){
			return;
		}
		
		ProtoData.SummonsProtoInfo protolnfo = ProtoData.SummonsProto.GetSummonsInfo(friend.friendSummons.KindID);
		m_Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas( protolnfo.ID );
		m_Icon.spriteName = protolnfo.File1;

		// Online picks marker 0 and offline picks marker 1; Init has already hidden both.
		int tempIndex = (friend.IsOnline == true) ? 0 : 1;
		NGUITools.SetActive( m_OnOff[tempIndex].gameObject, true );		
		
		if ( m_FName != null ) {
			m_FName.text = friend.m_Name;
		}
		// The builder is emptied and reused instead of building a new string each time.
		this.m_txt.Remove( 0, this.m_txt.Length );
		this.m_txt.AppendFormat( "Lv.{0}", friend.level );
		m_Info.text = this.m_txt.ToString();
		
		m_uOID = OID;
	}
	
	void Start(){
		dragItem = gameObject.GetComponent<UIDragScrollView>();
		if ( dragItem != null ) {
			scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
		}
	}
	
	void Update(){
		if ( scrollView == null ) {
			return;
		}
		// Momentum during a press marks the gesture as a scroll.
		if ( (bDown == true) && (scrollView.currentMomentum != Vector3.zero) ) {
			bScroll = true;
		}

		SetOnOff();
	}

	void OnPress( bool isDown ){
		if ( isDown == true ) {
			bDown = true;
		} else if ( isDown == false ) {
			bDown = false;

			// A release after scrolling only clears the flag; no click is reported.
			if ( bScroll == true ) {
				bScroll = false;
			} else {
				if ( m_ClickFunc != null ) {
					m_ClickFunc( m_nID );
				}
			}
		}
	}
	
	/// <summary>
	/// Hides every marker and empties the icon and texts before a row is rebound.
	/// </summary>
	void Init(){
		for ( byte i=0; i<m_OnOff.Length; i++ ) {
			NGUITools.SetActive( m_OnOff[i].gameObject, false );
		}

		m_Icon.atlas = null;
		if ( m_FName != null ) {
			m_FName.text = string.Empty;
		}
		m_Info.text = string.Empty;
		m_eOnline = eOnlineState.Offline;		
	}

	void SetOnOff(){
		if ( ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None ) {
			return;
		}
		if ( m_uOID == 0 ) {
			return;
		}
		ZenriMex.User myUser = ZenriMex.ZenriMexMgr.MyUser;
		ZenriMex.FriendList friendList = myUser.friendlist;
		ZenriMex.Friend friend = friendList.GetFriend( m_uOID );
		if ( friend == null ) {
			return;
		}

		// Markers change only when the online flag differs from the last applied state.
		if ( m_bConnect != friend.IsOnline ) {
			int tempIndex = (friend.IsOnline == true) ? 0 : 1;

			for ( byte i=0; i<m_OnOff.Length; i++ ) {
				NGUITools.SetActive( m_OnOff[i].gameObject, false );
			}

			NGUITools.SetActive( m_OnOff[tempIndex].gameObject, true );		

			m_bConnect = friend.IsOnline;
		}
	}
	#endregion
}

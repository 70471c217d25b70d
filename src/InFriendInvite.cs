/*
 * Drives the friend-invite panel: a pooled, scrollable list of invitable friends, a row of invite
 * reward slots and the player's invite count. SetInveteFriend fills everything. It calls
 * SetHiveInvite, which records the mode in m_eInvite and has FriendInviteUpdate rebuild the list
 * through CreateItem, reusing InFriendInviteItem rows under m_Grid. The Facebook path only opens
 * the SNS invite dialog and adds no rows. m_txt is one shared StringBuilder that each label write
 * clears before formatting, and SetInviteCountUpdate refreshes the count and shows a popup when
 * GetRwdNo returns a positive reward number.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
using ProtoData;
public class InFriendInvite : MonoBehaviour {


	/// <summary>
	/// Inspector-assigned widgets for one reward slot; slot i shows reward number i + 1.
	/// </summary>
	[System.Serializable]
	public struct RewardSet {
		public UISprite m_Icon;
		public UILabel m_InviteTxt;
		public UILabel m_InviteCnt;
	}

	enum eInvite
	{
		Facebook,
		Hive,
	}

	/// <summary>
	/// Selects which source FriendInviteUpdate lists; SetFaceBookInvite or SetHiveInvite set it
	/// before any refresh.
	/// </summary>
	eInvite m_eInvite;

	public GameObject 					m_ItemObj		= null;
	public UIScrollView					m_Scroll		= null;
	public UIGrid						m_Grid			= null;

	public UILabel						m_InviteCnt		= null;
	public RewardSet[]					m_RewardSets	= null;

	/// <summary>
	/// Row pool owned by CreateItem: rows are only added, never destroyed here, and surplus rows
	/// are hidden.
	/// </summary>
	List<InFriendInviteItem> 			m_Item 			= new List<InFriendInviteItem>();
	StringBuilder 						m_txt			= new StringBuilder();

	public void SetFaceBookInvite()
	{

        // Returns before touching ZenriMexMgr.MyUser when ModeID is None.
        if ( ZenriMexMgr.ModeID == ClientMode.None ) { return; }

		m_eInvite 			= eInvite.Facebook;

		User 		user 				= ZenriMexMgr.MyUser;
		FriendList  friendlist 			= user.friendlist;

		C2SModule.Error error = null;
		C2SModule.Parameter param = new C2SModule.Parameter();
		// Asks the SNS module to open the Facebook invite dialog; on a false return the error is
		// only logged, with no retry or UI change.
		param["service"]	= "facebook";
		param["type"]		= "inviteDialog";
		param["message"]	= "Play With Me";
		if ( !C2SModule.Sns.Message( param , out error ) ) {
			HiveModuleDelegate.Log( error );
		}
	}

	public void SetHiveInvite()
	{
        if ( ZenriMexMgr.ModeID == ClientMode.None ) { return; }

		m_eInvite = eInvite.Hive;

		this.FriendInviteUpdate();
	}

	public void FriendInviteUpdate()
	{
		User 		user 				= ZenriMexMgr.MyUser;
		FriendList 	friendlist 			= user.friendlist;

		// The Facebook case adds no rows, yet the grid and scroll view are still repositioned
		// below.
		switch( m_eInvite )
		{
		case eInvite.Facebook:
			break;
		case eInvite.Hive:
			// CreateItem grows the pool to Count rows and leaves every row hidden; rows past Count
			// stay hidden.
			CreateItem( friendlist.HiveInvitedFriend.Count );
			// An int index covers every row of the invited list.
			for ( int i = 0 ; i < friendlist.HiveInvitedFriend.Count ; ++i ) {
			 
				// CreateItem left the row inactive; the final SetActive(true) makes it visible
				// before SetInviteHive fills it.
				NGUITools.SetActive( m_Item[ i ].gameObject , false );
				NGUITools.SetActive( m_Item[ i ].gameObject , true );
			 
				m_Item[ i ].SetInviteHive( friendlist.HiveInvitedFriend[ i ] );
			}
			break;
		}
		
		
		
		// Reposition runs after the rows change so the grid lays out the new set, and
		// ResetPosition scrolls back to the start.
		m_Grid.Reposition();
		m_Scroll.ResetPosition();
	}

	public void SetInveteFriend()
	{
		// Refreshes the invite list first; if its ModeID guard returns early, the reward slots
		// below are still filled.
		SetHiveInvite();

		//초대보상
		for ( byte i = 0 ; i < m_RewardSets.Length ; ++i ) {
			byte InviteCount		= 0;
			int RewardID    		= 0;
			// Reward numbers are 1-based: slot 0 asks for reward 1, slot 2 for reward 3.
			// InviteCount is the invite total shown in the caption and RewardID is looked up in
			// RWDListProto.
			InviteRWDProto.GetRewardInfo( System.Convert.ToByte( i + 1 ) , out InviteCount , out RewardID );

			// m_txt is shared by every label, so it is emptied before each format.
			m_txt.Remove( 0 , m_txt.Length );
			m_txt.AppendFormat( LocalizeArdor.GetUIString( "FRIEND_INVITE_REWARD" , "UI_ST" ) , InviteCount );
			m_RewardSets[ i ].m_InviteTxt.text = m_txt.ToString();

			RWDListProtoInfo rwdList 	= RWDListProto.GetInfo( RewardID );
			// An unknown reward ID keeps the caption written above but leaves the slot's icon and
			// count label as they were.
			if ( rwdList == null ) { continue; }

			if ( rwdList.m_Type == eRewardType.Summons ) {
				SummonsProtoInfo summonInfo = SummonsProto.GetSummonsInfo( rwdList.m_VLID );
				m_RewardSets[ i ].m_Icon.atlas 		= SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas( summonInfo.ID );
				m_RewardSets[ i ].m_Icon.spriteName = summonInfo.File1;
				m_txt.Remove( 0 , m_txt.Length );
				string rank 	= string.Empty;
				// Rank 1 to 7 maps to D, C, B, A, S, SS, SSS, so rank 4 gives A; any other rank
				// formats an empty string into the label.
				switch( summonInfo.Rank )
				{
				case 1: 	rank = "D";	break;
				case 2: 	rank = "C";	break;
				case 3: 	rank = "B";	break;
				case 4: 	rank = "A";	break;
				case 5: 	rank = "S";	break;
				case 6: 	rank = "SS"; break;
				case 7: 	rank = "SSS"; break;
				default:
					break;
				}
				m_txt.AppendFormat( LocalizeArdor.GetUIString( "GRADE_SUMMON" , "UI_ST" ) , rank );
				m_RewardSets[ i ].m_InviteCnt.text = m_txt.ToString();
			}
			else if ( rwdList.m_Type == eRewardType.Item ) {
				ItemProtoInfo itemInfo 		= ItemProto.GetItemInfo( rwdList.m_VLID );
         
				//skin icon
				if ( itemInfo.m_Type == 14 || itemInfo.m_Type == 13 || itemInfo.m_Type == 15) {
         
					// Item types 13, 14 and 15 take a costume atlas: the icon name is split on '_'
					// and its fourth piece is the resource ID, so an icon named a_b_c_27 loads
					// costume atlas 27. Fewer than four pieces or a non-numeric fourth piece
					// throws.
					string[] icons 				= itemInfo.m_IconName.Split('_');
					int resourceID 				= System.Convert.ToInt32( icons[ 3 ] );
					m_RewardSets[ i ].m_Icon.atlas 		= SingletonDontD<UIDataMgr>.Instance.GetCostumeAtlas( resourceID );
				}
				else {
         
					// Type 12 uses the quest atlas; every other item type uses the general item
					// atlas.
					if ( itemInfo.m_Type == 12 ) {
						m_RewardSets[ i ].m_Icon.atlas		= SingletonDontD<UIDataMgr>.Instance.GetQuestAtlas();
					}
					else {
						m_RewardSets[ i ].m_Icon.atlas		= SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
					}
				}
				// The sprite name is the full icon name whichever atlas was chosen.
				m_RewardSets[ i ].m_Icon.spriteName	= itemInfo.m_IconName;
				m_txt.Remove( 0 , m_txt.Length );
				string grade = string.Empty;
				// Same 1 to 7 letter scale as summons, applied to the item's grade.
				switch( itemInfo.m_Grade ) 
				{
				case 1: 	grade = "D";	break;
				case 2: 	grade = "C";	break;
				case 3: 	grade = "B";	break;
				case 4: 	grade = "A";	break;
				case 5: 	grade = "S";	break;
				case 6: 	grade = "SS"; break;
				case 7: 	grade = "SSS"; break;
				default:
					break;
				}
				m_txt.AppendFormat( LocalizeArdor.GetUIString( "GRADE_ITEM" , "UI_ST" ) , grade );
				m_RewardSets[ i ].m_InviteCnt.text = m_txt.ToString();
			}
			else {
				string name 		= string.Empty;
				string imageName 	= string.Empty;
				string desc			= string.Empty;
				UIAtlas atlas		= new UIAtlas();
				eRewardType	type	= rwdList.m_Type;
				int VLID			= rwdList.m_VLID;
				string show			= string.Empty;
         
				// Other reward types are resolved by CommFunc, which returns the sprite, atlas and
				// a display string through out parameters; desc and name are not used here.
				CommFunc.SummonItemEtcNGUIDataInfo( type ,
				                                   VLID ,
				                                   out imageName ,
				                                   out desc ,
				                                   out name ,
				                                   out atlas ,
				                                   out show );
         
				// Ticket rewards show CommFunc's display text; any other type shows the raw reward
				// count, e.g. 300.
				if ( type == eRewardType.SummonsTkt ||
				    type == eRewardType.ItemTkt ) {
         
					m_RewardSets[ i ].m_InviteCnt.text	= show;
				}
				else {
					m_RewardSets[ i ].m_InviteCnt.text 	= rwdList.m_Count.ToString();
				}
         
         
				m_RewardSets[ i ].m_Icon.atlas 		= atlas;
				m_RewardSets[ i ].m_Icon.spriteName 	= imageName;
         
			}
		}
		User 		user 				= ZenriMexMgr.MyUser;
		// The total label is written once, after all slots.
		m_InviteCnt.text 								= user.friendlist.m_SNSInviteCount.ToString();
	}

	public void SetInviteCountUpdate()
	{
		User 		user 				= ZenriMexMgr.MyUser;
		m_InviteCnt.text 								= user.friendlist.m_SNSInviteCount.ToString();
		
		// The count is narrowed to a byte for the lookup; only a positive RwdNo, meaning this
		// count earned a reward, opens the one-button popup.
		int RwdNo = InviteRWDProto.GetRwdNo( System.Convert.ToByte( user.friendlist.m_SNSInviteCount ) );
		

		if ( RwdNo > 0 ) {
			CommonPopUp.PopupSet popSet = new CommonPopUp.PopupSet();
			popSet.TitleText			= LocalizeArdor.GetUIString( "REWARD_MAIL_SEND_TITLE" , "UI_ST" );
			popSet.LeftText 			= LocalizeArdor.GetUIString( "BUTTON_OK" , "UI_ST" );

			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popSet , LocalizeArdor.GetUIString( "REWARD_MAIL_SEND" , "UI_ST" ) );
		}
	}
	void TapFunc()
	{
	}

	//friend create
	void CreateItem( int count )
	{
		// Grows the pool on demand: an index past the end instantiates m_ItemObj under the grid.
		// For count 3 with 5 pooled rows, rows 0 to 2 are hidden here and rows 3 and 4 below; the
		// caller re-shows the rows it fills.
		for( int i = 0; i < count; i++)
		{
			if( m_Item.Count <= i)
			{

				GameObject obj = NGUITools.AddChild(m_Grid.gameObject, m_ItemObj);
				InFriendInviteItem item = obj.GetComponent<InFriendInviteItem>();


				m_Item.Add(item);
			}
			NGUITools.SetActive( m_Item[ i ].gameObject , false );
		}

		if( m_Item.Count >= count)
		{
			for(int i = count;i < m_Item.Count; i++)
			{
				NGUITools.SetActive( m_Item[ i ].gameObject , false );
			}
		}
	}

	//friend invite
	public void OnClickFacebookTab()
	{
		// Asks the SNS module for the Facebook user; failure is only logged.
		C2SModule.Parameter param 			= new C2SModule.Parameter();
		param[ "type" ]						= "facebook";

		C2SModule.Error error 				= null;
		if ( !C2SModule.Sns.User( param , out error ) ) {
			HiveModuleDelegate.Log( error );
		}
		
		
	}
}

/*
 * Shows a single-player act with a friend list and starts it. SetSingleAct clears the chosen
 * friend and fills the act panel, title and list. It also sets the mana button, which goes through
 * the view's inventory check to GoToSingleAct. SelectFItem toggles a helper friend and passes the
 * choice to the user's friend list. GoToSingleAct checks mana, records the act being played and
 * asks the server to create the game with that friend.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class InDungeonSingleAct : MonoBehaviour {

	[HideInInspector]
	public InDungeonView m_View = null;

	ZenriMex.eGameDifficultyType m_eLevel;

	UILabel m_Title = null;
	InDungeonRightMenu m_RightMenu = null;
	InDungeonSingleActInfo m_ActInfo = null;
	InDungeonButtonSet m_BtnSet = null;

	List<InDungeonRightItemFriend> m_FItem = null;

	int m_nFID = -1; 
	int m_nActID = -1;

	StringBuilder m_txt = new StringBuilder();

	public void SetSingleAct(int actID , ZenriMex.eGameDifficultyType eLevel )
	{
		Init();

		// The act being played is cleared here and set again only in GoToSingleAct.
		GlobalData.Instance.m_NowPlayActNo = 0;

		NGUITools.SetActive( m_RightMenu.gameObject, true );
		NGUITools.SetActive( m_ActInfo.gameObject, true );

		m_RightMenu.SetFriendInfo( SelectFItem );
		m_ActInfo.SetSingleActInfo( actID , eLevel );
		
		string ActName = ProtoData.ActLockupProto.GetActName(System.Convert.ToInt16(actID) , eLevel );
		m_Title.text = ActName;

		m_FItem = m_RightMenu.m_ItemFriend;
		m_nActID = actID;
		m_nFID = -1;
		m_eLevel = eLevel;

		
		m_BtnSet.SetSingleBtnInfo( false ,  ProtoData.ActLockupProto.GetUseMana( System.Convert.ToInt16( m_nActID ) , m_eLevel ) , GoTonInvenCheck  );
	}

	void SelectFItem( int idx )
	{
		ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;

		// During a tutorial the earlier highlight is kept, and picking the same friend again is
		// ignored.
		if( !MyQuestMgr.Instance.NowTutorialPlaying )
		{
			if( m_nFID > -1 )
			{
				int oldIndex = m_FItem.FindIndex( x => x.m_ID == m_nFID );
			
				if( oldIndex > -1 )
				{
					NGUITools.SetActive( m_FItem[oldIndex].m_Select.gameObject , false );
				}	
			}	
		}

		// Picking the selected friend again deselects them: 3 then 3 leaves no friend, and the
		// play-with-friend setting goes back to 0.
		if( m_nFID == idx )
		{
			if( MyQuestMgr.Instance.NowTutorialPlaying )
				return;

			int oldIndex = m_FItem.FindIndex( x => x.m_ID == m_nFID );
		
			if( oldIndex > -1 )
			{
				NGUITools.SetActive( m_FItem[oldIndex].m_Select.gameObject , false );
			}	

			m_nFID = -1;
			user.friendlist.SetPlayWithFriend(0);
		}
		else
		{
			// The new ID is stored before the friend list accepts it. If the list refuses, the
			// entry is not highlighted but stays recorded.
			m_nFID = idx;
			int newIndex = m_FItem.FindIndex( x => x.m_ID == m_nFID );

			if( user.friendlist.SetPlayWithFriend(m_FItem[newIndex].m_OID) == false )
			{
				return;
			}

			NGUITools.SetActive( m_FItem[newIndex].m_Select.gameObject , true );


		}
	}


	void Init()
	{
		if( m_RightMenu == null )
		{
			m_RightMenu = m_View.m_RightMenu;
		}

		if( m_ActInfo == null )
		{
			m_ActInfo = m_View.m_SingleActInfo;
		}

		if( m_BtnSet == null )
		{
			m_BtnSet = m_View.m_BtnSet;
		}

		if( m_Title == null )
		{
			m_Title = m_View.m_Title;
		}

		// Each opening starts with no helper friend set.
		ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
		user.friendlist.SetPlayWithFriend(0);
	}

	void GoTonInvenCheck()
	{
		m_View.GoToInvenCheck(GoToSingleAct);
	}

	public void GoToSingleAct()
	{
		ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;

		// Only a cost above current mana is refused. A cost of 10 with 10 mana goes ahead, while
		// 11 shows the shop popup.
		if( ProtoData.ActLockupProto.GetUseMana( System.Convert.ToInt16( m_nActID ) , m_eLevel ) > user.mana.CurMana )
		{
			CommonPopUp.PopupSet popup = default(CommonPopUp.PopupSet);
			popup.NullSet();
			popup.TitleText = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL" , "UI_ST");
			popup.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE" , "UI_ST");
			popup.RightText = LocalizeArdor.GetUIString("BUTTON_MOVE" , "UI_ST");
			popup.RightFunc = m_View.m_UserInfo.GotoTicketShop;
			m_txt.Remove(0,m_txt.Length);
			m_txt.AppendFormat("{0}\n{1}" , LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_MANA" , "UI_ST") , LocalizeArdor.GetUIString("GO_TO_STORE" , "UI_ST") );

			
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popup , m_txt.ToString().Replace( "\\n", "\n" ) );

			return;
		}

		NGUITools.SetActive( UIStateMachine.StaticUIMachine.Loading.gameObject , true );

		// Town 0 and the act ID are recorded before the create request is sent.
		GlobalData.Instance.m_NowTownNo = 0;
		GlobalData.Instance.m_NowPlayActNo = m_nActID;

		// The friend OID is whatever SelectFItem last set, or 0 after a deselect or a fresh
		// opening.
		ZenriMex.ArdorServerCaller.Instance.C2S_CreateGame( System.Convert.ToInt16(m_nActID) , ZenriMex.eGameOpenType.ScenarioGame , m_eLevel , user.friendlist.playWithFriendOID , m_View.m_UserInfo.BitToggle);
	}
}

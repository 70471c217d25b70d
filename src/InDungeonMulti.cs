/*
 * Shows a weekly dungeon in single or multi mode and starts it. SetMultiDungeon resets the
 * selection, fills the right-side list and selects entry 0. Each selection stores that entry's
 * table ID, which SetDailyReward uses to fill the title, today's reward and the mana button. The
 * button goes through the view's inventory check to GotoMultiParty. That method checks that the
 * act is open and mana suffices, then opens a party room or, in single mode, asks the server to
 * create the game.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class InDungeonMulti : MonoBehaviour {

	[HideInInspector]
	public InDungeonView m_View = null;

	UILabel m_Title = null;
	/// <summary>
	/// ID of the selected entry. While it is -1, SetDailyReward does nothing.
	/// </summary>
	int m_nBID = -1;
	int m_nTableID = -1;

	InDungeonDailyInfo m_DailyInfo = null;
	InDungeonRightMenu m_RightMenu = null;
	InDungeonButtonSet m_BtnSet = null;

	List<InDungeonRightItemFriend> m_FItem = null;
	Container_InWorld m_InWorld = null;

	bool m_bSingle = false;

	StringBuilder m_txt = new StringBuilder();

	public void SetMultiDungeon( bool bSingle = false )
	{
		// Init resets the mode to multi, so m_bSingle is assigned after it.
		Init();

		NGUITools.SetActive( m_DailyInfo.gameObject, true );
		NGUITools.SetActive( m_RightMenu.gameObject, true );

 		m_RightMenu.SetMultiInfo( SelectFItem , bSingle );

		// Cleared before SelectFItem so that it does not try to unhighlight an entry from the
		// previous opening.
		m_nBID = -1;
		m_nTableID = -1;
		m_FItem = m_RightMenu.m_ItemFriend;
		m_bSingle = bSingle;
		SelectFItem(0);

	}

	void SelectFItem( int idx )
	{
		if( m_nBID > -1 )
		{
			int oldIndex = m_FItem.FindIndex( x => x.m_ID == m_nBID );

			if( oldIndex > -1 )
			{
				NGUITools.SetActive( m_FItem[oldIndex].m_Select.gameObject , false );
			}	
		}	

		int newIndex = m_FItem.FindIndex( x => x.m_ID == idx );

		m_nBID = idx;
		// The table ID comes from the entry, not from idx, and drives every later lookup.
		m_nTableID = m_FItem[newIndex].m_TableID;

		SetDailyReward();

		NGUITools.SetActive( m_FItem[newIndex].m_Select.gameObject , true );
	}


	void SetDailyReward()
	{
		if( m_nBID == -1 )
			return;

		ProtoData.MultiDungeonInfo info = ProtoData.MultiDungeonProto.GetWeekMultiDGInfo( m_nTableID, m_bSingle );

		// Keeps the act name up to its first "(", so "Cave(Week 2)" gives "Cave". The localized
		// mode is then appended in brackets.
		string TitleName = info.m_ActNM.Substring( 0 , info.m_ActNM.IndexOf("(") );

		m_txt.Remove(0,m_txt.Length);

		if( m_bSingle )
		{
			m_txt.AppendFormat("{0} ({1})",TitleName , LocalizeArdor.GetUIString("SINGLE","UI_ST"));
		}
		else
		{
			m_txt.AppendFormat("{0} ({1})",TitleName , LocalizeArdor.GetUIString("MULTI","UI_ST"));
		}

		m_Title.text = m_txt.ToString();

		m_DailyInfo.SetTodayReward( info.m_ElementReinforceID , new int[]{ info.m_Reward } , info.m_WeekNo , info.m_Type , info.m_ActNo );

		m_BtnSet.SetSingleBtnInfo( false ,  info.m_NeedMP , GoTonInvenCheck  );
	}

	/// <summary>
	/// Points the table ID at the entry whose ID is 1 without moving the highlight.
	/// </summary>
	public void SetTableID()
	{
		int index = m_FItem.FindIndex( x => x.m_ID == 1 );
		m_nTableID = m_FItem[index].m_TableID;
	}


	public void GotoMultiParty()
	{
		ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;

		ProtoData.MultiDungeonInfo info = ProtoData.MultiDungeonProto.GetWeekMultiDGInfo( m_nTableID, m_bSingle );

		CommonPopUp.PopupSet popup = default(CommonPopUp.PopupSet);

		// The open check always uses the easy level. If the act is open but mana is short, the
		// popup offers a move to the shop. If the act is closed, the popup only offers Close.
		if (user.clearedAct.IsOpenMultiAct( (short)info.m_ActNo, ZenriMex.eGameDifficultyType.Easy ))
		{
			if( user.mana.CurMana < info.m_NeedMP)
			{	
				popup.NullSet();
				popup.TitleText = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL" , "UI_ST");
				popup.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE" , "UI_ST");
				popup.RightText = LocalizeArdor.GetUIString("BUTTON_MOVE" , "UI_ST");
				popup.RightFunc = m_View.m_UserInfo.GotoTicketShop;
				m_txt.Remove(0,m_txt.Length);
				m_txt.AppendFormat("{0}\n{1}" , LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_MANA" , "UI_ST") , LocalizeArdor.GetUIString("GO_TO_STORE" , "UI_ST") );

				
				// Turns literal backslash-n sequences in the localized text into line breaks.
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popup , m_txt.ToString().Replace( "\\n", "\n" ) );

				return;
			}
		}
		else
		{
			popup.NullSet();
			popup.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE" , "UI_ST");
			popup.TitleText = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL" , "UI_ST");
			
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popup , LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_TXT" , "UI_ST") );
			
			return;
		}

		if( m_InWorld == null && UIStateMachine.StackPeek() != null )
		{
			m_InWorld = UIStateMachine.StackPeek().GetComponent<Container_InWorld>();
		}

		// The view's stored close callback is cleared before the view is closed.
		m_View.m_CloseFunc = null;

		m_View.CloseFunc();

		if( !m_bSingle )
		{
			UIStateMachine.ShowPopup("InDungeonPartyRoom", UIStateMachine.StaticUIMachine.rootPopupCommon.transform , (int)UIStateMachine.eCallPopupFuncType.InPartyRoom_SetMultiParty , (object)m_nTableID , (object)m_View.m_UserInfo.BitToggle , null , 0f );
		}
		else
		{
			// Single mode skips the party room. It shows the loading screen and asks the server
			// for a week game on easy, with 0 as the friend argument.
			NGUITools.SetActive( UIStateMachine.StaticUIMachine.Loading.gameObject , true );
			ZenriMex.ArdorServerCaller.Instance.C2S_CreateGame( (short)info.m_ActNo , ZenriMex.eGameOpenType.Week , ZenriMex.eGameDifficultyType.Easy, 0 , m_View.m_UserInfo.BitToggle ); 
		}
	}


	void GoTonInvenCheck()
	{
		m_View.GoToInvenCheck(GotoMultiParty);
	}

	void Init()
	{
		if( m_RightMenu == null )
		{
			m_RightMenu = m_View.m_RightMenu;
		}

		if( m_DailyInfo == null )
		{
			m_DailyInfo = m_View.m_DailyInfo;
		}

		if( m_BtnSet == null )
		{
			m_BtnSet = m_View.m_BtnSet;
		}

		if( m_Title == null )
		{
			m_Title = m_View.m_Title;
		}

		m_bSingle = false;
	}
}

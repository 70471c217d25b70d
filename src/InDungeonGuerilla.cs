/*
 * Shows the guerilla event screen inside the dungeon view and starts the chosen difficulty.
 * SetGuerillaInfo takes its widgets from the view, shows the fade overlay, info panel and
 * right-side list, sets the title from the event type and selects entry 0. Selecting an entry
 * updates the highlight, the level info and the ticket button. The button's click goes through the
 * view's inventory check before a party room opens. Closing the view hides the fade overlay again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class InDungeonGuerilla : MonoBehaviour {

	[HideInInspector]
	public InDungeonView m_View = null;

	UILabel m_Title = null;
	InDungeonGuerillaInfo m_GuerillaInfo = null;
	InDungeonButtonSet m_BtnSet = null;
	InDungeonRightMenu m_RightMenu = null;

	TownUI m_TownUI = null;

	List<InDungeonRightItem> m_Item = null;
	int m_ID = -1;

	StringBuilder m_txt = new StringBuilder();

	public void SetGuerillaInfo()
	{
		Init();

		NGUITools.SetActive( UIStateMachine.StaticUIMachine.TownUI.FadeEvent.gameObject, true );
		NGUITools.SetActive( m_GuerillaInfo.gameObject, true );
		NGUITools.SetActive( m_RightMenu.gameObject, true );

 		m_RightMenu.SetGurillaInfo( SelectItem );
		m_Item = m_RightMenu.m_Item;

		cPersistData.GurelliaInfo EventInfo = UIStateMachine.StaticUIMachine.TownUI.GurelliaEventInfo;
		
		// Only the boss and multi event types set a title, and any other type leaves the old text.
		if( EventInfo.Info.Type == ZenriMex.eGameOpenType.GuerillaBoss )
		{
			m_Title.text = LocalizeArdor.GetUIString( "GUERILLA_TITLE_BOSS" , "UI_ST" );
		}

		if( EventInfo.Info.Type == ZenriMex.eGameOpenType.GuerillaMulti )
		{
			m_Title.text = LocalizeArdor.GetUIString( "GUERILLA_TITLE_MULTI" , "UI_ST" );
		}

		// Replaces the view's close callback so that closing hides the overlay turned on above.
		m_View.m_CloseFunc = null;
		m_View.m_CloseFunc = CloseFunc;

		SelectItem(0);

		
	}

	void SelectItem( int idx )
	{
		// Removes the highlight from the entry whose ID matches the last selection. -1 means there
		// is none yet.
		if( m_ID > -1 )
		{
			int oldIndex = m_Item.FindIndex( x => x.m_ID == m_ID );

			if( oldIndex > -1 )
			{
				NGUITools.SetActive( m_Item[oldIndex].m_Select.gameObject , false );
			}	
		}	


		int newIndex = m_Item.FindIndex( x => x.m_ID == idx );

		m_ID = idx;

		// idx is used directly as the list position here.
		NGUITools.SetActive( m_Item[m_ID].m_Select.gameObject , true );

		m_GuerillaInfo.SetGuerillaInfo( m_Item[m_ID].m_guerillaLv );

		cPersistData.GurelliaInfo EventInfo = cPersistData.Instance.m_GurelliaEventInfo;

		
		// Entry 0 leads to the easy start and any other entry to the hard one. Both charge the
		// event's ticket count.
		if( idx == 0)
		{
			m_BtnSet.SetSingleBtnInfo( true , EventInfo.Info.UseTicket , InvenCheck_Easy );
		}
		else
		{
			m_BtnSet.SetSingleBtnInfo( true , EventInfo.Info.UseTicket , InvenCheck_Hard );
		}
	}

	void InvenCheck_Easy()
	{
		m_View.GoToInvenCheck(EasyFunc);
	}

	void InvenCheck_Hard()
	{
		m_View.GoToInvenCheck(HardFunc);
	}

	void EasyFunc()
	{
		m_View.CloseFunc();
		// The difficulty is written to the shared event info after the view closes and before the
		// party room opens.
		cPersistData.Instance.m_GurelliaEventInfo.LevelType = ZenriMex.eGameDifficultyType.Easy;
		UIStateMachine.ShowPopup("InDungeonPartyRoom" , UIStateMachine.StaticUIMachine.rootPopupCommon.transform , (int)UIStateMachine.eCallPopupFuncType.InPartyRoom_SetGueriilaParty , (object)m_View.m_UserInfo.BitToggle , null , null , 0f );
	}

	void HardFunc()
	{
		ZenriMex.SummonsDeck SummonsDeck = ZenriMex.ZenriMexMgr.MyUser.MainDeck;

		m_View.CloseFunc();
		// The hard path stores Normal as the difficulty.
		cPersistData.Instance.m_GurelliaEventInfo.LevelType = ZenriMex.eGameDifficultyType.Normal;
		UIStateMachine.ShowPopup("InDungeonPartyRoom" , UIStateMachine.StaticUIMachine.rootPopupCommon.transform , (int)UIStateMachine.eCallPopupFuncType.InPartyRoom_SetGueriilaParty , (object)m_View.m_UserInfo.BitToggle , null , null , 0f );
	}

	/// <summary>
	/// Takes each widget from the view only once, and later calls keep the cached ones.
	/// </summary>
	void Init()
	{
		if( m_GuerillaInfo == null )
		{
			m_GuerillaInfo = m_View.m_GuerillaInfo;
		}

		if( m_RightMenu == null )
		{
			m_RightMenu = m_View.m_RightMenu;
		}

		if( m_BtnSet == null )
		{
			m_BtnSet = m_View.m_BtnSet;
		}

		if( m_Title == null )
		{
			m_Title = m_View.m_Title;
		}

		if( m_TownUI == null )
		{
			m_TownUI = UIStateMachine.StaticUIMachine.TownUI;
		}


	}

	void CloseFunc()
	{
		NGUITools.SetActive( UIStateMachine.StaticUIMachine.TownUI.FadeEvent.gameObject, false );
	}
}

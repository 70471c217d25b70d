/*
 * Drives the boss-dungeon panel of InDungeonView. SetBossDungeon borrows the view's shared
 * widgets, checks that boss entries exist for the chosen single or multi mode at the persisted
 * difficulty, and then selects a list item. Selecting an item stores its boss, table and group
 * IDs, and SetBossReward uses them to fill the title, the reward info and the entry button. The
 * button runs InvenCheck and then GotoBoss, which checks that the act is open and that tickets
 * suffice before closing the view and either opening a party room or asking the server to create a
 * single game. m_View must be assigned before SetBossDungeon, because Init copies widgets from it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ZenriMex;

/// <summary>
/// <b>[File]</b> InDungeonBoss.cs
/// <b>[Description]</b> 보스 인던 
/// </summary>
public class InDungeonBoss : MonoBehaviour
{
	[HideInInspector]
	public InDungeonView m_View;

	private UILabel								m_Title;

	private InDungeonBossInfo					m_ClearInfo;
	private InDungeonRightMenu					m_RightMenu;
	private InDungeonButtonSet					m_BtnSet;

	private List<InDungeonRightItemFriend>		m_FItem;

	private Container_InWorld					m_InWorld;
	/// <summary>
	/// m_ID of the selected right-menu item, or -1 when nothing is selected; SelectFItem uses it to
	/// clear the previous highlight.
	/// </summary>
	private int									m_nBID	= -1;

	private int									m_nTableID	= -1;
	private int									m_nGroupID	= -1;
	private bool								m_bSingle;

	/// <summary>
	/// Reused buffer for the formatted title and popup text; each use clears it first.
	/// </summary>
	private StringBuilder						m_txt = new StringBuilder();


	public void SetBossDungeon(bool bSingle, int groupID = 1)
	{
		Init();
		
		NGUITools.SetActive(m_ClearInfo.gameObject, true);
		NGUITools.SetActive(m_RightMenu.gameObject, true);
		
		m_RightMenu.SetBossInfo(SelectFItem, bSingle);
		m_bSingle	= bSingle;
		
		// The selection is reset so the following SelectFItem finds no previous highlight to
		// clear.
		m_nBID		= -1;
		m_nTableID	= -1;
		m_nGroupID	= -1;

		m_FItem		= m_RightMenu.m_ItemFriend;
	
		List<ProtoData.BossBTLInfo>	lstProtoInfo	= null;

		// Type 1 entries are single-player and type 2 entries are multi-player, and both must
		// match the persisted single-act level. The list only decides whether the panel shows any
		// boss at all.
		if(bSingle == true)	lstProtoInfo	= ProtoData.BossBTLProto.BossMaps.Values.ToList<ProtoData.BossBTLInfo>().FindAll(x=>(x.m_Type == 1 && x.m_LimitSilgleDiff == cPersistData.Instance.m_SingleActLv));
		else				lstProtoInfo	= ProtoData.BossBTLProto.BossMaps.Values.ToList<ProtoData.BossBTLInfo>().FindAll(x=>(x.m_Type == 2 && x.m_LimitSilgleDiff == cPersistData.Instance.m_SingleActLv));

		if(lstProtoInfo == null || lstProtoInfo.Count == 0)
		{
			m_Title.text	= string.Empty;

			m_ClearInfo.SetBossInfo(-1);
			m_BtnSet.SetSingleBtnInfo(true, 0, null);
			
			return;
		}

		// Group IDs are 1-based while item IDs are matched from 0, so the default groupID 1
		// selects the item whose m_ID is 0.
		SelectFItem(groupID - 1);
	}

	private void SelectFItem(int idx)
	{
		int nLastIdx = -1;
		int nNowIdx  = -1;

		// The old highlight lookup is skipped on the first selection, while m_nBID is still -1.
		if(m_nBID > -1) {
			nLastIdx = m_FItem.FindIndex(x => x.m_ID == m_nBID);
			if (nLastIdx > -1)	NGUITools.SetActive(m_FItem[nLastIdx].m_Select.gameObject, false);
		}
		
		nNowIdx			= m_FItem.FindIndex(x => x.m_ID == idx);

		m_nBID			= idx;
		m_nTableID		= m_FItem[nNowIdx].m_TableID;
		m_nGroupID		= m_FItem[nNowIdx].m_GroupID;
		SetBossReward();

		NGUITools.SetActive(m_FItem[nNowIdx].m_Select.gameObject, true);
	}

	private void SetBossReward()
	{
		if(m_nBID == -1)	return;
		
		ProtoData.BossBTLInfo info	= ProtoData.BossBTLProto.GetBossBTLInfo(m_nTableID);

		if(info == null)
		{
			m_Title.text	= string.Empty;
			
			m_ClearInfo.SetBossInfo(-1);
			m_BtnSet.SetSingleBtnInfo(true, 0, null);
			
			return;
		}

		m_Title.text	= info.m_BossName;

		m_txt.Remove(0, m_txt.Length);

		// The title reads as the boss name followed by the localized single or multi tag in
		// parentheses.
		if(m_bSingle)	m_txt.AppendFormat("{0} ({1})", info.m_BossName, LocalizeArdor.GetUIString("SINGLE", "UI_ST"));
		else			m_txt.AppendFormat("{0} ({1})", info.m_BossName, LocalizeArdor.GetUIString("MULTI", "UI_ST"));
		
		m_Title.text		= m_txt.ToString();

		m_ClearInfo.SetBossInfo(m_nTableID);
		
		// The entry button shows the ticket cost and leads to the inventory check rather than
		// straight to GotoBoss.
		m_BtnSet.SetSingleBtnInfo(true, info.m_NeedTicket, InvenCheck);
	}
	
	private void InvenCheck() 
	{
		m_View.GoToInvenCheck_Boss(GotoBoss);
	}

	public void GotoBoss()
	{
		// Stops here when GotoBossParty has already shown a failure popup.
		if(GotoBossParty() == false)	return;
		ProtoData.BossBTLInfo info	= ProtoData.BossBTLProto.GetBossBTLInfo(m_nTableID);

		if(m_InWorld == null && UIStateMachine.StackPeek() != null)
		{
			m_InWorld	= UIStateMachine.StackPeek().GetComponent<Container_InWorld>();
		}

		// Clearing the close callback first keeps CloseFunc from running it, so leaving for a boss
		// does not restore the popup backdrop or reopen the adventure menu.
		m_View.m_CloseFunc	= null;
		m_View.CloseFunc();
		
		if(m_bSingle == false)
		{
			UIStateMachine.ShowPopup("InDungeonPartyRoom", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 26, info.m_ID, m_View.m_UserInfo.BitToggle);
		}
		else
		{
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
			
			// The loading overlay stays up while the server creates the game; the table's group
			// and type become the act group and the difficulty.
			ArdorServerCaller.Instance.C2S_CreateGame((short)info.m_Group, eGameOpenType.BossGame, (eGameDifficultyType)info.m_Type, 0, m_View.m_UserInfo.BitToggle);
		}
	}
	
	/// <summary>
	/// Returns true only when the boss act is open for this group and difficulty and the current
	/// tickets cover m_NeedTicket; otherwise it shows a popup that explains why.
	/// </summary>
	private bool GotoBossParty()
	{
		User user									= ZenriMexMgr.MyUser;
		ProtoData.BossBTLInfo info					= ProtoData.BossBTLProto.GetBossBTLInfo(m_nTableID);
		CommonPopUp.PopupSet set					= new CommonPopUp.PopupSet();
		
		if(user.clearedAct.IsOpenBossAct((short)info.m_Group, (eGameDifficultyType)info.m_Type) == true)
		{
			// With too few tickets, the popup's right button leads to the ticket shop.
			if(user.mana.CurTicket < info.m_NeedTicket)
			{
				set.NullSet();
				set.TitleText							= LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL", "UI_ST");
				set.LeftText							= LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
				set.RightText							= LocalizeArdor.GetUIString("BUTTON_MOVE", "UI_ST");
				set.RightFunc							= m_View.m_UserInfo.GotoTicketShop;
				
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat("{0}\n{1}", LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_TICKET", "UI_ST"), LocalizeArdor.GetUIString("GO_TO_STORE", "UI_ST"));
				
				// Localized strings carry literal backslash-n pairs, which are turned into real
				// line breaks here.
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, m_txt.ToString().Replace("\\n", "\n"));

				
				return false;
			}
		}
		else
		{
			// A closed act gets a popup with only a close button.
			set.NullSet();
			set.LeftText							= LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
			set.TitleText							= LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL", "UI_ST");
			
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_TXT", "UI_ST"));
			
			return false;
		}

		return true;
	}
	
	private void Init()
	{
		// Widgets are copied from the view once and kept; later calls only fill references that
		// are still missing.
		if(m_RightMenu == null		)	m_RightMenu	= m_View.m_RightMenu;
		if(m_ClearInfo == null		)	m_ClearInfo	= m_View.m_BossRewardInfo;
		if(m_BtnSet == null			)	m_BtnSet	= m_View.m_BtnSet;
		if(m_Title == null			)	m_Title		= m_View.m_Title;
	}
}

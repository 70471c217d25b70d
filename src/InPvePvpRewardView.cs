/*
 * Fills a popup with a player's PVE or PVP ranking result and up to m_Reward.Length reward icons.
 * Awake registers the two fill methods in the inherited deleCall table and reparents the popup
 * under the common popup root. ShowWindow runs the base show and then calls the handler stored at
 * index type. Each handler calls Init to hide every reward slot and blank the labels, and builds
 * the title and message in the shared m_txt builder. It then lays out one slot per nonzero reward
 * index and fills it through SetRewardInfo. CloseFunc unregisters the popup path before hiding it.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;

public class InPvePvpRewardView : GUIPopupWindow
{
	[System.Serializable]
	public struct ETC_Icon
	{
		public GameObject	m_Parent;
		public UISprite		m_Icon;
		public UILabel		m_Info;
	}

	[System.Serializable]
	public struct RewardInfo
	{
		public GameObject			m_Parent;
		public TownInvenSummonIcon	m_SummonIcon;
		public TownInvenItemIcon	m_ItemIcon;
		public ETC_Icon				m_EtcIcon;
	}

	//--------------------------------------------------------------

	// 보상 정보
	public RewardInfo[]				m_Reward;
	public UISprite					m_Icon;
	public UILabel					m_Title;
	public UILabel					m_Info;
	public UILabel					m_Msg;

	// 최상위 begin ~ end 사이 UI들
	public UIWidget[]				m_Widgets;
	/// <summary>
	/// One builder serves both the title and the message; each use starts with Remove(0, Length) so
	/// no earlier text carries into the next string.
	/// </summary>
	private System.Text.StringBuilder m_txt	= new System.Text.StringBuilder();

	//--------------------------------------------------------------

	protected void Awake()
	{
		// Without a state machine the handlers are never registered, and the popup is neither
		// reparented nor anchored.
		if(UIStateMachine.StaticUIMachine == null)
			return;

		deleCall[(int)UIStateMachine.eCallPopupFuncType.InPvePvpRewardView_PVE]		= SetPveRewardView;
		deleCall[(int)UIStateMachine.eCallPopupFuncType.InPvePvpRewardView_PVP]		= SetPvpRewardView;

		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon_Child.transform, transform);
		for(byte i = 0; i < m_Widgets.Length; i++)
			m_Widgets[i].SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
	}

	public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
	{
		base.ShowWindow(type, arg1, arg2, arg3, localPositionZ);
		// The type value picks the handler by index, so it must be one of the two values
		// registered in Awake; the base show always runs first.
		deleCall[type](arg1, arg2, arg3);
	}

	//--------------------------------------------------------------

	public void SetPveRewardView(object param1 = null, object param2 = null, object param3 = null)
	{
		Init();
		// A missing ranking counts as 0; a missing reward array counts as no rewards.
		int ranking				= param1 == null ? 0 : (int)param1;
		int[] rewardIndex		= param2 == null ? new int[0] : (int[])param2;

		string		icon, title, msg;
		// A rank of 10 or better passes 100 as the maximum and any other rank passes 10000; a rank
		// of 0 from a missing argument also takes 100.
		int			rankMax		= ranking <= 10 ? 100 : 10000;
		float		percent;		// 최상위 퍼센트
		string		extra;

		CommFunc.RankNGUIData(ranking, rankMax, false, out percent, out icon, out title, out msg, out extra);

		m_txt.Remove(0, m_txt.Length);
		// Ranks above 10 use the message text as the title; ranks up to 10 wrap the title in
		// brackets, so a title T becomes "[T]".
		if(ranking > 10)
			m_txt.AppendFormat("{0}", msg);
		else
			m_txt.AppendFormat("[{0}]", title);
		var msgTitle	= m_txt.ToString();

		m_Icon.spriteName	= icon;
		m_Title.text		= msgTitle;

		m_txt.Remove(0, m_txt.Length);
		// The localized template takes the title as {0}; literal backslash-n pairs in the result
		// then become real line breaks.
		m_txt.AppendFormat(LocalizeArdor.GetUIString("RANK_REWARD_MSG", "UI_ST"), msgTitle);
		m_Msg.text			= m_txt.ToString().Replace("\\n", "\n");


		// Zero entries mean no reward and are dropped, so slot numbering counts only real rewards.
		int[] finalReward = System.Array.FindAll(rewardIndex, x => x != 0);
		float adjustPos = 0;
		{
			// Slots sit 140 apart and adjustPos is the x of the first one: 3 rewards start at -140
			// and land at -140, 0, 140; 4 start at -210 and land at -210, -70, 70, 210; 2 start at
			// -70 and land at -70, 70.
			if (finalReward.Length % 2 != 0)
				adjustPos = -(70 * 2);
			else
				adjustPos = -(70 * 3);
			
			if (finalReward.Length == 2)
				adjustPos = -70;
		}
		// Only the first m_Reward.Length nonzero rewards are shown; slots past the reward count
		// stay hidden from Init.
		for(byte i = 0; i < m_Reward.Length; i++)
		{
			if(finalReward.Length > i)
			{
				// 보상 인덱스 
				m_Reward[i].m_Parent.transform.localPosition = new Vector3(adjustPos + 35 * 4 * i, 0, 0);
				SetRewardInfo(m_Reward[i], finalReward[i]);
			}
		}

		// A single reward is centred at the origin, replacing the -140 that odd counts set above.
		if (finalReward.Length == 1)
			m_Reward[0].m_Parent.transform.localPosition = Vector3.zero;
	}

	public void SetPvpRewardView(object param1 = null, object param2 = null, object param3 = null)
	{
		Init();
		int ranking				= param1 == null ? 0 : (int)param1;
		int[] rewardIndex		= param2 == null ? new int[0] : (int[])param2;

		string		icon, title, msg;
		int			rankMax		= ranking <= 10 ? 100 : 10000;
		float		percent;
		string		extra;

		// Same steps as SetPveRewardView except for the true flag passed here and, below, the
		// title for ranks up to 10 is shown without brackets.
		CommFunc.RankNGUIData(ranking, rankMax, true, out percent, out icon, out title, out msg, out extra);

		m_txt.Remove(0, m_txt.Length);
		if(ranking > 10)
			m_txt.AppendFormat("{0}", msg);
		else
			m_txt.AppendFormat("{0}", title);
		var msgTitle	= m_txt.ToString();

		m_Icon.spriteName	= icon;
		m_Title.text		= msgTitle;

		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat(LocalizeArdor.GetUIString("RANK_REWARD_MSG", "UI_ST"), msgTitle);
		m_Msg.text			= m_txt.ToString().Replace("\\n", "\n");


		int[] finalReward = System.Array.FindAll(rewardIndex, x => x != 0);
		float adjustPos = 0;
		{
			if (finalReward.Length % 2 != 0)
				adjustPos = -(70 * 2);
			else
				adjustPos = -(70 * 3);
			
			if (finalReward.Length == 2)
				adjustPos = -70;
		}
		for(byte i = 0; i < m_Reward.Length; i++)
		{
			if(finalReward.Length > i)
			{
				// 보상 인덱스 
				m_Reward[i].m_Parent.transform.localPosition = new Vector3(adjustPos + 35 * 4 * i, 0, 0);
				SetRewardInfo(m_Reward[i], finalReward[i]);
			}
		}

		if (finalReward.Length == 1)
			m_Reward[0].m_Parent.transform.localPosition = Vector3.zero;
	}

	public void CloseFunc()
	{
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		HideWindow();
	}

	/// <summary>
	/// Puts every slot back to hidden and blanks the header labels so a reused popup shows nothing
	/// from the previous call; m_Info is cleared here and not set again by either handler.
	/// </summary>
	private void Init()
	{
		for(byte i = 0; i < m_Reward.Length; i++)
		{
			RewardInfo reward = m_Reward[i];
			NGUITools.SetActive(reward.m_SummonIcon.gameObject, false);
			NGUITools.SetActive(reward.m_ItemIcon.gameObject, false);
			NGUITools.SetActive(reward.m_EtcIcon.m_Parent, false);
			NGUITools.SetActive(reward.m_Parent, false);
		}

		m_Icon.spriteName	= string.Empty;
		m_Title.text		= string.Empty;
		m_Info.text			= string.Empty;
		m_Msg.text			= string.Empty;
	}

	/// <summary>
	/// RewardInfo arrives as a struct copy, but its fields reference scene objects, so activation
	/// and text changes reach the real slot. An index with no RWDListProto entry returns early and
	/// leaves the slot hidden.
	/// </summary>
	private void SetRewardInfo(RewardInfo reward, int rewardIndex)
	{
		ProtoData.RWDListProtoInfo rewardInfo = ProtoData.RWDListProto.GetInfo(rewardIndex);
		if(rewardInfo == null)
			return;

		NGUITools.SetActive(reward.m_Parent, true);
		NGUITools.SetActive(reward.m_EtcIcon.m_Parent.gameObject, false);
		NGUITools.SetActive(reward.m_SummonIcon.gameObject, false);
		NGUITools.SetActive(reward.m_ItemIcon.gameObject, false);
		
		// These outputs (atlas, sprite key, ticket name) are fetched for every reward type, but
		// only the default branch reads them.
		string				iconAtlasKey	= string.Empty;
		string				name			= string.Empty;
		string				simleInfo		= string.Empty;
		UIAtlas				icon			= new UIAtlas();
		string				ticketName		= string.Empty;

		// 아이템 소환수 정보 셋팅
		CommFunc.SummonItemEtcNGUIDataInfo(rewardInfo.m_Type, rewardInfo.m_VLID, out iconAtlasKey, out simleInfo, out name, out icon, out ticketName);

		switch(rewardInfo.m_Type)
		{
		case ZenriMex.eRewardType.Summons:
			{
				var summons					= ProtoData.SummonsProto.GetSummonsInfo(rewardInfo.m_VLID);
				// A placeholder summon holding only the kind ID lets the icon be drawn without an
				// owned instance.
				var defualtSummons			= new Summons(new SummonsInfo { m_KindID = summons.ID });

				reward.m_SummonIcon.SummonIconSet(defualtSummons, summons.ID, true);
				NGUITools.SetActive(reward.m_SummonIcon.gameObject, true);
			}
			break;
		case ZenriMex.eRewardType.Item:
			{
				var item					= ProtoData.ItemProto.GetItemInfo(rewardInfo.m_VLID);
				// Same approach for items: a placeholder item carrying only the kind ID.
				var defualtItem				= new Item(new ItemInfo{ m_KindID = item.m_ID });

				reward.m_ItemIcon.ItemIconSet(defualtItem, defualtItem.KindID, string.Empty);
				NGUITools.SetActive(reward.m_ItemIcon.gameObject, true);
			}
			break;
		default:
			{
				NGUITools.SetActive(reward.m_EtcIcon.m_Parent, true);
				reward.m_EtcIcon.m_Icon.atlas				= icon;
				reward.m_EtcIcon.m_Icon.spriteName			= iconAtlasKey;
				
				// Ticket rewards show the ticket name; every other type shows the count with an X
				// prefix, so a count of 5 gives "X5".
				if(rewardInfo.m_Type == ZenriMex.eRewardType.SummonsTkt || rewardInfo.m_Type == ZenriMex.eRewardType.ItemTkt)
					reward.m_EtcIcon.m_Info.text			= ticketName;
				else
					reward.m_EtcIcon.m_Info.text			= string.Concat("X", rewardInfo.m_Count);
			}
			break;
		}
	}
}

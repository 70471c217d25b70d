/*
 * Lists the sub quests the user can still work on and lets the user receive them, claim rewards or
 * open a detail view. TownSubQuest scans SubQuestProto in ID order and keeps quests unlocked up to
 * the next act that are not yet complete. It fills a pool of TownSubQuestItem rows that only
 * grows. Rows report back through delegates: a click selects a row, and its buttons send receive
 * or reward requests with the loading indicator shown. The detail button hands the selected quest
 * ID to a Container_Quest and closes the list, while TownQuestDetail fills labels for a quest and
 * its reward type.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoData;
using ZenriMex;

/// <summary>
/// Detail panel showing a quest's name, descriptions and a text label for its reward type.
/// </summary>
public class TownQuestDetail : MonoBehaviour
{
	public UILabel			TitleText;
	public UILabel			QuestName;
	public UILabel			QuestInfo;
	public UILabel			QuestPoint;
	public UISprite			ResultItemIcon;
	public UILabel			ResultItemName;
	public UILabel			ResultItemInfo;
	public UIButton			CloseBtn;
	public delegate void 	VoidFunc();
	public VoidFunc			closeFunc;

	
	//==================================
	void Start()
	{
		EventDelegate.Set(CloseBtn.onClick, ExitFunc);
	}
	
	void ExitFunc()
	{
		// The panel is hidden before closeFunc runs, so the callback sees it already inactive.
		gameObject.SetActive(false);
		
		if (closeFunc != null)
			closeFunc();
	}

	/// <summary>
	/// An unknown quest ID writes dashes into every field and returns without activating the panel.
	/// </summary>
	public void SetMainQuestDetailInfo(int questID)
	{
		TitleText.text	= LocalizeArdor.GetUIString("QUEST_SUBTITLE", "UI_ST");
		
		ProtoData.QuestProtoInfo info	= ProtoData.QuestProto.GetInfo(questID);
		if(info == null)
		{
			QuestName.text			= "-";
			QuestInfo.text			= "-";
			QuestPoint.text			= "-";
			ResultItemIcon.atlas	= null;
			ResultItemName.text		= "-";
			ResultItemInfo.text		= "-";
			return;
		}
		
		QuestName.text		= info.m_Name;
		QuestInfo.text		= info.m_DescLong;
		QuestPoint.text		= info.m_DescShort;
		
		// The reward entry is found through the quest's m_RewardVlu, and only its type decides the
		// label text; every case clears the icon atlas.
		ProtoData.RWDListProtoInfo rewardInfo = ProtoData.RWDListProto.GetInfo(info.m_RewardVlu);
		
		//Quest의 보상 Type이 복잡해서 아이콘 셋팅 과정을 확인하지않음.
		switch(rewardInfo.m_Type)
		{
			case ZenriMex.eRewardType.Cash:
				ResultItemIcon.atlas			= null;
				ResultItemName.text				= "Reward Cash";
				ResultItemInfo.text				= "Reward Cash";
				break;
			case ZenriMex.eRewardType.Gold:
				ResultItemIcon.atlas			= null;
				ResultItemName.text				= "Reward Gold";
				ResultItemInfo.text				= "Reward Gold";
				break;
			case ZenriMex.eRewardType.Item:
				ResultItemIcon.atlas			= null;
				ResultItemName.text				= "Reward Cash";
				ResultItemInfo.text				= "Reward Cash";
				break;
			case ZenriMex.eRewardType.StackItem:
				// For stack items m_VLID is read as an eStackItemType; unlisted stack types, like
				// unlisted reward types, leave the previous reward labels in place.
				switch((ZenriMex.eStackItemType)rewardInfo.m_VLID)
				{
					case ZenriMex.eStackItemType.Potion:
						ResultItemIcon.atlas		= null;
						ResultItemName.text				= "Reward Potion";
						ResultItemInfo.text				= "Reward Potion";
						break;
					case ZenriMex.eStackItemType.ResScroll:
						ResultItemIcon.atlas				= null;
						ResultItemName.text				= "Reward ResScroll";
						ResultItemInfo.text				= "Reward ResScroll";
						break;
					case ZenriMex.eStackItemType.PartyResScroll:
						ResultItemIcon.atlas				= null;
						ResultItemName.text				= "Reward PartyResScroll";
						ResultItemInfo.text				= "Reward PartyResScroll";
						break;
				}
				break;
			case ZenriMex.eRewardType.Summons:
				ResultItemIcon.atlas			= null;
				ResultItemName.text				= "Reward Summons";
				ResultItemInfo.text				= "Reward Summons";
				break;
		}
		
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Same layout as SetMainQuestDetailInfo but read from SubQuestProto; the long and short lines
	/// are the quest name with " Long" and " Short" appended.
	/// </summary>
	public void SetDetailInfo(int questID)
	{
		TitleText.text	= LocalizeArdor.GetUIString("QUEST_MAINTITLE", "UI_ST");
		
		ProtoData.SubQuestProtoInfo info	= ProtoData.SubQuestProto.GetInfo(questID);
		if(info == null)
		{
			QuestName.text			= "-";
			QuestInfo.text			= "-";
			QuestPoint.text			= "-";
			ResultItemIcon.atlas	= null;
			ResultItemName.text		= "-";
			ResultItemInfo.text		= "-";
			return;
		}
		
		QuestName.text		= info.m_Name;
		QuestInfo.text		= info.m_Name + " Long";
		QuestPoint.text		= info.m_Name + " Short";
		
		ProtoData.RWDListProtoInfo rewardInfo = ProtoData.RWDListProto.GetInfo(info.m_RewardVlu);
		
		//Quest의 보상 Type이 복잡해서 아이콘 셋팅 과정을 확인하지않음.
		switch(rewardInfo.m_Type)
		{
			case ZenriMex.eRewardType.Cash:
				ResultItemIcon.atlas			= null;
				ResultItemName.text				= "Reward Cash";
				ResultItemInfo.text				= "Reward Cash";
				break;
			case ZenriMex.eRewardType.Gold:
				ResultItemIcon.atlas			= null;
				ResultItemName.text				= "Reward Gold";
				ResultItemInfo.text				= "Reward Gold";
				break;
			case ZenriMex.eRewardType.Item:
				ResultItemIcon.atlas			= null;
				ResultItemName.text				= "Reward Cash";
				ResultItemInfo.text				= "Reward Cash";
				break;
			case ZenriMex.eRewardType.StackItem:
				switch((ZenriMex.eStackItemType)rewardInfo.m_VLID)
				{
					case ZenriMex.eStackItemType.Potion:
						ResultItemIcon.atlas		= null;
						ResultItemName.text				= "Reward Potion";
						ResultItemInfo.text				= "Reward Potion";
						break;
					case ZenriMex.eStackItemType.ResScroll:
						ResultItemIcon.atlas				= null;
						ResultItemName.text				= "Reward ResScroll";
						ResultItemInfo.text				= "Reward ResScroll";
						break;
					case ZenriMex.eStackItemType.PartyResScroll:
						ResultItemIcon.atlas				= null;
						ResultItemName.text				= "Reward PartyResScroll";
						ResultItemInfo.text				= "Reward PartyResScroll";
						break;
				}
				break;
			case ZenriMex.eRewardType.Summons:
				ResultItemIcon.atlas			= null;
				ResultItemName.text				= "Reward Summons";
				ResultItemInfo.text				= "Reward Summons";
				break;
		}
		
		gameObject.SetActive(true);
	}
}

public class TownSubQuest : MonoBehaviour
{
	public UIScrollView							ScrollView;
	public UIGrid								GridParent;
	public UIButton								DetailBtn;
	public UIButton								ClsoeBtn;
	public UIButton								ExitBtn;
	public GameObject							SubQuestItem;
	public UIWidget								DetailBackWidget;
	public TownQuestDetail						DetailInfo;
	
	private UIWidget							m_widget;
	/// <summary>
	/// Child tweeners, looked up on the first play or reset and reused afterwards.
	/// </summary>
	private UITweener[]							m_tweener;
	
	public Container_Quest						questMgr;
	
	/// <summary>
	/// Row pool: entries are created when needed and hidden when unused, never destroyed.
	/// </summary>
	private List<TownSubQuestItem> m_subQuestItems	= new List<TownSubQuestItem>();
	
	/// <summary>
	/// Pool position of the selected row, or -1 when nothing is selected.
	/// </summary>
	private int m_nSelectIdx						= -1;
	
	//==================================
	void Start()
	{
		// Anchoring needs the state machine's root; the buttons are wired either way.
		if( UIStateMachine.StaticUIMachine != null ) 
		{
			m_widget = GetComponent<UIWidget>();
			m_widget.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
			
			DetailBackWidget.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
		}
		
		EventDelegate.Set(DetailBtn.onClick, DetaIlInfoFunc);
		EventDelegate.Set(ClsoeBtn.onClick, CloseFunc);
		EventDelegate.Set(ExitBtn.onClick, CloseFunc);
	}
	
	public void SetSubQuest()
	{
		UIStateMachine.StaticUIMachine.FadeEvent.gameObject.SetActive(true);
		gameObject.SetActive(true);
		
		TweenPlay();
		
		// Once the pool holds 20 or more rows, the list is shown as it was and not rebuilt.
		if(m_subQuestItems.Count >= 20) //20개 이상일때 체크
			return;
		
		UpdateSubQuest();
	}
	
	public void UpdateSubQuest()
	{
		// With no client mode there is no user data to read, so the list is left as it is.
		if ( ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
			return;
		
		ScrollView.ResetPosition();
		
		ZenriMex.User	myUser				= ZenriMexMgr.MyUser;
		// Quests for the next act are included: with ActNo 2, nActNo is 3 and quests opening at
		// act 3 or earlier pass.
		short			nActNo				= (short)(myUser.ActNo + 1);
		int				idx					= 1;
		
		List<int>		activeQuestIDList	=new List<int>();

		// The scan starts at ID 1 and stops at the first missing ID or the first quest opening
		// after nActNo, so quests past a gap or past a later-opening quest are never reached.
		while (true)
		{
			ProtoData.SubQuestProtoInfo info	= ProtoData.SubQuestProto.GetInfo(idx);
			if (info != null)
			{
				if (info.m_OpenActNo <= nActNo)
				{
					// Completed quests are skipped without ending the scan.
					if (!myUser.questMgr.IsCompleteSubQuest(idx))
						activeQuestIDList.Add (idx);
				}
				else
				{
					break;
				}
			}
			else
			{
				break;
			}
			idx++;
		}
		
		GridParent.Reposition();
		
		// A row is created only when the pool is shorter than the active list, and new rows get
		// the select, receive and reward delegates once.
		for (byte i = 0; i < activeQuestIDList.Count; i++)
		{
			if (m_subQuestItems.Count <= i)
			{
				GameObject				tempObj		=NGUITools.AddChild(GridParent.gameObject, SubQuestItem);
				TownSubQuestItem	tempItem	=tempObj.GetComponent<TownSubQuestItem>();
				tempItem.clickFunc		=SelectItem;
				tempItem.recvFunc		=SubQuestRecvCall;		// 임무 받기
				tempItem.rewardFunc		=SubQuestRewardCall;	// 임무 보상
				m_subQuestItems.Add(tempItem);
			}
			
			// idx is the row's pool position, which SelectItem uses to find the row again.
			m_subQuestItems[i].idx		= i;
			m_subQuestItems[i].SetInfo(activeQuestIDList[i], nActNo);
		}

		// Rows past the active quest count are hidden; 5 pooled rows and 3 quests hide rows 3 and
		// 4.
		if (m_subQuestItems.Count >= activeQuestIDList.Count)
		{
			for (int i = activeQuestIDList.Count; i < m_subQuestItems.Count; i++)
			{
				m_subQuestItems[i].gameObject.SetActive(false);
			}
		}
	}
	
	private void SelectItem(int Idx)
	{
		// Clears the previous row's marker before showing the new one, so at most one marker is
		// on.
		if( m_nSelectIdx > -1 )
		{
			m_subQuestItems[m_nSelectIdx].Select.gameObject.SetActive(false);
		}
		
		m_nSelectIdx = Idx;
		m_subQuestItems[m_nSelectIdx].Select.gameObject.SetActive(true);
	}
	
	private void SubQuestRecvCall(int id)
	{
		// The loading indicator is shown before the request and nothing in this class hides it
		// again.
		UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
		ZenriMex.ArdorServerCaller.Instance.C2S_RecvQuest(id, (byte)ZenriMex.eQuestType.SubQuest);
	}
	
	private void SubQuestRewardCall(ulong oid)
	{
		UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
		// The reward request is keyed by the quest instance OID held in the row, not by the quest
		// ID.
		ZenriMex.ArdorServerCaller.Instance.C2S_GetQuestReward(oid);
	}
	
	private void DetaIlInfoFunc()
	{
		// Does nothing until a row has been selected.
		if( m_nSelectIdx <= -1 ) return;

		// Container_Quest is taken from the top of the UI stack on first use and kept afterwards.
		if( questMgr == null )
			questMgr = UIStateMachine.StackPeek().GetComponent<Container_Quest>();
		
		questMgr.SubQuestDetailInfo(m_subQuestItems[m_nSelectIdx].m_QuestID);

		// The list closes after handing over the quest ID.
		CloseFunc();
	}
	
	private void CloseFunc()
	{
		// Tweens go back to their start first, so the next TweenPlay runs from the beginning.
		TweenEnable();
		gameObject.SetActive(false);
		UIStateMachine.StaticUIMachine.FadeEvent.gameObject.SetActive(false);
	}
	
	private	void TweenEnable()
	{
		if (m_tweener == null)
			m_tweener	= GetComponentsInChildren<UITweener>();
		
		for (byte i = 0; i < m_tweener.Length; i++)
		{
			// ResetToBeginning 은 PlayForward시에 from 값으로 초기화 된 뒤, Tween 애니메이션이 진행되므로 PlayReverse 를 하면 안됨
			m_tweener[i].ResetToBeginning();
		}
	}
	
	private	void TweenPlay()
	{
		if (m_tweener == null)
			m_tweener	= GetComponentsInChildren<UITweener>();
		
		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].PlayForward();
		}
	}
}

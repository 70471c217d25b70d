/*
 * Shows one adventure PVE reward for an act number as a list row: an act id is turned into a
 * reward id, the reward table entry is looked up, and a summon, item or counted misc icon is shown
 * with a formatted reward line and an optional completed mark. The two public setters differ only
 * in which reward id they take and how they decide completion. Each calls Init first to hide every
 * icon and clear the label, and SetRewardInfo then turns on only the matching icon. Start caches
 * the scroll view so that press and frame updates can tell a drag from a plain press.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;

public class InAdventurePveRewardListItem : MonoBehaviour
{
    [System.Serializable]
	public struct ETC_Icon
	{
		public GameObject    m_Parent;
		public UISprite		 m_Icon;
		public UILabel		 m_Info;
	}
	[System.Serializable]
	public struct RewardInfo
	{
		public GameObject			m_Parent;
		/// <summary>
		/// Only one of the summon, item and etc icons is active at a time, chosen by the reward
		/// type.
		/// </summary>
		public TownInvenSummonIcon	m_SummonIcon;
		public TownInvenItemIcon	m_ItemIcon;
		public ETC_Icon				m_EtcIcon;
        public GameObject			m_CompleteSprite; // 수령 완료되는 표식 스프라이트
	}	

    public UILabel					m_labelReward;		//	보상 내용
    public RewardInfo				m_Reward;

	private UIDragScrollView        m_DragScroll;
	private UIScrollView            m_Scroll;
	/// <summary>
	/// Set while the row is held down; bScroll records that the scroll view moved during that hold.
	/// </summary>
	private bool                    bDown;
	private bool                    bScroll;
	
	/// <summary>
	/// Kept for the reward text, which formats this number into the localized string.
	/// </summary>
	private int						m_ActNum;

	private System.Text.StringBuilder m_txt = new System.Text.StringBuilder();

    // 챌린지보상
    public void SetChallengeItem(int ActNum)
	{
		Init();
		
		m_ActNum = ActNum;
		
		//	해당 액트번호의 업적을 가져와서, 달성 여부와 함께 보상 내용 보여줌
		ProtoData.PveGenProtoInfo actInfo = ProtoData.PveGenProto.GetPveProtoInfo(m_ActNum);
		int actId = actInfo.m_AchievementID;
		ProtoData.AQListProtoInfo aqInfo = ProtoData.AQListProto.GetInfo(actId);
		
		int achievementReward = aqInfo.m_RewarID;

		// Completion here means the act's achievement is already achieved.
		SetRewardInfo( m_Reward, achievementReward, InAdventurePveUI.isPveAchievement(actId));
	}
	
	// 리셋보상
	public void SetResetItem(int ActNum)
	{
		Init();
		
		m_ActNum = ActNum;
		
		ProtoData.PveGenProtoInfo actInfo = ProtoData.PveGenProto.GetPveProtoInfo(m_ActNum);

		ZenriMex.User			  user = ZenriMex.ZenriMexMgr.MyUser;
		short mycurPveStageNo 	= user.PVEInfo.MyPVERank.StageNo;
		
		bool bCompleted = true;
		// A reset reward is unfinished only for acts the player has not passed: with 10 acts and
		// current stage 4, act 6 is unfinished, while act 3, and any act of 10 or more, counts as
		// completed.
		if( m_ActNum < ProtoData.PveGenProto.GetPveProtoListCount() && m_ActNum >= mycurPveStageNo)
		    bCompleted = false;
        
		SetRewardInfo(m_Reward, actInfo.m_ResetReward, bCompleted );
	}
	
	// 보상정보확인
	void SetRewardInfo(RewardInfo reward, int rewardIndex, bool bCompleted = false )
	{
		// reward is a struct copy, but its fields hold object references, so these calls change
		// the row's real objects.
		NGUITools.SetActive(reward.m_Parent, true);
		NGUITools.SetActive(reward.m_EtcIcon.m_Parent.gameObject, false);
		NGUITools.SetActive(reward.m_SummonIcon.gameObject, false);
		NGUITools.SetActive(reward.m_ItemIcon.gameObject, false);
		
		if(reward.m_CompleteSprite != null)
			NGUITools.SetActive(reward.m_CompleteSprite, false);

		// enum eRewardType 를 이용한 rewardIndex
		ProtoData.RWDListProtoInfo rwdInfo = ProtoData.RWDListProto.GetInfo(rewardIndex);
		
		// An unknown reward id leaves the row visible but with every icon hidden and the label
		// left empty by Init.
		if( rwdInfo == null ) return;
		
		if(reward.m_CompleteSprite != null)
		{
            // 완료되었을 때 OA_reward_ok sprite 보이게 하기
			if( bCompleted )
				NGUITools.SetActive(reward.m_CompleteSprite, true);
				
		}
		
		string	 iconSpriteName	= string.Empty;
		string	 rewardType		= string.Empty;
		string	 rewardText		= string.Empty;
		UIAtlas  iconAtlas		= new UIAtlas();
		string	 promoteString	= string.Empty;
		
		// Fills sprite, atlas, type text and promote text in one call; only the default branch
		// below uses them.
		CommFunc.SummonItemEtcNGUIDataInfo(rwdInfo.m_Type, rwdInfo.m_VLID
			                     , out iconSpriteName, out rewardText, out rewardType, out iconAtlas, out promoteString);
 
		m_labelReward.text = string.Empty;
 
		switch( rwdInfo.m_Type )
		{
		case eRewardType.Summons	:
			ProtoData.SummonsProtoInfo summonsInfo = ProtoData.SummonsProto.GetSummonsInfo(rwdInfo.m_VLID);
			// The icon is built from a fresh summon that carries only the kind id, not from any
			// owned unit.
			Summons summons = new Summons( new SummonsInfo() {m_KindID= summonsInfo.ID});
			reward.m_SummonIcon.SummonIconSet(summons, summonsInfo.ID);
			NGUITools.SetActive(reward.m_SummonIcon.gameObject, true);
			m_labelReward.text = string.Format(LocalizeArdor.GetUIString("UI_PVE_REWARD_TEXT", "UI_ST"), m_ActNum, summonsInfo.Name );
			break;
		case eRewardType.Item		:
			ProtoData.ItemProtoInfo itemInfo = ProtoData.ItemProto.GetItemInfo(rwdInfo.m_VLID);
			Item Equip = new Item( new ItemInfo() { m_KindID=itemInfo.m_ID} );
			reward.m_ItemIcon.ItemIconSet( Equip, Equip.KindID );
			// Tapping the item icon opens the item detail popup through RewardItemView.
			reward.m_ItemIcon.clickFunc = this.RewardItemView;
			NGUITools.SetActive(reward.m_ItemIcon.gameObject, true);
			ProtoData.ItemProtoInfo info = ProtoData.ItemProto.GetItemInfo(Equip.KindID);
			if( info != null) m_labelReward.text = string.Format(LocalizeArdor.GetUIString("UI_PVE_REWARD_TEXT", "UI_ST"), m_ActNum, info.m_Name );
			break;
		// 	갯수가 있는 ETC
		default:
			NGUITools.SetActive(reward.m_EtcIcon.m_Parent, true);
			reward.m_EtcIcon.m_Icon.atlas = iconAtlas;
			reward.m_EtcIcon.m_Icon.spriteName = iconSpriteName;
			// The builder is shared across calls, so it is emptied before each reward text is
			// built.
			m_txt.Remove(0,m_txt.Length);
			m_txt.Append(rewardType);
			// Ticket rewards show their promote text, and other types show a count: with a count
			// of 3, "x3" appears on the icon and in the text, while a count of 1 shows "x1" on the
			// icon only.
			if(rwdInfo.m_Type == eRewardType.SummonsTkt || rwdInfo.m_Type == eRewardType.ItemTkt ) {
				reward.m_EtcIcon.m_Info.text = promoteString;
				m_txt.Append(reward.m_EtcIcon.m_Info.text);
			} else {
				reward.m_EtcIcon.m_Info.text = string.Format("x{0}", rwdInfo.m_Count );
				if(rwdInfo.m_Count > 1 ) m_txt.Append(reward.m_EtcIcon.m_Info.text);
			}
			m_labelReward.text = string.Format(LocalizeArdor.GetUIString("UI_PVE_REWARD_TEXT", "UI_ST"), m_ActNum, m_txt.ToString() );
			break;
		}
	}

	// Use this for initialization
	void Init () 
	{
		NGUITools.SetActive(m_Reward.m_SummonIcon.gameObject, false);
		NGUITools.SetActive(m_Reward.m_ItemIcon.gameObject, false);
		NGUITools.SetActive(m_Reward.m_EtcIcon.m_Parent, false);
		NGUITools.SetActive(m_Reward.m_Parent, false);		
		
		m_labelReward.text		= string.Empty;
	}

	void Start()
	{
		m_DragScroll = this.gameObject.GetComponent<UIDragScrollView>();
				
		if (m_DragScroll != null)
			m_Scroll = m_DragScroll.scrollView;
	}

	// Update is called once per frame
	void Update () 
	{		
		if (m_Scroll == null) return;
		
		// Any scroll momentum during a press marks the press as a drag.
		if (bDown && m_Scroll.currentMomentum != Vector3.zero)
			bScroll = true;
	}

	void OnPress(bool isDown)
	{
		if (isDown)
		{
			bDown = true;	
		}
		else if (isDown == false)
		{
			bDown = false;
			
			// A release that ends a drag only clears the flag, so the next press starts fresh.
			if (bScroll)
			{
				bScroll = false;
				return;
			}
		}		
	}
	
	void RewardSumonView(int idx)
	{
		Summons summon  = new Summons(new SummonsInfo() { m_KindID = idx } );
		
		ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(idx);
		// Reinforce-element summons open the detail popup under the town UI root with the whale
		// call type, and all other elements open it under the main root.
		switch ((eElement)info.Element ) {
		case eElement.Reinforce :
		case eElement.Water_ElementReinforce :
		case eElement.Fire_ElementReinforce :
		case eElement.Wind_ElementReinforce :
		case eElement.Earth_ElementReinforce :
		case eElement.Dark_ElementReinforce :
		case eElement.Light_ElementReinforce :
			UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.TownUI.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal_Whale, summon);
			break;
		default :
			UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal, summon);
		    break;
		}
	}
	
	void RewardItemView(int idx)
	{
		// The detail popup gets a new item that holds only the kind id.
		ZenriMex.Item item 		 = new ZenriMex.Item( new ZenriMex.ItemInfo(){m_KindID=idx} );
		UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetItem, item);
	}	
}

/*
 * Fills one row of the rank reward list: a rank icon and title and a set of reward slots, each
 * showing a summon, an item or another reward type. SetPVPReward and SetPVEReward clear the row
 * through Init, get the rank display data, then pass each reward list id to SetRewardInfo.
 * SetRewardInfo looks up the reward, shows the matching icon kind in the slot and hooks a click
 * that opens a detail popup. m_reward keeps the current ids so the click handler on the
 * other-reward icon can find the entry for the slot that was clicked. Update and OnPress track
 * whether a press turned into a scroll.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using ZenriMex;
using ProtoData;

public class InAdventureRankRewardViewItem : MonoBehaviour
{
	[System.Serializable]
	public struct ETC_Icon
	{
		public GameObject	m_Parent;
		public	UISprite	m_Icon;
		public	UILabel		m_Info;
	}

	[System.Serializable]
	public struct RewardInfo
	{
		public	GameObject			m_Parent;
		/// <summary>
		/// Only one of the three icon kinds in a slot is active at a time; SetRewardInfo hides all
		/// three before showing one.
		/// </summary>
		public	TownInvenSummonIcon	m_SummonIcon;
		public	TownInvenItemIcon	m_ItemIcon;
		public	ETC_Icon			m_EtcIcon;
	}

	public	UISprite		m_RankIcon;
	public	UILabel			m_RankTitle;	
	public	UILabel			m_RankInfo;	
	public	RewardInfo[]	m_Reward;

	private UIDragScrollView m_DragScroll;
	private UIScrollView	m_Scroll;

	private bool			bDown;
	private bool			bScroll;

	/// <summary>
	/// Reward list ids of the current rank, read by index from the other-reward icon's click
	/// handler.
	/// </summary>
	private	int[]			m_reward;
	private StringBuilder	m_txt					= new StringBuilder();

	public void SetPVPReward(PvpRewardProtoInfo info)
	{
		Init();
		m_txt.Remove(0, m_txt.Length);

		string icon;
		string title;
		string titleTop;

		string titleBotton;
		// Ranks 1 to 10 use a maximum rank of 100 and every other rank uses 10000 when the display
		// data is built.
		int		nMaxRank	= info.m_Rank <= 10 ? 100 : 10000;

		float gap;
		CommFunc.RankNGUIData(info.m_Rank, nMaxRank, true, out gap, out icon, out title, out titleTop, out titleBotton);

		m_txt.Remove(0, m_txt.Length);

		// Ranks above 10 use titleTop with three characters cut out, starting four from the end;
		// e.g. a 10-character string loses characters 6 to 8 and keeps its last one.
		if(info.m_Rank > 10)
		{
			m_txt.AppendFormat("{0}", titleTop.Remove(titleTop.Length - 4, 3));
		}
		else
		{
			m_txt.AppendFormat("{0}", title);
		}
		m_RankTitle.text	= m_txt.ToString();
		m_RankIcon.spriteName	= icon;

		m_reward				= info.m_Reward;

		// Slot i shows info.m_Reward[i]; the loop runs over the slots, so the rank's reward array
		// needs at least as many entries as there are slots.
		for(byte i=0;i<m_Reward.Length;++i)
		{
			SetRewardInfo(m_Reward[i], info.m_Reward[i]);
		}
	}

	public void SetPVEReward(PveRewardProtoInfo info)
	{
		Init();
		m_txt.Remove(0, m_txt.Length);

		string icon;
		string title;
		string titleTop;

		string titleBotton;

		int		nMaxRank	= info.m_Rank <= 10 ? 100 : 10000;

		float gap;
		// The only difference from the PVP path is the false flag passed here.
		CommFunc.RankNGUIData(info.m_Rank, nMaxRank, false, out gap, out icon, out title, out titleTop, out titleBotton);

		m_txt.Remove(0, m_txt.Length);

		if(info.m_Rank > 10)
		{
			m_txt.AppendFormat("{0}", titleTop.Remove(titleTop.Length - 4, 3));
		}
		else
		{
			m_txt.AppendFormat("{0}", title);
		}

		m_RankTitle.text	= m_txt.ToString();
		m_RankIcon.spriteName	= icon;
		m_reward				= info.m_Reward;

		for(byte i=0;i<m_Reward.Length;++i)
		{
			SetRewardInfo(m_Reward[i], info.m_Reward[i]);
		}
	}

	/// <summary>
	/// RewardInfo is a struct, so reward is a copy, but its fields refer to scene objects, so the
	/// changes made through it still reach the row.
	/// </summary>
	void SetRewardInfo(RewardInfo reward, int rewardIndex)
	{
		RWDListProtoInfo rwInfo		= RWDListProto.GetInfo(rewardIndex);
		// An unknown reward id returns early and leaves the slot hidden, as Init left it.
		if(null == rwInfo)
		{
			return;
		}

		string sIcon			= string.Empty;
		string sName			= string.Empty;
		string sDesc			= string.Empty;
		UIAtlas sprAtlas		= new UIAtlas();
		string InfoStr			= string.Empty;

		CommFunc.SummonItemEtcNGUIDataInfo(rwInfo.m_Type, rwInfo.m_VLID, out sIcon, out sDesc, out sName, out sprAtlas, out InfoStr);

		NGUITools.SetActive(reward.m_Parent,		true);

		NGUITools.SetActive(reward.m_EtcIcon.m_Parent.gameObject,	false);
		NGUITools.SetActive(reward.m_SummonIcon.gameObject,		false);
		NGUITools.SetActive(reward.m_ItemIcon.gameObject,			false);

		switch(rwInfo.m_Type)
		{
		case eRewardType.Summons:
			{
				SummonsProtoInfo info	= SummonsProto.GetSummonsInfo(rwInfo.m_VLID);
				Summons summon		= new Summons(new SummonsInfo(){ m_KindID = (int)info.ID});

				// The icon is built from a Summons made with only its kind id; a click passes an
				// index to RewardSumonView.
				reward.m_SummonIcon.SummonIconSet(summon, summon.KindID, true);
				reward.m_SummonIcon.clickFunc	= RewardSumonView;

				NGUITools.SetActive(reward.m_SummonIcon.gameObject, true);
			}
			break;
		case eRewardType.Item:
			{
				ItemProtoInfo info	= ItemProto.GetItemInfo(rwInfo.m_VLID);
				Item	item		= new Item(new ItemInfo(){m_KindID = info.m_ID});				

				reward.m_ItemIcon.ItemIconSet(item, item.KindID, string.Empty);
				reward.m_ItemIcon.clickFunc	= RewardItemView;

				NGUITools.SetActive(reward.m_ItemIcon.gameObject, true);
			}
			break;
		default:
			{
				NGUITools.SetActive(reward.m_EtcIcon.m_Parent,		true);

				reward.m_EtcIcon.m_Icon.atlas	= sprAtlas;
				reward.m_EtcIcon.m_Icon.spriteName = sIcon;
				// Summon and item tickets show the text from the lookup; every other type shows
				// the count, e.g. "X5".
				if(rwInfo.m_Type == eRewardType.SummonsTkt || rwInfo.m_Type == eRewardType.ItemTkt)
				{
					reward.m_EtcIcon.m_Info.text = InfoStr;
				}
				else 
				{
					reward.m_EtcIcon.m_Info.text = "X" + rwInfo.m_Count;
				}

				// Assigning onClick replaces any earlier handler, so refilling the row does not
				// stack handlers.
				UIEventListener.Get(reward.m_EtcIcon.m_Icon.gameObject).onClick = delegate (GameObject objects)
				{
					for (byte i = 0; i < m_Reward.Length; i++)
					{
						// Finds which slot was clicked by comparing instance ids, then opens a
						// stack detail popup for that slot's reward entry.
						if( m_Reward[i].m_EtcIcon.m_Icon.cachedGameObject.GetInstanceID() 
							== objects.GetInstanceID())
						{
							RWDListProtoInfo info		= RWDListProto.GetInfo(m_reward[i]);
							UIStateMachine.ShowPopup(
								"InDetailItem", 
								UIStateMachine.StaticUIMachine.rootEvent.transform, 
								(int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetStackItem, 
								info.m_Type, 
								info.m_VLID, 
								info.m_Count, 
								0);
						}
					}
				};
			}			
			break;
		}	
	}

	void Init()
	{
		// Hides every slot and its three icon kinds, clears the labels and drops the stored reward
		// ids.
		for(byte i=0;i<m_Reward.Length;i++)
		{
			RewardInfo item = m_Reward[i];

			NGUITools.SetActive(item.m_SummonIcon.gameObject,	false);
			NGUITools.SetActive(item.m_ItemIcon.gameObject,		false);
			NGUITools.SetActive(item.m_EtcIcon.m_Parent,		false);
			NGUITools.SetActive(item.m_Parent,		false);
		}

		m_RankTitle.text	= string.Empty;
		m_RankInfo.text		= string.Empty;
		m_reward			= null;
	}

	void	Start()
	{
		// The scroll view is only known if a UIDragScrollView sits on this object; without one,
		// Update does nothing.
		m_DragScroll	= gameObject.GetComponent<UIDragScrollView>();

		if(null != m_DragScroll)
		{
			m_Scroll = m_DragScroll.scrollView;
		}
	}

	void Update()
	{
		if (null == m_Scroll)
			return;

		// A press counts as a scroll once the scroll view has any momentum while the press is
		// held.
		if( bDown == true && m_Scroll.currentMomentum != Vector3.zero)
		{
			bScroll	= true;
		}
	}

	void OnPress (bool isDown)
	{
		if(isDown == true)
		{
			bDown = true;
		}
		else if(isDown == false)
		{
			// Releasing ends the press and clears the scroll flag.
			bDown	= false;
			
			if(bScroll == true)
			{
				bScroll = false;
			}
		}
	}
	
	void RewardSumonView(int idx)
	{
		Summons summon = new Summons(new SummonsInfo(){ m_KindID = idx});
		SummonsProtoInfo info = SummonsProto.GetSummonsInfo(idx);
		// Reinforce elements open the Whale variant of the summon detail under the town UI's event
		// root; every other element opens the normal variant under the main event root.
		switch((eElement)info.Element)
		{
		case eElement.Reinforce:
		case eElement.Water_ElementReinforce:
		case eElement.Fire_ElementReinforce:
		case eElement.Wind_ElementReinforce:
		case eElement.Earth_ElementReinforce:
		case eElement.Dark_ElementReinforce:
		case eElement.Light_ElementReinforce:
			UIStateMachine.ShowPopup(
				"InDetailSummon", 
				UIStateMachine.StaticUIMachine.TownUI.rootEvent.transform, 
				(int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal_Whale, 
				summon);
			break;
		default:
			UIStateMachine.ShowPopup(
				"InDetailSummon", 
				UIStateMachine.StaticUIMachine.rootEvent.transform, 
				(int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal,
				summon);
			break;
		}
		
	}
	
	/// <summary>
	/// Opens the item detail popup for an Item built from only its kind id.
	/// </summary>
	void RewardItemView(int idx)
	{
		Item item = new Item(new ItemInfo(){ m_KindID = idx});
		UIStateMachine.ShowPopup(
			"InDetailItem", 
			UIStateMachine.StaticUIMachine.rootEvent.transform, 
			(int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetItem, 
			item);
	}
}

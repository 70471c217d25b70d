/*
 * Fills a row of reward slots for a daily dungeon entry. The row can start with an element summon,
 * followed by entries from the reward list. SetTodayReward first hides every slot through Init,
 * then lays out the used slots around x = 0 and fills each one through SetElementInfo or
 * SetRewardInfo. Summon and item icons open detail popups through RewardSumonView and
 * RewardItemView. Other reward types get a click listener that maps the clicked slot back to its
 * reward id using m_element and m_reward, which must still hold the values from the latest
 * SetTodayReward call.
 */
using UnityEngine;

public class InDungeonDailyInfo : MonoBehaviour {

	[System.Serializable]
	public struct ETC_Icon
	{
		public GameObject m_Parent;
		public UISprite m_Icon;
		public UILabel m_Info;
	}

	[System.Serializable]
	public struct RewardInfo
	{
		public GameObject m_Parent;
		public TownInvenSummonIcon m_SummonIcon;
		public TownInvenItemIcon m_ItemIcon;
		public ETC_Icon m_EtcIcon;
		public UISprite m_Complete;
	}

	/// <summary>
	/// Slot views in display order. Slot 0 holds the element when one is given, and slot i then
	/// shows reward[i - 1].
	/// </summary>
	public RewardInfo[] m_TodayReward;

	/// <summary>
	/// Kept after SetTodayReward so the click listener in SetRewardInfo can tell whether slot
	/// indices are offset by one.
	/// </summary>
	private int m_element;
	private int[] m_reward;
	/// <summary>
	/// Shared buffer for the "+count" label; it is emptied before each use.
	/// </summary>
	private System.Text.StringBuilder m_txt = new System.Text.StringBuilder();
	

	/// <summary>
	/// Shows the element and reward ids passed in. weekNo, multiSW and ActNo are used only to
	/// decide whether the element slot shows its completed mark.
	/// </summary>
	public void SetTodayReward( int elementID, int[] reward = null, int weekNo = 0, byte multiSW = 0, int ActNo = 0 )
	{
		// Runs before the null check, so a null reward list leaves every slot hidden and the
		// stored state reset.
		Init();

		if( reward == null )
			return;

		m_element = elementID;
		m_reward = reward;
		int count = 0;
		if( elementID > 0 )
		{
			// The element takes its own slot, so two reward ids plus an element give count 3.
			count = reward.Length + 1;
		}
		else
		{
			count = reward.Length;
		}

		if( count > 1 )
		{
			// Each slot is 120 apart, and the start value centres two or three entries: count 2
			// gives -60 and 60, and count 3 gives -120, 0 and 120.
			float pos = (count % 2 == 0) ? -60f : -120f;

			// Every slot gets a position, but a slot only becomes visible if SetElementInfo or
			// SetRewardInfo activates it.
			for( byte i=0; i<m_TodayReward.Length; ++i )
			{
				m_TodayReward[i].m_Parent.transform.localPosition = new Vector3(pos + (120 * i), -56f, 0);
				if( i == 0 )
				{
					if( elementID > 0 )
					{
						SetElementInfo(m_TodayReward[i], elementID, weekNo, multiSW, ActNo);
					}
					else
					{
						SetRewardInfo(m_TodayReward[i], reward[i]);
					}
				}
				else
				{
					if( elementID > 0 )
					{
						// This bounds check stops slots past the reward list from reading outside
						// the array; those slots stay hidden.
						if( reward.Length > i - 1 )
						{
							SetRewardInfo(m_TodayReward[i], reward[i - 1]);
						}
					}
					else
					{
						if( reward.Length > i )
						{
							SetRewardInfo(m_TodayReward[i], reward[i]);
						}
					}

				}
			}
		}
		else
		{
			// A single entry is centred at x = 0. It shows the element when elementID is
			// positive, otherwise reward[0] if there is one.
			m_TodayReward[0].m_Parent.transform.localPosition = new Vector3(0f, -56f, 0);
			if( elementID > 0 )
				SetElementInfo(m_TodayReward[0], elementID, weekNo, multiSW, ActNo);
			else if( reward.Length > 0 )
				SetRewardInfo(m_TodayReward[0], reward[0]);
		}
	}

	/// <summary>
	/// Hides every slot and its completed sprite and clears the stored element and reward list.
	/// </summary>
	private void Init()
	{
		for( byte i=0; i<m_TodayReward.Length; ++i )
		{
			NGUITools.SetActive(m_TodayReward [i].m_Parent, false);
			NGUITools.SetActive(m_TodayReward [i].m_Complete.cachedGameObject, false);
		}

		m_element = 0;
		m_reward = null;
	}

	/// <summary>
	/// RewardInfo is a struct copy, but its members reference scene objects, so activating them
	/// changes the real slot.
	/// </summary>
	void SetElementInfo( RewardInfo reward, int elementID, int weekNo=0, byte multiSW=0, int ActNo = 0 )
	{
		NGUITools.SetActive(reward.m_Parent, true);
		NGUITools.SetActive(reward.m_EtcIcon.m_Parent.gameObject, false);
		NGUITools.SetActive(reward.m_SummonIcon.gameObject, false);
		NGUITools.SetActive(reward.m_ItemIcon.gameObject, false);
		NGUITools.SetActive(reward.m_Complete.gameObject, false);

		ProtoData.SummonsProtoInfo proto = ProtoData.SummonsProto.GetSummonsInfo(elementID);
		ZenriMex.Summons summon = new ZenriMex.Summons( new ZenriMex.SummonsInfo{m_KindID = proto.ID} );
		reward.m_SummonIcon.SummonIconSet( summon, proto.ID);
		reward.m_SummonIcon.clickFunc = RewardSumonView;
		NGUITools.SetActive(reward.m_SummonIcon.gameObject, true);

		ZenriMex.MultiDGRewardSave save = ZenriMex.ZenriMexMgr.MyUser.multiDGRewardSave;

		// The completed sprite shows when the save reports that this week/mode/act reward can no
		// longer be received.
		if( !save.CanRecvReward((byte)weekNo, multiSW, ActNo))
			NGUITools.SetActive(reward.m_Complete.gameObject, true);
		else
			NGUITools.SetActive(reward.m_Complete.gameObject, false);
	}

	/// <summary>
	/// Looks up the reward id in the reward list. An unknown id returns before the slot is
	/// activated, so it stays hidden.
	/// </summary>
	void SetRewardInfo(RewardInfo reward, int rewardIndex) {

		ProtoData.RWDListProtoInfo info = ProtoData.RWDListProto.GetInfo(rewardIndex);

		if(info == null)
			return;

		NGUITools.SetActive(reward.m_Parent, true);
		NGUITools.SetActive(reward.m_EtcIcon.m_Parent.gameObject, false);
		NGUITools.SetActive(reward.m_SummonIcon.gameObject, false);
		NGUITools.SetActive(reward.m_ItemIcon.gameObject, false);
		// Clears handlers left by an earlier fill, so a reused slot cannot open a popup for an
		// older reward.
		reward.m_SummonIcon.clickFunc = null;
		reward.m_ItemIcon.clickFunc = null;

		switch(info.m_Type)
		{
		case ZenriMex.eRewardType.Summons:
		{
			ProtoData.SummonsProtoInfo proto = ProtoData.SummonsProto.GetSummonsInfo(info.m_VLID);
			ZenriMex.Summons summon = new ZenriMex.Summons( new ZenriMex.SummonsInfo{m_KindID = proto.ID} );
			reward.m_SummonIcon.SummonIconSet( summon, proto.ID);
			reward.m_SummonIcon.clickFunc = RewardSumonView;
			NGUITools.SetActive(reward.m_SummonIcon.gameObject, true);
		}
			break;
		case ZenriMex.eRewardType.Item:
		{
			ProtoData.ItemProtoInfo proto = ProtoData.ItemProto.GetItemInfo(info.m_VLID);

			ZenriMex.Item item = new ZenriMex.Item(new ZenriMex.ItemInfo{m_KindID = proto.m_ID} );
			reward.m_ItemIcon.ItemIconSet(item, item.KindID);
			reward.m_ItemIcon.clickFunc = RewardItemView;
			NGUITools.SetActive(reward.m_ItemIcon.gameObject, true);
		}
			break;
		default:
		{
			string imageName = string.Empty;
			string drop1 = string.Empty;
			string drop2 = string.Empty;
			UIAtlas uiAtlas = new UIAtlas();
			ZenriMex.eRewardType type = info.m_Type;
			int ID = info.m_VLID;
			string ticketName = string.Empty;

			CommFunc.SummonItemEtcNGUIDataInfo(type, ID, out imageName, out drop2, out drop1, out uiAtlas, out ticketName);

			NGUITools.SetActive(reward.m_EtcIcon.m_Parent, true);
			if(type == ZenriMex.eRewardType.SummonsTkt || type ==  ZenriMex.eRewardType.ItemTkt)
			{
				reward.m_EtcIcon.m_Info.text = ticketName;
			}
			else
			{
				m_txt.Remove(0, m_txt.Length);
				// A count of 5 is shown as "+5". Ticket rewards show their name instead of a
				// count.
				m_txt.AppendFormat("+{0}", info.m_Count);
				reward.m_EtcIcon.m_Info.text = m_txt.ToString();
			}
			reward.m_EtcIcon.m_Icon.atlas = uiAtlas;
			reward.m_EtcIcon.m_Icon.spriteName = imageName;

			// Assigning onClick replaces any earlier listener. The handler finds the clicked slot
			// by comparing instance ids of each slot's icon, then opens the item detail popup for
			// that reward's type, id and count.
			UIEventListener.Get(reward.m_EtcIcon.m_Icon.gameObject).onClick = delegate(GameObject objects){

				for( byte i=0; i<m_TodayReward.Length; ++i )
				{
					if(m_TodayReward[i].m_EtcIcon.m_Icon.cachedGameObject.GetInstanceID() == objects.GetInstanceID())
					{
						int rIdx = 0;
						if(m_element > 0)
						{
							// Uses the same element offset as SetTodayReward, so slot 2 with an
							// element maps to m_reward[1].
							rIdx = m_reward[i - 1];
						}
						else
						{
							rIdx = m_reward[i];
						}

						ProtoData.RWDListProtoInfo proto = ProtoData.RWDListProto.GetInfo(rIdx);
						UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, 48, proto.m_Type, proto.m_VLID, proto.m_Count);
						
					}
				}
			};
		}

			break;
		}
		
	}

	/// <summary>
	/// Reinforce-type summons open the summon popup under the town UI root with argument 13. All
	/// other summons open it under the state machine root with 12.
	/// </summary>
	private void RewardSumonView(int idx)
	{
		ZenriMex.Summons summon = new ZenriMex.Summons( new ZenriMex.SummonsInfo {m_KindID = idx});
		var protoInfo = ProtoData.SummonsProto.GetSummonsInfo(idx);

		switch((ZenriMex.eElement)protoInfo.Element)
		{
		case ZenriMex.eElement.Reinforce:
		case ZenriMex.eElement.Water_ElementReinforce:
		case ZenriMex.eElement.Fire_ElementReinforce:
		case ZenriMex.eElement.Wind_ElementReinforce:
		case ZenriMex.eElement.Earth_ElementReinforce:
		case ZenriMex.eElement.Dark_ElementReinforce:
		case ZenriMex.eElement.Light_ElementReinforce:
			UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.TownUI.rootEvent.transform, 13, summon, null, null);
			break;
		default:
			UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 12, summon, null, null);
			break;
		}

	}
	
	private void RewardItemView(int idx)
	{
		ZenriMex.Item item = new ZenriMex.Item ( new ZenriMex.ItemInfo { m_KindID = idx });

		UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, 47, item);
	}

}

/*
 * Fills a boss panel's reward slots from table data and opens item details when a reward is
 * clicked. SetBossInfo first resets every slot through Init, then looks up the boss entry, keeps
 * only the item-type reward IDs, sorts them and hands them one per slot to SetRewardItemInfo. The
 * table ID kept by SetBossInfo is what SetBossClearDetail passes on later, so SetBossInfo must run
 * first. Clicked item icons call RewardItemView.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class InDungeonBossInfo : MonoBehaviour {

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
	}
	
	public RewardInfo[] m_ClearReward = null;
	public InDungeonSingleActDetail m_Detail = null;

	int m_nTableID = -1;
	List<int> m_RewardList = new List<int>();

	StringBuilder m_txt = new StringBuilder();

	/// <summary>
	/// Clears each slot's item icon, hides its parent, then empties the list and ID. Without it,
	/// rewards from an earlier boss would stay in the list and in slots the new boss does not fill.
	/// </summary>
	void Init()
	{
		for( byte i = 0 ; i < m_ClearReward.Length; i++ )
		{
			m_ClearReward[i].m_ItemIcon.ItemIconSet( null , -1 , string.Empty );
			NGUITools.SetActive(m_ClearReward[i].m_Parent , false);
		}

		m_RewardList.Clear();
		m_nTableID = -1;
	}

	public void SetBossClearDetail()
	{
		m_Detail.SetBossClear( m_nTableID );
	}

	public void SetBossInfo( int _tableID )
	{
		Init();

		// With -1 the panel stays empty, since Init already hid every slot.
		if( _tableID == -1 )
		{
			return;
		}

		m_nTableID = _tableID;

		ProtoData.BossBTLInfo info = ProtoData.BossBTLProto.GetBossBTLInfo( _tableID );

		// Rewards of any other type are dropped here, so they never reach a slot.
		for( int i = 0 ; i < info.m_RewardIDList.Count ; i++ )
		{
			ProtoData.RWDListProtoInfo rewardInfo = ProtoData.RWDListProto.GetInfo( info.m_RewardIDList[i] );

			if( rewardInfo.m_Type == ZenriMex.eRewardType.Item )
			{
				m_RewardList.Add(rewardInfo.m_VLID);
			}
		}

		// Highest grade first, then lowest item ID. For example, grades 3 and 5 put the grade-5
		// item first, and two grade-4 items with IDs 10 and 7 end up as 7, 10. The minus negates
		// the CompareTo result.
		m_RewardList.Sort((x,y)=>
		                  {
			ProtoData.ItemProtoInfo xItem = ProtoData.ItemProto.GetItemInfo(x);
			ProtoData.ItemProtoInfo yItem = ProtoData.ItemProto.GetItemInfo(y);

			if( -xItem.m_Grade.CompareTo( yItem.m_Grade ) == 0 )
				return xItem.m_ID.CompareTo(yItem.m_ID);
			else
				return -xItem.m_Grade.CompareTo( yItem.m_Grade );
		});

		// Fills as many slots as both counts allow. With 4 slots and 6 rewards, the last 2 rewards
		// are not shown.
		for( byte i = 0 ; i < m_ClearReward.Length && i < m_RewardList.Count; i++ )
		{
			SetRewardItemInfo( m_ClearReward[i] , m_RewardList[i] );
		}
	}

	/// <summary>
	/// RewardInfo is a copy, but its members are references, so the changes reach the scene
	/// objects. The other icons are hidden and both click handlers are cleared first, so nothing
	/// from an earlier use of the slot remains.
	/// </summary>
	void SetRewardItemInfo( RewardInfo reward , int rewardIndex  )
	{
		NGUITools.SetActive( reward.m_Parent , true );
		NGUITools.SetActive( reward.m_EtcIcon.m_Parent.gameObject , false );
		NGUITools.SetActive( reward.m_SummonIcon.gameObject , false );
		NGUITools.SetActive( reward.m_ItemIcon.gameObject , false );

		reward.m_SummonIcon.clickFunc = null;
		reward.m_ItemIcon.clickFunc = null;


		ProtoData.ItemProtoInfo item = ProtoData.ItemProto.GetItemInfo(rewardIndex);
		ZenriMex.Item rewardItem = new ZenriMex.Item( new ZenriMex.ItemInfo(){ m_KindID = item.m_ID } );
		reward.m_ItemIcon.ItemIconSet( rewardItem , rewardItem.KindID , string.Empty );
		reward.m_ItemIcon.clickFunc = RewardItemView;
		NGUITools.SetActive(reward.m_ItemIcon.gameObject , true);
	}

	/// <summary>
	/// Picks the icon by reward type. A missing reward entry returns before the slot is touched.
	/// </summary>
	void SetRewardInfo( RewardInfo reward , int rewardIndex  )
	{
		ProtoData.RWDListProtoInfo rewardInfo = ProtoData.RWDListProto.GetInfo( rewardIndex );

		if( rewardInfo == null )
			return;

		NGUITools.SetActive( reward.m_Parent , true );
		NGUITools.SetActive( reward.m_EtcIcon.m_Parent.gameObject , false );
		NGUITools.SetActive( reward.m_SummonIcon.gameObject , false );
		NGUITools.SetActive( reward.m_ItemIcon.gameObject , false );

		reward.m_SummonIcon.clickFunc = null;
		reward.m_ItemIcon.clickFunc = null;

		switch( rewardInfo.m_Type )
		{
		case ZenriMex.eRewardType.Summons :
			ProtoData.SummonsProtoInfo summons = ProtoData.SummonsProto.GetSummonsInfo( rewardInfo.m_VLID );
			ZenriMex.Summons rewardSummons = new ZenriMex.Summons( new ZenriMex.SummonsInfo(){ m_KindID = summons.ID } );
			reward.m_SummonIcon.SummonIconSet( rewardSummons , summons.ID , true );
			NGUITools.SetActive(reward.m_SummonIcon.gameObject , true);
			break;
			
		case ZenriMex.eRewardType.Item :
			ProtoData.ItemProtoInfo item = ProtoData.ItemProto.GetItemInfo(rewardInfo.m_VLID);
			ZenriMex.Item rewardItem = new ZenriMex.Item( new ZenriMex.ItemInfo(){ m_KindID = item.m_ID } );
			reward.m_ItemIcon.ItemIconSet( rewardItem , rewardItem.KindID , string.Empty );
			reward.m_ItemIcon.clickFunc = RewardItemView;
			NGUITools.SetActive(reward.m_ItemIcon.gameObject , true);
			break;
			
		default :
			string atlasName = string.Empty;
			string spriteName = string.Empty;
			string spriteName2 = string.Empty;
			UIAtlas atlas = new UIAtlas();
			ZenriMex.eRewardType eType = rewardInfo.m_Type;
			int tableID = rewardInfo.m_VLID;
			string Name = string.Empty;
			CommFunc.SummonItemEtcNGUIDataInfo( eType ,tableID, out atlasName , out spriteName2 , out spriteName , out atlas , out Name );
			NGUITools.SetActive( reward.m_EtcIcon.m_Parent , true );
			
			// Ticket rewards show their name, and other rewards show the count: a count of 500
			// becomes "+500". The shared builder is emptied first.
			if( eType == ZenriMex.eRewardType.SummonsTkt || eType == ZenriMex.eRewardType.ItemTkt )
			{
				reward.m_EtcIcon.m_Info.text = Name;
			}
			else
			{
				m_txt.Remove(0,m_txt.Length);
				m_txt.AppendFormat("+{0}",rewardInfo.m_Count);
				reward.m_EtcIcon.m_Info.text = m_txt.ToString();
			}
			
			reward.m_EtcIcon.m_Icon.atlas = atlas;
			reward.m_EtcIcon.m_Icon.spriteName = atlasName;
			break;
		}
	}

	/// <summary>
	/// Builds an item from the kind ID given by the click and hands it to the detail popup.
	/// </summary>
	void RewardItemView(int idx)
	{
		ZenriMex.Item item = new ZenriMex.Item( new ZenriMex.ItemInfo(){ m_KindID = idx } );

		UIStateMachine.ShowPopup("InDetailItem" , UIStateMachine.StaticUIMachine.rootEvent.transform , (int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetItem , (object)(item) , null , null , 0f);
	}
}

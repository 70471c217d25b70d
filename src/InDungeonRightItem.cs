/*
 * One selectable dungeon row in a scrolling list. It fills as a single-player boss (BossIcon), a
 * multi dungeon (MultiIcon) or the current guerrilla event (GurillaIcon). Each fill starts with
 * Init, which hides all reward slots and resets the ids to -1, then sets the labels, the boss
 * summon icon and the reward slots. Presses are reported to m_ClickFunc with m_ID, but a release
 * is ignored if the scroll view moved while the row was held. Start finds the scroll view, Update
 * records movement, and OnPress decides whether to report.
 */
using UnityEngine;
using System;

public class InDungeonRightItem : MonoBehaviour {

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

	/// <summary>
	/// Row index passed to the fill call; it is the value handed to m_ClickFunc.
	/// </summary>
	[HideInInspector]
	public int m_ID;
	[HideInInspector]
	public int m_TableID;
	[HideInInspector]
	public int m_GroupID;
	public TownInvenSummonIcon m_Icon;
	public UILabel m_ActInfo;
	public UILabel m_AName;
	public UILabel m_Limit;
	/// <summary>
	/// Set by the owner of the list; it receives m_ID on a tap that was not a drag.
	/// </summary>
	public Action<int> m_ClickFunc;
	public RewardInfo[] m_Reward;

	public UISprite m_Select;

	/// <summary>
	/// The difficulty used for the last GurillaIcon call; every other fill resets it to None.
	/// </summary>
	public ZenriMex.eGameDifficultyType m_guerillaLv { get; private set; }

	UIDragScrollView dragItem;
	UIScrollView scrollView;

	/// <summary>
	/// bDown tracks a press in progress; bScroll records that the list had momentum during that
	/// press.
	/// </summary>
	bool bDown = false, bScroll = false;

	System.Text.StringBuilder m_txt = new System.Text.StringBuilder();

	/// <summary>
	/// m_Type 1 is labelled normal and any other value hard, in red through NGUI colour tags.
	/// </summary>
	public void BossIcon(int idx, ProtoData.BossBTLInfo info)
	{
		Init();

		m_ID = idx;
		m_TableID = info.m_ID;
		m_GroupID = info.m_Group;

		ZenriMex.User myUser = ZenriMex.ZenriMexMgr.MyUser;
		ProtoData.MonsterProtoInfo monster = ProtoData.MonsterProto.GetMosterInfo(info.m_Monster1No);
		ProtoData.SummonsProtoInfo summons = ProtoData.SummonsProto.GetSummonsInfo(monster.m_SummonsNum);
		m_txt.Length = 0;
		
		if(info.m_Type == 1)
		{
			m_txt.AppendFormat("{0} {1}", info.m_BossName, LocalizeArdor.GetUIString("LEVEL_NORMAL"));
		}
		else 
		{
			m_txt.AppendFormat("{0} [FF0000]{1}[-]", info.m_BossName, LocalizeArdor.GetUIString("LEVEL_HARD"));
		}


		m_ActInfo.text = m_txt.ToString();
		m_AName.text = monster.m_MonName;
		m_txt.Length = 0;
		bool beReal = ProtoData.BossBTLProto.isMatchLvBoss(cPersistData.Instance.m_SingleActLv, myUser.ActNo);
		// The entry limit comes from the first boss in the group.
		short limit = ProtoData.BossBTLProto.GetBossGroupInfo(info.m_Group)[0].m_Limit_SingleAct;
		if( myUser.clearedAct.IsOpenBossAct(Convert.ToInt16(info.m_Group), (ZenriMex.eGameDifficultyType)info.m_Type) )
		{
			// {0} in the localized condition receives the limit and {1} receives "true" or
			// "false". The locked branch wraps the condition in red.
			m_txt.AppendFormat(LocalizeArdor.GetUIString("ENTER_BOSS_CONDITION") + " {1}", limit, beReal ? "true" : "false");
			m_Limit.text = m_txt.ToString();
		}
		else
		{
			m_txt.AppendFormat("[FF0000]" + LocalizeArdor.GetUIString("ENTER_BOSS_CONDITION") + "[-]{1}", limit, beReal ? "true" : "false");
			m_Limit.text = m_txt.ToString();
		}

		m_Icon.SummonIconProtoSet(summons, 0);

		// Fills every reward slot from the monster's item list, so that list needs at least as
		// many entries as m_Reward.
		for( byte i=0; i<m_Reward.Length; ++i )
		{
			SetRewardItem(m_Reward[i], monster.m_MonItemNumList[i]);
		}
	}

	/// <summary>
	/// A null multiInfo, or an act whose boss monster is missing, returns with the row cleared
	/// except for m_ID. m_GroupID stays -1 for multi rows.
	/// </summary>
	public void MultiIcon(int idx, ProtoData.MultiDungeonInfo multiInfo = null)
	{
		Init();

		m_ID = idx;

		if(multiInfo == null)
			return;

		m_TableID = multiInfo.m_ActNo;

		int monsterID = ProtoData.MultiDGGenProto.GetBossMonsterID(multiInfo.m_ActNo);
		
		ProtoData.MonsterProtoInfo monster = ProtoData.MonsterProto.GetMosterInfo(monsterID);
		if(monster == null)
			return;

		ProtoData.SummonsProtoInfo summons = ProtoData.SummonsProto.GetSummonsInfo(monster.m_SummonsNum);
		
		m_ActInfo.text = multiInfo.m_ActNM;
		m_AName.text = monster.m_MonName;
		m_Limit.text = string.Empty;
		m_txt.Length = 0;
		
		m_Icon.SummonIconProtoSet(summons, summons.ID);

		for( byte i=0; i<m_Reward.Length; ++i )
		{
			SetRewardItem(m_Reward[i], monster.m_MonItemNumList[i]);
		}
	}

	/// <summary>
	/// Resolves the boss the same way the guerrilla info panel does: EasyID for Normal, HardID
	/// otherwise.
	/// </summary>
	public void GurillaIcon(int idx, ZenriMex.eGameDifficultyType type)
	{
		Init();

		m_ID = idx;
		
		int monsterNo = 0;
		cPersistData.GurelliaInfo gurella = cPersistData.Instance.m_GurelliaEventInfo;
		
		m_guerillaLv = type;

		if( gurella.Info.Type == ZenriMex.eGameOpenType.GuerillaBoss ) {
			if(type == ZenriMex.eGameDifficultyType.Normal) {
				ProtoData.BossBTLInfo boss = ProtoData.BossBTLProto.GetBossGroupInfo(gurella.Info.EasyID)[0];
				monsterNo = boss.m_Monster1No;
			}
			else {
				ProtoData.BossBTLInfo boss = ProtoData.BossBTLProto.GetBossGroupInfo(gurella.Info.HardID)[0];
				monsterNo = boss.m_Monster1No;
			}
		}

		if( gurella.Info.Type == ZenriMex.eGameOpenType.GuerillaMulti ) {
			if(type == ZenriMex.eGameDifficultyType.Normal) {
				monsterNo = ProtoData.MultiDGGenProto.GetBossMonsterID(gurella.Info.EasyID);
			}
			else {
				monsterNo = ProtoData.MultiDGGenProto.GetBossMonsterID(gurella.Info.HardID);
			}
		}

		ProtoData.MonsterProtoInfo monster = ProtoData.MonsterProto.GetMosterInfo(monsterNo);
		ProtoData.SummonsProtoInfo summons = ProtoData.SummonsProto.GetSummonsInfo(monster.m_SummonsNum);


		m_Icon.SummonIconProtoSet(summons, summons.ID);

		m_txt.Length = 0;

		if(type == ZenriMex.eGameDifficultyType.Normal)
		{
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("LEVEL"), LocalizeArdor.GetUIString("LEVEL_EASY"));
		}
		else 
		{
			m_txt.AppendFormat("{0} [FF0000]{1}[-]", LocalizeArdor.GetUIString("LEVEL"), LocalizeArdor.GetUIString("LEVEL_HARD"));
		}

		m_ActInfo.text = m_txt.ToString();
		m_AName.text = monster.m_MonName;
		m_txt.Length = 0 ;
		// Only non-Normal difficulties show the red reward note; Normal keeps the label empty from
		// Init.
		if(type != ZenriMex.eGameDifficultyType.Normal)
		{
			m_txt.AppendFormat("[FF0000]{0}[-]", LocalizeArdor.GetUIString("GUERILLA_REWARD_HARD"));
			m_Limit.text = m_txt.ToString();
		}

		// Rewards come from the event's easy or hard list. Slots beyond the list stay hidden, and
		// the list cannot be longer than m_Reward.
		if(type == ZenriMex.eGameDifficultyType.Normal) 
		{
			for(byte i=0; i<gurella.Info.EasyRWDs.Length; ++i)
			{
				SetRewardInfo(m_Reward[i], gurella.Info.EasyRWDs[i]);
			}
		}
		else
		{
			for( byte i=0; i<gurella.Info.HardRWDs.Length; ++i )
			{
				SetRewardInfo(m_Reward[i], gurella.Info.HardRWDs[i]);
			}
		}
	}

	/// <summary>
	/// Called first by every fill method, so no slot or label keeps content from an earlier fill.
	/// </summary>
	private void Init()
	{
		for(byte i=0; i<m_Reward.Length; ++i)
		{
			NGUITools.SetActive(m_Reward[i].m_Parent, false);
		}

		m_ID = -1;
		m_TableID = -1;
		m_GroupID = -1;
		m_ActInfo.text = string.Empty;
		m_AName.text = string.Empty;
		m_Limit.text = string.Empty;
		m_guerillaLv = ZenriMex.eGameDifficultyType.None;
	}

	/// <summary>
	/// Like the daily panel's version, but it does not clear click handlers and adds no listener
	/// for other reward types. An unknown reward id leaves the slot hidden.
	/// </summary>
	void SetRewardInfo(RewardInfo reward, int rewardIndex) {
		
		ProtoData.RWDListProtoInfo info = ProtoData.RWDListProto.GetInfo(rewardIndex);
		
		if(info == null)
			return;
		
		NGUITools.SetActive(reward.m_Parent, true);
		NGUITools.SetActive(reward.m_EtcIcon.m_Parent.gameObject, false);
		NGUITools.SetActive(reward.m_SummonIcon.gameObject, false);
		NGUITools.SetActive(reward.m_ItemIcon.gameObject, false);
		
		switch(info.m_Type)
		{
		case ZenriMex.eRewardType.Summons:
		{
			ProtoData.SummonsProtoInfo proto = ProtoData.SummonsProto.GetSummonsInfo(info.m_VLID);
			ZenriMex.Summons summon = new ZenriMex.Summons( new ZenriMex.SummonsInfo{m_KindID = proto.ID} );
			reward.m_SummonIcon.SummonIconSet( summon, proto.ID);
			reward.m_SummonIcon.clickFunc = SummonView;
			NGUITools.SetActive(reward.m_SummonIcon.gameObject, true);
		}
			break;
		case ZenriMex.eRewardType.Item:
		{
			ProtoData.ItemProtoInfo proto = ProtoData.ItemProto.GetItemInfo(info.m_VLID);
			ZenriMex.Item item = new ZenriMex.Item(new ZenriMex.ItemInfo{m_KindID = proto.m_ID} );
			reward.m_ItemIcon.ItemIconSet(item, item.KindID);
			reward.m_ItemIcon.clickFunc = ItemView;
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
				m_txt.AppendFormat("+{0}", info.m_Count);
				reward.m_EtcIcon.m_Info.text = m_txt.ToString();
			}
			reward.m_EtcIcon.m_Icon.atlas = uiAtlas;
			reward.m_EtcIcon.m_Icon.spriteName = imageName;
		}
			
			break;
		}
	}

	/// <summary>
	/// Always shows an item icon built directly from the item kind id, without a reward list
	/// lookup.
	/// </summary>
	private void SetRewardItem(RewardInfo reward, int itemIndex)
	{
		NGUITools.SetActive(reward.m_Parent, true);
		NGUITools.SetActive(reward.m_EtcIcon.m_Parent.gameObject, false);
		NGUITools.SetActive(reward.m_SummonIcon.gameObject, false);
		NGUITools.SetActive(reward.m_ItemIcon.gameObject, true);

		ZenriMex.Item item = new ZenriMex.Item(new ZenriMex.ItemInfo{m_KindID = itemIndex} );
		reward.m_ItemIcon.ItemIconSet(item, item.KindID);
		reward.m_ItemIcon.clickFunc = ItemView;
	}
	
	/// <summary>
	/// The scroll view is found only when this row has a UIDragScrollView; without one, Update does
	/// nothing and bScroll never becomes true.
	/// </summary>
	void Start()
	{
		dragItem = gameObject.GetComponent<UIDragScrollView>();

		if(dragItem != null)
		{
			scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
		}
	}

	/// <summary>
	/// Any non-zero momentum while the row is held marks the press as a scroll.
	/// </summary>
	void Update()
	{
		if (scrollView == null) return;
		
		if (bDown && scrollView.currentMomentum != Vector3.zero) {
			bScroll = true;
		
		}
		
	}

	/// <summary>
	/// The press sets bDown. The release clears it and reports the click unless a scroll was
	/// recorded.
	/// </summary>
	void OnPress(bool isDown)
	{
		if (isDown)
		{
			bDown = true;
			
		}
		
		if (!isDown)
		{
			bDown = false;
			
			// A scrolled press is swallowed and the flag is reset so the next tap counts.
			if (bScroll) {
				bScroll = false;
				
				return;
			}
			
			
			
			if(m_ClickFunc != null)
				m_ClickFunc(m_ID);

		}
	}

	
	/// <summary>
	/// Opens the summon detail popup with argument 12 under the state machine root.
	/// </summary>
	private void SummonView(int idx)
	{
		ZenriMex.Summons summon = new ZenriMex.Summons( new ZenriMex.SummonsInfo {m_KindID = idx});
		UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 12, summon);
	}
	
	private void ItemView(int idx)
	{
		ZenriMex.Item item = new ZenriMex.Item ( new ZenriMex.ItemInfo { m_KindID = idx });
		UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, 47, item);
	}
}

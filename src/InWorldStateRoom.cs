/*
 * Builds and runs the world-map pop-up that lists either boss acts or this week's multiplayer
 * dungeons as a row of selectable items, with a detail panel for the picked one. SetBossStateRoom
 * or SetMultiStateRoom must be called to open it: each reuses pooled rows through CreateItem,
 * fills them, selects row 0 and points okfunc at the matching Goto method. A row click
 * (OnClickBossDG or OnClickMultiDG) refills the shared boss panel through BossInfoSet and then the
 * reward area for that mode. The OK button runs okfunc, which checks unlock state and cost and
 * shows a failure popup or closes through ExitFunc. ExitFunc is the single close path: it fires
 * cancelfunc, rewinds the tweens, hides the boss model and deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using System.Linq;
using ZenriMex;
using ProtoData;


public class InWorldStateRoom : MonoBehaviour {

	[HideInInspector]
	public Container_InWorld InWorld;

	/// <summary>
	/// One extra-reward slot for a boss difficulty, shown for rewards that are neither a summon nor
	/// an item.
	/// </summary>
	[Serializable] public struct ETC_Icon { public GameObject Parent; public UISprite Icon; public UILabel Info; }

	/// <summary>
	/// Reward widgets for one boss difficulty. BossRewardSet picks the group with the act's m_Type
	/// minus one, so type 1 uses index 0. Each array needs at least two slots, because it fills
	/// slots 0 and 1. Toggle chooses the difficulty through SelectLevel.
	/// </summary>
	[Serializable] public struct LvGroup 
	{ 
		public TownInvenSummonIcon[] RewardSummon; 
		public TownInvenItemIcon[] RewardItem;
		public ETC_Icon[] RewardIcon;
		public UIToggle Toggle; 

	}

	/// <summary>
	/// The single reward display used in multiplayer mode. MultiRewardSet shows exactly one of its
	/// summon, item or icon-with-count parts, or none when the reward row is missing.
	/// </summary>
	[Serializable] public struct MulitiReward 
	{ 
		public GameObject 			Parent; 
		public Animation[]			DecoAnims;
		public TownInvenSummonIcon 	RewardSummon; 
		public TownInvenItemIcon 	RewardItem;
		public UISprite				RewardIcon;
		public UISprite				RewardIconBack;
		public UILabel				InfoValue;
		public UILabel				InfoDesc;		
	}

	public UILabel StateT;

	public LvGroup[] BossRewards;

	public MulitiReward MultiRewardGroup;

	public UIScrollView 	StateScroll;
	public UIGrid 			StateGrid;
	public GameObject 		StateItem;

	public UISprite[] 		AttriSprite;
	public UILabel 			BossT;
	public UILabel			AttriT;
	public UILabel 			SkillT;
	public UILabel 			Desc_1T;
	public UILabel 			Desc_2T;
	
	public Transform TopLeftTrans;
	public Transform BottomRightTrans;

	private List<InWorldStateItem> m_StateItem = new List<InWorldStateItem>();
	/// <summary>
	/// Index into m_StateItem of the highlighted row, or -1 when none is selected; the click
	/// handlers ignore -1.
	/// </summary>
	private int m_nSelectIdx = -1;
	/// <summary>
	/// Difficulty picked with the boss toggles; starts as Easy and keeps its value when neither
	/// toggle is on.
	/// </summary>
	private bool m_bEasy = true;

	public delegate void VoidFunc();
	/// <summary>
	/// Set to GotoBossParty or GotoMultiParty by whichever setup method ran last, so the OK button
	/// follows the open mode.
	/// </summary>
	public VoidFunc okfunc;
	public VoidFunc cancelfunc;
	
	/// <summary>
	/// Every UITweener under this object, collected lazily on first tween use and reused after
	/// that.
	/// </summary>
	private UITweener[] m_tweener;
	public TweenScale m_tweenScale;
	
	private StringBuilder txt = new StringBuilder();
	
	#region StateSet
	private int m_BossID = -1;
	/// <summary>
	/// The act for row u is looked up as ID u+1, so boss acts are expected to be numbered 1 to
	/// Count. i only advances for acts that are shown, so skipped acts leave no gap in the row.
	/// OverLapCheck keeps one row per boss group: the first act found in a group is shown and later
	/// acts in that group are skipped, as are acts whose m_Limit_SingleAct is 0 or less.
	/// </summary>
	public void SetBossStateRoom()
	{
		EventDelegate.Set( BossRewards[0].Toggle.onChange, SelectLevel );
		EventDelegate.Set( BossRewards[1].Toggle.onChange, SelectLevel );

		StateT.text = LocalizeArdor.GetUIString("WORLDMAP_BOSS", "UI_ST");

		var lstBossInfo = ProtoData.BossBTLProto.BossMaps.Values.ToList();
		CreateItem( (int)lstBossInfo.Count );

		int i = 0;

		for (byte u = 0; u < lstBossInfo.Count; u++)
		{
			var bossInfo = ProtoData.BossBTLProto.GetBossBTLInfo(u+1);

			if( bossInfo.m_Limit_SingleAct > 0 && OverLapCheck( bossInfo.m_Group ) )
			{
				m_StateItem[i].BossIconSet( i , bossInfo , false );
				m_StateItem[i].clickFunc = OnClickBossDG;
				NGUITools.SetActive( m_StateItem[i].gameObject , true );
				i++;
			}
		}
		
		NGUITools.SetActive( MultiRewardGroup.Parent , false );
		NGUITools.SetActive( BossRewards[0].Toggle.gameObject , true );
		NGUITools.SetActive( BossRewards[1].Toggle.gameObject , true );

		// Selecting row 0 straight away fills the detail and reward panels; this needs at least
		// one act to have passed the filter above, or row 0 has no act to read.
		m_nSelectIdx = 0;
		OnClickBossDG(m_nSelectIdx);
			
		okfunc = GotoBossParty;

		NGUITools.SetActive (this.gameObject, true);

		TweenPlay();
	}
	
	/// <summary>
	/// Runs for every act in the boss's group, so each difficulty entry fills its own LvGroup. In
	/// each of the two slots it hides all three widget kinds and then shows only the item icon,
	/// built from reward IDs 0 and 1 of the entry's m_RewardIDList. That list therefore needs at
	/// least two entries.
	/// </summary>
	void BossRewardSet( int bossID )
	{
		ProtoData.BossBTLInfo bossInfo 		= ProtoData.BossBTLProto.GetBossBTLInfo(bossID);
		ProtoData.BossBTLInfo[] bossGroupInfo 	= ProtoData.BossBTLProto.GetBossGroupInfo(bossInfo.m_Group);		


		for (byte e = 0; e < bossGroupInfo.Length; e++) 
		{
			List<int> rwdIDs = bossGroupInfo[e].m_RewardIDList;

			for (int j = 0; j < 2; j++) 
			{
				TownInvenSummonIcon rewardSummon 	= BossRewards[bossGroupInfo[e].m_Type-1].RewardSummon[j];
				TownInvenItemIcon rewardItem 		= BossRewards[bossGroupInfo[e].m_Type-1].RewardItem[j];
				ETC_Icon ectRewardIcon 				= BossRewards[bossGroupInfo[e].m_Type-1].RewardIcon[j];
				
				NGUITools.SetActive( rewardSummon.gameObject 	, false);
				NGUITools.SetActive( rewardItem.gameObject 		, false);
				NGUITools.SetActive( ectRewardIcon.Parent 		, false);

				ProtoData.ItemProtoInfo itemInfo 	= ProtoData.ItemProto.GetItemInfo(rwdIDs[j]);		
				ZenriMex.Item item					= new ZenriMex.Item( new ZenriMex.ItemInfo(){ m_KindID = itemInfo.m_ID });

				rewardItem.ItemIconSet( item , 0 , string.Empty );
				NGUITools.SetActive( rewardItem.gameObject , true);
			}
		}
	}
	
	/// <summary>
	/// One row is built per entry of the weekly list, with no filtering. Row n is filled from the
	/// entry's m_ActNo passed back through GetWeekMultiDGInfo.
	/// </summary>
	public void SetMultiStateRoom()
	{
		StateT.text = LocalizeArdor.GetUIString("WORLDMAP_MULTI", "UI_ST");
		ProtoData.MultiDungeonInfo[] multiAct 	= MultiDungeonProto.GetWeekMultiDGsInfo();
		
		CreateItem( multiAct.Length );
		
		for (byte multiCell = 0; multiCell < multiAct.Length; multiCell ++ )
		{
			ProtoData.MultiDungeonInfo info = ProtoData.MultiDungeonProto.GetWeekMultiDGInfo(multiAct[multiCell].m_ActNo, false);
			
			m_StateItem[multiCell].MultiIconSet( multiCell , info );
			m_StateItem[multiCell].clickFunc = OnClickMultiDG;
			NGUITools.SetActive( m_StateItem[multiCell].gameObject, true );
		}
		NGUITools.SetActive( MultiRewardGroup.Parent, true );

		m_nSelectIdx = 0;
		OnClickMultiDG(m_nSelectIdx);

		okfunc = GotoMultiParty;

		NGUITools.SetActive (this.gameObject, true);

		TweenPlay();
	}
	
	/// <summary>
	/// Hides the boss difficulty toggles and shows the single reward group. Everything in the group
	/// is hidden first, so a missing reward row leaves it empty; that early return also leaves
	/// InfoDesc holding the previous act's text.
	/// </summary>
	void MultiRewardSet( int actID )
	{
		NGUITools.SetActive( MultiRewardGroup.Parent , true );
		NGUITools.SetActive( BossRewards[0].Toggle.gameObject , false );
		NGUITools.SetActive( BossRewards[1].Toggle.gameObject , false );


		TownInvenSummonIcon rewardSummon 	= MultiRewardGroup.RewardSummon;
		TownInvenItemIcon rewardItem 		= MultiRewardGroup.RewardItem;

		NGUITools.SetActive( rewardSummon.gameObject , false);
		NGUITools.SetActive( rewardItem.gameObject , false);
		NGUITools.SetActive( MultiRewardGroup.RewardIconBack.gameObject , false);
		NGUITools.SetActive( MultiRewardGroup.RewardIcon.gameObject , false);
		NGUITools.SetActive( MultiRewardGroup.InfoValue.gameObject , false);


		ProtoData.MultiDungeonInfo info = ProtoData.MultiDungeonProto.GetWeekMultiDGInfo(actID, false);
		RWDListProtoInfo rwdInfo = RWDListProto.GetInfo(info.m_Reward);
		
		if( rwdInfo == null)
		{
			return;
		}

		if( rwdInfo.m_Type == eRewardType.Summons )
		{
			ProtoData.SummonsProtoInfo smsInfo 	= ProtoData.SummonsProto.GetSummonsInfo(rwdInfo.m_VLID);
			ZenriMex.Summons summons			= new ZenriMex.Summons( new ZenriMex.SummonsInfo(){ m_KindID = smsInfo.ID });
			
			rewardSummon.SummonIconSet( summons , -1 , true );
			NGUITools.SetActive( rewardSummon.gameObject , true);
		}
		else if( rwdInfo.m_Type == eRewardType.Item )
		{
			ProtoData.ItemProtoInfo itemInfo	= ProtoData.ItemProto.GetItemInfo(rwdInfo.m_VLID);
			ZenriMex.Item item					= new ZenriMex.Item (new ZenriMex.ItemInfo(){ m_KindID = itemInfo.m_ID });
			rewardItem.ItemIconSet ( item , 0 , string.Empty );
			NGUITools.SetActive( rewardItem.gameObject , true);

		}
		else
		{
			MultiRewardGroup.RewardIcon.atlas	= UIDataMgr.Instance.GetStoreAtlas();
			MultiRewardGroup.InfoValue.text 		= "x " + rwdInfo.m_Count.ToString();
			switch ( rwdInfo.m_Type )
			{
			case ZenriMex.eRewardType.Gold:
				MultiRewardGroup.RewardIcon.spriteName = "Icon_GoldStore01";
				break;
			case ZenriMex.eRewardType.Cash:
				MultiRewardGroup.RewardIcon.spriteName = "Icon_Crown01";
				break;
			case ZenriMex.eRewardType.Mana:
				MultiRewardGroup.RewardIcon.spriteName = "item_token";
				break;
			case ZenriMex.eRewardType.Ticket:
				MultiRewardGroup.RewardIcon.spriteName = "item_tickets";
				break;
			case ZenriMex.eRewardType.ExpMulti:
				MultiRewardGroup.RewardIcon.spriteName = "icon_buff_exp";
				break;
			case ZenriMex.eRewardType.GoldMulti:
				MultiRewardGroup.RewardIcon.spriteName = "icon_buff_gold";
				break;
			case ZenriMex.eRewardType.StackItem:
				// For stack items m_VLID holds the stack-item kind, not an item ID.
				switch ((ZenriMex.eStackItemType)rwdInfo.m_VLID)
				{
				case ZenriMex.eStackItemType.Potion:
					MultiRewardGroup.RewardIcon.spriteName = "item_portion02";
					break;
				case ZenriMex.eStackItemType.ResScroll:
					MultiRewardGroup.RewardIcon.spriteName = "item_quest01";
					break;
				case ZenriMex.eStackItemType.PartyResScroll:
					MultiRewardGroup.RewardIcon.spriteName = "item_quest02";
					break;
				}
				break;
			}

			NGUITools.SetActive(MultiRewardGroup.RewardIconBack.gameObject, true);
			NGUITools.SetActive(MultiRewardGroup.RewardIcon.gameObject, true);
			NGUITools.SetActive(MultiRewardGroup.InfoValue.gameObject, true);
		}
		
		MultiRewardGroup.InfoDesc.text = info.m_ActDesc;
	}
	
	/// <summary>
	/// Returns false if any row already has this group. CreateItem resets every row's groupIdx to
	/// -1 before a refill, so values left over from an earlier opening do not block a group.
	/// </summary>
	bool OverLapCheck( int groupID )
	{
		for (byte in_ = 0; in_ < m_StateItem.Count; in_++) 
		{
			if( m_StateItem[in_].groupIdx == groupID )
			{
				return false;
			}
		}

		return true;
	}
	
	/// <summary>
	/// Clears every text and element sprite first, so calling this with no argument or null leaves
	/// a blank panel.
	/// </summary>
	public void BossInfoSet( ProtoData.MonsterProtoInfo bossInfo = null )
	{
		BossT.text		= string.Empty;
		AttriT.text		= string.Empty;
		SkillT.text		= string.Empty;
		Desc_1T.text 	= string.Empty;
		Desc_2T.text	= string.Empty;
		
		for(byte i=0; i<AttriSprite.Length; i++)
		{
			NGUITools.SetActive( AttriSprite[i].gameObject , false);
		}
		
		if( bossInfo == null)
		{
			return;
		}
		
		ProtoData.SummonsProtoInfo bossSms		= ProtoData.SummonsProto.GetSummonsInfo( bossInfo.m_SummonsNum );
		// Uses skill entry 1 of this boss, and its ActiveSkill1, for the skill name and
		// description.
		ProtoData.BossSkillInfo bossActSkill	= ProtoData.BossSkillProto.GetBossSkillInfo( bossInfo.m_ID , 1 );
		ProtoData.SkillProtoInfo skinInfo		= ProtoData.SummonsSkillProto.GetInfo( bossActSkill.m_ActiveSkill1 );
		
		if( bossSms != null)
		{
			BossT.text = bossSms.Name;
		}
		else
		{
			BossT.text = string.Empty;
		}
		
		switch ( bossInfo.m_MonElement )
		{
		case (int)ZenriMex.eElementType.Water:
			AttriT.text = LocalizeArdor.GetUIString("WATER", "UI_ST");
			break;
		case (int)ZenriMex.eElementType.Fire:
			AttriT.text = LocalizeArdor.GetUIString("FIRE", "UI_ST");
			break;
		case (int)ZenriMex.eElementType.Air:
			AttriT.text = LocalizeArdor.GetUIString("WIND", "UI_ST");
			break;
		case (int)ZenriMex.eElementType.Earth:
			AttriT.text = LocalizeArdor.GetUIString("LAND", "UI_ST");
			break;
		case (int)ZenriMex.eElementType.Dark:
			AttriT.text = LocalizeArdor.GetUIString("DARK", "UI_ST");
			break;
		case (int)ZenriMex.eElementType.Light:
			AttriT.text = LocalizeArdor.GetUIString("LIGHT", "UI_ST");
			break;
		}
		
		// Element values start at 1 and map to AttriSprite[value - 1]. Element 3 shows the third
		// sprite, so the sprites must be ordered like the element values; 0 shows none.
		if( bossInfo.m_MonElement > 0 )
		{
			NGUITools.SetActive( AttriSprite[ bossInfo.m_MonElement - 1].gameObject , true );
		}
		
		SkillT.text		= skinInfo.m_Name;
		Desc_1T.text	= skinInfo.m_Desc;
		// The table text stores line breaks as a backslash followed by n, and these are turned
		// into real newlines here.
		Desc_2T.text	= bossInfo.m_MonDescST.Replace("\\n" , "\n");
		
		m_BossID		= bossInfo.m_ID;
		
		// Boss3DFunc gets the current 3D group and returns the one to keep, which is stored back
		// on the state machine so ExitFunc can deactivate it.
		var old3DGroup = UIStateMachine.StaticUIMachine.m_UI3DGroup;
		var new3DGroup = SingletonUtil<CommonUI3DMgr>.Instance.Boss3DFunc( old3DGroup , m_BossID , TopLeftTrans , BottomRightTrans , null , 0.3f );
		UIStateMachine.StaticUIMachine.m_UI3DGroup = new3DGroup;
	}
	#endregion
	
	#region Event
	/// <summary>
	/// Pools the row items: it creates children only when the pool is smaller than count and never
	/// destroys any. For count 3 with 5 pooled rows, rows 0 to 2 have their idx, tableIdx and
	/// groupIdx reset to -1, and rows 3 to 4 are only repositioned. Every row is placed 130 units
	/// apart on x and hidden; callers show only the rows they fill.
	/// </summary>
	void CreateItem( int count )
	{
		for (int i = 0; i < count; i++)
		{
			if( m_StateItem.Count <= i )
			{
				InWorldStateItem item		= NGUITools.AddChild (StateGrid.gameObject, StateItem).GetComponent<InWorldStateItem>();
				
				m_StateItem.Add ( item );
			}
			
			m_StateItem[i].idx				= -1;
			m_StateItem[i].tableIdx 		= -1;
			m_StateItem[i].groupIdx			= -1;
			m_StateItem[i].transform.localPosition	= new Vector3 ( i*130,0,0 );
			NGUITools.SetActive( m_StateItem[i].gameObject, false );
		}
		
		if( m_StateItem.Count >= count)
		{
			for (int i = count; i < m_StateItem.Count; i++)
			{
				m_StateItem[i].transform.localPosition	= new Vector3 ( i*130 , 0 , 0 );
				NGUITools.SetActive ( m_StateItem[i].gameObject , false );
			}
		}
	}
	
	/// <summary>
	/// Moves the Select highlight from the old row to the new one, then reads the row's tableIdx as
	/// the boss act ID. The panel shows that act's first monster, and the rewards come from that
	/// act's group.
	/// </summary>
	void OnClickBossDG(int idx)
	{
		if( idx == -1) return;
		if( m_nSelectIdx > -1 )
		{
			NGUITools.SetActive( m_StateItem[m_nSelectIdx].Select.gameObject, false );
		}
		m_nSelectIdx	= idx;
		NGUITools.SetActive( m_StateItem[idx].Select.gameObject, true );
		
		int actID				= m_StateItem[m_nSelectIdx].tableIdx;
		int groupID				= m_StateItem[m_nSelectIdx].groupIdx;
		ProtoData.BossBTLInfo actInfo		= ProtoData.BossBTLProto.GetBossBTLInfo(actID);
		ProtoData.MonsterProtoInfo monInfo	= ProtoData.MonsterProto.GetMosterInfo( actInfo.m_Monster1No );
		BossInfoSet( monInfo );
		BossRewardSet( actInfo.m_ID );
	}

	void OnClickMultiDG(int idx)
	{
		if( idx == -1) return;
		if( m_nSelectIdx > -1 )
		{
			NGUITools.SetActive( m_StateItem[m_nSelectIdx].Select.gameObject, false );
		}
		m_nSelectIdx	= idx;
		NGUITools.SetActive( m_StateItem[m_nSelectIdx].Select.gameObject, true );

		int actID		= m_StateItem[m_nSelectIdx].tableIdx;
		int groupID		= m_StateItem[m_nSelectIdx].groupIdx;

		// A multiplayer act keeps its boss in MultiDGGenProto, so the monster is found from the
		// act ID there instead of from the act row.
		int monID		= ProtoData.MultiDGGenProto.GetBossMonsterID( actID );
		ProtoData.MonsterProtoInfo monInfo	= ProtoData.MonsterProto.GetMosterInfo( monID );
		BossInfoSet( monInfo );
		MultiRewardSet( actID );
	}
	#endregion
	
	/// <summary>
	/// Toggle 0 means Easy and toggle 1 means Hard; Easy is checked first, so it wins if both read
	/// as on.
	/// </summary>
	void SelectLevel()
	{
		if ( BossRewards[0].Toggle.value )
		{
			m_bEasy =  true;
			return;
		}
		
		if ( BossRewards[1].Toggle.value )
		{
			m_bEasy = false;
			return;
		}
	}

	#region Tween
	void TweenReset()
	{
		if ( m_tweener == null )
		{
			m_tweener = GetComponentsInChildren<UITweener>();
		}
		for ( int i = 0; i < m_tweener.Length; ++i)
		{
			m_tweener[i].ResetToBeginning();
		}
	}
	
	void TweenPlay()
	{
		if ( m_tweener == null )
		{
			m_tweener = GetComponentsInChildren<UITweener>();
		}
		for ( int i = 0; i < m_tweener.Length; ++i)
		{
			m_tweener[i].PlayForward();
		}
	}
	
	/// <summary>
	/// Each tween calls TweenReset once it has played back to its start. EventDelegate.Set replaces
	/// any earlier onFinished handlers rather than adding to them.
	/// </summary>
	void TweenReverse()
	{
		if ( m_tweener == null )
		{
			m_tweener = GetComponentsInChildren<UITweener>();
		}
		for ( int i = 0; i < m_tweener.Length; ++i)
		{
			EventDelegate.Set( m_tweener[i].onFinished , TweenReset );
			m_tweener[i].PlayReverse();
		}
	}
	#endregion
	
	#region Button
	
	public void OkBtnFunc()
	{
		if( okfunc != null )	okfunc();
	}

	public void CancelBtnFunc()
	{
		ExitFunc();
	}

	/// <summary>
	/// The act must be open on Easy and the user's current mana must cover m_NeedMP. If either
	/// check fails, a failure popup explains which one and the room stays open.
	/// </summary>
	void GotoMultiParty()
	{
		int actID	= m_StateItem[m_nSelectIdx].tableIdx;
		
		var user = ZenriMex.ZenriMexMgr.MyUser;
		var actInfo = ProtoData.MultiDungeonProto.GetWeekMultiDGInfo(actID, false);
		
		var popup = new CommonPopUp.PopupSet();
		
		if ( user.clearedAct.IsOpenMultiAct((short)actInfo.m_ActNo, eGameDifficultyType.Easy) )
		{
			if (user.mana.CurMana < actInfo.m_NeedMP)
			{
				popup.NullSet();
				popup.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
				popup.TitleText = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL", "UI_ST");
				var tx = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_MANA", "UI_ST");
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popup, tx);
				return;
			}
		}
		else
		{
			popup.NullSet();
			popup.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
			popup.TitleText = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL", "UI_ST");
			var tx = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_TXT", "UI_ST");
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popup, tx);
			return;
		}

		// ExitFunc still fires cancelfunc once; clearing it afterwards stops that callback from
		// running on later closes.
		ExitFunc ();
		int groupID	= m_StateItem[m_nSelectIdx].tableIdx;
		cancelfunc		= null;
	}
	
	/// <summary>
	/// The same gate as GotoMultiParty, but the unlock check uses the act's group and the cost
	/// check uses tickets against m_NeedTicket.
	/// </summary>
	void GotoBossParty()
	{
		int actID	= m_StateItem[m_nSelectIdx].tableIdx;
		
		var user = ZenriMex.ZenriMexMgr.MyUser;
		var actInfo = ProtoData.BossBTLProto.GetBossBTLInfo(actID);
		
		var popup = new CommonPopUp.PopupSet();
		
		if ( user.clearedAct.IsOpenBossAct((short)actInfo.m_Group, eGameDifficultyType.Easy) )
		{
			if (user.mana.CurTicket < actInfo.m_NeedTicket)
			{
				popup.NullSet();
				popup.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
				popup.TitleText = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL", "UI_ST");
				var tx = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_TICKET", "UI_ST");
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popup, tx);
				return;
			}
		}
		else
		{
			popup.NullSet();
			popup.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
			popup.TitleText = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL", "UI_ST");
			var tx = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_TXT", "UI_ST");
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popup, tx);
			return;
		}
		
		int groupID = m_StateItem[m_nSelectIdx].groupIdx;
		
		ProtoData.BossBTLInfo[] bossGroup		= ProtoData.BossBTLProto.GetBossGroupInfo(groupID);
		// Stops at the first group entry whose m_Type equals the difficulty chosen with the
		// toggles.
		for (byte i = 0; i < bossGroup.Length; i++)
		{
			if ( m_bEasy )
			{
				if( bossGroup[i].m_Type == (byte)ZenriMex.eGameDifficultyType.Easy)
				{
					break;
				}
			}
			else
			{
				if( bossGroup[i].m_Type == (byte)ZenriMex.eGameDifficultyType.Hard)
				{
					break;
				}
			}
		}
	
		ExitFunc();
		cancelfunc		= null;
	}
	#endregion
	
	public void Cancel()
	{
		ExitFunc();
	}
	
	/// <summary>
	/// The order matters: cancelfunc runs while the room is still active, then the tweens are
	/// rewound so the next TweenPlay starts from the beginning.
	/// </summary>
	public void ExitFunc()
	{
		if( cancelfunc != null )		cancelfunc();
		TweenReset();
		SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc( UIStateMachine.StaticUIMachine.m_UI3DGroup );
		NGUITools.SetActive (this.gameObject, false);
	}
}

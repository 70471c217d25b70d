/*
 * Shows the player's weekly PVE ranking, a scrolling list of PVE acts and the rewards for the
 * selected act. ShowWindow calls the delegate that Awake registers, which is SetPveMyInfo.
 * SetPveMyInfo fills the rank labels, groups friends by PVE stage, lays out five reused rows and
 * starts a coroutine that refreshes the time and ticket labels every second. While the list
 * scrolls, WrapContent moves rows that leave the view to the other end and binds them to new act
 * numbers. Picking a row sets m_nBID and refills the reward slots; the close handlers stop the
 * coroutine and remove the window from the UI path.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using ProtoData;
using ZenriMex;
using SmoothMoves;
using UnityEngine;

public class InAdventurePveUI : GUIPopupWindow
{
	/// <summary>
	/// Number of row objects actually created; WrapContent reuses these rows rather than making one
	/// per act.
	/// </summary>
	private const int MAX_SCROLL_ITEM = 5;
	/// <summary>
	/// Static, so it is shared by every instance; SetPveMyInfo recomputes it, clamped to
	/// 1..MAX_OVER_SCORLL.
	/// </summary>
	public static int m_OverScrollViewCount = MAX_OVER_SCORLL;
	private const int MAX_OVER_SCORLL = 11;

	/// <summary>
	/// Values 0..4 index m_PveReward; CLEAR_REWARD_1..3 match m_aPveReward[0..2] of the act's
	/// proto.
	/// </summary>
	public enum PVE_REWARD
	{
		CHALLENGE_REWARD,
		CLEAR_REWARD_1,
		CLEAR_REWARD_2,
		CLEAR_REWARD_3,
		RESET_REWARD,
		END_REWARD
	}
	[System.Serializable]
	public struct ETC_Icon
	{
		public GameObject   m_Parent;
		public UISprite		m_Icon;
		public UILabel		m_Info;
	}
	[System.Serializable]
	public struct RewardInfo
	{
		public GameObject 		   m_Parent;
		public TownInvenSummonIcon m_SummonIcon;
		public TownInvenItemIcon   m_ItemIcon;
		public ETC_Icon			   m_EtcIcon;
		public GameObject m_CompleteSprite;
	}
	/// <summary>
	/// Needs at least RESET_REWARD + 1 entries, because SetRefreshActNode indexes up to that slot.
	/// </summary>
	public RewardInfo[]   m_PveReward;
	public UILabel        m_LabelRemainTime;
	public UILabel		  m_LabelMyRank;
	public UISprite 	  m_SpriteMyGrade;
	public UILabel		  m_LabelTicket;
	public UIButton 	  m_BtnReward;
	public UIButton 	  m_BtnRewardView;

	/// <summary>
	/// One shared builder for label text; every user clears it before appending.
	/// </summary>
	StringBuilder m_txt = new StringBuilder();

	DateTime      RefreshDate;

	public InGameBtnBinding m_BtnRankInfo;
	public InGameBtnBinding m_BtnRewardInfo;
	[System.Serializable]
	public class RankCallIcon
	{
		public GameObject m_Parent;
		public UILabel	  m_Rank;
		public UISprite   m_Icon;
		public UILabel	  m_NickName;
	}
	public GameObject m_RankDetailObject;
	public GameObject m_RewardDetailObject;
	public UISprite   m_DetailObjectBG;
	public InAdventurePveUserInfo m_UserInfo;
	public UIPanel m_RankParent;
	List<InAdventurePveItem> m_Item;
	public GameObject  m_ItemObject;
	public UIScrollView m_Scroll;
	public UIGrid m_Grid;
	public int   m_CreateCnt = 1;
	public float m_CellW;
	public float m_CellH;
	public GameObject   m_CallIcon;
	public GameObject   m_CallParent;
	List<InAdventureRankCallIcon> m_RankCalls = new List<InAdventureRankCallIcon>();


	/// <summary>
	/// The first m_CallHCount rank icons go in a column at x = m_CallStartW and the rest in a
	/// column at x = m_CallW, each one m_CallH lower. With the defaults, icon 13 sits at (410, 300
	/// - 60) = (410, 240).
	/// </summary>
	public int   m_CallHCount = 12;
	public float m_CallStartW = -2;
	public float m_CallStartH = 300;
	public float m_CallW	  = 410;
	public float m_CallH	  = 60;

	/// <summary>
	/// WrapContent binds rows only to act numbers between m_nMinID and m_nMaxID - 1, unless the two
	/// are equal.
	/// </summary>
	int m_nMinID;
	int m_nMaxID;
	int m_nTopID;
	int m_nBottomID;

	int m_nPageNoTop;
	int m_nPageNoBottom;

	/// <summary>
	/// Act reached from the player's best stage; it sets the first selection and whether the reset
	/// reward shows as completed.
	/// </summary>
	int m_nCurrentAct;

	/// <summary>
	/// -1 means no row is selected; the detail reward popups do nothing until a row is picked.
	/// </summary>
	int m_nBID = -1;										// 클릭된 PVE ID
	/// <summary>
	/// Filled on each SetPveMyInfo call, keyed by the friend's PveStateNo, with each list sorted by
	/// most recent clear first.
	/// </summary>
	public Dictionary<short, List<Friend>> m_PveFriendMap = new Dictionary<short, List<Friend>>();	// 랭크 버튼 완료자

	/// <summary>
	/// Registers SetPveMyInfo in the InAdventurePveUI slot so ShowWindow can reach it by type.
	/// Without a state machine it returns before base.Awake.
	/// </summary>
	protected void Awake()
	{
		if(UIStateMachine.StaticUIMachine == null) return;

		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon.transform, transform);
		deleCall[(int)UIStateMachine.eCallPopupFuncType.InAdventurePveUI] = new deleCallFunc(SetPveMyInfo);

		base.Awake();
	}

	public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0f)
	{
		// The window is shown before its content is filled.
		base.ShowWindow(null, null);

		// type must index a slot that holds a delegate; this class fills only the InAdventurePveUI
		// slot.
		deleCall[type]( arg1, arg2, arg3 );
		// Registers CloseFunc as this window's close handler in the UI path.
		UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseFunc);
	}

	/// <summary>
	/// Passes -1 for every slot first so it hides all icons, leaving slots empty when this act has
	/// no reward for them.
	/// </summary>
	public void SetRefreshActNode(int ActNum)
	{
		for(byte RewardIdx = 0; RewardIdx < m_PveReward.Length; ++RewardIdx)
			SetRewardInfo(m_PveReward[RewardIdx], -1, false);

		ProtoData.PveGenProtoInfo PveInfo = ProtoData.PveGenProto.GetPveProtoInfo(ActNum);

		int AchieveID = PveInfo.m_AchievementID;
		// An AchievementID of 0 means the act has no challenge reward; its completion mark comes
		// from isPveAchievement.
		if(AchieveID != 0) 
			SetRewardInfo(m_PveReward[(int)PVE_REWARD.CHALLENGE_REWARD], ProtoData.AQListProto.GetInfo( AchieveID ).m_RewarID, isPveAchievement(AchieveID));

		// Idx covers slots 1..3 while PveIdx covers m_aPveReward[0..2]; entries equal to 0 are
		// skipped.
		for(int Idx = (int)PVE_REWARD.CLEAR_REWARD_1, PveIdx = 0; Idx <= (int)PVE_REWARD.CLEAR_REWARD_3; ++Idx, ++PveIdx)
		{
			if(PveInfo.m_aPveReward[PveIdx] != 0)
				SetRewardInfo(m_PveReward[Idx], PveInfo.m_aPveReward[PveIdx], false);
		}
		
		bool bReseted = true;		//완료여부 마크 셋팅
		// Hides the mark for acts at or above the current one that are inside the proto list. With
		// current act 4 and 10 acts, act 2 shows the mark and act 4 does not; an act ≥ 10 always
		// shows it.
		if(ActNum < ProtoData.PveGenProto.GetPveProtoListCount() && ActNum >= m_nCurrentAct)	//최신 클리어한 PVE이면 완료마크 표시 안함
			bReseted = false;
		
		SetRewardInfo(m_PveReward[(int)PVE_REWARD.RESET_REWARD], PveInfo.m_ResetReward, bReseted);
	}

	/// <summary>
	/// True if the achievement is already in the completed set, or if its in-progress entry is
	/// flagged complete.
	/// </summary>
	public static bool isPveAchievement(int aqID)
	{
		QuestMgr questMgr = ZenriMexMgr.MyUser.questMgr;
		
		//달성여부 완료되어있으면 리턴
		if (questMgr.isCompleteAchivement(aqID)) { return true; }
		
		//진행중인 Achivement 검색해서 완료상태면 리턴
		Achievements achieve = questMgr.GetAchievement(aqID);
		if (achieve != null && achieve.isComplete) { return true; }

		return false;                  
	}

	public void SetPveMyInfo(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		// Does nothing when no client mode is set.
		if(ZenriMexMgr.ModeID == ClientMode.None) return;

		m_UserInfo.SetUserInfo();
		// 정보 셋팅이 끝나기 전 리랭크를 하였을 때, 날라오는 PVE Info들이 갱신되는 경우 
		if(UIStateMachine.StaticUIMachine.TownUI.m_bOpenPveMainUI) return;

		User MyUser = ZenriMexMgr.MyUser;		
		// Rebuilt on every call so that friends who changed stage don't stay under their old
		// stage.
		m_PveFriendMap.Clear();

		PVE pvePlayInfo			= MyUser.PVEInfo;
		bool CanRecvReward		= pvePlayInfo.CanRecvReward;
		int TotalUser			= pvePlayInfo.TotalUser;
		long RefreshTick		= pvePlayInfo.CurrWeekEndTick;
		PVERankingInfo MyInfo   = pvePlayInfo.MyPVERank;
		// A Ranking of 0 is read as "has not played this week".
		bool	NotPlayed		= MyInfo.Ranking == 0 ? true : false;

		// The claim button and the view button are never shown together.
		if(pvePlayInfo.CanRecvReward)
		{
			NGUITools.SetActive(m_BtnReward.gameObject, 	true);
			NGUITools.SetActive(m_BtnRewardView.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(m_BtnReward.gameObject, 	false);
			NGUITools.SetActive(m_BtnRewardView.gameObject, true);
		}

		RefreshDate = new DateTime(RefreshTick);

		string  RankGradeSpr;
		string  Percent;
		string  RankPercent;
		string  Rank;
		float   fRate = 0;

		CommFunc.RankNGUIData(MyInfo.Ranking, TotalUser, false, out fRate , out RankGradeSpr, out Percent, out RankPercent, out Rank);

		m_txt.Remove(0,m_txt.Length);
		// A rank of 0 is not above 10, so it reaches the NotPlayed branch. Ranks 1..10 show only
		// Percent; ranks above 10 also show RankPercent in brackets.
		if(MyInfo.Ranking > 10)
			 m_txt.AppendFormat("{0}({1})", Percent, RankPercent);
		else if(NotPlayed)	
			m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("UI_PVE_NOT_PLAYED", "UI_ST"));
		else
			m_txt.AppendFormat("{0}", Percent);

		m_LabelMyRank.text = m_txt.ToString();
		m_SpriteMyGrade.spriteName = RankGradeSpr;

		m_BtnRankInfo.m_PressFunc 	= DetailRankInfo;
		m_BtnRewardInfo.m_PressFunc = DetailRewardInfo;


		short BestScoreID = MyInfo.StageNo;

		int PveCnt 			= ProtoData.PveGenProto.GetPveProtoListCount();
		m_nCurrentAct 		= ProtoData.PveGenProto.GetCurrentAct(BestScoreID);
		// Counts acts left after the current one, clamped to 1..11. With 20 acts and current 5 it
		// is 11; with 8 and 5 it is 3; with current equal to the count it is 1.
		m_OverScrollViewCount = System.Math.Min(MAX_OVER_SCORLL, System.Math.Max(1, PveCnt - m_nCurrentAct));


		Dictionary<UInt64, Friend> Friends = MyUser.friendlist.NowFriends;
		foreach(var item in Friends)
		{
			Friend fr = item.Value;
			// Friends with stage 0 are left out of the map.
			if(fr.PveStateNo == 0) continue;

			List<Friend> listFriends = null;

			if(m_PveFriendMap.TryGetValue(fr.PveStateNo, out listFriends))
				listFriends.Add(fr);
			else
			{
				listFriends = new List<Friend>();
				listFriends.Add(fr);
				m_PveFriendMap.Add(fr.PveStateNo, listFriends);
			}
		}

		foreach(var item in m_PveFriendMap)
		{
			List<Friend> listFriends = item.Value;
			// Compares fr2 to fr1, so the list sorts by descending PVEClearTime, newest first.
			listFriends.Sort( (Friend fr1, Friend fr2) => { return fr2.PVEClearTime.CompareTo( fr1.PVEClearTime ); } );
		}

		ProtoData.PveGenProtoInfo PveInfo = ProtoData.PveGenProto.GetPveProtoInfo(m_nCurrentAct);
		int AchieveID = PveInfo.m_AchievementID;

		// The current act's status is copied into every row's isCompleted, whatever act the row
		// shows later.
		bool AchieveStatus = isPveAchievement(AchieveID);
		
		m_CreateCnt = MAX_SCROLL_ITEM;
		// Rows are created only on the first call; later calls reuse them.
		if(m_Item == null)
			m_Item 	= CreateItem<InAdventurePveItem>(m_CreateCnt, m_ItemObject, m_Grid.gameObject);

		// Upper bound of act numbers that WrapContent may bind.
		m_nMaxID = m_nCurrentAct + m_OverScrollViewCount;

		for(byte i = 0; i < m_Item.Count; i++)
		{
			// Rows stack downward by m_CellH and first bind to list ids 0..4.
			m_Item[i].transform.localPosition = new Vector3(0f, -m_CellH * i, 0f);
			m_Item[i].m_ClickFunc             = SelectPveItem;
			m_Item[i].isCompleted		 	  = AchieveStatus;
			NGUITools.SetActive(m_Item[i].gameObject, true);

			UpdateItem(i, i);
		}

		CommFunc.UIScrollViewSmoothMove(m_Scroll, 140, MAX_SCROLL_ITEM, m_nMaxID);
		// Turns the grid off so it doesn't re-lay rows that WrapContent places by hand.
		m_Grid.enabled 			    = false;
		// Every clip movement of the panel reruns WrapContent.
		m_Scroll.panel.onClipMove   = OnMove;

		m_Scroll.ResetPosition();

		int TotalShowItem    = 3;	// 현재 보여지는 아이템 개 수 (4번째)
		int PosItemPageNum   = 1;

		// Acts near the start push the scroll target down. Current act 1 gives 1 + (3 - 1) = 3;
		// current act 5 leaves it at 1.
		if(m_nCurrentAct < TotalShowItem)
			PosItemPageNum += TotalShowItem - m_nCurrentAct;


		// Springs the panel to y = m_CellH × (m_OverScrollViewCount - PosItemPageNum) with a very
		// large strength. Only this path calls RetargetingItem, so without it no row is selected
		// automatically.
		if(m_OverScrollViewCount > PosItemPageNum)
			SpringPanel.Begin(m_Scroll.gameObject, new Vector3(m_Item[0].transform.position.x, m_CellH * (m_OverScrollViewCount - PosItemPageNum), 0f), float.MaxValue).onFinished = RetargetingItem;

		// Stopping first keeps repeated opens from running two label loops.
		StopCoroutine("UpdateLabel");
		StartCoroutine("UpdateLabel");
	}

	/// <summary>
	/// Rebinds rows at the new scroll position before selecting, so a row showing the current act
	/// can be found.
	/// </summary>
	void RetargetingItem()
	{
		WrapContent();
		SelectPveItem(m_nCurrentAct);
	}

	void SelectPveItem(int PveID)
	{
		// Ids of 0 or less are ignored, so the row bound to list id 0 can't be selected.
		if(PveID <= 0) return;

		if(m_nBID > -1)
		{
			// Clears the highlight on the previously chosen row, if a row still shows it.
			int index = m_Item.FindIndex(x=>x.m_PveID == m_nBID);
			if(index > -1)	NGUITools.SetActive(m_Item[index].m_Select.gameObject, false);
		}
		int sel = m_Item.FindIndex(x=>x.m_PveID == PveID);
		// If no row shows PveID, m_nBID and the reward slots stay unchanged.
		if(sel > -1) 
		{
			m_nBID = PveID;
			NGUITools.SetActive(m_Item[sel].m_Select.gameObject, true);
			SetRefreshActNode(PveID);
		}
	}

	public void RewardView()
	{
		UIStateMachine.ShowPopup("InAdventureRankRewardView", UIStateMachine.StaticUIMachine.root.transform, (int)UIStateMachine.eCallPopupFuncType.InAdventureRankRewardView_PVE, m_RankParent, null);
	}

	/// <summary>
	/// Returns null when no friend is on that stage.
	/// </summary>
	public List<Friend> GetExistFriends(short PveID)
	{
		List<Friend> listFriends = null;
		if(m_PveFriendMap.TryGetValue(PveID, out listFriends))
			return listFriends;

		return null;
	}

	void OnMove(UIPanel panel)
	{
		WrapContent();
	}

	/// <summary>
	/// Rows sit at negative local y, so an act number is the absolute value of y / m_CellH. With
	/// m_CellH 100 and 5 rows, ColH is 250 and offset 500: a row 500 below the panel center moves
	/// up by 500. It then sits at y = -100, giving listID -1 and headID 1.
	/// </summary>
	void WrapContent()
	{
		UIPanel p = m_Scroll.panel;

		int PosOffset 	= Convert.ToInt32(m_CellH);

		int itemCnt = m_Item.Count;	// 스크롤 아이템 수


		float ColH  = (PosOffset * itemCnt) * 0.5f;

		// Converts the panel corners into the grid's local space so they compare directly with row
		// localPosition.
		Vector3[] corners = p.worldCorners;

		for(byte i = 0; i < 4; ++i)
		{
			Vector3 cor = corners[i];
			cor = m_Grid.transform.InverseTransformPoint(cor);
			corners[i] = cor;
		}

		// Corners 0 and 2 are opposite, so their midpoint is the panel center.
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		float offset   = ColH * 2f;

		for(int i = 0; i < itemCnt; ++i)
		{
			Transform t = m_Item[i].transform;

			float dely = t.localPosition.y - center.y;

			if(dely < -ColH)
			{
				Vector3 pos = t.localPosition;
				pos.y += offset;

				int listID = Mathf.RoundToInt(pos.y / PosOffset);
				int headID = Mathf.Abs(listID);

				// The row moves up only if the new act (-listID) is within min..max-1; otherwise
				// it stays put and keeps its old binding.
				if (m_nMinID == m_nMaxID || ( -listID >= m_nMinID && listID <= m_nMaxID - 1))
				{
					t.localPosition = pos;
		
					if(m_nTopID != headID)
					{
						m_nTopID = headID;

						// The bottom tracks top + row count only while that stays within m_nMaxID.
						if(m_nTopID + m_CreateCnt <= m_nMaxID)
							m_nBottomID = headID + m_CreateCnt;
					}

					UpdateItem(i, headID);
				}
			}
			else if(dely > ColH)
			{
				Vector3 pos = t.localPosition;
				pos.y -= offset;

				int listID = Mathf.RoundToInt(pos.y / PosOffset);
				int headID = Mathf.Abs(listID);
				// Moving down is allowed only for act numbers within min..max-1.
				if (m_nMinID == m_nMaxID || ( m_nMinID <= headID && headID <= m_nMaxID - 1))
				{
					t.localPosition = pos;

					if(m_nBottomID != headID)
					{
						m_nBottomID = headID;

						// The top follows bottom - row count only when that is not negative.
						if(m_nBottomID - m_CreateCnt >= 0)
							m_nTopID = m_nBottomID - m_CreateCnt;
					}

					UpdateItem(i, headID);
				}
			}
		}
	}

	/// <summary>
	/// Rebinds a reused row to another act through SetPveItem.
	/// </summary>
	void UpdateItem(int itemID, int listID)
	{
		m_Item[itemID].SetPveItem( listID );
	}

	/// <summary>
	/// Clones createItem Count times under parent and returns them inactive; the caller activates
	/// them.
	/// </summary>
	List<T> CreateItem<T>(int Count, GameObject createItem, GameObject parent) where T : Component
	{
		List<T> item = new List<T>();

		for(byte i = 0; i < Count; i++)
		{
			T mon = NGUITools.AddChild(parent, createItem).GetComponent(typeof(T)) as T;
			item.Add(mon);
		}

		for(int i = 0; i < Count; ++i)
		{
			item[i].transform.parent = parent.transform;

			T obj = item[i] as T;
			NGUITools.SetActive(obj.gameObject, false);
		}
		return item;
	}

	/// <summary>
	/// Hides all three icon types and the mark before the lookup, so an unknown index leaves the
	/// slot's parent active but empty. The completion mark can show only when the lookup succeeds.
	/// </summary>
	void SetRewardInfo(RewardInfo reward, int rewardIndex, bool bCompleted = false)
	{
		NGUITools.SetActive(reward.m_Parent, true);

		NGUITools.SetActive(reward.m_EtcIcon.m_Parent.gameObject, false);
		NGUITools.SetActive(reward.m_SummonIcon.gameObject, false);
		NGUITools.SetActive(reward.m_ItemIcon.gameObject, false);
		if(reward.m_CompleteSprite != null) NGUITools.SetActive(reward.m_CompleteSprite, false);

		RWDListProtoInfo RewardInfo = ProtoData.RWDListProto.GetInfo(rewardIndex);
		if(RewardInfo == null) return;
		
		if(reward.m_CompleteSprite != null)
		{
			if(bCompleted) NGUITools.SetActive(reward.m_CompleteSprite, true);
		}

		string bgSprite 	= string.Empty;
		string InfoSprite   = string.Empty;
		string Info			= string.Empty;
		UIAtlas _UIAtlas 	= new UIAtlas();
		string Name			= string.Empty;

		// Gives the sprite, atlas, name and info text that the default branch uses.
		CommFunc.SummonItemEtcNGUIDataInfo(RewardInfo.m_Type, RewardInfo.m_VLID, out bgSprite, out Info, out InfoSprite, out _UIAtlas, out Name);

		switch(RewardInfo.m_Type)
		{
		case eRewardType.Summons:
			SummonsProtoInfo ProtoSummonsInfo	= SummonsProto.GetSummonsInfo(RewardInfo.m_VLID);

			// Builds a temporary Summons that holds only the kind id, so the icon can draw it.
			Summons SummonInfo 					= new Summons( new SummonsInfo() 
			{ 
				m_KindID = ProtoSummonsInfo.ID,

			});

			reward.m_SummonIcon.SummonIconSet(SummonInfo, ProtoSummonsInfo.ID, true);
			NGUITools.SetActive(reward.m_SummonIcon.gameObject, true);

			break;
		case eRewardType.Item:
			ProtoData.ItemProtoInfo ProtoItemInfo = ProtoData.ItemProto.GetItemInfo(RewardInfo.m_VLID);

			Item ItemInfo = new Item( new ItemInfo() 
			{ 
				m_KindID = ProtoItemInfo.m_ID,

			});

			reward.m_ItemIcon.ItemIconSet(ItemInfo, ItemInfo.KindID, string.Empty);
			NGUITools.SetActive(reward.m_ItemIcon.gameObject, true);

			break;

		// Ticket rewards show their name; other types show the count, e.g. 3 becomes "x3".
		default:
			NGUITools.SetActive(reward.m_EtcIcon.m_Parent, true);
			reward.m_EtcIcon.m_Icon.atlas	 = _UIAtlas;
			reward.m_EtcIcon.m_Icon.spriteName = bgSprite;

			if(RewardInfo.m_Type == eRewardType.SummonsTkt || RewardInfo.m_Type == eRewardType.ItemTkt)
				reward.m_EtcIcon.m_Info.text = Name;
			else
			{
				m_txt.Remove(0,m_txt.Length);
				m_txt.AppendFormat("x{0}", RewardInfo.m_Count);
				reward.m_EtcIcon.m_Info.text = m_txt.ToString();
			}
			break;
		}
	}

	/// <summary>
	/// Runs every second until one of the close handlers stops it, or SetPveMyInfo restarts it.
	/// </summary>
	IEnumerator UpdateLabel()
	{
		while(true)
		{
			UpdateDateLabel();
			UpdateTicket();
			yield return new WaitForSeconds(1f);
		}
	}

	void UpdateDateLabel()
	{
		PVE pvePlayInfo = ZenriMexMgr.MyUser.PVEInfo;

		DateTime Now  = ServerTime.Now;
		DateTime dest = new DateTime(pvePlayInfo.CurrWeekEndTick);

		// Time left until the week's end tick, shown as days, hours and minutes, e.g. "(1d 5h
		// 30m)" with localized units.
		TimeSpan LeftTm = dest - Now;

		m_txt.Remove(0,m_txt.Length);
		m_txt.AppendFormat("({0}{1} {2}{3} {4}{5})"
		                   ,LeftTm.Days
		                   ,LocalizeArdor.GetUIString("TIME_DAY_UNIT", "UI_ST")
		                   ,LeftTm.Hours
		                   ,LocalizeArdor.GetUIString("TIME_HOUR_UNIT", "UI_ST")
		                   ,LeftTm.Minutes
		                   ,LocalizeArdor.GetUIString("TIME_MINUTE_UNIT", "UI_ST")
		                   );

		m_LabelRemainTime.text = m_txt.ToString();
	}

	void UpdateTicket()
	{
		User MyUser = ZenriMexMgr.MyUser;

		int CurTicket = MyUser.mana.CurTicket;

		m_LabelTicket.text = CurTicket.ToString();
	}

	/// <summary>
	/// Unlike GoToItemCloseFunc, it also reopens the InAdventure popup.
	/// </summary>
	public void CloseFunc()
	{
		UIStateMachine.StaticUIMachine.TownUI.UserInfo.UserInfoUpdate();
		
		StopCoroutine("UpdateLabel");
		UIStateMachine.ShowPopup("InAdventure", transform, -1);
		UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
		HideWindow(null);
	}

	public void GoToItemCloseFunc()
	{
		UIStateMachine.StaticUIMachine.TownUI.UserInfo.UserInfoUpdate();
		
		StopCoroutine("UpdateLabel");
		UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
		HideWindow(null);
	}

	/// <summary>
	/// Records PVE as m_RankBack after the rank popup is requested.
	/// </summary>
	public void OnClickRank()
	{
		UIStateMachine.StaticUIMachine.TownUI.UserInfo.UserInfoUpdate();

		UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
		HideWindow(null);

		UIStateMachine.ShowPopup("InAdventureRank", UIStateMachine.StaticUIMachine.rootPopupCommon_Child.transform,(int) UIStateMachine.eCallPopupFuncType.InAdventureRankView_SetFunc);
		cPersistData.Instance.m_RankBack = cPersistData.eRankBack.PVE;
	}

	/// <summary>
	/// When a reward is due it only shows the loading overlay and sends the request; no local state
	/// changes here.
	/// </summary>
	public void OnClickReward()
	{
		User me      = ZenriMexMgr.MyUser;
		PVE  pveInfo = me.PVEInfo;

		if(!pveInfo.CanRecvReward)	//이미 보상받았으면 
		{
			CommonPopUp.PopupSet ButtonSet = new CommonPopUp.PopupSet();
			ButtonSet.NullSet();
			ButtonSet.TitleText = LocalizeArdor.GetUIString("PVE_REWARD_COMPLETE", "UI_ST");										
			ButtonSet.LeftText  = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");	

			UIStateMachine.StaticUIMachine.TownUI.Popup.NormalPopupSet(ButtonSet, LocalizeArdor.GetUIString("REWARD_COMPLETE_INFO", "UI_ST"));
		}
		else
		{
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
			ArdorServerCaller.Instance.C2S_PVEReward();
		}
	}

	/// <summary>
	/// The rank icons are built once, one per PVE reward proto entry, and reused on later presses.
	/// </summary>
	void DetailRankInfo(bool bEnable)
	{
		if( m_RankCalls.Count == 0 )
		{
			List<PveRewardProtoInfo> pveRewardInfo = ProtoData.PvpPveRewardProto.PveInfo;
			for(byte i = 0; i < pveRewardInfo.Count; ++i)
			{
				m_RankCalls.Add( NGUITools.AddChild(m_CallParent, m_CallIcon.gameObject).GetComponent<InAdventureRankCallIcon>() );
				m_RankCalls[i].SetCallIcon( pveRewardInfo[i].m_Rank, false );

				if(i < m_CallHCount)
					m_RankCalls[i].transform.localPosition = new Vector3(m_CallStartW, m_CallStartH - (i * m_CallH), 0.0f);
				else
					m_RankCalls[i].transform.localPosition = new Vector3(m_CallW, m_CallStartH - ((i - m_CallHCount) * m_CallH), 0.0f);
			}
		}

		NGUITools.SetActive(m_RankDetailObject.gameObject, bEnable);
		m_DetailObjectBG.gameObject.SetActive(bEnable);
	}

	void DetailRewardInfo(bool bEnable)
	{
		NGUITools.SetActive(m_RewardDetailObject.gameObject, bEnable);
		m_DetailObjectBG.gameObject.SetActive(bEnable);
	}

	/// <summary>
	/// Both detail popups receive the reward kind and the selected act; they do nothing before a
	/// row is picked.
	/// </summary>
	public void ShowDetailChallengeRewardInfo()
	{
		if(m_nBID < 0) return;
		UIStateMachine.ShowPopup("InAdventurePveRewardList", 
		                         UIStateMachine.StaticUIMachine.root.transform, 
		                         (int) UIStateMachine.eCallPopupFuncType.InAdventurePveRewardList,
		                         m_RankParent, PVE_REWARD.CHALLENGE_REWARD, m_nBID);		
	}
	public void ShowDetailResetRewardInfo()
	{
		if(m_nBID < 0) return;
		UIStateMachine.ShowPopup("InAdventurePveRewardList", 
		                         UIStateMachine.StaticUIMachine.root.transform, 
		                         (int) UIStateMachine.eCallPopupFuncType.InAdventurePveRewardList,
		                         m_RankParent, PVE_REWARD.RESET_REWARD, m_nBID);		

	}
}

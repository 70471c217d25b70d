/*
 * Runs the PVP popup window: it shows league, rank, ladder and defence statistics, a recycled
 * scrolling list of PVP opponents, and buttons for rewards, re-find, deck setup and rank views.
 * Awake registers three view handlers in deleCall, and ShowWindow dispatches to one of them by its
 * type index. SetPVPView calls Init to clear labels and build the row pool once, fills the
 * statistics, asks the server for ranking or a new list, and binds rows to pvpInfo.targetList. As
 * the panel scrolls, WrapContent moves rows that leave the view to the other end and refills them
 * through UpdateItem. Update rebuilds both countdown labels every frame, and all text building
 * shares the m_txt builder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
using ProtoData;
using UnityEngine;


public class InAdventurePvpUI : GUIPopupWindow
{
	/// <summary>
	/// Chooses what SetPVPView refreshes; arg1 arrives as a boxed int and is cast to this type. All
	/// and PVPUserList run the same two steps, while UserInfo only refreshes the statistics.
	/// </summary>
	enum eUpdateType : int
	{
		All = 0,
		UserInfo,
		PVPUserList,
	}
	/// <summary>
	/// Holds the update type chosen by the most recent SetPVPView call.
	/// </summary>
	private eUpdateType m_eUpdate;
	
	
	public UILabel		m_LeagueTitle;				// 리그		
	public UILabel		m_LeagueTicket;				// 티켓		
	public UILabel		m_LeagueRemainT;			// 리그 남은 시간
	
	public UISprite		m_RankIcon;					// 순위 아이콘
	public UILabel		m_RankInfo;					// 순위 정보
	
	public UISprite[]	m_LadderIcon;				// 래더 아이콘
	public UILabel		m_LadderInfo;				// 래더 정보
	public UILabel		m_LadderWinRate;			// 래더 승률
	public UILabel		m_LadderERARate;			// 방어 승률
	public UILabel		m_ReFindInfo;				// 재탐색 남은 시간
	
	public InAdventurePvpHistoryUI		m_HistoryUI;
	
	public UIWidget		m_RankHelp;					//순위보상 관련 보상정보
	public UIButton		m_RewardBtn;				//보상 수령
	public UIButton		m_ViewBtn;					//시즌 상대 자동 진입
	public UIPanel		m_RankParent;				//보상 창 Depth 관련
	
	//리스트
	private		List<PVPBaseUserInfo>			m_List;		// 갱신 리스트
	/// <summary>
	/// Pool of m_CreateCnt row objects, created once in Init; each row is reused for whichever
	/// m_List entry its position maps to.
	/// </summary>
	private		List<InAdventurePvpItem>		m_Item;		// 출력 리스트
	
	public		GameObject				m_ItemObject;		// 생성 오브젝트
	
	public		UIScrollView			m_Scroll;			// 스크롤뷰
	public		UIGrid				m_Grid;				// 그리드
	public		float				m_CellW;			// 셀 폭
	public		float				m_CellH;			// 셀 높이
	
	/// <summary>
	/// Number of pooled rows; WrapContent also uses it as the index gap between m_nTopID and
	/// m_nBottomID.
	/// </summary>
	public		int				m_CreateCnt = 1;	// 생성 카운트
	
	/// <summary>
	/// m_nMinID and m_nMaxID bound the list indices, with m_nMaxID set to m_List.Count, so valid
	/// indices run from 0 to Count-1; m_nTopID and m_nBottomID track the indices at the top and
	/// bottom of the pool.
	/// </summary>
	private		int				m_nMinID;			// 최소 아이디
	private		int				m_nMaxID;			// 최대 아이디
	private		int				m_nTopID;			// 상단 아이디
	private		int				m_nBottomID;		// 하단 아이디
	
	/// <summary>
	/// Remaining re-find time stored as a DateTime built from a tick difference, so it can be
	/// formatted as HH:mm:ss.
	/// </summary>
	private DateTime m_RefreshDate;
	
	//랭킹 보상
	private readonly StringBuilder m_txt		= new StringBuilder();
	private readonly float[] GRADE_PERCENT		= new float[8]{1, 2, 5, 10,20,30,50,80};
	
	public GameObject		m_CallIcon;				//Call Icon Object
	public GameObject		m_CallParent;				//Call Icon Parent Object
	public int				m_CallHCount = 12;			//가로줄 개수
	public float			m_CallStartW = -2;			//출력 시작 트랜스폼 좌표 W
	public float			m_CallStartH = 300;			//출력 시작 트랜스폼 좌표 H
	public float			m_CallW = 410;				//두번째줄 출력 트랜스폼 좌표 W
	public float			m_CallH = 60;				//아이콘 세로길이
	/// <summary>
	/// Filled only on the first HelpIconInfo call, then reused.
	/// </summary>
	private List<InAdventureRankCallIcon>	m_RankCalls = new List<InAdventureRankCallIcon>();
	
	/// <summary>
	/// Handlers must be in deleCall before ShowWindow indexes into it; if no state machine exists,
	/// nothing is registered and the window is not moved under the common popup root.
	/// </summary>
	protected void Awake()
	{
		//=====================================
		// Data 초기화.
		//=====================================
		if (UIStateMachine.StaticUIMachine == null)
		{
			return;
		}
		
		deleCall[(int)UIStateMachine.eCallPopupFuncType.InAdventurePvpUI_SetView] 										= SetPVPView;
		deleCall[(int)UIStateMachine.eCallPopupFuncType.InAdventurePvpUI_HistoryView] 										= SetPVPHistoryView;
		deleCall[(int)UIStateMachine.eCallPopupFuncType.InAdventurePvpUI_PvpUserView] 										= SetPvpUserView;

		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon.transform,transform);
		base.Awake();
	}
	
	/// <summary>
	/// Runs the base show, then calls the handler stored at index type, passing the three arguments
	/// through; type must be one of the indices registered in Awake.
	/// </summary>
	public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null,float localPositionZ = 0)
	{
		base.ShowWindow(null, null, 0);
		deleCall[type](arg1, arg2, arg3);
	}
	
	public void SetPVPView(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		Init();

		// A null arg1 means a full refresh; otherwise arg1 must hold a boxed int.
		if(arg1 == null)
			m_eUpdate = eUpdateType.All;
		else
		{
			int eUpdateType = (int)arg1;
			m_eUpdate = (eUpdateType)eUpdateType;
		}
			
		
		// The list is rebuilt unless arg2 is a boxed false.
		bool bReset = true;
		if (arg2 != null)
		{
			bReset= (bool)arg2;
		}
		

		switch(m_eUpdate)
		{
		case eUpdateType.All:
			{
				SetUserInfo();
				PVPUserListUpdate(bReset);
			}
			break;
		case eUpdateType.UserInfo:
			{
				SetUserInfo();
			}
			break;
		case eUpdateType.PVPUserList:
			{
				SetUserInfo();
				PVPUserListUpdate(bReset);
			}
			break;
		}

		// In ClientMode.None the reward and view buttons are left as they are.
		if(ClientMode.None == ZenriMexMgr.ModeID)
			return;
			
		// By default the reward button is shown and the view button hidden; for the user's current
		// league, a reward that cannot be claimed swaps them. A league type outside the three
		// cases keeps the default.
		NGUITools.SetActive(m_RewardBtn.gameObject, true);
		NGUITools.SetActive(m_ViewBtn.gameObject, false);
		
		User userInfo = ZenriMexMgr.MyUser;
		
		switch(userInfo.pvpInfo.leagueType)
		{
		case ePVPLeagueType.Beginner:
		{
			if(!userInfo.pvpInfo.CanRecvRewardBeginner)
			{
				NGUITools.SetActive(m_RewardBtn.gameObject, false);
				NGUITools.SetActive(m_ViewBtn.gameObject, true);
			}
		}
		break;
		case ePVPLeagueType.Ama:
		{
			if(!userInfo.pvpInfo.CanRecvRewardAma)
			{
				NGUITools.SetActive(m_RewardBtn.gameObject, false);
				NGUITools.SetActive(m_ViewBtn.gameObject, true);
			}
		}
		break;
		case ePVPLeagueType.Pro:
		{
			if(!userInfo.pvpInfo.CanRecvRewardPro)
			{
				NGUITools.SetActive(m_RewardBtn.gameObject, false);
				NGUITools.SetActive(m_ViewBtn.gameObject, true);
			}
		}
		break;
		}
	}

	public void SetPVPHistoryView(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		m_HistoryUI.SetPvpHistory();
	}

	/// <summary>
	/// arg1 must hold a boxed ulong, which is passed on to the town UI as it switches to the PVP
	/// setup state; a null arg1 does nothing. The window's back path is removed before it hides.
	/// </summary>
	public void SetPvpUserView(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		if (arg1 == null)
			return;

		UIStateMachine.StaticUIMachine.TownUI.UserInfo.UserInfoUpdate();
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		HideWindow();

		cPersistData.Instance.bPvpSetBack = true;
		
		UIStateMachine.StaticUIMachine.TownUI.m_bPVPSet = true;
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_PVPSet,true, (ulong)arg1);
	}
	
	/// <summary>
	/// Runs every frame, so both countdown labels always follow ServerTime.Now.
	/// </summary>
	private void Update()
	{
		if(ClientMode.None == ZenriMexMgr.ModeID)
			return;
		LeagueTimeUpdate();
		ReFindTimeUpdate();
	}
	
	private void SetUserInfo()
	{
		//=====================================
		// 유저정보.
		//=====================================
		
		if(ClientMode.None == ZenriMexMgr.ModeID)
			return;
			
        User userInfo = ZenriMexMgr.MyUser;
		
		PVPInfo pvpInfo = userInfo.pvpInfo;
			
		//리그명
		m_txt.Remove(0,m_txt.Length);
		switch(pvpInfo.leagueType)
		{
		case ePVPLeagueType.Beginner:		m_txt.AppendFormat("{0}" , LocalizeArdor.GetUIString("LEAGUE_BEGGINER" , "UI_ST"));		break;
		case ePVPLeagueType.Ama:		m_txt.AppendFormat("{0}" , LocalizeArdor.GetUIString("LEAGUE_AMA" , "UI_ST"));		break;
		case ePVPLeagueType.Pro:		m_txt.AppendFormat("{0}" , LocalizeArdor.GetUIString("LEAGUE_PRO" , "UI_ST"));		break;
		}
		
		m_LeagueTitle.text = (m_txt.ToString());

		string sRankNum;
		string sRankNumStr;
		string sRankPercentStr;
		string sText;
		// A Ranking of 0 means the user has no result yet.
		bool bResultNone = (pvpInfo.Ranking == 0) ? true : false;
		
		float fRankPercent;

		// Derives the rank sprite name, the rank text and the percent text from Ranking and
		// TotalUserCnt.
		CommFunc.RankNGUIData( pvpInfo.Ranking,pvpInfo.TotalUserCnt, true, out fRankPercent, out sRankNum, out sRankNumStr, out sRankPercentStr, out sText);
		
		m_txt.Remove(0,m_txt.Length);
		// Ranks above 10 show rank and percent, for example Ranking 25 gives
		// "sRankNumStr(sRankPercentStr)". Ranks 1 to 10 show only the rank text, and 0 shows the
		// not-played string.
		if(pvpInfo.Ranking > 10)
		{
			m_txt.AppendFormat("{0}({1})", sRankNumStr, sRankPercentStr);
		}
		else
		{
			if (bResultNone)
				m_txt.AppendFormat("{0}" , LocalizeArdor.GetUIString("UI_PVE_NOT_PLAYED" , "UI_ST"));
			else
				m_txt.AppendFormat("{0}" , sRankNumStr);
		}

		m_RankInfo.text = (m_txt.ToString());
		
		m_RankIcon.spriteName = sRankNum;
		
		//사다리
		m_LadderInfo.text = pvpInfo.score.ToString();
		
		//래더 승률
		m_txt.Remove(0,m_txt.Length);
		float fWinRate = 0;
		// Skips the division when no battles exist. With 3 wins and 1 loss, fWinRate is 0.75,
		// shown as "75.00%" after the win and loss counts.
		if(pvpInfo.BattleWin + pvpInfo.BattleLose > 0)
		{
			fWinRate = Convert.ToSingle(pvpInfo.BattleWin) / (pvpInfo.BattleWin+pvpInfo.BattleLose);
			m_txt.AppendFormat("{0} : {1}{2} {3}{4} ({5}%)", 
				               LocalizeArdor.GetUIString("WIN_RATE" , "UI_ST"), 
				               pvpInfo.BattleWin,
				               LocalizeArdor.GetUIString("WIN_UNIT" , "UI_ST"), 
				               pvpInfo.BattleLose,
				               LocalizeArdor.GetUIString("LOSE_UNIT" , "UI_ST"),
				               string.Format("{0:f2}" , fWinRate * 100));
		}
		else
		{
			m_txt.AppendFormat("{0} : ", LocalizeArdor.GetUIString("WIN_RATE" , "UI_ST"));
			// With no battles, the RANK_UNIT string is itself used as a format with 0, followed by
			// " 0%".
			m_txt.AppendFormat(LocalizeArdor.GetUIString("RANK_UNIT" , "UI_ST") , 0);
			m_txt.Append(" 0%");
		}
		m_LadderWinRate.text = (m_txt.ToString());
		
		m_LeagueTicket.text = (userInfo.mana.CurTicket.ToString());
		
		//방어 승률		
		m_txt.Remove(0,m_txt.Length);
		float fERARate = 0;
		// Same layout as the win rate, using the defence win and loss counts.
		if(pvpInfo.DefenceWin + pvpInfo.DefenceLose > 0)
		{
			fERARate = Convert.ToSingle(pvpInfo.DefenceWin) / (pvpInfo.DefenceWin+pvpInfo.DefenceLose);
			m_txt.AppendFormat("{0} : {1}{2} {3}{4} ({5}%)", 
				               LocalizeArdor.GetUIString("DEFENCE_RATE" , "UI_ST"), 
				               pvpInfo.DefenceWin,
				               LocalizeArdor.GetUIString("WIN_UNIT" , "UI_ST"), 
				               pvpInfo.DefenceLose,
				               LocalizeArdor.GetUIString("LOSE_UNIT" , "UI_ST"),
				               string.Format("{0:f2}" , fERARate * 100));
		}
		else
		{
			m_txt.AppendFormat("{0} : ", LocalizeArdor.GetUIString("DEFENCE_RATE" , "UI_ST"));
			m_txt.AppendFormat(LocalizeArdor.GetUIString("RANK_UNIT" , "UI_ST") , 0);
			m_txt.Append(" 0%");
		}
		m_LadderERARate.text = (m_txt.ToString());
	}

	/// <summary>
	/// If no targets exist or the next week's season is flagged, only a new list is requested, and
	/// the rows are left untouched. Otherwise ranking for the current league is requested first;
	/// the rows are rebound only when nothing is bound yet or bReset is true.
	/// </summary>
	private void PVPUserListUpdate(bool bReset = true)
	{
		//=====================================
		// 갱신
		//=====================================
		
		if(ClientMode.None == ZenriMexMgr.ModeID)
			return;

        User userInfo = ZenriMexMgr.MyUser;
		
		PVPInfo pvpInfo = userInfo.pvpInfo;
		
		if (pvpInfo.targetList.Count <= 0 || pvpInfo.isNextWeekSeason)
		{
			//리스트 재요청, 서버는 잘못 요청해도 알아서 만든다.
			ArdorServerCaller.Instance.C2S_GetPVPUserList(false);
			return;
		}

		switch (pvpInfo.leagueType)
		{
			case ePVPLeagueType.Beginner:
			{
				ArdorServerCaller.Instance.C2S_PVPRanking(ePVPLeagueType.Beginner , -1, -1, false, true);
			}
				break;
			case ePVPLeagueType.Ama:
			{
				ArdorServerCaller.Instance.C2S_PVPRanking(ePVPLeagueType.Ama, -1, -1, false, true);
			}
				break;
			case ePVPLeagueType.Pro:
			{
				ArdorServerCaller.Instance.C2S_PVPRanking(ePVPLeagueType.Pro , -1, -1, false, true);
			}
				break;
		}

		//리셋이 필요 없는 상황에서는 돌아간다.
		//정보 갱신은 해줘야 된다.
		if (m_List != null && bReset == false)
		{
			return;
		}
		//======================================
		//초기화
		//======================================
		m_List		= pvpInfo.targetList;
		// Only rows whose index has a list entry are filled, one frame later through UpdateItem;
		// extra rows keep the inactive state set by CreateItem. Rows are stacked downward, so with
		// m_CellH 100, row 2 sits at y -200.
		for(byte ui = 0 ; ui < m_Item.Count ; ++ui)
		{
			m_Item[ui].m_pvpUI	= this;

			if(ui < m_List.Count)
			{
				StartCoroutine(UpdateItem((int)ui ,(int)ui));
			}
			m_Item[ui].transform.localPosition		= new Vector3(0 , -(m_CellH * ui) , 0);
			
		}
		
		m_nMinID		= 0;
		// m_nMaxID is exclusive: indices 0 to Count-1 are valid.
		m_nMaxID		= m_List.Count;

		CommFunc.UIScrollViewSmoothMove(m_Scroll, 140, 4, m_nMaxID);//스크롤뷰 한번에 움직이는 높이, 손가락 스크롤시 정지간격
														//테스트 후 안움직일 경우 SmoothMoveTarget 값 위쪽에 UIScrollViewSmoothMove 함수에서 수정 바람.

		m_Grid.enabled		= false;
		
		// Hooks WrapContent to each clip movement of the scroll panel.
		m_Scroll.panel.onClipMove= OnMove;
		m_Scroll.ResetPosition();
		
		
	}

	/// <summary>
	/// LeagueTick holds the reset moment in DateTime ticks; if it is 0 or less, the label keeps its
	/// current text. For example, a reset 2 days, 3 hours and 15 minutes away shows "(2 day 3 hour
	/// 15 minute)" with localized units.
	/// </summary>
	private void LeagueTimeUpdate()
	{
		//=============================================
		//리그 리셋 일자
		//=============================================
		
        User userInfo = ZenriMexMgr.MyUser;
		PVPInfo pvpInfo = userInfo.pvpInfo;
		
		m_txt.Remove(0,m_txt.Length);
		if(0 >= pvpInfo.LeagueTick)
			return;

		DateTime date = ServerTime.Now;
		DateTime dateReset = new DateTime(pvpInfo.LeagueTick);
		
		TimeSpan span = dateReset - date;
		
		m_txt.Remove(0,m_txt.Length);
		m_txt.AppendFormat("({0}{1} {2}{3} {4}{5})" , 
                           span.Days , LocalizeArdor.GetUIString("TIME_DAY_UNIT" , "UI_ST"),
                           span.Hours,  LocalizeArdor.GetUIString("TIME_HOUR_UNIT" , "UI_ST"),
                           span.Minutes , LocalizeArdor.GetUIString("TIME_MINUTE_UNIT" , "UI_ST"));
		m_LeagueRemainT.text = m_txt.ToString();
	}
	
	/// <summary>
	/// An updateTIme of 0 ticks or less means no list time is known, and the label is left as it
	/// is. nextFindTime is compared in raw ticks with ServerTime.Now.
	/// </summary>
	private void ReFindTimeUpdate()
	{
		//=============================================
		//재탐색 남은 시간
		//=============================================
		
        User userInfo = ZenriMexMgr.MyUser;
		PVPInfo pvpInfo = userInfo.pvpInfo;
		
		m_txt.Remove(0,m_txt.Length);
		if(0 >= pvpInfo.updateTIme.Ticks) return;
		
		long ticks;
		
		if(pvpInfo.nextFindTime > ServerTime.Now.Ticks)
		{
			
			// The remaining ticks are wrapped in a DateTime only for formatting; 90 minutes left
			// shows "01:30:00".
			ticks = pvpInfo.nextFindTime - ServerTime.Now.Ticks;
			m_RefreshDate = new DateTime(ticks);
			
			m_txt.AppendFormat("{0}-{1} ", LocalizeArdor.GetUIString("PVPLIST_REFIND" , "UI_ST") , m_RefreshDate.ToString("HH:mm:ss"));
			
		}
		else
		{
			
			m_RefreshDate = new DateTime(pvpInfo.nextFindTime);
			
			m_txt.AppendFormat("{0} - 00:00:00", LocalizeArdor.GetUIString("PVPLIST_REFIND" , "UI_ST"));
				
		}
		
		// Turns literal backslash-n sequences in the localized text into real line breaks.
		m_ReFindInfo.text = m_txt.ToString().Replace("\\n", "\n");
	}
	
	/// <summary>
	/// Runs at the start of every SetPVPView. It clears all labels, builds the row pool on the
	/// first call only, resets GlobalData's m_PvpBattle flag, and registers CloseFunc as the
	/// back-key action.
	/// </summary>
	private void Init()
	{
		//=====================================
		//초기화
		//=====================================
		m_LeagueTitle.text		= string.Empty;
		
		m_LeagueTicket.text		= string.Empty;
		
		m_RankIcon.spriteName	= string.Empty;
		m_RankInfo.text			= string.Empty;
		
		for(byte ui = 0 ; ui < m_LadderIcon.Length ; ++ui)
			m_LadderIcon[ui].spriteName = string.Empty;
		
		m_LadderInfo.text		= string.Empty;
		m_LadderWinRate.text	= string.Empty;
		m_LadderERARate.text	= string.Empty;
		
		m_ReFindInfo.text		= string.Empty;
		
		//======================================
		//리스트 생성
		//======================================
		if(m_Item == null)
		{
			m_Item				= this.CreateItem<InAdventurePvpItem>(m_CreateCnt , m_ItemObject  , m_Grid.gameObject);
		}

		//=====================================
		//전역변수 초기화
		//=====================================
		GlobalData.Instance.m_PvpBattle = false;

		//=====================================
		//BackKey
		//=====================================
		UIStateMachine.StaticUIMachine.AddPath(gameObject, new Action[] { CloseFunc });
	}

	#region Scroll
	void OnMove(UIPanel panel) { WrapContent(); }

	/// <summary>
	/// Recycles the pooled rows around the visible area. extents is half the pool's height: with
	/// m_CellH 100 and 8 rows, extents is 400 and wrap is 800. The panel corners are converted into
	/// the grid's local space, and each row's distance from their midpoint decides whether it jumps
	/// by wrap.
	/// </summary>
	private void WrapContent()
	{
		UIPanel panel				= m_Scroll.panel;
		int cellSize				= Convert.ToInt32(m_CellH);
		int itemsCount				= m_Item.Count;

		float extents				= cellSize * itemsCount * 0.5f;
        Vector3[] corners			= panel.worldCorners;
		
        for (byte ui = 0 ; ui < 4; ui++) 
        {
            Vector3 v			    = corners[ui];
            v					    = m_Grid.transform.InverseTransformPoint(v);
			corners[ui]			    = v;
        }
		
		Vector3 vCenter				= Vector3.Lerp(corners[0], corners[2], 0.5f);
		float wrap					= extents * 2f;
		
		float ymin					= corners[0].y - cellSize;
		float ymax					= corners[2].y + cellSize;
		
		for (int ui = 0; ui < m_Item.Count; ui++)
		{
			Transform b				= m_Item[ui].transform;
			
			float distance			= (b.localPosition.y - vCenter.y);

			#region 조금 내려가있으면
			// A row more than extents below the center moves up by wrap. For example, a row at y
			// -900 with the center at -100 has distance -800, so it moves to y -100, rounds to
			// nListID -1 and shows list index 1.
			if(distance < -extents)
			{
				Vector3 localPos	= b.localPosition;
				localPos.y		   += wrap;
				distance			= localPos.y - vCenter.y;

				//리스트 정수 변환
				int nListID			= Mathf.RoundToInt(localPos.y / cellSize);
				int nListChangeID	= Mathf.Abs(nListID);

				// The move applies only when the bound check passes; when m_nMinID equals
				// m_nMaxID, the check is skipped.
				if((m_nMinID == m_nMaxID) || (m_nMinID <= -(nListID) && (nListID) <= (m_nMaxID - 1)))
				{
					b.localPosition = localPos;

					// A new top index also moves the bottom index m_CreateCnt further down, as
					// long as that stays within m_nMaxID.
					if(m_nTopID != nListChangeID)
					{
						m_nTopID		= nListChangeID;
						if(m_nTopID + m_CreateCnt <= m_nMaxID)
							m_nBottomID		= nListChangeID + m_CreateCnt;
					}

					StartCoroutine(UpdateItem(ui , nListChangeID));
			
				}
			}
			#endregion
			#region 조금 올라가 있으면
			else if (distance > extents)
			{
				Vector3 localPos	= b.localPosition;
				localPos.y		   -= wrap;
				distance			= localPos.y - vCenter.y;

				//리스트 정수 변환
				int nListID			= Mathf.RoundToInt(localPos.y / cellSize);
				int nListChangeID	= Mathf.Abs(nListID);

				if((m_nMinID == m_nMaxID) || (m_nMinID <= nListChangeID && nListChangeID <= (m_nMaxID - 1)))
				{
					b.localPosition = localPos;

					// A new bottom index sets the top index m_CreateCnt higher, as long as it
					// stays at 0 or above.
					if(m_nBottomID != nListChangeID)
					{
						m_nBottomID		= nListChangeID;

						if(m_nBottomID - m_CreateCnt >= 0)
							m_nTopID		= m_nBottomID - m_CreateCnt;
					}

					StartCoroutine(UpdateItem(ui , nListChangeID));
				}
			}
			#endregion
		}
	}

	#endregion
	
	/// <summary>
	/// Waits one frame, then binds list entry listID to row itemID; listID must be below
	/// m_List.Count. Deactivating and reactivating the row runs its disable and enable callbacks
	/// again with the new data.
	/// </summary>
	IEnumerator UpdateItem(int itemID, int listID)
	{
		yield return null;
		m_Item[itemID].SetPvpItem(m_List[listID], true);

		NGUITools.SetActive(m_Item[itemID].gameObject, false);
		NGUITools.SetActive(m_Item[itemID].gameObject, true);
	}
	
	/// <summary>
	/// Creates Count copies of createItem under parent, stacks them m_CellH apart and leaves all of
	/// them inactive until UpdateItem fills them.
	/// </summary>
	private List<T> CreateItem<T>(int Count, GameObject createItem, GameObject parent) where T : Component
	{
		//=====================================
		//Child 생성.
		//=====================================
		List<T> CreateList	= new List<T>();
		
		for(byte i = 0 ; i < Count ; ++i)
		{
			T component		= NGUITools.AddChild(parent , createItem).GetComponent(typeof(T)) as T;
			
			component.transform.localPosition		= new Vector3(0 , -m_CellH * i , 0);
			CreateList.Add(component);
		}
		
		//=====================================
		//Parent 설정.
		//=====================================
		for(int i = 0 ; i < Count ; ++i)
		{
			CreateList[i].transform.parent		= parent.transform;
		}
		
		//=====================================
		//무결성을 위한 초기화.
		// 복사하며 가지고 있는 OnCreate가 데이터 참조 후 이벤트를 걸기 때문에 
		// 리스트를 데이터 순서와 맞게 하기 위해서 SetActive를 문제를 임시 해결한다.
		//=====================================
		for(int i = 0 ; i < Count ; ++i)
		{
			NGUITools.SetActive(CreateList[i].gameObject , false);
		}
		
		return CreateList;
	}

	/// <summary>
	/// Builds one rank icon per reward entry on the first call only, then shows the help panel. The
	/// first m_CallHCount icons form one column at m_CallStartW, and the rest form a second column
	/// at m_CallW. With the defaults, entry 11 sits at (-2, -360) and entry 12 at (410, 300).
	/// </summary>
	public void HelpIconInfo()
	{
		if( m_RankCalls.Count == 0 )
		{
			List<PveRewardProtoInfo> m_RankList = PvpPveRewardProto.PveInfo;

			for (byte ui = 0; ui < m_RankList.Count; ++ui)
			{
				m_RankCalls.Add(NGUITools.AddChild(m_CallParent, m_CallIcon.gameObject ).GetComponent<InAdventureRankCallIcon>());
				m_RankCalls[(int)ui].SetCallIcon( m_RankList[ui].m_Rank, true);

				if( ui < m_CallHCount )
				{
					m_RankCalls[(int)ui].transform.localPosition = new Vector3( m_CallStartW, m_CallStartH - ui * m_CallH);
				}
				else
				{
					m_RankCalls[(int)ui].transform.localPosition = new Vector3( m_CallW, m_CallStartH - (ui - m_CallHCount) * m_CallH);
				}	
			}
		}
		NGUITools.SetActive(m_RankHelp.gameObject , true);
	}

	public void HelpIconClose()
	{
		NGUITools.SetActive(m_RankHelp.gameObject , false);
	}
	
	/// <summary>
	/// Closes this window, opens the rank popup and stores PVP in cPersistData.m_RankBack.
	/// </summary>
	public void RankView() 
	{
		UIStateMachine.StaticUIMachine.TownUI.UserInfo.UserInfoUpdate();
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		HideWindow();
		UIStateMachine.ShowPopup( "InAdventureRank", UIStateMachine.StaticUIMachine.rootPopupCommon_Child.transform, (int)UIStateMachine.eCallPopupFuncType.InAdventureRankView_SetFunc, null, true, null, 0 );	
		cPersistData.Instance.m_RankBack = cPersistData.eRankBack.PVP;
	}
	
	/// <summary>
	/// For the current league, a claimable reward shows the loading overlay and sends the reward
	/// request; otherwise a popup reports that the reward was already received.
	/// </summary>
	public void RewardRecive()
	{
		//랭킹 정보를 확인
        User userInfo = ZenriMexMgr.MyUser;
		PVPInfo pvpInfo = userInfo.pvpInfo;
		
		switch(pvpInfo.leagueType)
		{
		case ePVPLeagueType.Beginner:
			{
				if(pvpInfo.CanRecvRewardBeginner == true)
				{
					NGUITools.SetActive( UIStateMachine.StaticUIMachine.Loading.gameObject, true);
					ArdorServerCaller.Instance.C2S_PVPReward(ePVPLeagueType.Beginner);
				}
				else
				{
					CommonPopUp.PopupSet sSet = new CommonPopUp.PopupSet();
					sSet.NullSet();
					sSet.TitleText		= LocalizeArdor.GetUIString("PVP_REWARD_COMPLETE" , "UI_ST");
					sSet.LeftText		= LocalizeArdor.GetUIString("BUTTON_CLOSE" , "UI_ST");
					UIStateMachine.StaticUIMachine.TownUI.Popup.NormalPopupSet( sSet , LocalizeArdor.GetUIString("REWARD_COMPLETE_INFO" , "UI_ST"));
				}
			}
			break;
		case ePVPLeagueType.Ama:
			{
				if(pvpInfo.CanRecvRewardAma == true)
				{
					NGUITools.SetActive( UIStateMachine.StaticUIMachine.Loading.gameObject, true);
					ArdorServerCaller.Instance.C2S_PVPReward(ePVPLeagueType.Ama);
				}
				else
				{
					CommonPopUp.PopupSet sSet = new CommonPopUp.PopupSet();
					sSet.NullSet();
					sSet.TitleText		= LocalizeArdor.GetUIString("PVP_REWARD_COMPLETE" , "UI_ST");
					sSet.LeftText		= LocalizeArdor.GetUIString("BUTTON_CLOSE" , "UI_ST");
					UIStateMachine.StaticUIMachine.TownUI.Popup.NormalPopupSet( sSet , LocalizeArdor.GetUIString("REWARD_COMPLETE_INFO" , "UI_ST"));
				}
			}
			break;
		case ePVPLeagueType.Pro:
			{
				if(pvpInfo.CanRecvRewardPro == true)
				{
					NGUITools.SetActive( UIStateMachine.StaticUIMachine.Loading.gameObject, true);
					ArdorServerCaller.Instance.C2S_PVPReward(ePVPLeagueType.Pro);
				}
				else
				{
					CommonPopUp.PopupSet sSet = new CommonPopUp.PopupSet();
					sSet.NullSet();
					sSet.TitleText		= LocalizeArdor.GetUIString("PVP_REWARD_COMPLETE" , "UI_ST");
					sSet.LeftText		= LocalizeArdor.GetUIString("BUTTON_CLOSE" , "UI_ST");
					UIStateMachine.StaticUIMachine.TownUI.Popup.NormalPopupSet( sSet , LocalizeArdor.GetUIString("REWARD_COMPLETE_INFO" , "UI_ST"));
				}
			}
			break;
		}
	}
	
	public void RewardView()
	{
		// m_RankParent is passed to the reward view popup as its first argument.
		UIStateMachine.ShowPopup( "InAdventureRankRewardView", UIStateMachine.StaticUIMachine.root.transform, (int)UIStateMachine.eCallPopupFuncType.InAdventureRankRewardView_PVP, m_RankParent, null, null, 0 );
	}
	
	/// <summary>
	/// Only Pro league users may continue to the PVP setup; other leagues get an explanatory popup
	/// and the window stays open.
	/// </summary>
	public void PVPReady()
	{
		//세팅 전 체크
		User userInfo = ZenriMexMgr.MyUser;
		PVPInfo pvpInfo = userInfo.pvpInfo;
		
		if(ePVPLeagueType.Pro != pvpInfo.leagueType)
		{
			CommonPopUp.PopupSet sSet = new CommonPopUp.PopupSet();
			sSet.NullSet();
			
			sSet.TitleText		= LocalizeArdor.GetUIString("PRO_LEAGUE_DECK_SET_IMPOSSIBLE_TITLE" , "UI_ST");
			
			//닫기
			sSet.LeftText		= LocalizeArdor.GetUIString("BUTTON_CLOSE" , "UI_ST");
			
			UIStateMachine.StaticUIMachine.TownUI.Popup.NormalPopupSet( sSet , LocalizeArdor.GetUIString("PRO_LEAGUE_DECK_SET_IMPOSSIBLE_INFO" , "UI_ST"));
			
			return;
		}
		
		HideWindow();

		cPersistData.Instance.bPvpSetBack = true;
		
		UIStateMachine.StaticUIMachine.TownUI.m_bPVPSet = true;
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_PVPSet,null,null);	
	}
	
	/// <summary>
	/// A refresh cost of 0 requests a new list at once. Otherwise, a confirmation popup offers a
	/// paid re-search, or an info popup is shown when the cash is not enough.
	/// </summary>
	public void NowReFind()
	{
		User userInfo = ZenriMexMgr.MyUser;
		
		string strContent = string.Empty;
		
		CommonPopUp.PopupSet sSet = new CommonPopUp.PopupSet();
		sSet.NullSet();
		
		sSet.TitleText		= LocalizeArdor.GetUIString("PVP_USER_RESEARCH" , "UI_ST");
		

		if(0 == userInfo.pvpInfo.refreshReqCash)
		{
			ArdorServerCaller.Instance.C2S_GetPVPUserList(true);

		}
		else
		{
			// The comparison is strict: with a cost of 50 and cash of 50, the not-enough branch is
			// taken.
			if(userInfo.pvpInfo.refreshReqCash < userInfo.Cash)
			{
				sSet.LeftText		= LocalizeArdor.GetUIString("BUTTON_NO" , "UI_ST");
				sSet.RightText		= LocalizeArdor.GetUIString("BUTTON_YES" , "UI_ST");
				sSet.RightFunc		= RefrashPVPList;
					
				strContent 	= LocalizeArdor.GetUIString("PVP_USER_RESEARCH_INFO" , "UI_ST");
			}
			else
			{
				sSet.LeftText			= LocalizeArdor.GetUIString("BUTTON_CLOSE" , "UI_ST");
				strContent				= LocalizeArdor.GetUIString("PVP_USER_RESEARCH_INFO2"	, "UI_ST");
			}

			UIStateMachine.StaticUIMachine.TownUI.Popup.CreditPopupSet( sSet, strContent,
			                                                           userInfo.pvpInfo.refreshReqCash,
			                                                           true);
		}
	}
	
	/// <summary>
	/// Used as the Yes action of the paid re-search popup.
	/// </summary>
	void RefrashPVPList()
	{
		ArdorServerCaller.Instance.C2S_GetPVPUserList(true);
	}
	
	public void DefenceRecordView()
	{
		ArdorServerCaller.Instance.C2S_PVPDefenseHistory();
	}
			
	/// <summary>
	/// Used as the back-key action registered in Init.
	/// </summary>
	public void CloseFunc()
	{
		UIStateMachine.StaticUIMachine.TownUI.UserInfo.UserInfoUpdate();
		UIStateMachine.ShowPopup("InAdventure", transform, -1, null, null, null, 0);
		//현재 ui가 진행하고 있을 수 도 있으니 Remove 하지 않는다. 외부로 나갈때 ui를 걲어낼 곳이 없으니 이곳에서 처리해 주버린다.
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		HideWindow();
	}
}

/*
 * Shows a popup with PVE and PVP ranking panels, driven by two groups of toggles: a mode tab (PVE
 * or PVP) and a season tab that sets m_bCurRankView. Awake registers four handlers in deleCall,
 * and ShowWindow calls the one at index type with its arguments, then restarts the TickCounter
 * countdown coroutine. SetAdventureRank runs the opening sequence: it clears the cached lists,
 * resets both tab groups and runs their handlers so that one panel gets filled. Update calls are
 * dropped unless their mode matches m_eRank. Closing runs the stored callback, hides the window
 * and, one frame later, opens the screen chosen by cPersistData.Instance.m_RankBack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

using ZenriMex;

//////////////////////////////////////////////////////////////////////////
public	class	InAdventureRank	: GUIPopupWindow
{
	private	enum	eRank
	{
		None,
		PVE,
		PVP,
	}
	
	/// <summary>
	/// Tracks the panel now shown. TapFunc skips refilling when the tab already matches it, and
	/// ExitFunc resets it to None so the next open fills a panel again.
	/// </summary>
	private eRank			m_eRank;

	public	UIToggle[]		m_Tap;
	public	Animation[]		m_TapAnim;

	public	UIToggle[]		m_SeasonTap;
	public	Animation[]		m_SeasonTapAnim;

	public	UILabel[]		m_PveTime;
	public	UILabel[]		m_PvpTime;
	private	StringBuilder	m_txt	=	new StringBuilder();

	public	InAdventureRankPVE	m_PVERank;
	public	InAdventureRankPVP	m_PVPRank;

	public	UILabel			m_Title;
	public	UIPanel			m_RankParent;

	/// <summary>
	/// True while the first season tab is selected. It is passed to both panels, and TickCounter
	/// only writes countdown text when it is true.
	/// </summary>
	private	bool			m_bCurRankView;
	/// <summary>
	/// SetAdventureRank sets this and TapFunc clears it, so only the first PVP fill after opening
	/// receives true as its second argument.
	/// </summary>
	private	bool			m_bStartSet;

	private	Action			m_closeFunc;

	protected void Awake( )
	{
		// Without the state machine the window is not moved and no handler is registered, and
		// base.Awake is skipped as well.
		if(UIStateMachine.StaticUIMachine == null) return;
		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon_Child.transform, this.transform);
		
		// Each slot index must match the eCallPopupFuncType value that callers pass to ShowWindow
		// as type.
		deleCall[(int)UIStateMachine.eCallPopupFuncType.InAdventureRankView_SetFunc]	=this.SetAdventureRank;
		deleCall[(int)UIStateMachine.eCallPopupFuncType.InAdventureRankView_UpdateFunc_PVE]	=this.AdventureRankUpdate_PVE;
		deleCall[(int)UIStateMachine.eCallPopupFuncType.InAdventureRankView_UpdateFunc_PVP]	=this.AdventureRankUpdate_PVP;
		deleCall[(int)UIStateMachine.eCallPopupFuncType.InAdventureRankView_UpdateFunc_MyRank]	=this.AdventureRankUpdate_MyRank;
		
		base.Awake();
	}
	public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
	{
		base.ShowWindow(null, null, 0);
		// type must be one of the four registered slots. The three arguments are passed on
		// unchanged.
		deleCall[type]( arg1, arg2, arg3);

		// Stopping by name before starting keeps a single TickCounter running. The string overload
		// of StartCoroutine is what allows StopCoroutine by name.
		base.StopCoroutine("TickCounter");
		base.StartCoroutine("TickCounter");
	}
	void OnEnable()
	{
		// Unity stops coroutines when the object is disabled, so re-enabling restarts the
		// countdown.
		base.StopCoroutine("TickCounter");
		base.StartCoroutine("TickCounter");		
	}
	private void TapInit(bool bSetPvp = false)
	{
		for(byte i = 0; i < m_Tap.Length; i++)
		{
			// EventDelegate.Set replaces earlier callbacks, so repeated TapInit calls do not stack
			// handlers.
			EventDelegate.Set(m_Tap[i].onChange,new EventDelegate.Callback(TapFunc));
			m_Tap[i].startsActive	=false;
			m_Tap[i].value			=false;
			m_Tap[i].Set(false);
		}
		// Index 1 is the PVP tab and index 0 is the PVE tab. This needs at least two toggles when
		// bSetPvp is true.
		m_Tap[bSetPvp ? 1 : 0].value		=true;
		m_Tap[bSetPvp ? 1 : 0].Set(true);
	}
	private	void	TapFunc()
	{
		for(byte i = 0; i < m_Tap.Length;	i++)
		{
			// Only the first toggle whose value is true is handled. The return below ends the loop
			// after it.
			if(!m_Tap[i].value)	continue;

			switch(i)
			{
			case 0:
				// If the mode is unchanged the panels are left as they are, but the tab animation
				// below still plays.
				if(m_eRank == eRank.PVE)	break;
				NGUITools.SetActive(m_PVPRank.gameObject,false);
				NGUITools.SetActive(m_PVERank.gameObject,true);
				m_PVERank.SetPVERank(m_bCurRankView);
				m_eRank	=	eRank.PVE;
				break;
			case 1:
				if(m_eRank == eRank.PVP)	break;
				NGUITools.SetActive(m_PVPRank.gameObject,true);
				NGUITools.SetActive(m_PVERank.gameObject,false);
				m_PVPRank.SetPVPRank(m_bCurRankView,m_bStartSet);
				m_eRank	=	eRank.PVP;
				break;
			}
			// CompleteOthers queues the clip to start after the clips already playing have
			// finished.
			m_TapAnim[i].PlayQueued(m_TapAnim[i].clip.name,QueueMode.CompleteOthers);
			if(m_bStartSet )	m_bStartSet	=false;
			return;

		}
	}

	private void SeasonTapInit()
	{
		for(byte i = 0; i < m_SeasonTap.Length; i++)
		{
			EventDelegate.Set(m_SeasonTap[i].onChange,new EventDelegate.Callback(SeasonTapFunc));
			m_SeasonTap[i].startsActive	=false;
			m_SeasonTap[i].value		=false;
			m_SeasonTap[i].Set(false);
		}
		m_SeasonTap[0].value			=true;
		m_SeasonTap[0].Set(true);
	}
	private	void SeasonTapFunc()
	{
		for(byte i = 0; i < m_SeasonTap.Length;	i++)
		{
			// Season index 0 sets the current view and index 1 clears it. Unlike TapFunc, this
			// refills the active panel every time, even if the tab is unchanged.
			if(!m_SeasonTap[i].value)	continue;

			switch(i)
			{
			case 0:
				m_bCurRankView	=true;
				break;
			case 1:
				m_bCurRankView	=false;
				break;
			}

			// Clears both cached lists before the panel is refilled with the new view flag.
			Init();

			// While m_eRank is None, as on the first call from SetAdventureRank, nothing is filled
			// here. TapFunc fills the panel afterwards.
			switch(m_eRank)
			{
			case eRank.PVE:
				m_PVERank.SetPVERank(m_bCurRankView);
				break;
			case eRank.PVP:
				m_PVPRank.SetPVPRank(m_bCurRankView, false);
				break;
			}

			m_SeasonTapAnim[i].PlayQueued(m_SeasonTapAnim[i].clip.name,QueueMode.CompleteOthers);
			return;
		}
	}

	/// <summary>
	/// Requests the end ticks from the server, clears both cached ranking lists and registers
	/// CloseFunc for this object with the state machine's path.
	/// </summary>
	private void Init()
	{
		ZenriMex.ArdorServerCaller.Instance.C2S_CurrEndTickReq();

		User sUser	=	ZenriMex.ZenriMexMgr.MyUser;
		PVPInfo sPVP= sUser.pvpInfo;
		PVE sPVE	= sUser.PVEInfo;
		
		sPVE.PVERankingListClear();
		sPVP.PVPRankingListClear();
		UIStateMachine.StaticUIMachine.AddPath( gameObject, new Action(CloseFunc) );
	}

	private	void RankViewText()
	{
		if(m_bCurRankView)
		{
			m_Title.text	=	LocalizeArdor.GetUIString("NOW_RANKKING_VIEW_TITLE","UI_ST");
		}
		else
		{
			m_Title.text	=	LocalizeArdor.GetUIString("CUR_RANKKING_VIEW_TITLE","UI_ST");
		}
	}

	public void SetAdventureRank(
		object			arg1	=null,
		object			arg2	=null,
		object			arg3	=null
	)
	{
		// arg1 is the close callback and is kept only if none is stored yet. arg2 is a bool that
		// selects the PVP tab.
		if(arg1 != null && m_closeFunc == null)		m_closeFunc = (Action)arg1;
		bool	bSetPvP	= false;
		if(arg2 != null)		bSetPvP	=(bool)arg2;

		m_bStartSet		=true;

		// SeasonTapFunc must run before TapFunc so that m_bCurRankView is already true when
		// TapFunc fills the first panel.
		Init(); SeasonTapInit(); SeasonTapFunc(); TapInit(bSetPvP); TapFunc();
	}
	public	void	AdventureRankUpdate_PVE(
		object			arg1	=null,
		object			arg2	=null,
		object			arg3	=null
	)
	{
		// arg1 must be a boxed int. The update is dropped when the PVP panel is the one showing.
		if(m_eRank != eRank.PVE)	return;
		m_PVERank.PVERankUpdate((int)arg1);
	}
	public void AdventureRankUpdate_PVP(
		object			arg1	=null,
		object			arg2	=null,
		object			arg3	=null
	)
	{
		if(m_eRank != eRank.PVP)	return;
		m_PVPRank.PVPRankUpdate((int)arg1);
	}
	public	void	AdventureRankUpdate_MyRank(
		object			arg1	=null,
		object			arg2	=null,
		object			arg3	=null
	)
	{
		switch(m_eRank)
		{
		case	eRank.PVP:
			m_PVPRank.PVPMyRankUpdate();
			break;
		case	eRank.PVE:
			m_PVERank.PVEMyRankUpdate();
			break;
		}
	}
	public void CloseFunc()
	{
		ExitFunc();
		RankCloseBack();
	}
	public	void	ExitFunc()
	{
		// The callback runs at most once, because it is cleared straight afterwards.
		if(m_closeFunc != null)		m_closeFunc();
		m_closeFunc	= null;
			
		UIStateMachine.StaticUIMachine.RemovePath( gameObject );
		this.HideWindow(null);
		m_eRank	= eRank.None;
		
	}

	/// <summary>
	/// Hides the window without running the callback or resetting m_eRank. InAdventureRankItem uses
	/// this before it requests a user's info.
	/// </summary>
	public	void	MoveToRank()
	{
		UIStateMachine.StaticUIMachine.RemovePath( gameObject );
		this.HideWindow(null);
	}

	public void	SetPVPReward()
	{
		UIStateMachine.ShowPopup(
			"InAdventureRankRewardView"				,
			UIStateMachine.StaticUIMachine.root.transform		,
			(int)UIStateMachine.eCallPopupFuncType.InAdventureRankRewardView_PVP			,
			m_RankParent
		);

	}
	public	void	SetPVEReward()
	{
		UIStateMachine.ShowPopup(
			"InAdventureRankRewardView"				,
			UIStateMachine.StaticUIMachine.root.transform		,
			(int)UIStateMachine.eCallPopupFuncType.InAdventureRankRewardView_PVE			,
			m_RankParent
		);
	}

	public	void	CurRankView()
	{
		// Flips the view flag, then clears the lists and refills the active panel the same way
		// SeasonTapFunc does.
		if(m_bCurRankView)	m_bCurRankView	=false;
		else				m_bCurRankView	=true;
	
		Init();

		switch(m_eRank)
		{
		case eRank.PVE:
			m_PVERank.SetPVERank(m_bCurRankView);
			break;
		case eRank.PVP:
			m_PVPRank.SetPVPRank(m_bCurRankView, false);
			break;
		}
	}

	/// <summary>
	/// Updates the countdown labels once per second. It reads pvpInfo and PVEInfo once, then reads
	/// their ticks on every pass. m_txt is shared, so the PVP labels are assigned before it is
	/// reused for PVE. For example, 2 days 3 hours 5 minutes 40 seconds left gives "(2" + day unit
	/// + " 3" + hour unit + " 5" + minute unit + ")", and the seconds are dropped.
	/// </summary>
	private	IEnumerator TickCounter()
	{
		User sUser	= ZenriMex.ZenriMexMgr.MyUser;
		PVPInfo sPVP= sUser.pvpInfo;
		PVE sPVE	= sUser.PVEInfo;

		while( true )
		{
			if(!m_bCurRankView)
			{
				for(byte i = 0;	i < m_PvpTime.Length; i++)	m_PvpTime[i].text	=	string.Empty;
				for(byte i = 0; i < m_PveTime.Length; i++)	m_PveTime[i].text	=	string.Empty;

				yield return new WaitForSeconds(1.0f);
			}
			else	
			{
				System.DateTime svrNow = ServerTime.Now;

				// A zero tick, or one at or before server time, leaves the text empty.
				if(sPVP.LeagueTick>0)
				{
					if( sPVP.LeagueTick > ServerTime.Now.Ticks )
					{
						System.DateTime datetimePvp = new System.DateTime(sPVP.LeagueTick);
						TimeSpan	_pvpTime	=	datetimePvp - svrNow;

						m_txt.Remove(0,m_txt.Length);
						m_txt.AppendFormat("({0}{1} {2}{3} {4}{5})"	,
							_pvpTime.Days		,
							LocalizeArdor.GetUIString("TIME_DAY_UNIT","UI_ST")		,
							_pvpTime.Hours		,
							LocalizeArdor.GetUIString("TIME_HOUR_UNIT","UI_ST")		, 
							_pvpTime.Minutes	,
							LocalizeArdor.GetUIString("TIME_MINUTE_UNIT","UI_ST")	);
					}
					else
					{
						m_txt.Remove(0,m_txt.Length);
					}
				}
				else
				{
					m_txt.Remove(0,m_txt.Length);
				}

				for(byte i = 0;	i < m_PvpTime.Length; i++)
				{
					m_PvpTime[i].text	=	m_txt.ToString();
				}

				if(sPVE.CurrWeekEndTick>0)
				{
					if( sPVE.CurrWeekEndTick > ServerTime.Now.Ticks )
					{
						System.DateTime datetimePve = new System.DateTime(sPVE.CurrWeekEndTick);
						TimeSpan	_pveTime	=	datetimePve - svrNow;

						m_txt.Remove(0,m_txt.Length);
						m_txt.AppendFormat("({0}{1} {2}{3} {4}{5})"			,
							_pveTime.Days		,
							LocalizeArdor.GetUIString("TIME_DAY_UNIT","UI_ST")		,
							_pveTime.Hours		,
							LocalizeArdor.GetUIString("TIME_HOUR_UNIT","UI_ST")		, 
							_pveTime.Minutes	,
							LocalizeArdor.GetUIString("TIME_MINUTE_UNIT","UI_ST")	);
					}
					else
					{
						m_txt.Remove(0,m_txt.Length);
					}
				}
				else
				{
					m_txt.Remove(0,m_txt.Length);
				}
				
				for(byte i = 0; i < m_PveTime.Length; i++)			
				{
					m_PveTime[i].text	=	m_txt.ToString();
				}
				
				yield return new WaitForSeconds(1.0f);
			}
			
		}
	}

	private void RankCloseBack()
	{
		if(UIStateMachine.StaticUIMachine != null)
		{
			// Invoke waits one frame's deltaTime, so the next screen opens after this window has
			// been hidden.
			Invoke("CoroutineWait",Time.deltaTime);
		}
	}
	private	void	CoroutineWait()
	{
		// A value outside the three cases opens nothing.
		switch(cPersistData.Instance.m_RankBack)
		{
		case cPersistData.eRankBack.Adventure:
			UIStateMachine.ShowPopup(
				"InAdventure"				,
				transform					,
				-1
				);
			break;
		case cPersistData.eRankBack.PVP:
			ZenriMex.ZenriMexMgr.MyUser.pvpInfo.PVPRankingListClear();
			UIStateMachine.ShowPopup(
				"InAdventurePvpUI",	
				UIStateMachine.StaticUIMachine.rootPopupCommon.transform,
				(int)UIStateMachine.eCallPopupFuncType.InAdventurePvpUI_SetView
				);
			break;
		case cPersistData.eRankBack.PVE:
			TownUI AdventureTown = UIStateMachine.StaticUIMachine.TownUI;
			if(AdventureTown)
			{
				AdventureTown.m_bOpenPveMainUI = true;
				ZenriMex.ArdorServerCaller.Instance.C2S_PVERanking(0, 0, false, true);
			}
			
			UIStateMachine.ShowPopup(
				"InAdventurePveUI",	
				UIStateMachine.StaticUIMachine.rootPopupCommon.transform,
				(int)UIStateMachine.eCallPopupFuncType.InAdventurePveUI );
			break;
		}
	}
}

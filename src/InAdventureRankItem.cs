/*
 * Shows one row of a ranking list. SetRankItem (PVE) and SetRankItemPvp first blank the row
 * through Init, then fill in the rank, name and info text, and light a background for ranks 1 to
 * 3. ViewRankUserInfo stores the row's name, hides the ranking window through m_RankMgr and
 * requests that user's info using the row's mode. The press and scroll handlers keep bDown and
 * bScroll in step with dragging.
 */
using UnityEngine;
using System;
using System.Text;

using ZenriMex;

//////////////////////////////////////////////////////////////////////////
public	class	InAdventureRankItem	: MonoBehaviour
{
	[HideInInspector]
	public	InAdventureRank	m_RankMgr;
	public	int				m_ID;

	public	UILabel			m_uNumber;
	public	UILabel			m_uName;
	public	UILabel			m_uInfo;

	public	UISprite		m_Select;

	private	UIDragScrollView	m_DragScroll;
	private UIScrollView		m_Scroll;
	
	public	UISprite[]		m_RankBg;
	
	private	bool			bDown;
	private bool			bScroll;


	private	StringBuilder	m_txt	=	new StringBuilder();

	private	bool	m_bPvp;

	public	void SetRankItem(int id, PVERankingInfo _info)
	{
		this.Init();

		m_ID				=	id;
		m_txt.Remove(0,m_txt.Length);
		m_txt.AppendFormat(LocalizeArdor.GetUIString("RANK_UNIT","UI_ST"),_info.Ranking);
		m_uNumber.text		=	m_txt.ToString();
		m_uName.text		=	_info.Name;
		
		// ClearTime is scaled by 0.1 and then treated as seconds. Convert.ToInt32 rounds, so
		// 4500.5 becomes 4500. For example, 45000 gives 4500 s, which is 75 minutes and 0 seconds.
		float ClearTime		=	_info.ClearTime * 0.1f;
		int		Convert	= 0;
		int		minute	= System.Convert.ToInt32(ClearTime) / 60;
		int 	Second  = System.Convert.ToInt32(ClearTime) % 60;
		
		// Only counts above 60 split off hours. So 75 minutes becomes 1 hour 15, but exactly 60
		// stays as 60 minutes with no hour part.
		if(minute > 60)
		{
			Convert		= minute / 60;
			minute		%= 60;
		}

		m_txt.Remove(0,m_txt.Length);

		if(Convert > 0)
		{
			// The localized title takes StageNo as {0}.
			m_txt.AppendFormat(
				LocalizeArdor.GetUIString("UI_PVE_ROOM_TITLE","UI_ST") +  " {1} {2}{3} {4}{5} {6}{7}",
				_info.StageNo						, 
				LocalizeArdor.GetUIString("CLEAR_TIME","UI_ST")		,
				Convert								,
				LocalizeArdor.GetUIString("TIME_HOUR_UNIT","UI_ST")	, 
				minute								,
				LocalizeArdor.GetUIString("TIME_MINUTE_UNIT","UI_ST")	,
				Second								,
				LocalizeArdor.GetUIString("TIME_SECOND_UNIT","UI_ST")	);
		}
		else
		{
			m_txt.AppendFormat(
				LocalizeArdor.GetUIString("UI_PVE_ROOM_TITLE","UI_ST") + " {1} {2}{3} {4}{5}",
				_info.StageNo						, 
				LocalizeArdor.GetUIString("CLEAR_TIME","UI_ST")		, 
				minute								,
				LocalizeArdor.GetUIString("TIME_MINUTE_UNIT","UI_ST")	,
				Second								,
				LocalizeArdor.GetUIString("TIME_SECOND_UNIT","UI_ST")	);
		}
		
		m_uInfo.text		=	m_txt.ToString();

		switch(_info.Ranking)
		{
		case 1:
			NGUITools.SetActive(m_RankBg[0].gameObject,true);
			break;
		case 2:
			NGUITools.SetActive(m_RankBg[1].gameObject,true);
			break;
		case 3:
			NGUITools.SetActive(m_RankBg[2].gameObject,true);
			break;
		}

		m_bPvp = false;
	}
	
	public	void SetRankItemPvp(int id,PVPRankingInfo _info,bool viewPvp)
	{
		this.Init();

		m_ID				=	id;
		m_txt.Remove(0,m_txt.Length);
		m_txt.AppendFormat(LocalizeArdor.GetUIString("RANK_UNIT","UI_ST"),_info.Ranking);
		m_uNumber.text		=	m_txt.ToString();
		m_uName.text		=	_info.Name;
		
		m_txt.Remove(0,m_txt.Length);
		// Turns literal backslash-n sequences in the localized title into real line breaks.
		m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("LADDER_SCORE_TITLE","UI_ST").Replace("\\n","\n"),_info.Score);
		m_uInfo.text		=	m_txt.ToString();

		switch(_info.Ranking)
		{
		case 1:
			NGUITools.SetActive(m_RankBg[0].gameObject,true);
			break;
		case 2:
			NGUITools.SetActive(m_RankBg[1].gameObject,true);
			break;
		case 3:
			NGUITools.SetActive(m_RankBg[2].gameObject,true);
			break;
		}

		// The PVP flag comes from the caller, while SetRankItem always clears it. It picks the
		// deck type requested in ViewRankUserInfo.
		m_bPvp	= viewPvp;
	}

	public	void	ViewRankUserInfo()
	{
		//request miniprofile
		cPersistData.Instance.mRankViewName =	m_uName.text;
		m_RankMgr.MoveToRank();
		ZenriMex.ArdorServerCaller.Instance.C2S_RankingUserInfo( cPersistData.Instance.mRankViewName, (m_bPvp)?(ZenriMex.eDeckType.PVP):(ZenriMex.eDeckType.PVE) );
	}
	private	void	Init()
	{
		m_ID =	-1;
		m_uNumber.text	= string.Empty;
		m_uName.text	= string.Empty;
		m_uInfo.text	= string.Empty;
		NGUITools.SetActive(m_Select.gameObject,false);
		for(byte i =0; i < m_RankBg.Length ;i++)
		{
			NGUITools.SetActive(m_RankBg[i].gameObject,false);
		}
	}
	#region Drag start
	private	void	Start()
	{
		m_DragScroll	=	gameObject.GetComponent<UIDragScrollView>();
		if(m_DragScroll	!=	null)
			m_Scroll	=	m_DragScroll.scrollView;
	}
	private	void	Update()
	{
		if( m_Scroll == null)	return;

		// A drag counts as a scroll once the list moves while the row is pressed.
		if(bDown  && m_Scroll.currentMomentum != Vector3.zero)
		{
			bScroll		=	true;
		}
	}
	private	void	OnPress(bool isDown)
	{
		if(isDown)
		{
			bDown			= true;
			return;
		}
		if(!isDown)
		{
			bDown			= false;
			// A release that ends a scroll only clears the flag.
			if(bScroll)	
			{
				bScroll		= false;
				return;
			}
		}
	}
	#endregion Drag end
}

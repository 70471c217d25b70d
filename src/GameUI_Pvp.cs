/*
 * Drives the in-game PvP screen: name labels for both sides, one info panel per summon slot for
 * each side, a combo display, and a set of other widgets shown or hidden with the menu state.
 * Start resets every panel and hides the camera button. Each state change or result display hides
 * the other widgets first. Only states without their own container show them again.
 */
using UnityEngine;


public class GameUI_Pvp : UIStateMachine
{
	public UILabel m_UName;
	public InGamePvpUserInfo[] m_UInfo;
	public UILabel m_TName;
	public InGamePvpUserInfo[] m_TInfo;
	public InGameCombo Combo;

	public UIWidget[] other_Widgets;

	public UIStateActor container_DieWait;
	public Container_ResultPVP container_Result;
	private InGameBtnMgr m_btnMgr;
	/// <summary>
	/// Fetched from the same GameObject on first access and cached after that.
	/// </summary>
	public InGameBtnMgr BtnMgr
	{
		get
		{
			if( m_btnMgr == null )
			{
				m_btnMgr = gameObject.GetComponent<InGameBtnMgr>();
			}
			return m_btnMgr;
		}
	}

	protected override void Start()
	{
		base.Start();
		Init();
		VisibleCameraBtn(false);
	}

	protected override void Update ()
	{
		base.Update ();
	}

	public void VisibleCameraBtn(bool bVisible)
	{
		BtnMgr.CameraSet.Btn.gameObject.SetActive(bVisible);
	}

	/// <summary>
	/// Clear and failed both open Container_Result and pass true or false as the flag. Die wait and
	/// story open their own containers, and all four keep the other widgets hidden. Any other state
	/// goes to ChangeUIState and brings the widgets back.
	/// </summary>
	public override void CheageMenuState(eUIState state, object arg1 = null, object arg2 = null)
	{
		// 나가기
		GameUIExit();

		switch(state)
		{
		case eUIState.IG_Clear:
			Show(state, "Container_Result", true);
			break;
		case eUIState.IG_Failed:
			Show(state, "Container_Result", false);
			break;
		case eUIState.IG_DieWait:
			Show(state, "Container_DieWait");
			break;
		case eUIState.Common_Story:
			Show(state, "Container_Story");
			break;
		default:
			ChangeUIState(state);
			// 들어오기
			GameUIEnter();
			break;
		}
	}
	/// <summary>
	/// The other widgets stay hidden after this. The result values pass to the container unchanged,
	/// as strings.
	/// </summary>
	public void ResultShow(string oldRank, string newRank, string oldScore, string newScore, string plusPoint, string point, bool bWin)
	{
		// 나가기
		GameUIExit();
		container_Result.gameObject.SetActive(true);
		container_Result.Init(oldRank, newRank, oldScore, newScore, plusPoint, point, bWin);
	}

	private void Init()
	{
		for(byte i = 0; i < m_UInfo.Length; ++i)
		{
			m_UInfo[i].Init();
		}
		for(byte i = 0; i < m_TInfo.Length; ++i)
		{
			m_TInfo[i].Init();
		}

		m_UName.text = string.Empty;
		m_TName.text = string.Empty;
	}

	public void SetPvpUI(string myName, string theirName)
	{
		m_UName.text = myName;
		m_TName.text = theirName;
	}

	private void GameUIExit()
	{
		for(byte i = 0; i < other_Widgets.Length; i++)
		{
			other_Widgets[i].gameObject.SetActive(false);
		}
	}

	private void GameUIEnter()
	{
		for(byte i = 0; i < other_Widgets.Length; i++)
		{
			other_Widgets[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// KindType is 1-based, so KindType 1 updates element 0. Blue fills the user's panels and every
	/// other team fills the opponent's. KindType 0 gives index -1 and throws.
	/// </summary>
	public void SetSummonSkill(ZenriMex.eTeamID teamID, byte KindType, int summonID)
	{
		if(teamID == ZenriMex.eTeamID.Blue)
		{
			m_UInfo[KindType - 1].SetSummonSkill(summonID);
		}
		else
		{
			m_TInfo[KindType - 1].SetSummonSkill(summonID);
		}
	}

}

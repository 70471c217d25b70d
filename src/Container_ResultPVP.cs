/*
 * Shows the PVP result from preformatted strings: rank, score and point labels, the win or lose
 * widgets and the heart icon. GotoTown sets the town view to PVP and asks the server to leave
 * reward mode.
 */
using ZenriMex;
using UnityEngine;

public class Container_ResultPVP : MonoBehaviour
{
	public Animation	m_Anim;
	public UILabel		m_BeforeRank;
	public UILabel		m_AftereRank;
	public UILabel		m_BeforeScore;
	public UILabel		m_AftereScore;
	public UILabel		m_FPoint;
	public UILabel		m_PlusFPoint;
	public UISprite		m_iconHeart;
	public UIWidget[] m_WidgetWin;
	public UIWidget[] m_WidgetLose;
	
	public void GotoTown()
	{
		GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.PVP;
		ArdorServerCaller.Instance.C2S_ExitRewardMode();
	}

	public void Init(string oldRank, string newRank, string oldScore, string newScore, string plusPoint, string point, bool bWin)
	{
		m_BeforeRank.text = oldRank;
		m_AftereRank.text = newRank;
		m_BeforeScore.text = oldScore;
		m_AftereScore.text = newScore;
		m_PlusFPoint.text = plusPoint;
		m_FPoint.text = point;

		// Win widgets are active exactly when bWin is true and lose widgets exactly when it is
		// false, so only one set shows.
		for (byte i = 0; i < m_WidgetWin.Length; i++)
		{
			NGUITools.SetActive(m_WidgetWin[i].gameObject, bWin);
		}

		for (byte i = 0; i < m_WidgetLose.Length; i++)
		{
			NGUITools.SetActive(m_WidgetLose[i].gameObject, !bWin);
		}

		m_iconHeart.atlas = UIDataMgr.Instance.GetItemAtlas();
		m_iconHeart.spriteName = "icon_heart";
	}
}

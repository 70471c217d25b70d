/*
 * Shows the player's PVP ranking reward in the same layout as the PVE popup. Here the rank text
 * comes from RankNGUIData with its boolean set to true, and the info line shows the previous
 * ladder score.
 */
using System.Text;
using UnityEngine;

public class NHPopup_RewardPVP : NHGUIPopup<NHPopup_RewardPVP>
{
	public UIGrid uiGrid;

	public UILabel uiLblRankTitle;

	public UILabel uiLblRank;

	public GameObject uiAnchorMyGrade;

	public UILabel uiLblRankInfo;

	public UILabel uiLblRewardDesc;

	private UISprite uiSprMyGrade;

	private RewardItemPackage[] rwdPackages;

	private StringBuilder m_txt = new StringBuilder();

	protected void Awake()
	{
		base.Awake();
	}

	public static void ShowPopup(NHAsyncServerCaller.Params_S2C_PVPReward _ack)
	{
		NHGUIPopup<NHPopup_RewardPVP>.Show(_ack);
	}
	private void ShowWindow(NHAsyncServerCaller.Params_S2C_PVPReward _ack)
	{
		int per = _ack.per;
		int[] rwdNos = _ack.RwdNos;
		float fillAmount;
		// Above 10 the scale is 10000 and the plain rank text is used; otherwise the scale is 100
		// and the text goes in brackets.
		CommFunc.RankNGUIData(per, (per > 10) ? 10000 : 100, true, out fillAmount, out _, out string stringB, out string arg, out string rankName);
		m_txt.Remove(0, m_txt.Length);
		if (per > 10)
		{
			m_txt.AppendFormat("{0}", arg);
		}
		else
		{
			m_txt.AppendFormat("[{0}]", stringB);
		}
		uiLblRank.text = m_txt.ToString();
		uiLblRankTitle.text = rankName;
		uiLblRewardDesc.text = string.Format(TextLoader.Get(eCommon.RANK_REWARD_MSG), m_txt.ToString());
		ZenriMex.User myUser = ZenriMex.ArdorServer.MyUser;
		ZenriMex.PVPRankingInfo pVPPrevRankInfo = myUser.pvpInfo.PVPPrevRankInfo;
		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat("{0} {1}", TextLoader.Get(eCommon.LADDER_SCORE_TITLE), pVPPrevRankInfo.Score.ToString());
		uiLblRankInfo.text = m_txt.ToString();
		// Sized by the first call's RwdNos, grown for a longer one, and reused afterwards.
		if (rwdPackages == null || rwdPackages.Length < rwdNos.Length)
		{
			System.Array.Resize(ref rwdPackages, rwdNos.Length);
		}
		int i = 0;
		int num = rwdNos.Length;
		while (i < num)
		{
			// Each non-zero reward number gets a new child under the grid, filled by
			// MakeRWDListItem. Zero entries are skipped, and their array slot stays unused.
			if (rwdNos[i] != 0)
			{
				GameObject parent = NGUITools.AddChild(uiGrid.gameObject);
				CommFunc.MakeRWDListItem(parent, ref rwdPackages[i], rwdNos[i]);
			}
			i++;
		}
		uiGrid.Reposition();
	}
}

/*
 * Shows the player's PVE ranking reward: the rank label and title from CommFunc.RankNGUIData, the
 * previous stage and clear time, and one grid item per non-zero reward number. m_txt is cleared
 * and reused for each text it builds.
 */
using System;
using System.Text;
using UnityEngine;

public class NHPopup_RewardPVE : NHGUIPopup<NHPopup_RewardPVE>
{
	public UIGrid uiGrid;

	public UILabel uiLblRankTitle;

	public UILabel uiLblRank;

	public UILabel uiLblRankInfo;

	public GameObject uiAnchorMyGrade;

	public UILabel uiLblRewardDesc;

	private UISprite uiSprMyGrade;

	private RewardItemPackage[] rwdPackages;

	private StringBuilder m_txt = new StringBuilder();

	protected void Awake()
	{
		base.Awake();
	}

	public static void ShowPopup(NHAsyncServerCaller.Params_S2C_PVEReward _ack)
	{
		NHGUIPopup<NHPopup_RewardPVE>.Show(_ack);
	}
	private void ShowWindow(NHAsyncServerCaller.Params_S2C_PVEReward _ack)
	{
		int per = _ack.per;
		int[] rwdNos = _ack.RwdNos;
		float fillAmount;
		// A per above 10 uses a scale of 10000 and the plain rank text; 10 or less uses 100 and
		// the text in brackets.
		CommFunc.RankNGUIData(per, (per > 10) ? 10000 : 100, false, out fillAmount, out _, out string stringB, out string arg, out string rankName);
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
		ZenriMex.PVERankingInfo myPrevPVERank = myUser.PVEInfo.MyPrevPVERank;
		// ClearTime is scaled by 0.1 and then rounded to whole seconds by Convert.ToInt32. For
		// example, 1234 gives 123.4, which becomes 123 seconds and shows as 2 minutes 3 seconds.
		float num = (float)myPrevPVERank.ClearTime * 0.1f;
		int num2 = Convert.ToInt32(num) / 60;
		int num3 = Convert.ToInt32(num) % 60;
		m_txt.Remove(0, m_txt.Length);
		// StageNo is argument 0 and fills only a {0} inside the loaded title text. Placeholders
		// {1} to {5} take the clear-time label, minutes, minute unit, seconds and second unit.
		m_txt.AppendFormat(TextLoader.Get(eCommon.UI_PVE_ROOM_TITLE) + " {1} {2}{3} {4}{5}", myPrevPVERank.StageNo, TextLoader.Get(eCommon.CLEAR_TIME), num2, TextLoader.Get(eCommon.TIME_MINUTE_UNIT), num3, TextLoader.Get(eCommon.TIME_SECOND_UNIT));
		uiLblRankInfo.text = m_txt.ToString();
		// Allocated on the first call and grown when a later RwdNos array is longer. Later
		// calls reuse it.
		if (rwdPackages == null || rwdPackages.Length < rwdNos.Length)
		{
			Array.Resize(ref rwdPackages, rwdNos.Length);
		}
		int i = 0;
		int num4 = rwdNos.Length;
		while (i < num4)
		{
			// Zero reward numbers are skipped but keep their index, so rwdPackages stays aligned
			// with RwdNos.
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

/*
 * Fills one PvP rank-reward row with a grade label and grade icon derived from the rank through
 * CommFunc.RankNGUIData. It also builds one reward item per entry in info.Rewards, each under the
 * anchor with the same index.
 */
using System;
using UnityEngine;
using System.Text;

public class NHGUIItem_PvpRankRewardList : MonoBehaviour
{
	public UILabel uiLblGrade;
	public GameObject uiAnchorGrade;
	private UISprite uiSprGrade;

	public GameObject[] anchors;
	private RewardItemPackage[] rwdPackages;

	private StringBuilder m_txt = new StringBuilder();

	public void SetPvpRankReward(DataPVP_RWD info)
	{
		m_txt.Remove(0, m_txt.Length);

		string strTemp1;
		string strTemp2;
		string GradeName;
		String iconPath = String.Empty;
		// Ranks up to 10 pass 100 to RankNGUIData; larger ranks pass 10000.
		int value = info.Rank <= 10 ? 100 : 10000;

		float tempPercent;
		CommFunc.RankNGUIData(info.Rank, value, true, out tempPercent, out iconPath, out strTemp1, out strTemp2, out GradeName);

		m_txt.Remove(0, m_txt.Length);
		if(info.Rank > 10)
		{
			// Removes the three characters that start four from the end and keeps the last one.
			// For a 10-character string, indices 6 to 8 are dropped.
			m_txt.AppendFormat("{0}", strTemp2.Remove(strTemp2.Length - 4, 3));
		}else{
			m_txt.AppendFormat("{0}", strTemp1);
		}
		uiLblGrade.text = m_txt.ToString();
		// The grade icon is created only once; later calls keep the first icon even if iconPath
		// differs.
		if (!iconPath.Equals(string.Empty) && uiSprGrade == null)
		{
			GameObject gradeObj = NHAssets.Load<GameObject>(iconPath);
			if (gradeObj)
			{
				uiSprGrade = NGUITools.AddChild(uiAnchorGrade, gradeObj).GetComponent<UISprite>();
			}
		}

		if (rwdPackages == null || rwdPackages.Length < info.Rewards.Length)
		{
			// Sized on first use and grown when a later entry has more rewards.
			Array.Resize(ref rwdPackages, info.Rewards.Length);
		}
		// anchors needs at least as many entries as info.Rewards.
		for (int i = 0, max = info.Rewards.Length; i < max; i++)
		{
			CommFunc.MakeRWDListItem(anchors[i], ref rwdPackages[i], info.Rewards[i]);
		}
	}
}

/*
 * Fills one row of the PVE ranking reward list with a rank label, an optional grade sprite and one
 * reward icon per reward id. Ranks up to 10 take their label from one CommFunc.RankNGUIData
 * output, and higher ranks from another.
 */
using System;
using System.Text;
using UnityEngine;

public class NHGUIItem_PveRankRewardList : MonoBehaviour
{
	public GameObject uiAnchorGrade;

	private UISprite uiSprGrade;

	public UILabel uiLblGrade;

	public UIGrid grid;

	private RewardItemPackage[] rwdPackages;

	private readonly StringBuilder m_txt = new StringBuilder();

	public void SetPveRankReward(DataPVE_RWD info)
	{
		this.m_txt.Remove(0, this.m_txt.Length);
		float num;
		string text;
		string text2;
		string text3;
		string text4;
		if (info.Rank <= 10)
		{
			CommFunc.RankNGUIData((int)info.Rank, 100, false, out num, out text, out text2, out text3, out text4);
		}
		else
		{
			CommFunc.RankNGUIData((int)info.Rank, 10000, false, out num, out text, out text2, out text3, out text4);
		}
		this.m_txt.Remove(0, this.m_txt.Length);
		if (info.Rank > 10)
		{
			// Removes three characters starting four from the end and keeps the final one; e.g. a
			// 10-character string keeps characters 0–5 and 9.
			this.m_txt.AppendFormat("{0}", text3.Remove(text3.Length - 4, 3));
		}
		else
		{
			this.m_txt.AppendFormat("{0}", text2);
		}
		this.uiLblGrade.text = this.m_txt.ToString();
		// The grade sprite is created only once, on the first call with a non-empty path, and
		// later rows keep it.
		if (!text.Equals(string.Empty) && this.uiSprGrade == null)
		{
			GameObject original = NHAssets.Load<GameObject>(text);
			if (original)
			{
				this.uiSprGrade = NGUITools.AddChild(this.uiAnchorGrade, original).GetComponent<UISprite>();
			}
		}
		if (this.rwdPackages == null || this.rwdPackages.Length < info.Rewards.Length)
		{
			// Sized on first use and grown when a later row has more rewards; existing packages are kept.
			Array.Resize(ref this.rwdPackages, info.Rewards.Length);
		}
		int i = 0;
		int num3 = info.Rewards.Length;
		// All rewards go into the same grid, each with its own package slot.
		while (i < num3)
		{
			CommFunc.MakeRWDListItem(this.grid.gameObject, ref this.rwdPackages[i], info.Rewards[i]);
			i++;
		}
	}
}

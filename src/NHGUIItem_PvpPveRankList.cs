/*
 * Fills one ranking row for either PvE clear-time rankings or PvP ladder rankings. On a button
 * click it asks the server for that ranker's details and opens a user-info popup. Each Set method
 * records which ranking it shows, and DetailRankerInfo reads that to choose the deck type sent
 * with the displayed name. Both setters highlight the background sprite whose index is the rank
 * minus one.
 */
using ZenriMex;
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class NHGUIItem_PvpPveRankList : MonoBehaviour
{
	private enum EnumRankType
	{
		E_RANK_TYPE_PVE,
		E_RANK_TYPE_PVP,
		E_RANK_TYPE_MAX
	}

	public UILabel uiLblLevel;
	public UILabel uiLblRank;
	public UILabel uiLblName;
	public UILabel uiLblInfo;
	public UISprite[] uiSprRankBgs;
	public UIButton uiBtnUserInfo;
	private StringBuilder m_txt = new StringBuilder();
	/// <summary>
	/// Starts as MAX, which DetailRankerInfo treats like PVP until a setter runs.
	/// </summary>
	private EnumRankType eRankType = EnumRankType.E_RANK_TYPE_MAX;

	private void Awake()
	{
		if (uiBtnUserInfo != null)
			EventDelegate.Set(this.uiBtnUserInfo.onClick, new EventDelegate.Callback(this.OnClickRankerInfo));
	}

	public void OnClickRankerInfo()
	{
		// The coroutine is started by name, so this string must match the method name exactly.
		base.StartCoroutine("DetailRankerInfo");
	}

	private IEnumerator DetailRankerInfo()
	{
		eDeckType deckType = (this.eRankType == EnumRankType.E_RANK_TYPE_PVE) ? ZenriMex.eDeckType.PVE : ZenriMex.eDeckType.PVP;
		// The lookup key is the name currently on the label. The handler keeps waiting through
		// other packets, then stops on the ranking reply and opens the popup with the returned
		// name.
		yield return NHNet.Request("C2S_RankingUserInfo",
			 new object[] { uiLblName.text, deckType })
		.OnReceived((ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
		{
			if (SRFCID == ZenriMex.S2CMethodPacketID._S2C_RankingUserInfo)
			{
				NHAsyncServerCaller.Params_S2C_RankingUserInfo result = parameters as NHAsyncServerCaller.Params_S2C_RankingUserInfo;
				NHGUIPopup<NHPopup_OtherUserInfo>.Show(result.name, deckType);

				return NHNet.eWait.Stop;
			}

			return NHNet.eWait.Continue;
		});
	}

	public void SetPveRankItem(int index, PVERankingInfo _info)
	{
		this.eRankType = EnumRankType.E_RANK_TYPE_PVE;
		this.uiLblLevel.text = string.Empty;
		this.uiLblName.text = _info.Name;
		this.m_txt.Remove(0, this.m_txt.Length);
		this.m_txt.AppendFormat(TextLoader.Get(eCommon.RANK_UNIT), _info.Ranking);
		this.uiLblRank.text = this.m_txt.ToString();
		// Worked example: ClearTime 45678 gives 4567.8, which Convert.ToInt32 rounds to 4568, so
		// minute is 76 and second is 8. Since 76 exceeds 60, the split yields hour 1 and minute
		// 16. A total of exactly 60 minutes stays as 60 minutes with no hour.
		float totalSeconds = (float)_info.ClearTime * 0.1f;
		int hour = 0;
		int minute = Convert.ToInt32(totalSeconds) / 60;
		int second = Convert.ToInt32(totalSeconds) % 60;
		if (minute > 60)
		{
			hour = minute / 60;
			minute %= 60;
		}
		this.m_txt.Remove(0, this.m_txt.Length);
		if (hour > 0)
		{
			// StageNo is argument 0, so it appears only where the loaded title text places {0};
			// this variant adds the hour and its unit.
			this.m_txt.AppendFormat(TextLoader.Get(eCommon.UI_PVE_ROOM_TITLE) + " {1} {2}{3} {4}{5} {6}{7}",
				_info.StageNo,
				TextLoader.Get(eCommon.CLEAR_TIME),
				hour,
				TextLoader.Get(eCommon.TIME_HOUR_UNIT),
				minute,
				TextLoader.Get(eCommon.TIME_MINUTE_UNIT),
				second,
				TextLoader.Get(eCommon.TIME_SECOND_UNIT));
		}
		else
		{
			this.m_txt.AppendFormat(TextLoader.Get(eCommon.UI_PVE_ROOM_TITLE) + " {1} {2}{3} {4}{5}",
				_info.StageNo,
				TextLoader.Get(eCommon.CLEAR_TIME),
				minute,
				TextLoader.Get(eCommon.TIME_MINUTE_UNIT),
				second,
				TextLoader.Get(eCommon.TIME_SECOND_UNIT));
		}
		this.uiLblInfo.text = this.m_txt.ToString();
		// Rank 1 lights uiSprRankBgs[0]; ranks beyond the array light none.
		for (int i = 0, max = this.uiSprRankBgs.Length; i < max; i++)
		{
			NGUITools.SetActive(this.uiSprRankBgs[i].gameObject, ((_info.Ranking - 1) == i ? true : false));
		}
	}

	public void SetPvpRankItem(int index, PVPRankingInfo _info)
	{
		this.eRankType = EnumRankType.E_RANK_TYPE_PVP;
		this.uiLblLevel.text = string.Empty;
		this.uiLblName.text = _info.Name;
		this.m_txt.Remove(0, this.m_txt.Length);
		this.m_txt.AppendFormat(TextLoader.Get(eCommon.RANK_UNIT), _info.Ranking);
		this.uiLblRank.text = this.m_txt.ToString();
		this.m_txt.Remove(0, this.m_txt.Length);
		this.m_txt.AppendFormat("{0} {1}", TextLoader.Get(eCommon.LADDER_SCORE_TITLE), _info.Score);
		this.uiLblInfo.text = this.m_txt.ToString();
		for (int i = 0, max = this.uiSprRankBgs.Length; i < max; i++)
		{
			NGUITools.SetActive(this.uiSprRankBgs[i].gameObject, ((_info.Ranking - 1) == i ? true : false));
		}
	}
}

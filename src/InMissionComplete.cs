/*
 * Shows progress on the day or week quest set and lets the player claim the all-clear reward. Each
 * Set method first calls Init, which resets the widgets, caches the mission container and the
 * user's quest manager, and wires the claim button to ReceiveReward. The method then counts quests
 * that are both rewarded and complete, writes the localized titles and the "status count / max"
 * text, fills the slider, and shows either the slider or the claim button depending on the
 * all-clear and reward-received flags. ReceiveReward picks the server request from the container's
 * current mission kind.
 */
using UnityEngine;
using System;
using System.Text;

public class InMissionComplete : MonoBehaviour {
	public UILabel m_Titlelbl;
	public UISlider m_IngSlider;
	public UILabel m_Inglbl;
	public UIButton m_CompleteBtn;
	public UILabel m_CompleteTitle;
	public UILabel m_DrawBtnInfo;

	Container_Mission m_MissionMgr;
	ZenriMex.QuestMgr m_QuestMgr;
	/// <summary>
	/// Reused for the status text and emptied before each write.
	/// </summary>
	StringBuilder m_txt = new StringBuilder();

	private void Init()
	{
		m_Titlelbl.text=string.Empty;
		m_IngSlider.value=0f;
		NGUITools.SetActive(m_IngSlider.gameObject, false);
		NGUITools.SetActive(m_CompleteBtn.gameObject, false);

		// Cached only on the first call, from whatever screen is on top of the UI state stack, so
		// the mission screen must be on top when Init first runs.
		if(m_MissionMgr == null)	m_MissionMgr = UIStateMachine.StackPeek().GetComponent<Container_Mission>();
		if(m_QuestMgr == null)		m_QuestMgr = ZenriMex.ZenriMexMgr.MyUser.questMgr;

		// 出力結果の受け取りボタン。
		EventDelegate.Set(m_CompleteBtn.onClick, ReceiveReward);
	}

	public void SetDeilyDayQuest()
	{
		Init();
		ulong[] questOIDs = m_QuestMgr.DayQuestOIDs;		// 受けてるミッションのIDリストです
		if(questOIDs == null)	return;

		int max = questOIDs.Length;
		int count = 0;
		for(byte ii=0; ii<questOIDs.Length; ++ii)
		{
			// 前提：クリアしたとき、一緒にExcuteByIDするので、クエストの達成条件充足と(受けてない|受けて終わった)クエストがごっちゃになっている場合がある
			// 報酬受けていれば、受けてたクエストだと判定する
			ZenriMex.Quest quest = m_QuestMgr.GetQuest(questOIDs[ii]);
			// A quest counts only when both flags are set. For example, five IDs with three such
			// quests give the text "status 3 / 5" and a slider value of 0.6.
			if(quest.isRewarded && quest.isComplete)
				count += 1;
		}

		m_Titlelbl.text = LocalizeArdor.GetUIString("DAY_QUEST_ING_TITLE", "UI_ST");
		m_CompleteTitle.text = LocalizeArdor.GetUIString("DAY_QUEST_ING_TITLE", "UI_ST");		
		m_DrawBtnInfo.text = LocalizeArdor.GetUIString("DAY_QUEST_COMPLATE_REWARD", "UI_ST");
		// Clears the earlier text so that repeated calls do not pile up.
		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat("{0} {1} / {2}",LocalizeArdor.GetUIString("COMPLETE_MISSION_DAY_STATUS", "UI_ST"), count, max);
		m_Inglbl.overflowMethod = UILabel.Overflow.ResizeFreely;
		m_Inglbl.text = m_txt.ToString();		
		m_IngSlider.value = Convert.ToSingle(count) / Convert.ToSingle(max);

		// With an empty ID list, the slider is hidden and the method stops, so the claim button
		// stays hidden as Init left it.
		if(max == 0)
		{
			NGUITools.SetActive(m_IngSlider.gameObject, false);
			return;
		}
		

		// Once all day quests are cleared, the claim button appears only while the reward is
		// unclaimed. After the reward is claimed, the slider comes back instead.
		if(m_QuestMgr.isAllClearDayQuest)
		{
			NGUITools.SetActive(m_CompleteBtn.gameObject, false);
			NGUITools.SetActive(m_IngSlider.gameObject, false);
			if(!m_QuestMgr.isRecvedDayQuestReward)
				NGUITools.SetActive(m_CompleteBtn.gameObject, true);
			else
			{
				m_CompleteTitle.text = LocalizeArdor.GetUIString("DAY_QUEST_ING_TITLE", "UI_ST");		
				m_DrawBtnInfo.text = LocalizeArdor.GetUIString("DAY_QUEST_COMPLATE_REWARD", "UI_ST");	
				NGUITools.SetActive(m_IngSlider.gameObject, true);
			}
		}
		else
		{
			NGUITools.SetActive(m_IngSlider.gameObject, true);
		}
		
	}

	public void SetDeilyWeekQuest()
	{
		Init();
		ulong[] questOIDs = m_QuestMgr.WeekQuestOIDs;		// 受けてるミッションのIDリストです
		if(questOIDs == null)	return;			

		int max = questOIDs.Length;
		int count = 0;
		for(byte ii=0; ii<questOIDs.Length; ++ii)
		{
			// 前提：クリアしたとき、一緒にExcuteByIDするので、クエストの達成条件充足と(受けてない|受けて終わった)クエストがごっちゃになっている場合がある
			// 報酬受けていれば、受けてたクエストだと判定する
			ZenriMex.Quest quest = m_QuestMgr.GetQuest(questOIDs[ii]);
			if(quest.isRewarded && quest.isComplete)
				count += 1;
		}

		m_Titlelbl.text = LocalizeArdor.GetUIString("WEEK_QUEST_ING_TITLE", "UI_ST");
		m_CompleteTitle.text = LocalizeArdor.GetUIString("WEEK_QUEST_COMPLATE_TITLE", "UI_ST");
		m_DrawBtnInfo.text = LocalizeArdor.GetUIString("WEEK_QUEST_COMPLATE_REWARD", "UI_ST");	
		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat("{0} {1} / {2}",LocalizeArdor.GetUIString("COMPLETE_MISSION_WEEK_STATUS", "UI_ST"), count, max);
		m_Inglbl.overflowMethod = UILabel.Overflow.ResizeFreely;
		m_Inglbl.text = m_txt.ToString();
		m_IngSlider.value = Convert.ToSingle(count) / Convert.ToSingle(max);

		if(max == 0)
		{
			NGUITools.SetActive(m_IngSlider.gameObject, false);
			return;
		}

		// Same pattern as the day case, but here the week completion labels are refreshed before
		// the claim button is shown.
		if(m_QuestMgr.isAllClearWeekQuest)
		{
			NGUITools.SetActive(m_CompleteBtn.gameObject, false);
			NGUITools.SetActive(m_IngSlider.gameObject, false);

			if(!m_QuestMgr.isRecvedWeekQuestReward)
			{
				m_CompleteTitle.text = LocalizeArdor.GetUIString("WEEK_QUEST_COMPLATE_TITLE", "UI_ST");		
				m_DrawBtnInfo.text = LocalizeArdor.GetUIString("WEEK_QUEST_COMPLATE_REWARD", "UI_ST");	
				NGUITools.SetActive(m_CompleteBtn.gameObject, true);
			}
			else
				NGUITools.SetActive(m_IngSlider.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(m_IngSlider.gameObject, true);			
		}
	}

	void ReceiveReward()
	{
		// Nothing is sent before Init has cached the container. A mission kind other than Day or
		// Week also sends nothing.
		if(m_MissionMgr == null)	return;
		if(Container_Mission.eMisstion.Day == m_MissionMgr.eDeilyMission)
			ZenriMex.ArdorServerCaller.Instance.C2S_GetDayAllClearReward();
		else if(Container_Mission.eMisstion.Week == m_MissionMgr.eDeilyMission)
			ZenriMex.ArdorServerCaller.Instance.C2S_GetWeekAllClearReward();		
	}
}

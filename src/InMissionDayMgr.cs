using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class InMissionDayMgr : MonoBehaviour {

	Container_Mission m_MissionMgr;
	ZenriMex.QuestMgr  m_QuestMgr;
	StringBuilder m_txt = new StringBuilder();

	public UILabel			m_MissionT;

	/// <summary>
	/// Rebuilds the daily quest list each time; IDs the manager cannot resolve as daily quests go
	/// in as null.
	/// </summary>
	public void SetFunc()
	{
		if(m_MissionMgr == null)	m_MissionMgr = UIStateMachine.StackPeek().GetComponent<Container_Mission>();
		if(m_QuestMgr == null)		m_QuestMgr = ZenriMex.ZenriMexMgr.MyUser.questMgr;
		if(m_QuestMgr.DayQuestOIDs == null) return;
		List<ZenriMex.DayQuest> QuestList = new List<ZenriMex.DayQuest>();
		
		for(int ii=0; ii<m_QuestMgr.DayQuestOIDs.Length; ++ii)
		{
			ZenriMex.DayQuest quest = m_QuestMgr.GetQuest(m_QuestMgr.DayQuestOIDs[ii]) as ZenriMex.DayQuest;
			QuestList.Add(quest);
		}

		// 完了＞未完了
		// 個別はquestId昇順（リンクシートのquestIdと同等）
		QuestList.Sort(
			delegate(ZenriMex.DayQuest x, ZenriMex.DayQuest y){
				// Finished quests sort first (true maps to 1, negated), ties by ascending quest
				// ID; if a null entry throws, null entries sort last, others by quest ID alone.
				try
				{
					byte A = Convert.ToByte(x.isComplete);
					byte B = Convert.ToByte(y.isComplete);
					if(A.CompareTo(B) == 0) return x.questID.CompareTo(y.questID);
					else return -(A.CompareTo(B));
				}
				catch{
					if(x == null || y == null) return (x == null ? 1 : 0) - (y == null ? 1 : 0);
					return x.questID.CompareTo(y.questID);
				}
			}
		);

		m_MissionMgr.SetWarpContent_Day(QuestList);
	}

	public void UpdateFunc()
	{
		SetFunc();
	}
}

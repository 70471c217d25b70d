/*
 * Builds the weekly quest list for the mission screen. Each weekly OID on the user's quest manager
 * is resolved to a WeekQuest, and the list is sorted and handed to the mission container. The
 * container and quest manager are cached on the first call, and UpdateFunc rebuilds the list the
 * same way.
 */
using ZenriMex;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class InMissionWeekMgr : MonoBehaviour
{
    Container_Mission m_MissionMgr;

    QuestMgr m_QuestMgr;
    public UILabel m_MissionT;

    StringBuilder m_txt = new StringBuilder();
    
    public void SetFunc()
    {
        //메인 홈의 UI Stack에서 미션 Container를 가져온다.
        if (m_MissionMgr == null)
        {
            m_MissionMgr = UIStateMachine.StackPeek().GetComponent<Container_Mission>();
        }
        

        // 미션매니저 위에꺼에서 해서.
        if (m_QuestMgr == null)
        {
            User nowUser = ZenriMexMgr.MyUser;
            m_QuestMgr = nowUser.questMgr;
        }
        // With no weekly OIDs the container is left as it was.
        if (m_QuestMgr.WeekQuestOIDs == null)
            return;

        // 주간미션 리스트 생성
        List<WeekQuest> WeekMissionList = new List<WeekQuest>();
        for (int i = 0; i < m_QuestMgr.WeekQuestOIDs.Length; i++)
        {
            // The as cast yields null for a quest of another kind, and such null entries are still
            // added.
            WeekQuest data = m_QuestMgr.GetQuest(m_QuestMgr.WeekQuestOIDs[i]) as WeekQuest;
            WeekMissionList.Add(data);
        }
        //리스트들 정렬
        WeekMissionList.Sort((x, y) => {
            try
            {
                byte byte0x = Convert.ToByte(x.isComplete);
                byte byte0y = Convert.ToByte(y.isComplete);
                if(-byte0x.CompareTo(byte0y) == 0)
                {
                    return x.questID.CompareTo(y.questID);
                }
                return -byte0x.CompareTo(byte0y);
            }
            catch { return (x == null || y == null) ? (x == null ? 1 : 0) - (y == null ? 1 : 0) : x.questID.CompareTo(y.questID); }
        });
        m_MissionMgr.SetWarpContent_Week(WeekMissionList);
    }
    public void UpdateFunc()
    {
        SetFunc();
    }
}

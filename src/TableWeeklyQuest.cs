/*
 * Loads weekly quests by ID, packs each row's three mission numbers into m_MissionList, and groups
 * quest IDs by WEEK_No. GetQuestList picks the group for the current week, found by counting whole
 * weeks from a fixed reference day on the server clock and cycling through weeks 1 to 5.
 */
using System;
using System.Collections.Generic;
using ZenriMex;

/// <summary>
/// 주간 미션 관리
/// </summary>
public class TableWeeklyQuest : TableData<TableWeeklyQuest, DataWeeklyQuest>
{
    private Dictionary<int, DataWeeklyQuest> Dic = new Dictionary<int, DataWeeklyQuest>();

    // 주별 데이터
    private readonly Dictionary<byte, List<int>> Dic_WeekOfMonth = new Dictionary<byte, List<int>>();

    protected override void Init()
    {
        DataWeeklyQuest data = null;

        for (int i = 0, max = Data.Length; max > i; ++i)
        {
            data = Data[i];
            // Keeps the three missions in column order, zeros included.
            data.m_MissionList = new int[] { data.Mission_No_1, data.Mission_No_2, data.Mission_No_3 };
            Dic.Add(Data[i].ID, Data[i]);

            if (false == Dic_WeekOfMonth.ContainsKey(data.WEEK_No))
                Dic_WeekOfMonth.Add(data.WEEK_No, new List<int>());

            Dic_WeekOfMonth[data.WEEK_No].Add(data.ID);
        }
        Data = null;
    }

    #region Func
	
    /// <summary>
    /// 주별 데이터를 찾는다
    /// </summary>
    public DataWeeklyQuest Find(int _questID)
    {
        return Dic.ContainsKey(_questID) ? Dic[_questID] : null;
    }

    public bool IsEnableID(int QuestID)
    {
        return ((null == Find(QuestID)) == false);
    }

    public List<int> GetQuestList()
    {
        List<int> missions;
        // Returns null when no row has the current week number.
        if (!Dic_WeekOfMonth.TryGetValue(this.GetCurrentWeekOfMonth(), out missions))
            return null;

        return missions;
    }

    private byte GetCurrentWeekOfMonth()
    {
        // 기준일, 2015.11.22, 주수는 1~5
        DateTime startDay = new DateTime(2015, 11, 22);

        // Days since the reference day, divided by 7 and taken modulo 5, plus 1: 20 days gives 2 %
        // 5 + 1 = 3, and 35 days gives 5 % 5 + 1 = 1.
        return (byte)((ServerTime.Now - startDay).Days / 7 % 5 + 1);
    }
    #endregion Func
}

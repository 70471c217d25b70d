/*
 * Loads sub quests by ID and tracks the largest ID. Unlike the other tables here, Init leaves Data
 * set, so GetData returns the loaded array. IsNotCompleteQuest reads the current user's quest
 * manager from ArdorServer, so it needs a logged-in user.
 */
using System.Linq;
using System.Collections.Generic;
using ZenriMex;

public class TableSubQuest : TableData<TableSubQuest, DataSubQuest>
{
    private Dictionary<int, DataSubQuest> Dic = new Dictionary<int, DataSubQuest>();

    public List<int> subQuestIDs
    {
        // Copies the keys into a new list on each read.
        get { return Dic.Keys.ToList(); }
    }

    /// <summary>
    /// Starts at 0, so it stays 0 if no ID is positive.
    /// </summary>
    private int maxSubQuestID;

    #region Override
    /// <summary>
    /// 초기화
    /// </summary>
    protected override void Init()
    {
        for (int i = 0, iMax = Data.Length; iMax > i; ++i)
        {
            Dic.Add(Data[i].ID, Data[i]);
            if (maxSubQuestID < Data[i].ID)
                maxSubQuestID = Data[i].ID;
        }
    }
    #endregion Override

    #region Func
    public DataSubQuest Find(int _id)
    {
        return Dic.ContainsKey(_id) ? Dic[_id] : null;
    }

    public DataEvent.eTrigger ConvertFrom(DataMainQuest.eQuestTrigger _trigger)
    {
        // Delegates to TableMainQuest, so that table must be created first.
        return TableMainQuest.Instance.ConvertFrom(_trigger);
    }

    public DataSubQuest[] GetData()
    {
        return Data;
    }

    public bool IsEnableID(int ID)
    {
        return Dic.ContainsKey(ID);
    }

    public int MaxQuestID()
    {
        return maxSubQuestID;
    }

    public List<DataSubQuest> IsNotCompleteQuest()
    {
        User myUser = ArdorServer.MyUser;
        QuestMgr questMgr = myUser.questMgr;

        List<DataSubQuest> questList = new List<DataSubQuest>();
        // Order follows dictionary enumeration; the result is empty when every sub quest is
        // complete.
        foreach (DataSubQuest subQuest in Dic.Values)
        {
            if (false == questMgr.IsCompleteSubQuest(subQuest.ID))
            {
                questList.Add(subQuest);
            }
        }
        return questList;
    }
    #endregion Func
}

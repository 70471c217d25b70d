/*
 * Loads main quests by ID and records the value at which each town opens. Init seeds town 1 with
 * 0, creates TableMission, then for each quest with a nonzero EndTown takes the first m_Option1
 * value of that quest's mission; the first quest seen for a town wins. IsOpenTown and
 * GetActNoOpenTown read this map.
 */
using System.Collections.Generic;
using ZenriMex;

public class TableMainQuest : TableData<TableMainQuest, DataMainQuest>
{
    private Dictionary<int, DataMainQuest> Dic = new Dictionary<int, DataMainQuest>();

    private Dictionary<eTownType, int> townOpenQuestID = new Dictionary<eTownType, int>();

    protected override void Init()
    {
        // Town 1 opens at value 0, so IsOpenTown is true for it with any cleared act of 0 or more.
        townOpenQuestID.Add((eTownType)1, 0);

        // Must come before the loop, since GetMission reads TableMission.
        TableMission.Create(null);

        for (int i = 0, iMax = Data.Length; iMax > i; ++i)
        {
            Dic.Add(Data[i].ID, Data[i]);

            // 오픈되는 마을-퀘스트쌍을 저장한다
            if (0 == (int)Data[i].EndTown)
                continue;

            eTownType openTownType = ConvertFrom(Data[i].EndTown);
            if (false == townOpenQuestID.ContainsKey(openTownType))
            {
                DataMission item = Data[i].GetMission();
                // Only the first option value of the mission counts as the town's opening value.
                int quest_no = item.m_Option1[0];
                townOpenQuestID.Add(openTownType, quest_no);
            }
        }
        Data = null;
    }

    #region Func
    public DataMainQuest Find(int _id)
    {
        return Dic.ContainsKey(_id) ? Dic[_id] : null;
    }

    public DataEvent.eTrigger ConvertFrom(DataMainQuest.eQuestTrigger _trigger)
    {
        return (DataEvent.eTrigger)_trigger;
    }

    public bool IsEnableID(int ID)
    {
        return Dic.ContainsKey(ID);
    }

    private ZenriMex.eTownType ConvertFrom(DataMainQuest.eQuestTownType _eTownType)
    {
        // Casts through byte, so TownFire (3) becomes eTownType 3.
        return (eTownType)(byte)_eTownType;
    }

    public bool IsOpenTown(eTownType _townType, int easyModeClearActNo)
    {
        int open_id = 0;
        if (false == townOpenQuestID.TryGetValue(_townType, out open_id))
            return false;

        // With an opening value of 3, a cleared act of 3 gives true and 2 gives false; towns with
        // no entry are never open.
        return easyModeClearActNo >= open_id;
    }

    public int GetActNoOpenTown(eTownType _townType)
    {
        int open_actNo = 0;
        if (false == townOpenQuestID.TryGetValue(_townType, out open_actNo))
            return -1;

        // Returns -1 when no quest opens the town.
        return open_actNo;
    }
    #endregion Func
}

/*
 * Describes the monsters met on each floor of a gold dungeon: character, level, boss flag and
 * scaled stats. TableGoldDungeonStageSet.Init indexes rows two ways, as a list per MultiDGID for
 * all encounters of one dungeon and singly by the row's own ID. Find returns a dungeon's list,
 * GetBossID picks the boss character from it, and FindStageSet looks up one row. Data is released
 * after indexing, so only these dictionaries hold the rows.
 */
using System.Collections.Generic;

/// <summary>
/// 승급던전 조우 테이블
/// </summary>
public class DataGoldDungeonStageSet
{
    public const string DATA_PATH = "Assets/BundleResources/GameData/GoldDungeon/GoldDungeonStageSet.txt";

    public readonly int ID;
    public readonly int MultiDGID;
    public readonly int Floor;
    public readonly int Group;
    public readonly eScenarioSpawner SpawnerType;
    public readonly int CharacterID;
    public readonly int Level;
    public readonly int Boss;
    public readonly int Scale;
    public readonly int HP;
    public readonly int Atk;
    public readonly int Def;
    public readonly int Cri;
    public readonly int BossHPBarCount;
}

public class TableGoldDungeonStageSet : TableData<TableGoldDungeonStageSet, DataGoldDungeonStageSet>
{
    private Dictionary<int, List<DataGoldDungeonStageSet>> Dic = new Dictionary<int, List<DataGoldDungeonStageSet>>();
    private Dictionary<int, DataGoldDungeonStageSet> DicSetID = new Dictionary<int, DataGoldDungeonStageSet>();

    protected override void Init()
    {
        DataGoldDungeonStageSet goldDungeonStage = null;
        for (int i = 0, max = Data.Length; i < max; ++i)
        {
            goldDungeonStage = Data[i];
            List<DataGoldDungeonStageSet> list;
            // Groups rows by dungeon, creating a list the first time a MultiDGID appears; rows
            // stay in file order within each list.
            if (false == Dic.TryGetValue(Data[i].MultiDGID, out list))
            {
                list = new List<DataGoldDungeonStageSet>();
                Dic.Add(Data[i].MultiDGID, list);
            }
            list.Add(Data[i]);
            // Throws on a repeated row ID, though several rows may share a MultiDGID.
            DicSetID.Add(Data[i].ID, Data[i]);
        }
        Data = null;
    }

    /// <summary>
    /// Returns the stored list itself, so changes a caller makes to it change the table.
    /// </summary>
    public List<DataGoldDungeonStageSet> Find(int dgID)
    {
        List<DataGoldDungeonStageSet> left = null;
        if (Dic.TryGetValue(dgID, out left))
            return left;
        return null;
    }

    /// <summary>
    /// Uses the first row in file order with Boss equal to 1; returns 0 when the dungeon is unknown
    /// or has no boss row.
    /// </summary>
    public int GetBossID(int dgID)
    {
        List<DataGoldDungeonStageSet> list = Find(dgID);
        if (list != null)
        {
            DataGoldDungeonStageSet stage = list.Find(x => x.Boss == 1);
            if (stage != null)
                return stage.CharacterID;
        }

        return 0;
    }

    public DataGoldDungeonStageSet FindStageSet(int id)
    {
        DataGoldDungeonStageSet setData = null;
        if(DicSetID.TryGetValue(id, out setData))
        {
            return setData;
        }

        return null;
    }
}

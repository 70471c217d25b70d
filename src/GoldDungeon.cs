/*
 * Describes gold dungeons, each tied to a weekday and a single or multi type, with up to four
 * floor entries and two clear rewards. TableGoldDungeon.Init indexes every row by ID, packs CL_RWD
 * and CL_RWD_2 into Rewards and then drops the loaded array, so Find and GetDGList both read the
 * dictionary. GetDGList returns the dungeons whose type and weekday both match.
 */
using System;
using System.Collections.Generic;
using ZenriMex;

/// <summary>
/// 승급던전 테이블
/// </summary>
public class DataGoldDungeon
{
    public const string DATA_PATH = "Assets/BundleResources/GameData/GoldDungeon/GoldDungeon.txt";

    public enum EnumDGType
    {
        E_SINGLE = 1,
        E_MULTI,
        E_MAX
    }

    /// <summary>
    /// Number of FL columns read into Floors.
    /// </summary>
    public const int MAX_FLOOR_COUNT = 4;

    public readonly int ID;
    public readonly DayOfWeek WEEK_No;
    public readonly EnumDGType Multi_SW;
    public readonly int ACT_NM;
    public readonly int CL_RWD;
    public readonly int CL_RWD_2;
    [GameDataFieldAttribute("FL", MAX_FLOOR_COUNT)]
    public readonly DataFloor[] Floors;

    public readonly int ReqBattlePoint;
    public readonly int Limit_SigleAct;
    public readonly int ReqElemental;
    public readonly eGameDifficultyType Difficulty;

    [NoneGameDataFieldAttribute]
    public int[] Rewards;

    /// <summary>
    /// Floors are numbered from 1: floor 1 reads Floors[0]; floor 0 or a floor past the array's end
    /// returns null.
    /// </summary>
    public DataFloor GetDataFloor(int floor)
    {
        int index = floor - 1;
        if (index >= Floors.Length || index < 0)
            return null;

        return Floors[index];
    }

    /// <summary>
    /// Turns the element number into a lowercase letter: 1 gives "a", 3 gives "c".
    /// </summary>
    public string GetStrReqElementIcon()
    {
        return ((char)('a' + ReqElemental - 1)).ToString();
    }
}

public class TableGoldDungeon : TableData<TableGoldDungeon, DataGoldDungeon>
{
    private Dictionary<int, DataGoldDungeon> dic = new Dictionary<int, DataGoldDungeon>();

    protected override void Init()
    {
        DataGoldDungeon goldDungeon = null;
        for (int i = 0, max = Data.Length; i < max; ++i)
        {
            goldDungeon = Data[i];
            goldDungeon.Rewards = new int[] { goldDungeon.CL_RWD, goldDungeon.CL_RWD_2 };

            // Dictionary.Add throws on a repeated ID, so IDs must be unique in the file.
            dic.Add(Data[i].ID, Data[i]);
        }

        // After this, Data is null, so every lookup must go through dic.
        Data = null;
    }

    public DataGoldDungeon Find(int _id)
    {
        DataGoldDungeon goldDungeon = null; 
        dic.TryGetValue(_id, out goldDungeon);
        return goldDungeon;
    }

    /// <summary>
    /// Builds a new list on each call; it is empty when nothing matches, and its order follows
    /// dictionary enumeration.
    /// </summary>
    public List<DataGoldDungeon> GetDGList(DataGoldDungeon.EnumDGType eType, DayOfWeek week)
    {
        List<DataGoldDungeon> list = new List<DataGoldDungeon>();

        foreach (DataGoldDungeon data in dic.Values)
        {
            DataGoldDungeon goldDungeon = data as DataGoldDungeon;
            if (goldDungeon.Multi_SW != eType)
                continue;

            if (goldDungeon.WEEK_No != week)
                continue;

            list.Add(goldDungeon);
        }

        return list;
    }
}

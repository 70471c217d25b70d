/*
 * Indexes buff icon rows twice: by ID, and by a key built from Type and TypeID, which Find uses.
 * Data is kept after Init.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// BuffIcon
/// </summary>
public class TableBuffIcon : TableData<TableBuffIcon, DataBuffIcon>
{
    protected Dictionary<int, DataBuffIcon> dataDictionary = new Dictionary<int, DataBuffIcon>();
    protected Dictionary<int, DataBuffIcon> dataDictionaryByCustomKey = new Dictionary<int, DataBuffIcon>();

    /// <summary>
    /// 초기화
    /// </summary>
    protected override void Init()
    {
        dataDictionary.Clear();
        dataDictionaryByCustomKey.Clear();
        int dataCount = Data.Length;
        for (int i = 0; i < dataCount; i++)
        {
            // Rows with an ID of 0 or below are left out of the ID index, but every row still gets
            // a Type key.
            if (Data[i].ID > 0)
            {
                dataDictionary.Add(Data[i].ID, Data[i]);
            }
        }

        for (int i = 0; i < dataCount; i++)
        {
            DataBuffIcon data = Data[i];
            int key = MakeKey(data.Type, data.TypeID);
            dataDictionaryByCustomKey.Add(key, data);
        }
    }

    public DataBuffIcon Find(ZenriMex.eBuffType type, ZenriMex.eBuffOptionID typeID)
    {
        DataBuffIcon data = null;
        int key = MakeKey((int)type, (int)typeID);
        dataDictionaryByCustomKey.TryGetValue(key, out data);
        return data;
    }

    private int MakeKey(int type, int typeID)
    {
        // Example: Type 2 with TypeID 15 gives 2015. Keys stay distinct only while TypeID is
        // between 0 and 999, and a repeated key makes Add throw.
        int key = (type * 1000) + typeID;
        return key;
    }
}

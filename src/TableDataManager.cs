/*
 * Registry of live tables keyed by data class name, filled and emptied by TableData as tables load
 * and reload. Registration keeps the first entry for a name, and DestroyAllTables resets each
 * table's singleton before emptying the registry.
 */
using System.Collections.Generic;

public static class TableDataManager
{
    public static Dictionary<string, ITableData> TableDataDict = new Dictionary<string, ITableData>();

    public static void RegisterTable(ITableData data)
    {
        if (TableDataDict.ContainsKey(data.GetTableName()))
            return;

        TableDataDict[data.GetTableName()] = data;
    }

    public static void UnregisterTable(ITableData data)
    {
        if (false == TableDataDict.ContainsKey(data.GetTableName()))
            return;

        TableDataDict.Remove(data.GetTableName());
    }

    public static void DestroyAllTables()
    {
        if (0 == TableDataDict.Count)
            return;

        foreach (KeyValuePair<string, ITableData> pair in TableDataDict)
        {
            pair.Value.DestroyInstance();
        }

        TableDataDict.Clear();
    }
}

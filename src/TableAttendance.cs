/*
 * Indexes attendance rows by Id into DIC during Init and then releases the Data array; Find
 * returns null for an unknown id.
 */
using UnityEngine;
using System.Collections.Generic;


public class TableAttendance : TableData<TableAttendance, DataAttendance> {

    private Dictionary<int, DataAttendance> DIC = new Dictionary<int, DataAttendance>();

    /// <summary>
    /// 라이프 사이클중에 데이터를 초기 세팅 한다.
    /// </summary>
    protected override void Init()
    {
        for (int i = 0, iMax = Data.Length; i < iMax; i++)
            DIC.Add(Data[i].Id, Data[i]);

        Data = null;
    }

    public DataAttendance Find(int id)
    {
        return DIC.ContainsKey(id) ? DIC[id] : null;
    }
}

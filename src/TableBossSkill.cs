/*
 * Indexes boss skill rows by boss and then by slot, and serves either one row or a per-boss list.
 * Init clears and refills Dic, then releases Data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// DataBossSkill
/// </summary>
public class TableBossSkill : TableData<TableBossSkill, DataBossSkill>
{
    private Dictionary<int, Dictionary<int, DataBossSkill>> Dic =
        new Dictionary<int, Dictionary<int, DataBossSkill>>();
    /// <summary>
    /// 초기화
    /// </summary>
    protected override void Init()
    {
        Dic.Clear();
        for(int i=0, j=Data.Length; i < j; i++)
        {
            if(!Dic.ContainsKey(Data[i].BossID))
            {
                Dic.Add(Data[i].BossID, new Dictionary<int, DataBossSkill>());
            }
            // A repeated SlotNo for the same boss makes Add throw.
            Dic[Data[i].BossID].Add(Data[i].SlotNo, Data[i]);
        }

        Data = null;
    }


    public List<DataBossSkill> Finds(int BossID)
    {
        if (!Dic.ContainsKey(BossID)) 
            return null;
        

        // Returns a new list on each call. An unknown boss gives null rather than an empty list,
        // as does a missing slot in Find.
        return Dic[BossID].Values.ToList();
    }
    public DataBossSkill Find(int BossID, int SlotNo)
    {
        if(!Dic.ContainsKey(BossID))
            return null;

        if(!Dic[BossID].ContainsKey(SlotNo))
            return null;
        else return Dic[BossID][SlotNo];
    }
}

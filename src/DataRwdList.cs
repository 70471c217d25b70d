/*
 * Indexes reward list rows by their No column and returns null for a number not in the table.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;

public class DataRWDList 
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/RWDList.txt";
	public readonly int No;
	public readonly eRewardType RWD_Type;
	public readonly int ID_VL;
	public readonly int RWD_VL;
}

public class TableRWDList : TableData<TableRWDList, DataRWDList>
{
	Dictionary<int, DataRWDList> Dic = new Dictionary<int, DataRWDList>();

	protected override void Init()
	{
		// A repeated No makes Dictionary.Add throw.
		for(int i = 0, iMax = Data.Length; i < iMax; ++i) 
			Dic.Add(Data[i].No, Data[i]);
		Data = null;
	}

	public DataRWDList Find(int _id)
	{
		return Dic.ContainsKey(_id) ? Dic[_id] : null;
	}
}

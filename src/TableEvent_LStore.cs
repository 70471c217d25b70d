/*
 * Loads event store rows and indexes them by LStore_No so that a store entry can be looked up by
 * number. Init moves every row into the dictionary and then drops the raw Data array, so later
 * reads go through Find.
 */
using System;
using System.Collections.Generic;

public class DataEvent_LStore
{
	public const string DATA_PATH = @"GameData/Event_LStore";
 	public readonly Int32 LStore_No; 
 	public readonly String LStore_Start_Time; 
 	public readonly String LStore_End_Time; 
 	public readonly string Sell_Item_ID; 
 	public readonly string D60_Item_ID; 
 	public readonly string D30_Item_ID; 
 	public readonly string D10_Item_ID; 
 	public readonly int D_Item_Count; 
 	public readonly int D_Item_Icon; 
 	public readonly int D_Cost; 
 	public readonly string LStor_Name; 
 	public readonly string LStor_DESC; 
 	public readonly int LStor_Sell_Limit; 
}

public class TableEvent_LStore : TableData<TableEvent_LStore, DataEvent_LStore>
{
	Dictionary<int, DataEvent_LStore> dict = new Dictionary<int, DataEvent_LStore>();

	protected override void Init()
	{
		for (int index = 0, maxCount = Data.Length; index < maxCount; index++)
		{
			// A repeated LStore_No makes Dictionary.Add throw ArgumentException.
			dict.Add(Data[index].LStore_No, Data[index]);
		}
		Data = null;
	}
	
	public DataEvent_LStore Find(int lStoreNo)
	{
		if (!dict.ContainsKey(lStoreNo))
			return null;

		return dict[lStoreNo];
	}
}

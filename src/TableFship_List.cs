/*
 * Indexes Fship_List rows by SM_Grade so that a row can be looked up by grade.
 */
using System;
using System.Collections.Generic;

public class DataFship_List
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/Fship_List.txt";
 	public readonly Int32 SM_Grade; 
 	public readonly Int32 Fship_Up_VL; 
 	public readonly Int32 First_CW_RWD; 
 	public readonly Int32 Repeat_CW_RWD; 
}

public class TableFship_List : TableData<TableFship_List, DataFship_List>
{
	Dictionary<int, DataFship_List> dic = new Dictionary<int, DataFship_List>();

	protected override void Init()
	{
		DataFship_List element = null;

		for (int i = 0; i < Data.Length; i++)
		{
			element = Data[i];
			
			// A repeated SM_Grade makes Dictionary.Add throw ArgumentException.
			dic.Add(Data[i].SM_Grade, Data[i]);
		}

		Data = null;
	}

	public DataFship_List Find(int grade)
	{
		DataFship_List val = null;
		// TryGetValue leaves val null when the grade is missing, so Find returns null in that
		// case.
		dic.TryGetValue(grade, out val);
		return val;
	}
}

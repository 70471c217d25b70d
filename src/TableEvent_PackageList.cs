/*
 * Groups package list rows by ListID into arrays built up one row at a time, and FindByListID
 * returns the group for a ListID. Init leaves the raw Data array in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

public class DataEvent_PackageList
{
	public const string DATA_PATH = @"Assets/BundleResources/GameData/Event_PackageList.txt";
	public readonly int ID;
	public readonly int ListID;
	public readonly int DailyPackage_GiveType;
	public readonly int GrowPackage_ReqLevel;
	public readonly int GMSRewardID;   
	public readonly int Count;
}

public class TableEvent_PackageList : TableData<TableEvent_PackageList, DataEvent_PackageList>
{
	Dictionary<int, DataEvent_PackageList[]> listIDDict = new Dictionary<int, DataEvent_PackageList[]>();

	protected override void Init()
	{
		DataEvent_PackageList[] list = null;

		foreach (DataEvent_PackageList data in Data)
		{
			if (listIDDict.ContainsKey(data.ListID))
			{
				list = listIDDict[data.ListID];
			}
			else
			{
				list = new DataEvent_PackageList[0];
				listIDDict[data.ListID] = list;
			}

			int nLength = list.Length;
			// Array.Resize makes a new array, which is why it is stored back under ListID; rows
			// keep their file order.
			Array.Resize(ref list, list.Length + 1);
			list[nLength] = data;
			listIDDict[data.ListID] = list;
		}
	}

	public DataEvent_PackageList[] FindByListID(int listID)
	{
		// A missing ListID yields a new empty array, never null.
		if (!listIDDict.ContainsKey(listID))
			return new DataEvent_PackageList[0];

		return listIDDict[listID];
	}
}

/*
 * Groups event package rows by package type into arrays, so callers can list the packages of one
 * type or pick a single package by Pack_No. Each row also builds its shop prefab path from the
 * resource path table and its own PrefabName.
 */
using System;
using System.Collections.Generic;
using ZenriMex;

public class DataEvent_Package
{
	public const string DATA_PATH = @"Assets/BundleResources/GameData/Event_Package.txt";
 	public readonly Int32 Pack_No; 
 	public readonly String Pack_PID; 
 	public readonly String Pack_Start_Time; 
 	public readonly String Pack_End_Time; 
 	public readonly ePackType Pack_Type; 
 	public readonly Int32 Pack_Sell_Limit; 
 	public readonly String Pack_NM; 
 	public readonly Int32 Pack_Cost; 
	public readonly Int32 IMS_Code;
	public readonly String Pack_IOS_PID;
	public readonly Int32 DaliyPack_GiveDay;
	public readonly Int32 ListID;     
	public readonly Int32 MainNotiCheck;
	public readonly string PrefabName;

	public string GetShopItemPrefabPath()
	{
		// Joins the PACKAGESHOPITEM_PATH folder and PrefabName as folder/name.prefab.
		return NHCommonUtils.Fmt("{0}/{1}.prefab", TableData<TableResourcePath, DataResourcePath>.Instance.FindPathByID(eResourcePath.PACKAGESHOPITEM_PATH), PrefabName);
	}
}

public class TableEvent_Package : TableData<TableEvent_Package, DataEvent_Package>
{
	Dictionary<ePackType, DataEvent_Package[]> packageListDict = new Dictionary<ePackType, DataEvent_Package[]>();
	
	protected override void Init()
	{
		DataEvent_Package[] list = null;

		foreach (DataEvent_Package data in Data)
		{
			if (packageListDict.ContainsKey(data.Pack_Type))
			{
				list = packageListDict[data.Pack_Type];
			}
			else
			{
				list = new DataEvent_Package[0];
				packageListDict.Add(data.Pack_Type, list);
			}

			int nLength = list.Length;
			// Array.Resize allocates a new array, so it has to be written back to the dictionary
			// below; otherwise the entry would keep the shorter array. Rows of one type stay in
			// file order.
			Array.Resize(ref list, list.Length + 1);
			list[nLength] = data;
			packageListDict[data.Pack_Type] = list;
		}

		Data = null;
	}

	public DataEvent_Package[] FindByPackageType(ePackType packType)
	{
		// Unknown types get a fresh empty array rather than null, while known types return the
		// stored array itself.
		if (!packageListDict.ContainsKey(packType))
			return new DataEvent_Package[0];

		return packageListDict[packType];
	}

	public DataEvent_Package Find(ePackType packType, int ID)
	{
		if (packageListDict.ContainsKey(packType))
		{
			// Returns null when no row of that type has this Pack_No, the same result as for an
			// unknown type.
			DataEvent_Package find = Array.Find<DataEvent_Package>(packageListDict[packType], x => x.Pack_No == ID);
			return find;
		}

		return null;
	}
}

/*
 * Indexes GMS_RWD reward rows by GMS_ID; Find returns the row or null.
 */
using System.Collections.Generic;

using ZenriMex;

public class DataGMS_RWD
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/GMS_RWD.txt";
	public readonly int GMS_ID;
	public readonly eRewardType GMS_RWD_Type;
	public readonly int GMS_ID_VL;
	public readonly int GMS_VL;
	public readonly string GMS_Item_Name;
	public readonly int IMS_Code;
}

public class TableGMS_RWD : TableData<TableGMS_RWD, DataGMS_RWD>
{
	private Dictionary<int, DataGMS_RWD> Dic = new Dictionary<int, DataGMS_RWD>();

	protected override void Init()
	{
		// Each GMS_ID must be unique, since Dictionary.Add throws on a repeat, and Data is
		// released once the dictionary holds every row.
		for (int nIndex = 0, nCount = Data.Length; nIndex < nCount; nIndex++)
			Dic.Add(Data[nIndex].GMS_ID, Data[nIndex]);

		Data = null;
	}

	public DataGMS_RWD Find(int id)
	{
		if (!Dic.ContainsKey(id))
			return null;

		return Dic[id];
	}
}

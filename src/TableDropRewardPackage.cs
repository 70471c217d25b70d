/*
 * Groups reward IDs by package ID so that all rewards of a package can be fetched as one list.
 */
using System;
using System.Collections.Generic;

public class DataDropRewardPackage
{
	public const string DATA_PATH = @"Assets/BundleResources/GameData/DropRewardPackage.txt";
	public readonly Int32 PackageID; 
 	public readonly Int32 RewardID; 
 	public readonly Int32 DropSection; 
}

public class TableDropRewardPackage : TableData<TableDropRewardPackage, DataDropRewardPackage>
{
	private Dictionary<int, List<int>> m_InfoMap = new Dictionary<int, List<int>>();

	protected override void Init()
	{
		foreach(var info in Data)
		{
			if(m_InfoMap.ContainsKey(info.PackageID) == false)
			{
				m_InfoMap.Add(info.PackageID, new List<int>());
			}

			// Reward IDs keep their file order, and a repeated reward row is added again.
			m_InfoMap[info.PackageID].Add(info.RewardID);
		}

		Data = null; 
	}

	public List<int> GetItemList(int PackageID)
	{
		List<int> list;
		if (m_InfoMap.TryGetValue(PackageID, out list) == true)
		{
			// Returns the stored list itself, so changes made by the caller alter the table; an
			// unknown package gives null.
			return list;
		}

		return null;
	}
}

/*
 * Loads the PvP reward rows into a list in file order and gathers each row's four reward columns
 * into a Rewards array. Rows can then be fetched by position, or matched to a rank rate to get its
 * rewards.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataPVP_RWD
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/PVP_RWD.txt";
	public readonly int PvP_Rank;
	public readonly int PvP_Rank_RWD_1;
	public readonly int PvP_Rank_RWD_2;
	public readonly int PvP_Rank_RWD_3;
	public readonly int PvP_Rank_RWD_4;

	[NoneGameDataField]
	public int Rank;
	[NoneGameDataField]
	public int[] Rewards;
}

public class TablePVP_RWD : TableData<TablePVP_RWD, DataPVP_RWD>
{
	private List<DataPVP_RWD> list = new List<DataPVP_RWD>();

	protected override void Init()
	{
		DataPVP_RWD data = null;
		for(int i = 0, iMax = Data.Length; i < iMax; ++i) 
		{
			data = Data[i];
			data.Rank = data.PvP_Rank;
			// Rewards holds the four reward columns at indexes 0 to 3, in column order.
			data.Rewards = new int[] { data.PvP_Rank_RWD_1, data.PvP_Rank_RWD_2, data.PvP_Rank_RWD_3, data.PvP_Rank_RWD_4 };
				list.Add(Data[i]);
		}

		Data = null;
	}

	public DataPVP_RWD Find(int _index)
	{
		if(DataCount() == 0 || DataCount() <= _index)
			return null;

		return list[_index];
	}

	public int DataCount()
	{
		return list.Count;
	}

	public int[] GetPvpReward(int rate)
	{
		// Picks the first row in list order whose Rank is at least rate. With ranks 1, 10 and 100,
		// a rate of 5 picks the Rank 10 row, and a rate above 100 returns null.
		int index = list.FindIndex((DataPVP_RWD x) => { return x.Rank >= rate; });
		if (index == -1)
			return null;

		return list[index].Rewards;
	}
}

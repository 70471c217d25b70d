/*
 * Keeps PVE rank reward rows in load order, each with its four reward IDs gathered into Rewards
 * during Init.
 */
using System.Collections.Generic;

public class DataPVE_RWD
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/PVE/PVE_RWD.txt";
	
	public readonly int	PvE_Rank;
	public readonly int PvE_Rank_RWD_1;
	public readonly int PvE_Rank_RWD_2;
	public readonly int PvE_Rank_RWD_3;
	public readonly int PvE_Rank_RWD_4;
	
	[NoneGameDataField]public int Rank;
	[NoneGameDataField]public int[] Rewards;
	
	public DataPVE_RWD(){}
}

public class TablePVE_RWD : TableData<TablePVE_RWD, DataPVE_RWD>
{
	List<DataPVE_RWD> list = new List<DataPVE_RWD>();
	
	public TablePVE_RWD(){}
	
	// 리드된 데이터 테이블 처리
	protected override void Init ()
	{
		DataPVE_RWD data = null;
		for( int i=0,end=Data.Length; i<end; ++i )
		{
			data = Data[i];
			data.Rank = data.PvE_Rank;
			data.Rewards = new int[] { data.PvE_Rank_RWD_1, data.PvE_Rank_RWD_2, data.PvE_Rank_RWD_3, data.PvE_Rank_RWD_4 };
			list.Add(Data[i]);
		}
		
		Data = null;
	}
	
	// 데이터 찾기
	public DataPVE_RWD Find( int _index )
	{
		// The index is a 0-based position in load order; an index at or past the count gives null.
		if( DataCount() == 0 ||  DataCount() <= _index )
			return null;

		return list[_index];
	}
	
	public int DataCount()
	{
		return list.Count;
	}

	public int[] GetPveReward( int rate)
	{
		// Takes the first row in load order whose Rank is at least rate. With ranks 10, 20 and 30,
		// a rate of 15 gives the rank 20 rewards, and a rate above every rank gives null.
		int foundIndex = (list.FindIndex( x => x.Rank >= rate));
		if( foundIndex == -1 )
			return null; //failed
		
		return list[foundIndex].Rewards;
	}
}

/*
 * Maps each RP_NO to its reward row. Init indexes rows by RP_NO and drops the array. Find returns
 * null for unknown numbers, and DataCount gives the number of indexed rows.
 */
using System.Collections.Generic;

public class DataPVE_RP_RWD
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/PVE/PVE_RP_RWD.txt";

	public readonly int	RP_NO;
	public readonly int RP_RWD;
		
	public DataPVE_RP_RWD(){}
}

public class TablePVE_RP_RWD : TableData<TablePVE_RP_RWD, DataPVE_RP_RWD>
{
	Dictionary<int, DataPVE_RP_RWD> Dic = new Dictionary<int, DataPVE_RP_RWD>();
		
	public TablePVE_RP_RWD(){}
	
	// 리드된 데이터 테이블 처리
	protected override void Init ()
	{
		for( int i=0,end=Data.Length; i<end; ++i )
		{
			Dic.Add(Data[i].RP_NO,Data[i]);
		}
		
		Data = null;
	}
	
	// 데이터 찾기
	public DataPVE_RP_RWD Find( int _id )
	{
		return (Dic.ContainsKey( _id )) ? Dic[_id] : null;
	}
	
	public int DataCount()
	{
		return Dic.Count;
	}
}

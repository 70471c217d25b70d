/*
 * Groups PVE spawn rows by act and mode so Finds can return every spawn entry of one act mode at
 * once. Init fills the dictionary from Data and drops the array, and missing combinations give
 * null.
 */
using System.Collections.Generic;

public class DataPVEStageSet
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/PVE/PVEStageSet.txt";

	public readonly int ID;
	public readonly int PVEID;
	public readonly int ModID;
	public readonly int Floor;
	public readonly int Group;
	public readonly eScenarioSpawner SpawnerType;
	public readonly int CharacterID;
	public readonly int Level;
	public readonly int Boss;
	public readonly int Scale;
	public readonly int HP;
	public readonly int Atk;
	public readonly int Def;
	public readonly int Cri;
	public readonly int BossHPBarCount;
	
	public DataPVEStageSet(){}

}

public class TablePVEStageSet : TableData<TablePVEStageSet, DataPVEStageSet>
{
	Dictionary<int, List<DataPVEStageSet>> Dic = new Dictionary<int, List<DataPVEStageSet>>();
	
	public TablePVEStageSet(){}
	
	// 리드된 데이터 테이블 처리
	protected override void Init ()
	{
		for( int i=0,end=Data.Length; i<end; ++i )
		{
			List<DataPVEStageSet> list;
			int key = MakeKey( Data[i].PVEID, Data[i].ModID );
			if( !Dic.TryGetValue( key, out list ) )
			{
				list = new List<DataPVEStageSet>();
				Dic.Add( key, list );	
			}
			list.Add( Data[i] );
		}
		
		Data = null;
	}

	private int MakeKey(int pveID, int modID)
	{
		// Packs both IDs into one int, so act 12, mode 3 gives 1203. Keys stay distinct only while
		// modID is 0 to 99.
		int key = pveID * 100 + modID;
		return key;
	}

	public List<DataPVEStageSet> Finds( int pveID, int modID )
	{
		int key = MakeKey( pveID, modID );
		// Returns the stored list itself, in load order.
		if( Dic.ContainsKey( key ) )
			return Dic[key];
		
		
		return null;
	}
}

/*
 * Groups stage-set rows under their GuerrillaID and also indexes each row by its own ID. Each row
 * is one spawn entry with its stats. Init fills both dictionaries from Data and then drops the
 * array, so lookups need Init to have run. FindBoss builds on Finds.
 */
using System.Collections.Generic;

public class DataGuerrillaStageSet
{
	// 게릴라던전 개개의 객체 데이터
	public const string DATA_PATH = "Assets/BundleResources/GameData/Guerrilla/GuerrillaStageSet.txt";
	
	public readonly int ID;
	public readonly int GuerrillaID;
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
	
	public DataGuerrillaStageSet(){}
}

public class TableGuerrillaStageSet : TableData<TableGuerrillaStageSet, DataGuerrillaStageSet>
{
	/// <summary>
	/// GuerrillaID to every row of that stage, kept in load order.
	/// </summary>
	Dictionary<int,List<DataGuerrillaStageSet>> Dic = new Dictionary<int, List<DataGuerrillaStageSet>>();
	Dictionary<int,DataGuerrillaStageSet> DicSetID = new Dictionary<int, DataGuerrillaStageSet>();
	
	public TableGuerrillaStageSet(){}
	
	// 리드된 데이터 테이블 처리
	protected override void Init ()
	{
		for( int i=0,end=Data.Length; i<end; ++i )
		{
			List<DataGuerrillaStageSet> list;
			int guerrillaID = Data[i].GuerrillaID;
			if( !Dic.TryGetValue( guerrillaID, out list ) )
			{
				list = new List<DataGuerrillaStageSet>();
				Dic.Add( guerrillaID, list );	
			}
			list.Add( Data[i] );
			// Dictionary.Add throws on a repeated row ID, so each ID must be unique in the file.
			DicSetID.Add( Data[i].ID, Data[i] );
		}
		
		Data = null;
	}

	// 세트 인덱스로서 리스트를 찾는다.
	public List<DataGuerrillaStageSet> Finds( int id )
	{
		// Returns the dictionary's own list, so changes a caller makes show up in later calls.
		if( Dic.ContainsKey( id ) )
			return Dic[id];
		
		
		return null;
	}

	public DataGuerrillaStageSet Find( int id )
	{
		DataGuerrillaStageSet data = null;
		if( DicSetID.TryGetValue(id, out data) )
			return data;
		
		return null;
	}
	
	public int FindBoss(int id)
	{
		List<DataGuerrillaStageSet> list = Finds( id );
		if( list == null )
			return 0;
		
		// Takes the first row in load order with a nonzero Boss; 0 means there is no list or no
		// boss row.
		DataGuerrillaStageSet data = list.Find( x => x.Boss != 0 );
		if( data == null )
			return 0;
		
		return data.CharacterID;
	}
}

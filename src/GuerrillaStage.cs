/*
 * Holds guerrilla dungeon stage rows, each with up to four floor entries, and indexes them by ID.
 * Init moves every loaded row into a dictionary and then drops the Data array. Find works only
 * after Init, and it returns null for an unknown ID.
 */
using System.Collections.Generic;

public class DataGuerrillaStage
{
	// 게릴라던전 레벨 스테이지 테이블 ( 게릴라던전 한 단계의 정보 )
	// 가장 상위의 데이터
	public const string	DATA_PATH = "Assets/BundleResources/GameData/Guerrilla/GuerrillaStage.txt";
	public const int MAX_FLOOR_COUNT = 4;

	public readonly int ID;
	public readonly int GuerrillaType;
	[GameDataField("FL",MAX_FLOOR_COUNT)] public readonly DataFloor[] Floors;
	public readonly int ReqBattlePoint;
	public readonly int ReqElemental;

	public DataGuerrillaStage(){}
	
	public DataFloor GetDataFloor( int floor )
	{
		// Callers pass a 1-based floor: floor 1 reads Floors[0], and 0 or anything past the array
		// gives null.
		--floor;
		if( floor < 0 || floor >= Floors.Length ) { return null;}
			
		return Floors[floor];
	}
	public string GetStrReqElementIcon()
	{
		// Offsets from 'a', so ReqElemental 1 gives "a", 2 gives "b" and 3 gives "c".
		return ((char)('a' + ReqElemental -1)).ToString();
	}
}

public class TableGuerrillaStage : TableData<TableGuerrillaStage, DataGuerrillaStage>
{
	Dictionary<int,DataGuerrillaStage> dic = new Dictionary<int, DataGuerrillaStage>();
	
	public TableGuerrillaStage(){}
	
	// 리드된 데이터 테이블 처리
	protected override void Init ()
	{
		DataGuerrillaStage data = null;
		for( int i=0,end=Data.Length; i<end; ++i )
		{
			data = Data[i];	
			dic.Add(Data[i].ID, Data[i]);
		}
		
		Data = null;
	}
	
	public DataGuerrillaStage Find( int _id )
	{
		DataGuerrillaStage data = null;
		dic.TryGetValue(_id, out data);
		return data;
	}
}

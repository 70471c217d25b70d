/*
 * Holds per-spawn boss raid stats and indexes them by ID for lookup. Data is dropped once the
 * dictionary is built.
 */
using System.Collections.Generic;

public class DataBossStageSet
{
	public const string DATA_PATH	= "Assets/BundleResources/GameData/BossRaid/BossStageSet.txt";

	public readonly int ID;
	public readonly int BossBTLID;
	public readonly int SpawnerType;
	public readonly int CharacterID;
	public readonly int Level;
	public readonly int Boss;
	public readonly int Scale;
	public readonly int HP;
	public readonly int Atk;
	public readonly int Def;
	public readonly int Cri;

	public readonly int BossHPBarCount;
}

public class TableBossStageSet : TableData<TableBossStageSet, DataBossStageSet>
{
	private Dictionary<int, DataBossStageSet> Dic = new Dictionary<int, DataBossStageSet>();

	protected override void Init()
	{
		for( int i = 0, iMax = Data.Length; i < iMax; ++i )
		{
			// Add throws if two rows share an ID.
			Dic.Add( Data[i].ID, Data[i] );
		}

		Data = null;
	}
	
	public DataBossStageSet Find( int _id )
	{
		// Returns null for an unknown ID.
		return Dic.ContainsKey( _id ) == false ? null : Dic[_id];
	}
	
}

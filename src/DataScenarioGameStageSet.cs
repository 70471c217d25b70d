/*
 * Holds spawn rows for scenario acts and groups them by difficulty, region and act. Keys are
 * packed the same way as in TableScenarioGame, so the two tables line up. Query methods read one
 * group. They can return the whole group, its first boss row, every character ID, or the distinct
 * character IDs that are not treasure boxes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One spawn entry in an act: floor, group, spawner type, character and stats.
/// </summary>
public class DataStageSet
{
	public readonly int		ID;
	public readonly ZenriMex.eGameDifficultyType Difficulty;
	public readonly int		RegionID;
	public readonly int		ActID;
	public readonly int		Floor;
	public readonly int		Group;

	public readonly eScenarioSpawner SpawnerType;
	public readonly int		CharacterID;
	public readonly int		Level;
	public readonly int		Boss;
	public readonly float	Scale;
	public readonly int		HP;
	public readonly int		Atk;
	public readonly int		Def;
	public readonly int		Cri;

	public readonly int		BossHPBarCount;

	public bool IsMonster
	{
		get
		{
			// True for every spawner type except TreasureBox.
			return !( SpawnerType == eScenarioSpawner.TreasureBox );
		}
	}
}

public class DataScenarioGameStageSet : DataStageSet
{	
	public const string DATA_PATH	= "Assets/BundleResources/GameData/Act/ScenarioGameStageSet.txt";
}

public class TableScenarioGameStageSet : TableData<TableScenarioGameStageSet, DataScenarioGameStageSet>
{
	/// <summary>
	/// Packed key to that act's rows, in table order.
	/// </summary>
	private Dictionary<int, List<DataScenarioGameStageSet>> stageDictionary =
		new Dictionary<int, List<DataScenarioGameStageSet>>();

	protected override void Init()
	{
		for( int i = 0, iMax = Data.Length; i < iMax; ++i )
		{
			DataScenarioGameStageSet data = Data[i];

			// Packed key example: difficulty 1, region 2, act 3 gives 10203.
			int key = MakeKey(data.Difficulty, data.RegionID, data.ActID);

			if ( stageDictionary.ContainsKey( key ) == false )
			{
				stageDictionary.Add( key, new List<DataScenarioGameStageSet>() );
			}


			stageDictionary[ key ].Add( data );
		}
	}

	/// <summary>
	/// Same formula as TableScenarioGame.MakeKey; region and act must stay below 100 to avoid
	/// collisions.
	/// </summary>
	private int MakeKey(ZenriMex.eGameDifficultyType difficultyType, int regionID, int actID)
	{
		int makeKey = (byte)difficultyType * 10000 + regionID * 100 + actID;

		return makeKey;
	}

	/// <summary>
	/// Returns the stored list, not a copy, or null when the act has no rows.
	/// </summary>
	public List<DataScenarioGameStageSet> Finds(ZenriMex.eGameDifficultyType difficultyType, int regionID, int actID)
	{
		int key = MakeKey(difficultyType, regionID, actID);

		if ( stageDictionary.ContainsKey( key ) == true )
		{
			return stageDictionary[ key ];
		}
		return null;
	}

	public int FindBossID( ZenriMex.eGameDifficultyType difficultyType, int regionID, int actID )
	{
		// Returns 0 when no boss row exists.
		DataStageSet data = FindBossData( difficultyType, regionID, actID );

		if( data == null )
			return 0;

		return data.CharacterID;
	}

	public DataScenarioGameStageSet FindBossData( ZenriMex.eGameDifficultyType difficultyType, int regionID, int actID )
	{
		int key = MakeKey(difficultyType, regionID, actID);

		if ( stageDictionary.ContainsKey(key) == false )
		{
			return null;
		}

		// Takes the first row in table order whose Boss is nonzero. Later boss rows in the same
		// act are ignored.
		DataScenarioGameStageSet data = stageDictionary[ key ].Find(
			delegate(DataScenarioGameStageSet item)
			{
				return ( item.Boss == 0 ? false : true );
			}
			);

		return data;
	}

	/// <summary>
	/// Includes every row, treasure boxes and repeats alike. An unknown act gives an empty list,
	/// not null.
	/// </summary>
	public List<int> GetMonsterIDList( ZenriMex.eGameDifficultyType difficultyType, int regionID, int actID )
	{
		List<int> monsterIDs = new List<int>();
		
		int key = MakeKey(difficultyType, regionID, actID);

		List<DataScenarioGameStageSet> stages = null;
		if ( stageDictionary.TryGetValue( key, out stages) == false )
		{
			return monsterIDs;
		}

		for( int i = 0, iMax = stages.Count; i < iMax; ++i )
		{
			monsterIDs.Add( stages[ i ].CharacterID );
		}

		return monsterIDs;
	}

	public List<int> GetRewardMonsterIDList( ZenriMex.eGameDifficultyType difficultyType, int regionID, int actID )
	{		
		int key = MakeKey(difficultyType, regionID, actID);

		List<DataScenarioGameStageSet> stages = null;
		
		List<int> rewardMonsterIDs = new List<int>();


		// An unknown act gives an empty list.
		if ( stageDictionary.TryGetValue( key, out stages) == false )
		{
			return rewardMonsterIDs;
		}

		int cnt = stages.Count;
		for( int i = 0; i < cnt; i += 1 )
		{
			if( stages[ i ].IsMonster == false )
				continue;

			// 중복되는 애는 넣지 않는다.
			if ( rewardMonsterIDs.Find( a => a == stages[ i ].CharacterID ) > 0 )
				continue;

			rewardMonsterIDs.Add( stages[ i ].CharacterID );
		}

		return rewardMonsterIDs;
	}
}

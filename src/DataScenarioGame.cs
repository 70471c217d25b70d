/*
 * Describes scenario stages: difficulty, region, act, rewards, up to four floors and a next-stage
 * link. TableScenarioGame indexes each row four ways: by ID, by difficulty then ActNo, by a key
 * packed from difficulty, region and act that maps to ActNo, and by region. Looking up by region
 * and act is a two-step path. MakeKey gives ActNo, and ActNo then finds the row in the difficulty
 * dictionary. Because of this, ActNo must be unique within a difficulty and the packed key must be
 * unique across rows.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One floor entry: the scene to load and a route ID.
/// </summary>
public class DataFloor
{
	public readonly string	SceneName;
	public readonly int		RouteID;
}

public class DataScenarioGame
{
	public const string				DATA_PATH		= "Assets/BundleResources/GameData/Act/ScenarioGame.txt";

	public const int				MAX_FLOOR_COUNT	= 4;
	public readonly int				ID;
	public readonly ZenriMex.eGameDifficultyType Difficulty;
	public readonly int				ActNo;
	public readonly int				RegionID;
	public readonly int				ActID;

	public readonly int				ACT_EXP;
	public readonly int				ACT_Gold;
	public readonly int				ACT_DROP_ITEM;
	public readonly int				NEED_MP;
	
	public readonly eStageType		StageType;
	/// <summary>
	/// Floors is bound through GameDataField with the "FL" key and MAX_FLOOR_COUNT as its size
	/// argument.
	/// </summary>
	[GameDataField( "FL", MAX_FLOOR_COUNT )]
	public readonly DataFloor[]		Floors;

	public readonly int				NextStage;

	public readonly int				ReqBattlePoint;
	public readonly int				ReqElemental;		// 요구 속성 1Water 2Earth 3Fire 4Light 5Darkness

	public enum eStageType
	{
		Normal	= 0,
		Boss	= 1,
	}

	#region Util GetName
	public string GetName()
	{
		// Region 3, act 7 gives "3-7".
		return string.Format( "{0}-{1}", RegionID, ActID );
	}

	public string GetStageName()
	{
		// Localized region name, then a space and the ActID, for example "<region> 7".
		return string.Format( "{0} {1}", TextLoader.Get( Files.RegionName, RegionID ), ActID );
	}
	#endregion

	#region Util Monsters
	public DataFloor GetDataFloor( int floor )
	{
		// Floors are 1-based: floor 1 reads Floors[0]. Floor 0, or a floor above the array length,
		// returns null.
		int index = floor - 1;
		if( index < 0 || Floors.Length <= index )	return null;	
		return Floors[index];
	}
	#endregion
	public string GetStrReqElementIcon()
	{
		// Element 1 gives "a" and 5 gives "e", counting up from 'a'.
		return ( (char)( 'a' + ReqElemental - 1 ) ).ToString();
	}
}

public class TableScenarioGame : TableData<TableScenarioGame, DataScenarioGame>
{
	#region List
	/// <summary>
	/// Highest ActNo across all difficulties, updated in Init.
	/// </summary>
	protected int										maxActNo;
	protected Dictionary<int, DataScenarioGame>			dataDictionary											=
		new Dictionary<int, DataScenarioGame>();
	/// <summary>
	/// Difficulty to (ActNo to row).
	/// </summary>
	protected Dictionary<ZenriMex.eGameDifficultyType, Dictionary<int, DataScenarioGame> >	DicWithDiff		=
		new Dictionary<ZenriMex.eGameDifficultyType, Dictionary<int, DataScenarioGame> >();
	/// <summary>
	/// MakeKey(difficulty, region, act) to ActNo.
	/// </summary>
	protected Dictionary<int, int>						convertToActID											=
		new Dictionary<int, int>();
	protected Dictionary<int, List<DataScenarioGame>>	regionGroups											=
		new Dictionary<int, List<DataScenarioGame>>();
	#endregion

	protected override void Init()
	{
		// Only dataDictionary is cleared; the other maps are not, so a second Init would throw on
		// duplicate keys.
		dataDictionary.Clear();
		for( int i = 0, iMax = Data.Length; i < iMax; ++i )
		{
			DataScenarioGame data = Data[i];
			
			// Each of the Add calls below throws on a repeated ID, a repeated
			// difficulty-region-act triple, or a repeated ActNo within one difficulty.
			dataDictionary.Add( data.ID, data );
			convertToActID.Add( MakeKey( data.Difficulty, data.RegionID, data.ActID ), data.ActNo );

			if( false == regionGroups.ContainsKey( data.RegionID ) )
			{
				regionGroups.Add( data.RegionID, new List<DataScenarioGame>() );
			}

			regionGroups[ data.RegionID ].Add( data );

			if( false == DicWithDiff.ContainsKey( data.Difficulty ) )
			{
				DicWithDiff.Add( data.Difficulty, new Dictionary<int, DataScenarioGame>() );
			}
			DicWithDiff[ data.Difficulty ].Add( data.ActNo, data );

			if( maxActNo < data.ActNo )	maxActNo = data.ActNo;
		}
	}

	#region util Find
	public DataScenarioGame Find(int id)
	{
		DataScenarioGame result = null;
		dataDictionary.TryGetValue( id, out result );

		return result;
	}

	/// <summary>
	/// First turns the triple into an ActNo, then resolves it in the difficulty map. It returns
	/// null if either step misses.
	/// </summary>
	public DataScenarioGame Find(ZenriMex.eGameDifficultyType difficultyType, int regionID, int actID)
	{
		int keyFromActNo = 0;
		if ( !convertToActID.TryGetValue( MakeKey( difficultyType, regionID, actID ), out keyFromActNo) )
		{
			return null;
		}

		return Find( difficultyType, keyFromActNo );
	}

	public DataScenarioGame Find(ZenriMex.eGameDifficultyType difficultyType, int actNo)
	{
		Dictionary<int, DataScenarioGame> DicDataWithDifficulty = null;
		if ( DicWithDiff.TryGetValue( difficultyType, out DicDataWithDifficulty ) )
		{
			DataScenarioGame result = null;
			if ( DicDataWithDifficulty.TryGetValue( actNo, out result) )
			{
				return result;
			}
		}
		return null;
	}

	public List<DataScenarioGame> GetRegionGroups(int regionID)
	{
		// Returns the shared list in table order, or null for an unknown region.
		List<DataScenarioGame> groups = null;
		if ( regionGroups.TryGetValue(regionID, out groups) == true)
			return groups;

		return null;
	}
	#endregion

	#region util MakeKey
	private int MakeKey(ZenriMex.eGameDifficultyType difficultyType, int regionID, int actID)
	{
		// Difficulty 2, region 3, act 7 gives 20000 + 300 + 7 = 20307. Region and act must stay
		// below 100, or keys collide: region 1 act 105 and region 2 act 5 both give 205.
		int makeKey = (byte)difficultyType * 10000 + regionID * 100 + actID;

		return makeKey;
	}
	#endregion
	#region util Scenario
	public string GetStageName( int stageID )
	{
		// Returns an empty string for an unknown stage ID.
		DataScenarioGame dataScenario = Find( stageID );
		if( dataScenario != null )
			return dataScenario.GetStageName();

		return string.Empty;
	}
	public string GetRegionName( int _regionIndex )
	{
		return TextLoader.Get( Files.RegionName, _regionIndex );
	}
	public DataScenarioGame FindNextStage( ZenriMex.eGameDifficultyType _Diff, int _ActID )
	{
		// _ActID is used as the ActNo key here. The row must exist, since its NextStage is read
		// without a null check. NextStage is then resolved as a plain stage ID.
		DataScenarioGame dataScenario = Find( _Diff, _ActID );

		return Find( dataScenario.NextStage );
	}
	/// <summary>
	/// 다음 관문번호 추출
	/// </summary>
	/// <param name="_actNo">액트 번호</param>
	public Int16 NextActNo( Int16 _actNo )
	{
		// Adds one with no check against MaxActNo. The cast is unchecked, so 32767 wraps to
		// -32768.
		return (Int16)( _actNo + 1 );
	}
	/// <summary>
	/// 최대 액트 번호 추출
	/// </summary>
	public int MaxActNo()
	{
		return maxActNo;
	}
	#endregion
}

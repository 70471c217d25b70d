/*
 * Loads daily quest rows and indexes them two ways: by ID, and by the weekday in Daily_Info as a
 * list of IDs. GetDayQuestList picks today's list from ZenriMex.ServerTime rather than the device
 * clock. Data is cleared after Init.
 */
using System;
using System.Collections.Generic;

public class DataDailyQuest
{
	public const string DATA_PATH	= "Assets/BundleResources/GameData/Event/DailyQuest.txt";
	
	public readonly int ID;
	public readonly DayOfWeek Daily_Info;
	public readonly int Mission_No_1;
	public readonly int Mission_No_2;
	public readonly int Mission_No_3;
	public readonly int RWD_No;
	public readonly int WhereGroupID;

	/// <summary>
	/// Built in Init from Mission_No_1..3.
	/// </summary>
	[NoneGameDataField]
	public int[] m_MissionList;

	public string GetStrDesc()
	{
		return TextLoader.Get( Files.DailyQuestTitle, ID );
	}
}

public class TableDailyQuest : TableData<TableDailyQuest, DataDailyQuest>
{
	private Dictionary<int, DataDailyQuest> Dic						= new Dictionary<int, DataDailyQuest>();

	/// <summary>
	/// Weekday to quest IDs, in table order; a weekday with no rows has no entry.
	/// </summary>
	private Dictionary<DayOfWeek, List<int>> Dic_DayOfWeek	= new Dictionary<DayOfWeek, List<int>>();

	protected override void Init()
	{
		DataDailyQuest temp = null;

		for( int i = 0, iMax = Data.Length; i < iMax; ++i )
		{
			temp = Data[i];
			temp.m_MissionList = new int[]
			{
				temp.Mission_No_1,
				temp.Mission_No_2,
				temp.Mission_No_3
			};

			// Duplicate IDs make Add throw.
			Dic.Add( Data[i].ID, Data[i] );

			if( false == Dic_DayOfWeek.ContainsKey( temp.Daily_Info ) )
			{
				Dic_DayOfWeek.Add( temp.Daily_Info , new List<int>() );
			}

			Dic_DayOfWeek[ temp.Daily_Info ].Add( temp.ID );
		}
		
		Data = null;
	}
	
	public DataDailyQuest Find( int _questID )
	{
		return Dic.ContainsKey( _questID ) == false ? null : Dic[ _questID ];
	}
	
	/// <summary>
	/// Returns the stored list itself, not a copy, so changes by the caller alter the index. It
	/// returns null when no quest is set for today.
	/// </summary>
	public List<int> GetDayQuestList()
	{
		List<int> list = null;

		if( Dic_DayOfWeek.TryGetValue( ZenriMex.ServerTime.Today.DayOfWeek, out list ) )
		{
			return list;
		}

		return null;
	}

	public bool IsEnableID( int QuestID )
	{
		return (null != Find( QuestID ));
	}
}

/*
 * Loads achievement quest rows and indexes them by ID, and records which quest unlocks which next
 * quest. TableAchievementQuest.Init runs once over the loaded Data array. It gives each row a
 * three-slot mission array and tracks the highest ID. It then fills an ID dictionary, a list in
 * table order, and a reverse map from Next_No back to the quest that names it. Lookups and the
 * open-quest filter read only these structures, because Data is cleared at the end of Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class DataAchievementQuest
{
	public const string DATA_PATH	= "Assets/BundleResources/GameData/Event/AchievementQuest.txt";

	public enum eAQType
	{
		None			= 0,
		Costume,
		SummonItem,
		GoldCash,
		PVPPVE,
	}
	
	public readonly int ID;
	public readonly int Next_No;
	public readonly eAQType AQ_Type;
	public readonly int Mission_No_1;
	public readonly int Mission_No_2;
	public readonly int Mission_No_3;
	public readonly int RWD_No;
	public readonly int AQ_to_PGS;
	public readonly int WhereGroupID;

	/// <summary>
	/// Filled by Init from Mission_No_1..3 in that order; it is not read from the data file.
	/// </summary>
	[NoneGameDataField]
	public int[] m_MissionList;

	public string GetStrDesc()
	{
		return TextLoader.Get( Files.AchievementQuestTitle, ID );
	}
}

public class TableAchievementQuest : TableData<TableAchievementQuest, DataAchievementQuest>
{
	/// <summary>
	/// Largest ID seen in Init; stays 0 for an empty table.
	/// </summary>
	private int m_MaxAQID;
	public List<DataAchievementQuest> AllAqList { get{ return m_allAqList; } }
	private List<DataAchievementQuest>	m_allAqList	= new List<DataAchievementQuest>();

	public int maxQAID { get { return m_MaxAQID; } }

	private Dictionary<int, DataAchievementQuest> Dic = new Dictionary<int, DataAchievementQuest>();

	/// <summary>
	/// Reverse link: key is a quest's Next_No, value is the ID of the quest that points to it. Two
	/// rows naming the same Next_No make Add throw.
	/// </summary>
	private Dictionary<int, int> m_HaveNextQuestMap = new Dictionary<int, int>();

	protected override void Init()
	{
		DataAchievementQuest temp = null;

		for( int i = 0, iMax = Data.Length; i < iMax; ++i )
		{
			temp = Data[i];
			temp.m_MissionList = new int[]
			{
				temp.Mission_No_1,
				temp.Mission_No_2,
				temp.Mission_No_3
			};

			if( temp.ID > m_MaxAQID ) m_MaxAQID = temp.ID;

			// 다음번에 발행될 퀘스트의 ID를 저장해둠.
			if( 0 != temp.Next_No )
				m_HaveNextQuestMap.Add( temp.Next_No, temp.ID );

			m_allAqList.Add( Data[i] );
			// Add throws if two rows share an ID.
			Dic.Add( Data[i].ID, Data[i] );
		}
		
		// Rows stay reachable only through Dic and m_allAqList after this.
		Data = null;
	}
	
	public DataAchievementQuest Find( int _id )
	{
		return Dic.ContainsKey( _id ) == false ? null : Dic[ _id ];
	}

	public int DataCount()
	{
		return Dic.Count;
	}

	//--------------------------------------------------------------------
	// util
	//--------------------------------------------------------------------
	public DataAchievementQuest GetInfo( int QuestID )
	{
		return Find( QuestID );
	}

	public bool IsEnableID( int QuestID )
	{
		return (null != Find( QuestID ));
	}

	// 클러이언트에서 네트워크로 부터 전달 받은 업적 번호가 아닌 발행된 업적 번호를 구한다.
	public List<int> GetAchivementsList( List<int> RegAQIDlist,
										 System.Collections.BitArray DoneAchievementsBitArray )
	{
		List<int> list = new List<int>();

		// Order follows Dic.Values enumeration. Bit n of the done array stands for quest ID n+1,
		// so ID 1 checks bit 0. An ID of 0, or one past the array's length, makes BitArray.Get
		// throw.
		foreach( DataAchievementQuest item in Dic.Values )
		{
			// 완료한 업적은 제외한다.
			if( true == RegAQIDlist.Contains( item.ID ) ||
				true == DoneAchievementsBitArray.Get( item.ID - 1 ) )
			{
				continue;
			}

			list.Add( item.ID );
		}

		return list;
	}

	/// <summary>
	/// Returns the ID of the quest whose Next_No equals QuestID. For example, if row 10 has Next_No
	/// 11, then GetMomQuestID(11) gives 10. It returns 0 when no row leads to QuestID.
	/// </summary>
	public int GetMomQuestID( int QuestID )
	{
		int result = 0;

		if( true == m_HaveNextQuestMap.TryGetValue( QuestID, out result) )
		{
			return result;
		}

		return result;
	}
}

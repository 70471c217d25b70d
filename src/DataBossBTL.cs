/*
 * Loads boss battle rows into a dictionary keyed by No. Each row's three reward IDs are packed
 * into an array during Init. The class offers lookup by number, filtering by raid type, and a
 * check for a boss on a given difficulty and act. Data is released after indexing.
 */
using System;
using System.Collections.Generic;

public class DataBossBTL
{
	public const string		DATA_PATH = "Assets/BundleResources/GameData/BossRaid/BossBTL.txt";

	public readonly int		No;
	public readonly EnumRaidType	BSS_TYPE;
	public readonly string		SceanName;

	public readonly int		Limit_SingleACT;
	public readonly int		Monster1_NUM;
	public readonly int		NEED_TIKT;
	public readonly int		BSS_RWD_1;

	public readonly int		RewardID1;
	public readonly int		RewardID2;
	public readonly int		RewardID3;

	public readonly int		ReqBattlePoint;
	public readonly int		ReqElemental;		// 요구 속성 1Water 2Earth 3Fire 4Light 5Darkness
	public readonly ZenriMex.eGameDifficultyType	Boss_ACT_Diff_Info;

	/// <summary>
	/// Built in Init from RewardID1..3 in that order.
	/// </summary>
	[NoneGameDataField]
	public int[]				Rewards;

	public enum EnumRaidType
	{
		E_RAID_SINGLE	= 1,
		E_RAID_MULTI	= 2,
		E_RAID_MAX		= 3,
	}
	/// <summary>
	/// Maps the element number to a letter starting at 'a': 1 gives "a" and 3 gives "c". A value of
	/// 0 gives the character just before 'a'.
	/// </summary>
	public string GetStrReqElementIcon()
	{
		return ( (char)( 'a' + ReqElemental - 1 ) ).ToString();
	}
}

public class TableBossBTL : TableData<TableBossBTL, DataBossBTL>
{
	private Dictionary<int, DataBossBTL> dic = new Dictionary<int, DataBossBTL>();

	protected override void Init()
	{
		DataBossBTL temp = null;
		
		for( int i = 0, iMax = Data.Length; i < iMax; ++i )
		{
			temp		= Data[i];
			temp.Rewards = new int[]
			{
				temp.RewardID1,
				temp.RewardID2,
				temp.RewardID3
			};
			
			// Duplicate No values make Add throw.
			dic.Add( Data[i].No, Data[i] );
		}

		Data = null;
	}
	public DataBossBTL Find( int _id )
	{
		// TryGetValue leaves temp null when _id is absent, so a miss returns null.
		DataBossBTL temp = null;	dic.TryGetValue( _id, out temp );
		return temp;
	}

	public int Count()
	{
		return dic.Count;
	}
	/// <summary>
	/// Scans every row and returns a new list on each call, in dictionary enumeration order.
	/// </summary>
	public List<DataBossBTL> GetRaidList( DataBossBTL.EnumRaidType eType )
	{
		List<DataBossBTL> list = new List<DataBossBTL>();

		foreach( DataBossBTL item in dic.Values )
		{
			if( item.BSS_TYPE == eType )
			{
				list.Add( item );
			}
		}

		return list;
	}
	
	/// <summary>
	/// 현재 레벨에 해당 보스가 있는지 판정
	/// </summary>
	/// <param name="ActNo">액트 번호</param>
	/// <returns>true(있음), false(없음)</returns>
	public bool isMatchLvBoss( ZenriMex.eGameDifficultyType diff, Int16 ActNo )
	{
		// Linear scan. ActNo is widened to int and must match Limit_SingleACT exactly, together
		// with the difficulty.
		foreach( DataBossBTL item in dic.Values)
		{
			if( item.Limit_SingleACT == ActNo && item.Boss_ACT_Diff_Info == diff )
			{
				return true;
			}
		}

		return false;
	}
}

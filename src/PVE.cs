/*
 * Holds PVE act rows and indexes them by act ID, then by mode ID. Each row has a mode ID, three
 * reward columns and up to four floors. Init copies the raw columns into the plain fields ID,
 * Rewards, Ticket and AchievementQuestID before indexing, so those fields are only filled after
 * Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataPVE
{
	public const string	DATA_PATH = "Assets/BundleResources/GameData/PVE/PVE.txt";
	public const int MAX_FLOOR_COUNT = 4;
	
	public readonly int PVE_ID;
	public readonly int ModID;
	public readonly int PVE_RRWD_1;
	public readonly int PVE_RRWD_2;
	public readonly int PVE_RRWD_3;
	[GameDataField("FL",MAX_FLOOR_COUNT)] public readonly DataFloor[] Floors;
	public readonly int ClearTime;
	public readonly int PvE_Ticket;
	public readonly int PvE_AQ_ID;
	public readonly int PVE_EXP_Nm;
	public readonly int ReqBattlePoint;

	[NoneGameDataField]public int ID;
	[NoneGameDataField]public int[] Rewards;
	[NoneGameDataField]public int Ticket;
	[NoneGameDataField]public int AchievementQuestID;
	
	public DataPVE(){}
	
	public DataFloor GetDataFloor( int floor )
	{
		// Floor is 1-based: 1 reads Floors[0], and out-of-range floors give null.
		--floor;
		if( floor < 0 || floor >= Floors.Length ) { return null;}
		
		return Floors[floor];
	}
}

public class TablePVE : TableData<TablePVE, DataPVE>
{
	Dictionary<int,Dictionary<int,DataPVE>> Dic = new Dictionary<int, Dictionary<int,DataPVE>>();
		
	public TablePVE(){}
	
	// 리드된 데이터 테이블 처리
	protected override void Init ()
	{
		DataPVE data = null;

		for( int i=0,end=Data.Length; i<end; ++i )
		{
			data = Data[i];
			data.ID = data.PVE_ID;
			data.Rewards = new int[]{
				data.PVE_RRWD_1,
				data.PVE_RRWD_2,
				data.PVE_RRWD_3,
			};
			data.Ticket = data.PvE_Ticket;
			data.AchievementQuestID = data.PvE_AQ_ID;
			
			Dictionary<int, DataPVE> temp;
			//pve id Key
			if( !Dic.TryGetValue( Data[i].ID, out temp ) )
			{
				temp = new Dictionary<int, DataPVE>();		
				Dic.Add(Data[i].ID, temp);
			}
			
			//2차 키로 다시 딕셔너리
			temp.Add(Data[i].ModID,Data[i]);
		}
		
		Data = null;
	}
	
	public DataPVE Find( int _id, int _modID=1 )
	{
		Dictionary<int, DataPVE> temp;
		if( Dic.TryGetValue(_id,out temp) )
		{
			return temp[_modID];
		}
		
		return null;
	}

	public DataPVE FindRandomMode( int _id, out int _modID)
	{
		Dictionary<int, DataPVE> temp;
		if( Dic.TryGetValue(_id,out temp) )
		{
			// Picks a mode uniformly: Random.Range with int arguments excludes the upper bound, so
			// the index runs from 0 to keys.Length-1.
			int[] keys = temp.Keys.ToArray();
			int randomIndex = UnityEngine.Random.Range(0, keys.Length);
			_modID = keys[randomIndex];
			return temp[_modID];
		}

		// An unknown act gives mode 0 and null.
		_modID = 0;
		return null;
	}

	public int DataCount()
	{
		// Counts distinct act IDs, not rows, since each act entry holds all its modes.
		return Dic.Count;
	}

	/**id는 act 를 의미함*/
	public int GetCurrentAct( int ClearAct )
	{
		// Example with 10 acts: clearing act 3 gives 4, and clearing act 10 stays at 10 because
		// there is no next act.
		if( DataCount() <= ClearAct )
			return ClearAct;

		return ClearAct+1;
	}

	public DataPVE GetPveInfo( int _id, int _modID = 1)
	{
		return Find(_id, _modID);
	}
}

/*
 * Builds running experience totals over the skill level rows in file order and indexes the rows by
 * ID. Cumulative experience can then be turned into a level, and a level into its total.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataSkillUpLevel
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/SkillUpLevel.txt";

	public readonly int ID;
	public readonly int SkillUPEXP;

	[NoneGameDataField]
	public int TotalSkillUPEXP;

	/// <summary>
	/// The cumulative experience reached before this level: a total of 300 with a step of 200 gives
	/// 100.
	/// </summary>
	public int NeedSkillExp { get { return TotalSkillUPEXP - SkillUPEXP; } }
}

public class TableSkillUpLevel : TableData<TableSkillUpLevel, DataSkillUpLevel>
{
	private short[]			m_AccumulationExp;	
	Dictionary<int, DataSkillUpLevel>		Dic				= new Dictionary<int, DataSkillUpLevel>();

	protected override void Init()
	{	
		int TotalExp = 0;

		for(int i = 0, iMax = Data.Length; i < iMax; ++i) 
		{  
			// Rows with steps of 100, 200 and 300 get totals of 100, 300 and 600.
			TotalExp += Data[i].SkillUPEXP;
			Data[i].TotalSkillUPEXP = TotalExp;

			Dic.Add(Data[i].ID, Data[i]);
		}

		Data = null;
	}

	public DataSkillUpLevel Find(int _id)
	{
		return Dic.ContainsKey(_id) ? Dic[_id] : null;
	}

	public DataSkillUpLevel FindByExp(int _skillPointExp)
	{
		byte level = GetSkillLevelByExp(_skillPointExp);
		return TableSkillUpLevel.Instance.Find(level);
	}

	// 스킬 누적 경험치를 넣으면 해당되는 레벨이 나온다
	public byte GetSkillLevelByExp(int exp)
	{
		// Returns the ID of the first entry in enumeration order whose total exceeds exp. With
		// totals 100, 300 and 600, an exp of 250 gives the second row's ID, and 600 or more falls
		// through to 0.
		foreach(DataSkillUpLevel info in Dic.Values)
		{
			if(info.TotalSkillUPEXP > exp)
				return (byte)info.ID;
		}		
		return 0;
	}

	// 원하는 레벨을 타겟 레벨로 올릴려면 총 경험치가 얼마나 들때?
	public int GetSkillExpByLevel(int _level)
	{
		DataSkillUpLevel DataSkillUPLevel = Find(_level);
		return DataSkillUPLevel == null ? 0 : DataSkillUPLevel.TotalSkillUPEXP;
	}

	public int GetCount()
	{
		return Dic.Count;
	}
}

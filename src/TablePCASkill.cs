/*
 * Groups skill rows by character kind and finds the row that applies at a given skill open level.
 * Init keeps the raw Data array because Find scans it directly. The dictionary only confirms that
 * the kind exists and serves FindListByCharKind.
 */
using System;
using System.Collections.Generic;

using ZenriMex;

public class DataPCASkill
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/PCASkill.txt";
	public readonly eCharacterKind Char_Type;
	public readonly int Skill_Open_LV;
	public readonly int A_Skill_1_ID;
	public readonly int P_Skill_2_ID;
	public readonly int P_Skill_3_ID;
	public readonly int A_Skill_Cooltime;
	public readonly int SkillText;
}

public class TablePCASkill : TableData<TablePCASkill, DataPCASkill>
{
	private Dictionary<eCharacterKind, List<DataPCASkill>> Dic = new Dictionary<eCharacterKind, List<DataPCASkill>>();
	
	protected override void Init()
	{
		DataPCASkill element = null;

		for (int nIndex = 0, nCount = Data.Length; nIndex < nCount; nIndex++)
		{
			element = Data[nIndex];

			if (!Dic.ContainsKey(element.Char_Type))
			{
				Dic.Add(element.Char_Type, new List<DataPCASkill>());
			}
			Dic[element.Char_Type].Add(element);
		}
	}

	public DataPCASkill Find(eCharacterKind _characterKind, int _skillOpenlevel)
	{
		if (!Dic.ContainsKey(_characterKind))
		{
			return null;
		}

		// Returns the last row in file order whose Skill_Open_LV is at or below the level.
		// Example: rows at levels 1, 10 and 20, in that order, with level 15 give the level 10
		// row.
		return Array.FindLast(Data, (a) => { return a.Char_Type == _characterKind && a.Skill_Open_LV <= _skillOpenlevel; });
	}

	public List<DataPCASkill> FindListByCharKind(eCharacterKind _characterKind)
	{
		if (!Dic.ContainsKey(_characterKind))
		{
			return null;
		}

		// Returns the stored list itself, so changes made by the caller alter the table.
		return Dic[_characterKind];
	}
}

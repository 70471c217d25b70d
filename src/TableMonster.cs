/*
 * Indexes monster rows by NO and gives each row helpers for its localized name and its icon prefab
 * path.
 */
using System.Collections.Generic;
using ZenriMex;

public class DataMonster
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/Monster.txt";
	public readonly int NO;
	public readonly int SUMMON_NUM;
	public readonly string MON_NAME;
	public readonly int MON_HP;
	public readonly int MON_ATK;
	public readonly int MON_DEF;
	public readonly int MON_AT_MULTI;
	public readonly int MON_ELEMENT;
	public readonly int ATK_Type;
	public readonly int ATK_Speed;
	public readonly int ATK_Distance;
	public readonly int ATK_Projectile;
	public readonly int MON_ITEM_NUM;
	public readonly int MON_DR_EXP;
	public readonly int SKILL_LV;
	public readonly string MON_FILE1;
	public readonly int MON_DESC_ST;
	public readonly int MT_EFFECT_NM;
	public readonly string IconPrefab;      	

	public string GetStrName()
	{
		// NO doubles as the text ID in the MonsterName file.
		return TextLoader.Get(Files.MonsterName, NO);
	}

	public string GetStrDesc()
	{
		return "(임시)테이블 추가 작업";
	}

	public string PrefabPath()
	{
		// IconPrefab becomes the file name under the fixed SummonIcon folder, with .prefab
		// appended.
		return string.Format("Assets/BundleResources/_New/Prefabs/SummonIcon/{0}.prefab", IconPrefab);
	}
}

public class TableMonster : TableData<TableMonster, DataMonster>
{
	Dictionary<int, DataMonster> dic = new Dictionary<int, DataMonster>();

	protected override void Init()
	{
		for (int i = 0; i < Data.Length; i++)
		{
			// A repeated NO makes Dictionary.Add throw ArgumentException.
			dic.Add(Data[i].NO, Data[i]);
		}

		Data = null;
	}

	public DataMonster Find(int _id)
	{
		DataMonster val = null;
		// val stays null when NO is missing, so Find returns null in that case.
		dic.TryGetValue(_id, out val);
		return val;
	}
}

/*
 * Maps resource entries to file paths, indexed two ways: by category and value, and by row ID. A
 * lookup takes the row's Path ID, asks TableResourcePath for the matching folder and puts that
 * folder in front of the file name. A random pick chooses any value within one category and
 * resolves it the same way.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataResourceFile
{
	public enum eType
	{
		InValid = -1,
		SkillType = 1,
		SkillElements,
		SkillInfo,
		SkillTurnOnIllust,
		RankPveIcon,
		RankPvpIcon,
		RewardType_Gold,
		RewardType_Mana,
		RewardType_Ticket,
		RewardType_Cash,
		RewardType_StackItem,
		RewardType_SummonsTkt,
		RewardType_ItemTkt,
		RewardType_Heart,
		CharacterFace_Circle,
		CharacterSkill_Circle,
		Store_Gold,
		Store_Crown,
		/// <summary>
		/// Values after SkillType count up from 1, so Store_Crown is 18 and 19 goes unused before
		/// Indicator starts again at 20.
		/// </summary>
		Indicator = 20,
		Town,
		Event,
		Store_Ticket,
		Store_Token,

		LoadingImage = 998,
		ItemPrefab = 999,

		// Particle
		Particle = 997,
		Max = 998,
	}

	public const string DATA_PATH = "ResourceFile";
	public readonly int ID;
	public readonly eType Type;
	public readonly int Value;
	public readonly int Path;
	public readonly string File;
}

public class TableResourceFile : TableData<TableResourceFile, DataResourceFile>
{
	Dictionary<DataResourceFile.eType, Dictionary<int, DataResourceFile>> Dic = new Dictionary<DataResourceFile.eType, Dictionary<int, DataResourceFile>>();
	Dictionary<int, DataResourceFile> DicWithID = new Dictionary<int, DataResourceFile>();

	protected override void Init()
	{
		DataResourceFile data = null;
		for(int i = 0, iMax = Data.Length; i < iMax; ++i) 
		{
			data = Data[i];

			if(!Dic.ContainsKey(data.Type))
				Dic.Add(data.Type, new Dictionary<int, DataResourceFile>());

			// Rows are grouped by Type and then keyed by Value, and are also keyed by ID. A
			// repeated (Type, Value) pair or a repeated ID makes Add throw during Init.
			Dic[data.Type].Add(data.Value, data);
			DicWithID.Add(data.ID, data);
		}
		Data = null;
	}

	public string GetFile(DataResourceFile.eType _type, int _value)
	{
		if(!Dic.ContainsKey(_type))
			return string.Empty;

		if(!Dic[_type].ContainsKey(_value))
			return string.Empty;

		string path = TableResourcePath.Instance.FindPath(Dic[_type][_value].Path);
		// With no folder for the row's Path ID, the bare file name is returned. Otherwise folder
		// "UI" and file "gold" give "UI/gold".
		if(string.IsNullOrEmpty(path))
			return Dic[_type][_value].File;

		return string.Format("{0}/{1}", path, Dic[_type][_value].File);
	}

	public string GetRandomFile(DataResourceFile.eType _type)
	{
		if(!Dic.ContainsKey(_type))
			return string.Empty;

		int valueID = RandomIDInDic(_type);
		if(0 > valueID)
			return null;

		return GetFile(_type, valueID);
	}

	public string GetFileByID(eResourceFile _eID)
	{
		// The enum value is used directly as the row ID.
		int id = (int)_eID;

		if (!DicWithID.ContainsKey(id))
			return string.Empty;

		string path = TableResourcePath.Instance.FindPath(DicWithID[id].Path);
		if (string.IsNullOrEmpty(path))
			return DicWithID[id].File;

		return string.Format("{0}/{1}", path, DicWithID[id].File);
	}

	public int RandomIDInDic(DataResourceFile.eType _type)
	{
		if(!Dic.ContainsKey(_type))
			return -1;

		int[] keys = new int[Dic[_type].Count];
		Dic[_type].Keys.CopyTo(keys, 0);

		// The keys are copied to an array so one can be picked by index. The int overload of
		// Random.Range excludes its upper bound, so select falls in 0 to Count-1.
		int select = Random.Range(0, keys.Length);
	
		// Returns the row's Value, which is also its key in the inner dictionary, so GetFile can
		// resolve it.
		return Dic[_type][keys[select]].Value;
	}
}

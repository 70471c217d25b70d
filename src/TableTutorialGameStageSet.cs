/*
 * Groups stage-set rows into lists under a packed difficulty-region-act key and answers per-act
 * queries: the whole list, the boss row or its CharacterID, and monster ID lists. Every query
 * rebuilds the key with MakeKey. A missing act yields null, 0 or an empty list, depending on the
 * method.
 */
using System.Collections.Generic;
using ZenriMex;

public class TableTutorialGameStageSet : TableData<TableTutorialGameStageSet, DataTutorialGameStageSet>
{
	private Dictionary<int, List<DataTutorialGameStageSet>> stageDictionary = new Dictionary<int, List<DataTutorialGameStageSet>>();
	protected override void Init()
	{
		var dataCount = Data.Length;
		for (int i = 0; i < dataCount; ++i)
		{
			var data = Data[i];
			var key = MakeKey(data.Difficulty, data.RegionID, data.ActID);
			if (!stageDictionary.ContainsKey(key))
			{
				stageDictionary.Add(key, new List<DataTutorialGameStageSet>());
			}

			stageDictionary[key].Add(data);
		}
	}


	private int MakeKey(eGameDifficultyType difficultyType, int regionID, int actID)
	{
		// Packs the key the same way TableTutorialGame does: difficulty 2, region 1 and act 7 give
		// 20107.
		var key = ((byte)difficultyType) * 10000 + regionID * 100 + actID;

		return key;
	}

	public List<DataTutorialGameStageSet> Finds(eGameDifficultyType difficultyType, int regionID, int actID)
	{
		var key = MakeKey(difficultyType, regionID, actID);
		if (stageDictionary.ContainsKey(key))
			return stageDictionary[key];
		return null;
	}

	public int FindBossID(eGameDifficultyType difficultyType, int regionID, int actID)
	{
		var boss = FindBossData(difficultyType, regionID, actID);
		if (boss == null)
			return 0;
		return boss.CharacterID;
	}

	public DataTutorialGameStageSet FindBossData(eGameDifficultyType difficultyType, int regionID, int actID)
	{
		var key = MakeKey(difficultyType, regionID, actID);
		if (!stageDictionary.ContainsKey(key))
			return null;
		// Takes the first row, in load order, whose Boss is non-zero.
		var boss = stageDictionary[key].Find(_=> 0 != _.Boss);
		return boss;
	}

	public List<int> GetMonsterIDList(eGameDifficultyType difficultyType, int regionID, int actID)
	{
		var monsterIDList = new List<int>();
		var key = MakeKey(difficultyType, regionID, actID);
		List<DataTutorialGameStageSet> stages;
		if (!stageDictionary.TryGetValue(key, out stages))
			return monsterIDList;

		int stageCount = stages.Count;
		for (int i = 0; i < stageCount; ++i)
		{
			// Keeps every row's CharacterID in order, duplicates included.
			monsterIDList.Add(stages[i].CharacterID);
		}
		return monsterIDList;
	}

	public List<int> GetRewardMonsterIDList(eGameDifficultyType difficultyType, int regionID, int actID)
	{
		List<DataTutorialGameStageSet> stages;
		var monsterIDList = new List<int>();
		int key = MakeKey(difficultyType, regionID, actID);
		if (!stageDictionary.TryGetValue(key, out stages))
			return monsterIDList;
		int Count = stages.Count;
		for (int a = 0; a < Count; a += 1)
		{
			// Only rows flagged IsMonster count toward rewards.
			if (!stages[a].IsMonster)
				continue;
			// List<int>.Find returns 0 when nothing matches, so a row is skipped only when an
			// equal positive ID was already added.
			if (0 < monsterIDList.Find(_ => _ == stages[a].CharacterID))
				continue;
			monsterIDList.Add(stages[a].CharacterID);
		}
		return monsterIDList;
	}
};

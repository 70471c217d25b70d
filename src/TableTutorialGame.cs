/*
 * Indexes tutorial stage rows three ways: by ID, by a packed difficulty-region-act key that maps
 * to ActNo, and by difficulty and then ActNo. The triple lookup first resolves ActNo through the
 * packed key and then reads the per-difficulty table, so both indexes must agree. Dictionary.Add
 * throws on a duplicate ID, a duplicate packed key or an ActNo repeated within one difficulty.
 */
using System.Collections.Generic;
using ZenriMex;

public class TableTutorialGame : TableData<TableTutorialGame, DataTutorialGame>
{
    protected Dictionary<int, DataTutorialGame> dataDictionary = new Dictionary<int, DataTutorialGame>();
	protected Dictionary<eGameDifficultyType, Dictionary<int, DataTutorialGame>> DicWithDiff = new Dictionary<eGameDifficultyType, Dictionary<int, DataTutorialGame>>();
	protected Dictionary<int, int> convertToActID = new Dictionary<int, int>();
	
    protected override void Init()
    {
        dataDictionary.Clear();

        int maxStageCount = Data.Length;
        for (int i = 0; i < maxStageCount; ++i)
        {
            DataTutorialGame data = Data[i];

            dataDictionary.Add(data.ID, data);
			convertToActID.Add(MakeKey(data.Difficulty, data.RegionID, data.ActID), data.ActNo);
			
			// Creates the inner table the first time a difficulty appears.
			if(!DicWithDiff.ContainsKey(data.Difficulty))
				DicWithDiff.Add(data.Difficulty, new Dictionary<int, DataTutorialGame>());
			DicWithDiff[data.Difficulty].Add(data.ActNo, data);
        }
    }
	
	public DataTutorialGame Find(int id)
	{
		DataTutorialGame data = null;
        dataDictionary.TryGetValue(id, out data);

		return data;
	}

	public DataTutorialGame Find(eGameDifficultyType difficultyType, int regionID, int actID)
	{
		int actNo = 0;
		if (!convertToActID.TryGetValue(MakeKey(difficultyType, regionID, actID), out actNo))
		{
			return null;
		}

		return Find(difficultyType, actNo);
	}

	public DataTutorialGame Find(eGameDifficultyType difficultyType, int actNo)
	{
		Dictionary<int, DataTutorialGame> actNoToData = null;
		if (DicWithDiff.TryGetValue(difficultyType, out actNoToData))
		{
			DataTutorialGame data = null;
			if (actNoToData.TryGetValue(actNo, out data))
			{
				return data;
			}
		}

		return null;
	}

	int MakeKey(eGameDifficultyType difficultyType, int regionID, int actID)
	{
		// Difficulty 1, region 3 and act 5 pack to 10305; distinct triples stay distinct only
		// while regionID and actID are below 100.
		int key = ((byte)difficultyType) * 10000 + regionID * 100 + actID;

		return key;
	}

	/// <summary>
	/// 이 메서드는 네트워크 데이터 테이블에서 읽는 값이 아닌 로컬 테이블에서 읽는 값에만 사용해야 한다.
	/// 이 점에 주의해야 함
	/// </summary>
	public string GetActName(int stageID)
	{
		var stage = Find(stageID);
		if (stage != null)
		{
			// Appends the act number directly to the region text, with no separator.
			return TextLoader.Get(Files.RegionName, stage.RegionID) + stage.ActID;
		}

		return string.Empty;
	}

    public string GetRegionName(int _regionIndex)
    {
        return TextLoader.Get(Files.RegionName, _regionIndex);
    }

    public DataTutorialGame FindNextStage(eGameDifficultyType _Diff, int _ActID)
    {
        // Looks up the second argument as an ActNo within the difficulty, then finds the next
        // stage by using NextStage as a stage ID.
        DataTutorialGame data = Find(_Diff, _ActID);
        if (data == null)
            return null;
        return Find(data.NextStage);
    }
}

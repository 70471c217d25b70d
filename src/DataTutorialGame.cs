/*
 * Describes one tutorial stage: its identity, difficulty, region and act, rewards, stage type and
 * a floor array. TableTutorialGame indexes these rows by ID and by difficulty plus act number, and
 * follows NextStage from one stage to the next.
 */
using ZenriMex;

/// <summary>
/// 스테이지 표
/// </summary>
public class DataTutorialGame
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/Tutorial/TutorialGame.txt";
    public const int MAX_FLOOR_COUNT = 4;

	/// <summary>
	/// 스테이지 고유 ID
	/// </summary>
	public readonly int ID;
    public readonly eGameDifficultyType Difficulty;
    public readonly int ActNo;

    public readonly int RegionID;
	public readonly int ActID;

    public readonly int ACT_EXP;
    public readonly int ACT_Gold;
    public readonly int ACT_DROP_ITEM;
    
    public readonly int NEED_MP;
    public readonly eStageType StageType;

	[GameDataField("FL", 4)]
    public readonly DataFloor[] Floors;

    public readonly int NextStage;

	public DataTutorialGame()
	{
	}

	public string GetName()
	{
        // Joins region and act with a dash, so RegionID 3 and ActID 5 give "3-5".
        return string.Format("{0}-{1}", RegionID, ActID);
	}

	public DataFloor GetDataFloor(int floor)
	{
		// floor는 1부터 시작
		int idx = floor - 1;
		// Floor 0, or any floor above Floors.Length, yields null rather than throwing.
		if (idx < 0 || idx >= Floors.Length)
			return null;
		return Floors[idx];
	}

    public enum eStageType
    {
        Normal = 0,
        Boss = 1,
    };
}

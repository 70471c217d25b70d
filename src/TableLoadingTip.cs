/// <summary>
/// 로딩화면 팁 테이블
/// </summary>
public class DataLoadingTip
{
	public const string DATA_PATH = @"Assets/BundleResources/GameData/LoadingTip.txt";
	public readonly int ID;
	public readonly int StartAct;
	public readonly string TipTextFile;
	public readonly int TipTextID;
}

public class TableLoadingTip : TableData<TableLoadingTip, DataLoadingTip>
{
	/// <summary>
	/// Init leaves Data in place because GetStrTip picks its tip from the raw array.
	/// </summary>
	protected override void Init()
	{
		
	}

	/// <summary>
	/// 팁을 무작위로 고른다.
	/// </summary>
	/// <returns></returns>
	public string GetStrTip(int _ClearedScenarioActID = 0)
	{
		int randIdx = NGUITools.RandomRange(0, Data.Length - 1);
		
		// The tip text comes from the TipText file, looked up by the TipTextID of the randomly
		// chosen row.
		return TextLoader.Get(Files.TipText, Data[randIdx].TipTextID);
	}
}

/// <summary>
/// Holds one level row; TableUserLevel fills m_TotalExp with the running EXP sum through this
/// level.
/// </summary>
public class DataUserLevel
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/UserLevel.txt";

	public readonly short USERLEVEL;
	public readonly int EXP;
	public readonly short MP;
	public readonly int MaxTicket;

	[NoneGameDataField]
	public int m_TotalExp;

	public DataUserLevel()
	{
	}
}

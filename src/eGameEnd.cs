/// <summary>
/// Invalid is -1, so Victory, Defeat and Abort take 0, 1 and 2.
/// </summary>
public enum eGameEnd
{
	Invalid = -1,
	Victory,
	Defeat,
	Abort,
}

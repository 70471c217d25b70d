/// <summary>
/// Kind of scene being loaded.
/// </summary>
public enum eGameLoadType
{
	Town = 0,
	Game,
}

/// <summary>
/// Which screen opened the summon detail popup.
/// </summary>
public enum STATE
{
	ST_NONE = 0,
	ST_SUMMGR,
}

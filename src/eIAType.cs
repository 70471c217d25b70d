/// <summary>
/// Attack type of installed objects (traps).
/// </summary>
public enum eIAType
{
	IAT_None = 0,
	IAT_TimeTrap,
}

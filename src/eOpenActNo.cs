/// <summary>
/// Act numbers with special opening rules.
/// </summary>
public enum eOpenActNo : short
{
	Story_004 = 4,
}

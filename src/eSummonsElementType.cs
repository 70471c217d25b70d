/// <summary>
/// Summon element; the values follow ZenriMex.eElement.
/// </summary>
public enum eSummonsElementType
{
	None = 0,
	Water = 1,
	Fire = 2,
	Wind = 3,
	Earth = 4,
	Dark = 5,
	Light = 6,
}

/// <summary>
/// Summon rank, from Normal (1) to Myth; the tables store the number.
/// </summary>
public enum eSummonsRank : byte
{
	None = 0,
	Normal,
	Magic,
	Rare,
	Unique,
	Hero,
	Legend,
	Myth,
}

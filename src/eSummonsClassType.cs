/// <summary>
/// Summon class; the classes up to Tanker are the front-line ones.
/// </summary>
public enum eSummonsClassType
{
	None = 0,
	Tanker,
	Dealer,
	Supporter,
}

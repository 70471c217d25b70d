/// <summary>
/// Hit reaction strength, weakest first; Silent plays no reaction.
/// </summary>
public enum eHitMotion
{
	Silent = 0,
	Weak,
	Light,
	Normal,
	Heavy,
}

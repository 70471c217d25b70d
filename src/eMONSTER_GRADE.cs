/// <summary>
/// Summon grade letters, lowest first.
/// </summary>
public enum eMONSTER_GRADE : byte
{
	None = 0,
	C,
	B,
	A,
	S,
	SS,
	SSS,
}

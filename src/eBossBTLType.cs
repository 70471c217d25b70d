/// <summary>
/// Two values, Easy as 0 and Hard as 1, and no others.
/// </summary>
public enum eBossBTLType
{
	Easy = 0,
	Hard,
}

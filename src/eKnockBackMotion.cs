/// <summary>
/// Two knockback motions numbered 0 and 1: NormalMotion and DownMotion.
/// </summary>
public enum eKnockBackMotion
{
	NormalMotion = 0,
	DownMotion,
}

/// <summary>
/// Hit stiffness animations.
/// </summary>
public enum eHitAnim01
{
	Stiffness = 0,
	Stiffness1,
	Stiffness2,
}

/// <summary>
/// Four classes numbered 0 to 3 in order: Warrior, Archer, Ninja, Mage.
/// </summary>
public enum eJobClass
{
	jc_Warrior = 0,
	jc_Archer,
	jc_Ninja,
	jc_Mage,
}

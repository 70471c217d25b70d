public enum eGachaDisplaySummonType
{
	/// <summary>
	/// None is 0, the default value of an unset field.
	/// </summary>
	None	= 0,
	Crown,
	Friend
}

public enum eGachaDisplaySummonType
{
	/// <summary>
	/// None is 0, the default value of an unset field.
	/// </summary>
	None	= 0,
	Crown	= 1,
	Roar	= 2,
	Scepter	= 3,
	Imperial	= 4,
	// The store's second tab (idx + 1), the slot Roar has in the table.
	Friend	= 2
}

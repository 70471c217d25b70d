namespace ZenriMex
{
	/// <summary>
	/// Summon element as stored in the tables; the values follow eElement (Air is eElement.Wind).
	/// Special marks summons outside the element system.
	/// </summary>
	public enum eElementType : byte
	{
		None = 0,
		Water = 1,
		Fire = 2,
		Air = 3,
		Earth = 4,
		Dark = 5,
		Light = 6,
		Special = 99,
	}
}

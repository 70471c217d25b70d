namespace ZenriMex
{
	/// <summary>
	/// Why an act is shown as open on the world map.
	/// </summary>
	public enum eOpenActFlag
	{
		NONE = 0,
		FIRST,
		MAINQUEST,
		ON_MY_ACT,
		NEXT,
	}
}

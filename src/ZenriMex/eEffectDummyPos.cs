namespace ZenriMex
{
	/// <summary>
	/// Where on the actor an effect is attached.
	/// </summary>
	public enum eEffectDummyPos
	{
		Origin = 0,
		Foot,
		CenterBody,
		Head,
	}
}

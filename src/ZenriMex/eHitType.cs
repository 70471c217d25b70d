namespace ZenriMex
{
	/// <summary>
	/// Kind of hit passed to Damaged as its attack type; BuffAttack is damage dealt by a buff.
	/// </summary>
	public enum eHitType
	{
		NormalAttack = 0,
		SkillAttack,
		BuffAttack,
	}
}

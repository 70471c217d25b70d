/// <summary>
/// Slot of a skill in the character's skill set.
/// </summary>
public enum eSubSkillType
{
	None = 0,
	ActiveSkill1,
	ActiveSkill2,
}

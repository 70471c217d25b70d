using UnityEngine;

// 주의: NHGUIItem_InGameSummonSkill을 상속받고있으므로 NHGUIItem_InGameSummonSkill에서
// 사용하는 UILabel은 상속하지 않아야 하고, NHGUIItem_InGameSummonSkill에서 사용하지 않는 UILabel에
// 한하여만 상속해야 합니다.
public class NHGUIItem_InGameFriendSummonSkill : NHGUIItem_InGameSummonSkill
{
	public UILabel uiFriendName;

	public NHGUIItem_InGameFriendSummonSkill() { }
	/// <summary>
	/// Sets the friend name label on top of the base summon skill setup; the base Init runs first
	/// and may hide the button.
	/// </summary>
	public void Init(CharacterControl owner, SkillMgr skillManager, int skillIndex, string friendName)
	{
		Init(owner, skillManager, skillIndex);

		if (uiFriendName != null)
		{
			uiFriendName.text = friendName;
		}
	}
}

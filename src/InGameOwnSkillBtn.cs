/*
 * Skill button tied to the owner's player skill. It reports whether that skill can be used and
 * shows the remaining cooldown as a fill mask.
 */
using UnityEngine;

public class InGameOwnSkillBtn : InGameBtn
{
	[HideInInspector]
	public CharacterControl m_Owner;
	
	public override bool IsUseSkill()
	{
		if( ClickEvent == null ) { return false; }
		
		if( m_Owner.MySkillMgr.m_PlayerSkill.IsUseSkill())
			return true;
		
		return false;
	}
	
	protected override void Update()
	{
		if(m_Owner != null)
		{
			if( m_Owner.MySkillMgr.m_PlayerSkill.coolTime > 0 )
			{
				if(!Sprite_Mask.gameObject.activeSelf)
					NGUITools.SetActive(Sprite_Mask.gameObject, true);
				
				// The fill is remaining cooldown over its full length, so 3 of 10 seconds leaves
				// 0.3 of the mask.
				float f = m_Owner.MySkillMgr.m_PlayerSkill.coolTime/m_Owner.MySkillMgr.m_PlayerSkill.nowTimeMax;
				Sprite_Mask.fillAmount = f;
			}
			else if(Sprite_Mask.gameObject.activeSelf)
			{
				NGUITools.SetActive(Sprite_Mask.gameObject, false);
			}
		}
	}
}

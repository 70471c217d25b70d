/*
 * Drives the player character's skill button. Init loads a circular skill icon for the owner's
 * character type and empties the cooldown bar. Update polls the player skill's coolTime each frame
 * and redraws the bar only when the value changes. A press fires the skill only when three things
 * hold: the HUD is shown, input is armed, and the skill reports it is usable. Input is re-armed
 * only when cooldown reaches zero, and a fired press disarms it, so each cooldown cycle allows one
 * fired press.
 */
using UnityEngine;

public class NHGUIItem_InGameCharacterSkill : MonoBehaviour
{
	public GameObject uiCharacterSkillIconAnchor;
	
	public UISprite uiCoolTimeBar;
	
	protected CharacterControl owner;
	protected SkillMgr skillManager;
	
	protected IconPackage characterSkillIcon;
	
	protected bool skillInputEnabled;
	
	protected bool gameHUDAppeared = true;
	
	/// <summary>
	/// Starts at -1 so the first Update after Init differs from any real coolTime and draws the bar
	/// at once.
	/// </summary>
	protected float cachedCoolTime = -1f;
	
	public void Init(CharacterControl owner)
	{
		this.owner = owner;
		skillManager = owner.MySkillMgr;
		
		if (uiCharacterSkillIconAnchor != null)
		{
			// 캐릭터 아이콘 로딩
			characterSkillIcon = IconPackage.Load(uiCharacterSkillIconAnchor, "CharacterSkillIcon");
			if (characterSkillIcon != null)
			{
				characterSkillIcon.SetIcon(IconPackage.eIconType.CharacterSkill_Circle, (int)owner.PcType);
			}
		}

		if (uiCoolTimeBar != null)
		{
			uiCoolTimeBar.fillAmount = 0f;
		}
	}
	
	private void Update()
	{
		if (owner == null)
		{
			return;
		}
		
		if (cachedCoolTime != skillManager.m_PlayerSkill.coolTime)
		{
			float nowTimeMax = skillManager.m_PlayerSkill.nowTimeMax;
			
			cachedCoolTime = skillManager.m_PlayerSkill.coolTime;
			if (cachedCoolTime <= 0f)
			{
				if (uiCoolTimeBar != null)
				{
					uiCoolTimeBar.fillAmount = 0f;
				}
				
				skillInputEnabled = true;
			}
			else
			{
				if (uiCoolTimeBar != null)
				{
					// The bar shows the remaining fraction: coolTime 3 of nowTimeMax 12 gives a
					// fill of 0.25.
					uiCoolTimeBar.fillAmount = cachedCoolTime / nowTimeMax;
				}
			}
		}
	}
	
	private void OnClick()
	{
		OnPress(true);
	}
	
	private void OnPress(bool pressed)
	{
		if (pressed == true && gameHUDAppeared == true && skillInputEnabled == true
			&& skillManager.m_PlayerSkill.IsUseSkill())
		{
			owner.OnPlayerSkillClick();

			skillInputEnabled = false;
		}
	}

	private void OnGameHUDAppeared()
	{
		gameHUDAppeared = true;
	}

	private void OnGameHUDDisappeared()
	{
		gameHUDAppeared = false;
	}
}

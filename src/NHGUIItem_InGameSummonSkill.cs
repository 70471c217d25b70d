/*
 * Drives one summon skill slot in the in-game HUD. Init binds the slot to a skillIndex in the
 * SkillMgr's m_Infos. An index of -1, or a summon ID of 0, hides the cooldown bar and both font
 * icons. Otherwise Init shows them, loads the summon's face icon, element and active-skill glyphs,
 * and tints the frame by rank. Update watches the slot's coolTime and redraws the bar only when it
 * changes, playing coolEndAnim when cooldown ends. Taps call the owner's OnSkillClick while the
 * HUD is shown and the skill reports it is usable. The object subscribes to SummonSkillInvoked
 * messages in Awake.
 */
using UnityEngine;
using System.Collections;

// 주의: 이 스크립트를 상속받는 스크립트에서 NHGUIItem_InGameSummonSkill.cs에 정의된 UILabel을
// 상속하지 마십시오.
public class NHGUIItem_InGameSummonSkill : NHMessageObject
{
	public UISprite uiFrame;
	public GameObject uiFaceIconAnchor;
	public UILabel uiElementIcon; // 아이콘 폰트
	public UILabel uiActiveSkillIcon; // 액티브 스킬 아이콘 폰트
	/// <summary>
	/// Indexed by rank minus one, so it needs an entry for every rank that m_Infos can hold.
	/// </summary>
	public Color[] rankColor;
	public Color defaultColor = new Color(1, 1, 1, 1);

	public UIProgressBar uiCoolTimeBar;

	public Animation coolEndAnim;

	protected CharacterControl owner;
	protected SkillMgr skillManager;
	protected IconPackage faceIcon;
	protected IconPackage elementIcon;
	protected IconPackage activeSkillIcon;

 	/// <summary>
 	/// -1 marks an unbound slot: Update, taps and OnEnable all do nothing until Init gives a real
 	/// index.
 	/// </summary>
 	protected int skillIndex = -1;

	protected bool gameHUDAppeared = true;

	protected float cachedCoolTime = -1f;


	
	public override bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
	{
		switch (messageType)
		{
			case eGameMessage.SummonSkillInvoked:
			{
				// arg1 is unboxed as int, so senders of this message must pass the skill index
				// boxed as an int. The message is also passed on to the base handler.
				int skillIndex = (int)arg1;
				OnSummonSkillInvoked(skillIndex);
				break;
			}
		}
		
		return base.GameMessageProc(messageType, arg1, arg2);
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		// Subscription happens only if the manager exists at Awake. An object created before the
		// manager never receives SummonSkillInvoked.
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager msgMgr = NHMessageObjectManager.Instance;
			msgMgr.SubscribeToMessage(eGameMessage.SummonSkillInvoked, this);
		}
	}
	
	private void OnEnable() 
	{	
		if (skillIndex != -1)
		{
			StartCoroutine(UpdatingUI());
		}
	}

	public void Init(CharacterControl owner, SkillMgr skillManager, int skillIndex)
	{
		this.owner = owner;
		this.skillManager = skillManager;
		this.skillIndex = skillIndex;

		if (skillIndex == -1)
		{
			StopAllCoroutines();

			SetVisible(false);
			return;
		}

		// A bound index whose summonID is 0 counts as an empty slot. The widgets are hidden, but
		// skillIndex stays set.
		int summonID = skillManager.m_Infos[skillIndex].summonID;
		if (summonID == 0)
		{
			SetVisible(false);
			return;
		}

		// The looked-up row is used directly for the icon text below, so the summon ID must exist
		// in the table.
		DataSummons summonData = TableData<TableSummons, DataSummons>.Instance.Find(summonID);

        // 활성화
        SetVisible(true);
		
        if (uiFaceIconAnchor != null)
		{
			// 정령 아이콘 로딩
            faceIcon = IconPackage.Load(uiFaceIconAnchor, string.Empty);
            if (faceIcon != null)
			{
				faceIcon.SetIcon(IconPackage.eIconType.Summon_Face, summonID);
			}
		}

		if (uiElementIcon != null)
		{
			uiElementIcon.text = summonData.GetStrElementIcon();
		}

		if (uiActiveSkillIcon != null)
		{
			uiActiveSkillIcon.text = summonData.GetStrSkillIcon();
		}

		int rank = skillManager.m_Infos[skillIndex].rank;
		// Ranks are 1-based while the color array is 0-based: rank 3 uses rankColor[2].
		int rankIndex = rank - 1;

		if (uiFrame != null)
		{
			uiFrame.color = rankColor[rankIndex];
		}

		UpdatePortrait();

		StopAllCoroutines();
	}

	private void SetVisible(bool visible)
	{
        // Only the cooldown bar and the two font icons are toggled here. The frame and face icon
        // stay as they are.
        if (uiCoolTimeBar != null)
            uiCoolTimeBar.gameObject.SetActive(visible);

        if (uiElementIcon != null)
            uiElementIcon.gameObject.SetActive(visible);

        if (uiActiveSkillIcon != null)
            uiActiveSkillIcon.gameObject.SetActive(visible);
	}
	
	private void Update()
	{
		if (skillIndex == -1)
		{
			return;
		}
		
		// Compared against the cached value, so the bar and the end animation update only on a
		// change, not every frame.
		if (cachedCoolTime != skillManager.m_Infos[skillIndex].coolTime)
		{
			float nowTimeMax = skillManager.m_Infos[skillIndex].nowTimeMax;
			
			cachedCoolTime = skillManager.m_Infos[skillIndex].coolTime;
			
			if (cachedCoolTime <= 0f)
			{
				// 쿨타임 해제 애니메이션을 재생
				if (coolEndAnim != null)
				{
					// Rewinding first makes the end animation restart from its first frame even if
					// an earlier play is still running.
					coolEndAnim.Rewind();
					coolEndAnim.Play();
				}

				// 쿨타임 바
				if (uiCoolTimeBar != null)
				{
					uiCoolTimeBar.value = 0f;
				}
			}
			else
			{
				// 쿨타임 바
				if (uiCoolTimeBar != null)
				{
					// The bar shows the remaining fraction: coolTime 2 of nowTimeMax 8 sets 0.25.
					uiCoolTimeBar.value = cachedCoolTime / nowTimeMax;
				}
			}
		}
	}
	
	private IEnumerator UpdatingUI()
	{
		yield break;
	}

	private void OnClick()
	{
		OnSkillPress(true);
	}
	
	// Not NGUI's OnPress: a tap sends OnPress(true) before its OnClick, and the skill is asked for once.
	private void OnSkillPress(bool pressed)
	{
		if (skillIndex == -1)
		{
			return;
		}
		
		// Unlike the character skill button, there is no input flag. Whether a tap fires depends
		// only on the HUD state and IsUseSkill.
		if (pressed == true && gameHUDAppeared == true 
			&& skillManager.m_Infos[skillIndex].IsUseSkill())
		{
			owner.OnSkillClick(skillIndex);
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

	private void OnSummonSkillInvoked(int skillIndex)
	{
		if (this.skillIndex == skillIndex)
		{
		}
	}
	
	private void UpdatePortrait()
	{
		if (skillIndex == -1)
		{
			return;
		}
	}
}

/*
 * Shows one buff's icon with its remaining time on an attached progress bar. It reports press
 * changes to the owning character item, which reads Pressed.
 */
using UnityEngine;

public class NHGUIItem_InGameStateIcon : MonoBehaviour
{
	public UISprite uiStateIcon;
	
	protected NHGUIItem_InGameCharacter owner;
	
	protected UIProgressBar uiRemainedTimeBar;
	
	protected Buff buff;

	protected bool pressed;
	
	public bool Pressed
	{
		get
		{
			return pressed;
		}
	}
	
	private void Awake()
	{
		// The bar is optional: when the component is absent, Update skips the time display.
		uiRemainedTimeBar = GetComponent<UIProgressBar>();
	}
	
	private void OnDisable()
	{
		// A disabled icon receives no release event, so the press is cleared here and the owner is
		// told. This keeps the owner from seeing a stuck press.
		pressed = false;
		if (owner != null)
		{
			owner.OnStateIconPressModified();
		}
	}
	
	public void Init(NHGUIItem_InGameCharacter owner, Buff buff, string iconName)
	{
		this.owner = owner;
		
		this.buff = buff;
		
		if (uiStateIcon != null)
		{
			uiStateIcon.spriteName = iconName;
		}
	}

	private void Update()
	{
		if (buff != null && uiRemainedTimeBar != null)
		{	
			uiRemainedTimeBar.value = buff.GetNormalizedRemainedTime();
		}
	}

	private void OnPress(bool pressed)
	{
		this.pressed = pressed;
		if (owner != null)
		{
			owner.OnStateIconPressModified();
		}
	}
}

/*
 * Holds one detail-state icon and its description text. Init sets them and leaves the icon in its
 * dimmed state, and Enable switches the widget between full alpha and the alpha it had at Awake.
 */
using UnityEngine;

public class NHGUIItem_InGameDetailStateIcon : MonoBehaviour
{
	public UISprite uiStateIcon;
	
	public UILabel uiDesc;
	
	protected string iconName;
	
	public string IconName
	{
		get
		{
			return iconName;
		}
	}
	
	protected UIWidget uiWidget;
	
	protected float originalAlpha;
	
	private void Awake()
	{
		uiWidget = GetComponent<UIWidget>();
		if (uiWidget != null)
		{
			// Captured in Awake, before any Init or Enable call changes alpha, so Enable(false)
			// restores the prefab's own alpha rather than hiding the widget.
			originalAlpha = uiWidget.alpha;
		}
	}
	
	public void Init(string iconName, string desc)
	{
		this.iconName = iconName;
		
		if (uiStateIcon != null)
		{
			uiStateIcon.spriteName = iconName;
		}

		if (uiDesc != null)
		{
			uiDesc.text = desc;
		}
		
		Enable(false);
	}
	
	public void Enable(bool enabled)
	{
		if (enabled == true)
		{
			if (uiWidget != null)
			{
				uiWidget.alpha = 1f;
			}
		}
		else
		{
			if (uiWidget != null)
			{
				uiWidget.alpha = originalAlpha;
			}
		}
	}
}

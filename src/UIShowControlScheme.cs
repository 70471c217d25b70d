using UnityEngine;

/// <summary>
/// Enable/Disable the target game object depending on the currently active control scheme.
/// </summary>

public class UIShowControlScheme : MonoBehaviour
{
	/// <summary>
	/// Object to show or hide depending on the control scheme.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// Whether the mouse is a valid control scheme.
	/// </summary>

	public bool mouse = false;

	/// <summary>
	/// Whether touch is a valid control scheme.
	/// </summary>

	public bool touch = false;

	/// <summary>
	/// Whether the controller is a valid control scheme.
	/// </summary>

	public bool controller = true;

	/// <summary>
	/// Applies the current scheme immediately on enable, because no change event fires for the
	/// scheme already active.
	/// </summary>
	void OnEnable () { UICamera.onSchemeChange += OnScheme; OnScheme(); }
	void OnDisable () { UICamera.onSchemeChange -= OnScheme; }

	void OnScheme ()
	{
		// Without a target, scheme changes are ignored.
		if (target != null)
		{
			switch (UICamera.currentScheme)
			{
				case UICamera.ControlScheme.Mouse:		target.SetActive(mouse);	break;
				case UICamera.ControlScheme.Touch:		target.SetActive(touch);	break;
				case UICamera.ControlScheme.Controller:	target.SetActive(controller);  break;
			}
		}
	}
}

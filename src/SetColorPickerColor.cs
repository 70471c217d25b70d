using UnityEngine;

/// <summary>
/// When attached to a color widget, pressing the SetToCurrent() function will copy the color picker's current color over to the widget.
/// </summary>

[RequireComponent(typeof(UIWidget))]
public class SetColorPickerColor : MonoBehaviour {
	[System.NonSerialized] UIWidget mWidget;

	/// <summary>
	/// Copy the current color picker's color over to the widget.
	/// </summary>

	public void SetToCurrent () {
		// Looked up lazily on first call; RequireComponent ensures the widget exists on this
		// object.
		if (mWidget == null) mWidget = GetComponent<UIWidget>();
		if (UIColorPicker.current != null) mWidget.color = UIColorPicker.current.value;
	}
}

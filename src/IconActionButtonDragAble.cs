/*
 * Turns NGUI drag events on this object into callback calls. Each call carries the last touch
 * position, whether the drag is currently outside the object, and whether the drag has ended.
 */
using UnityEngine;

public class IconActionButtonDragAble : IconAction 
{
	private UIEventTrigger eventTrigger;
	/// <summary>
	/// Set on drag-out and cleared on drag-over, so it tracks where the pointer is during the drag.
	/// </summary>
	private bool bOut;

	public DelegateIconActionButtonDragAbleCallback callback =null;


	void Awake()
	{
		eventTrigger = GetComponent<UIEventTrigger>();
		bOut = false;

		EventDelegate.Set(eventTrigger.onDragOut,	() =>
		{
			bOut = true;
		});
		EventDelegate.Set(eventTrigger.onDrag, () =>
		{
			if (callback == null)
				return;

			callback((Vector3)UICamera.lastTouchPosition, bOut, false);

		});
		EventDelegate.Set(eventTrigger.onDragEnd, () =>
		{
			if (callback == null)
				return;

			callback((Vector3)UICamera.lastTouchPosition, bOut, true);
		});
		EventDelegate.Set(eventTrigger.onDragOver, () =>
		{
			bOut = false;
		});
	}
}

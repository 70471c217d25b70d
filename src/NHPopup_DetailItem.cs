/*
 * Popup that shows one item's details by passing it to the InDetailItem component on the same
 * object, which Awake looks up before ShowWindow uses it.
 */
using UnityEngine;

public class NHPopup_DetailItem : NHGUIPopup<NHPopup_DetailItem>
{
	private const string POPUP_NAME = "InDetailItem";

	private InDetailItem inDetailItem;

	#region MonoBehaviour when you uses NHGUIPopup

	/// <summary>
	/// Prepare components and event handlers.
	/// </summary>
	protected void Awake()
	{
		base.Awake();

		inDetailItem = GetComponent<InDetailItem>();
	}

	#endregion

	#region Framework & UI Action

	void ShowWindow(ZenriMex.Item item)
	{
		inDetailItem.SetItemDetail(item, null, null);
	}
	#endregion
}

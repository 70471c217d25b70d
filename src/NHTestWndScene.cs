/*
 * Test window whose two buttons open "TestPopup" with three arguments, one normally and one
 * modally.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class NHTestWndScene : NHGUIWindow
{
	public UIButton                     uiButtonOK;
	public UIButton                     uiButtonCancel;

    /// <summary>
    /// Calls base.Awake first, so the window still registers and wires its back button.
    /// </summary>
    protected void Awake()
    {
        base.Awake();

		NHCommonUtils.UI.Action(uiButtonOK,
            () =>
            {
				NHGUIManager.Instance.ShowPopup("TestPopup",
                    (reply) =>
                    {

                    },
                    10, 23, "HaHaHa!!!");
            });

		NHCommonUtils.UI.Action(uiButtonCancel,
			() =>
			{
				StartCoroutine(DoModalPopup());
			});
    }

	private IEnumerator DoModalPopup()
	{
		// Waits for the modal popup, then looks it up by name.
		yield return NHGUIManager.Instance.ShowPopupModal ( "TestPopup",
			(reply) =>
			{

			},
			22, 66, "Modal Popup!!!" );

		IGUIPopup popup = NHGUIManager.Instance.FindPopup("TestPopup");
	}

	/// <summary>
	/// Empty parameterless ShowWindow, used by the no-argument show path.
	/// </summary>
	private void ShowWindow()
	{

	}
}

/*
 * Shows and hides a popup outside managed tracking, keeping the static bIsActive flag in step with
 * whether it is shown.
 */
using UnityEngine;

public class NHPopup_EventManagerLock : NHGUIPopup<NHPopup_EventManagerLock>
{

    public static bool bIsActive = false;

    public override bool isManaged { get { return false; } }

    public static void ShowPopup()
    {
        bIsActive = true;
        Show();
    }

    public static void HidePopup()
    {
        bIsActive = false;
        NHMonoSingleton<NHGUIManager>.Instance.HideWindow(PopupName);
    }
}

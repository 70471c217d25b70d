/*
 * Shows an event's icon and the time left until it ends as days:hours:minutes, measured against
 * server time.
 */
using System;
using UnityEngine;
using ZenriMex;

public class NHGUIItem_EventQuickIcon : MonoBehaviour
{
    public UIWidget uiwidget;

    public UILabel uiLabTick;

    public GameObject uiGoAnchor;

    IconPackage m_iconPackage;

    public void SetEventQuickIcon(ZenriMex.EventInfo _info)
    {
        CommFunc.MakeEventIcon(uiGoAnchor, ref m_iconPackage, _info);

        TimeSpan remainTime = new TimeSpan(_info.EndTimeTick - ServerTime.Now.Ticks);

        uiLabTick.text = NHCommonUtils.Fmt("{0}:{1}:{2}", remainTime.Days, remainTime.Hours, remainTime.Minutes);
    }

    public void OnDisableAlpha(bool _enable)
    {
        // Passing true hides the widget by setting alpha to 0, and false restores full opacity.
        uiwidget.alpha = _enable ? 0f : 1f;
    }
}

/*
 * Fills one event row with its icon, and with the title and description that the user's event list
 * returns for the event type, plus its start and end times.
 */
using System;
using UnityEngine;
using ZenriMex;

public class NHGUIItem_EventList : MonoBehaviour
{
    public UILabel uiLabBeginT;

    public UILabel uiLabEndT;

    public UILabel uiLabTitle;

    public UILabel uiLabInfo;

    public GameObject uiGoAnchor;

    IconPackage m_iconPackage;

    public void SetEventList(ZenriMex.EventInfo _info)
    {
        string title = string.Empty;
        string desc = string.Empty;

        EventList evnet = ArdorServer.MyUser.evnetList;
        CommFunc.MakeEventIcon(uiGoAnchor, ref m_iconPackage, _info);
        evnet.GetEventInfo(_info.Type, out title, out desc);

        if (uiLabTitle != null)
            uiLabTitle.text = title;

        if (uiLabInfo != null)
            uiLabInfo.text = desc;

        // The info carries times as tick counts. Only the day of month, hour and minute are shown,
        // so a start on the 3rd at 14:05 passes 3, 14 and 5 to the format text, and the month and
        // year are dropped.
        DateTime dateBeginTime = new DateTime(_info.BeginTimeTick);
        DateTime dateEndTime = new DateTime(_info.EndTimeTick);

        uiLabBeginT.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.EVENT_STARTTIME), dateBeginTime.Day, dateBeginTime.Hour, dateBeginTime.Minute);
        uiLabEndT.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.EVENT_ENDTIME), dateEndTime.Day, dateEndTime.Hour, dateEndTime.Minute);
    }

}

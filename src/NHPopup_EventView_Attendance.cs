/*
 * Shows an attendance calendar of reward icons built from the user's attendance info, and lets the
 * player claim the current day's reward. Enabling subscribes ReflashState to the global event and
 * redraws at once. A successful reward reply marks the global event dirty and opens a reward popup
 * for the reward ID that the last redraw recorded for today's row. Icon items are pooled: they are
 * created on demand, reused by row index and hidden at the start of each redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

public class NHPopup_EventView_Attendance : MonoBehaviour

{

    public UIGrid               uiGridIdentified;   

    public GameObject           uiGoPrefab;

    public GameObject           uiGoRewardClickObejct;

    /// <summary>
    /// Icon pool, index-aligned with the reward list; items are only ever added, never removed.
    /// </summary>
    List<NHGUIItem_EventViewAttendanceList> loadedIcons = new List<NHGUIItem_EventViewAttendanceList>();

    /// <summary>
    /// Reward ID of today's row, written during ReflashState and shown by the reward popup; set
    /// back to -1 after a claim.
    /// </summary>
    int currentRewardID = -1;
    /// <summary>
    /// Latches true while a reward is claimable, so the first redraw after claiming shows today's
    /// icon in the animated state once before the latch clears.
    /// </summary>
    bool currentRewardCheck = false;

    protected void Awake()
    {

        UIEventListener.Get(uiGoRewardClickObejct).onClick = (GameObject param) =>
        {
            OnClickButton();
        };
    }

    void OnClickButton()
    {
        NHNet.Request("C2S_AttendanceRewardReq")
            .OnReceived((ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
            {
                if (SRFCID == ZenriMex.S2CMethodPacketID._S2C_AttendanceReward)
                {
                    NHGlobalEvent.SetDirty(true);
                    // The popup shows the reward recorded by the last redraw; if no redraw has
                    // reached today's row, the value is -1.
                    NHGUIPopup<NHPopup_SimpleReward>.Show(TextLoader.Get(eCommon.ATTENDANCE_REWARDTITLE), currentRewardID, true);
                    currentRewardID = -1;
                    return NHNet.eWait.Stop;
                }
                return NHNet.eWait.Continue;
            });
    }

    void OnEnable()
    {
        NHGlobalEvent.Add(ReflashState);
        ReflashState();
    }
    
    void OnDisable()
    {
        NHGlobalEvent.Remove(ReflashState);
    }
    
    void ReflashState(bool _onlyBody = true)
    {
        // Every pooled icon is hidden first; only the rows in the current list are reactivated
        // below.
        loadedIcons.ForEach(x => x.gameObject.SetActive(false));

        ZenriMex.EventList.Attendance info = ZenriMex.ArdorServer.MyUser.evnetList.attendanceInfo;

        if (null == info) { return; }
        List<int> rewardItemList = info.GetRewardList();

        if (null == rewardItemList) { return; }

        // Attend day is 1-based and getCount is 0-based. With day 3, rows 0-1 are Complete, row 2
        // is today and rows 3 and up are None.
        int getCount = info.GetAttendDay() - 1;
        bool check = info.GetRewardCheck();

        if(check)
        {
            currentRewardCheck = check;
            uiGoRewardClickObejct.SetActive(true);
        }
        else
        {
            uiGoRewardClickObejct.SetActive(false);
        }

        int value = -1;
        NHGUIItem_EventViewAttendanceList icon = null;

        for (int row = 0, max = rewardItemList.Count; row < max; ++row)
        {
            value = rewardItemList[row];


            if (loadedIcons.Count <= row)
            {
                icon = NGUITools.AddChild(uiGridIdentified.gameObject, uiGoPrefab).GetComponent<NHGUIItem_EventViewAttendanceList>();
                icon.gameObject.name = string.Format("{0}_{1}", uiGoPrefab.name, row);
                loadedIcons.Add(icon);
            }
            else
            {
                icon = loadedIcons[row];
                icon.gameObject.SetActive(true);
            }

            if (rewardItemList.Count > row)
            {
                if (getCount > row) //시작값은 0
                {
                    icon.SetAttendanceIcon(row + 1, value, NHGUIItem_EventViewAttendanceList.IconState.Complete);
                }
                else if (getCount == row)
                {
                    if (check == true)
                    {
                        icon.SetAttendanceIcon(row + 1, value, NHGUIItem_EventViewAttendanceList.IconState.AttendanceTween);
                    }
                    else
                    {
                        // The claim has just gone through, so today's icon plays its animation;
                        // the latch is then cleared from check.
                        if (currentRewardCheck == true)
                        {
                            icon.SetAttendanceIcon(row + 1, value, NHGUIItem_EventViewAttendanceList.IconState.AttendanceAnim);
                        }
                        else
                        {
                            icon.SetAttendanceIcon(row + 1, value, NHGUIItem_EventViewAttendanceList.IconState.Attendance);
                        }
                        currentRewardCheck = check;
                    }
                    currentRewardID = value;
                }
                else if (getCount < row)
                {
                    icon.SetAttendanceIcon(row + 1, value, NHGUIItem_EventViewAttendanceList.IconState.None);
                }
            }

        }
        uiGridIdentified.Reposition();

    }
}

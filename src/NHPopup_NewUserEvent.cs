/*
 * Popup for a new-user attendance event that lays out one reward item for each entry in the
 * current user's reward list and claims the current day's reward. ShowWindow reuses items made on
 * earlier calls, creates more from the prefab when needed and then repositions the grid. Clicking
 * a pending item, or pressing the Android back key, calls OnClickFunc. When a reward is claimable,
 * OnClickFunc sends the request and, on the matching reply, marks that item complete and shows a
 * reward popup. This popup closes 1.5 seconds after the reward popup replies.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using ZenriMex;
using System;

public class NHPopup_NewUserEvent : NHGUIPopup<NHPopup_NewUserEvent>
{
    public UIGrid uiGridIdentified;
    public GameObject uiGoPrefab;

    /// <summary>
    /// Only ever grows, so items left over from an earlier, longer list stay as they were.
    /// </summary>
    private List<NHGUIItem_NewUserEvent> loadedIcons = new List<NHGUIItem_NewUserEvent>();

    public override bool isManaged
    {
        get { return false; }
    }

    protected void Awake()
    {
        base.Awake();
    }

    void ShowWindow()
    {
        EventList.NewUserAttendance item = ArdorServer.MyUser.evnetList.newAttendacne;
        List<int> rewardlist = item.RewardList;
        int completeCount = item.NowAttendanceCount;

        NHGUIItem_NewUserEvent uiItem = null;

        for (int i = 0, cnt = rewardlist.Count; i < cnt; i++)
        {
            if (loadedIcons.Count <= i)
            {
                uiItem = NGUITools.AddChild(uiGridIdentified.gameObject, uiGoPrefab).GetComponent<NHGUIItem_NewUserEvent>();
                uiItem.gameObject.name = string.Format("{0}_{1}", uiGoPrefab.name, i);
                loadedIcons.Add(uiItem);
            }
            else
                uiItem = loadedIcons[i];

            if (rewardlist.Count > i)
            {
                // Days before the current count show as done and get no click handler. Example:
                // with NowAttendanceCount 3, i 0 and i 1 pass (3 > 1, 3 > 2), while i 2 and later
                // are set with true and get the handler.
                if (completeCount > i + 1)
                    uiItem.SetNewUserEventItem(i + 1, rewardlist[i], false);
                else
                {
                    uiItem.SetNewUserEventItem(i + 1, rewardlist[i], true);
                    uiItem.OnClickFunc(() => { OnClickFunc(); });
                }
            }
        }
        uiGridIdentified.Reposition();
    }

    public override bool OnPressAndroidBackKey()
    {
        OnClickFunc();
        // Reports the key as handled even when OnClickFunc returns early.
        return true;
    }

    void OnClickFunc()
    {
        EventList.NewUserAttendance item = ArdorServer.MyUser.evnetList.newAttendacne;
        List<int> reward = item.RewardList;
        // Captured by the reply lambda, so day N's reward and item are read at index N-1: with a
        // count of 3, reward[2] and loadedIcons[2] are used.
        int complete = item.NowAttendanceCount;
        if (!item.IsReward)
        {
            return;
        }

        NHNet.Request("C2S_OnceAttendanceRewardReq")
            .OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
            {
                if(SRFCID == S2CMethodPacketID._S2C_OnceAttendanceReward){
                    loadedIcons[complete - 1].OnCompleteUserEvent();
                    // The reply callback starts OnCancelFunc by its string name, so renaming that
                    // coroutine would silently stop the close.
                    NHGUIPopup<NHPopup_SimpleReward>.Show(
                        (reply) => { StartCoroutine("OnCancelFunc"); },
                        TextLoader.Get(eCommon.EVENTTITLE_REWARDNEWUSER),
                        reward[complete -1],
                        true
                    );
                    return NHNet.eWait.Stop;
                }
                // Any other packet id keeps the request waiting for the matching reward reply.
                return NHNet.eWait.Continue;
            }
        );
    }

    IEnumerator OnCancelFunc()
    {
        yield return new WaitForSeconds(1.5f);
        OnCancel();
    }
}

/*
 * Keeps a scrolling list of the user's current friends in step with the friend list on
 * ZenriMex.ArdorServer.MyUser, reusing row objects instead of rebuilding them. ReflashState is the
 * single redraw path: OnEnable registers it with NHGlobalEvent and runs it once, and OnDisable
 * unregisters it. The delete and cancel buttons both flip one shared delete-mode flag that every
 * row receives on redraw. The send-all button asks the server to send points and redraws when the
 * server acknowledges.
 */
using System;

using UnityEngine;
using System.Collections.Generic;

public class NHWindow_Friend_List : MonoBehaviour
{
    public UILabel uiLabFriendCount;
    public UILabel uiLabFPoint;

    public UIButton uiBtnDelete;
    public UIButton uiBtnDeleteCancel;
    public UIButton uiBtnSendAll;

    public UIScrollView uiScvFriend;
    public UIGrid uiGridFriend;
    public GameObject uiPrefabItem;

    private List<NHGUIItem_FriendList> loadedFriends = new List<NHGUIItem_FriendList>();
    /// <summary>
    /// Delete mode shared by all rows; it is passed to each row's SetFriendInfo and decides which
    /// of the two delete buttons is active.
    /// </summary>
    private bool m_bDelete = false;
    void Awake()
    {
        if (uiBtnDelete != null)
        {        
            // The delete and cancel buttons call the same toggle, so each press flips the mode;
            // only which button of the pair is visible differs.
            EventDelegate.Set(uiBtnDelete.onClick, SetFriendDelete);
        }
        if (uiBtnDeleteCancel != null)
        {
            EventDelegate.Set(uiBtnDeleteCancel.onClick, SetFriendDelete);
        }
        if (uiBtnSendAll != null)
        {
            EventDelegate.Set(uiBtnSendAll.onClick, SendFPointAll);
        }
    }
    
    void OnEnable()
    {
        NHGlobalEvent.Add(ReflashState);
        ReflashState(false);
    }
    void OnDisable()
    {
        NHGlobalEvent.Remove(ReflashState);
    }

    /// <summary>
    /// Rebuilds the labels and rows from NowFriends; with _onlybody true the scroll position is
    /// kept, otherwise the scroll view is reset.
    /// </summary>
    void ReflashState(bool _onlybody)
    {
        ZenriMex.User user = ZenriMex.ArdorServer.MyUser;

        ZenriMex.FriendList flist = user.friendlist;
        uiLabFriendCount.text = string.Format("{0} / {1}", flist.NowFriends.Count, 50);
        uiLabFPoint.text = string.Format("{0:n0}", user.FPoint);

        // Keys are copied to an array so rows can be matched to friends by index; row i always
        // shows the i-th key in the dictionary's enumeration order.
        ulong[] ulOIDList = new ulong[flist.NowFriends.Count];

        flist.NowFriends.Keys.CopyTo(ulOIDList, 0);


        if (loadedFriends.Count > 0)
        {
            ////////////////// 친구가 줄어드는 경우
            while (loadedFriends.Count > ulOIDList.Length)
            {
                // Rows are trimmed from the end: with 5 rows and 3 friends, rows 4 and then 3 are
                // destroyed, leaving rows 0 to 2 to be rebound below.
                NGUITools.Destroy(loadedFriends[loadedFriends.Count - 1].gameObject);
                loadedFriends.Remove(loadedFriends[loadedFriends.Count - 1]);
            }
        }

        NHGUIItem_FriendList icon = null;
        for (byte i = 0; i < ulOIDList.Length; ++i)
        {
            ZenriMex.Friend friend = flist.GetFriend(ulOIDList[i]);
            // An index past the existing rows gets a new prefab instance under the grid; with 3
            // rows and 5 friends, rows 3 and 4 are created.
            if (loadedFriends.Count <= i)
            {////////////////// 친구가 늘어나는 경우
                icon = NGUITools.AddChild(uiGridFriend.gameObject, uiPrefabItem).GetComponent<NHGUIItem_FriendList>();
                loadedFriends.Add(icon);
            }
            else
            {
                icon = loadedFriends[i];
            }


            icon.SetFriendInfo(friend, m_bDelete);
        }

        // Layout is recalculated only after every row is rebound or added, so the grid places them
        // in their final order.
        uiGridFriend.Reposition();

        if (!_onlybody)
        {
            uiScvFriend.ResetPosition();
        }
    }

    void SetFriendDelete()
    {
        m_bDelete = !m_bDelete;
        uiBtnDeleteCancel.active = m_bDelete;
        uiBtnDelete.active = !m_bDelete;
        ReflashState(true);
    }

    void SendFPointAll()
    {
        ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
        ZenriMex.FriendList friendlist = ZenriMex.ArdorServer.MyUser.friendlist;
        bool bRunRequest = false;
        // The server is asked only when at least one friend has isSendFPoint set; otherwise a
        // warning popup is shown and no request is sent.
        foreach (var item in friendlist.NowFriends.Values)
        {
            if (item.isSendFPoint)
            {
                bRunRequest = true;
                break;
            }
        }

        if (bRunRequest)
        {
            // The handler returns Stop on the send-time reply, after redrawing, or on an error
            // reply whose C2SPacketID is 47; any other reply returns Continue to keep waiting.
            NHNet.Request("C2S_SendAllFPoint").OnReceived((SRFCID, parameters) =>
            {
                if (SRFCID == ZenriMex.S2CMethodPacketID._S2C_SetSendFPointTime)
                {
                    ReflashState(true);
                    return NHNet.eWait.Stop;
                }

                if (SRFCID == ZenriMex.S2CMethodPacketID._S2C_ErrCode)
                {
                    NHAsyncServerCaller.Params_S2C_ErrCode errParams = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
                    if (errParams.C2SPacketID == 47)
                    {
                        return NHNet.eWait.Stop;
                    }
                }

                return NHNet.eWait.Continue;
            });
        }
        else
        {
            NHGUIPopup<NHPopup_Confirm>.Show(TextLoader.Get(eCommon.WARNING_DONT_SEND_FP), TextLoader.Get(eCommon.WARRING_TITLE));
        }
    }

    void RequestFriendList()
    {
        NHNet.Request("C2S_FriendList").OnReceived((SRFCID, parameters) =>
        {
            if (SRFCID == ZenriMex.S2CMethodPacketID._S2C_FriendList)
            {
                ReflashState(true);
                return NHNet.eWait.Stop;
            }

            return NHNet.eWait.Continue;
        });
    }
}

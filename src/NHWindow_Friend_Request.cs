/*
 * Shows the user's pending friend requests from InvitedFriends as reusable rows, along with the
 * request count and the current friend count over 50. ReflashState is the redraw path; it is
 * registered with NHGlobalEvent while the component is enabled and runs once on each enable.
 */
using UnityEngine;
using System.Collections.Generic;

public class NHWindow_Friend_Request : MonoBehaviour
{
    public UILabel uiLabReqCount;
    public UILabel uiLabFriendCount;

    public UIScrollView uiScvFriend;
    public UIGrid uiGridFriend;
    public GameObject uiPrefabItem;
    private List<NHGUIItem_FriendRequest> loadedFriends = new List<NHGUIItem_FriendRequest>();

    void OnEnable()
    {
        NHGlobalEvent.Add(ReflashState);
        ReflashState(false);
    }
    void OnDisable()
    {
        NHGlobalEvent.Remove(ReflashState);
    }

    void ReflashState(bool _onlybody)
    {
        ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
        ZenriMex.FriendList flist = user.friendlist;
        ulong[] ulOIDList = new ulong[flist.InvitedFriends.Count];
        flist.InvitedFriends.Keys.CopyTo(ulOIDList, 0);


        // The shared StringBuilder is emptied before use so text left by other callers does not
        // end up in the count, which is wrapped in an NGUI colour tag.
        NHCommonUtils.sb.Length = 0;
        NHCommonUtils.sb.AppendFormat("[FFFF00]{0}", ulOIDList.Length.ToString());
        uiLabReqCount.text = NHCommonUtils.sb.ToString() ;
        uiLabFriendCount.text = string.Format("{0} / {1}", flist.NowFriends.Count, 50);

        if (loadedFriends.Count > 0)
        {
            ////////////////// 친구가 줄어드는 경우
            while (loadedFriends.Count > ulOIDList.Length)
            {
                NGUITools.Destroy(loadedFriends[loadedFriends.Count - 1].gameObject);
                loadedFriends.Remove(loadedFriends[loadedFriends.Count - 1]);
            }
        }

        NHGUIItem_FriendRequest icon = null;
        byte i;
        // Rows map by index to the copied keys, and each row gets the request stored under its
        // key; surplus rows have already been destroyed from the end above.
        for (i = 0; i < ulOIDList.Length; ++i)
        {
            if (loadedFriends.Count <= i)
            {////////////////// 친구가 늘어나는 경우
                icon = NGUITools.AddChild(uiGridFriend.gameObject, uiPrefabItem).GetComponent<NHGUIItem_FriendRequest>();
                loadedFriends.Add(icon);
            }
            else
            {
                icon = loadedFriends[i];
            }


            icon.SetFriendInfo(flist.InvitedFriends[ulOIDList[i]]);
        }

        uiGridFriend.Reposition();

        if (!_onlybody)
        {
            uiScvFriend.ResetPosition();
        }
    }
}

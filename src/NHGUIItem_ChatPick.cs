/*
 * A chat user pick popup that shows a picked user name, opens that user's profile or sends a
 * friend invite, and hides itself when the background is clicked. All visibility goes through
 * targetObject, not this component's own object. ShowItem or ShowChatUserPick stores the name that
 * the two button handlers later read, and each handler sends a network request whose reply
 * callback keeps waiting until its expected packet arrives.
 */
using UnityEngine;
using ZenriMex;

public class NHGUIItem_ChatPick : MonoBehaviour
{
    public UILabel uiLabUserName;
    public UIButton uiButtonUserInfo;
    public UIButton uiButtonFriendAdd;
    public GameObject targetObject;
    public GameObject backGround;

    private UIRoot m_uiRoot;

    private GameObject m_thisGameObject;
    private Transform m_thisTransform;

    private string m_userName = string.Empty;

    #region property
    /// <summary>
    /// Both cached properties resolve to targetObject and its transform, read once on first access.
    /// </summary>
    public GameObject cachedGameObject
    {
        get
        {
            if (m_thisGameObject == null)
            {
                m_thisGameObject = targetObject;
            }
            return m_thisGameObject;
        }
    }

    public Transform cachedTransform
    {
        get
        {
            if (m_thisTransform == null)
            {
                m_thisTransform = targetObject.transform;
            }
            return m_thisTransform;
        }
    }
    #endregion

    void Awake()
    {
        UIEventListener.Get(backGround).onClick = (GameObject param) => {
            cachedGameObject.SetActive(false);
        };
    }

    void OnEnable()
    {
        if (uiLabUserName != null)
        {
            uiLabUserName.text = string.Empty;
        }

        // EventDelegate.Set replaces existing handlers, so enabling again does not stack
        // duplicates.
        if (uiButtonUserInfo != null)
        {
            EventDelegate.Set(uiButtonUserInfo.onClick, () => { OnUserView(); });
        }

        if (uiButtonFriendAdd != null)
        {
            EventDelegate.Set(uiButtonFriendAdd.onClick, () => { OnUserInvite(); });
        }

        // The UIRoot is looked up once, from targetObject's parents.
        if (m_uiRoot == null)
        {
            m_uiRoot = cachedGameObject.GetComponentInParent<UIRoot>();
        }
    }

    void OnDisable()
    {
    }

    public void ShowItem(string id, Transform tr)
    {
        cachedGameObject.SetActive(true);
        ShowChatUserPick(id);
    }

    public void ShowChatUserPick(string id)
    {
        User user = ArdorServer.MyUser;
        FriendList friendlist = user.friendlist;

        // user info
        uiLabUserName.text = id;
        uiButtonUserInfo.isEnabled = true;
        // The invite button is usable only for someone not already in the friend list.
        uiButtonFriendAdd.isEnabled = !friendlist.IsFriend(id);

        m_userName = id;
    }

    private void OnUserView()
    {
        if (string.IsNullOrEmpty(m_userName))
            return;

        User user = ArdorServer.MyUser;

        // Replies other than the ranking info return Continue, so waiting goes on; once the
        // ranking info arrives, the popup hides and the profile opens with the returned name for
        // the PVE deck.
        NHNet.Request("C2S_RankingUserInfo", m_userName, eDeckType.PVE).OnReceived((_SRFCID, parameters) =>
        {
            switch (_SRFCID)
            {
                case S2CMethodPacketID._S2C_RankingUserInfo:
                    {
                        cachedGameObject.SetActive(false);
                        NHAsyncServerCaller.Params_S2C_RankingUserInfo p1 = parameters as NHAsyncServerCaller.Params_S2C_RankingUserInfo;
                        NHGUIPopup<NHPopup_OtherUserInfo>.Show(p1.name, eDeckType.PVE);
                        return NHNet.eWait.Stop;
                    }
                default: { return NHNet.eWait.Continue; }
            }
        });
    }

    private void OnUserInvite()
    {
        if (string.IsNullOrEmpty(m_userName))
            return;

        // Any reply hides the pick popup, and only Ok sends the invite. The description text uses
        // the name at the moment the dialog opens, while the invite reads m_userName when the
        // reply arrives.
        NHGUIPopup<NHPopup_YesNo>.Show((reply) =>
        {
            cachedGameObject.SetActive(false);
            if (reply == PopupReply.Ok)
            {
                NHNet.Request("C2S_InviteFriend", m_userName).OnReceived((_SRFCID, parameters) =>
                {
                    switch (_SRFCID)
                    {
                        // The add-friend reply ends the wait and shows the request-sent message.
                        case S2CMethodPacketID._S2C_AddFriend:
                            {
                                NHAsyncServerCaller.Params_S2C_AddFriend p1 = parameters as NHAsyncServerCaller.Params_S2C_AddFriend;
                                NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHAT_CHATPIK_FRIENDREQUEST));
                                return NHNet.eWait.Stop;
                            }
                        default: { return NHNet.eWait.Continue; }
                    }
                });
            }
        }, NHCommonUtils.Fmt(TextLoader.Get(eCommon.CHAT_CHATPIK_FRIENDASKDESC), m_userName), TextLoader.Get(eCommon.CHAT_CHATPIK_FRIENDASKTITLE));
    }
}

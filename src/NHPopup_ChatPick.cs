/*
 * Small popup shown over a picked chat user name, offering two actions: viewing that user's
 * ranking info or sending a friend invite. ShowWindow fills the name label and button states
 * through ShowChatUserPick, then moves the popup to a given transform through SetPostion.
 * SetPostion depends on the UIRoot found in OnEnable. The chosen name is kept in m_userName and
 * both button handlers read it, so they do nothing until a name has been set. Each action closes
 * this popup with OnCancel once it goes ahead.
 */
using UnityEngine;
using ZenriMex;

/// <summary>
/// NHPopup_ChatPick
///</summary>
public class NHPopup_ChatPick : NHGUIPopup<NHPopup_ChatPick> {
    #region 이벤트
    #endregion
	
	private UIRoot m_uiRoot;
	private GameObject m_thisGameObject;
    public GameObject cachedGameObject {
		get {
			// Resolved lazily from targetObject and then cached; while targetObject is null the
			// field stays null and is read again on the next access.
			if (m_thisGameObject == null) {
				m_thisGameObject = targetObject;
            }

			return m_thisGameObject;
        }
    }
	private Transform m_thisTransform;
    public Transform cachedTransform {
		get {
			if (m_thisTransform == null) {
				// Reads targetObject.transform, so targetObject must be assigned before the first
				// access.
				m_thisTransform = targetObject.transform;
            }

			return m_thisTransform;
        }
    }
	public UILabel uiLabUserName;
    public UIButton uiButtonUserInfo;
	public UIButton uiButtonFriendAdd;

	private string m_userName = string.Empty;
	public GameObject targetObject;

    protected void Awake()
    {
        base.Awake();
    }

	private void OnEnable()
    {
        if (uiLabUserName != null) {
            uiLabUserName.text = string.Empty;
        }
        if (uiButtonUserInfo != null) {
            // EventDelegate.Set replaces the click list rather than appending to it, so enabling
            // the popup repeatedly does not stack handlers.
            EventDelegate.Set(uiButtonUserInfo.onClick, delegate() {
                OnUserView();
            });
        }
        if (uiButtonFriendAdd != null)
        {
            EventDelegate.Set(uiButtonFriendAdd.onClick, delegate ()
            {
                OnUserInvite();
            });
        }
        if (m_uiRoot == null)
        {
            // Searched once, upward from the target object; SetPostion needs this, so the popup
            // must have been enabled before it is positioned.
            m_uiRoot = cachedGameObject.GetComponentInParent<UIRoot>();
        }
    }

	private void OnDisable()
    {
    }

    public void ShowWindow(string id, Transform tr)
    {
        ShowChatUserPick(id);
        SetPostion(tr);
    }

    public void ShowChatUserPick(string id)
    {
        var user = ArdorServer.MyUser;
        var friendList = user.friendlist;

        uiLabUserName.text = id;
        uiButtonUserInfo.isEnabled = true;
        // The invite button is disabled when the id is already in the friend list.
        uiButtonFriendAdd.isEnabled = friendList.IsFriend(id) == false;
        m_userName = id;
    }

	public void SetPostion(Transform tr)
    {
        // Converts the anchor's world position into the UIRoot's local space and uses the result
        // as the target's localPosition.
        cachedTransform.localPosition = this.m_uiRoot.transform.InverseTransformPoint(tr.position);
    }

    private void OnUserView()
    {
        if (string.IsNullOrEmpty(m_userName)) {
            return;
        }

        var user = ArdorServer.MyUser;
        NHNet.Request("C2S_RankingUserInfo", m_userName, eDeckType.PVE).OnReceived((S2CMethodPacketID SRFCID, object parameters) => {
            // Returns Stop on the ranking reply and Continue for any other packet ID, so unrelated
            // packets leave the wait open.
            if (SRFCID == S2CMethodPacketID._S2C_RankingUserInfo) {
                OnCancel();
                var param = parameters as NHAsyncServerCaller.Params_S2C_RankingUserInfo;
                NHGUIPopup<NHPopup_OtherUserInfo>.Show(param.name, eDeckType.PVE);
                return NHNet.eWait.Stop;
            } else {
                return NHNet.eWait.Continue;
            }
        });
    }

    private void OnUserInvite()
    {
        if (string.IsNullOrEmpty(m_userName)) {
            return;
        }

        System.Action<PopupReply> callback = delegate (PopupReply reply) {
            // The popup closes on any reply, whether Ok or not.
            OnCancel();

            if (reply == PopupReply.Ok) {
                // m_userName is read when the player answers, not when the question was shown, so
                // a name set in between is the one invited.
                NHNet.Request("C2S_InviteFriend", m_userName).OnReceived((S2CMethodPacketID SRFCID, object parameters) => {
                    if (SRFCID == S2CMethodPacketID._S2C_AddFriend) {
                        var param = parameters as NHAsyncServerCaller.Params_S2C_AddFriend;
                        NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHAT_CHATPIK_FRIENDREQUEST));
                        return NHNet.eWait.Stop;
                    } else {
                        return NHNet.eWait.Continue;
                    }
                });
            }
        };
        string messageDesc = NHCommonUtils.Fmt(TextLoader.Get(eCommon.CHAT_CHATPIK_FRIENDASKDESC), m_userName);
        string messageTitle = TextLoader.Get(eCommon.CHAT_CHATPIK_FRIENDASKTITLE);
        NHGUIPopup<NHPopup_YesNo>.Show(callback, messageDesc, messageTitle);
    }
}

/*
 * One row for inviting a contact from the Hive friend list. Setting the info shows the nickname
 * and reloads the profile image from its URL. Clicking the button asks for confirmation, then
 * requests an invite from the game server, and uses the ID the server returns to send an SNS
 * invite message through C2SModule.
 */
using System.Collections;
using ZenriMex;
using UnityEngine;

public class NHGUIItem_FriendInvite : MonoBehaviour
{
    #region Member Variables
    public UIButton uiBtnInvite;
    public UITexture uiTexIcon;
    public UILabel uiLabName;
    
    private FriendList.HiveInvite m_HiveInfo;
    #endregion

    #region Unity Frame Function
    void Awake()
    {
        if (uiBtnInvite != null)
        {
            EventDelegate.Set(uiBtnInvite.onClick, new EventDelegate.Callback(OnHiveInvite));
        }
    }
    #endregion

    #region Public Functions
    public void SetFriendInfo(FriendList.HiveInvite _hive)
    {
        uiLabName.text = _hive.nickName;
        m_HiveInfo = _hive;

        // Stopping by name before starting means that only the newest URL's download can write the
        // texture when rows are reused quickly.
        StopCoroutine("IconLoad");
        StartCoroutine("IconLoad");
    }
    #endregion

    #region Private Functions
    IEnumerator IconLoad()
    {
        if (string.IsNullOrEmpty(m_HiveInfo.url)) yield break;

        WWW www = new WWW(m_HiveInfo.url);
        yield return www;
        // A failed download leaves the previous texture in place.
        if (www.texture != null)
        {
            uiTexIcon.fixedAspect = true;
            uiTexIcon.mainTexture = www.texture;
        }

        www.Dispose();
    }

    private void OnHiveInvite()
    {
        // The shared StringBuilder is cleared before use, because other rows append to it as well.
        NHCommonUtils.sb.Length = 0;
        NHCommonUtils.sb.AppendFormat(TextLoader.Get(eCommon.FRIEND_INVITE_MSG), uiLabName.text);
        NHGUIPopup<NHPopup_YesNo>.Show(param =>
            {
                if (param == PopupReply.Ok)
                {
                    InviteHiveFunc();
                }
            }, NHCommonUtils.sb.ToString(), TextLoader.Get(eCommon.FRIEND_INVITE));
    }

    private void InviteHiveFunc()
    {
        NHNet.Request(
            "C2S_HiveInviteReq",
            m_HiveInfo.uid).OnReceived((SRFCID, parameters) =>
            {
                // On success the server sends back the ID to invite on the SNS side. An error
                // reply whose C2SPacketID is 81 also ends the wait, and any other packet keeps it
                // going.
                if (SRFCID == S2CMethodPacketID._S2C_HiveInviteResult)
                {
                    NHAsyncServerCaller.Params_S2C_HiveInviteResult p =
                        parameters as NHAsyncServerCaller.Params_S2C_HiveInviteResult;

                    SendHiveInviteMessage(p.HiveID);
                    return NHNet.eWait.Stop;
                }
                else if (SRFCID == S2CMethodPacketID._S2C_ErrCode)
                {
                    var errCode = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
                    if (errCode.C2SPacketID == 81)
                    {
                        return NHNet.eWait.Stop;
                    }
                }
                return NHNet.eWait.Continue;
            });
    }

    private void SendHiveInviteMessage(string HiveID)
    {
        C2SModule.Error outError;
        C2SModule.Parameter param = new C2SModule.Parameter();
        param["uid"] = HiveID;

        param["vid"] = "0";

        param["invite"] = true;
        param["message"] = "Please Install Nine Hearts";

        // A failed SNS send is only logged, and the row shows nothing to the user.
        if (!C2SModule.Sns.Message(param, out outError))
        {
            NHMonoSingleton<NHHiveModule>.Instance.Log("Invite Hive Failed");
        }
    }
    #endregion
}

/*
 * One row in the list of incoming friend requests, showing the requester's summon face icon, level
 * and name. Accept and deny both send the same acknowledgement request for the stored OID and
 * differ only in the flag byte. Each one waits for its own reply before marking global state
 * dirty.
 */
using ZenriMex;
using UnityEngine;

public class NHGUIItem_FriendRequest : MonoBehaviour
{
    #region Member Variables
    /// <summary>
    /// 레벨
    /// </summary>
    public UILabel uiLabLevel;
    /// <summary>
    /// 이름
    /// </summary>
    public UILabel uiLabName;
    /// <summary>
    /// 마지막 접속 시간
    /// </summary>
    public UILabel uiLabLastConnectTime;

    public UIButton uiBtnAccept;
    public UIButton uiBtnDeny;

    public GameObject uiGoFaceAnchor;
    public GameObject uiGoPrefab;

    private NHGUIItem_SummonIconLong m_summonIcon;

    private ulong m_OID;
    #endregion

    #region Unity Frame Function
    void Awake()
    {
        if (uiBtnAccept != null)
        {
            EventDelegate.Set(uiBtnAccept.onClick, new EventDelegate.Callback(OnAccept));
        }
        if (uiBtnDeny != null)
        {
            EventDelegate.Set(uiBtnDeny.onClick, new EventDelegate.Callback(OnDeny));
        }
    }
    #endregion

    #region Public Functions
    /// <summary>
    /// A null request sets the OID to 0, which turns both buttons into no-ops, and the labels and
    /// icon keep whatever they showed before.
    /// </summary>
    public void SetFriendInfo(Friend _info)
    {
        if (_info == null)
        {
            m_OID = 0;
            return;
        }

        m_OID = _info.OID;

        if (m_summonIcon == null)
        {
            m_summonIcon = NGUITools.AddChild(uiGoFaceAnchor, uiGoPrefab).GetComponent<NHGUIItem_SummonIconLong>();
        }

        m_summonIcon.SetMode(NHGUIItem_SummonIconLong.eType.Info);
        m_summonIcon.SetSummonInfo(
            TableData<TableSummons, DataSummons>.Instance.Find(_info.friendSummons.KindID),
            null);
        m_summonIcon.ReflashState(true);

        uiLabLevel.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.GLOBAL_LEVEL), _info.level);
        uiLabName.text = _info.m_Name;
        // The last connect time label is blanked on each filled row.
        uiLabLastConnectTime.text = string.Empty;
    }
    #endregion

    #region Private Functions
    private void OnAccept()
    {
        if (m_OID > 0)
            NHNet.Request(
                "C2S_InviteAck",
                m_OID,
                (byte)1).OnReceived((SRFCID, parameters) =>
                    {
                        if (SRFCID == S2CMethodPacketID._S2C_InvitedOK)
                        {
                            NHGlobalEvent.SetDirty(true);
                            return NHNet.eWait.Stop;
                        }
                        return NHNet.eWait.Continue;
                    }
            );
    }

    private void OnDeny()
    {
        if (m_OID > 0)
            NHNet.Request(
                "C2S_InviteAck",
                m_OID,
                (byte)0).OnReceived((SRFCID, parameters) =>
                    {
                        if (SRFCID == S2CMethodPacketID._S2C_RemoveFriend)
                        {
                            NHGlobalEvent.SetDirty(true);
                            return NHNet.eWait.Stop;
                        }
                        return NHNet.eWait.Continue;
                    }
            );
    }
    #endregion
}

/*
 * One row in the friend add screen. It is used either for a friend the user has already invited,
 * with the cancel button shown, or for a recommended user, with the invite button shown. Both
 * setters store the other user's OID, create the summon face icon once under its anchor, and fill
 * in level and name. The button handlers then send a server request and, on the matching reply,
 * mark global state dirty.
 */
using ZenriMex;
using UnityEngine;

public class NHGUIItem_FriendAdd : MonoBehaviour
{
    #region Member Variables
    /// <summary>
    /// 이름
    /// </summary>
    public UILabel uiLabName;
    /// <summary>
    /// 레벨
    /// </summary>
    public UILabel uiLabLevel;


    /// <summary>
    /// 취소 버튼
    /// </summary>
    public UIButton uiBtnCancel;
    /// <summary>
    /// 초대 버튼
    /// </summary>
    public UIButton uiBtnInvite;

    /// <summary>
    /// 소환 수 앵커
    /// </summary>
    public GameObject uiGoFaceAnchor;
    /// <summary>
    /// 소환수 아이콘 프리팹
    /// </summary>
    public GameObject uiGoPrefab;

    /// <summary>
    /// Created by the first setter call and reused afterwards.
    /// </summary>
    private NHGUIItem_SummonIconLong m_summonIcon;
    /// <summary>
    /// 친구 코드
    /// </summary>
    private ulong m_OID;
    #endregion

    #region Unity Frame Function
    /// <summary>
    /// Buttons are wired once here. The handlers read whatever OID the latest setter stored.
    /// </summary>
    void Awake()
    {
        if (uiBtnCancel != null)
        {
            EventDelegate.Set(uiBtnCancel.onClick, new EventDelegate.Callback(OnCancel));
        }
        if (uiBtnInvite != null)
        {
            EventDelegate.Set(uiBtnInvite.onClick, new EventDelegate.Callback(OnInvite));
        }
    }
    #endregion

    #region Public Functions
    /// <summary>
    /// 초대 중인 친구들의 정보를 셋팅 합니다.
    /// </summary>
    /// <param name="_info">친구 정보</param>
    public void SetInvetedFriendInfo(Friend _info)
    {
        NGUITools.SetActive(uiBtnCancel.gameObject, true);
        NGUITools.SetActive(uiBtnInvite.gameObject, false);

        // With no friend the OID is cleared to 0, so a later cancel click sends nothing. The name,
        // level and icon keep their previous values.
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
    }

    public void SetRecommandedFriendInfo(RecommendFriend friend)
    {
        NGUITools.SetActive(uiBtnCancel.gameObject, false);
        NGUITools.SetActive(uiBtnInvite.gameObject, true);

        m_OID = friend.OID;

        if (m_summonIcon == null)
        {
            m_summonIcon = NGUITools.AddChild(uiGoFaceAnchor, uiGoPrefab).GetComponent<NHGUIItem_SummonIconLong>();
        }

        m_summonIcon.SetMode(NHGUIItem_SummonIconLong.eType.Info);
        m_summonIcon.SetSummonInfo(
            TableData<TableSummons, DataSummons>.Instance.Find(friend.friendSummons.KindID),
            null);
        m_summonIcon.ReflashState(true);

        uiLabLevel.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.GLOBAL_LEVEL), friend.level);
        uiLabName.text = friend.m_Name;
    }
    #endregion

    #region Private Functions
    private void OnCancel()
    {
        // Skips the request while no friend is set. The reply callback keeps waiting through other
        // packets and stops only when the remove reply arrives.
        if (m_OID > 0)
            NHNet.Request(
                "C2S_RemoveFriend",
                m_OID).OnReceived((SRFCID, parameters) =>
            {
                if (SRFCID == S2CMethodPacketID._S2C_RemoveFriend)
                {
                    NHGlobalEvent.SetDirty(true);
                    return NHNet.eWait.Stop;
                }
                return NHNet.eWait.Continue;
            });
    }

    /// <summary>
    /// The invite request carries the name shown in the label rather than the OID, and the OID only
    /// gates whether anything is sent. Success is recognised by the add friend reply.
    /// </summary>
    private void OnInvite()
    {
        if (m_OID > 0)
            NHNet.Request(
                "C2S_InviteFriend",
                uiLabName.text).OnReceived((SRFCID, parameters) =>
                    {
                        if (SRFCID == S2CMethodPacketID._S2C_AddFriend)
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

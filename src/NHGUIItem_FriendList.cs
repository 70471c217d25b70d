/*
 * One row of the friend list. SetFriendInfo hides every control, then shows the summon face icon,
 * name and level and picks which buttons appear: the send button when a point can be sent, the
 * sent button with a cooldown label otherwise, and only the delete button in delete mode. A
 * coroutine refreshes the cooldown label once a minute while a friend is set. Each button sends a
 * request for the stored friend, and a matching reply either marks global state dirty or opens the
 * other user's info popup.
 */
using System;
using System.Collections;
using ZenriMex;
using UnityEngine;

public class NHGUIItem_FriendList : MonoBehaviour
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
    /// 남은 시간
    /// </summary>
    public UILabel uiLabRemainTime;

    /// <summary>
    /// 이미 보낸 상태 태일 때 표시 버튼
    /// </summary>
    public UIButton uiSendedBtn;
    /// <summary>
    /// FPoint를 보낼 수 있는 버튼
    /// </summary>
    public UIButton uiSendBtn;
    /// <summary>
    /// 내정보 보기 버튼
    /// </summary>
    public UIButton uiInfoBtn;
    /// <summary>
    /// 친구 삭제 버튼
    /// </summary>
    public UIButton uiDeleteBtn;
    /// <summary>
    /// 수면 중 일 때 표시되는 아이콘
    /// </summary>
    public UISprite uiSprSleep;

    /// <summary>
    /// 소환 수 앵커
    /// </summary>
    public GameObject uiGoFaceAnchor;
    /// <summary>
    /// 소환수 아이콘 프리팹
    /// </summary>
    public GameObject uiGoPrefab;

    /// <summary>
    /// Added under the face anchor on first use and reused across calls.
    /// </summary>
    private NHGUIItem_SummonIconLong m_summonIcon;
    private Friend m_Friend;
    /// <summary>
    /// Handle of the running TickCounter, kept so that a new call can stop the old loop before
    /// starting another.
    /// </summary>
    private Coroutine tickFunc;
    #endregion

    #region Unity Frame Function
    void Awake()
    {
        if (uiSendBtn != null)
        {
            EventDelegate.Set(uiSendBtn.onClick, new EventDelegate.Callback(OnSendFPoint));
        }
        if (uiInfoBtn != null)
        {
            EventDelegate.Set(uiInfoBtn.onClick, new EventDelegate.Callback(OnInfoView));
        }
        if (uiDeleteBtn != null)
        {
             EventDelegate.Set(uiDeleteBtn.onClick, new EventDelegate.Callback(OnDeleteFriend));
        }
    }
    #endregion

    #region Public Functions
    /// <summary>
    /// Resets the row to a blank state, and SetFriendInfo then turns on only what the current
    /// friend needs.
    /// </summary>
    void SetInvisibleUI()
    {
        NGUITools.SetActive(uiSendedBtn.gameObject, false);
        NGUITools.SetActive(uiSendBtn.gameObject, false);
        NGUITools.SetActive(uiLabRemainTime.gameObject, false);
        NGUITools.SetActive(uiInfoBtn.gameObject, false);
        NGUITools.SetActive(uiDeleteBtn.gameObject, false);
        NGUITools.SetActive(uiSprSleep.gameObject, false);
    }

    /// <summary>
    /// 친구 정보를 셋팅 합니다.
    /// </summary>
    /// <param name="_info">친구 정보</param>
    public void SetFriendInfo(Friend _info, bool bDelete = false)
    {
        SetInvisibleUI();

        // An empty slot clears the stored friend and stops the counter. The running loop would
        // also exit at its next check, since m_Friend is null.
        if (_info == null)
        {
            m_Friend = null;
            StopCoroutine("TickCounter");
            return;
        }

        m_Friend = _info;

        if (m_summonIcon == null)
        {
            m_summonIcon = NGUITools.AddChild(uiGoFaceAnchor, uiGoPrefab).GetComponent<NHGUIItem_SummonIconLong>();
        }

        m_summonIcon.SetMode(NHGUIItem_SummonIconLong.eType.Info);
        m_summonIcon.SetSummonInfo(
            TableData<TableSummons, DataSummons>.Instance.Find(m_Friend.friendSummons.KindID),
            null);
        m_summonIcon.ReflashState(true);

        // Spaces are stripped from the displayed name only, and m_Friend.m_Name keeps them for the
        // info request.
        uiLabName.text = m_Friend.m_Name.Replace(" ", string.Empty);
        NHCommonUtils.sb.Length = 0;
        uiLabLevel.text = NHCommonUtils.sb.AppendFormat(
            TextLoader.Get(eCommon.GLOBAL_LEVEL), m_Friend.level.ToString()).ToString();
        uiLabRemainTime.text = string.Empty;

        // A friend whose OID is 1 gets the face, name and level but no buttons, sleep icon or
        // counter.
        if (m_Friend.OID == 1)
        {
            return;
        }

        // When isSendFPoint is true the send button is shown. When it is false the sent button and
        // the remaining time are shown instead.
        if (m_Friend.isSendFPoint)
        {
            NGUITools.SetActive(uiSendBtn.gameObject, true);
            NGUITools.SetActive(uiSendedBtn.gameObject, false);
            NGUITools.SetActive(uiLabRemainTime.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(uiSendedBtn.gameObject, true);
            NGUITools.SetActive(uiSendBtn.gameObject, false);
            NGUITools.SetActive(uiLabRemainTime.gameObject, true); 
        }

        // Delete mode overrides the send state set above, so a row showing the delete button never
        // shows send controls or the timer.
        if (!bDelete)
        {
            NGUITools.SetActive(uiInfoBtn.gameObject, true);
            NGUITools.SetActive(uiDeleteBtn.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(uiSendBtn.gameObject, false);
            NGUITools.SetActive(uiSendedBtn.gameObject, false);
            NGUITools.SetActive(uiInfoBtn.gameObject, false);
            NGUITools.SetActive(uiDeleteBtn.gameObject, true); 
            NGUITools.SetActive(uiLabRemainTime.gameObject, false);
        }

        if (m_Friend.isSleeping)
        {
            NGUITools.SetActive(uiSprSleep.gameObject, true);  
        }
        // The old loop is stopped before a new one starts, so a reused row never runs two
        // counters.
        if (tickFunc != null)
        {
            StopCoroutine(tickFunc);
            tickFunc = null;
        }
        tickFunc = StartCoroutine("TickCounter");
    }
    #endregion

    #region Private Functions
    IEnumerator TickCounter()
    {
        while (true)
        {
            if (m_Friend == null) yield break;

            // 보낸 상태가 아닌 경우에만 갱신
            if (!m_Friend.isSendFPoint)
            {
                NHCommonUtils.sb.Length = 0;

                // SendFPointTick is read as a duration. A day or more shows 24:00. Under a day
                // with some hours, it shows hours and minutes, so 1h 30m becomes 01:30. Under an
                // hour it shows 00 and the minutes.
                long _ticks = m_Friend.SendFPointTick;

                TimeSpan timeSpan = new TimeSpan(_ticks);

                if (timeSpan.Days > 0)
                {
                    NHCommonUtils.sb.AppendFormat("{0:D2}:{1:D2}", 24, 0);
                }
                else if (timeSpan.Hours > 0)
                {
                    NHCommonUtils.sb.AppendFormat("{0:D2}:{1:D2}", timeSpan.Hours, timeSpan.Minutes);
                }
                else
                {
                    NHCommonUtils.sb.AppendFormat("{0:D2}:{1:D2}", 0, timeSpan.Minutes);
                }

                uiLabRemainTime.text = NHCommonUtils.sb.ToString();
            }

            // Refreshes every 60 seconds, matching the label's minute precision.
            yield return new WaitForSeconds(60f);
        }
    }

    private void OnSendFPoint()
    {
        // Each handler uses m_Friend directly, so it relies on SetFriendInfo having stored a
        // friend.
        NHNet.Request(
            "C2S_SendFpoint",
            m_Friend.OID).OnReceived((SRFCID, parameters) =>
            {
                if (SRFCID == S2CMethodPacketID._S2C_SetSendFPointTime)
                {
                    NHGlobalEvent.SetDirty(true);
                    return NHNet.eWait.Stop;
                }
                return NHNet.eWait.Continue;
            });
    }

    private void OnInfoView()
    {
        // The lookup is by name and PVE deck, and the popup receives the name echoed back by the
        // server.
        NHNet.Request(
            "C2S_RankingUserInfo",
            m_Friend.m_Name,
            eDeckType.PVE).OnReceived((SRFCID, parameters) =>
            {
                if (SRFCID == S2CMethodPacketID._S2C_RankingUserInfo)
                {
                    NHAsyncServerCaller.Params_S2C_RankingUserInfo p =
                        parameters as NHAsyncServerCaller.Params_S2C_RankingUserInfo;

                    NHGUIPopup<NHPopup_OtherUserInfo>.Show(new object[]
                            { p.name, eDeckType.PVE });

                    return NHNet.eWait.Stop;
                }
                return NHNet.eWait.Continue;
            });
    }

    private void OnDeleteFriend()
    {
        NHNet.Request(
            "C2S_RemoveFriend",
            m_Friend.OID).OnReceived((SRFCID, parameters) =>
            {
                if (SRFCID == S2CMethodPacketID._S2C_RemoveFriend)
                {
                    NHGlobalEvent.SetDirty(true);
                    return NHNet.eWait.Stop;
                }
                return NHNet.eWait.Continue;
            });
    }
    #endregion
}

/*
 * Runs the daily attendance popup. SetAttendance fills one InAttendanceItem per day slot,
 * remembers today's slot and its reward index, and plays the opening tweens. Clicking a slot or
 * the close button while a reward is pending opens the popup for that reward type. The popup's
 * callback, SetTodayFunc, stamps today's slot and lets the next close press hide the window and
 * the fade overlay. m_bRewardEnable and m_bTodayAnim together stop the reward popup from opening
 * twice.
 */
using System;
using ZenriMex;
using ProtoData;
using UnityEngine;

public class InAttendance : MonoBehaviour
{
    /// <summary>
    /// Today's slot index, or -1 when count is 0.
    /// </summary>
    private int m_nSelectID = -1;
    /// <summary>
    /// Reward table index for today's slot.
    /// </summary>
    private int m_nRewardID = -1;
    private int m_nCount = -1;
    private InAttendanceItem[] m_Item;
    private UITweener[] m_tweener;

    /// <summary>
    /// True once nothing is left to claim; it starts true only when there is no today slot.
    /// </summary>
    private bool m_bRewardEnable = false;
    /// <summary>
    /// Set when the reward popup is requested, so further clicks before its callback do nothing.
    /// </summary>
    private bool m_bTodayAnim = false;

    /// <summary>
    /// count includes today, and rewardList holds ';'-separated reward IDs. Every slot reads
    /// awardItem[i], so there must be at least one entry per slot. Example: count 3 marks slots 0
    /// and 1 complete, makes slot 2 today, and leaves the rest empty. With count 0 no slot is today
    /// and there is no reward to claim.
    /// </summary>
    public void SetAttendance(int count, string rewardList)
    {
        if (m_Item == null)
        {
            // Includes inactive children; the slot array is cached after the first call.
            m_Item = GetComponentsInChildren<InAttendanceItem>(true);
        }

        string[] awardItem = rewardList.Split(';');
        m_nSelectID = -1;
        m_nRewardID = -1;

        for (byte i = 0; i < m_Item.Length; ++i)
        {
            if (i < count)
            {
                if (i == count - 1)
                {
                    m_nSelectID = i;
                    m_nRewardID = Convert.ToInt32(awardItem[i]);
                    m_Item[i].SetEmptyToday();
                }
                else
                {
                    m_Item[i].SetComplete();
                }
            }
            else
            {
                m_Item[i].SetEmpty();
            }
            // Each slot gets a back reference so its click reaches OnCliceReward.
            m_Item[i].m_AttendMgr = this;
            m_Item[i].SetReward(Convert.ToInt32( awardItem[i]));
        }

        m_bRewardEnable = m_nSelectID < 0;
        m_bTodayAnim = false;
        // Without the state machine the fade overlay is skipped.
        if (UIStateMachine.StaticUIMachine != null)
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true);
        NGUITools.SetActive(base.gameObject, true);

        TweenEnable();
        TweenPlay();
    }

    public void OnCliceReward()
    {
        if (m_bRewardEnable == false && m_bTodayAnim == false)
        {
            RewardPopupFunc();
            m_bTodayAnim = true;
        }
    }

    /// <summary>
    /// Picks the popup by reward type and passes SetTodayFunc as its completion callback. With no
    /// state machine, the callback runs at once so the slot is still stamped.
    /// </summary>
    private void RewardPopupFunc()
    {
        RWDListProtoInfo info = RWDListProto.GetInfo(m_nRewardID);

        switch (info.m_Type)
        {
            case eRewardType.Summons:
                if (UIStateMachine.StaticUIMachine != null)
                    UIStateMachine.StaticUIMachine.Popup.QuestRewardSummon(info.m_VLID, SetTodayFunc);
                break;
            case eRewardType.Item:
                if (UIStateMachine.StaticUIMachine != null)
                    UIStateMachine.StaticUIMachine.Popup.QuestRewardItem(info.m_VLID, SetTodayFunc);
                break;
            default:
                if (UIStateMachine.StaticUIMachine != null)
                    UIStateMachine.StaticUIMachine.Popup.QuestRewardETC(info.m_Type, info.m_VLID, info.m_Count, SetTodayFunc);
                break;
        }

        if (UIStateMachine.StaticUIMachine == null)
        {
            SetTodayFunc();
        }
    }

    private void SetTodayFunc()
    {
        // Stamps the slot only once; m_bRewardEnable then stays true until the next SetAttendance.
        if (m_bRewardEnable == false)
            m_Item[m_nSelectID].SetToday();
        m_bRewardEnable = true;
    }

    /// <summary>
    /// While the reward is unclaimed, the close button claims it instead of closing.
    /// </summary>
    public void CloseBtnFunc()
    {
        if (m_bRewardEnable == false)
            OnCliceReward();
        else
            CloseFunc();
    }

    private void CloseFunc()
    {
        TweenEnable();
        NGUITools.SetActive(base.gameObject, false);
        if (UIStateMachine.StaticUIMachine != null)
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, false);
        
    }

    #region NGUI
    /// <summary>
    /// Collects inactive tweens too, and caches them after the first call.
    /// </summary>
    private void TweenEnable()
    {
        if (m_tweener == null)
            m_tweener = GetComponentsInChildren<UITweener>(true);
        for (byte i = 0; i < m_tweener.Length; ++i)
        {
            m_tweener[i].ResetToBeginning();
        }
    }

    private void TweenPlay()
    {
        if (m_tweener == null)
            m_tweener = GetComponentsInChildren<UITweener>(true);
        for (byte i = 0; i < m_tweener.Length; ++i)
        {
            m_tweener[i].PlayForward();
        }
    }
    #endregion
}

/*
 * Shows the new-user attendance popup as a row of day slots and moves it through two steps chosen
 * by ShowWindow's type. Type 57 receives the gift count, marks earlier days done and makes a click
 * request the reward. Type 58 animates the newest day as done and makes any click close the popup,
 * and the slot animation calls RewardMsgPopup when it ends. Closing records the event as finished
 * and resets the gift count to -1, which turns RewardFunc and RewardMsgPopup into no-ops.
 */
using ZenriMex;
using System;
using System.Text;
using UnityEngine;

public class InNewUserEventView : GUIPopupWindow
{
    public InNewUserEventViewItem[] m_Item;
    
    Action m_clickFunc;

    int m_nGiftCount = -1;

    StringBuilder m_txt = new StringBuilder();
    protected void Awake()
    {
        if (UIStateMachine.StaticUIMachine == null)
            return;
        // These indexes are the type values that ShowWindow dispatches on.
        deleCall[57] = SetNewUesrEventFunc;
        deleCall[58] = SetNewUesrEventCompleteFunc;
        UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon.transform, this.transform);
    }
    public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
    {
        base.ShowWindow(type, arg1, arg2, arg3, localPositionZ);
        // Runs the handler registered in Awake for this type, passing arg1 to arg3 through
        // unchanged.
        deleCall[type].Invoke(arg1, arg2, arg3);
        // ExitFunc is the exit action for this path, so leaving the popup runs whichever click
        // action is current.
        UIStateMachine.StaticUIMachine.AddPath(gameObject, ExitFunc);
    }
    public void SetNewUesrEventFunc(object arg1 = null, object arg2 = null, object arg3 = null)
    {
        // arg1 must be a boxed int, or the unboxing cast throws.
        m_nGiftCount = (int)arg1;

        m_clickFunc = RewardFunc;
        for (byte i = 0; i < m_Item.Length; i++)
        {
            // The comparison is strict: with a count of 3, days 1 and 2 show as done and day 3
            // does not until the complete step animates it.
            if (m_nGiftCount > (i + 1))
            {
                m_Item[i].SetItem(this, (i + 1), m_clickFunc, true);
            }
            else
            {
                m_Item[i].SetItem(this, (i + 1), m_clickFunc, false);
            }
        }
    }
    public void SetNewUesrEventCompleteFunc(object arg1 = null, object arg2 = null, object arg3 = null)
    {
        m_clickFunc = CloseFunc;
        if(m_nGiftCount > 0)
        {
            // The gift count is a 1-based day, so a count of 3 redraws slot index 2 with the
            // completion animation.
            m_Item[m_nGiftCount - 1].SetItem(this, m_nGiftCount, m_clickFunc, true, true);
        }
        
        for (byte i = 0; i < m_Item.Length; i++)
        {
            m_Item[i].SetFunc(m_clickFunc);
        }
    }
    public void ExitFunc()
    {
        if (m_clickFunc != null)
        {
            m_clickFunc();
        }
    }
    public void RewardFunc()
    {
        if (m_nGiftCount == -1)
        {
            return;
        }
        if (UIStateMachine.StaticUIMachine != null)
        {
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
        }
        ArdorServerCaller.Instance.C2S_OnceAttendanceRewardReq();
    }
    public void CloseFunc()
    {
        HideWindow();
        if (UIStateMachine.StaticUIMachine != null)
        {
            UIStateMachine.StaticUIMachine.RemovePath(gameObject);
        }

        cPersistData.Instance.SetStatusFirstPopUpEventUnit(cPersistData.eEventOrdering.NEW_USER_EVENT, cPersistData.eEventStatus.FINISH);
        m_nGiftCount = -1;
    }

    /// <summary>
    /// Invoked by name as the completion animation's finish callback; the localized format receives
    /// the gift count in both placeholders.
    /// </summary>
    void RewardMsgPopup()
    {
        if (m_nGiftCount == -1)
        {
            return;
        }
        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat(LocalizeArdor.GetUIString("NEWUSER_EVENT_GIFT_MESSAGE", "UI_ST"), m_nGiftCount, m_nGiftCount);
        CommonPopUp.PopupSet open;
        open = default(CommonPopUp.PopupSet);
        open.NullSet();
        open.TitleText = LocalizeArdor.GetUIString("NEWUSER_EVENT_ATTENDANCE_TITLE", "UI_ST"); ;
        open.LeftText = LocalizeArdor.GetUIString("BUTTON_OK", "UI_ST");


        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(open, m_txt.ToString().Replace("\\n", "\n"));
    }
}

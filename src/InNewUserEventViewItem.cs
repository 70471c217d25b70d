/*
 * Draws one day slot of the attendance popup: the day label, a done or not-done state widget, an
 * optional completion animation, and a click that runs whatever action is stored at click time, so
 * SetFunc can rebind it.
 */
using System;
using System.Text;
using UnityEngine;

public class InNewUserEventViewItem : MonoBehaviour
{
    public UIWidget[] m_OnOff;

    public Animation m_Complete;

    public UILabel[] m_Days;

    public BoxCollider m_Collider;

    Action m_ClickFunc;
    Action m_AnimFunc;

    InNewUserEventView m_Mgr;

    StringBuilder m_txt = new StringBuilder();
    public void SetItem(InNewUserEventView _mgr, int idx = 0, Action _action = null, bool bComplete = false, bool bCompleteAnim = false)
    {
        for (byte i = 0; i < m_OnOff.Length; i++)
        {
            NGUITools.SetActive(m_OnOff[i].gameObject, false);
        }
        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat(LocalizeArdor.GetUIString("ATTENDANCE_DAY_UNIT", "UI_ST"), idx);
        for (byte i = 0; i < m_Days.Length; i++)
        {
            m_Days[i].text = m_txt.ToString();
        }

        m_ClickFunc = _action;
        // Convert.ToByte maps false to 0 and true to 1, so m_OnOff needs at least two entries:
        // index 0 for not done and index 1 for done.
        NGUITools.SetActive(m_OnOff[Convert.ToByte(bComplete)].gameObject, true);

        if (bCompleteAnim)
        {
            m_Mgr = _mgr;
            // When the clip ends, RewardMsgPopup is called by name on the popup's object.
            ActiveAnimation ani = ActiveAnimation.Play(m_Complete, m_Complete.clip.name, AnimationOrTween.Direction.Forward);
            ani.eventReceiver = m_Mgr.gameObject;
            ani.callWhenFinished = "RewardMsgPopup";
        }
        // The handler reads m_ClickFunc at click time instead of capturing _action, so later
        // SetFunc calls take effect without rebinding.
        UIEventListener.Get(m_Collider.gameObject).onClick = delegate (GameObject objects) {
            if (m_ClickFunc != null)
            {
                m_ClickFunc();
            }
            return;
        };
    }
    public void SetFunc(Action _func)
    {
        m_ClickFunc = _func;
    }
}

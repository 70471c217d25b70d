/*
 * Draws one day of an attendance calendar: the day number, its reward item, and a seal whose look
 * depends on the state passed in. Every call first hides the seal and both labels and rewinds the
 * tween, so a reused item never keeps the previous day's look.
 */
using ZenriMex;
using UnityEngine;

public class NHGUIItem_EventViewAttendanceList : MonoBehaviour
{
    public enum IconState
    {
        None,
        Complete,
        Attendance,
        AttendanceTween,
        AttendanceAnim,
    }

    public UILabel uiLabDay;

    public UILabel uiLabComplete;

    public UILabel uiLabAttendacne;

    public UISprite uiSprSeal;

    public Animation uiAnimSeal;

    public UITweener uiOnTweener;

    public GameObject uiGoAnchor;

    RewardItemPackage m_uiRwdPackage;

    public void SetAttendanceIcon(int day, int rewardID, IconState _state)
    {
        // A day of -1 leaves the item exactly as it was, without even resetting it.
        if (day == -1) return;

        uiLabDay.text = day.ToString();
        CommFunc.MakeRWDListItem(uiGoAnchor, ref m_uiRwdPackage, rewardID);

        uiSprSeal.cachedGameObject.SetActive(false);
        uiLabComplete.cachedGameObject.SetActive(false);
        uiLabAttendacne.cachedGameObject.SetActive(false);
        uiOnTweener.ResetToBeginning();
        uiOnTweener.enabled = false;

        switch (_state)
        {
            case IconState.Complete:
                uiSprSeal.cachedGameObject.SetActive(true);
                uiLabComplete.cachedGameObject.SetActive(true);
                break;
            case IconState.Attendance:
                uiSprSeal.cachedGameObject.SetActive(true);
                uiLabAttendacne.cachedGameObject.SetActive(true);
                break;
            // This state only plays the tween from its start, and the seal and labels stay hidden.
            // None matches no case and shows just the day and reward.
            case IconState.AttendanceTween:
                uiOnTweener.enabled = true;
                uiOnTweener.ResetToBeginning();
                uiOnTweener.PlayForward();
                break;
            case IconState.AttendanceAnim:
                uiSprSeal.cachedGameObject.SetActive(true);
                uiLabAttendacne.cachedGameObject.SetActive(true);
                uiAnimSeal.Play();
                break;
        }

    }
}

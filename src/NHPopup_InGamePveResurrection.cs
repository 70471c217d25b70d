using UnityEngine;
using System.Collections;
using ZenriMex;

/// <summary>
/// PVE 부활/마을로 이동 선택창
/// </summary>
public class NHPopup_InGamePveResurrection : NHGUIPopup<NHPopup_InGamePveResurrection>
{
    public UILabel uiLblTime;
    public UIButton uiBtnGoTown;

    private float pauseTimeScale;
    private System.DateTime resurrectionTime;

    protected void Awake()
    {
        base.Awake();

        if (uiBtnGoTown != null)
            EventDelegate.Set(uiBtnGoTown.onClick, OnPauseButtonClick);
    }
    /// <summary>
    /// 표시
    /// </summary>
    public static void ShowPopup(int time)
    {
        NHGUIPopup<NHPopup_InGamePveResurrection>.Show(time);
    }

    void ShowWindow(int time)
    {
        SetTimeInfo(time);
    }
    /// <summary>
    /// 마을 이동 버튼 클릭
    /// </summary>
    void OnPauseButtonClick()
    {
        pauseTimeScale = Time.timeScale;
        // Pauses the game while the confirm box is open; the earlier time scale is put back
        // whatever the answer.
        Time.timeScale = 0;

        string _close = TextLoader.Get(eCommon.Pause);
        string _comment = TextLoader.Get(eCommon.Pause_Comment);
        string _ok = TextLoader.Get(eCommon.Continue);
        string _title = TextLoader.Get(eCommon.TOWN_MOVE_TITLE);

        NHGUIPopup<NHPopup_YesNo>.Show((PopupReply param) =>
            {
                // No (its label is the town's) is the town choice, as the battle HUD's pause popup has it.
                if (PopupReply.No == param && null != NHMessageObjectManager.Instance)
                {
                    NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.PauseGoToTown, null, null);
                }
                Time.timeScale = pauseTimeScale;
            }, _comment, _close, _ok, _title);
    }

    /// <summary>
    /// 부활 시각 설정 및 타이머 UI 갱신
    /// </summary>
    public void SetTimeInfo(int time)
    {
        // The target time is kept in server time so the countdown matches the server instead of
        // the frame count.
        resurrectionTime = ServerTime.Now.AddSeconds(time);
        uiLblTime.text = time.ToString();
        // Calling this again starts a second coroutine without stopping the first.
        StartCoroutine("UpdateResurrectionTime");
    }

    /// <summary>
    /// 부활 타이머 UI 갱신
    /// </summary>
    IEnumerator UpdateResurrectionTime()
    {
        while (true)
        {
            if (ServerTime.Now >= resurrectionTime)
            {
                break;
            }

            // Adds 1 so the label shows 1 during the last second instead of 0: 0.4 s left shows 1.
            int remainSec = (int)System.Math.Max(0.0, (resurrectionTime - ServerTime.Now).TotalSeconds + 1.0); // 0에서 멈춰보이는것을 방지 +1
            uiLblTime.text = remainSec.ToString();

            yield return new WaitForSeconds(0.1f);
        }

        // The revive message is sent only when the countdown ends, not when the popup is hidden
        // some other way.
        NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.PveGamePCRevive, null, null);
        HideWindow();
    }
}

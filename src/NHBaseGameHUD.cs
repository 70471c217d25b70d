/*
 * Adds a pause button to the game HUD: a click freezes time and shows a Yes/No popup, and choosing
 * the town option broadcasts PauseGoToTown before the previous time scale is restored.
 */
using UnityEngine;

public class NHBaseGameHUD : NHBaseHUD
{
    public UIButton uiPauseButton;

    protected float pauseTimeScale;


    public NHBaseGameHUD()
    {
    }


    protected override void Awake()
    {
        base.Awake();
        if (uiPauseButton != null)
        {
            EventDelegate.Add(uiPauseButton.onClick, OnPauseButtonClick);
        }
    }

    private void OnPauseButtonClick()
    {
        // The prior time scale is saved rather than assumed to be 1, so a slowed game resumes at
        // its own speed.
        pauseTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        string str = TextLoader.Get((object)eCommon.Pause);
        string strComment = TextLoader.Get((object)eCommon.Pause_Comment);
        string strYes = TextLoader.Get((object)eCommon.Continue);
        string strNo = TextLoader.Get((object)eCommon.TOWN_MOVE_TITLE);

        NHGUIPopup<NHPopup_YesNo>.Show((PopupReply param) =>
        {
            // No (its label is the town's) is the town choice; the time scale is restored in both cases.
            if (param == PopupReply.Cancel && NHMessageObjectManager.Instance != null)
            {
                NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.PauseGoToTown, null, null);
            }
            Time.timeScale = pauseTimeScale;
        }, strComment, str, strYes, strNo);
    }
}

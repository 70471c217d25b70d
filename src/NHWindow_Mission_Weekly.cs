/*
 * Shows the weekly quests as a pooled list of mission rows, a progress bar of how many quests have
 * been rewarded, and a button for the all-clear reward. ReflashState rebuilds the rows and then
 * calls ProgressFunc, which recounts rewarded quests, sets the slider, label and button, and
 * freezes the completion marker's tweeners. It runs when the window is enabled and on every
 * NHGlobalEvent while enabled. Claiming the all-clear reward opens the gacha popup and refreshes
 * the window, and two frames later the completion tweeners replay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

public class NHWindow_Mission_Weekly : MonoBehaviour
{

	public UIScrollView uiScvIdentified;
	public UIGrid uiGridIdentified;
    public GameObject uiGoPrefab;
	
	public UISlider uiSliderProgress;
	public UILabel uiLabProgress;
	public UIButton uiBtnRecvReward;
    public GameObject uiGoAnchor;
    private RewardItemPackage uiRwdPackage;

	public GameObject uiGoComplete;
    
    /// <summary>
    /// Row pool that only grows: rows beyond the current quest count are hidden, not destroyed, so
    /// later refreshes reuse them.
    /// </summary>
    List<NHGUIItem_MissionList> loadedMissionIcon = new List<NHGUIItem_MissionList>();
    /// <summary>
    /// ProgressFunc fills this lazily from uiGoComplete, inactive children included, and
    /// OneFrameWait relies on an earlier refresh having filled it.
    /// </summary>
    UITweener[] m_completeTweener;

    void Awake()
    {
        if (uiBtnRecvReward != null)
        {
            EventDelegate.Set(uiBtnRecvReward.onClick, OnReceiveWeeklyCompleteReward);
        }
    }

    void OnEnable()
    {
        // The handler is registered only while enabled, so a hidden window does no refresh work,
        // and passing false here also resets the scroll position.
        NHGlobalEvent.Add(ReflashState);
        ReflashState(false);
    }

    void OnDisable()
    {
        NHGlobalEvent.Remove(ReflashState);
    }

	void ReflashState (bool _onlybody)
	{
        QuestMgr questMgr = ArdorServer.MyUser.questMgr;

        int[] wq_ids = questMgr.WeekQuestIDs;
        if (wq_ids == null)
        {
            loadedMissionIcon.ForEach(x => x.cachedGameObject.SetActive(false));
            return;
        }

        WeekQuest weekQuest = null;
        NHGUIItem_MissionList mission = null;
        int wqLength = wq_ids.Length;
        for (int i = 0, max = wqLength; i < max; ++i)
        {
            // Reuse the pooled row at index i when one exists; otherwise instantiate the prefab
            // under the grid and add it to the pool.
            if (loadedMissionIcon.Count <= i)
            {
                mission = NGUITools.AddChild(uiGridIdentified.gameObject, uiGoPrefab).GetComponent<NHGUIItem_MissionList>();
                loadedMissionIcon.Add(mission);
            }
            else
            {
                mission = loadedMissionIcon[i];
            }

            if (wqLength > i)
            {
                weekQuest = questMgr.GetWeekQuest(wq_ids[i]);
                mission.SetQuestInfo(weekQuest);
                mission.cachedGameObject.SetActive(true);
            }
            else
            {
                mission.cachedGameObject.SetActive(false);
            }
        }

        // Example: with 7 pooled rows and 5 ids, rows 5 and 6 are hidden.
        if (wqLength < loadedMissionIcon.Count)
        {
            for (int i = wqLength, max = loadedMissionIcon.Count; i < max; ++i)
            {
                mission = loadedMissionIcon[i];
                mission.cachedGameObject.SetActive(false);
            }
        }

        uiGridIdentified.Reposition();

        // A body-only refresh keeps the scroll where the user left it.
        if (_onlybody == false) uiScvIdentified.ResetPosition();

        ProgressFunc();
	}

    void ProgressFunc()
    {
        QuestMgr questMgr = ArdorServer.MyUser.questMgr;

        int[] wq_ids = questMgr.WeekQuestIDs;

        int wqLength = wq_ids.Length;

        int count = 0;
        WeekQuest weekQuest = null;
        for (int i = 0, max = wq_ids.Length; i < max; i++)
        {
            weekQuest = questMgr.GetWeekQuest(wq_ids[i]);
            if (weekQuest.isRewarded) ++count;
        }

        // This counts rewarded quests, not merely completed ones; for example, 5 rewarded out of 7
        // gives a slider value of about 0.714 and a label such as "5 / 7" followed by the
        // in-progress text.
        uiSliderProgress.value = (float)count / wqLength;
        if (count < wqLength)
            uiLabProgress.text = NHCommonUtils.Fmt("{0} / {1} {2}", string.Format("{0:n0}", count), string.Format("{0:n0}", wqLength), TextLoader.Get(eCommon.QUEST_ING));
        else
            uiLabProgress.text = NHCommonUtils.Fmt("{0} / {1} {2}", string.Format("{0:n0}", count), string.Format("{0:n0}", wqLength), TextLoader.Get(eCommon.QUEST_COMPLETE));

        // The button is enabled only when every weekly quest is rewarded and the all-clear reward
        // has not yet been received.
        uiBtnRecvReward.isEnabled = (count >= wqLength) ? (!questMgr.isRecvedWeekQuestReward) : false;

        int reward = TableData<TableBalance, DataBalance>.Instance.GetVlu(DataBalance.eBalanceType.WEEKQUEST_ALLCLEAR);
        CommFunc.MakeRWDListItem(uiGoAnchor, ref uiRwdPackage, reward);

        if (m_completeTweener == null)
        {
            m_completeTweener = uiGoComplete.GetComponentsInChildren<UITweener>(true);
        }

        // Each refresh disables the tweeners so the marker appears static; only OneFrameWait plays
        // them.
        Array.ForEach(m_completeTweener, x => x.enabled = false);
        uiGoComplete.SetActive(questMgr.isRecvedWeekQuestReward);
    }

    void OnReceiveWeeklyCompleteReward()
    {
        NHNet.Request("C2S_GetWeekAllClearReward")
            .OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
            {
                // Only the two gacha result packets end this request; any other packet keeps it
                // waiting.
                switch (SRFCID)
                {
                    case S2CMethodPacketID._S2C_GachaResult:
                    case S2CMethodPacketID._S2C_ItemGachaResult:
                        NHGUIPopup<NHPopup_GachaEffect>.Action.SelectPopup(NHPopup_GachaEffect.ePopupType.Popup_GachaEffect.ToString()).ShowModal(new object[] { parameters });
                        // The refresh must run before the coroutine starts, so the tweener array
                        // is filled and the button disabled. The coroutine is started by its name
                        // string, so the method name must stay OneFrameWait.
                        ReflashState(false);
                        StartCoroutine("OneFrameWait");
                        return NHNet.eWait.Stop;

                    default:
                        return NHNet.eWait.Continue;
                }
            });
    }
          
    IEnumerator OneFrameWait()
    {
        // Waits two frames, then forces the marker visible and replays every tweener from its
        // start.
        yield return null;
        yield return null;

        uiGoComplete.SetActive(true);
        Array.ForEach(m_completeTweener, x => 
        { 
            x.enabled = true; x.ResetToBeginning(); x.PlayForward(); 
        });
    }
}

/*
 * Shows a four-step stay-connected event, where each tab toggle selects a step whose reward,
 * countdown and claim button come from the user's tsLogin data. Enabling subscribes the refresh to
 * the global event and selects the step in progress; LateUpdate repeats that selection once, after
 * the toggles settle. Selecting a step draws it as done or as locked, or starts a coroutine. That
 * coroutine ticks once a second, counting down to nowTsTimeTick, and then enables claiming.
 * Claiming sends the selected step's event ID; on the reward reply it marks the global event dirty
 * and shows a reward popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

public class NHPopup_EventView_KeepConnect : MonoBehaviour
{
    /// <summary>
    /// Tab indices 0-3. The value also indexes uitoggle and tsEvent, and idx + 1 is the 1-based
    /// step ID that is compared with completeTsStep.
    /// </summary>
    public enum eStep
    {
        Step_1 = 0,
        Step_2,
        Step_3,
        Step_4,
    }
    /// <summary>
    /// Selected tab. OnReceiveReward uses it to pick the event to claim, so it must match the tab
    /// on screen.
    /// </summary>
    eStep m_eStep;

    #region Inspector
    /// <summary>
    /// One group of labels per tab; every label in a group gets the same time text for that tab's
    /// event.
    /// </summary>
    [System.Serializable]
    public struct tapLabel
    {
        public UILabel[] label;
    }

    public tapLabel[]           uiLabtoggle;

    public UIToggle[]           uitoggle;

    public  UIButton            uiBtnReceive;
    public  UILabel             uiLabLastT;
    public  UILabel             uiLabComplete;
    public  GameObject          uiGoReceive;
    public  Animation           uiAnimCircle;
    public AnimationClip        uiClipRotate;
    public AnimationClip        uiClipReceive;
    public GameObject           uiGoSeal;
    public GameObject           uiGoAnchor;
    RewardItemPackage uiGmsRwdPackage;
    #endregion

    /// <summary>
    /// False from OnEnable until the first LateUpdate has reapplied the step selection.
    /// </summary>
    bool inittoggle = false;
    protected void Awake()
    {
        for (int loop = 0; loop < uitoggle.Length; loop++)
        {
            // Copied so that each closure captures its own tab index rather than the shared loop
            // variable.
            int index = loop;
            EventDelegate.Set(uitoggle[loop].onChange, () =>
            {
                // onChange fires both when a toggle turns on and when it turns off; only the tab
                // turning on acts.
                if (uitoggle[index].value == true)
                {
                    OnToggleFunc(index);
                }
            });
        }
        if (uiBtnReceive != null)
            EventDelegate.Set(uiBtnReceive.onClick, OnReceiveReward);

    }

    void OnEnable()
    {
        NHGlobalEvent.Add(RefalshState);
        RefalshState(false);
        inittoggle = false;
    }

    void OnDisable()
    {
        StopAllCoroutines();
        NHGlobalEvent.Remove(RefalshState);
    }



    void RefalshState(bool _onlyBody)
    {
        List<ZenriMex.EventInfo> infolist = ZenriMex.ArdorServer.MyUser.evnetList.tsLogin.tsEvent;
        if (null == infolist || 0 == infolist.Count) { return; }

        string strTime;
        UILabel label;
        for (int toggle = 0, max = uiLabtoggle.Length; toggle < max; ++toggle)
        {
            // Tab i shows the Spec of event i, so tsEvent needs at least as many entries as there
            // are label groups.
            strTime = NHCommonUtils.Fmt(TextLoader.Get(eCommon.EVENT_TITLE_TIME_INFO), infolist[toggle].Spec);
            for (int loop = 0; loop < uiLabtoggle[toggle].label.Length; ++loop)
            {
                label = uiLabtoggle[toggle].label[loop];
                label.text = strTime;
            }
        }

        ZenriMex.EventList.TSLogin tslogin = ZenriMex.ArdorServer.MyUser.evnetList.tsLogin;

        // With 3 or more steps completed the last tab is chosen, which keeps the index within the
        // four enum values.
        if (tslogin.completeTsStep + 1  >= 4)
        { 
            m_eStep = eStep.Step_4;
        }
        else
        {
            // The step in progress (index = steps completed); with 0 completed the first tab.
            m_eStep = (eStep)(tslogin.completeTsStep != 0 ? tslogin.completeTsStep : 0);
        }

        if (uitoggle.Length > 0)
            uitoggle[(int)m_eStep].value = true;
        OnToggleFunc((int)m_eStep);
    }

    /// <summary>
    /// Runs once after enabling, after the toggles have initialised, and moves the selection to the
    /// step in progress: 2 completed selects index 2.
    /// </summary>
    void LateUpdate()
    {
        if (!inittoggle)
        {
            inittoggle = true;
            ZenriMex.EventList.TSLogin tslogin = ZenriMex.ArdorServer.MyUser.evnetList.tsLogin;


            if (tslogin.completeTsStep + 1 >= 4)
            {
                m_eStep = eStep.Step_4;
            }
            else
            {
                m_eStep = (eStep)(tslogin.completeTsStep != 0 ? tslogin.completeTsStep : 0);
            }

            if (uitoggle.Length > 0)
                uitoggle[(int)m_eStep].value = true;
            OnToggleFunc((int)m_eStep);
        }


    }

    void OnToggleFunc(int idx)
    {
        // Ends the countdown of any previously selected step; a StopCoroutine by name only stops
        // coroutines started by name, as the one below is.
        StopCoroutine("OnNowTsLoginEvent");

        ZenriMex.EventList.TSLogin tslogin = ZenriMex.ArdorServer.MyUser.evnetList.tsLogin;
        List<ZenriMex.EventInfo> tslist = tslogin.tsEvent;
        if (null == tslist || 0 == tslist.Count) { return; }


        ZenriMex.EventInfo tsInfo = tslist[idx];
        // Example: completeTsStep 1 gives nextStep 2, so tab 0 (step 1) is done, tab 1 (step 2) is
        // current, and tabs 2-3 are locked.
        int stepID = idx + 1;
        int nextStep = tslogin.completeTsStep + 1;

        m_eStep = (eStep)idx;



        if (tslogin.completeTsStep >= stepID)
        {
            uiLabLastT.text = TextLoader.Get(eCommon.QUEST_COMPLETE);
            uiLabComplete.cachedGameObject.SetActive(true);

            uiGoReceive.SetActive(false);

            // The rotation clip is sampled near its end and stopped, so the ring shows as full
            // without animating.
            uiAnimCircle[uiClipRotate.name].normalizedTime = 0.99f;
            uiAnimCircle.Sample();
            uiAnimCircle.Stop();

            uiGoSeal.SetActive(true);
            uiBtnReceive.isEnabled = false;

            CommFunc.MakeGmsRWDListItem(uiGoAnchor, ref uiGmsRwdPackage, tsInfo.RewardValue);

        }
        else if (nextStep < stepID)
        {
            // Locked future step: no time text and no seal, and claiming is disabled, but its
            // reward is still listed.
            uiLabLastT.text = string.Empty;
            uiLabComplete.cachedGameObject.SetActive(false);

            uiGoReceive.SetActive(false);
            uiAnimCircle[uiClipRotate.name].normalizedTime = 0.99f;
            uiAnimCircle.Sample();
            uiAnimCircle.Stop();

            uiGoSeal.SetActive(false);
            uiBtnReceive.isEnabled = false;
            CommFunc.MakeGmsRWDListItem(uiGoAnchor, ref uiGmsRwdPackage, tsInfo.RewardValue);

        }
        else //Now
        {
            // Current step: from here the coroutine drives the label, animation and button,
            // updating them every second.
            StartCoroutine("OnNowTsLoginEvent", stepID);
        }
    }

    void OnReceiveReward()
    {
        ZenriMex.EventList.TSLogin tslogin = ZenriMex.ArdorServer.MyUser.evnetList.tsLogin;
        List<ZenriMex.EventInfo> tslist = tslogin.tsEvent;

        // Claims the event at m_eStep, so the selection must not have changed since the button was
        // shown.
        NHNet.Request("C2S_EventRewardReq", tslist[(int)m_eStep].ID)
            .OnReceived((ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
                {
                    if (SRFCID == ZenriMex.S2CMethodPacketID._S2C_EventReward)
                    {
                        NHAsyncServerCaller.Params_S2C_EventReward param = parameters as NHAsyncServerCaller.Params_S2C_EventReward;

                        NHGlobalEvent.SetDirty(true);
                        NHGUIPopup<NHPopup_SimpleReward>.Show(TextLoader.Get(eCommon.EVENTTITLE_REWARDCONNETKEEP), tslist[(int)m_eStep].RewardValue, false);
                        return NHNet.eWait.Stop;
                    }
                    return NHNet.eWait.Continue;
                });
    }

    IEnumerator OnNowTsLoginEvent(int stepID)
    {
        ZenriMex.EventList.TSLogin tsLogin = ZenriMex.ArdorServer.MyUser.evnetList.tsLogin;
        List<ZenriMex.EventInfo> tslist = tsLogin.tsEvent;
        // stepID is 1-based, hence the -1.
        ZenriMex.EventInfo tsInfo = tslist[stepID - 1];
        CommFunc.MakeGmsRWDListItem(uiGoAnchor, ref uiGmsRwdPackage, tsInfo.RewardValue);
        while (true)
        {
            // Countdown over: if RecvReward is 0, claiming is enabled with the receive animation;
            // otherwise the step is drawn as complete.
            if (tsLogin.nowTsTimeTick < ZenriMex.ServerTime.Now.Ticks)
            {
                if (tsInfo.RecvReward == 0)
                {
                    uiLabLastT.text = TextLoader.Get(eCommon.QUEST_COMPLETE);
                    uiLabComplete.cachedGameObject.SetActive(false);

                    uiGoReceive.SetActive(true);
                    uiAnimCircle.Play(uiClipReceive.name);

                    uiGoSeal.SetActive(false);
                    uiBtnReceive.isEnabled = true;

                }
                else
                {
                    uiLabLastT.text = TextLoader.Get(eCommon.QUEST_COMPLETE);
                    uiLabComplete.cachedGameObject.SetActive(true);

                    uiGoReceive.SetActive(false);
                    uiAnimCircle[uiClipRotate.name].normalizedTime = 0.99f;
                    uiAnimCircle.Sample();
                    uiAnimCircle.Stop();

                    uiGoSeal.SetActive(true);
                    uiBtnReceive.isEnabled = false;
                }

            }
            else
            {
                // The remaining ticks are wrapped in a DateTime only so they format as mm:ss; for
                // example, 90 seconds left shows 01:30.
                long tick = tsLogin.nowTsTimeTick - ZenriMex.ServerTime.Now.Ticks;

                System.DateTime curDate = new System.DateTime(tick);
                uiLabLastT.text = curDate.ToString("mm:ss");
                uiLabComplete.cachedGameObject.SetActive(false);

                uiGoReceive.SetActive(false);
                uiAnimCircle.Play(uiClipRotate.name);

                uiGoSeal.SetActive(false);
                uiBtnReceive.isEnabled = false;
            }

            // Loops until OnToggleFunc or OnDisable stops it.
            yield return new WaitForSeconds(1.0f);
        }
    }
}

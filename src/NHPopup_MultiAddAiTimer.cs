/*
 * Asks the player to accept or decline a request while showing a running seconds counter, and
 * reports the answer to the server with C2S_AddAIReqResult. Yes goes to OnOK, which sends true. No
 * goes to OnClickCancel, which hides the window and sends false. Close goes to the base OnCancel,
 * which makes no server call here. Both answer paths stop the counter coroutine before closing.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text;
using ZenriMex;

public class NHPopup_MultiAddAiTimer : NHGUIPopup<NHPopup_MultiAddAiTimer>
{
    public UIButton uiBtnYes = null;
    public UIButton uiBtnNo = null;
    public UIButton uiBtnClose = null;

    public UILabel uiLabTitle = null;
    public UILabel uiLabDescription = null;
    public UILabel uiLabYes = null;
    public UILabel uiLabNo = null;

    protected void Awake()
    {
        base.Awake();

        if (uiBtnYes != null)
        {
            EventDelegate.Add(uiBtnYes.onClick, OnOK);
        }

        if (uiBtnNo != null)
        {
            EventDelegate.Add(uiBtnNo.onClick, OnClickCancel);
        }

        if (uiBtnClose != null)
        {
            EventDelegate.Add(uiBtnClose.onClick, OnCancel);
        }
    }

    /// <summary>
    /// Description prefix kept from ShowWindow; WaitTimer appends the elapsed count to it every
    /// frame.
    /// </summary>
    private string strDesc = null;
    StringBuilder m_txt = new StringBuilder();
    private void ShowWindow(string _strDescription, string _strTitle, int seconds)
    {
        uiLabTitle.text = _strTitle;
        uiLabDescription.text = string.Empty;

        strDesc = _strDescription;

        // The counter runs until StopAllCoroutines is called and does not end by itself.
        StartCoroutine(WaitTimer(seconds));
    }

    public override void OnOK()
    {
        StopAllCoroutines();
        base.OnOK();

        ArdorServerCaller.Instance.C2S_AddAIReqResult(true);
    }

    public void OnClickCancel()
    {
        StopAllCoroutines();

        HideWindow(null, false);

        ArdorServerCaller.Instance.C2S_AddAIReqResult(false);
    }

    IEnumerator WaitTimer(int endTime)
    {
        int time = 0;
        DateTime startDate = ServerTime.Now;
        DateTime endDate = ServerTime.Now.AddSeconds(endTime);

        while (true)
        {
            m_txt.Remove(0, m_txt.Length);

            // Whole elapsed seconds since the start; Math.Min caps it at endTime.
            time = Math.Min((int)(ServerTime.Now - startDate).TotalSeconds, endTime);
            // For example, with endTime 30 and 4.7 seconds passed, the label reads the prefix,
            // then 4, then the localized seconds text; after 30 seconds it stays at 30.
            m_txt.AppendFormat("{0}{1}{2}", strDesc, time.ToString(), TextLoader.Get(eCommon.SECOND));
            uiLabDescription.text = m_txt.ToString();
            yield return null;
        }
    }
}

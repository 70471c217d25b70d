/*
 * Popup that shows a title, an accept label and a description that counts elapsed server-time
 * seconds. Awake wires the confirm button to OnOK and the close button to OnCancel. ShowWindow
 * stores the description text, clears the label and starts WaitTimer. Each frame, WaitTimer
 * rebuilds the label from the stored text, the elapsed seconds capped at the given limit, and the
 * localized word for seconds.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class NHPopup_MultiAiReqTimer : NHGUIPopup<NHPopup_MultiAiReqTimer>
{
    /// <summary>
    /// 확인 버튼.
    /// </summary>
    public UIButton uiBtnConfirm;

    /// <summary>
    /// 닫기.
    /// </summary>
    public UIButton uiBtnClose;

    /// <summary>
    /// 제목.
    /// </summary>
    public UILabel uiLabTitle;

    /// <summary>
    /// 내용.
    /// </summary>
    public UILabel uiLabDescription;

    /// <summary>
    /// 수락.
    /// </summary>
    public UILabel uiLabYes;

    string strDesc;
    /// <summary>
    /// Reused every frame and emptied at the top of each loop pass, so text never piles up across
    /// frames.
    /// </summary>
    StringBuilder m_txt = new StringBuilder();

    protected void Awake()
    {
        base.Awake();

        if (uiBtnConfirm != null)
        {
            EventDelegate.Add(uiBtnConfirm.onClick, OnOK);
        }

        if (uiBtnClose != null)
        {
            EventDelegate.Add(uiBtnClose.onClick, OnCancel);
        }
    }

    /// <summary>
    /// ShowWindow.
    /// </summary>
    /// <param name="_strDescription">내용.</param>
    /// <param name="_strTitle">제목.</param>
    void ShowWindow(string _strDescription, string _strTitle, int seconds, string _strYes)
    {
        uiLabTitle.text = _strTitle;
        uiLabDescription.text = string.Empty;
        // Kept here rather than written to the label, because WaitTimer appends the counter to it
        // on every frame.
        strDesc = _strDescription;

        uiLabYes.text = _strYes;

        StartCoroutine(WaitTimer(seconds));
    }

    IEnumerator WaitTimer(int endTime)
    {
        int time = 0;
        System.DateTime startDate = ZenriMex.ServerTime.Now;
        System.DateTime endDate = ZenriMex.ServerTime.Now.AddSeconds(endTime);

        while (true)
        {
            m_txt.Remove(0, m_txt.Length);

            // Example: with a limit of 10, after 4.7 s the cast truncates to 4, and after 12 s Min
            // holds it at 10.
            time = System.Math.Min((int)(ZenriMex.ServerTime.Now - startDate).TotalSeconds, endTime);
            
            m_txt.AppendFormat("{0}{1}{2}", strDesc, time.ToString(), TextLoader.Get(eCommon.SECOND));
            uiLabDescription.text = m_txt.ToString();
            yield return null;
        }
    }
}

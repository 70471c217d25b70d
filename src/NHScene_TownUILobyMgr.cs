/*
 * Shows timed boost icons in the town lobby and formats their remaining time. Enabling the
 * component registers ReflashState with NHGlobalEvent, calls it once, and starts UpdateTick, which
 * calls UpdateFunc every second; disabling stops both. EventBoostFunc fills icon slots from the
 * user's gold and exp boost expiry ticks using TickToTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZenriMex;

public class NHScene_TownUILobyMgr : MonoBehaviour 
{
    public static NHScene_TownUILobyMgr Instance;

    [System.Serializable]
    public struct EventIconInfo
    {
        public GameObject uiGoParent;
        public GameObject uiGoFaceIcon;
        public UILabel uiLabTickTime;
    }

	public EventIconInfo[] uiBuffIcon;
    public EventIconInfo[] uiBoostIcon;

    [System.Serializable]
    public struct newMark
    { 
        public eNewmarkType uinewType;
        public UISprite uiSprMark;
    }
	
    public UITweener uiTwSummonIcon;

	List<EventInfo> m_Envets = new List<EventInfo>();
	StringBuilder m_txt = new StringBuilder();

    void Awake()
    {
        Instance = this;
    }

	void OnEnable()
    {
        Instance = this;

        StartCoroutine("UpdateTick");

		NHGlobalEvent.Add( ReflashState );
		ReflashState(true);
    }

    void OnDisable()
    {
        StopCoroutine("UpdateTick");

		NHGlobalEvent.Remove( ReflashState );
    }

    IEnumerator UpdateTick()
    {
        while (true)
        {
            UpdateFunc();
            yield return new WaitForSeconds(1.0f);
        }
    }
	
	void ReflashState(bool _onlyBody)
    {
    }

    void UpdateFunc()
    {
    }

    void EventBoostFunc()
    {
        // Count places each still-running boost in the next free slot, gold before exp; if only
        // the exp boost is active, it uses slot 0.
        byte Count = 0;

        Boost clientInfo = ArdorServer.MyUser.BoostInfo;     

        for (byte i = 0; i < uiBoostIcon.Length; i++)
        {
            NGUITools.SetActive(uiBoostIcon[i].uiGoParent, false);
        }

        if (clientInfo.GoldBoost > 0)
        {
            // Expiry is stored as DateTime ticks, so the difference to server time becomes the
            // remaining TimeSpan.
            long tick = clientInfo.GoldBoost - ZenriMex.ServerTime.Now.Ticks;

            if (tick > 0)
            {
                System.TimeSpan remainTm = new System.TimeSpan(tick);
                EventIconSet(uiBoostIcon[Count], remainTm);
                ++Count;
            }            
        }

        if (clientInfo.ExpBoost > 0)
        {
            long tick = clientInfo.ExpBoost - ZenriMex.ServerTime.Now.Ticks;

            if (tick > 0)
            {
                System.TimeSpan remainTm = new System.TimeSpan(tick);
                EventIconSet(uiBoostIcon[Count], remainTm);
                ++Count;
            }            
        }
    }

    void EventIconSet(EventIconInfo _icon, System.TimeSpan span)
    {
        _icon.uiLabTickTime.text = TickToTime(span);

        NGUITools.SetActive(_icon.uiGoParent, true);
    }

    /// <summary>
    /// One day or more shows days only, under a day shows hours and minutes, and under an hour
    /// shows 00 and minutes. For example, 1d3h gives "01 Day", 2h5m gives "02:05" and 45m30s gives
    /// "00:45". The shared builder is cleared first.
    /// </summary>
    string TickToTime(System.TimeSpan span)
    {
        m_txt.Length = 0;

        string day = string.Format("{0:00}", span.Days);
        string hour = string.Format("{0:00}", span.Hours);
        string min = string.Format("{0:00}", span.Minutes);
        string sec = string.Format("{0:00}", span.Seconds);

        if (span.Days > 0)
        {
            m_txt.AppendFormat("{0} Day", day);
        }
        else if (span.Hours > 0)
        {
            m_txt.AppendFormat("{0}:{1}", hour, min);
        }
        else
        {
            m_txt.AppendFormat("{0}:{1}", "00", min);
        }

        return m_txt.ToString();
    }

    public void SetTweewnIcon()
    { 

    }
}

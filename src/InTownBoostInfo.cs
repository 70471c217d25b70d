/*
 * Shows the local user's active gold and experience boosts as icon slots with a remaining-time
 * label, refreshed once a second. Start and OnEnable both clear every slot and, outside
 * ClientMode.None, restart the TickCounter coroutine. Each pass hides all slots, then shows one
 * per boost still running, filling slots from index 0 with gold first and experience second.
 * SetBuffInfo writes the time text and reactivates the slot, and the icon sprite is set right
 * after it.
 */
using UnityEngine;
using ZenriMex;
using System.Collections;
using System;
using System.Text;

public class InTownBoostInfo : MonoBehaviour
{
	[Serializable]
	public struct BuffInfo
	{
		public GameObject m_Parents;
		public UISprite m_Icon;
		public UILabel m_Time;
	}

	public BuffInfo[] m_Info;

	private Boost m_Boost;
	private StringBuilder m_txt = new StringBuilder();
	
	void Start()
	{
		this.SetBosstInfo();
	}

	void OnEnable()
	{
		this.SetBosstInfo();
	}

	void SetBosstInfo()
	{
		for (byte i=0; i < this.m_Info.Length; ++i)
		{
			this.m_Info[i].m_Icon.spriteName = string.Empty;
			this.m_Info[i].m_Time.text = string.Empty;

			NGUITools.SetActive(this.m_Info[i].m_Parents, false);
		}

		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}

		// Stopping by name first keeps a single loop running when both Start and OnEnable fire.
		base.StopCoroutine("TickCounter");
		base.StartCoroutine("TickCounter");
	}

	System.Collections.IEnumerator TickCounter()
	{
		// The boost source is fetched only when the coroutine starts. Inside the loop a null value
		// just waits a second, so it stays null until the coroutine is restarted.
		if (m_Boost == null)
		{
			m_Boost = ZenriMexMgr.MyUser.BoostInfo;
		}

		while(true)
		{
			for (byte i = 0; i < this.m_Info.Length; ++i)
			{
				NGUITools.SetActive(this.m_Info[i].m_Parents, false);
			}

			int count=0;

			if (m_Boost == null)
			{
				yield return new WaitForSeconds(1.0f);
				continue;
			}

			if (m_Boost.GoldBoost > 0)
			{
				// Boost values are treated as expiry times in ticks, so a zero or past expiry
				// shows nothing.
				long tick = m_Boost.GoldBoost - ServerTime.Now.Ticks;

				if (tick > 0)
				{
					TimeSpan myTime = new TimeSpan(tick);
					SetBuffInfo(m_Info[count], myTime);
					m_Info[count].m_Icon.spriteName = "Icon_MissionRewardGOLD";
					++count;
				}
			}
			
			if (m_Boost.ExpBoost > 0)
			{
				long tick = m_Boost.ExpBoost - ServerTime.Now.Ticks;

				if (tick > 0)
				{
					TimeSpan myTime = new TimeSpan(tick);
					SetBuffInfo(m_Info[count], myTime);
					m_Info[count].m_Icon.spriteName = "Icon_MissionRewardEXP";
					++count;
				}
			}
			yield return new WaitForSeconds(1.0f);
		}
	}

	void SetBuffInfo(BuffInfo info, TimeSpan span)
	{
		m_txt.Length = 0;

		string buffDay	  = string.Format("{0:00}", span.Days);
		string buffHour	  = string.Format("{0:00}", span.Hours);
		string buffMinute = string.Format("{0:00}", span.Minutes);
		string buffSecond = string.Format("{0:00}", span.Seconds);
		
		// Shows the two largest units: 1 day 3 hours gives "01:03", 2 hours 5 minutes gives
		// "02:05", and 45 minutes gives "00:45".
		if (span.Days > 0)
		{
			m_txt.AppendFormat("{0}:{1}", buffDay, buffHour);
		}
		else if (span.Hours > 0)
		{
			m_txt.AppendFormat("{0}:{1}", buffHour, buffMinute);
		}
		else
		{
			m_txt.AppendFormat("{0}:{1}", "00", buffMinute);
		}
		// BuffInfo is copied in, but its fields are references, so the label and slot object
		// changed here are the real ones.
		info.m_Time.text = m_txt.ToString();
		NGUITools.SetActive(info.m_Parents, true);
	}
}

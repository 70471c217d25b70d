/*
 * Shows up to m_Info.Length event icons with countdowns. Each enable restarts the TickCounter
 * coroutine by name. The coroutine clears every slot and then waits for the user's current event
 * list. It fills the slots in list order with icons and end ticks, then refreshes each slot's
 * remaining time every two seconds, hiding slots that are empty or expired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
using UnityEngine;

public class InTownEventInfo : MonoBehaviour {
	[Serializable]
	public struct EvventIconInfo {
		public GameObject m_Parents;
		public UISprite m_Icon;
		public UILabel m_Time;
		public Int64 m_EndTick;
	}

	public EvventIconInfo[] m_Info;
	StringBuilder m_txt = new StringBuilder();
	private List<ZenriMex.EventInfo> m_Envets = new List<ZenriMex.EventInfo>();

	private void OnEnable() {
		SetEvnetInfo();
	}

	void SetEvnetInfo() {
		StopCoroutine("TickCounter");
		StartCoroutine("TickCounter");
	}
	IEnumerator TickCounter() {
		for (byte i = 0; i < m_Info.Length; ++i) {
			m_Info[i].m_Icon.spriteName = string.Empty;
			m_Info[i].m_Time.text = string.Empty;
			m_Info[i].m_EndTick = 0;
			if (m_Info[i].m_Parents.activeSelf) {
				NGUITools.SetActive(m_Info[i].m_Parents, false);
			}
		}

		// Without a client mode, the slots stay cleared and hidden.
		if (ZenriMexMgr.ModeID == ClientMode.None) { 
			yield break;
		}
		float waitT = 0f;
		// Polls every frame until events appear or more than three seconds of frame time pass; an
		// empty list after that leaves all slots hidden.
		while (true) {
			User _user = ZenriMexMgr.MyUser;
			m_Envets.Clear();
			m_Envets = _user.evnetList.NowEventList();
			waitT += Time.deltaTime;
			if (waitT > 3f || m_Envets.Count > 0) {
				break;
			}
			yield return null;
		}

		if (m_Envets.Count <= 0) {
			yield break;
		}

		// Events beyond the slot count are dropped.
		for (byte i = 0; i < m_Envets.Count; ++i) {
			if (i >= m_Info.Length) {
				break;
			}
			string _txt = string.Empty;
			CommFunc.EventIconNGUIData(m_Envets[i], ref m_Info[i].m_Icon, out _txt);
			m_Info[i].m_EndTick = m_Envets[i].EndTimeTick;
		}
		StringBuilder _days = new StringBuilder();
		StringBuilder _hour = new StringBuilder();
		StringBuilder _minu = new StringBuilder();
		StringBuilder _seco = new StringBuilder();
		while (true) {
			for (byte k = 0; k < m_Info.Length; ++k) {
				long tick = m_Info[k].m_EndTick - ServerTime.Now.Ticks;
				if (m_Info[k].m_EndTick == 0 || tick <= 0) {
					NGUITools.SetActive(m_Info[k].m_Parents, false);
					continue;
				}
				m_txt.Remove(0, m_txt.Length);
				TimeSpan span = new TimeSpan(tick);
				_days.Remove(0, _days.Length);
				_days.AppendFormat("{0:00}", span.Days);
				_hour.Remove(0, _hour.Length);
				_hour.AppendFormat("{0:00}", span.Hours);
				_minu.Remove(0, _minu.Length);
				_minu.AppendFormat("{0:00}", span.Minutes);
				_seco.Remove(0, _seco.Length);
				_seco.AppendFormat("{0:00}", span.Seconds);
				// Only the largest nonzero unit is shown, two digits wide: 1 day 2 hours shows 01
				// plus the day unit, 0 days 5 hours shows 05 plus the hour unit, and anything
				// under an hour shows the minutes.
				if (span.Days > 0) {
					m_txt.AppendFormat("{0}{1}", _days, LocalizeArdor.GetUIString("TIME_DAY_UNIT"));
				}
				else if (span.Hours > 0) {
					m_txt.AppendFormat("{0}{1}", _hour, LocalizeArdor.GetUIString("TIME_HOUR_UNIT"));
				}
				else {
					m_txt.AppendFormat("{0}{1}", _minu, LocalizeArdor.GetUIString("TIME_MINUTE_UNIT"));
				}
				m_Info[k].m_Time.text = m_txt.ToString();
				NGUITools.SetActive(m_Info[k].m_Parents, true);
			}
			yield return new WaitForSeconds(2f);
		}
	}
}

/*
 * Shows the remaining PVE time as a slider fraction and an mm:ss label.
 */
using ZenriMex;
using System.Text;
using System;
using UnityEngine;

public class NHGUIItem_InGamePveTimebar : MonoBehaviour
{
    public UILabel uiLblTime;
    public UISlider TimeSlider;
    private StringBuilder m_txt = new StringBuilder();

	public void UpdateTimeBar(float currSeconds, float maxSeconds)
	{
		TimeSlider.value = (maxSeconds - currSeconds) / maxSeconds;
		m_txt.Remove(0, m_txt.Length);
        // For example, curr 75 and max 200 leave 125 seconds, shown as "02:05" with a slider value
        // of 0.625. Elapsed time past max shows "00:00".
        int distanceSecond = Math.Max(0, (int)(maxSeconds - currSeconds));
        m_txt.AppendFormat("{0:D2}:{1:D2}", distanceSecond / 60, distanceSecond % 60);
		uiLblTime.text = m_txt.ToString();
	}
}

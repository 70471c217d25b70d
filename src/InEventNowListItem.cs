/*
 * Fills one running-event row with start and end time (day, hour and minute with localized units),
 * the event icon and text. It also tracks whether a press turned into a scroll: bDown is set while
 * pressed, bScroll is set if the scroll view gains momentum during the press, and release clears
 * both.
 */
using UnityEngine;
using System;
using ZenriMex;
using System.Text;

public class InEventNowListItem : MonoBehaviour {

	public UISprite m_Icon;
	public UILabel m_StartT;
	public UILabel m_EndT;
	public UILabel m_InfoMain;
	public UILabel m_InfoSub;

	private UIDragScrollView m_DragScroll;
	private UIScrollView m_Scroll;

	private bool bDown = false;
	private bool bScroll = false;

	private int m_ID = -1;
	private long m_endTick = 0;

	private StringBuilder m_txt = new System.Text.StringBuilder ();

	public void SetNowEvent(ZenriMex.EventInfo _info)
	{
		Init ();

		// The event's tick values are read as DateTime. Only day, hour and minute are shown, so
		// month and year are not displayed.
		DateTime beginTime = new DateTime(_info.BeginTimeTick);
		m_txt.Remove(0,m_txt.Length);
		m_txt.AppendFormat("{0}{1} {2}{3} {4}{5}~", 
		                   	beginTime.Day, LocalizeArdor.GetUIString("TIME_DAY_UNIT", "UI_ST"),
		                   	beginTime.Hour, LocalizeArdor.GetUIString("TIME_HOUR_UNIT", "UI_ST"),
		                   	beginTime.Minute, LocalizeArdor.GetUIString("TIME_MINUTE_UNIT", "UI_ST"));
		m_StartT.text = m_txt.ToString ();

		DateTime endTime = new DateTime(_info.EndTimeTick);
		m_txt.Remove(0,m_txt.Length);
		m_txt.AppendFormat("{0}{1} {2}{3} {4}{5}", 
		                   	endTime.Day, LocalizeArdor.GetUIString("TIME_DAY_UNIT", "UI_ST"),
		                   	endTime.Hour, LocalizeArdor.GetUIString("TIME_HOUR_UNIT", "UI_ST"),
		                   	endTime.Minute, LocalizeArdor.GetUIString("TIME_MINUTE_UNIT", "UI_ST"));

		m_EndT.text = m_txt.ToString ();

		string info = string.Empty;
		// CommFunc sets the sprite through the ref icon and returns the main text.
		CommFunc.EventIconNGUIData (_info, ref m_Icon, out info);
		
		m_InfoMain.text = info;
		m_InfoSub.text = LocalizeArdor.GetUIString ("QUEST_ING", "UI_ST");
	}

	void Init()
	{
		m_endTick = 0;
		m_Icon.spriteName = string.Empty;
		m_StartT.text = string.Empty;
		m_EndT.text = string.Empty;
		m_InfoMain.text = string.Empty;
		m_InfoSub.text = string.Empty;
	}

	void Start()
	{
		// If the row has no UIDragScrollView, m_Scroll stays null and Update does nothing.
		m_DragScroll = gameObject.GetComponent<UIDragScrollView>();
		if (m_DragScroll != null) {
			m_Scroll = m_DragScroll.scrollView;
		}
	}

	void Update()
	{
		if (m_Scroll == null) {
			return;
		}
		if (bDown && m_Scroll.currentMomentum != Vector3.zero) {
			bScroll = true;
		}
	}
	void OnPress(bool isDown)
	{
		if (isDown) {
			bDown = true;
		}
		else if (!isDown) {
			bDown = false;
			// A release that ends a scroll clears the flag and returns early.
			if (bScroll) {
				bScroll = false;
				return;
			}
		}
	}
}

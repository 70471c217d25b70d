/*
 * Shows one friend row with name, level and summon icon, plus a timer text while the friend is not
 * marked as playing with the user. SetFriendItem must run before the row is used, and it clears
 * clickFunc, so the owner assigns its handler after calling it. A release reports the row's index
 * through clickFunc, unless the drag scroll view moved during the press, which lets a drag over
 * the list scroll without selecting.
 */
using UnityEngine;
using System.Text;
using System;
using ZenriMex;

public class InWorldSingleFItem : MonoBehaviour
{
	public delegate void VoidFunc(int idx);

	int m_ID = -1;
	public int ID {	get { return m_ID; }	}
	
	/// <summary>
	/// Friend ID that the owner passes to SetPlayWithFriend when this row is picked.
	/// </summary>
	ulong m_OID;
	public ulong OID 
	{
		get { return m_OID; }
	}		
	public TownInvenSummonIcon SummonIcon;
	public UILabel FName;
	public UILabel FInfo;	
	public UISprite Select;
	
	UIDragScrollView dragItem  = null;
	UIScrollView scrollView = null;
	bool bDown = false;
	bool bScroll = false;			
	public VoidFunc clickFunc;
	
	long m_timeTick;
	Friend m_Friend;
	StringBuilder m_Txt;
	
	public void SetFriendItem(int id, Friend _friend = null)
	{
		m_ID = id;
		// A friend must be passed, since its fields are read straight away.
		m_OID = _friend.OID;
		m_Friend = _friend;
		FName.text = _friend.m_Name;
		FInfo.text = "Lv." + _friend.level;

		ProtoData.SummonsProtoInfo summoninfo 
			= ProtoData.SummonsProto.GetSummonsInfo(_friend.friendSummons.KindID);			
		SummonIcon.SummonIconSet(_friend.friendSummons,0,false);
		
		// The time elapsed since PlayWithTime is taken once here, and Update reads this fixed
		// value.
		m_timeTick = (ServerTime.Now - _friend.PlayWithTime).Ticks;
		
		NGUITools.SetActive(Select.gameObject, false);
		// Drops any handler left from an earlier use of this pooled row.
		clickFunc = null;
		m_Txt = new StringBuilder();
	}
	
	void Start()
	{
		dragItem = gameObject.GetComponent<UIDragScrollView>();
		if (dragItem != null)
			scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;	
	}
	
	void Update() 
	{
		if (m_Friend != null && !m_Friend.isPlayWith)
		{
			long ti = (864000000000 - m_timeTick);
			TimeSpan timeSpan = new TimeSpan(ti); //초단위 까지만 출력
			m_Txt.Remove(0, m_Txt.Length);
			// Above an hour the text shows hours and minutes, otherwise minutes and seconds; for
			// example, a span of 0:45:12 ends in "Time : 45 : 12".
			if (timeSpan.Hours > 0) m_Txt.AppendFormat("Lv. {0} {1} - Time : {2} : {3}", 
			                                 m_Friend.level, m_Friend.m_Name, timeSpan.Hours, timeSpan.Minutes);
			else m_Txt.AppendFormat("Lv. {0} {1} - Time : {2} : {3}", 
			                        m_Friend.level, m_Friend.m_Name, timeSpan.Minutes, timeSpan.Seconds);
			FInfo.text = m_Txt.ToString();
		}
		if (m_Friend != null && m_Friend.isPlayWith)
		{
			m_Txt.Remove(0, m_Txt.Length);
			m_Txt.AppendFormat("Lv. {0} {1}", m_Friend.level, m_Friend.m_Name);
			FInfo.text = m_Txt.ToString();
		}
		
		if (scrollView == null) return;
		// Momentum while the press is held marks it as a scroll.
		if (bDown && scrollView.currentMomentum != Vector3.zero) bScroll = true;
	}
	
	void OnPress(bool isDown)
	{
		if (isDown) {
			bDown= true;
		}
		else if (!isDown) {
			bDown = false;
			// A press that scrolled is used up here and does not select.
			if (bScroll) {
				bScroll = false;
				return;
			}
			
			if (clickFunc != null) clickFunc(m_ID);		
		}
	}
}

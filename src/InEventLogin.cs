/*
 * Shows a timed login-keep event as a row of tabs, one per stage, with a reward preview, a
 * countdown and a claim button. SetLoginEvent loads the TSLogin event list and the current stage
 * (completion number plus target time in ticks), labels every tab, then selects the current
 * stage's tab. TapFunc passes the selected tab to SetTSEvent, which resets the panel through Init
 * and draws it as completed, current or not yet reachable. While the current stage's tab is
 * selected, Update calls SetComplete every frame, which ticks the countdown and switches to the
 * claimable state once server time passes the target tick.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

using ProtoData;
using ZenriMex;

public class InEventLogin : MonoBehaviour
{
	[Serializable]
	public struct ETC_Icon
	{
		public GameObject Parent;
		public UISprite Icon;
		public UILabel Info;
	}

	[Serializable]
	public struct tapLabel
	{
		public UILabel[] label;
	}

	/// <summary>
	/// One entry per tab; each entry's labels all get the same title text. The fill loop indexes
	/// m_List by tab position, so m_List needs at least as many events as this list has entries.
	/// </summary>
	public List<tapLabel> m_TapLabel = new List<tapLabel>();

	public UILabel m_LastT;

	public Animation m_RewardGetAnim;
	public AnimationClip[] m_RewardGetClip;
	public UIButton m_RewardButtom;

	public GameObject[] m_CompleteMark;
	public GameObject m_WaitMark;

	public ETC_Icon m_ETCIcon;
	public TownInvenSummonIcon m_SummonIcon;
	public TownInvenItemIcon m_ItemIcon;

	private List<ZenriMex.EventInfo> m_List = new List<ZenriMex.EventInfo>();

	public UIToggle[] m_Tap;

	/// <summary>
	/// Filled together by GetNowTSEvent. m_NowCompleteNo is the current stage and indexes both
	/// m_List and m_Tap. m_NowTSTimeTck is the target time, compared against ServerTime.Now.Ticks.
	/// </summary>
	private int m_NowTSID;
	private short m_NowTSTime;
	private byte m_NowCompleteNo;
	private long m_NowTSTimeTck;

	/// <summary>
	/// Set once the claimable or claimed state has been drawn, so per-frame SetComplete calls do
	/// not re-enable the button and requeue the animation each frame. Init and the countdown branch
	/// reset it.
	/// </summary>
	private bool m_bComplete;

	private System.Text.StringBuilder m_txt = new System.Text.StringBuilder ();

	/*-----------------------------------------------------------------------------
		로그인 유지 이벤트
	-----------------------------------------------------------------------------*/
	#region LOGIN_KEEP_EVENT
	public void SetLoginEvent()
	{
		// Runs before the mode check, so the panel is cleared even when the method returns early.
		Init ();

		if (ZenriMexMgr.ModeID == ClientMode.None) {
			return;
		}
		User myUser = ZenriMexMgr.MyUser;

		m_List = myUser.evnetList.GetEventList (eEventType.TSLogin);
		// With no login-keep events, the whole panel is hidden rather than shown empty.
		if (m_List == null || m_List.Count == 0) {
			NGUITools.SetActive (gameObject, false);
			return;
		}

		myUser.evnetList.GetNowTSEvent (out m_NowTSID, out m_NowCompleteNo, out m_NowTSTime, out m_NowTSTimeTck);
		for (byte i = 0; i < m_TapLabel.Count; i++) {
			m_txt.Remove (0, m_txt.Length);
			m_txt.AppendFormat (LocalizeArdor.GetUIString ("EVENT_TITLE_TIME_INFO", "UI_ST"), m_List [i].Spec);
			for (byte j = 0; j < m_TapLabel [i].label.Length; j++) {
				// Turns literal backslash-n sequences in the localized format into real line
				// breaks.
				m_TapLabel [i].label [j].text = m_txt.ToString ().Replace ("\\n", "\n");
			}
		}
				
		// A completion number of 4 selects tab index 3, because TapInit indexes m_Tap directly. In
		// that case Update never finds a tab equal to m_NowCompleteNo.
		if (m_NowCompleteNo == 4) {
			TapInit (3);
		}
		else {
			TapInit (m_NowCompleteNo);
		}
		TapFunc ();
	}

	public void UpdateLoginEvent()
	{
		SetLoginEvent ();
	}

	public void ReciveReward()
	{
		// Always claims the current stage's event, whichever tab is displayed.
		ArdorServerCaller.Instance.C2S_EventRewardReq (m_List [m_NowCompleteNo].ID);
	}

	void Init()
	{
		for (byte i = 0; i < m_CompleteMark.Length; i++) {
			NGUITools.SetActive (m_CompleteMark [i], false);
		}
		NGUITools.SetActive (m_WaitMark, false);
		m_LastT.text = string.Empty;
		// Passing -1 as the value hides all three reward icons and returns before any lookup.
		SetRewardInfo (-1, -1);

		m_bComplete = false;

		m_RewardButtom.enabled = false;
		// Clip 0 is the look used whenever the button is disabled, and clip 1 the one used when it
		// is claimable.
		m_RewardGetAnim.PlayQueued (m_RewardGetClip [0].name, QueueMode.CompleteOthers);
		
		m_ETCIcon.Info.text = string.Empty;
	}

	void TapInit(int idx = 0)
	{
		for (byte i = 0; i < m_Tap.Length; i++) {
			// EventDelegate.Set replaces the existing onChange handlers, so repeated TapInit calls
			// do not stack TapFunc.
			EventDelegate.Set (m_Tap [i].onChange, TapFunc);
			m_Tap [i].startsActive = false;
			m_Tap [i].value = false;
			m_Tap [i].Set (false);
		}

		// idx must be a valid m_Tap index.
		m_Tap [idx].value = true;
		m_Tap [idx].Set (true);
	}

	void TapFunc()
	{
		for (byte i = 0; i<m_Tap.Length; i++) {
			if (m_Tap [i].value) {
				SetTSEvent (i);
			}
		}
	}
	
	void Update()
	{
		for (byte i = 0; i < m_Tap.Length; i++) {
			if (m_Tap [i].value && i == m_NowCompleteNo) {
				SetComplete ();
			}
		}
	}

	/// <summary>
	/// Handles three cases. A tab beyond the current stage forces the selection back to the current
	/// stage; that recursion ends because the current index is not greater than itself. An earlier
	/// tab shows completion marks and its reward. The current tab shows the countdown or claim
	/// state.
	/// </summary>
	void SetTSEvent(int idx)
	{
		Init ();

		if (m_NowCompleteNo < idx ) {
			TapInit (m_NowCompleteNo);
			TapFunc ();
			return;
		}

		ZenriMex.EventInfo info = m_List[idx];

		if (m_NowCompleteNo > idx) {

			for (byte i = 0; i < m_CompleteMark.Length; i++) {
				NGUITools.SetActive (m_CompleteMark [i], true);
			}

			m_RewardGetAnim.Stop ();
			m_LastT.text = LocalizeArdor.GetUIString("QUEST_COMPLETE", "UI_ST");
			SetRewardInfo (info.RewardType, info.RewardValue);
		}
		else {
			// The target time has passed. RecvReward of 0 means not yet claimed, so the button is
			// enabled with clip 1; otherwise it stays disabled. Both paths set m_bComplete so
			// SetComplete leaves this state alone.
			if (m_NowTSTimeTck < ServerTime.Now.Ticks) {
				if (m_List [m_NowCompleteNo].RecvReward == 0) {
					NGUITools.SetActive (m_WaitMark, true);
					m_LastT.text = LocalizeArdor.GetUIString("QUEST_COMPLETE", "UI_ST");

					m_RewardButtom.enabled = true;
					m_RewardGetAnim.PlayQueued (m_RewardGetClip [1].name, QueueMode.CompleteOthers);
					m_bComplete = true;
				}
				else {
					m_RewardButtom.enabled = false;
					m_RewardGetAnim.PlayQueued (m_RewardGetClip [0].name, QueueMode.CompleteOthers);
					m_bComplete = true;
				}
			}
			else {
				m_RewardButtom.enabled = false;
				m_RewardGetAnim.PlayQueued (m_RewardGetClip[0].name, QueueMode.CompleteOthers);
			}
			// Fills the countdown label immediately instead of waiting for the next Update.
			SetComplete ();
			SetRewardInfo (info.RewardType, info.RewardValue);
		}
	}
	
	void SetComplete()
	{
		ZenriMex.EventInfo info = m_List [m_NowCompleteNo];

		if (m_NowTSTimeTck < ServerTime.Now.Ticks) {
			if (!m_bComplete) {
				NGUITools.SetActive (m_WaitMark, true);
				m_LastT.text = LocalizeArdor.GetUIString ("QUEST_COMPLETE", "UI_ST");
				
				m_RewardButtom.enabled = true;
				// Jumps clip 1 to its end before queuing it, so the claimable look appears without
				// replaying the animation.
				m_RewardGetAnim [m_RewardGetClip [1].name].normalizedTime = 1.0F;
				m_RewardGetAnim.PlayQueued (m_RewardGetClip [1].name, QueueMode.CompleteOthers);
				m_bComplete = true;
			}
		} else {
			// The remaining ticks are wrapped in a DateTime only for formatting. For example, 90
			// seconds left is 900,000,000 ticks, shown as "01:30". Hours are dropped, so 1 hour 5
			// minutes shows "05:00".
			long tick = m_NowTSTimeTck - ServerTime.Now.Ticks;
			DateTime timeT = new DateTime (tick);
			
			m_LastT.text = timeT.ToString("mm:ss");
			m_bComplete = false;
		}
	}

	void SetRewardInfo(int rewardType, int rewarValue)
	{
		NGUITools.SetActive (m_ETCIcon.Parent.gameObject, false);
		NGUITools.SetActive (m_SummonIcon.gameObject, false);
		NGUITools.SetActive (m_ItemIcon.gameObject, false);

		if (rewarValue == -1) {
			return;
		}
		m_ETCIcon.Info.text = string.Empty;

		// The branch is chosen by the looked-up record's own type, with rewarValue as the key.
		// Only the -1 check above uses rewarValue directly.
		GMS_RWD.GMSRwd rData = GMS_RWD.GetEventGMSSell (rewarValue);
		switch (rData.m_GMS_RWD_Type) {
		case eRewardType.Summons:
			{
				SummonsProtoInfo sInfo = SummonsProto.GetSummonsInfo (rData.m_ID_VL);
				Summons summon = new Summons (new SummonsInfo () { m_KindID = sInfo.ID });
				m_SummonIcon.SummonIconSet(summon, sInfo.ID, true);
				
				NGUITools.SetActive (m_SummonIcon.gameObject, true);
				break;
			}
		case eRewardType.Item:
			{
				ItemProtoInfo iInfo = ItemProto.GetItemInfo (rData.m_ID_VL);
				Item item = new Item (new ItemInfo () { m_KindID = iInfo.m_ID });
				m_ItemIcon.ItemIconSet(item, item.KindID, string.Empty);
				
				NGUITools.SetActive (m_ItemIcon.gameObject, true);
				break;
			}
		default:
			{
				string etcName = string.Empty;
				string info = string.Empty;
				string descInfo = string.Empty;
				UIAtlas atlas = null;
				
				eRewardType eType = rData.m_GMS_RWD_Type;
				int nID = rData.m_ID_VL;
				string downTimeStr = string.Empty;
				CommFunc.SummonItemEtcNGUIDataInfo(eType, nID, out info, out descInfo, out etcName,
				                                  out atlas, out downTimeStr);
				
				m_txt.Remove (0, m_txt.Length);
				// Other reward kinds show the record's amount as a plain number next to the icon.
				m_txt.AppendFormat ("{0}", rData.m_GMS_VL);
				
				m_ETCIcon.Info.text = m_txt.ToString();
				m_ETCIcon.Icon.atlas = atlas;
				m_ETCIcon.Icon.spriteName = info;

				NGUITools.SetActive (m_ETCIcon.Parent, true);
				break;
			}
		}
	}
	#endregion
}

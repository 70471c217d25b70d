/*
 * Drives the mission window, which has daily, weekly, challenge and costume tabs. ShowWindow
 * resets to the daily tab, hides the new-item markers, fires the mission-enter event and fades in.
 * It also starts TimeOutUpdate, which refreshes the countdown labels once a second until the
 * window is disabled.
 */
using System;
using System.Collections;
using UnityEngine;

public class NHWindow_Mission : NHGUIWindow
{
	private enum eTapType
	{
		DAILY = 0,
		WEEKLY,
		CHALLENGE,
		COSTUME,
		DEFAULT = 0
	}

	private NHWindow_Mission.eTapType tapType;

	public UIToggle[] uitoggle;

	public UISprite[] uiSprNewIndicate;

	public UILabel[] uiLabDailyTimeOut;

	public UILabel[] uiLabWeeklyTimeOut;

	public UIButton uiBtnClose;

	protected new void Awake()
	{
		base.Awake();
		if (this.uiBtnClose != null)
		{
			// The close button runs the same back-navigation handler as the window's back action.
			EventDelegate.Set(this.uiBtnClose.onClick, new EventDelegate.Callback(base.OnBack));
		}
	}

	private void OnDisable()
	{
		// Stops the countdown loop, which would otherwise run on while the window is hidden.
		base.StopAllCoroutines();
	}

	public override void OnFrontTop(bool forward)
	{
		base.OnFrontTop(forward);
		// Switches the shared town UI into its mission state whenever this window comes back to
		// the front.
		NHTownUI_Global.SetGlobalUIState(NHTownUI_Global.eType.Mission);
	}

	private IEnumerator ShowWindow()
	{
		this.tapType = NHWindow_Mission.eTapType.DAILY;
		if (this.uiSprNewIndicate.Length > 0)
		{
			Array.ForEach<UISprite>(this.uiSprNewIndicate, delegate(UISprite x)
			{
				x.cachedGameObject.SetActive(false);
			});
		}
		if (this.uitoggle.Length > 0)
		{
			this.uitoggle[(int)this.tapType].value = true;
		}
		// Stopping by name before starting keeps a second copy of the loop from running when the
		// window is shown again.
		base.StopCoroutine("TimeOutUpdate");
		base.StartCoroutine("TimeOutUpdate");
		NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.EnterMission, null);
		NHLevelTransaction.FadeIn(null);
		yield break;
	}

	private void ButtonEvent()
	{
	}

	private IEnumerator TimeOutUpdate()
	{
		ZenriMex.QuestMgr _questmgr = ZenriMex.ArdorServer.MyUser.questMgr;
		while (true)
		{
			// Daily labels show hours and minutes left; the days part is not shown.
			TimeSpan _ts = _questmgr.dayQuestRemainTime;
			for (int loop = 0; loop < this.uiLabDailyTimeOut.Length; loop++)
			{
				this.uiLabDailyTimeOut[loop].text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.MISSION_DAILYQUEST_LEFTTIME), new object[]
				{
					_ts.Hours,
					_ts.Minutes
				});
			}
			_ts = _questmgr.weekQuestRemainTime;
			for (int loop = 0; loop < this.uiLabWeeklyTimeOut.Length; loop++)
			{
				// Weekly labels show days and hours left, so minutes are dropped.
				this.uiLabWeeklyTimeOut[loop].text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.MISSION_WEEKLYQUEST_LEFTTIME), new object[]
				{
					_ts.Days,
					_ts.Hours
				});
			}
			// Refreshes once a second; StopAllCoroutines in OnDisable is what ends the loop.
			yield return new WaitForSeconds(1f);
		}
	}
}

/*
 * Plays a full-screen title logo. With the level camera off, the dimming tween runs forward, the
 * logo stays for uiViewTime seconds, and the tween runs back. The camera then returns and OnOK
 * closes the popup. bIsActive mirrors whether the component is enabled.
 */
using System;
using System.Collections;
using UnityEngine;

public class NHPopup_ScenarioViewTitleLogo : NHGUIPopup<NHPopup_ScenarioViewTitleLogo>
{
	public static bool bIsActive;

	public UITweener uiTweDimming;

	public float uiViewTime;

	private bool dimmingActionFinish;

	public override bool isFullscreenWindow => true;

	protected void Awake()
	{
		base.Awake();
		if (null != uiTweDimming)
		{
			EventDelegate.Set(uiTweDimming.onFinished, new EventDelegate.Callback(delegate
			{
				dimmingActionFinish = true;
			}));
		}
	}

	public static void ShowPopup(Action<PopupReply> _callback = null)
	{
		NHGUIPopup<NHPopup_ScenarioViewTitleLogo>.Show(_callback);
	}

	public void OnEnable()
	{
		bIsActive = true;
	}

	public void OnDisable()
	{
		bIsActive = false;
	}

	private void ShowWindow()
	{
		StartCoroutine("SetContents");
	}

	private IEnumerator SetContents()
	{
		NHLevelTransaction.Instance.ActiveCamera(false);
		yield return StartCoroutine(Brightening(bForward: true));
		yield return new WaitForSeconds(uiViewTime);
		yield return StartCoroutine(Brightening(bForward: false));
		NHLevelTransaction.Instance.ActiveCamera(true);
		OnOK();
	}
	private IEnumerator Brightening(bool bForward)
	{
		if (bForward)
		{
			uiTweDimming.ResetToBeginning();
			uiTweDimming.tweenFactor = 0f;
			uiTweDimming.PlayForward();
		}
		else
		{
			uiTweDimming.PlayReverse();
		}
		// The flag is cleared after the tween starts, and the onFinished callback set in Awake
		// sets it again, which ends the per-frame wait below.
		dimmingActionFinish = false;
		while (!dimmingActionFinish)
		{
			yield return null;
		}
	}
}

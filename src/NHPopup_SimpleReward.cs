/*
 * Shows a timed reward notice. ShowWindow activates the object, sets the description, builds a
 * reward icon under the anchor, and starts PlayTweens. PlayTweens plays every child tween forward,
 * waits for the main tween's finish callback, holds for msgViewTime, plays the tweens in reverse,
 * waits for the finish callback again, and then closes through OnCancel. The close button and the
 * back key cut this short by setting the finish flag and zeroing the remaining hold time.
 */
using System.Collections;
using UnityEngine;

public class NHPopup_SimpleReward : NHGUIPopup<NHPopup_SimpleReward>
{
	#region Fields

	public GameObject uiGoAnchor;
	RewardItemPackage rwdPackage;

	public UIButton uiBtnClose;
	public UILabel uiLabDescription;

	public UITweener uiMainTween;
	public float msgViewTime;

	private UITweener[] childTweens;
	private bool bFinishTween = false;

	private float delayTime = 0f;

	#endregion

	#region Properties & Override

	public override bool isManaged { get { return false; } }

	#endregion

	#region MonoBehaviour when you uses NHGUIPopup

	/// <summary>
	/// Prepare components and event handlers.
	/// </summary>
	protected void Awake()
	{
		base.Awake();

		// prepare event handlers
		if (uiBtnClose != null)
		{
			EventDelegate.Set(uiBtnClose.onClick, new EventDelegate.Callback(onClickCencelButton));
		}
		if (uiMainTween != null)
		{
			EventDelegate.Set(uiMainTween.onFinished, new EventDelegate.Callback(FinishTween));
		}
		// The search includes inactive children and uiMainTween's own object, so the main tween is
		// restarted together with the others and its onFinished can raise the flag.
		childTweens = uiMainTween.GetComponentsInChildren<UITweener>(true);
	}

	#endregion

	#region Framework & UI Action

	void ShowWindow(string _strDescription, int rwdID, bool notGMS)
	{
		gameObject.SetActive(true);

		uiLabDescription.text = _strDescription;
		
		if (notGMS)
			CommFunc.MakeRWDListItem(uiGoAnchor, ref rwdPackage, rwdID);
		else
			CommFunc.MakeGmsRWDListItem(uiGoAnchor, ref rwdPackage, rwdID);

		StartCoroutine("PlayTweens");
	}

	void ShowWindow (string _strDescription, ZenriMex.eRewardType _rewardType, int id, int count )
	{
		gameObject.SetActive(true);

		uiLabDescription.text = _strDescription;

		// The reward package is attached once and reused by later calls.
		if(rwdPackage == null) rwdPackage = NHCommonUtils.AttachRewardItemPackage(uiGoAnchor, "icon");

		rwdPackage.SetRewardItem(_rewardType, id, count);

		StartCoroutine("PlayTweens");
	}

	public override bool OnPressAndroidBackKey()
	{
		onClickCencelButton();
		return true;
	}

	#endregion

	#region Call Back Functions

	IEnumerator PlayTweens()
	{
		// Both values are reset each run, so a reopened popup gets the full hold time and a fresh
		// wait.
		delayTime = msgViewTime;
		bFinishTween = false;

		if (childTweens != null)
		{
			for (int loop = 0, max = childTweens.Length; loop < max; loop++)
			{
				childTweens[loop].ResetToBeginning();
				childTweens[loop].tweenFactor = 0f;
				childTweens[loop].PlayForward();
			}
		}

		while (!bFinishTween)
		{
			yield return null;
		}
		
		while (0 < delayTime)
		{
			// The countdown uses smoothed frame time; a msgViewTime of 2 lasts roughly 120 frames
			// at 60 fps.
			delayTime -= Time.smoothDeltaTime;
			yield return null;
		}
		
		// The flag is cleared before the reverse play, so the wait below ends on the reverse
		// finish rather than on the earlier forward finish.
		bFinishTween = false;

		if (childTweens != null)
		{
			for (int loop = 0, max = childTweens.Length; loop < max; loop++)
			{
				childTweens[loop].PlayReverse();
			}
		}

		while (!bFinishTween)
		{
			yield return null;
		}

		OnCancel();
	}

	void FinishTween()
	{
		bFinishTween = true;
	}

	void onClickCencelButton()
	{
		// Raising the flag ends whichever wait is active. Zeroing delayTime skips the hold, so one
		// press moves straight to the closing reverse play.
		FinishTween();
		delayTime = 0f;
	}

	#endregion
}

/*
 * Timed reward notice that takes only a reward ID and uses the built package's item name as its
 * description. notGMS chooses which CommFunc builder fills the icon. The tween sequence runs
 * forward play, a wait for the main tween's finish, a hold of msgViewTime, reverse play, a second
 * finish wait, and then OnCancel. The close button can shorten it at any stage.
 */
using System.Collections;
using UnityEngine;

public class NHPopup_SimpleRewardInfo : NHGUIPopup<NHPopup_SimpleRewardInfo>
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
		// Includes inactive children and uiMainTween's own object, so the main tween's onFinished
		// marks the end of each play.
		childTweens = uiMainTween.GetComponentsInChildren<UITweener>(true);
	}

	#endregion

	#region Framework & UI Action

	void ShowWindow(  int rwdID, bool notGMS )
	{
		gameObject.SetActive(true);

		if (notGMS)
		{
			DataRWDList rwd = TableData<TableRWDList, DataRWDList>.Instance.Find(rwdID);
			CommFunc.MakeRWDListItem(uiGoAnchor, ref rwdPackage, rwdID);
		}
		else
		{
			DataGMS_RWD rwd = TableData<TableGMS_RWD, DataGMS_RWD>.Instance.Find(rwdID);
			CommFunc.MakeGmsRWDListItem(uiGoAnchor, ref rwdPackage, rwdID);
		}

		// Has to follow the builder call, because the name is read from the package that the
		// builder just filled.
		uiLabDescription.text = rwdPackage.rwdItemName;

		StartCoroutine("PlayTweens");
	}
	#endregion

	#region Call Back Functions

	IEnumerator PlayTweens()
	{
		// Reset on each run so that reopening waits the full msgViewTime again.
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
			delayTime -= Time.smoothDeltaTime;
			yield return null;
		}

		// Cleared so that the wait below ends only after the reverse play has finished.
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

	/// <summary>
	/// Ends the current wait and zeroes the hold, which sends PlayTweens straight to reverse play
	/// and close.
	/// </summary>
	void onClickCencelButton()
	{
		FinishTween();
		delayTime = 0f;
	}

	#endregion
}

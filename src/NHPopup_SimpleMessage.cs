/*
 * Shows a timed message. Child tweens play forward, the text stays for msgViewTime seconds after
 * the main tween finishes, and then the tweens play back and OnCancel closes the popup. The close
 * button cuts the waits short.
 */
using System.Collections;
using UnityEngine;

public class NHPopup_SimpleMessage : NHGUIPopup<NHPopup_SimpleMessage>
{
	public UIButton uiBtnClose;

	public UILabel uiLabDescription;

	public UITweener uiMainTween;

	public float msgViewTime;

	private UITweener[] childTweens;

	private bool bFinishTween;

	private float delayTime;

	public override bool isManaged => false;

	protected void Awake()
	{
		base.Awake();
		if (uiBtnClose != null)
		{
			EventDelegate.Set(uiBtnClose.onClick, onClickCencelButton);
		}
		if (uiMainTween != null)
		{
			EventDelegate.Set(uiMainTween.onFinished, FinishTween);
		}
		childTweens = uiMainTween.GetComponentsInChildren<UITweener>(includeInactive: true);
	}

	private void ShowWindow(string _strDescription, float duration)
	{
		// The duration is stored in the field, so a later call without one reuses the last
		// duration.
		msgViewTime = duration;
		ShowWindow(_strDescription);
	}

	private void ShowWindow(string _strDescription)
	{
		uiLabDescription.text = _strDescription;
		StartCoroutine("PlayTweens");
	}

	private IEnumerator PlayTweens()
	{
		delayTime = msgViewTime;
		bFinishTween = false;
		if (childTweens != null)
		{
			int loop = 0;
			int max = childTweens.Length;
			while (loop < max)
			{
				childTweens[loop].ResetToBeginning();
				childTweens[loop].tweenFactor = 0f;
				childTweens[loop].PlayForward();
				loop++;
			}
		}
		// FinishTween is the main tween's onFinished handler, so each of these waits ends when
		// uiMainTween completes in that direction.
		while (!bFinishTween)
		{
			yield return null;
		}
		while (0f < delayTime)
		{
			delayTime -= Time.smoothDeltaTime;
			yield return null;
		}
		bFinishTween = false;
		if (childTweens != null)
		{
			int loop = 0;
			int max = childTweens.Length;
			while (loop < max)
			{
				childTweens[loop].PlayReverse();
				loop++;
			}
		}
		while (!bFinishTween)
		{
			yield return null;
		}
		OnCancel();
	}

	private void FinishTween()
	{
		bFinishTween = true;
	}

	private void onClickCencelButton()
	{
		FinishTween();
		delayTime = 0f;
	}
}

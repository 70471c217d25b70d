/*
 * Combo counter built from four legacy Animation groups (combo label, line, moving digit, count)
 * played through NGUI's ActiveAnimation. ShowCombo ignores counts of 1 or less. The first call of
 * a streak plays the intro clips and resets alphas, and later calls play the move clip to roll the
 * digit on. Each ShowCombo that passes the count check restarts HideCombo's timer, so the display
 * fades 1.5 seconds after the last combo; a non-null updatingComboCountCoroutine is what marks a
 * streak as still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class NHGUIInGameCombo : MonoBehaviour
{
	public Animation comboAnim;
	public AnimationClip comboInClip;
	public AnimationClip comboOutClip;
	public UIWidget uiComboWidget;
	public Animation lineAnim;
	public AnimationClip lineInClip;
	public AnimationClip lineOutClip;
	public UIWidget uiLineWidget;
	public Animation moveAnim;
	public AnimationClip moveClip;
	public UILabel uiMoveText;
	public UIWidget uiMoveWidget;
	public Animation comboCountAnim;
	public AnimationClip comboCountInClip;
	public AnimationClip comboCountOutClip;
	public UILabel[] uiComboCounts;
	public UIWidget uiComboCountWidget;
	/// <summary>
	/// Non-null only during the 1.5-second wait; it is cleared before the out clips, so a combo
	/// arriving during the fade is treated as a new streak.
	/// </summary>
	protected Coroutine updatingComboCountCoroutine;

	private void Awake()
	{
		if (comboAnim != null)
		{
			comboAnim.gameObject.SetActive(false);
		}

		if (lineAnim != null)
		{
			lineAnim.gameObject.SetActive(false);
		}
		
		if (moveAnim != null)
		{
			moveAnim.gameObject.SetActive(false);
		}
		
		if (comboCountAnim != null)
		{
			comboCountAnim.gameObject.SetActive(false);
		}

		// Set replaces any listeners already on the line animation's finish event with
		// OnComboCountMoveEnd.
		EventDelegate.Set(lineAnim.GetComponent<ActiveAnimation>().onFinished, OnComboCountMoveEnd);
	}

	public void ShowCombo(int comboCount)
	{
		// Single hits do not count as a combo.
		if (comboCount <= 1)
		{
			return;
		}
	
		this.gameObject.SetActive(true);

		if (updatingComboCountCoroutine == null)
		{
			// Any fade-out still running is stopped so it cannot hide the combo shown below.
			StopAllCoroutines();

			if (comboAnim != null)
			{
				comboAnim.gameObject.SetActive(true);
				if (comboInClip != null)
				{
					ActiveAnimation.Play(comboAnim, comboInClip.name, AnimationOrTween.Direction.Forward);
				}
			}

			if (lineAnim != null)
			{
				lineAnim.gameObject.SetActive(true);
				if (lineInClip != null)
				{
					ActiveAnimation.Play(lineAnim, lineInClip.name, AnimationOrTween.Direction.Forward);
				}
			}
			
			if (moveAnim != null)
			{
				moveAnim.gameObject.SetActive(false);
			}

			if (comboCountAnim != null)
			{
				comboCountAnim.gameObject.SetActive(true);
				if (comboCountInClip != null)
				{
					ActiveAnimation.Play(comboCountAnim, comboCountInClip.name, AnimationOrTween.Direction.Forward);
				}
			}

			if (uiComboWidget != null)
			{
				uiComboWidget.alpha = 1f; // 이팩트가 이미 끝난 상태인 경우 Alpha값이 0으로 저장되어 있는 상황을 리셋한다.
			}
			
			if (uiLineWidget != null)
			{
				uiLineWidget.alpha = 1f; // 이팩트가 이미 끝난 상태인 경우 Alpha값이 0으로 저장되어 있는 상황을 리셋한다.
			}
			
			if (uiMoveWidget != null)
			{
				uiMoveWidget.alpha = 1f; // 이팩트가 이미 끝난 상태인 경우 Alpha값이 0으로 저장되어 있는 상황을 리셋한다.
			}
			
			if (uiComboCountWidget != null)
			{
				uiComboCountWidget.alpha = 1f; // 이팩트가 이미 끝난 상태인 경우 Alpha값이 0으로 저장되어 있는 상황을 리셋한다.
			}

			for (int i = 0; i < uiComboCounts.Length; ++i)
			{
				if (uiComboCounts[i] != null)
				{
					// Example: a streak starting at combo 5 shows "4" here.
					uiComboCounts[i].text = (comboCount - 1).ToString(); // 콤보가 한 글자 움직이는 동안에는 숫자가 변하면 안되므로 한 개를 뺸다.
				}
			}
		}
		else
		{
			if (moveAnim != null)
			{
				moveAnim.gameObject.SetActive(true);
			}

			if (uiMoveText != null)
			{
				// Example: after "4" was shown, combo 6 rolls "4" out on the move text while the
				// count labels switch to "5".
				uiMoveText.text = (comboCount - 2).ToString();
			}
			
			if (comboCountAnim != null && comboCountInClip != null)
			{
				ActiveAnimation.Play(comboCountAnim, comboCountInClip.name, AnimationOrTween.Direction.Forward);
			}
		
			if (moveAnim != null && moveClip != null)
			{
				ActiveAnimation.Play(moveAnim, moveClip.name, AnimationOrTween.Direction.Forward);
			}
			
			for (int i = 0; i < uiComboCounts.Length; ++i)
			{
				uiComboCounts[i].text = (comboCount - 1).ToString();
			}
		}

		// Each accepted combo restarts the 1.5-second hide timer.
		HideCombo(false);
	}

	public void HideCombo(bool immediately = false)
	{
		if (updatingComboCountCoroutine != null)
		{
			// Cancels the pending hide, so only the newest timer can fire.
			StopCoroutine(updatingComboCountCoroutine);
			updatingComboCountCoroutine = null;
		}

		if (immediately)
		{
			// Immediate hiding skips the out clips and deactivates every group at once.
			comboAnim.gameObject.SetActive(false);
			lineAnim.gameObject.SetActive(false);
			moveAnim.gameObject.SetActive(false);
			comboCountAnim.gameObject.SetActive(false);
		}
		else
		{
			updatingComboCountCoroutine = StartCoroutine(HidingCombo());
		}
	}

	private IEnumerator HidingCombo()
	{
		yield return new WaitForSeconds(1.5f);

		// Cleared before the out clips, so ShowCombo during the fade takes the first-call branch
		// and restarts the intro.
		updatingComboCountCoroutine = null;

		ActiveAnimation.Play(comboAnim, comboOutClip.name, AnimationOrTween.Direction.Forward);
		ActiveAnimation.Play(lineAnim, lineOutClip.name, AnimationOrTween.Direction.Forward);
		ActiveAnimation.Play(comboCountAnim, comboCountOutClip.name, AnimationOrTween.Direction.Forward);

		while (true)
		{
			// Waits for all three out clips; moveAnim is not checked and is simply deactivated
			// with the others.
			if (!comboAnim.isPlaying &&
			    !lineAnim.isPlaying &&
			    !comboCountAnim.isPlaying)
			{
				break;
			}
			
			yield return null;
		}

		comboAnim.gameObject.SetActive(false);
		lineAnim.gameObject.SetActive(false);
		moveAnim.gameObject.SetActive(false);
		comboCountAnim.gameObject.SetActive(false);
	}

	private void OnComboCountMoveEnd()
	{
		// Hides the moving digit only when the line finishes after the count animation has already
		// stopped.
		if (comboCountAnim != null && !comboCountAnim.isPlaying)
		{
			if (uiMoveText != null)
			{
				uiMoveText.gameObject.SetActive(false);
			}
		}
	}
}

/*
 * Shows the combo counter. The second hit brings in the combo, line and count animations, and each
 * later hit updates the count and plays the move animation. Every call restarts ComboCheck, so the
 * exit animations begin 1.5 s after the latest hit. All four parts are then hidden once those
 * animations stop.
 */
using UnityEngine;
using System.Collections;

public class InGameCombo : MonoBehaviour {
	
	public Animation	ComboAnim;
	public AnimationClip ComboInClip;
	public AnimationClip ComnoOutClip;
	private UIWidget	m_comboWidget;

	public Animation	LineAnim;
	public AnimationClip LineInClip;
	public AnimationClip LineOutClip;
	private UIWidget	m_lineWidget;

	public Animation	MoveAnim;
	public AnimationClip MoveClip;
	public UILabel		MoveText;
	private UIWidget	m_moveWidget;

	public Animation	ComboCntAnim;
	public AnimationClip ComboCntInClip;
	public AnimationClip ComboCntOutClip;
	public UILabel[]	ComboCntText;
	private UIWidget	m_comboCntWidget;

	void Start()
	{
		ComboAnim.gameObject.SetActive(false);
		LineAnim.gameObject.SetActive(false);
		MoveAnim.gameObject.SetActive(false);
		ComboCntAnim.gameObject.SetActive(false);

		// The widgets are cached so ComboCountSet can restore full alpha when a new chain starts.
		m_comboWidget = ComboAnim.GetComponent<UIWidget>();
		m_lineWidget = LineAnim.GetComponent<UIWidget>();
		m_moveWidget = MoveAnim.GetComponent<UIWidget>();
		m_comboCntWidget = ComboCntAnim.GetComponent<UIWidget>();

		EventDelegate.Set(LineAnim.GetComponent<ActiveAnimation>().onFinished, comboCntMoveEnd);
	}

	public void ComboCountSet(int ComboCount)
	{
		// Counts below 2 show nothing but still restart the end timer.
		if (ComboCount == 2)
		{
			ComboAnim.gameObject.SetActive(true);
			LineAnim.gameObject.SetActive(true);
			MoveAnim.gameObject.SetActive(false);
			ComboCntAnim.gameObject.SetActive(true);

			m_comboWidget.alpha = 1.0f;
			m_lineWidget.alpha = 1.0f;
			m_moveWidget.alpha = 1.0f;
			m_comboCntWidget.alpha = 1.0f;

			ActiveAnimation.Play(ComboAnim,ComboInClip.name, AnimationOrTween.Direction.Forward);
			ActiveAnimation.Play(LineAnim,LineInClip.name, AnimationOrTween.Direction.Forward);
			ActiveAnimation.Play(ComboCntAnim,ComboCntInClip.name, AnimationOrTween.Direction.Forward);
			
			for(int i=0; i< ComboCntText.Length; ++i)
			{
				// The shown number is one less than the count; for example, a count of 2 shows 1.
				ComboCntText[i].text = (ComboCount-1).ToString();
			}
		}
		else if (ComboCount > 2)
		{
			for(int i=0; i< ComboCntText.Length; ++i)
			{
				ComboCntText[i].text = (ComboCount-1).ToString();
			}

			MoveAnim.gameObject.SetActive(true);
			// For a count of 5, the count labels show 4 and the move label shows 3.
			MoveText.text = (ComboCount - 2).ToString();
			ActiveAnimation.Play(ComboCntAnim,ComboCntInClip.name, AnimationOrTween.Direction.Forward);
			ActiveAnimation.Play(MoveAnim,MoveClip.name, AnimationOrTween.Direction.Forward);
		}

		StopCoroutine("ComboCheck");
		StartCoroutine("ComboCheck");
	}

	IEnumerator ComboCheck()
	{
		// Stopping ComboEnd here means a new hit, even during the exit animations, cancels it
		// before the parts are hidden.
		StopCoroutine("ComboEnd");
		yield return new WaitForSeconds(1.5f);
		StartCoroutine("ComboEnd");	
	}

	IEnumerator ComboEnd()
	{
		ActiveAnimation.Play(ComboAnim,ComnoOutClip.name, AnimationOrTween.Direction.Forward);
		ActiveAnimation.Play(LineAnim,LineOutClip.name, AnimationOrTween.Direction.Forward);
		ActiveAnimation.Play(ComboCntAnim,ComboCntOutClip.name, AnimationOrTween.Direction.Forward);

		while (true)
		{
			// Waits until all three exit clips have stopped before hiding anything.
			if (this.ComboAnim.isPlaying == false && this.LineAnim.isPlaying == false && this.ComboCntAnim.isPlaying == false)
				break;

			yield return null;
		}
		ComboAnim.gameObject.SetActive(false);
		LineAnim.gameObject.SetActive(false);
		MoveAnim.gameObject.SetActive(false);
		ComboCntAnim.gameObject.SetActive(false);
	}

	void comboCntMoveEnd()
	{
		// Runs when the line animation finishes; the move label is hidden only if the count
		// animation has also stopped.
		if (ComboCntAnim.isPlaying == false)
		{
			MoveText.gameObject.SetActive(false);
		}
	}
}

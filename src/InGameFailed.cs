/*
 * Plays the failure clip, then after its length runs the optional callback and hides the object; a
 * new call cancels the pending wait.
 */
using System;
using System.Collections;
using UnityEngine;

public class InGameFailed : MonoBehaviour {

	public Animation	m_failAnim;

	private Action		m_failFunc;

	public void FailedAnim(Action func = null)
	{
		NGUITools.SetActive(gameObject,true);

		m_failFunc	= func;
		m_failAnim.PlayQueued(m_failAnim.clip.name,QueueMode.PlayNow);
		StopCoroutine("WaitFunc");
		StartCoroutine("WaitFunc", m_failAnim.clip.length);
	}

	private IEnumerator WaitFunc(float t)
	{
		yield return new WaitForSeconds(t);

		if (m_failFunc != null)
			m_failFunc();

		NGUITools.SetActive(gameObject,false);
	}
}

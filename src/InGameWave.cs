/*
 * Plays the wave clear or wave ready animation, then after the clip's length hides both and tells
 * WaveMgr which one ended.
 */
using System.Collections;
using System.Collections.Generic;
using ZenriMex;
using UnityEngine;

public class InGameWave : MonoBehaviour
{
	public Animation m_waveClear;

	public Animation m_waveReady;

	public UISprite m_readyNumber;

	private bool m_bClear;

	public InGameWave()
	{
	}

	private void Awake()
	{
		this.init();
	}

	private void init()
	{
		NGUITools.SetActive(this.m_waveClear.gameObject, false);
		NGUITools.SetActive(this.m_waveReady.gameObject, false);
	}

	public void WaveClear()
	{
		this.m_bClear = true;
		this.init();
		NGUITools.SetActive(this.m_waveClear.gameObject, true);
		this.m_waveClear.Play(this.m_waveClear.clip.name);
		// Stopping the timer by name first leaves only one pending, so a new clear or ready
		// replaces the earlier callback.
		base.StopCoroutine("ClearFunc");
		base.StartCoroutine("ClearFunc", this.m_waveClear.clip.length);
	}

	public void WaveReady(int round)
	{
		this.m_bClear = false;
		this.init();
		// The sprite name is "Round0" followed by the number; for example, round 3 gives
		// "Round03".
		string text = "Round0" + round;
		this.m_readyNumber.spriteName = text;
		NGUITools.SetActive(this.m_waveReady.gameObject, true);
		this.m_waveReady.Play(this.m_waveReady.clip.name);
		base.StopCoroutine("ClearFunc");
		base.StartCoroutine("ClearFunc", this.m_waveReady.clip.length);
	}

	private IEnumerator ClearFunc(float time)
	{
		yield return new WaitForSeconds(time);
		this.init();
		if (this.m_bClear)
		{
			WaveMgr.Instance.EndClear();
		}
		else
		{
			WaveMgr.Instance.EndReady();
		}
		yield break;
	}
}

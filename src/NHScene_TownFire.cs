/*
 * Starts a coroutine from Start that waits for NHLevelTransaction to report idle loading, then
 * attaches town UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class NHScene_TownFire : NHScene_Town3D 
{
	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	void Start () 
	{
		StartCoroutine(Initialize());
	}

	IEnumerator Initialize()
	{
		// Yielding null re-checks the flag on the next frame until loading is idle.
		while (!NHLevelTransaction.Instance.IsLoadingIdle)
		{
			yield return null;
		}

		yield return StartCoroutine(AttachTownUI());
	}
}

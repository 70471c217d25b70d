/*
 * Once Start runs, polls loading state each frame and, when idle, runs the base class's
 * AttachTownUI coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class NHScene_TownLight : NHScene_Town3D 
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
		while (!NHLevelTransaction.Instance.IsLoadingIdle)
		{
			yield return null;
		}
		
		// Nested StartCoroutine makes Initialize finish only after AttachTownUI has finished.
		yield return StartCoroutine(AttachTownUI());
	}
}

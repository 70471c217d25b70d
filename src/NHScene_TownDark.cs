/*
 * Waits until level loading goes idle after Start, then runs the inherited AttachTownUI coroutine
 * to completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class NHScene_TownDark : NHScene_Town3D 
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
		// Checks once per frame, so AttachTownUI cannot begin while loading is busy.
		while (!NHLevelTransaction.Instance.IsLoadingIdle)
		{
			yield return null;
		}
		
		yield return StartCoroutine(AttachTownUI());
	}
}

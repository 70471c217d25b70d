/*
 * Runs Start's Initialize coroutine, which waits for idle level loading before awaiting the
 * inherited AttachTownUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class NHScene_TownWind : NHScene_Town3D 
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
		// If loading never goes idle, this loop keeps yielding and AttachTownUI is never called.
		while (!NHLevelTransaction.Instance.IsLoadingIdle)
		{
			yield return null;
		}
		
		yield return StartCoroutine(AttachTownUI());
	}
}

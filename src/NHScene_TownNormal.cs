/*
 * Defers town UI attachment from Start until NHLevelTransaction.Instance reports IsLoadingIdle,
 * checking once per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class NHScene_TownNormal : NHScene_Town3D 
{
	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	void Start () 
	{
		// Start runs after every Awake, so the base setup in Awake has already run.
		StartCoroutine(Initialize());
	}

	IEnumerator Initialize()
	{
		while (!NHLevelTransaction.Instance.IsLoadingIdle)
		{
			yield return null;
		}

		yield return StartCoroutine(AttachTownUI());
	}
}

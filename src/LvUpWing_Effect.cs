/*
 * Adds the wing effect under the target and gives its active child objects the target's layer, so
 * both share one layer.
 */
using UnityEngine;

public class LvUpWing_Effect : MonoBehaviour {

	public GameObject Effect_Wing;
	public Transform Effect_Target;

	public void WingEffect_Enable()
	{
		GameObject Wing = NGUITools.AddChild(Effect_Target.gameObject, Effect_Wing) as GameObject;
		foreach (Transform temp in Wing.GetComponentsInChildren<Transform>())temp.gameObject.layer = Effect_Target.gameObject.layer;
	}
}

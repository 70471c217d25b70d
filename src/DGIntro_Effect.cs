/*
 * Spawns the intro effect at the target, then unparents it so it stops following it.
 */
using UnityEngine;

public class DGIntro_Effect : MonoBehaviour {

	public Transform Intro_Target;
	public GameObject Intro_Effect;

	public void SetEffectEnable ()
	{
		GameObject obj = NGUITools.AddChild(Intro_Target.gameObject, Intro_Effect) as GameObject;
		obj.transform.parent = null;
	}
}

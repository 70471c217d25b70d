/*
 * Hides the renderer at Start, then a coroutine shows it and plays any animation after waitTime
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class FX_DelayTime : MonoBehaviour {
	public float waitTime = 1.0f;
	
	void Start () {
		// Without a renderer nothing is hidden and the coroutine never starts, so the animation is
		// not played either.
		if (this.renderer != null)
		{
			renderer.enabled = false;	
			StartCoroutine(WaitAndShow(waitTime));
		}
	}
	
	IEnumerator WaitAndShow(float waitTimeInc) {
		yield return new WaitForSeconds(waitTimeInc);
		// turn back on
		if (this.renderer != null)
			renderer.enabled = true; 
		if (this.animation != null)
			animation.Play();
	}
}

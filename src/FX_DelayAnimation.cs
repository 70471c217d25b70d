/*
 * On each enable, waits one frame, stops the animation, then plays it again after delayTime
 * seconds.
 */
using UnityEngine;
using System.Collections;

class FX_DelayAnimation : MonoBehaviour {
	public float delayTime = 0;
	
	void OnEnable () {
		StartCoroutine(DOAnim());
	}
	
	IEnumerator DOAnim () {
		yield return 0;
		animation.Stop();
		yield return new WaitForSeconds(delayTime);
		
		animation.Play();
	}
}

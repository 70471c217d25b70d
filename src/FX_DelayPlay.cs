/*
 * Hides the renderer at Start, then Update shows it again once more than waitTime seconds of game
 * time have passed since Start.
 */
using UnityEngine;
using System.Collections;

public class FX_DelayPlay : MonoBehaviour {
	public float waitTime = 1.0f;
	
	private float startTime;
	
	void Start ()
	{
		renderer.enabled = false; 
		startTime = Time.time;
	}
	
	void Update () {
		if (Time.time > startTime + waitTime) { 
			renderer.enabled = true; 
		}
		
	}
	
	IEnumerator WaitAndShow() {
		yield return new WaitForSeconds(waitTime);
		// turn back on
		renderer.enabled = true; 
	}
}

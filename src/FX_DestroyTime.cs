/*
 * Each enable schedules a return of this object to EffectPool DelayTime seconds later, unless
 * SetIgnoreDestroy was called before that moment.
 */
using UnityEngine;
using System.Collections;

class FX_DestroyTime : MonoBehaviour {
	public float DelayTime = 0;
	private bool m_bIgnoreDestroy = false;
	
	void OnEnable () {
		StartCoroutine("DelayDestroy", DelayTime);
	}

	/// <summary>
	/// The flag is never cleared here, so once it is set, every later enable also skips the
	/// restore.
	/// </summary>
	public void SetIgnoreDestroy()
	{
		m_bIgnoreDestroy = true;
	}
	
	IEnumerator DelayDestroy (float delayTime) {
		yield return new WaitForSeconds(delayTime);
		
		if (m_bIgnoreDestroy == false)
			EffectPool.Restore(gameObject);            	
	}
}

/*
 * Exposes through a static flag whether the attack button is held, for other code to poll. A
 * release clears the flag only after 0.1 seconds, so even a short tap reads as held for that long,
 * and pressing again cancels a pending clear.
 */
using UnityEngine;
using System.Collections;

public class AttackBtn : MonoBehaviour 
{
	//====================================================================================================
	//	Member Data
	//====================================================================================================
	static bool m_bDown = false;
	public static bool IsDownAttackBtn
	{
		get { return m_bDown; }
	}
	
	
	//====================================================================================================
	//	Initialize
	//====================================================================================================
	void Start () 
	{
		// Resets the shared flag whenever a button starts.
		m_bDown = false;
	}
	
	
	//====================================================================================================
	//	Callback Function
	//====================================================================================================
	void OnPress(bool isDown)
	{
		if( isDown )
		{
			StopCoroutine("SetFalse");
			m_bDown = isDown;
		}
		else
		{
			StartCoroutine("SetFalse");
		}
	}
	
	IEnumerator SetFalse()
	{
		yield return new WaitForSeconds(0.1f);
		m_bDown = false;
	}
}

/*
 * Fades the renderer's material color between its starting color and m_Color in steps that shorten
 * over time, then puts the starting color back. OnEnable or SetFlicker raise m_bFlicker, and
 * Update then starts DoFlicker once. Each DoFlicker step restarts ColorLerp with a duration of a
 * tenth of the remaining time.
 */
using UnityEngine;
using System.Collections;

public class Flicker : MonoBehaviour
{
	public float m_FlickerTime;
	public Color m_Color;
	
	private float m_RemainTime;
	private bool m_bFlicker;
	
	private Color m_OldColor;
	private bool m_bOldColor;
	
	void Start()
	{
		// The starting color is saved here so DoFlicker can restore it at the end.
		m_OldColor = renderer.material.color;
		
		OnEnable();
	}
	
	void OnEnable()
	{
		m_RemainTime = m_FlickerTime;
		m_bFlicker = true;
	}
	
	public void SetFlicker(bool bFlicker)
	{
		m_bFlicker = true;
		m_bOldColor = false;
		m_RemainTime = m_FlickerTime;
	}
	
	void Update()
	{
		if(m_bFlicker == true)
		{
			m_bFlicker = false;
			StartCoroutine("DoFlicker");		
		}
	}
	
	IEnumerator DoFlicker() 
	{
		float timeFactor = 0f;
		
		while( true ) 
		{	
			m_RemainTime -= timeFactor;
			
			if(m_bOldColor == true)
			{
				StopCoroutine("ColorLerp");
				StartCoroutine("ColorLerp", m_RemainTime * 0.1f);
			}
			else
			{
				StopCoroutine("ColorLerp");
				StartCoroutine("ColorLerp", m_RemainTime * 0.1f);
			}
			
			if(m_RemainTime <= 0.1f)
			{
				StopCoroutine("DoFlicker");
				
				renderer.material.color = m_OldColor;
			}
				
			
			// With m_FlickerTime 10, the waits run 1, 0.9, 0.81 and so on, and remaining time
			// drops by a tenth each step until it reaches 0.1 or less.
			timeFactor = m_RemainTime * 0.1f;
			
			yield return new WaitForSeconds(timeFactor);
		}
	}
	
	IEnumerator ColorLerp(float time) 
	{
		float passTime = 0;
		while( true )
		{
			// Color.Lerp clamps its fraction at 1, so the color holds once time has passed, until
			// the next step stops this loop.
			passTime += Time.deltaTime;
			
			if(m_bOldColor == true)
				renderer.material.color = Color.Lerp(m_OldColor, m_Color, passTime / time);
			else
				renderer.material.color = Color.Lerp(m_Color, m_OldColor, passTime / time);
			
			yield return null;
		}
	}
}

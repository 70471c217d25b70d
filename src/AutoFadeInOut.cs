/*
 * Pulses the _TintColor alpha of the renderer's material between m_MinAlpha and m_MaxAlpha at one
 * unit per second; with 0.25 and 0.5, each half of the cycle takes 0.25 seconds. SetDelete lowers
 * the minimum to 0, so the object destroys itself when the alpha next falls to 0.
 */
using UnityEngine;

public class AutoFadeInOut : MonoBehaviour 
{
	public float m_MaxAlpha = 0.5f;
	public float m_MinAlpha = 0.25f;
	
	private bool  m_bFadeIn;
	private bool  m_bDelete;
	private Color m_Color;
	
	void Start ()
	{
		if( renderer )
		{
			m_Color = renderer.material.GetColor("_TintColor");
		}
		
		m_Color.a = m_MinAlpha;
		m_bFadeIn = false;
		m_bDelete = false;
	}

	void Update ()
	{
		// m_bFadeIn true means the alpha is falling.
		if( m_bFadeIn )
		{
			m_Color.a -= Time.deltaTime;
			if( m_Color.a <= m_MinAlpha)
			{
				if( m_bDelete )
				{
					// Destroy takes effect at frame end, so the color below is still applied this
					// frame.
					Destroy( gameObject );
				}
				
				m_Color.a = m_MinAlpha;
				m_bFadeIn = false;
			}
		}
		else
		{
			m_Color.a += Time.deltaTime;
			
			if( m_Color.a >= m_MaxAlpha )
			{
				m_Color.a = m_MaxAlpha;
				m_bFadeIn = true;
			}
		}
		
		renderer.material.SetColor("_TintColor", m_Color);
	}
	
	public void SetDelete()
	{
		if( m_bDelete )
			return;
		
		m_bDelete = true;
		m_MinAlpha = 0f;
	}
}

using UnityEngine;

/// <summary>
/// Effect timer: GetTime is the game time since Start; before Start it is off and reads 0.
/// </summary>
public class FX_Timer
{
	bool m_bEnable = false;
	float m_StartTime = 0f;

	public void Start()
	{
		m_bEnable = true;
		m_StartTime = Time.time;
	}

	public bool IsEnable()
	{
		return m_bEnable;
	}

	public float GetTime()
	{
		if (!m_bEnable)
			return 0f;

		return Time.time - m_StartTime;
	}
}

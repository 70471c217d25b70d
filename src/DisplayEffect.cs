using UnityEngine;

/// <summary>
/// Full-screen summon beam effect on the camera. SetData starts it (the camera switches the object
/// on first); it plays its animation and switches itself off after its duration.
/// </summary>
public class DisplayEffect : MonoBehaviour
{
	/// <summary>Seconds the effect stays on.</summary>
	public float duration = 1.5f;

	float m_EndTime = 0f;

	public void SetData()
	{
		m_EndTime = Time.time + duration;

		if (animation != null)
			animation.Play();
	}

	void Update()
	{
		if (Time.time >= m_EndTime)
			gameObject.SetActive(false);
	}
}

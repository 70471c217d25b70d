/*
 * In Awake, scales the local y once by camera pixel height over 720. A 1080-pixel camera turns y
 * 100 into 150; x and z are unchanged.
 */
using UnityEngine;

public class CommonSmoothAnchor : MonoBehaviour {
	public Camera m_Camera;

	void Awake()
	{
		float rX = (float)m_Camera.pixelWidth;
		float rY = (float)m_Camera.pixelHeight;

		float ratioX = (float)rX / 1280.0f;
		float ratioY = (float)rY / 720.0f;

		gameObject.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y * ratioY, this.transform.localPosition.z);
	}
}

/*
 * Spins the object at per-axis speeds in degrees per second and restores its starting local
 * rotation whenever it is enabled again.
 */
using UnityEngine;

class FX_Rotate : MonoBehaviour {
	
	public float rotationSpeedX = 90f;
	public float rotationSpeedY;
	public float rotationSpeedZ;
	
	public Vector3 rotationVector;
	
	private Quaternion m_OldRot;
	private bool m_HasOldRot;
	
	void Start () {
		m_OldRot = transform.localRotation;
		m_HasOldRot = true;
	}
	
	/// <summary>
	/// The first enable runs before Start, so nothing is restored then; later enables reset the
	/// rotation saved in Start.
	/// </summary>
	void OnEnable() {
		if (m_HasOldRot)
			transform.localRotation = m_OldRot;
	}
	
	void Update () {
		rotationVector.x = rotationSpeedX;
		rotationVector.y = rotationSpeedY;
		rotationVector.z = rotationSpeedZ;
		
		transform.Rotate(rotationVector * Time.deltaTime);
	}
}

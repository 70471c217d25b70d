/*
 * Places the main camera in one of two modes. With a target, it follows that character from a
 * fixed offset. Otherwise, once PvP has started, it eases its x position toward the look point and
 * its field of view toward a value widened by how far the tracked length has grown. SetMoveValue
 * supplies that length and the look point.
 */
using UnityEngine;

public class PvpCamera : MonoBehaviour
{
	public DisplayEffect m_DisplayEffect;
	public float rotateYAxis;
	public float rotateXAxis;
	[HideInInspector]
	public Transform m_Trans;
	
	public CharacterControl target;
	public Vector3 targetOffsetVec;
	
	public Vector3 originPos;
	public Vector3 m_LookAtVec;
	public float nowDistance;

	private float m_BaseFOV;
	private float m_NowFOV;
	
	private float m_BaseLength;
	private float m_NowLength;
	private float m_OldLookAtZ;

	[HideInInspector]
	public bool m_bTargetDisappear;
	
	void Awake()
	{
		m_BaseLength = 0f;
		m_bTargetDisappear = true;
		m_Trans = transform;
		m_OldLookAtZ = m_LookAtVec.z;
		m_BaseFOV = Camera.main.fieldOfView;
		m_NowFOV = m_BaseFOV;
	}
	
	void LateUpdate()
	{
		if (target != null)
		{
			Camera.main.fieldOfView = m_BaseFOV;
			Vector3 pos = target.myTransform.position;
			pos += new Vector3(0, nowDistance, nowDistance);
			m_Trans.position = pos;
			m_Trans.LookAt(target.myTransform.position);
			// The offset is added after LookAt, so it shifts the camera without changing where it
			// points.
			m_Trans.position += targetOffsetVec;
		}
		else
		{
			if (PvpMgr.Instance.IsStartPvp == false)
				return;

			// Steps are 0.1 per frame, not scaled by time, and snap to the goal once within 0.1.
			if (originPos.x > m_LookAtVec.x)
			{
				if (Mathf.Abs(originPos.x - m_LookAtVec.x) > 0.1f)
				{
					originPos.x -= 0.1f;
				}
				else
					originPos.x = m_LookAtVec.x;
			}
			
			else if (originPos.x < m_LookAtVec.x)
			{
				if (Mathf.Abs(originPos.x - m_LookAtVec.x) > 0.1f)
				{
					originPos.x += 0.1f;
				}
				else
					originPos.x = m_LookAtVec.x;
			}

			float OriginValue = 0;
			if (m_NowLength == m_BaseLength || m_BaseLength == 0)
			{
				OriginValue = m_BaseFOV;
			}
			else
			{
				// The field of view grows 0.3 per unit of length over the base, with a floor of 4:
				// base FOV 40, base length 10 and length 20 give 43.
				OriginValue = (m_NowLength - m_BaseLength) * 0.3f + m_BaseFOV;

				if (OriginValue < 4)
				{
					OriginValue = 4;
				}
			}


			if (OriginValue > m_NowFOV)
			{
				if (Mathf.Abs(OriginValue - m_NowFOV) > 0.1f)
				{
					m_NowFOV += 0.1f;
				}
				else
					m_NowFOV = OriginValue;
			}
			else if (OriginValue < m_NowFOV)
			{
				if (Mathf.Abs(OriginValue - m_NowFOV) > 0.1f)
				{
					m_NowFOV -= 0.1f;
				}
				else
					m_NowFOV = OriginValue;
			}

			Camera.main.fieldOfView = m_NowFOV;
			m_Trans.position = originPos;

			m_LookAtVec.x = originPos.x;
			m_Trans.LookAt(m_LookAtVec);
		}
	}
	
	public void SetMoveValue(float length, Vector3 targetVec)
	{
		// Zero means no base has been set yet, so the first nonzero length becomes the base.
		if (m_BaseLength == 0)
		{
			m_BaseLength = length;
		}
		
		m_NowLength = length;
		m_LookAtVec = targetVec;
		m_LookAtVec.z += m_OldLookAtZ;
	}
}

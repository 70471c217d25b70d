/*
 * Moves the object along a projectile arc in local space: each frame it computes the position for
 * the current flight time and translates by the change since the previous frame. Sideways drift
 * and a speed offset are rolled again on each enable, from ranges saved in Awake.
 */
using UnityEngine;

public class FX_Parabolic_Motion : MonoBehaviour {
	public float m_Speed = 10;
	public float m_ShootAngle =60;
	public float m_ShootAngleRndVal = 60;
	public float m_SpeedRndVal = 0;
	public float m_Gravity =9.80665f;
	public float m_RunTime=0;

	public float m_rndRotVal=0;

	private float m_Startime=0;
	private Vector3 m_StarPos = Vector3.zero;
	private float m_rndRotRange=0;
	private float m_SpeedRndRange=0;

	void Awake()
	{
		// The inspector values become plus/minus ranges, and the public fields are then reused to
		// hold the rolled values.
		m_rndRotRange = m_rndRotVal;
		m_SpeedRndRange = m_SpeedRndVal;
	}

	void OnEnable()
	{
		m_Startime=0;
		m_StarPos = Vector3.zero;
		m_rndRotVal = Random.Range(-m_rndRotRange,m_rndRotRange);
		m_SpeedRndVal = Random.Range(-m_SpeedRndRange,m_SpeedRndRange);
	}
	
	// Update is called once per frame
	void Update () {
		// Motion stops once the arc has dropped more than 1 unit below its start height.
		if(m_StarPos.y<-1)
			return;
				
		float Calc_Bullet_Angle = (m_ShootAngle+m_ShootAngleRndVal) * Mathf.Deg2Rad;		
		Vector3 prevPos = m_StarPos;
		// Speed 10 at a total of 90 degrees and t = 1 gives y = 10 - 4.90 = 5.10 and z = 0.
		m_StarPos.y = (m_Speed+m_SpeedRndVal) *m_Startime* Mathf.Sin(Calc_Bullet_Angle)- (0.5f * m_Gravity * m_Startime*m_Startime);
	    m_StarPos.z = -(m_Speed+m_SpeedRndVal) *m_Startime* Mathf.Cos(Calc_Bullet_Angle);
		m_StarPos.x =m_rndRotVal *m_Startime;
        
		transform.Translate(m_StarPos.x-prevPos.x,m_StarPos.y-prevPos.y,m_StarPos.z-prevPos.z);
	
		// m_RunTime scales flight time; at its default of 0, time stays 0 and the object does not
		// move.
		m_Startime += Time.deltaTime * m_RunTime;
	}
}

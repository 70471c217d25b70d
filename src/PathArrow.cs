/*
 * A single path arrow that sits on an actor and points along a path toward the nearest enemy or,
 * failing that, the current gate. Every 0.5 s a coroutine requests a Seeker path when the goal is
 * more than 9 units away. OnPathComplete stores the path length and a waypoint beyond 9 units as
 * the heading. Update follows the actor, turns toward that waypoint and shows the arrow only for
 * paths of 13 or more. LateUpdate uses the same 13 limit to ease the camera distance and fog out
 * toward 65, or back to their saved values. SetFog disables that easing and applies fog once.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;



public class PathArrow:MonoBehaviour
{
	private static PathArrow m_PathArrow;
	/// <summary>
	/// Awake overwrites m_PathArrow, so the most recently awakened arrow is the instance.
	/// </summary>
	public static PathArrow instance { get { return m_PathArrow; } }
	
	Vector3		m_TargetPos		= Vector3.zero;
	Seeker		m_Seeker;
	Renderer	m_Renderer;
	
	Actor		m_MomActor;
	bool		m_bActive;
	
	/// <summary>
	/// Reset to 0 when the goal is within 9 units or the arrow is activated. The 13 threshold in
	/// Update and LateUpdate reads it.
	/// </summary>
	float		m_TotalLength;
	
	private CameraControl m_CameraControl;
	bool	m_bCameraUpdate = true;
	float m_OldCamDistance;
	
	bool	m_bRender;
	
	/// <summary>
	/// Overrides the fog values captured in Start, which LateUpdate and FogSetting use as their
	/// reference.
	/// </summary>
	public float fogStartDis{	set{ m_OldFogStartDis = value;}}
	public float fogEndDis{	set{ m_OldFogEnddis = value;}}
	
	public bool bRender
	{
		set 
		{ 
			m_bRender = value;
			// Applies at once, but while active Update hides the renderer again for paths under
			// 13.
			m_Renderer.enabled = m_bRender;			
		}
	}
	
	public bool CameraUpdate{ set { m_bCameraUpdate = value; }}

	float m_OldFogStartDis = 0;
	float m_OldFogEnddis = 0;
	public bool bFogSet{	set{m_bFogSet = value;}}
	bool m_bFogSet;
	
	Transform	m_Trans	= null;
	
	void	Awake()
	{
		m_PathArrow	= this;
		
		m_Seeker		= GetComponent<Seeker>();
		m_Renderer		= GetComponentInChildren<Renderer>();		
		m_Renderer.enabled	= false;

		m_Trans			= transform;
	}
	
	
	void Start()
	{
		if(m_CameraControl == null)
		{
			m_CameraControl = Camera.main.GetComponent<CameraControl>();
			m_OldCamDistance = m_CameraControl.originalDistance;
		}
		StartCoroutine("SetYPos");
		
		m_OldFogEnddis = RenderSettings.fogEndDistance;
		m_OldFogStartDis = RenderSettings.fogStartDistance;
	}
	
	IEnumerator	SetYPos()
	{
		while(true)
		{
			// Every second, the arrow is snapped onto the surface below it, 0.03 above the hit
			// point. The ray starts 5 units up so ground slightly above the arrow is still hit.
			yield return new WaitForSeconds(1);
			
			LayerMask	mask = (LayerMask)256;
				
			if(mask != (LayerMask)0)
			{
				RaycastHit	hit;
				
				if(Physics.Raycast(m_Trans.position + Vector3.up * 5.0f, Vector3.down, out hit, float.PositiveInfinity, mask))
				{
					Vector3	pos	= m_Trans.position;
					pos.y		= hit.point.y + 0.03f;
					
					m_Trans.position	= pos;
				}		
			}
		}		
	}
	
	public void DistanceDefault(float speed)
	{		
		if(m_CameraControl.nowDistance < 65)
		{
			// Raises the camera distance by 50 per second scaled by speed, clamped to 65; nothing
			// changes once it is 65 or more.
			m_CameraControl.nowDistance += 50 * Time.deltaTime * speed;
			if(m_CameraControl.nowDistance > 65)
				m_CameraControl.nowDistance = 65;		
		}
	}

	public void SetFog( bool bZoom )
	{
		// Stops LateUpdate's easing so the fog set below is not overwritten on the next frame.
		m_bCameraUpdate = false;
		StartCoroutine( FogSetting( bZoom ) );
	}
	
	System.Collections.IEnumerator FogSetting( bool bZoom )
	{
		while(true)
		{
			// Waits frame by frame until fog setting is enabled and a camera distance has been
			// captured, then applies once and exits.
			if( m_bFogSet && m_OldCamDistance != 0 )
			{
				if( bZoom )
				{
					// Example: saved fog start 60 and camera distance 45 give 60 - (65 - 45) = 40
					// when zoomed.
					RenderSettings.fogStartDistance = m_OldFogStartDis - (65 - m_OldCamDistance);
					RenderSettings.fogEndDistance = m_OldFogEnddis - (65 - m_OldCamDistance);
				}
				else
				{
					RenderSettings.fogStartDistance = m_OldFogStartDis;
					RenderSettings.fogEndDistance = m_OldFogEnddis;
				}
				break;
			}
			yield return null;
		}
	}
	
	void	LateUpdate()
	{
		if(m_bCameraUpdate)
		{
			// Long paths zoom out: the camera and both fog distances grow 50 per second, the
			// camera is capped at 65, and the fog is capped at its saved values.
			if(m_TotalLength > 13.0f)
			{		
				if(m_CameraControl.nowDistance < 65)
				{
					m_CameraControl.nowDistance += 50 * Time.deltaTime;
					RenderSettings.fogStartDistance += 50 * Time.deltaTime;
					RenderSettings.fogEndDistance += 50 * Time.deltaTime;
			
					if(m_CameraControl.nowDistance > 65)
						m_CameraControl.nowDistance = 65;
			
					if(RenderSettings.fogStartDistance > m_OldFogStartDis)
						RenderSettings.fogStartDistance = m_OldFogStartDis;
					if(RenderSettings.fogEndDistance > m_OldFogEnddis)
						RenderSettings.fogEndDistance = m_OldFogEnddis;
				}
				else
				{
					RenderSettings.fogStartDistance = m_OldFogStartDis;
					RenderSettings.fogEndDistance = m_OldFogEnddis;
				}
				
			}
			else
			{
				// Short paths zoom back in toward the saved camera distance. The fog floor is the
				// saved fog minus (65 minus the saved camera distance), the same value SetFog uses
				// when zoomed.
				if(m_CameraControl.nowDistance > m_OldCamDistance)
				{
					m_CameraControl.nowDistance -= 50 * Time.deltaTime;
					RenderSettings.fogStartDistance -= 50 * Time.deltaTime;
					RenderSettings.fogEndDistance -= 50 * Time.deltaTime;
		
					if(m_CameraControl.nowDistance < m_OldCamDistance)
						m_CameraControl.nowDistance = m_OldCamDistance;
				
				
					if(RenderSettings.fogStartDistance < m_OldFogStartDis - (65 - m_OldCamDistance))
						RenderSettings.fogStartDistance = m_OldFogStartDis - (65 - m_OldCamDistance);
				
					if(RenderSettings.fogEndDistance < m_OldFogEnddis - (65 - m_OldCamDistance))
						RenderSettings.fogEndDistance = m_OldFogEnddis - (65 - m_OldCamDistance);
					
				}
				else
				{
					RenderSettings.fogStartDistance = m_OldFogStartDis - (65 - m_OldCamDistance);
					RenderSettings.fogEndDistance = m_OldFogEnddis - (65 - m_OldCamDistance);
				}
			}
		}	
	}
	
	void	Update()
	{
		if(m_bActive == true)
		{
			if(m_MomActor != null)
			{
				m_Trans.position	= m_MomActor.myTransform.position;
			}
		
			// Vector3.zero means no waypoint has been received yet, so the arrow keeps its
			// rotation.
			if(m_TargetPos != Vector3.zero)
			{
				Vector3	dir	= m_TargetPos - m_Trans.position;
				dir.y		= 0;
				
				Quaternion	q		= m_Trans.rotation;
				Quaternion	dirq	= Quaternion.LookRotation(dir);
				
				// Turns 5 × fixedDeltaTime of the way toward the heading each frame. Pitch and
				// roll are then zeroed so only yaw remains.
				q	= Quaternion.Slerp(q, dirq, 5 * Time.fixedDeltaTime);
				
				Vector3	angle	= q.eulerAngles;
				angle.z			= 0;
				angle.x			= 0;
				
				q	= Quaternion.Euler(angle);
				
				m_Trans.rotation	= q;			
			}
			
			if(m_TotalLength < 13.0f)
			{
				m_Renderer.enabled = false;
			}
			else
			{
				if(m_bRender == true)
				{
					m_Renderer.enabled = true;
				}				
			}
		}
	}
	
	public void	ActiveArrow(Actor MomActor, bool bRender)
	{
		m_bActive			= true;
		
		m_TotalLength = 0;
		m_MomActor			= MomActor;
		
		// Both the renderer and m_bRender are set here; Update later hides the arrow while the
		// path is under 13.
		m_Renderer.enabled	= bRender;
		m_bRender = bRender;
		
		m_Trans.position	= MomActor.myTransform.position;
		
		// Started by name with the actor as argument, so DeActiveArrow can stop it by the same
		// name.
		StartCoroutine("ArrowPathFinding", MomActor);
	}
	
	public void	DeActiveArrow()
	{
		m_bActive			= false;
		
		m_Renderer.enabled	= false;
				
		m_MomActor			= null;
		
		StopCoroutine("ArrowPathFinding");
	}
	
	IEnumerator	ArrowPathFinding(Actor MomActor)
	{
		while(true)
		{
			Vector3	TargetPos	= Vector3.zero;
			Actor TargetActor = null;
			// Nearest enemy first. Without one, the gate is the goal, or the arrow's own position
			// while the gate is closed, which falls into the 9-unit branch and zeroes the length.
			TargetActor = MomActor.FindActorByDistance(eTargetType.Enemy, true);
			if(TargetActor != null)
			{
				TargetPos	= TargetActor.myTransform.position;
			}
			else
			{
				TargetPos = DungeonMgr.curGatePos;
				if( !DungeonMgr.IsGateOpened() ) // 게이트가 닫혀 있으면 무조건 현재 위치
				{
					TargetPos = m_Trans.position;
				}
			}
			
			// Paths are requested only for goals more than 9 units away; nearer goals just zero
			// the length so the arrow hides.
			if(Vector3.Distance(TargetPos, m_Trans.position) > 9.0f)
			{
				m_Seeker.StartPath(m_Trans.position, TargetPos, OnPathComplete);
			}
			else
			{
				m_TotalLength = 0;
			}
			
			yield return new WaitForSeconds(0.5f);
		}		
	}
	
	void	OnPathComplete(Pathfinding.Path _p)
	{
		Pathfinding.ABPath	p	= _p as Pathfinding.ABPath;
		Pathfinding.Path	prev	= null;

		if (prev != null) prev.Release (this);
		prev = p;
		// Claiming keeps the pooled path in use while its length and waypoints are read.
		p.Claim (this);

		// Path couldn't be calculated of some reason
		if (p.error)
		{
			return;
		}

		m_TotalLength = p.GetTotalLength();
		// Picks the first waypoint more than 9 units from the arrow as the heading. If none is
		// that far, the previous heading is kept.
		for(int i=0;i<p.vectorPath.Count;++i)
		{
			if(Vector3.Distance(m_Trans.position, p.vectorPath[i]) > 9.0f)
			{
				m_TargetPos	= p.vectorPath[i];
				break;
			}
		}
		
		prev.Release (this);
	}
}

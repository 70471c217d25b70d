/*
 * Drives an agent along A* paths through the local-avoidance RVOController. A SetTarget call asks
 * the Seeker for a path, OnPathComplete stores its points and skips those already passed while the
 * request was pending, and FixedUpdate steers toward the current waypoint each physics step until
 * arrival or timeout. bMakePath allows one outstanding request at a time, and controller.locked
 * marks a stopped agent: StopMoving sets it, and the target and direct-move methods clear it.
 * While locked, Update and SetWalkablePos pull an airborne agent back onto the nearest graph point
 * of the area recorded by ResetAreaID.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Pathfinding;
using Pathfinding.RVO;

[RequireComponent (typeof(RVOController))]
[RequireComponent (typeof(Seeker))]
[RequireComponent (typeof(FunnelModifier))]

public class ArdorRVOController : MonoBehaviour
{
	//====================================================================================================
	//	Member Data
	//====================================================================================================
	[HideInInspector]
	public Vector3 CenterPosition		
	{
		// World position of the agent's center: the transform position plus the controller's local
		// center offset.
		get{ return m_MyTransform.position + controller.center; }
	}
	private Vector3 m_vMoveDir = Vector3.zero;
	/// <summary>
	/// Sample spacing and skip radius used by OnPathComplete to drop waypoints passed while the
	/// path was pending; samples sit moveNextDist * 0.6 apart.
	/// </summary>
	public float moveNextDist = 1;
	public int turningSpeed = 5;
	
	public OnTargetReached fnTargetReached;
	private Vector3 targetDirection = Vector3.zero;
	private Vector3 RVOdir = Vector3.zero;
	
	private bool bInterpolation = true;
	/// <summary>
	/// Seconds since interpolation was turned off; Update turns it back on past 0.5.
	/// </summary>
	float InterplolatinSwapDelta = 0;
	/// <summary>
	/// Estimated seconds to reach the current waypoint (distance / maxSpeed); together with
	/// m_PathUseDueTime, the elapsed time, it drives the stuck timeout in FixedUpdate.
	/// </summary>
	private float m_PathUseTime = 0;
	private float m_PathUseDueTime = 0;
	/// <summary>
	/// Target of the last completed path; SetTargetPos ignores targets within 0.5 of it, and zero
	/// means none.
	/// </summary>
	private Vector3 m_OldTargetPos = Vector3.zero;
	private int currentWaypoint = 0;
	private List<Vector3> vectorPath;
	/// <summary>
	/// True while a path request is outstanding; blocks further requests until the answer arrives,
	/// StopMoving runs, or one second of real time passes.
	/// </summary>
	private bool bMakePath = false;
	private Path path;
	private Vector3 m_FindingTargetPos = Vector3.zero;
	private float m_BaseSpeed = 4;
	private float m_AddSpeed = 0;
	private Seeker seeker;
	private RVOController controller;
	private Transform m_MyTransform;
	private float MakePathTime = 0.0f;
	/// <summary>
	/// Final point of the current path, used for the 0.5 arrival test; StopMoving sets it back to
	/// zero.
	/// </summary>
	private Vector3 m_LastVectorPos = Vector3.zero;
	/// <summary>
	/// Set by SetTargetForDirectMove; makes OnPathComplete keep only the path's final point.
	/// </summary>
	private bool m_bMoveDirect = false;
	
	public float Speed
	{
		get {return controller.maxSpeed; }
	}
	
	public float baseSpeed 
	{
		get { return m_BaseSpeed; }
	}
	
	public float realSpeed
	{
		// Unclamped sum, so it can differ from Speed after AddSpeed clamped maxSpeed or SetSpeed
		// overrode it.
		get { return m_BaseSpeed + m_AddSpeed; }
	}
	public Vector3 MoveDirection
	{
		get { return m_vMoveDir; }
	}
	
	public bool isOnGround
	{
		get { return controller.m_bOnGround; }
	}
	
	public delegate void OnTargetReached();
	
	NNConstraint			m_nnConstraint = NNConstraint.Default;
	
	private bool bSetNearestPos = false;
	/// <summary>
	/// Graph area of the node nearest the agent when the last target was set; it constrains the
	/// snapping lookups.
	/// </summary>
	private uint m_CurAreadID = 0;
	public uint CurAreaID
	{
		get { return m_CurAreadID; }
	}
	
	public Vector3 LocalCenterPos
	{
		get { return controller.center; }
	}
	
	public RVOController Rvo
	{
		get { return controller; }
	}
	
	public float Radius
	{
		get
		{
			if( controller == null )
				return 0f;
			return controller.radius;
		}
		set
		{
			if( controller != null )
				controller.radius = value;
		}
	}
	
	public int MaxNeighbours
	{
		get { return controller.maxNeighbours; }
		set { controller.maxNeighbours = value; }
	}
	
	//====================================================================================================
	//	Initialize
	//====================================================================================================
	void Awake ()
	{
		// The controller's configured maxSpeed becomes the base speed that UnDoSpeed restores.
		m_MyTransform = transform;
		seeker = GetComponent<Seeker>();
		controller = GetComponent<RVOController> ();
		m_BaseSpeed = controller.maxSpeed;
		m_AddSpeed = 0;
	}
	
	void Start()
	{
		
	}
	
	public bool isMoveDirect 
	{
		get { return m_bMoveDirect; }
	}
	
	public void Teleport( Vector3 pos )
	{
		// Moves both the RVO agent and the transform so they agree on the new position.
		controller.Teleport( pos );
		m_MyTransform.position = pos;
	}
	
	public void IterPolationOff()
	{
		bInterpolation = false;
		controller.SetIterPolation( false );
		InterplolatinSwapDelta = 0;
	}
	
	//====================================================================================================
	//	Update Function
	//====================================================================================================
	void Update()
	{
		// Counts the 0.5-second window after IterPolationOff before interpolation resumes.
		if( !bInterpolation )
		{
			InterplolatinSwapDelta += Time.deltaTime;
			if( InterplolatinSwapDelta > 0.5 )
			{
				bInterpolation = true;
				controller.SetIterPolation( true );
			}
		}
		
		// A request left unanswered for over a second of real time is given up, so new targets are
		// accepted again.
		if( bMakePath && Time.realtimeSinceStartup - MakePathTime > 1.0f )
		{
			bMakePath = false;
		}
		// Starts SetWalkablePos once per stretch of being locked with interpolation on and nonzero
		// speed; bSetNearestPos is cleared as soon as any condition fails, so the next stretch
		// starts it again.
		if( controller.locked && bInterpolation && controller.maxSpeed != 0.0f )
		{
			if( !bSetNearestPos )
			{
				StopCoroutine("SetWalkablePos");
				StartCoroutine( "SetWalkablePos" );
				bSetNearestPos = true;
			}
		} else {
			bSetNearestPos = false;
		}
	}
	
	
	IEnumerator SetWalkablePos()
	{
		// After 0.3 seconds, an agent the controller reports as off the ground is snapped to the
		// nearest point in its recorded area, but only if that point is non-zero and under 10
		// units away.
		yield return new WaitForSeconds(0.3f);
		if( !controller.m_bOnGround )
		{
			m_nnConstraint.area = (int)m_CurAreadID;
			NNInfo Info = AstarPath.active.GetNearest(m_MyTransform.position, m_nnConstraint );
			if( Info.clampedPosition != Vector3.zero && Vector3.Distance(m_MyTransform.position, Info.clampedPosition) < 10.0f )
			{
				controller.Teleport( Info.clampedPosition );
			}
		}
	}

	public void FixedUpdate ()
	{
		if( controller.locked )
			return;
		// Faces the direction the avoidance solver actually moves in, not the path direction.
		targetDirection = controller.velocity;
		if( targetDirection != Vector3.zero )
			RotateTowards( targetDirection );

		RVOdir = Vector3.zero;
		Vector3 curPos = m_MyTransform.position;
		
		// Arrival is either running out of waypoints or being within 0.5 of the final path point;
		// both stop movement and fire the callback. With no path yet (asked, not answered) the last
		// point is StopMoving's zero, no point to arrive at.
		if (vectorPath != null && (currentWaypoint >= vectorPath.Count || Vector3.Distance(m_MyTransform.position, m_LastVectorPos) <= 0.5f ))
		{
			StopMoving();
			if (fnTargetReached != null )
			{
				fnTargetReached.Invoke();
			}
			return;
		}
		
		// Nothing to follow, for instance while a path request is still pending.
		if( vectorPath == null || vectorPath.Count == 0 )
		{
			return;
		}
		
		Vector3 dir = vectorPath[currentWaypoint];
		// Waypoints are compared at the agent's own height, so only horizontal distance counts.
		dir.y = curPos.y;
		
		// Skips every waypoint already within 1 unit and re-estimates the time to the next one;
		// once the index reaches Count, dir stays at the last point and the next step's arrival
		// test stops the agent.
		while (Vector3.Distance (curPos, dir) < 1.0f && currentWaypoint != vectorPath.Count)
		{
			currentWaypoint++;
			if( currentWaypoint < vectorPath.Count )
			{
				dir = vectorPath[currentWaypoint];
				dir.y = curPos.y;
			}

			m_PathUseTime = Vector3.Distance( curPos, dir ) / controller.maxSpeed;
			m_PathUseDueTime = 0f;
		}
				
		// The offset to the waypoint times maxSpeed is handed to Move, so the requested velocity
		// scales with the remaining distance; for example, 2 units away at maxSpeed 4 asks for 8.
		RVOdir = dir - curPos;
		float mag = RVOdir.magnitude;
		
		if( mag > 0.0f )
		{
			m_vMoveDir = RVOdir;
			RVOdir *= controller.maxSpeed;
			controller.Move( RVOdir );
		}
		
		// If the agent spends 0.5 seconds longer than estimated on a waypoint it stops and reports
		// arrival; for example, 3 units at speed 4 is estimated at 0.75 s, so it gives up after
		// 1.25 s.
		m_PathUseDueTime += Time.fixedDeltaTime;
		if( m_PathUseDueTime > m_PathUseTime + 0.5f )
		{
			StopMoving();
			if (fnTargetReached != null )
			{
				fnTargetReached.Invoke();
			}
		}
	}

	//====================================================================================================
	//	Path Finding Interface
	//====================================================================================================	
	private void OnPathComplete (Path _p)
	{
		// Clears the pending flag first, so a new request can be issued even when this answer is
		// dropped.
		bMakePath = false;
		// A path asked for before the controller was stopped (locked) is not taken up.
		if( controller.locked )
			return;
		// The target is recorded only for answers that are taken up, and it is what SetTargetPos
		// compares new targets against.
		m_OldTargetPos = m_FindingTargetPos;
		ABPath p = _p as ABPath;
		
		// Keeps the pooled path object claimed while its vectorPath is in use and releases the
		// previous one.
		if( path != null )
			path.Release(this);
		path = p;
		p.Claim(this);
		// A failed search leaves the agent unlocked with no path, so FixedUpdate steers nowhere
		// until a new target is set.
		if( p.error )
		{
			currentWaypoint = 0;
			vectorPath = null;
			return;
		}

		// Dist is how far the agent moved horizontally between the request and now.
		Vector3 Start = p.originalStartPoint;
		Vector3 End = m_MyTransform.position;

		Start.y = End.y;		
		
		float Dist = ( End - Start).magnitude;
		
		currentWaypoint = 0;
		
		// Direct moves drop all but the final point, so the agent heads straight for the target.
		if( m_bMoveDirect && p.vectorPath.Count > 1 )
		{
			p.vectorPath.RemoveRange(0, p.vectorPath.Count - 1);
		}
		
		vectorPath = p.vectorPath;
		m_LastVectorPos = p.vectorPath[ p.vectorPath.Count - 1 ];
		
		Vector3 localDirection;
		
		// Determiner point.    
		float UseStep = 0f;
		
		Vector3 InterPolationPos;
		
		// Walks sample points from the request's start toward the current position, moveNextDist *
		// 0.6 apart, advancing currentWaypoint past every point within moveNextDist of a sample.
		// The decrement before the do-loop makes each sample re-test the current waypoint. The
		// loop runs at least once, even for Dist 0; moveNextDist 1 and Dist 1.5 give samples at 0,
		// 0.6 and 1.2. The index stops at the last point, and the timing estimate comes from the
		// final sample.
		while( UseStep <= Dist )
		{
			currentWaypoint--;
			InterPolationPos = Start + (End - Start).normalized * UseStep;

			do 
			{
				currentWaypoint++;
				localDirection = vectorPath[currentWaypoint];
				localDirection.y = InterPolationPos.y;;
			}
			while( (InterPolationPos - localDirection).sqrMagnitude < moveNextDist*moveNextDist && currentWaypoint != vectorPath.Count - 1 );

			m_PathUseTime = Vector3.Distance( InterPolationPos, localDirection ) / controller.maxSpeed;
			m_PathUseDueTime = 0f;

			UseStep += moveNextDist * 0.6f;
		}
	}
	
	//====================================================================================================
	//	Control Function
	//====================================================================================================
	public void RotateTowards( Vector3 dir )
	{
		Quaternion targetRotation = m_MyTransform.rotation;
		Quaternion lookRotation = Quaternion.LookRotation(dir);
		
		// Turns a fraction of the remaining angle each step (5 * 0.02 = 0.1 of it at a 50 Hz
		// physics rate), then keeps only yaw so the agent stays upright.
		targetRotation = Quaternion.Slerp( targetRotation, lookRotation, turningSpeed * Time.fixedDeltaTime );
		
		Vector3 euler = targetRotation.eulerAngles;
		euler.z = 0;
		euler.x = 0;
		
		targetRotation = Quaternion.Euler(euler);
		
		m_MyTransform.rotation = targetRotation;
	}
	
	public void InitOldTargetPos()
	{
		// Lets the next SetTargetPos through even for a target near the previous one.
		m_OldTargetPos = Vector3.zero;
	}
	
	public bool SetTargetPos ( Vector3 Pos )
	{
		// Returns true when a request was issued. It returns false while one is pending, without a
		// seeker, or when Pos is within 0.5 of the last completed target; for example, an old
		// target (10,0,10) and a new (10,0,10.3) is skipped.
		if( !bMakePath && seeker != null )
		{
			if( m_OldTargetPos == Vector3.zero || Vector3.Distance( Pos, m_OldTargetPos ) > 0.5f )
			{
				// Unlocking here lets FixedUpdate steer once the path arrives.
				controller.locked = false;
				bMakePath = true;
				MakePathTime = Time.realtimeSinceStartup;
				Path p = seeker.StartPath (m_MyTransform.position, Pos, OnPathComplete);
				if( p == null || p.error || seeker == null )
				{
					bMakePath = false;
				}
				m_FindingTargetPos = Pos;
				m_bMoveDirect = false;
				ResetAreaID();
				return true;
			}
		}
		return false;
	}
	
	public bool SetTargetPosNoneCheck ( Vector3 Pos )
	{
		// Same as SetTargetPos but without the 0.5 distance filter.
		if( !bMakePath && seeker != null )
		{
			controller.locked = false;
			bMakePath = true;
			MakePathTime = Time.realtimeSinceStartup;
			Path p = seeker.StartPath (m_MyTransform.position, Pos, OnPathComplete);
			if( p == null || p.error || seeker == null )
			{
				bMakePath = false;
			}
			m_FindingTargetPos = Pos;
			m_bMoveDirect = false;
			ResetAreaID();
			return true;
		}
		return false;
	}
	
	public bool SetTargetForDirectMove( Vector3 Pos )
	{
		if( !bMakePath && seeker != null )
		{
			controller.locked = false;
			bMakePath = true;
			MakePathTime = Time.realtimeSinceStartup;
			Path p = seeker.StartPath (m_MyTransform.position, Pos, OnPathComplete);
			if( p == null || p.error || seeker == null )
			{
				bMakePath = false;
			}
			m_FindingTargetPos = Pos;
			// Only difference from SetTargetPosNoneCheck: OnPathComplete keeps just the final
			// point.
			m_bMoveDirect = true;
			ResetAreaID();
			return true;
		}
		return false;
	}
	
	void ResetAreaID()
	{
		// The area comes from the nearest node under the default constraint; if no node is found,
		// the previous area stays.
		NNInfo info = AstarPath.active.GetNearest( m_MyTransform.position, NNConstraint.Default );
		if (info.node != null)
		{
			m_CurAreadID = info.node.Area;
		}
	}
	
	public void StopMoving()
	{
		// Clears the path, locks the controller and forgets the old and last targets, so the next
		// SetTargetPos is not filtered. It then snaps the agent to the nearest point of its area
		// under the same non-zero, under-10-units rule as SetWalkablePos.
		vectorPath = null;
		
		if( controller != null )
		{
			vectorPath = null;
			controller.StopMoving();
			m_vMoveDir = Vector3.zero;
			bMakePath = false;
			controller.locked = true;
			m_OldTargetPos = Vector3.zero;
			m_LastVectorPos = Vector3.zero;
			
			m_nnConstraint.area = (int)m_CurAreadID;
			NNInfo Info = AstarPath.active.GetNearest(m_MyTransform.position, m_nnConstraint );
			
			if( Info.clampedPosition != Vector3.zero && Vector3.Distance( m_MyTransform.position, Info.clampedPosition ) < 10f )
			{
				controller.Teleport( Info.clampedPosition );
			}
		}
	}
	
	public void AddSpeed( float addSpeed )
	{
		// m_AddSpeed accumulates unclamped while maxSpeed is clamped to 0..30; base 4 plus 30 sets
		// maxSpeed to 30 while realSpeed reports 34.
		m_AddSpeed += addSpeed;
		controller.maxSpeed = m_BaseSpeed + m_AddSpeed;
		if( controller.maxSpeed < 0 )
			controller.maxSpeed = 0;
		if( controller.maxSpeed > 30f )
			controller.maxSpeed = 30f;
	}
	
	public void SetSpeed( float Speed, float KeepTime )
	{
		// A positive KeepTime schedules UnDoSpeed, which restores the base speed and so drops any
		// AddSpeed bonus; each call starts its own timer.
		if( KeepTime > 0 )
			StartCoroutine( UnDoSpeed( KeepTime ) );
		controller.maxSpeed = Speed;
	}
	
	
	IEnumerator UnDoSpeed( float KeepTime )
	{
		yield return new WaitForSeconds( KeepTime );
		controller.maxSpeed = m_BaseSpeed;
	}
	
	
	//====================================================================================================
	//	Control Function  - Non Path Finding
	//====================================================================================================
	public bool MoveToNonePathFind( Vector3 MoveTargetPos )
	{
		// Moves straight at full speed toward the target only when the node nearest to it is
		// walkable; otherwise it sends a zero move and clears the move direction. It also returns
		// false when the target equals the current position.
		NNInfo Info = AstarPath.active.GetNearest(MoveTargetPos);
		if( Info.node.Walkable )
		{
			Vector3 dir = MoveTargetPos - m_MyTransform.position;
			dir.Normalize();
			float mag = dir.magnitude;
			if( mag > 0.0f )
			{
				m_vMoveDir = dir;
				dir *= controller.maxSpeed;
				controller.locked = false;
				controller.Move( dir );
				return true;
			}
		} else {
			controller.Move( Vector3.zero );
			m_vMoveDir = Vector3.zero;
		}
		return false;
	}
	
	public void MoveToDir( Vector3 Dir )
	{
		// Dir is scaled by maxSpeed, so a unit vector means full speed; a zero Dir sends a zero
		// move without unlocking the controller.
		if( Dir != Vector3.zero )
		{
			float mag = Dir.magnitude;
			if( mag > 0.0f )
			{
				Dir *= controller.maxSpeed;
				controller.locked = false;
				controller.Move( Dir );
			}
		} else {
			controller.Move( Dir );
		}
	}
}

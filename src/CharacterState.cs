/*
 * Base for character states. It provides empty virtual hooks for subclasses, shortcuts to the
 * owning CharacterControl's move target, carrot picker and D-pad, a default OnTargetReached that
 * returns to Idle, and two input helpers. ScreenPointToRay casts a ray from the pointer, and
 * UpdateDPadTargetPos turns the D-pad into one of eight directions with a move target half a unit
 * away.
 */
using UnityEngine;
using System.Text;
using ZenriMex;

public class CharacterState : ActorState {
	protected bool m_bPlayedAnim = false;
	protected float oldMoveTime;
	protected float Delatime;
	protected float moveDelay = 0.5f;
	protected Vector3 OldMovePos = Vector3.zero;
	protected StringBuilder strBuilder = new StringBuilder();

	protected Vector3 m_MoveDir = Vector3.zero;
	
	protected CharacterControl m_Control{
		// Null when the owning actor is not a CharacterControl.
		get{ return m_MomActor as CharacterControl; }
	}
	
	protected Vector3 m_MoveTargetPos {
		get{ return m_Control.m_MoveTargetPos; }
	}
	protected CarrotPicker  m_CarrotPicker{
		get{ return m_Control.carrotpicker; }
	}
	
	protected DynamicDpad m_Dpad{
		get{ return m_Control.Dpad; }
	}
	
	public override void InitState (eActorStateID oldState)
	{
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void OnHit()
	{
	}
	
	public override void OnDestroy (eActorStateID changingState)
	{
	}
	
	public override eActorStateID GetStateID ()
	{
		return eActorStateID.None;
	}

	public virtual void OnTrigerEnter(Actor EnterActor)
	{
	}

	public virtual void ChaUserControlUpdate()
	{
	}
	
	public override void SendStateSync()
	{
	}
	
	public virtual void OnTargetReached()
	{
		m_Control.ChangeState(eActorStateID.Idle);
	}

	protected RaycastHit ScreenPointToRay(bool bOnlyGround = false)
	{
		Ray ray =  Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit = new RaycastHit ();
		int mask;
		if(bOnlyGround == false)
		{
			mask = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Obstacle");
		}
		else
		{
			mask = 1 << LayerMask.NameToLayer("Default") | 1<< LayerMask.NameToLayer("Obstacle") | 1 <<LayerMask.NameToLayer("Enemy");
		}
		// The listed layers are inverted, so the ray hits everything except them; passing true
		// also skips the Enemy layer. With no hit, the default RaycastHit has a null collider,
		// which callers check.
		mask = ~mask;
		Physics.Raycast (ray, out hit, Mathf.Infinity, mask);
		
		return hit;
	}
	protected void UpdateDPadTargetPos()
	{
		if(m_Control.isMine == false)
		{
			return;
		}
		
		if(m_Dpad != null && m_Dpad.HasTouch && m_Dpad.Axes != Vector2.zero)
		{
			float angle = 0.0f;
			angle = Vector2.Angle(new Vector2(0,1), m_Dpad.Axes);
			// Vector2.Angle is unsigned, from 0 to 180 off straight up, so left-side input is
			// mirrored to give a clockwise angle from 0 to 360; e.g. axes (-1, 0) give 90, which
			// becomes 270.
			if(m_Dpad.X < 0)
				angle = 360 - angle;
			
			angle = m_Control.m_MainCamera.rotateYAxis + angle;
			
			
			
			if(angle < 0)
			{
				angle = 360 + angle;
			}
			if(angle > 360)
			{
				angle -= 360;
			}
			
			Vector3 moveDir = new Vector3(0, 0, 0); //최종 방향
			
			// The angle falls into eight 45-degree sectors centred on the axes and diagonals; e.g.
			// a camera yaw of 30 with input straight up gives 30, which lands in the +x +z sector.
			if(angle <= 22.5 || angle > 337.5)
			{
				moveDir.z = 1.0f;
			}
			else if(angle > 22.5 && angle <= 67.5)
			{
				moveDir.x = 1.0f;
				moveDir.z = 1.0f;
			}
			else if(angle > 67.5 && angle <=112.5)
			{
				moveDir.x = 1.0f;
			}
			else if(angle > 112.5 && angle <= 157.5)
			{
				moveDir.x = 1.0f;
				moveDir.z = -1.0f;
			}
			else if(angle > 157.5 && angle <= 202.5)
			{
				moveDir.z = -1.0f;
			}
			else if(angle > 202.5 && angle <= 247.5)
			{
				moveDir.x = -1.0f;
				moveDir.z = -1.0f;
			}
			else if(angle > 247.5 && angle <= 292.5)
			{
				moveDir.x = -1.0f;
			}
			else if(angle > 292.5 && angle <= 337.5)
			{
				moveDir.x = -1.0f;
				moveDir.z = 1.0f;
			}
			
			m_MoveDir = moveDir;
			
			if(moveDir != Vector3.zero)
			{
				// Diagonal directions are not normalized, so their target lies about 0.71 units
				// away rather than 0.5.
				m_Control.m_MoveTargetPos = m_Control.myTransform.position + (moveDir * 0.5f);
			}
		}
	}
}

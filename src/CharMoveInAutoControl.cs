/*
 * Puts the character into picking control while it walks to a chosen point, and hands control back
 * to auto mode when the target is reached or the state is left.
 */
using UnityEngine;

public class CharMoveInAutoControl : CharMoveState
{
	public CharMoveInAutoControl () : base ()
	{
	}
	
	public override eActorStateID GetStateID ()
	{
		return eActorStateID.MoveInAutoControl;
	}
	
	public override void InitState (eActorStateID oldState)
	{
		base.InitState (oldState);
		m_Control.m_CurControlMode = ControlMode.Picking;
	}
	public override void OnTargetReached ()
	{
		m_Control.m_CurControlMode = ControlMode.Auto;
		base.OnTargetReached ();
	}
	public override void OnDestroy(eActorStateID changingState)
	{
		m_Control.m_CurControlMode = ControlMode.Auto;
		base.OnDestroy(changingState);
	}
}

/*
 * Runs one AI-driven attack: it picks an animation and lunges once, then reports FinishAction and
 * sets m_bEnd when the animation has played out or the target is missing or dead.
 */
using UnityEngine;

public class FSMFighterAttackState : CharAttackState 
{
#region member variables

	protected bool		m_bEnd;

#endregion member variables
	
#region Constructor & Destructor
	
	public FSMFighterAttackState() : base() {}
	
#endregion Constructor & Destructor
	
	
	public override eActorStateID GetStateID ()
	{
		return eActorStateID.FSMNormallAttack;
	}

	public override void ChaUserControlUpdate() 
	{
		PlayAttackAnim();
	}
	
	public override void OnTargetReached() 
	{
	}
	
	public override void InitState(eActorStateID oldState)
	{
		base.InitState (oldState);

		m_bEnd = false;
	}	

	protected override void PlayAttackAnim() 
	{
		if(m_bEnd)
		return;

		if ( ! m_bReqAttack )
		{
			if(m_Control.m_ActionTarget == null || m_Control.m_ActionTarget.CurStateID == eActorStateID.Die)
			{
				m_Control.ai.FinishAction ();
				m_bEnd = true;
				return;
			}
			
			// Next(0,2) yields 0 or 1, picking one of two attack variants.
			PlayAttackAnim ((byte)m_AttackRandom.Next(0,2));
			AttackMotionMoveFoward ();
			m_bReqAttack = true;
		}

		if ( ! m_Control.isPlayAnim && m_bPlayedAnim)
		{
			m_Control.ai.FinishAction ();
			m_bEnd = true;
		}

		if(Actor.Distance(m_Control, m_Control.m_ActionTarget) <= 0.5f )
		m_Control.rvoController.StopMoving();
	}
}

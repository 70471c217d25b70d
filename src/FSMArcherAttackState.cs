/*
 * AI-driven archer attack that plays one attack and then reports back to the AI. Every exit path
 * calls ai.FinishAction and sets m_bEnd, after which PlayAttackAnim does nothing until InitState
 * clears the flag. The attack is driven from ChaUserControlUpdate, and target-reached events are
 * ignored.
 */
using UnityEngine;
using System;
using ZenriMex;
using ProtoData;

public class FSMArcherAttackState : ArcherAttackState
{
	protected bool m_bEnd = false;
	public FSMArcherAttackState() : base() {}
	
	public override eActorStateID GetStateID()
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
		base.InitState(oldState);
		m_bEnd = false;
	}
	
	protected override void PlayAttackAnim()
	{
		if(m_bEnd) return;
		
		//攻击流程
		if(!m_bReqAttack)
		{
		  	// A missing or dead target ends the action at once, without attacking.
		  	if (m_Control.m_ActionTarget == null || 
				m_Control.m_ActionTarget.CurStateID == eActorStateID.Die)
			{
				m_Control.ai.FinishAction();
				m_bEnd = true;
				return ;
			}			
			else if (TargetPriority.instance == null)
			{
			 	//警告:由于仇恨在Update,故执行到这边的时候如果武将被怪攻击时,会将m_ActionTarget直接设定为怪物的对象
			  	Actor target = m_Control.FindEnemyByDistance();
				if (target != null) 
				{
					// A provocation or forced target is never replaced. The range check uses the
					// current m_ActionTarget, and an out-of-range target ends the action instead
					// of attacking.
					if (m_Control.m_ProvocationTarget == null && m_Control.m_ForcedTarget == null) {
						m_Control.m_ActionTarget = target;
					}
					float distance = Actor.Distance(m_Control, m_Control.m_ActionTarget);
					if (distance > m_Control.attackDistance)
					{
						m_Control.ai.FinishAction();
						m_bEnd = true;					
						return;
					}						
				}					
			}			
			
			//3段连续攻击 
			PlayAttackAnim((byte)m_AttackRandom.Next(0, 2));
						
			if (m_Control.PlayAnimationName.Contains("Attack_D"))
			{
				if(m_Control.PlayAnimationName.Contains("Arrow"))
					AttackMotionMoveBack(2f);
				else
					AttackMotionMoveBack(3f);			
			}
			
			m_bReqAttack = true;			
		}
		else //attack anim end
		{				
			// The action finishes once the attack animation stops playing.
			if(!m_Control.isPlayAnim)
			{
				m_Control.ai.FinishAction();
				m_bEnd = true;
			}			
		}
	}
}

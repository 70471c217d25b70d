/*
 * Keeps a fighter rooted while still fighting. On entry it stops any AI, hides the marker and
 * clears the target; each update takes the nearest enemy and either hands off to a skill state or
 * plays a basic attack within attack distance. A new attack or skill is tried only after the last
 * animation ends, which clears m_bReqAttack.
 */
using UnityEngine;

public class FighterUnmovableState : FSMFighterAttackState
{
	/// <summary>
	/// Skills are allowed when an AI was stopped on entry, or in full auto hunt outside PVP.
	/// </summary>
	bool 	m_bEnableSkill;

	eUseSkillType m_eUseSkillType;
	public FighterUnmovableState() : base() {}
	
	public override eActorStateID GetStateID ()
	{
		return eActorStateID.Unmovable;
	}
	
	public override void ChaUserControlUpdate() {}
	
	public override void InitState (eActorStateID oldState)
	{
		base.InitState (oldState);

		if(m_CarrotPicker != null)
		m_CarrotPicker.HideCarrot();

		m_Control.m_ActionTarget = null;
		m_bEnableSkill = false;
		m_eUseSkillType = eUseSkillType.UST_None;
		m_Control.PlayAnimationByName(m_Control.MakeAnimName(eActorStateID.Move), true);
			
		if(m_Control.ai != null)
		{
			m_Control.ai.FinishAction();
			m_Control.ai.StopAI(true);
			m_bEnableSkill = true;
		}

		if( ZenriMex.ZenriMexMgr.gameOpenType != ZenriMex.eGameOpenType.PVP && GameMgr.Instance.m_AutoHunt == ZenriMex.eAutoMode.AUTOMODE_FULL_AUTO) 
		m_bEnableSkill = true;
	}
	
	public override void Update ()
	{
		if (!m_bReqAttack)
		{
			if (m_Control.isMine)
			CheckTargetInSight();
			
			if (m_Control.m_ActionTarget != null ) 
			{
				if (m_eUseSkillType != eUseSkillType.UST_None)
				{
					if (m_Control.isMine )
					{
						// Summon and immediate summon share FSMSkill; summon generation and all
						// other skill types get their own states.
						if (m_eUseSkillType == eUseSkillType.UST_Summon || m_eUseSkillType == eUseSkillType.UST_SummonNow)
							m_Control.ChangeState(eActorStateID.FSMSkill);
						else if (m_eUseSkillType == eUseSkillType.UST_SummonGen)
							m_Control.ChangeState(eActorStateID.FSMSummonGen);
						else
							m_Control.ChangeState(eActorStateID.FSMOwnSkill);
					}
					m_bReqAttack = true;
				}
				else if(!m_bReqAttack)
				{
					PlayAttackAnim ((byte)m_AttackRandom.Next(0,2));
					m_bReqAttack = true;
				}
			} 
			else
			m_Control.PlayAnimationByName(m_Control.MakeAnimName(eActorStateID.Move), true);

		}

		if (!m_Control.isPlayAnim && m_bPlayedAnim) 
		{
			m_bReqAttack = false;
			m_bPlayedAnim = false;
		}
	}

	protected void CheckTargetInSight ()
	{		
		if( ! m_bEnableSkill && ZenriMex.ZenriMexMgr.gameOpenType != ZenriMex.eGameOpenType.PVP && GameMgr.Instance.m_AutoHunt == ZenriMex.eAutoMode.AUTOMODE_FULL_AUTO)
		m_bEnableSkill = true;

		Actor findEnemy = m_Control.FindEnemyByDistance();
		if (findEnemy != null)
		{
			if(m_bEnableSkill)
			m_eUseSkillType = m_Control.MySkillMgr.CheckSkillInUnmovableState(findEnemy);

			if (m_eUseSkillType == eUseSkillType.UST_None)
			{
				float dist = Actor.Distance(m_Control, findEnemy);
				// With no usable skill, an enemy beyond attack distance is dropped, so the fighter
				// swings only at enemies it can reach.
				if ( dist <= m_Control.attackDistance )
				{
					m_Control.m_ActionTarget = findEnemy;
				}
				else
				{
					m_Control.m_ActionTarget = null;
				}
			}
			else
			{
				m_Control.m_ActionTarget = findEnemy;
			}
			
		}
		else
		{
			m_Control.m_ActionTarget = null;
		}

		// The target uid, or 0 when none, is sent on every call, even when unchanged.
		m_Control.Send ((ushort)ZenriMex.eActorSRFC.SetTarget, (ZenriMex.Target)0, (m_Control.m_ActionTarget != null) ? m_Control.m_ActionTarget.uid : 0);
	}	
}

/*
 * Keeps an archer rooted in place while it still picks targets and attacks. InitState clears the
 * target and loops the move animation. When an AI is attached, or full auto-hunt is on outside
 * PVP, it stops the AI and allows skills. Each Update, the owning client runs CheckTargetInSight
 * to choose a target and a skill type. It then either switches to a skill state or plays a random
 * basic attack, stepping back for Attack_D motions. m_bReqAttack allows one attack at a time and
 * is released once the animation stops after m_bPlayedAnim was set.
 */
using UnityEngine;
using System;
using ZenriMex;

public class ArcherUnmovableState : FSMArcherAttackState
{
    /// <summary>
    /// Decides whether CheckTargetInSight may ask the skill manager for a skill; it is reset to
    /// false on every entry and is only ever switched on afterwards.
    /// </summary>
    protected bool m_bEnableSkill = false;
    /// <summary>
    /// Skill picked by the last skill check, where UST_None means a basic attack; it is refreshed
    /// only while skills are enabled and an enemy is found, so a previous pick stays until then.
    /// </summary>
    protected eUseSkillType m_eUseSkillType;

	public ArcherUnmovableState ()
	{
	}

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Unmovable;
    }

    /// <summary>
    /// Overridden empty so no per-frame user control runs here; all target choice happens in
    /// Update.
    /// </summary>
    public override void ChaUserControlUpdate()
    {
    }

    public override void InitState(eActorStateID oldState)
    {
        base.InitState(oldState);
        // The ground-pick marker is hidden because no move destination applies while rooted.
        if (m_CarrotPicker != null)
            m_CarrotPicker.HideCarrot();
        // Cleared so the first Update has to choose a target anew through CheckTargetInSight.
        m_Control.m_ActionTarget = null;

        m_bEnableSkill = false;

        m_eUseSkillType = eUseSkillType.UST_None;

        // The looping move animation serves as the pose while there is nothing in range.
        m_Control.PlayAnimationByName(m_Control.MakeAnimName(eActorStateID.Move), true);

        // With an AI attached, its current action is finished and the AI is stopped so it no
        // longer drives the actor, and skills are allowed.
        if (m_Control.ai != null)
        {
            m_Control.ai.FinishAction();
            m_Control.ai.StopAI(true);

            m_bEnableSkill = true;
        }

        // Full auto-hunt outside PVP also allows skills even without an AI.
        if(ZenriMexMgr.gameOpenType != eGameOpenType.PVP && GameMgr.Instance.m_AutoHunt == eAutoMode.AUTOMODE_FULL_AUTO)
            m_bEnableSkill = true;
    }

    public override void Update()
    {
        // Nothing new starts until m_bReqAttack is cleared by the finished-animation check at the
        // end.
        if (this.m_bReqAttack == false)
        {
            // Only the owning client chooses targets; CheckTargetInSight broadcasts the result to
            // the other clients.
            if( m_Control.isMine )
            {
                CheckTargetInSight();
            }

            //공격할 놈이 있으면.. 공격 한다.
            if (m_Control.m_ActionTarget != null)
            {
                // A skill pick wins over a basic attack; only the owner changes state, but
                // m_bReqAttack is set either way so no basic attack starts this frame.
                if (m_eUseSkillType != eUseSkillType.UST_None)
                {
                    if (m_Control.isMine)
                    {
                        // Summon and SummonNow go to FSMSkill, SummonGen goes to FSMSummonGen, and
                        // any other skill type goes to FSMOwnSkill.
                        if (m_eUseSkillType == eUseSkillType.UST_Summon || m_eUseSkillType == eUseSkillType.UST_SummonNow)
                        {
                            m_Control.ChangeState(eActorStateID.FSMSkill);
                        }
                        else if (m_eUseSkillType == eUseSkillType.UST_SummonGen)
                        {
                            m_Control.ChangeState(eActorStateID.FSMSummonGen);
                        }
                        else
                        {
                            m_Control.ChangeState(eActorStateID.FSMOwnSkill);
                        }
                    }

                    m_bReqAttack = true;
                }
                else if (m_bReqAttack == false)
                {
                    // Next(0, 2) has an exclusive upper bound, so the variant is 0 or 1.
                    PlayAttackAnim((byte)m_AttackRandom.Next(0, 2));

                    // Attack_D animations step the archer back, with argument 2 for the Arrow
                    // variant and 3 for the others.
                    if(m_Control.PlayAnimationName.Contains("Attack_D"))
                    {
                        if (m_Control.PlayAnimationName.Contains("Arrow"))
                        {
                            AttackMotionMoveBack(2);
                        }
                        else
                        {
                            AttackMotionMoveBack(3);
                        }
                    }
                        

                    m_bReqAttack = true;
                }
            }
            else
                m_Control.PlayAnimationByName(m_Control.MakeAnimName(eActorStateID.Move), true);
        }
        
        // Frees the attack gate once a started animation has finished playing.
        if (m_Control.isPlayAnim == false && m_bPlayedAnim == true)
        {
            m_bReqAttack = false;
            m_bPlayedAnim = false;
        }
    }
    
    protected void CheckTargetInSight()
    {
        // Skills can also become allowed mid-state if full auto-hunt is switched on after entry.
        if( m_bEnableSkill == false )
        {
            if(ZenriMexMgr.gameOpenType != eGameOpenType.PVP && GameMgr.Instance.m_AutoHunt == eAutoMode.AUTOMODE_FULL_AUTO)
                    m_bEnableSkill = true;
        }

        Actor findEnemy = m_Control.FindEnemyByDistance();
        if (findEnemy != null)
        {
            if (m_bEnableSkill)
            {
                // Asks the skill manager which skill, if any, to use on the nearest enemy.
                m_eUseSkillType = m_Control.MySkillMgr.CheckSkillInUnmovableState(findEnemy);
            }

            // Without a skill, the enemy becomes the target only within attackDistance; with
            // attackDistance 5 and the enemy at 7, the target stays null and Update keeps the move
            // loop.
            if (m_eUseSkillType == eUseSkillType.UST_None)
            {
                float dist = Actor.Distance(m_Control, findEnemy);
                if (dist <= m_Control.attackDistance)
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
                // A skill pick keeps the enemy as target whatever its distance.
                m_Control.m_ActionTarget = findEnemy;
            }
        }
        else
            m_Control.m_ActionTarget = null;

        // Sent on every call, carrying uid 0 when there is no target.
        m_Control.Send((ushort)eActorSRFC.SetTarget, Target.Others, new object[] { (m_Control.m_ActionTarget != null) ? m_Control.m_ActionTarget.uid : 0 });
    }
}

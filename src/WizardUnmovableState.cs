/*
 * Keeps a caster rooted in place while it still picks targets and attacks, using the same flow as
 * the archer version. InitState runs the caster attack setup, clears the target, loops the move
 * animation and allows skills when an AI is attached or full auto-hunt is on outside PVP.
 * ChaUserControlUpdate is empty, so the base single-swing logic never runs. Update drives
 * everything on its own: target choice, a switch to a skill state, or a basic swing with camera
 * zoom and shake. m_bReqAttack is released after the animation stops following a played swing.
 */
using UnityEngine;
using System;
using ZenriMex;

public class WizardUnmovableState : FSMWizardAttackState
{
    /// <summary>
    /// Decides whether CheckTargetInSight may ask for a skill; it is cleared on entry and only ever
    /// switched on afterwards.
    /// </summary>
    protected bool m_bEnableSkill = false;
    protected eUseSkillType m_eUseSkillType;

	public WizardUnmovableState ()
	{
	}

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Unmovable;
    }

    /// <summary>
    /// Empty, so FSMWizardAttackState's PlayAttackAnim with its AI calls and m_bEnd is never used
    /// here.
    /// </summary>
    public override void ChaUserControlUpdate()
    {
    }

    public override void InitState(eActorStateID oldState)
    {
        // Runs the caster setup, which saves MaxNeighbours, boosts speed and clears m_bEnd.
        base.InitState(oldState);

        if (m_CarrotPicker != null)
            m_CarrotPicker.HideCarrot();
        m_Control.m_ActionTarget = null;

        m_bEnableSkill = false;
        m_eUseSkillType = eUseSkillType.UST_None;
        m_Control.PlayAnimationByName(m_Control.MakeAnimName(eActorStateID.Move), true);

        // With an AI attached, its action is finished and the AI is stopped so it does not drive
        // the actor, and skills are allowed.
        if (m_Control.ai != null)
        {
            m_Control.ai.FinishAction();
            m_Control.ai.StopAI(true);

            m_bEnableSkill = true;
        }

        if(ZenriMexMgr.gameOpenType != eGameOpenType.PVP && GameMgr.Instance.m_AutoHunt == eAutoMode.AUTOMODE_FULL_AUTO)
            m_bEnableSkill = true;
    }

    public override void Update()
    {
        // One skill or swing at a time; the gate is released at the end of Update.
        if (this.m_bReqAttack == false)
        {
            if( m_Control.isMine )
            {
                // Only the owner chooses targets; the choice is broadcast to the other clients.
                CheckTargetInSight();
            }

            //공격할 놈이 있으면.. 공격 한다.
            if (m_Control.m_ActionTarget != null)
            {
                // A skill pick takes priority, and m_bReqAttack is set even on clients that do not
                // change state.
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
                    // Random variant 0 or 1; this calls the byte overload directly, bypassing the
                    // state's own PlayAttackAnim.
                    PlayAttackAnim((byte)m_AttackRandom.Next(0, 2));

                    //줌 및 쉐이크 이벤트 실행..
                    if (m_Control.isMine && m_Control.ai == null)
                    {
                        // Same zoom and shake as the caster attack, for Attack_D_01 and
                        // Attack_D_02 on the player's own actor.
                        if (m_Control.PlayAnimationName.Contains("Attack_D_01"))
                        {
                            SingletonUtil<CameraMgr>.Instance.EventZoom(new object[] { 0.9f, 7.5f, false });
                            SingletonUtil<CameraMgr>.Instance.EventShakeStandard(1, 1f, 0.9f);
                        }
                        else if (m_Control.PlayAnimationName.Contains("Attack_D_02"))
                        {
                            SingletonUtil<CameraMgr>.Instance.EventZoom(new object[] { 1.3f, 7.5f, false });
                            SingletonUtil<CameraMgr>.Instance.EventShakeStandard(1, 1.4f, 0.9f);
                        }
                    }

                    m_bReqAttack = true;
                }
            }
            else
                m_Control.PlayAnimationByName(m_Control.MakeAnimName(eActorStateID.Move), true);
        }

        // Waits for m_bPlayedAnim, which only the owner sets, before freeing the gate.
        if (m_Control.isPlayAnim == false && m_bPlayedAnim == true)
        {
            m_bReqAttack = false;
            m_bPlayedAnim = false;
        }
    }

    protected void CheckTargetInSight()
    {
        // Skills can become allowed mid-state when full auto-hunt is switched on after entry.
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
                // The skill manager picks a skill for the nearest enemy, or UST_None.
                m_eUseSkillType = m_Control.MySkillMgr.CheckSkillInUnmovableState(findEnemy);
            }

            // Without a skill, only an enemy within attackDistance is taken: at attackDistance 8
            // an enemy at 9 clears the target.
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
                // A skill keeps the enemy as target regardless of distance.
                m_Control.m_ActionTarget = findEnemy;
            }
        }
        else
            m_Control.m_ActionTarget = null;

        // Broadcast on every call, with uid 0 for no target.
        m_Control.Send((ushort)eActorSRFC.SetTarget, Target.Others, new object[] { (m_Control.m_ActionTarget != null) ? m_Control.m_ActionTarget.uid : 0 });
    }
}

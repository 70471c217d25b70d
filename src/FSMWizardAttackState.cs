/*
 * Runs one AI-driven caster attack. Input is ignored, and ChaUserControlUpdate only calls
 * PlayAttackAnim. That method tells the AI its action is finished and sets m_bEnd when the target
 * is missing, dead or out of range, or once the one swing's animation stops. m_bEnd blocks any
 * further swing until InitState clears it.
 */
using UnityEngine;

public class FSMWizardAttackState : CharWizardAttackState
{
    protected bool m_bEnd = false;

	public FSMWizardAttackState ()
	{
	}

    public override eActorStateID GetStateID()
    {
        return eActorStateID.FSMNormallAttack;
    }

    public override void ChaUserControlUpdate()
    {
        PlayAttackAnim();
    }

    public override void InitState(eActorStateID oldState)
    {
        base.InitState(oldState);

        m_bEnd = false;
    }

    public override void OnTargetReached()
    {
        m_Control.rvoController.MaxNeighbours = m_OldMaxNeighbours;
        //target도달해도 idle처리 하지 않는다. 애니메이션 끝날때 id로 넘어간다.
    }

    protected override void PlayAttackAnim()
    {
        // Once ended, nothing more happens in this state; the AI is expected to move on.
        if (m_bEnd)
            return;

        if (m_bReqAttack == false)
        {
            if (m_Control.m_ActionTarget == null ||
                m_Control.m_ActionTarget.CurStateID == eActorStateID.Die)
            {
                // m_Control.ai is called directly, so this state requires an attached AI.
                m_Control.ai.FinishAction();
                m_bEnd = true;
                return;
            }

            //탠던시에서 다른 놈으로 설정할 수 있으니까.
            if (TargetPriority.instance == null)
            {
                Actor findEnemy = m_Control.FindEnemyByDistance();
                if (findEnemy != null)
                {
                    // A provocation or forced target is kept, and the range check then uses it
                    // rather than the nearest enemy.
                    if (m_Control.m_ProvocationTarget == null && m_Control.m_ForcedTarget == null)
                    {
                        m_Control.m_ActionTarget = findEnemy;
                    }

                    // With attackDistance 5 and the target at 6, the action ends without a swing.
                    float dist = Actor.Distance(m_Control, m_Control.m_ActionTarget);

                    if (dist > m_Control.attackDistance)
                    {
                        m_Control.ai.FinishAction();
                        m_bEnd = true;
                        return;
                    }
                }

            }

            PlayAttackAnim((byte)m_AttackRandom.Next(0, 2));

            m_bReqAttack = true;
        }
        else if (m_Control.isPlayAnim == false)
        {
            // The single swing has finished, so the AI action ends here.
            m_Control.ai.FinishAction();
            m_bEnd = true;
        }
    }
}

/*
 * Idle state driven by AI rather than input: control ticks are ignored, and Update searches for a
 * target each frame while the character can move. It chooses a living provocation target first,
 * then a living forced target, then the priority picker or the nearest enemy. Finding an enemy
 * stores it and ends the current AI action. With no enemy in wave mode, the character walks toward
 * the orb when more than 6 units away and stops once within 6.
 */
using UnityEngine;

public class FSMCharIdleState : CharIdleState
{
    /// <summary>
    /// True while walking toward the wave orb. It makes the 6-unit check alternate between start
    /// and stop, so each move or stop and its animation happen once.
    /// </summary>
    private bool m_bWaveModeMove;

    public override eActorStateID GetStateID()
    {
        return eActorStateID.FSMIdle;
    }

    public override void ChaUserControlUpdate()
    {

    }

    public override void InitState(eActorStateID oldState)
    {
        base.InitState(oldState);

        m_bWaveModeMove = false;
    }

    public override void Update()
    {
        base.Update();

        // Immobile characters with zero speed never search for targets here.
        if (m_Control.rvoController.Speed <= 0f)
        {
            return;
        }

        Actor enemy = null;

        // A dead provocation or forced target is skipped in favour of the next source.
        if ((m_Control.m_ProvocationTarget != null) && (m_Control.m_ProvocationTarget.CurStateID != eActorStateID.Die))
        {
            enemy = m_Control.m_ProvocationTarget;
        }
        else if ((m_Control.m_ForcedTarget != null) && (m_Control.m_ForcedTarget.CurStateID != eActorStateID.Die))
        {
            enemy = m_Control.m_ForcedTarget;
        }
        else if (TargetPriority.instance != null)
        {
            bool bTargeted;
            enemy = TargetPriority.instance.FindActorByPriority(m_Control.attackDistance, m_Control, null, out bTargeted);
        }
        else
        {
            enemy = m_Control.FindEnemyByDistance();
        }

        if (enemy != null)
        {
            // Same RedZone dash hold as the player idle state, but it always uses attack distance
            // and applies only when the enemy is an Npc.
            if (m_OldState == eActorStateID.RedZone)
            {
                Npc npc = enemy as Npc;
                float attackDistance = m_Control.attackDistance;

                if (npc != null)
                {
                    if (npc.CurStateID == eActorStateID.SkillReady || npc.CurStateID == eActorStateID.Skill)
                    {
                        ProtoData.SkillProtoInfo skillInfo = npc.GetMainSkillInfo();

                        if (skillInfo != null)
                        {
                            // Of the skills a monster moves while casting, this skill table has only the dash.
                            if (skillInfo.m_Type == (int)ZenriMex.eSkillType.ST_Dash)
                            {
                                if (attackDistance < skillInfo.m_optionValue[0])
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            m_Control.m_ActionTarget = enemy;

            // Hands control back to the AI through FinishAction once the new target is stored.
            m_Control.ai.FinishAction();
        }
        else
        {
            if (ZenriMex.ZenriMexMgr.gameOpenType == ZenriMex.eGameOpenType.WAVE)
            {
                Vector3 gate = WaveMgr.Instance.GetOrbPos;

                if (m_bWaveModeMove == false)
                {
                    if (Vector3.Distance(gate, m_Control.myTransform.position) > 6f)
                    {
                        m_bWaveModeMove = true;
                        m_Control.rvoController.SetTargetPos(WaveMgr.Instance.GetOrbPos);
                        m_Control.PlayAnimationByName(m_Control.MakeAnimName(eActorStateID.Move), true);
                    }
                }
                else
                {
                    if (Vector3.Distance(gate, m_Control.myTransform.position) <= 6f)
                    {
                        m_bWaveModeMove = false;
                        m_Control.rvoController.StopMoving();
                        m_Control.PlayAnimationByName(m_Control.MakeAnimName(eActorStateID.Idle), true);
                    }
                }
            }
        }
    }
}

/*
 * Hits every living enemy inside a cone in front of the attacker, repeating a set number of times
 * at a fixed interval. Init reads reach, angle, count and delay from the skill options and returns
 * the total duration; UpdateFrame is called each frame and returns false after the last hit.
 */
using ZenriMex;
using System.Collections.Generic;
using UnityEngine;

public class SkillAreaAttack : Skill
{
    private float angle;
    private float distance;
    private int m_AttackCnt;
    private int m_NowAttackCnt;
    private float m_DelayTime;
    private float m_PassTime;
    
    /// <summary>
    /// Empty overrides keep area attacks from switching the camera.
    /// </summary>
    protected override void CameraEventStart() { }
    protected override void CameraEventEnd() { }

    public override float Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);

        distance = info.m_optionValue[0];
        angle = info.m_optionValue[1];
        m_AttackCnt = info.m_optionValue[2];
        m_DelayTime = (float)(info.m_optionValue[3] / 1000f);
        m_PassTime = 0f;
        m_NowAttackCnt = 0;

        // For example, 3 hits 500 ms apart give 0.5 * 3 = 1.5 seconds.
        return m_DelayTime * m_AttackCnt;
    }

    public override bool UpdateFrame(float deltaTime)
    {
        // The first hit fires on the first call; the timer only starts counting after it.
        if (m_NowAttackCnt > 0)
            m_PassTime += deltaTime;

        if (m_PassTime >= m_DelayTime || m_NowAttackCnt == 0)
        {
            m_NowAttackCnt++;

            // Only one client sends the hits: the owner for player skills, the host for other
            // actors, or any client in town.
            if ((isUserPc && attacker.isMine) || (!isUserPc && ZenriMexMgr.IsHost) || ZenriMexMgr.ModeID == ClientMode.InTown)
            {
                //* Area Attack
                actorList.Clear();

                System.Collections.Generic.LinkedList<Actor>.Enumerator it = Actor.ActorListIter;
                while (it.MoveNext())
                {
                    Actor actor = it.Current;

                    if (actor != null && actor.CurStateID != eActorStateID.Die && attacker.IsEnemy(actor))
                    {
                        float dis = Vector3.Distance(attacker.myTransform.position, actor.myTransform.position);
                        if (distance >= dis)
                        {
                            float dot = Vector3.Dot(attacker.skillDir.normalized, (actor.myTransform.position - attacker.myTransform.position).normalized);
                            float Rad = angle / 2f * Mathf.Deg2Rad;
                            // Cone test against half the angle; a 90-degree cone accepts dot
                            // products of at least cos 45, about 0.707.
                            if ((int)dot <= 1 && dot >= Mathf.Cos(Rad))
                                actorList.Add(actor);
                        }
                    }
                }
                // The flag marks the final hit of the sequence.
                attacker.SendSkillAttack(info.m_ID, m_SlotNo, m_CriMultifly, (m_NowAttackCnt == m_AttackCnt), actorList);
                actorList.Clear();
            }

            if (m_NowAttackCnt >= m_AttackCnt)
            {
                return false; // success! finish skill                    
            }

            // Subtracting the delay instead of zeroing keeps the overshoot, so uneven frame times
            // do not stretch the interval.
            if (m_PassTime != 0)
                m_PassTime -= m_DelayTime;
        }

        return true; // continue skill
    }
}

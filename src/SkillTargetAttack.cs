/*
 * Hits one target a set number of times at a fixed interval, with the same timing and sending
 * rules as the area attack. It stops early once the target is null or dead, and returns false
 * after the last hit.
 */
using ZenriMex;
using UnityEngine;

public class SkillTargetAttack : Skill
{
    private int m_AttackCnt;
    private int m_NowAttackCnt;
    private float m_DelayTime;
    private float m_PassTime;
    
    protected override void CameraEventStart() { }
    protected override void CameraEventEnd() { }

    public override float Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);

        // optionValue[0] is the hit count and optionValue[1] the delay in milliseconds; 4 and 250
        // give a 1-second duration.
        m_AttackCnt = info.m_optionValue[0];
        m_DelayTime = (float)(info.m_optionValue[1] / 1000f);
        m_PassTime = 0f;
        m_NowAttackCnt = 0;

        return m_DelayTime * m_AttackCnt;
    }

    public override bool UpdateFrame(float deltaTime)
    {
        if (m_NowAttackCnt > 0)
        {
            m_PassTime += deltaTime;
        }

        if (m_PassTime >= m_DelayTime || m_NowAttackCnt == 0)
        {
            m_NowAttackCnt++;
            // Checked before every hit, so a target that dies mid-skill ends it before the next
            // send.
            if ((target != null) && (target.CurStateID != eActorStateID.Die))
            {
                if ((isUserPc && attacker.isMine) || (!isUserPc && ZenriMexMgr.IsHost) || ZenriMexMgr.ModeID == ClientMode.InTown)
                    attacker.SendSkillAttack(info.m_ID, m_SlotNo, m_CriMultifly, (m_NowAttackCnt == m_AttackCnt), target);// send skill attack.
            }
            else
            {
                return false; // failure! finish skill
            }

            if (m_NowAttackCnt >= m_AttackCnt)
            {
                return false; // success! finish skill
            }

            if (m_PassTime != 0)
                m_PassTime -= m_DelayTime;
        }

        return true; // continue skill
    }
}

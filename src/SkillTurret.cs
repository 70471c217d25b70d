/*
 * Behind the owner or host gate shared with SkillSummon and WallSkill, UpdateFrame places turrets
 * around the attacker at info.m_Range. A count of 1 or any unlisted value gives one turret ahead,
 * 2 gives right and left, 3 gives ahead, right and left, and 4 covers all four sides. Each spot is
 * moved to the nearest graph node, then passed to ZenriMexMgr.CreateTurret with the attacker's
 * uid, the skill ID, the slot and the critical flag.
 */
using UnityEngine;
using ZenriMex;
using Pathfinding;

public class SkillTurret : Skill 
{
    private short m_TurretCnt = 1;
    private short m_Interval = 1000;
    private short m_DestoryDelay = 1000;
    private short m_FireDistance = 10;

	public SkillTurret() {}

    public override float Init(Actor aattacker, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        base.Init(aattacker, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);

        m_TurretCnt = info.m_optionValue[0];
        m_FireDistance = info.m_optionValue[1];
        m_Interval = info.m_optionValue[2];
        m_DestoryDelay = info.m_optionValue[3];

        return 0f;
    }

    public override	bool UpdateFrame(float deltaTime)
    {
        if ((isUserPc == true && attacker.isMine == true) ||
            (isUserPc == false && ZenriMexMgr.IsHost == true) ||
            (ZenriMexMgr.ModeID == ClientMode.InTown))
        {
            switch (m_TurretCnt)
            {
            case 1:
                TurretGen(0);
                break;

            case 2:
                TurretGen(1);
                TurretGen(3);
                break;

            case 3:
                TurretGen(0);
                TurretGen(1);
                TurretGen(3);
                break;

            case 4:
                TurretGen(0);
                TurretGen(1);
                TurretGen(2);
                TurretGen(3);
                break;

            default:
                TurretGen(0);
                break;
            }
        }

        return false;
    }

    private void TurretGen(int Dir)
    {
        Vector3 pos = Vector3.zero;

        // Dir 0 is forward, 1 right, 2 back and 3 left of the attacker's facing. With m_Range 3
        // and Dir 1, the point is 3 units to the attacker's right.
        switch(Dir)
        {
        case 0:
            pos = attacker.myTransform.position + attacker.myTransform.forward * info.m_Range;
            break;

        case 1:
            pos = attacker.myTransform.position + attacker.myTransform.right * info.m_Range;
            break;

        case 2:
            pos = attacker.myTransform.position + attacker.myTransform.forward * info.m_Range * -1f;
            break;

        case 3:
            pos = attacker.myTransform.position + attacker.myTransform.right * info.m_Range * -1f;
            break;
        }

        // The point is snapped to the closest spot on the nearest node that passes
        // NNConstraint.Default, so a turret stays on the graph even when the range reaches past
        // it.
        NNInfo temp = AstarPath.active.GetNearest(pos, NNConstraint.Default);
        pos = temp.clampedPosition;

        ZenriMexMgr.CreateTurret(pos, attacker.uid, skillID, m_SlotNo, m_bCri);
    }


    protected override void CameraEventStart() { }
    protected override void CameraEventEnd() { }
}

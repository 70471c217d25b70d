/*
 * Behind the owner or host gate used by the other placement skills, UpdateFrame creates one Wall
 * object m_WallDistance units ahead of the attacker through ZenriMexMgr.Create. It passes the
 * attacker's uid, m_WallType and m_DestroyDelay. Unlike SkillTurret, the spot is not snapped to
 * the graph.
 */
using UnityEngine;
using ZenriMex;
using Pathfinding;

public class WallSkill : Skill
{
    private short m_WallDistance = 1;
    private short m_WallType = 1;
    private short m_DestroyDelay = 10;

    public WallSkill() : base() { }

    public override float Init(Actor aattacker, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri)
    {
        // The critical flag is dropped here: base.Init always receives false, whatever bCri is.
        base.Init(aattacker, aTarget, dir, effectPos, aSkillID, SlotNo, false);

        m_WallDistance = info.m_optionValue[0];
        m_WallType = info.m_optionValue[1];
        m_DestroyDelay = info.m_optionValue[2];
        return 0f;
    }

    public override bool UpdateFrame(float deltaTime)
    {
        if ((isUserPc == true && attacker.isMine == true) ||
            (isUserPc == false && ZenriMexMgr.IsHost == true) ||
            (ZenriMexMgr.ModeID == ClientMode.InTown))
        {
            WallGen();
        }

        return false;
    }

    private void WallGen()
    {
        Vector3 pos = attacker.myTransform.position + attacker.myTransform.forward * m_WallDistance;
        ZenriMexMgr.Create(ZenriMexObjectType.Wall, true, pos, (ushort)m_DestroyDelay, 0, eTeamID.None, attacker.uid, m_WallType);
    }

    protected override void CameraEventStart() { }
    protected override void CameraEventEnd() { }

}

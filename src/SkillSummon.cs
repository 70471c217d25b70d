/*
 * Spawns m_SummonCount monsters of type m_SummonID through ZenriMexMgr.CreateMonster, behind the
 * owner or host gate also used by SkillTurret and WallSkill. m_OffsetType picks the place. Forward
 * tries random horizontal directions m_Distance away, snapped to the nearest graph node. East and
 * West step along the main camera's right axis, South and North along its flattened forward, and
 * any other value uses the attacker's position. Only Forward varies between iterations, so the
 * other types put every monster on one spot.
 */
using UnityEngine;
using ZenriMex;
using Pathfinding;

public class SkillSummon : Skill
{
    private int m_SummonID = 0;
    private int m_SummonCount = 0;
    private int m_Distance = 0;
    private int m_NowSummonCount = 0;
    private int m_OffsetType = 0;

    public SkillSummon() { }

    protected override void    CameraEventStart() { }
    protected override void    CameraEventEnd() { }
    
    public override	float    Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);

        m_SummonID = info.m_optionValue[0];
        m_SummonCount = info.m_optionValue[1];
        m_Distance = info.m_optionValue[2];
        m_OffsetType = info.m_optionValue[3];
        
        m_NowSummonCount = 0;

        return 0f;
    }

    public override bool	UpdateFrame(float deltaTime)
    {
        if ((isUserPc == true && attacker.isMine == true) ||
            (isUserPc == false && ZenriMexMgr.IsHost == true) ||
            (ZenriMexMgr.ModeID == ClientMode.InTown))
        {
            for (int i = 0; ; i++)
            {
                Vector3 pos = attacker.myTransform.position;
                
                Vector3 randomPos = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f));
                // Both ranges can return zero. The normalized zero vector stays zero, so the
                // Forward offset then adds nothing.
                Vector3 offsetPos = randomPos.normalized;
                
                switch (m_OffsetType)
                {
                case (int)eOffsetType.Forward:
                    pos += offsetPos * m_Distance;
                    break;
                    
                case (int)eOffsetType.OT_East:
                    pos += (Camera.main.transform.right * m_Distance);
                    offsetPos = pos;
                    break;
                    
                case (int)eOffsetType.OT_West:
                    pos += -(Camera.main.transform.right * m_Distance);
                    offsetPos = pos;
                    break;

                case (int)eOffsetType.OT_South:
                    Vector3 temp = Camera.main.transform.forward;
                    temp.y = 0;
                    // temp keeps only its horizontal length and is not renormalised. With the
                    // camera pitched 45°, that length is about 0.71, so a distance of 4 moves
                    // about 2.8 units.
                    pos += (((-temp) * m_Distance));
                    offsetPos = pos;
                    break;

                case (int)eOffsetType.OT_North:
                    Vector3 temp2 = Camera.main.transform.forward;
                    temp2.y = 0;
                    pos += (((temp2) * m_Distance));
                    offsetPos = pos;
                    break;

                default:
                    offsetPos = attacker.myTransform.position;
                    break;
                }
                

                eTeamID teamId = attacker.teamID;
                if (attacker is SkillObject)
                    teamId = eTeamID.White;

                if (m_OffsetType == (int)eOffsetType.Forward)
                {
                    // On the sixth try (i == 5), one monster is created at the attacker's
                    // position. If the count is still short, another is created at the nearest
                    // node even when that node is unwalkable. Later tries accept walkable nodes
                    // only.
                    if (i == 5)
                    {
                        m_NowSummonCount++;
                        ZenriMexMgr.CreateMonster(m_SummonID, attacker.uid, attacker.myTransform.position, attacker.GroupID, isUserPc);

                        if (m_NowSummonCount >= m_SummonCount)
                            break;
                    }

                    // clampedPosition is the closest point on that node, so a walkable hit places
                    // the monster on the grid rather than at the raw offset.
                    NNInfo nearnode = AstarPath.active.GetNearest(pos);
                    if (nearnode.node.Walkable || i == 5)
                    {
                        m_NowSummonCount++;
                        ZenriMexMgr.CreateMonster(m_SummonID, attacker.uid, nearnode.clampedPosition, attacker.GroupID, isUserPc);

                        if (m_NowSummonCount >= m_SummonCount)
                            break;
                    }
                }
                else
                {
                    m_NowSummonCount++;
                    ZenriMexMgr.CreateMonster(m_SummonID, attacker.uid, offsetPos, attacker.GroupID, isUserPc);
                    if (m_NowSummonCount >= m_SummonCount)
                        break;
                }
            }

        }

        return false;
    }
}

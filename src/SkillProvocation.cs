/*
 * Pulls nearby enemies onto the attacker. For a player character this runs on the attacker's own
 * client, otherwise on the host, and always in town. UpdateFrame sends a ChangeTarget message
 * carrying the attacker's uid to each enemy within m_Radius, up to m_Count of them, then reports
 * them all in one SendSkillAttack. Init reads the radius and count from the skill's first two
 * option values.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;


public class SkillProvocation : Skill
{
    private float m_Radius = 0f;
    private int m_Count = 0;
    private int m_NowCount = 0;

    public SkillProvocation() { }

    protected override void    CameraEventStart() { }
    protected override void    CameraEventEnd() { }
    
    public override	float    Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);

        m_Radius = info.m_optionValue[0];
        m_Count = info.m_optionValue[1];
        m_NowCount = 0;

        return 0f;
    }

    public override bool	UpdateFrame(float deltaTime)
    {
        if ((isUserPc == true && attacker.isMine == true) ||
            (isUserPc == false && ZenriMexMgr.IsHost == true) ||
            (ZenriMexMgr.ModeID == ClientMode.InTown))
        {
            actorList.Clear();

            LinkedList<Actor>.Enumerator iter = Actor.ActorListIter;
            while (iter.MoveNext())
            {
               Actor actor = iter.Current;
                if (actor && attacker.IsEnemy(actor))
                    if (Vector3.Distance(actor.myTransform.position, attacker.myTransform.position) <= m_Radius)
                    {
                        m_NowCount++;
                        actorList.Add(actor);
                        actor.Send(((ushort)eActorSRFC.ChangeTarget), Target.DYNAMICCELL, attacker.uid);
                    }

                // The limit is checked after every actor in the list. With m_Count 2 and five
                // enemies in range, only the first two in list order are provoked.
                if (m_NowCount >= m_Count)
                    break;
            }

            attacker.SendSkillAttack(info.m_ID, m_SlotNo, m_CriMultifly, false, actorList);

            actorList.Clear();
        }
        return false;
    }



}

/*
 * Buffs the caster and every living non-enemy actor within a configured radius, all in one call.
 * Init reads the radius and reports zero duration. UpdateFrame does the work on its first call,
 * sending one SendSkillBuff with the gathered list, and returns false so the skill ends at once.
 */
using UnityEngine;
using ProtoData;
using ZenriMex;
using System.Collections.Generic;


public class BuffActiveSkill : Skill {
    
    float radius;

	public BuffActiveSkill() { }

    /// <summary>
    /// Both camera hooks are overridden with empty bodies, so this skill sets no camera zoom.
    /// </summary>
    protected override void CameraEventStart()
    {
        
    }

    protected override void CameraEventEnd()
    {
        
    }

    public override float Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);

		// Option value 0 is the buff radius, compared against Actor.Distance. A radius of 0 buffs
		// the caster alone.
		radius = info.m_optionValue[0];
        return 0.0f;
    }

    public override bool UpdateFrame(float deltaTime)
    {
        // Only one client gathers and sends: the owning client for a player caster, the host for
        // any other caster, and every client in town mode.
        if ((isUserPc && attacker.isMine) || (!isUserPc && ZenriMexMgr.IsHost) || (ZenriMexMgr.ModeID == ClientMode.InTown))
        {
            actorList.Clear();   
            // The caster is always in the list, whatever the radius, and is skipped in the search
            // below so it is not added twice.
            actorList.Add(attacker);
            
            if (radius != 0f)
            {
                LinkedList<Actor>.Enumerator actorIter = Actor.ActorListIter;
                while (actorIter.MoveNext())
                {
                    Actor _actor = actorIter.Current;
                    if (_actor != null && _actor.CurStateID != eActorStateID.Die && _actor != attacker)
                    {
                        if (!attacker.IsEnemy(_actor))
                        {
                            float _dis = Actor.Distance(attacker, _actor);
                            // The test is inclusive, so an ally exactly at the radius is buffed.
                            if (radius >= _dis)
                            {
                                actorList.Add(_actor);
                            }
                        }
                    }
                }
            }

            attacker.SendSkillBuff(info.m_ID, m_SlotNo, m_CriMultifly, actorList);
        }

        return false;
    }

}

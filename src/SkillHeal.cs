/*
 * Gathers the caster and every living non-enemy actor within a radius, and sends them in one
 * SendSkillAttack call on the first frame. The skill then ends. Init reads the radius and reports
 * zero duration, and both camera hooks do nothing.
 */
using UnityEngine;
using ProtoData;
using ZenriMex;
using System.Collections.Generic;


public class SkillHeal : Skill {

    float radius;

	public SkillHeal() { }

    protected override void CameraEventStart()
    {
        
    }

    protected override void CameraEventEnd()
    {
        
    }

    public override float Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);
        
		// Option value 0 is the radius, compared against Actor.Distance. A value of 0 sends the
		// caster alone.
		radius = info.m_optionValue[0];

        return 0.0f;
    }

    public override bool UpdateFrame(float deltaTime)
    {
        // Only one client sends: the owner of a player caster, the host for other casters, or any
        // client in town mode.
        if ((isUserPc && attacker.isMine) || (!isUserPc && ZenriMexMgr.IsHost) || (ZenriMexMgr.ModeID == ClientMode.InTown))
        {
            actorList.Clear();   
            // The caster is always included, and the search below skips it so it is not added
            // twice.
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
                            // The test is inclusive: an ally exactly at the radius is included.
                            if (radius >= _dis)
                            {
                                actorList.Add(_actor);

                            }
                        }
                    }
                }
            }

            // The flag that tick-based skills set only on their final tick is false here. The list
            // is cleared right after sending.
            attacker.SendSkillAttack(info.m_ID, m_SlotNo, m_CriMultifly, false, actorList);            
            actorList.Clear();
        }

		return false;
    }

}

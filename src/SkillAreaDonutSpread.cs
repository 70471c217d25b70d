/*
 * Sends a band of damage outward from the caster, one band per tick. It reuses the base Init and
 * hit list but runs its own tick loop, so the band can move out after every tick. With a radius of
 * 2, the ticks test distances 0–2, 2–4, 4–6 and so on, always measured from the attacker's current
 * position.
 */
#region Imports
using UnityEngine;
using ProtoData;
using ZenriMex;
using System.Collections.Generic;
#endregion

public class SkillAreaDonutSpread : SkillAreaRoundDot
{
	#region Variables
	float nowOffset, nowRadius;
	#endregion

	#region Functions
	public SkillAreaDonutSpread()
	{

	}

    public override float Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
		base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);

        nowOffset = 0.0f;
        // The first band is a full disc from 0 out to radius.
        nowRadius = radius;

        return ((float)endTickCount) * tickTime;
	}

	public override bool UpdateFrame(float deltaTime)
    {
		if (nowTickCount > 0)
        {
			passTime += deltaTime;
		}
        if (passTime >= tickTime || nowTickCount == 0)
        {
            nowTickCount++;

            if ((isUserPc && attacker.isMine) || (!isUserPc && ZenriMexMgr.IsHost) || (ZenriMexMgr.ModeID == ClientMode.InTown))
            {
                // This uses the overridden CheckEnemyInArea below, which reads nowOffset and
                // nowRadius as they stand before this tick's growth.
                CheckEnemyInArea();
            }            

			// Both edges move out by radius after every tick, even on clients that did not run the
			// check. This keeps the band in step with the tick count.
			nowOffset += radius;
			nowRadius += radius;

			if (nowTickCount >= endTickCount)
            {
				return false;
            }

			// The first tick skips this because passTime is still 0. Later ticks keep any
			// overshoot past tickTime.
			if (passTime != 0)
            {
				passTime -= tickTime;
            }
		}

		return true;
	}

	protected override void CheckEnemyInArea()
    {
        actorList.Clear();

        LinkedList<Actor>.Enumerator actorIter = Actor.ActorListIter;
        while (actorIter.MoveNext())
        {
			Actor _actor = actorIter.Current;
			if (_actor && attacker.IsEnemy(_actor))
            {
				float _dis = Vector3.Distance(_actor.myTransform.position, attacker.myTransform.position);
				// Both edges are inclusive, so an enemy exactly on a boundary falls in two
				// consecutive bands.
				if (_dis >= nowOffset && _dis <= nowRadius)
                {
					actorList.Add(_actor);
				}
			}
		}

        attacker.SendSkillAttack(info.m_ID, m_SlotNo, m_CriMultifly, (nowTickCount == endTickCount), actorList);
        actorList.Clear();
	}
	#endregion
}

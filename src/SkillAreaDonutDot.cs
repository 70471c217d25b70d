/*
 * Damages enemies in a ring around the caster on each tick of the inherited round-area timer. It
 * reuses SkillAreaRoundDot's Init and tick loop and replaces only the hit test. That test measures
 * from the attacker's current position rather than from the fixed attackPos.
 */
#region Imports
using UnityEngine;
using ProtoData;
using ZenriMex;
using System.Collections.Generic;
#endregion

public class SkillAreaDonutDot : SkillAreaRoundDot
{
	#region Variables
	private float offset;
	#endregion

	#region Functions
	public SkillAreaDonutDot()
	{

	}

    public override float Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
		base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);

		// Option value 3 is read here as the ring's inner radius. The base Init also uses the same
		// value to choose attackPos.
		offset = info.m_optionValue[3];

        return ((float)endTickCount) * tickTime;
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
				// Both bounds are inclusive: an offset of 3 and a radius of 2 hit enemies from 3
				// to 5 units away.
				if (_dis >= offset && _dis <= offset + radius)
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

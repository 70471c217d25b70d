/*
 * Fires shootCount projectiles, one per interval with the first on the first call. Each is fired
 * at a random whole-number offset within a fan of width angle, centred on zero. Init reads the
 * options and returns shootCount × interval as the duration.
 */
using UnityEngine;
using ProtoData;
using ZenriMex;


public class SkillFanShapeRandom : Skill {

	private int angle, shootCount, nowShootCount;
	private float interval, passTime;

	public SkillFanShapeRandom() { }

    public override float Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
		base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);

        // 여러발 자동 SetProjectile
        bImmediately = false;
		angle = info.m_optionValue[0];
		shootCount = info.m_optionValue[1];
		interval = (float)(info.m_optionValue[2] / 1000f);

		nowShootCount = 0;
        passTime = 0.0f;

		return ((float)shootCount) * interval;
    }

	public override bool UpdateFrame(float deltaTime)
    {
		if (nowShootCount > 0)
        {
			passTime += deltaTime;
		}
		if (passTime >= interval || nowShootCount == 0)
        {
			nowShootCount++;

			// Int Range excludes its maximum, so this gives 0..angle. Subtracting angle/2, with
			// integer division, centres the range: angle 30 gives −15..15, and angle 31 gives
			// −15..16.
			int _angle = UnityEngine.Random.Range(0, angle + 1);
			_angle -= angle / 2;

			SetProjectile(_angle);

			if (nowShootCount >= shootCount)
            {
				return false;
            }

			// The first shot leaves passTime at 0. Later shots keep the overshoot past interval.
			if (passTime != 0)
            {
				passTime -= interval;
            }
		}

		return true;
	}

}

/*
 * Fires projectiles along a series of angled lines. Several shots go along one line, one per
 * interval; then the angle steps by angle and the next line begins. Init returns lines × shots per
 * line × interval as the duration. UpdateFrame fires the first shot on its first call.
 */
using UnityEngine;
using ProtoData;
using ZenriMex;


public class SkillFanShapeScan : Skill {

	private int angle, nowAngle;
	private int oneLineShootCount, nowOneLineShootCount;
	private int shootCount, nowShootCount;
	private float interval, passTime;

	public SkillFanShapeScan() { }

    public override float Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        // 여러발 자동 SetProjectile

        base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);
        
		bImmediately = false;
		angle = info.m_optionValue[0];
		oneLineShootCount = info.m_optionValue[1];
		shootCount = info.m_optionValue[2];
		interval = (float)(info.m_optionValue[3] / 1000f);

		// The start is minus half the total sweep, using integer division: angle 10 and shootCount
		// 3 give −15.
		nowAngle = -(angle * shootCount / 2);
		nowOneLineShootCount = 0;
		nowShootCount = 0;
        passTime = 0.0f;

		return ((float)(oneLineShootCount * shootCount)) * interval;
    }

	public override bool UpdateFrame(float deltaTime)
    {
		// Time builds up only after the first shot, which both counters being 0 identifies.
		if (nowShootCount > 0 || nowOneLineShootCount > 0)
        {
			passTime += deltaTime;
		}

		if (passTime >= interval || (nowShootCount == 0 && nowOneLineShootCount == 0))
        {
			// Once a line has oneLineShootCount shots, the next shot steps the angle and counts as
			// the first of the new line.
			if (nowOneLineShootCount < oneLineShootCount)
            {
				nowOneLineShootCount++;
			}
			else
            {
				nowOneLineShootCount = 1;
				nowShootCount++;
				nowAngle += angle;
			}

			// This is tested before firing, so the step that reaches shootCount ends the skill
			// without a shot at the new angle.
			if (nowShootCount >= shootCount)
            {
                return false;
            }

			SetProjectile(nowAngle);

			if (passTime != 0)
            {
				passTime -= interval;
            }
		}

		return true;
	}

}

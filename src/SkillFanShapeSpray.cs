/*
 * Fires volleys of lineCount projectiles spread evenly around zero, angle apart. One volley fires
 * per interval, the first on the first call, for shootCount volleys. Init returns shootCount ×
 * interval as the duration.
 */
using UnityEngine;
using ProtoData;
using ZenriMex;


public class SkillFanShapeSpray : Skill {

	private float angle;
	private int lineCount, shootCount, nowShootCount;
	private float interval, passTime;

	public SkillFanShapeSpray() { }

    public override float Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        // 여러발 자동 SetProjectile
        base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);
        
        bImmediately = false;
		angle = info.m_optionValue[0];
		lineCount = info.m_optionValue[1];
		shootCount = info.m_optionValue[2];
		interval = (float)(info.m_optionValue[3] / 1000f);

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

			// The parity of lineCount decides whether a line sits on the centre.
			bool bOdd;
			if (lineCount % 2 == 0)
            {
				bOdd = false;
			}
			else
            {
				bOdd = true;
			}

			// Integer division: 5 lines give a half of 2, and 4 lines give 2.
			int half = lineCount/2;
			if (bOdd)
            {
				// Odd counts put one line at 0 and pairs at ±angle·i: 5 lines at angle 10 give 0,
				// ±10 and ±20.
				for (int i = 0; i < half+1; ++i)
                {
					if(0 == i)
                    {
						SetProjectile(0.0f);
					}
					else
                    {
						SetProjectile(angle * i);
						SetProjectile(-angle * i);
					}
				}
			}
			else
            {
				// Even counts leave the centre empty and shift each pair by half a step: 4 lines
				// at angle 10 give ±5 and ±15.
				for (int i = 0; i < half; ++i)
                {
					if(0 == i)
                    {
						SetProjectile(angle / 2.0f);
						SetProjectile(-(angle / 2.0f));
					}
					else
                    {
						SetProjectile(angle * i + angle / 2.0f);
						SetProjectile(-angle * i - angle / 2.0f);
					}
				}
			}

			// Each volley fires all its lines before this count is checked, so exactly shootCount
			// volleys fire.
			if (nowShootCount >= shootCount)
            {
				return false;
            }

			if (passTime != 0)
            {
				passTime -= interval;
            }
		}

		return true;
	}

}

/*
 * Fires a single projectile with a zero offset on the first frame and then ends. Init reports no
 * duration.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;

public class SkillProjectile : Skill {

    public SkillProjectile() { }

    public override float Init(Actor aattacker, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        base.Init(aattacker, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);

		return 0.0f;
    }

	public override bool UpdateFrame(float deltaTime)
    {
		SetProjectile(0.0f);
		return false;
	}

}

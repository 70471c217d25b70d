/*
 * Damages every enemy within a radius of a fixed point on repeated ticks, and is the base for the
 * donut variants. Init reads the skill table, fixes the attack point, shows the effect and returns
 * the total duration. UpdateFrame fires the first tick on its first call and then one tick per
 * tickTime. CheckEnemyInArea, which subclasses override, gathers targets and sends one attack per
 * tick.
 */
#region Imports
using UnityEngine;
using ProtoData;
using ZenriMex;
using System.Collections.Generic;
#endregion

public class SkillAreaRoundDot : Skill
{
	#region Variables
	/// <summary>
	/// passTime is the time since the last tick. It is carried across ticks so long frames do not
	/// lose time.
	/// </summary>
	protected float radius, tickTime, passTime;
	protected int endTickCount, nowTickCount;
	protected Vector3 attackPos;
	#endregion

	#region Functions
	public SkillAreaRoundDot()
	{

	}

    public override float Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
		// This Init fills the shared fields itself instead of calling base.Init, and looks the
		// skill up in SummonsSkillProto.
		attacker = aUser;
		target = aTarget;

		// isUserPc is only ever cleared here, so a PC attacker keeps the value it already had.
		if (attacker.actorType != eActorType.PC)
        {
			isUserPc = false;
		}

		skillID = aSkillID;
        info = SummonsSkillProto.GetInfo(skillID);
        damage = info.m_Damage;

        // Option value init
        m_SlotNo = SlotNo;
        m_bCri = bCri;
        // A critical cast doubles the multiplier sent with every attack.
        if (m_bCri)
            m_CriMultifly = 2;
        else
            m_CriMultifly = 1;

		radius = info.m_optionValue[0];
		endTickCount = info.m_optionValue[1];
		// Option value 2 is in milliseconds: 500 gives a tickTime of 0.5 seconds.
		tickTime = (float)(info.m_optionValue[2] / 1000f);

		// The point is taken once, so the area stays put if the attacker moves afterwards.
		if (info.m_optionValue[3] == 0)
        {
			attackPos = attacker.myTransform.position;
		}
        else
        {
			attackPos = attacker.m_TargetSkillPos;
		}

        // EffectShow must run after attackPos is set, because the effect is spawned there.
        CameraEventStart();
        EffectShow();

        passTime = 0.0f;
        nowTickCount = 0;
        bImmediately = false;

        // The duration is ticks times interval: 5 ticks at 0.5 s give 2.5 s.
        return ((float)endTickCount) * tickTime;
    }

    public override bool UpdateFrame(float deltaTime)
    {
        // No time builds up before the first tick, which fires on the first call whatever
        // deltaTime is.
        if (nowTickCount > 0)
        {
            passTime += deltaTime;
        }

        if (passTime >= tickTime || nowTickCount == 0)
        {
            nowTickCount++;

            // Only one client sends hits: the owner of a player caster, the host for other
            // casters, or any client in town mode.
            if ((isUserPc && attacker.isMine) || (!isUserPc && ZenriMexMgr.IsHost) || (ZenriMexMgr.ModeID == ClientMode.InTown))
            {
                CheckEnemyInArea();
            }  

            // The count rises before this test, so exactly endTickCount ticks fire. A value of 0
            // or 1 ends after the first tick.
            if (nowTickCount >= endTickCount)
            {
                return false;
            }

            // Subtracting keeps the overshoot. With tickTime 0.5 and 0.3 s frames, passTime goes
            // 0.3, then 0.6, which ticks and carries 0.1 forward. The check skips the first tick,
            // where passTime is 0.
            if (passTime != 0)
            {
                passTime -= tickTime;
            }
        }

        return true;
    }
	#endregion

	#region Functions

    protected override void CameraEventStart()
    {
        // Zoom applies only to the local player's own non-AI, non-critical base-skill cast.
        // CameraEventEnd uses the same test, so the zoom is cleared for exactly the casts that set
        // it.
        if(attacker.isMine && isUserPc && bBaseSkill && !m_bCri && (attacker as CharacterControl).ai == null)
        {
            SingletonUtil<CameraMgr>.Instance.EventZoomStandard(0.2f, 2.0f, false);
        }
    }

    protected override void CameraEventEnd()
    {
        if (attacker.isMine && isUserPc && bBaseSkill && !m_bCri && (attacker as CharacterControl).ai == null)
        {
            SingletonUtil<CameraMgr>.Instance.EventZoomClear();
        }
    }

    protected virtual void CheckEnemyInArea()
    {
        actorList.Clear();

        LinkedList<Actor>.Enumerator actorIter = Actor.ActorListIter;
        while (actorIter.MoveNext())
        {
            Actor _actor = actorIter.Current;
            // Distance is measured from the fixed attackPos, and the radius edge counts as inside.
            if (_actor && attacker.IsEnemy(_actor) && (Vector3.Distance(_actor.myTransform.position, attackPos) <= radius))
            {
                actorList.Add(_actor);
            }
        }

        // The flag is true only on the final tick.
        attacker.SendSkillAttack(info.m_ID, m_SlotNo, m_CriMultifly, (nowTickCount == endTickCount), actorList);
        actorList.Clear();
    }

    public override void EffectShow()
    {
        // The table value "0" means the skill has no effect to show.
        if(info.m_EffectName != "0")
        {
            GameObject effectObj = null;
            AssetBundle ab = null;
            // Without bundles, the prefab is loaded by path: from the SummonSkill folder for
            // player casters and the Monster folder otherwise. With bundles, the same split picks
            // between two bundle files.
            if (!BundleDownLoader.isUseBundle) {
                if (isUserPc) {
                    // Setting Length to 0 empties the shared builder before it is reused.
                    strBuilder.Length = 0;
                    strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/SummonSkill/{0}.prefab", info.m_EffectName);
                    effectObj = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
                }
                else
                {
                    strBuilder.Length = 0;
                    strBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Monster/{0}.prefab", info.m_EffectName);
                    effectObj = cPersistData.Instance.WrapperLoadAssetAtPath(strBuilder.ToString(), typeof(GameObject)) as GameObject;
                }
            } else {
                if (isUserPc) {
                    ab = BundleDownLoader.GetBundleFromFile("FX_SummonSkill.assetBundle");
                    effectObj = ab.Load(info.m_EffectName, typeof(GameObject)) as GameObject;
                } else {
                    ab = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                    effectObj = ab.Load(info.m_EffectName, typeof(GameObject)) as GameObject;
                }
            }
            
            // If the asset is missing, nothing is spawned and m_SkillEffect is left as it was.
            if (effectObj != null)
            {
                m_SkillEffect = EffectPool.Create(effectObj, attackPos, Quaternion.identity);
            }            
        }
    }

	#endregion
}

/*
 * Chases the target for an own skill, switching to OwnSkill once within skill distance and in
 * sight; treasure boxes use the plain target check.
 */
using UnityEngine;

public class CharOwnSkillOnTargetState : CharSkillOnTargetState
{
	public CharOwnSkillOnTargetState ():
	base()
	{
	}

	public override eActorStateID GetStateID ()
	{
		return eActorStateID.OwnSkillOnTarget;
	}

	public override void OnDestroy(eActorStateID changingState)
	{
		// Going to any state other than OwnSkill or OwnSkillOnTarget drops the booked skill; the
		// target marker is detached either way.
		if (m_Control.bookedSkillID > 0 && changingState != eActorStateID.OwnSkill && changingState != eActorStateID.OwnSkillOnTarget)
		{
			m_Control.bookedSkillID = 0;
		}

		if (m_Control.m_ActionTarget != null)
		{
			EnemyTargetEffect effect = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();
			if (effect != null)
				effect.DettachTargetEffect();
		}
	}

	protected override bool CheckDistanceToTarget ()
	{
		if (DontUseSkillCheck())
		return base.CheckDistanceToTarget();

		if (Actor.Distance (m_Control.m_ActionTarget, m_Control) < m_Control.skillDistance
		    && m_Control.IsInshight (m_Control.m_ActionTarget)) {
			m_Control.ChangeState (eActorStateID.OwnSkill);
			return true;
		}
		return false;
	}
}

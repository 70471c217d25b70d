/*
 * Stun variant for sleep that plays no animation of its own; any hit removes the sleep buff and
 * wakes the character into Idle.
 */
using UnityEngine;
using ZenriMex;

public class CharSleepState : CharStunState
{
    public CharSleepState()
    {
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Sleep;
    }

    public override void Update()
    {
    }

	public override void OnHit()
	{
        MesmerizeBuff buff = m_Control.CurMesBuff;
		if((buff != null) && (buff.BufOptID == eBuffOptionID.Sleep))
		{
			m_Control.RemoveBuff(buff);
		}

		m_Control.ChangeState(eActorStateID.Idle);
	}
}

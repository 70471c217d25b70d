/*
 * Gate-on variant for a dead character: once the map is generated, the owning client moves it
 * straight to Die instead of the boss or idle handling.
 */
using UnityEngine;
using ZenriMex;

public class CharDieGateOnState : CharGateOnState
{
    public CharDieGateOnState()
    {
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.DieGateOn;
    }

	public override void OnMapGenComplete()
	{
		if(m_Control.isMine)
			m_Control.ChangeState(eActorStateID.Die);
	}
}

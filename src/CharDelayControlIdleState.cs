/*
 * Idle state that ignores control input for a short time after entry. On exit, the host
 * reactivates bots in multiplayer in-game sessions and restores any live summon to a visible idle.
 */
using UnityEngine;

public class CharDelayControlIdleState : CharIdleState
{
    private float m_InitTime;

    public override eActorStateID GetStateID()
    {
        return eActorStateID.DelayControlIdle;
    }

    public override void InitState(eActorStateID oldState)
    {
        base.InitState(oldState);

        m_InitTime = Time.time;
    }

    public override void ChaUserControlUpdate()
    {
        // Entered at t=10.0, input is first handled on a frame after t=10.5. Time.time is scaled
        // game time.
        if (Time.time > m_InitTime + 0.5f)
        {
            base.ChaUserControlUpdate();
        }
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        if (ZenriMex.ZenriMexMgr.IsHost && ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.InGame
            && ZenriMex.ZenriMexMgr.isMultiGame)
        {
            GameMgr.Instance.SetBotActive();
        }

        if (ZenriMex.ZenriMexMgr.IsHost && m_Control.m_LiveSummon != null)
        {
            m_Control.m_LiveSummon.SetVisibelHud(true);

            m_Control.m_LiveSummon.ChangeState(eActorStateID.Idle);
        }

        base.OnDestroy(changingState);
    }
}

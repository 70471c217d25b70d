/// <summary>
/// Idle state for the PVE boss room that takes no control input. On entry it spawns an exit portal
/// at the controlled character's position, tied to a living boss. On exit it reactivates the path
/// arrow for an AI-less owner in picking or D-pad mode outside town, and the host returns any live
/// summon to idle.
/// </summary>
public class CharPveBossRoomIdleState : CharIdleState
{
    public override eActorStateID GetStateID()
    {
        return eActorStateID.PveBossRoomIdle;
    }

    public override void InitState(eActorStateID oldState)
    {
        base.InitState(oldState);

        Actor boss = Actor.FindBoss();

        // A portal is created only while the boss exists and still has HP.
        if (boss && (boss.NowHP > 0))
        {
            GameMgr.Instance.m_PveMgr.CreatePortal(Actor.ControlActor.transform.position,
                boss.transform, PvePortal.EnumPortalMode.E_PORTAL_OUT_BOSSROOM);
        }
    }

    public override void ChaUserControlUpdate()
    {
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        base.OnDestroy(changingState);

        if (m_Control.isMine)
        {
            if ((m_Control.m_CurControlMode == ControlMode.Picking) ||
                (m_Control.m_CurControlMode == ControlMode.DPad))
            {
                // 기존 전투시 노맟 자동 전환동작
                if (ZenriMex.ZenriMexMgr.ModeID != ZenriMex.ClientMode.InTown && m_Control.ai == null
                    && PathArrow.instance != null)
                {
                    // The mode here is always picking or D-pad, so the flag passed is true.
                    PathArrow.instance.ActiveArrow(m_Control,
                        (m_Control.m_CurControlMode != ControlMode.Auto) ? true : false);
                }
            }
        }

        if (ZenriMex.ZenriMexMgr.IsHost && m_Control.m_LiveSummon != null)
        {
            m_Control.m_LiveSummon.ChangeState(eActorStateID.Idle);
        }
    }
}

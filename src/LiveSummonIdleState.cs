/*
 * Live summon idle: it behaves like FSMIdleState, except that target search is skipped while the
 * summon's owner is in GateOn, CameraEvent or DelayControlIdle.
 */
using UnityEngine;
using System;
using ZenriMex;
using ProtoData;

public class LiveSummonIdleState : FSMIdleState
{
    protected LiveSummon m_Summon = null;

    public LiveSummonIdleState() {}

    public override void InitState(eActorStateID oldState)
    {
        base.InitState(oldState);

        // m_Summon stays null when npc is not a LiveSummon, and Action then always runs the base
        // logic.
        m_Summon = npc as LiveSummon;
    }

    public override float Action()
    {
        // 소환수를 관리하는 마스터가 없거나 이동 불가 상태인 경우 처리 한다.
        if (m_Summon != null)
        {
            Actor actor = m_Summon.m_Owner;

            if (actor.CurStateID == eActorStateID.GateOn ||
                actor.CurStateID == eActorStateID.CameraEvent ||
                actor.CurStateID == eActorStateID.DelayControlIdle)
            {
                return 0.0f;
            }
        }

        base.Action();

        return 0.0f;
    }
}

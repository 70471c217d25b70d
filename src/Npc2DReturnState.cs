/*
 * Return state for 2D NPCs. It replays the Return animation whenever the facing direction changes
 * or the clip stops.
 */
using UnityEngine;
using ProtoData;
using System;
using ZenriMex;

public class Npc2DReturnState : NpcReturnState
{
    NpcControl npc2D
    {
        get
        {
            return m_MomActor as NpcControl;
        }
    }

    public override float Action()
    {
        if (npc2D.oldAimDir != npc2D.GetAnimDir() || npc.IsPlayingAnim() == false)
        {
            npc.PlayAnimation(eActorStateID.Return);
        }

        return 0.5f;
    }
}

/*
 * Idle state for a skill object. On entry, the host broadcasts the Idle state with the object's
 * position. Each Action call searches by distance for a target of the object's target type and
 * stores it for SkillObject.DoSkill.
 */
using UnityEngine;
using System;

public class SkillObjIdle : NpcState
{
    private SkillObject skillObj { get { return npc as SkillObject; } }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Idle;
    }

    public override void InitState(eActorStateID oldState)
    {
        if (ZenriMex.ZenriMexMgr.IsHost)
        {
            SendStateSync();
        }
    }

    public override void OnDestroy(eActorStateID changingState)
    {
		// Nothing.
    }

    public override void SendStateSync()
    {
        object[] _Sends = new object[1];
        _Sends[0] = npc.myTransform.position;
                
        npc.ADO.Send(102, ZenriMex.Target.OTHERS, new object[] { (int)eActorStateID.Idle, _Sends });
    }

    public override float Action()
    {
        int TraceTargetMask = -1;
        // Starts from all bits set and clears bits 4, 5, 6, 8 and 9, so those five bit positions
        // are left out of the search mask.
        TraceTargetMask = TraceTargetMask & ~((1 << 6) | (1 << 5) | (1 << 4) | (1 << 9) | (1 << 8));

        // DoSkill checks this target for null and for the Die state before aiming at it.
        skillObj.m_ActionTarget = npc.FindActorByDistance(skillObj.m_TargetType, true, TraceTargetMask);

        return 0.1f;
    }
}

/*
 * Skill state for skill objects: after the base setup, it removes the ready effect registered
 * under this object's uid and starts the skill at once.
 */
using UnityEngine;

public class SkillObjSKillState : NpcSkillState
{
    public override void InitState(eActorStateID oldState)
    {
        base.InitState(oldState);
        GameMgr.Instance.readyEffectMgr.DestroyEffect(npc.uid);
        SkiilInit();
    }
}

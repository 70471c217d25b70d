/*
 * Die state that, on entry, removes its owning actor from its NpcGroup by group ID; exit and sync
 * do nothing.
 */
using UnityEngine;

public class DestroyedState : ActorState
{
    public override eActorStateID GetStateID()
    {
        return eActorStateID.Die;
    }
    public override void OnDestroy(eActorStateID changingState)
    {
    }
    public override void InitState(eActorStateID oldState)
    {
		// 그룹 리스트에서 삭제하기
		NpcGroup.DelActor(m_MomActor.GroupID, m_MomActor);
    }
    public override void SendStateSync()
    {
    }
}

/*
 * Defines three mesmerize effects, confusion, stun and sleep. Each sets a display name from a
 * localized string and takes its length from OptionVlu1. On init, each forces its actor into the
 * matching state, but only on the client that controls that actor: the owner of a player
 * character, or the host for bosses and monsters. The state change is also skipped when the actor
 * has mesmerize disabled or is dead.
 */
using ZenriMex;
using ProtoData;
using UnityEngine;

public class ConfusionBuf : MesmerizeBuff {

    public ConfusionBuf(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_BuffLenth = BuffInfo.OptionVlu1;  //디버프타입일경우 지속시간
        m_MeserizeName = m_MeserizeName = LocalizeArdor.GetUIString("MES_CONFUSION", "UI_ST");
    }
    public override void OnInit(bool bCri) {
        // && binds tighter than ||, so this reads: own PC, or a boss or monster while this client
        // is host.
        if (m_MomActor.actorType == eActorType.PC && m_MomActor.isMine == true ||
                (m_MomActor.actorType == eActorType.Boss || m_MomActor.actorType == eActorType.Monster) && ZenriMexMgr.IsHost) {
            if (m_MomActor.m_bEnbalMez && m_MomActor.CurStateID != eActorStateID.Die) {
                m_MomActor.ChangeState(eActorStateID.Confusion);
            }
        }
        base.OnInit(bCri);
    }
}
public class StunBuf : MesmerizeBuff {

    public StunBuf(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_BuffLenth = BuffInfo.OptionVlu1;  //디버프타입일경우 지속시간
        // The Stun option ID gets the stun name; any other option ID on this class is shown as
        // paralysis.
        if (m_BufOptID == eBuffOptionID.Stun) {
            m_MeserizeName = LocalizeArdor.GetUIString("MES_STUN", "UI_ST"); ;
        }
        else {
        m_MeserizeName = LocalizeArdor.GetUIString("PARALYSIS", "UI_ST");
        }
    }
    public override void OnInit(bool bCri) {
        if (m_MomActor.actorType == eActorType.PC && m_MomActor.isMine == true ||
                (m_MomActor.actorType == eActorType.Boss || m_MomActor.actorType == eActorType.Monster) && ZenriMexMgr.IsHost) {
            if (m_MomActor.m_bEnbalMez && m_MomActor.CurStateID != eActorStateID.Die) {
                m_MomActor.ChangeState(eActorStateID.Stun);
            }
        }
        base.OnInit(bCri);
    }
}
public class SleepBuf : MesmerizeBuff {

    public SleepBuf(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_BuffLenth = BuffInfo.OptionVlu1;  //디버프타입일경우 지속시간
        m_MeserizeName = LocalizeArdor.GetUIString("MES_SLEEP", "UI_ST"); ;
    }


    public override void OnInit(bool bCri) {
        if (m_MomActor.actorType == eActorType.PC && m_MomActor.isMine == true ||
                (m_MomActor.actorType == eActorType.Boss || m_MomActor.actorType == eActorType.Monster) && ZenriMexMgr.IsHost) {
            if (m_MomActor.m_bEnbalMez && m_MomActor.CurStateID != eActorStateID.Die) {
                m_MomActor.ChangeState(eActorStateID.Sleep);
            }
        }
        base.OnInit(bCri);
    }
}

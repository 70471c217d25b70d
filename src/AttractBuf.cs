/*
 * Three mesmerize buffs that take over an actor for a set length and undo their changes in
 * OnBufEnd. AttractBuf saves the actor's team, and for a PC its control mode, before moving it to
 * an attack team, setting control to Auto and stopping NPC AI. UnmovableBuf applies its effect at
 * construction: it lowers the RVO speed by 1000 and later adds the same 1000 back. ProvocationBuf
 * only clears targets when it ends. State changes run only on the owning client for its own PC, or
 * on the host for NPC types.
 */
using UnityEngine;
using Pathfinding;
using ProtoData;
using ZenriMex;

public class AttractBuf : MesmerizeBuff
{
    /// <summary>
    /// Saved in OnInit for every actor, and from the CharacterControl for a PC that has one;
    /// ResetTeamID restores it for PCs and live summons alike.
    /// </summary>
    eTeamID m_OldTeamID;
    ControlMode m_OldControlMode;
	//-----------------------------------------------
	public AttractBuf( SummonsBFSKillInfo BuffInfo , Actor MomActor ) : base( BuffInfo , MomActor ) 
    {
        // OptionVlu1 sets the buff length here, unlike the damage buffs, which read it from
        // OptionVlu2.
        m_BuffLenth = BuffInfo.OptionVlu1;
        m_MeserizeName = LocalizeArdor.GetUIString("MES_ATTRACT", "UI_ST");
    }
	//-----------------------------------------------
	public override void OnInit(bool bCri) 
    {
        base.OnInit( bCri );
        // Captured before SetTeamID runs, since that call overwrites teamID and the old value
        // would otherwise be lost.
        m_OldTeamID = m_MomActor.teamID;
        if (m_MomActor.actorType == eActorType.PC)
        {
            CharacterControl CC = m_MomActor.GetComponent<CharacterControl>();
            if (CC)
            {
                m_OldTeamID  = CC.teamID;
                m_OldControlMode = CC.m_CurControlMode;
                // The previous mode is saved first so OnBufEnd can put it back; a PC without a
                // CharacterControl keeps its mode and leaves m_OldControlMode at its default.
                CC.m_CurControlMode = ControlMode.Auto;
            }
        }

        SetTeamID();
        m_MomActor.m_bAttract = true;
        // Drops any target chosen under the old team.
        m_MomActor.m_ActionTarget = null;
        // Only one client drives the state change: the owner for its own PC, or the host for Boss,
        // Monster and Keep actors. Every other client skips it.
        if ((m_MomActor.actorType == eActorType.PC && m_MomActor.isMine) ||
            ((m_MomActor.actorType == eActorType.Boss || m_MomActor.actorType == eActorType.Monster || m_MomActor.actorType == eActorType.Keep)
            && ZenriMex.ZenriMexMgr.IsHost))
        {
            // Dead actors, and those with m_bEnbalMez false, keep their current state.
            if (m_MomActor.CurStateID != eActorStateID.Die && m_MomActor.m_bEnbalMez)
            {
                m_MomActor.ChangeState(eActorStateID.Idle);
            }
        }
	}
	//-----------------------------------------------
    protected override void OnBufEnd()
    {
        if (m_MomActor.actorType == eActorType.PC)
        {
            CharacterControl CC = m_MomActor.GetComponent<CharacterControl>();
            if(CC)
            {
                CC.m_CurControlMode  = m_OldControlMode;
            }
        }
        // Runs after the control mode is restored, so teamID returns from the saved value for PCs
        // and live summons.
        ResetTeamID();
        m_MomActor.m_bAttract = false;
        Actor.ResetThisTarget(m_MomActor.uid);
        if ((m_MomActor.actorType == eActorType.PC && m_MomActor.isMine) ||
            ((m_MomActor.actorType == eActorType.Boss || m_MomActor.actorType == eActorType.Monster || m_MomActor.actorType == eActorType.Keep)
            && ZenriMex.ZenriMexMgr.IsHost))
        {
            if (m_MomActor.CurStateID != eActorStateID.Die && m_MomActor.m_bEnbalMez )
            {
                m_MomActor.ChangeState(eActorStateID.Idle);
            }
        }
    }
	//-----------------------------------------------
    void SetTeamID()
    {
        if (m_MomActor.actorType == eActorType.PC || m_MomActor.actorType == eActorType.LiveSummons)
        {
            // For example, Blue becomes AttackBluePc, and any other team, Red included, becomes
            // AttackRedPc.
            if (m_MomActor.teamID == eTeamID.Blue)
            {
                m_MomActor.teamID  = eTeamID.AttackBluePc;
            }
            else
            {
                m_MomActor.teamID  = eTeamID.AttackRedPc;
            }
        }
        else if (m_MomActor.actorType == eActorType.Boss || m_MomActor.actorType == eActorType.Monster)
        {
            // The as cast yields null for a Boss or Monster actor that is not an Npc, and the null
            // check then skips the AI calls.
            Npc TheNpc = m_MomActor as Npc;
            
            if (TheNpc != null && TheNpc.ai != null)
            {
                // The current action is finished before the AI is stopped with true; ResetTeamID
                // later calls StopAI with false.
                TheNpc.ai.FinishAction();
                TheNpc.ai.StopAI(true);
            }
                
            m_MomActor.teamID = eTeamID.AttackNpc;
        }
    }
	//-----------------------------------------------
    void ResetTeamID()
    {
        if (m_MomActor.actorType == eActorType.Boss || m_MomActor.actorType == eActorType.Monster)
        {
            // Looked up by component name here rather than by cast; both paths are guarded against
            // null.
            Npc TheNpc = m_MomActor.GetComponent("Npc") as Npc;
            if (TheNpc != null && TheNpc.ai != null)
                TheNpc.ai.StopAI(false);
            // NPCs are set to White, not to a saved team, since m_OldTeamID is only restored for
            // PCs and live summons.
            m_MomActor.teamID  = eTeamID.White;
        }
        else if (m_MomActor.actorType == eActorType.PC || m_MomActor.actorType == eActorType.LiveSummons)
        {
            m_MomActor.teamID  = m_OldTeamID;
        }
    }
}

public class UnmovableBuf : MesmerizeBuff 
{
    ControlMode m_OldControlMode;

	//-----------------------------------------------
	public UnmovableBuf( SummonsBFSKillInfo BuffInfo , Actor MomActor ) : base( BuffInfo , MomActor ) 
    {
        m_BuffLenth = BuffInfo.OptionVlu1;
        m_MeserizeName = LocalizeArdor.GetUIString("MES_UNMOVABLE", "UI_ST");
        m_MomActor.m_ActionTarget = null;
        // This must stay paired with the AddSpeed(1000) in OnBufEnd, or the actor keeps a lasting
        // speed change.
        m_MomActor.rvoController.AddSpeed(-1000);
        // Keep actors are not part of this state change, unlike in AttractBuf.
        if ( ( m_MomActor.actorType == eActorType.PC && m_MomActor.isMine  ) ||
            ( ( m_MomActor.actorType == eActorType.Boss || m_MomActor.actorType == eActorType.Monster ) 
            && ZenriMex.ZenriMexMgr.IsHost ) ) 
        {
            if (m_MomActor.CurStateID != eActorStateID.Die && m_MomActor.m_bEnbalMez) 
            {
                m_MomActor.ChangeState(eActorStateID.Unmovable);
            }
        }
	}
	//-----------------------------------------------
    protected override void OnBufEnd()
    {
        m_MomActor.m_ActionTarget = null;
        m_MomActor.rvoController.AddSpeed(1000);
        // Runs after the speed is restored.
        m_MomActor.rvoController.InitOldTargetPos();
        if ((m_MomActor.actorType == eActorType.PC && m_MomActor.isMine) ||
            ((m_MomActor.actorType == eActorType.Boss || m_MomActor.actorType == eActorType.Monster)
            && ZenriMex.ZenriMexMgr.IsHost))
        {
            // Besides death, the skill and summon FSM states are excluded so that ending the buff
            // does not force such an actor back to Idle.
            if (m_MomActor.CurStateID != eActorStateID.Die &&
                m_MomActor.CurStateID != eActorStateID.FSMSkill &&
                m_MomActor.CurStateID != eActorStateID.FSMSummonGen &&
                m_MomActor.CurStateID != eActorStateID.FSMOwnSkill &&
                m_MomActor.m_bEnbalMez)
            {
                m_MomActor.ChangeState(eActorStateID.Idle);
            }
        }
    }

}

public class ProvocationBuf : MesmerizeBuff
{

    //-----------------------------------------------
    public ProvocationBuf(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor)
    {
        m_BuffLenth = BuffInfo.OptionVlu1;
        m_MeserizeName = LocalizeArdor.GetUIString("MES_PROVOCATION", "UI_ST");
    }
    //-----------------------------------------------
    protected override void OnBufEnd()
    {
        // Both targets are cleared when the buff ends; this class has no OnInit override, so
        // start-up is left to the base class.
        m_MomActor.m_ProvocationTarget = null;
        m_MomActor.m_ActionTarget = null;
    }
}

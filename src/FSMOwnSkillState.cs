/*
 * Own-skill variant driven by the game FSM. It books the skill like CharOwnSkillState but starts
 * the player skill's cooldown, syncs whenever the network actor is owned, and skips target marking
 * and map tinting. Update runs the created skill the same way and calls EndSkill once, guarded by
 * m_bEnd, which picks Unmovable or Idle.
 */
using UnityEngine;
using ZenriMex;

public class FSMOwnSkillState : CharOwnSkillState
{
	/// <summary>
	/// Set before EndSkill so the transition runs once even if Update is called again.
	/// </summary>
	protected bool			m_bEnd;
	
    public FSMOwnSkillState()
    {
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.FSMOwnSkill;
    }
	
	public override void ChaUserControlUpdate()
	{
	}

    public override void InitState(eActorStateID oldState)
    {
		m_bEnd = false;
		m_Control.rvoController.StopMoving();
		
		m_SkillID	= m_Control.bookedSkillID;
		m_bNeedTarget= m_Control.bSkillNeedTarget;
		m_Skill		= null;
		
		m_PassTime 	= 0.0f;	
		m_bCancel 	= true;
		
		ProtoData.SkillProtoInfo info = ProtoData.SummonsSkillProto.GetInfo(m_SkillID);
		
		string strCharName = string.Empty;
		m_Control.PlayAnimationByName("Skill", true);
		m_Control.MySkillMgr.m_PlayerSkill.SetCoolTime();
		if(InGameLeftMsg.instance != null)
		{
			strBuilder.Length = 0;
			switch (m_Control.PcType) {
			case eActorPcType.Fighter:
					strCharName = LocalizeArdor.GetUIString("WARRIOR_NAME", "UI_ST");
					strBuilder.AppendFormat(LocalizeArdor.GetUIString("CHARSKILL_USE_MSG", "UI_ST"), LocalizeArdor.GetUIString("PROVOCATION", "UI_ST"));
				break;
			case eActorPcType.Archer:
					strCharName = LocalizeArdor.GetUIString("ARCHER_NAME", "UI_ST");
					strBuilder.AppendFormat(LocalizeArdor.GetUIString("CHARSKILL_USE_MSG", "UI_ST"), LocalizeArdor.GetUIString("MULTI_SHOT", "UI_ST"));
				break;
			case eActorPcType.Wizard:
					strCharName = LocalizeArdor.GetUIString("WIZARD_NAME", "UI_ST");
					strBuilder.AppendFormat(LocalizeArdor.GetUIString("CHARSKILL_USE_MSG", "UI_ST"), LocalizeArdor.GetUIString("SHIELD", "UI_ST"));
				break;
			}
			
			string strDesc = string.Empty;
			string strEffect = string.Empty;
			CommFunc.SkillStringInfo(m_SkillID, 0, out strDesc, out strEffect);
			PutBattleText(strCharName, strBuilder.ToString());
		}
		
		if(m_Control.ADO.isMine) SendStateSync();
		
		
		if(m_bNeedTarget)
		{
			m_Control.skillDir = (m_Control.m_ActionTarget.myTransform.position - m_Control.myTransform.position).normalized;
			m_Control.myTransform.rotation = Quaternion.LookRotation(m_Control.skillDir);
			
			Npc npc = m_Control.m_ActionTarget as Npc;
			if(npc != null)
			{
				npc.SkillAttackedByPlayer(m_Control.uid);
			}
		}
    }

    public override void Update()
    {
		if(m_bEnd == true)
			return;
		
		if(m_Skill == null)
		{
			// While the skill is not created yet, a targeted skill ends early if its target is
			// gone or dead.
			if(m_bNeedTarget)
			{
				if((m_Control.m_ActionTarget == null) ||
					(m_Control.m_ActionTarget.CurStateID == eActorStateID.Die))
				{
					m_bEnd = true;
					EndSkill();
				}
			}
			
			return;
		}
		
		if((m_bCancel == true) && (m_Skill.UpdateFrame(Time.fixedDeltaTime) == false))
		{
			m_bCancel = false;
		}
		
		if(m_bCancel == false)
		{
			// As in the base state, a looping Skill clip ends the state as soon as the skill's
			// active phase is over.
			if((m_Control.animation.isPlaying == false) ||
				(m_Control.animation["Skill"].wrapMode == WrapMode.Loop))
			{
				m_bEnd = true;
				EndSkill();
			}
		}
    }

    private void EndSkill()
    {
		// The booked skill is cleared here because this OnDestroy does not clear it.
		m_Control.bookedSkillID = 0;
		MesmerizeBuff buff = m_Control.CurMesBuff;
		// Only UnMovevle carries over; every other mesmerize buff still leads to Idle.
		if((buff != null) && (buff.BufOptID == eBuffOptionID.UnMovevle))
		{
			m_Control.ChangeState(eActorStateID.Unmovable);
			return;
		}
		
		m_Control.ChangeState(eActorStateID.Idle);
    }

    public override void OnDestroy(eActorStateID changingState)
    {
		// Skips the base cleanup, so only the skill is notified, with m_bCancel true if it had not
		// finished.
		if(m_Skill != null)
			m_Skill.OnDestroy(m_bCancel);
    }
}

/*
 * Runs a character's own class skill. InitState reads the booked skill ID and target flag, posts a
 * battle message with class and skill name, plays the Skill animation and, for a locally played
 * character, syncs, starts the cooldown, marks the target and tints the map. The skill object is
 * created later through DoSkill, and Update drives it until it reports done and the animation
 * ends. OnDestroy undoes the mark and tint and tells the skill whether it was cut short.
 */
using UnityEngine;
using ZenriMex;

public class CharOwnSkillState : CharSkillReadyState
{
	protected int			m_SkillID;
    protected Skill			m_Skill;
	/// <summary>
	/// Stays true until the skill's UpdateFrame returns false; its value at OnDestroy tells the
	/// skill whether it was interrupted.
	/// </summary>
	protected bool			m_bCancel;
	
    public CharOwnSkillState()
    {
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.OwnSkill;
    }

    public override void InitState(eActorStateID oldState)
    {
		m_Control.rvoController.StopMoving();
		
		m_SkillID	= m_Control.bookedSkillID;
		m_bNeedTarget= m_Control.bSkillNeedTarget;
		m_Skill		= null;
		
		m_PassTime 	= 0.0f;	
		m_bCancel 	= true;
		
		ProtoData.SkillProtoInfo info = ProtoData.SummonsSkillProto.GetInfo(m_SkillID);
		string strCharName = string.Empty;
		if(InGameLeftMsg.instance != null)
		{
			strBuilder.Length = 0;
			// Fighter, Archer and Wizard each insert their own skill label into the shared use
			// message; any other type leaves name and message empty.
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
		

		m_Control.PlayAnimationByName("Skill", true);
		
		// Only a locally owned character without AI syncs, sets cooldown 100, marks the target and
		// tints the map.
		if(m_Control.ADO.isMine && (m_Control.ai == null))
		{
			SendStateSync();
			m_Control.MySkillMgr.SetCoolTime(100);
			if(m_Control.m_ActionTarget != null)
			{
				EnemyTargetEffect ete = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();
			
				if(ete != null)
					ete.AttachTargetEffect();
			}
			
			GameMgr.Instance.ChangeMapColor(true);
		}
		
		// A targeted skill turns to face the target first, and an NPC target is told which player
		// attacked it.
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
	
	public override void SendStateSync()
	{
		object[] param = new object[4];
		param[0] = m_Control.myTransform.position;
		param[1] = m_SkillID;
		param[2] = m_Control.skillDir;
		param[3] = m_bNeedTarget;
		
		m_Control.ADO.Send((ushort)eActorSRFC.SyncState, Target.Server, (int)GetStateID(), param);
	}
	
	public override void ChaUserControlUpdate()
	{
		base.ChaUserControlUpdate();
	}
	
	public void DoSkill()
	{
		SkillInit();
	}

	/// <summary>
	/// Creates the skill at most once: later calls return early, and an unknown skill ID leaves
	/// m_Skill null so Update does nothing.
	/// </summary>
	public virtual void SkillInit()
    {
		if(m_Skill != null)
			return;
		
		ProtoData.SkillProtoInfo info = ProtoData.SummonsSkillProto.GetInfo(m_SkillID);
		if(info == null)
			return;
		 
		m_Skill = m_Control.GetSkill((eSkillType)info.m_Type);
		if(m_Skill != null)
		{
			m_Skill.Init(m_Control, m_Control.m_ActionTarget, m_Control.skillDir, m_Control.CenterPosition, m_SkillID, 100, false);
		}
    }
	
	public override void OnTrigerEnter(Actor EnterActor)
	{
		if(m_Skill != null)
			m_Skill.OnTrigerEnter(EnterActor);
	}

    public override void Update()
    {
		// Nothing runs until DoSkill has created the skill.
		if(m_Skill == null)
			return;
		
		// UpdateFrame advances the skill by the fixed time step each frame until it returns false,
		// which ends its active phase.
		if((m_bCancel == true) && (m_Skill.UpdateFrame(Time.fixedDeltaTime) == false))
		{
			m_bCancel = false;
		}
		
		if(m_bCancel == false)
		{
			// The state then ends when the animation stops, or at once if the Skill clip loops,
			// since a looping clip keeps playing.
			if((m_Control.animation.isPlaying == false) ||
				(m_Control.animation["Skill"].wrapMode == WrapMode.Loop))
			{
				if(m_Control.isMine == true)
				{
					if((m_Control.m_ActionTarget != null) &&
						(m_Control.m_ActionTarget.CurStateID != eActorStateID.Die))
					{
						m_Control.ChangeState(eActorStateID.OnTarget);
					}
					else
					{
						m_Control.ChangeState(eActorStateID.Idle);
					}
				}
			}
		}
    }

    public override void OnDestroy(eActorStateID changingState)
    {
		// Clearing the booked ID here consumes the skill however the state is left.
		m_Control.bookedSkillID = 0;
		
		if(m_Control.m_ActionTarget != null)
		{
			EnemyTargetEffect ete = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();
			
			if(ete != null)
				ete.DettachTargetEffect();
		}
		
		if(m_Skill != null)
			m_Skill.OnDestroy(m_bCancel);
		
		if(m_Control.ADO.isMine)
		{
			GameMgr.Instance.ChangeMapColor(false);
		}
    }
}

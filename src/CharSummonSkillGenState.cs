/*
 * Runs summon generation for the character. InitState reads the booked summon, shows the skill's
 * name and text, and removes any previous live summon. It then starts skill slot 0, and the owning
 * client broadcasts the state. Update waits for a new live summon to appear, then fades the
 * character in and hides its shadow. Once that summon reports m_bEndGen, the local
 * player-controlled owner sets the cooldown, sends SummonGenEnd and switches to SkillIdle.
 * OnDestroy sends Death for a summon that never finished, fades the character back and clears the
 * booking.
 */
using ZenriMex;
using ProtoData;
using UnityEngine;

public class CharSummonSkillGenState : CharSkillReadyState
{
	protected bool m_bGenSummon;
	protected bool m_bGenEnd;
	
	// [0~2번] 0번은 기본 변신기
	protected Skill[] m_Skill = new Skill[3];
	protected bool[] m_EndCheck = new bool[3];
	
	public CharSummonSkillGenState():base(){}

	public override eActorStateID GetStateID()
	{
		return eActorStateID.SummonGen;
	}	
	
	public override void InitState(eActorStateID oldState)
	{
		m_Control.rvoController.StopMoving();
		m_Control.animation.Stop();
		
		m_bGenSummon = false;
		m_SummonID = m_Control.bookedSummonID;
		m_SummonSkillLevel = m_Control.bookedSummonSkillLevel;
		m_SummonIdx = m_Control.bookedSummonIdx;
		
		SkillUpProtoInfo skillupInfo = SummonsSkillUpProto.GetInfo(m_SummonID, m_SummonSkillLevel);		
		SkillProtoInfo skillInfo = SummonsSkillProto.GetInfo(skillupInfo.m_ActiveSkillID1);
		SummonsProtoInfo BossInfo = SummonsProto.GetSummonsInfo(m_SummonID);
							
		string skillname = string.Empty;
		string explain = string.Empty;
		CommFunc.SkillStringInfo(skillupInfo.m_ActiveSkillID1, m_SummonID, out skillname, out explain);
		PutBattleText(skillname, explain);
		
		// Only the owner sends Death for the old summon, but every client drops its reference, so
		// Update reacts only to a summon assigned after this point.
		if(m_Control.isMine && m_Control.m_LiveSummon != null)
		{
			m_Control.m_LiveSummon.Send((ushort)eActorSRFC.Death, (byte)0);
		}	
		m_Control.m_LiveSummon = null;
		
		m_bGenEnd = false;
		
		// Only slot 0 is started here; the public SkillInit tries all three slots.
		SkillInit (0, skillupInfo.m_ActiveSkillID1, m_SummonIdx);		   
		
		if(m_Control.ADO.isMine)
		{
			SendStateSync();
		
			if(m_Control.m_ActionTarget != null)
			{
				EnemyTargetEffect target = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();			
				if(target != null)
				{
					target.AttachTargetEffect();
				}				
			}
		}
    }
    
    /// <summary>
    /// The payload order is position, summon ID, skill level and summon index, sent together with
    /// this state's ID.
    /// </summary>
    public override void SendStateSync()
	{						
		object[] scripts = new object[4];		
		scripts[0] = m_Control.myTransform.position;
		scripts[1] = m_SummonID;
		scripts[2] = m_SummonSkillLevel;
		scripts[3] = m_SummonIdx;
		m_Control.ADO.Send((ushort)eActorSRFC.SyncState, (ZenriMex.Target)0, (int)GetStateID(), scripts);
	}

	// 스킬 초기화
	public void SkillInit()
	{
		// Returns at once whenever slot 0 already holds a skill, which is the case once InitState
		// has filled it.
		if (m_Skill[0] != null) return;		
		
		// 0번 스킬은 애니메이션과 파티클효과만 있다. 1,2번은 버프를 넣어줄 수 있다.	
		SkillUpProtoInfo skillupInfo = SummonsSkillUpProto.GetInfo(m_SummonID, m_SummonSkillLevel);
		SkillInit (0, skillupInfo.m_ActiveSkillID1, m_SummonIdx);
		SkillInit (1, skillupInfo.m_ActiveSkillID2, m_SummonIdx);
		SkillInit (2, skillupInfo.m_ActiveSkillID3, m_SummonIdx);
	}

	protected void SkillInit(int idx, int skillID, byte SlotNo)
	{
		SkillProtoInfo info = SummonsSkillProto.GetInfo(skillID);
		// As in the preview state, a slot with no skill entry or no matching skill counts as
		// finished. Only slot 0 is flagged as the base skill.
		m_EndCheck[idx] = true;
		if (info == null) return;

		m_Skill[idx] = m_Control.GetSkill((eSkillType)info.m_Type);
		if (m_Skill[idx] != null)
		{
			m_EndCheck[idx] = false;
			float mycooltime  = m_Skill[idx].Init(m_Control, m_Control.m_ActionTarget, m_Control.skillDir, m_Control.myTransform.position, skillID, SlotNo, false);
			if( idx == 0 )
			{
				m_Skill[idx].bBaseSkill = true;
			}
			else
			{
				m_Skill[idx].bBaseSkill = false;
			}
		}
	}	

	public override void Update()
	{	    	
		// Fade-in and shadow hiding are applied on every frame that a live summon exists.
		if (m_Control.m_LiveSummon != null)
		{			
			m_bGenSummon = true;
			m_Control.m_ePcFadeState = eFadeState.FS_In;
			m_Control.ActiveShadow(false);
			m_Control.m_PcFadeScaleFactor = 3f;
		}
		
		if (m_bGenSummon && !m_bGenEnd)
		{
			//환생술
			if (m_Control.m_LiveSummon.m_bEndGen)
			{
				m_bGenEnd = true;
												
				// Only the local owner with no AI attached leaves the state. Other copies just set
				// m_bGenEnd and stay in this state.
				if(m_Control.isMine && m_Control.ai == null)
				{
					m_Control.MySkillMgr.SetCoolTime(m_SummonIdx);
										
					m_Control.m_LiveSummon.Send((ushort)eActorSRFC.SummonGenEnd, (byte)0);
					m_Control.ChangeState(eActorStateID.SkillIdle);
				}
			}
		}

		// Only slot 0 is ticked here, even when more slots were filled.
		if (m_Skill[0] == null) return;
		
	    //0번 스킬은 애니메이션과 파티클효과만 있다. 1,2번은 버프를 넣어줄 수 있다.        		
        if (m_EndCheck[0] == false)
        {
          	m_EndCheck[0] = !m_Skill[0].UpdateFrame(Time.fixedDeltaTime);
		}
	}


	public override void OnDestroy(eActorStateID changingState)
	{
		//환생하다가 실패하면
		if (m_Control.isMine && m_Control.m_LiveSummon != null && !m_Control.m_LiveSummon.m_bEndGen)
		{
			m_Control.m_LiveSummon.Send((ushort)eActorSRFC.Death, (byte)0);
		}			

		//환생
      	m_Control.m_ePcFadeState = eFadeState.FS_Out;
		m_Control.ActiveShadow(true);
      	m_Control.m_PcFadeScaleFactor = 3f;		
		m_Control.bookedSummonID = 0;					
		
		
		if(m_Control.m_ActionTarget != null)
		{
			EnemyTargetEffect target = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();			
			if(target != null)
			{
				target.DettachTargetEffect();
			}				
		}		
      	
      	// Only slot 0 is destroyed when the state ends.
      	if (m_Skill[0] != null)
        {
          	m_Skill[0].OnDestroy(false);
          	m_Skill[0] = null;
        }   	
	}	
}

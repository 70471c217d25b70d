/*
 * AI-driven summon generation. InitState repeats the base setup but skips the target effect.
 * Update leaves through EndSkill once the live summon finishes generating, or if it disappears
 * after having appeared. m_bEnd stops any further updates, and ChaUserControlUpdate does nothing.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;

public class FSMSummonGenState : CharSummonSkillGenState
{
	protected bool m_bEnd = false;
	public FSMSummonGenState():base(){}

	public override eActorStateID GetStateID()
	{
		return eActorStateID.FSMSummonGen;
	}
	
	public override void ChaUserControlUpdate()
	{
	}
	
	public override void InitState(eActorStateID oldState)
	{		
		m_bEnd = false;
		m_Control.rvoController.StopMoving();
		m_Control.animation.Stop();		
		
		m_bGenSummon = false;
		m_bGenEnd = false; 
		m_SummonID = m_Control.bookedSummonID;
		m_SummonSkillLevel = m_Control.bookedSummonSkillLevel;
		m_SummonIdx = m_Control.bookedSummonIdx;
		
		SkillUpProtoInfo skillupInfo = SummonsSkillUpProto.GetInfo(m_SummonID, m_SummonSkillLevel);		
		SkillProtoInfo skillInfo = SummonsSkillProto.GetInfo(skillupInfo.m_ActiveSkillID1);
		SummonsProtoInfo BossInfo = SummonsProto.GetSummonsInfo(m_SummonID);
		string skillname = string.Empty;
		string explain = string.Empty;
		CommFunc.SkillStringInfo(skillInfo.m_ID, m_SummonID, out skillname, out explain);
		PutBattleText(skillname, explain);
		
		if(m_Control.isMine && m_Control.m_LiveSummon != null)
		{
			m_Control.m_LiveSummon.Send((ushort)eActorSRFC.Death, (byte)0);
		}	
		m_Control.m_LiveSummon = null;
		
		SkillInit (0, skillupInfo.m_ActiveSkillID1, m_SummonIdx);
		if(m_Control.ADO.isMine)
			SendStateSync();		
	}

	public override void Update()
	{
		if(m_bEnd) return;
		
		// Fade-in is applied only while generation is still in progress.
		if (m_Control.m_LiveSummon != null && !m_bGenEnd)
		{			
			m_bGenSummon = true;
			m_Control.m_ePcFadeState = eFadeState.FS_In;
			m_Control.m_PcFadeScaleFactor = 3f;
		}
		
		if (m_bGenSummon && !m_bGenEnd)
		{
			//환생술
			if (m_Control.m_LiveSummon != null)
			{
				// Cooldown, fade-out and clearing the booking happen on every client here. Only
				// the owner also sends SummonGenEnd and, in PVP, updates the PVP game UI.
				if (m_Control.m_LiveSummon.m_bEndGen)
				{
					m_bGenEnd = true;	
									
	        		m_Control.m_ePcFadeState = eFadeState.FS_Out;
	          		m_Control.m_PcFadeScaleFactor = 3f;
					
					m_bEnd = true;
			  		
					m_Control.MySkillMgr.SetCoolTime(m_SummonIdx);		
					m_Control.bookedSummonID = 0;
					EndSkill();
					if(m_Control.isMine)
					{																				
						m_Control.m_LiveSummon.Send((ushort)eActorSRFC.SummonGenEnd, (byte)0);
						
						if(ZenriMexMgr.gameOpenType == eGameOpenType.PVP)
							UIStateMachine.StaticUIMachine.GameUI_PVP.SetSummonSkill(m_Control.teamID, (byte)m_Control.PcType, m_SummonID);
						
						return;
					}
				}
			}
			else
			{
				// A live summon that disappears after appearing ends the state without setting the
				// cooldown or clearing the booking.
				m_bEnd = true;
				EndSkill();
				return;
			}
		}
		
		// Animations end at once, so only slot 0 is checked.
		if (m_Skill[0] == null) return;
		
		//애니메이션은 즉시 끝나므로 0번 스킬만 체크한다.        		
        if (m_EndCheck[0] == false)
        {
			m_EndCheck[0] = !m_Skill[0].UpdateFrame(Time.fixedDeltaTime);
        }
	}
	
	/// <summary>
	/// While an UnMovevle mesmerize buff is active the character goes to Unmovable; otherwise it
	/// goes to Idle.
	/// </summary>
	void EndSkill()
	{		
        MesmerizeBuff mesmerizeBuff = m_Control.CurMesBuff;		
        if (mesmerizeBuff != null && mesmerizeBuff.BufOptID == eBuffOptionID.UnMovevle)
        {
          	m_Control.ChangeState(eActorStateID.Unmovable);             
        }
		else
			m_Control.ChangeState(eActorStateID.Idle);			
	}

	public override void OnDestroy(eActorStateID changingState)
	{
		if (m_Control.isMine && m_Control.m_LiveSummon != null && !m_Control.m_LiveSummon.m_bEndGen)
		{
			m_Control.m_LiveSummon.Send((ushort)eActorSRFC.Death, (byte)0);
		}		

		//환생
		if(!m_bGenEnd)
		{
			m_Control.m_ePcFadeState = eFadeState.FS_Out;
      		m_Control.m_PcFadeScaleFactor = 3f;	
			m_Control.bookedSummonID = 0;			
		}
      	
      	if (m_Skill[0] != null)
        {
          	m_Skill[0].OnDestroy(false);
          	m_Skill[0] = null;
        }   		
	}	
}

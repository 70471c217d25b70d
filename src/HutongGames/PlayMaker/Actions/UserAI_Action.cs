/*
 * PlayMaker actions for user-side AI, whose owner is a child object: UserAI and CharacterControl
 * are looked up on the owner's parent, either directly or through CharacterControl.ai.
 * Action-style states call the matching UserAI method once per entry, on the first update where
 * the AI is not stopped. They finish at once if no UserAI was found. UAI_CheckRedZone and
 * UAI_CheckSkill only write FSM variables in OnEnter: whether to dodge a red zone and which skill
 * type to use.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 기본 평타를 한번 친다.
	/// </summary>
	[ActionCategory("AI")]
	[Tooltip("기본 평타를 한번 친다.")]
	public class UAI_Attack : FsmStateAction
	{
		private UserAI m_AI;
		private CharacterControl m_Owner;
		bool	m_bFirst = true;
		
		public override void OnEnter()
		{
			m_bFirst = true;

			if(m_Owner == null)
			{
				m_Owner = Owner.transform.parent.GetComponent<CharacterControl >();
			}

			if(m_AI == null)
			{
				// UserAI here comes from the character's ai field rather than a component lookup.
				m_AI = m_Owner.ai;
			}
		}
		
		public override void OnUpdate()
		{
			// The action also finishes when the character has no action target, so no attack
			// starts without one.
			if(m_AI == null || m_Owner.m_ActionTarget == null)
			{
				Finish();
				return;
			}
			
			if(!m_AI.IsStopAI && m_bFirst)
			{
				m_bFirst = false;
				
				m_AI.DoNormalAttack(this);
			}
		}
	}

	[ActionCategory("AI")]
	[Tooltip("기본 평타를 한번 친다.")]
	public class UAI_OnTarget : FsmStateAction
	{
		private UserAI m_AI;
		private CharacterControl m_Owner;
		bool	m_bFirst = true;
		
		public override void OnEnter()
		{
			m_bFirst = true;

			if(m_Owner == null)
			{
				m_Owner = Owner.transform.parent.GetComponent<CharacterControl >();
			}

			if(m_AI == null)
			{
				m_AI = m_Owner.ai;
			}
		}
		
		public override void OnUpdate()
		{
			if(m_AI == null)
			{
				Finish();
				return;
			}
			
			if(!m_AI.IsStopAI && m_bFirst)
			{
				m_bFirst = false;
				
				m_AI.DoOnTarget(this);
			}
		}
	}

	[ActionCategory("AI")]
	public class UAI_Avoid : FsmStateAction
	{
		UserAI m_AI;
		bool	m_bFirst = true;
		
		public override void OnEnter()
		{
			m_bFirst = true;
			
			if(m_AI == null)
			{
				m_AI = Owner.transform.parent.GetComponent<UserAI>();
			}
		}
		
		public override void OnUpdate()
		{
			if(m_AI == null)
			{
				Finish();
				return;
			}
			
			if(!m_AI.IsStopAI && m_bFirst)
			{
				m_bFirst = false;
				
				m_AI.DoAvoid(this);
			}
		}
	}
	[ActionCategory("AI")]
	[Tooltip("스킬을 사용.... ")]
	public class UAI_Skill : FsmStateAction
	{
		private UserAI m_AI;
		bool	m_bFirst = true;
		public bool m_bOwnSkill = false;
		
		public override void OnEnter()
		{
			m_bFirst = true;
			
			if(m_AI == null)
			{
				m_AI = Owner.transform.parent.GetComponent<UserAI>();
			}
		}
		
		public override void OnUpdate()
		{
			if(m_AI == null)
			{
				Finish();
				return;
			}
			
			if(!m_AI.IsStopAI && m_bFirst)
			{
				m_bFirst = false;
				// m_bOwnSkill selects DoOwnSkill instead of DoSkill.
				if (!m_bOwnSkill)
					m_AI.DoSkill(this);
				else
					m_AI.DoOwnSkill(this);
			}
		}
	}

	[ActionCategory("AI")]
	public class UAI_Idle : FsmStateAction
	{
		UserAI m_AI;
		bool	m_bFirst = true;
		
		public override void OnEnter()
		{
			m_bFirst = true;
			
			if(m_AI == null)
			{
				m_AI = Owner.transform.parent.GetComponent<UserAI>();
			}
		}
		
		public override void OnUpdate()
		{
			if(m_AI == null)
			{
				Finish();
				return;
			}
			
			if(!m_AI.IsStopAI && m_bFirst)
			{
				m_bFirst = false;
				m_AI.DoIdle(this);
			}
		}
	}
	
	[ActionCategory("AI")]
	public class UAI_CheckRedZone:FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmBool  m_bRedZone;
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("피할 확률")]
		public int m_Percent;

		CharacterControl m_Owner;

		public override void OnEnter()
		{
			if(m_Owner == null)
			{
				m_Owner = Owner.transform.parent.GetComponent<CharacterControl >();
			}

			if(m_Owner.m_bOnRedZone)
			{
				// The roll is 1 to 100 inclusive, so m_Percent 30 sets the flag on rolls 1 to 30,
				// a 30% chance. A value of 0 never sets it, and 100 or more always does.
				int nRand = UnityEngine.Random.Range(1,101);
				// A failed roll sets the flag to false.
				if(nRand <= m_Percent)
				{
					m_bRedZone.Value = true;
				}
				else
				{
					m_bRedZone.Value = false;
				}
			}
			else
			{
				// Outside a red zone the flag is false and no roll is made.
				m_bRedZone.Value = false;
			}
		}
	}

	[ActionCategory("AI")]
	[Tooltip("스킬 사용가능한지 체크.")]
	public class UAI_CheckSkill:FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("유리한 속성 스킬쓸 확률")]
		public int m_Percent;
		
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmInt	m_SkillType;

		CharacterControl m_Character;
		
		public override void OnEnter()
		{
			if(m_Character == null)
			{
				m_Character = Owner.transform.parent.GetComponent<CharacterControl >();
			}

			if(m_Character == null)
			{
				Finish();
				return;
			}
			
			// When the skill manager reports no usable skill, type 0 is written; otherwise
			// CheckSkill chooses a type using m_Percent.
			if(m_Character.MySkillMgr.IsUseSkill())
				m_SkillType.Value = m_Character.MySkillMgr.CheckSkill(m_Percent);
			else
				m_SkillType.Value = 0;
			Finish();
		}
	}

	[ActionCategory("AI")]
	[Tooltip("소환 스킬을 사용.... ")]
	public class UAI_SummonGen : FsmStateAction
	{
		UserAI m_AI;
		bool	m_bFirst = true;
		
		public override void OnEnter()
		{
			m_bFirst = true;
			
			if(m_AI == null)
			{
				m_AI = Owner.transform.parent.GetComponent<UserAI>();
			}
		}
		
		public override void OnUpdate()
		{
			if(m_AI == null)
			{
				Finish();
				return;
			}
			
			if(!m_AI.IsStopAI && m_bFirst)
			{
				m_bFirst = false;
				
				// The summon skill is started once per entry.
				m_AI.DoSummonGetSkill(this);
			}
		}
	}
}

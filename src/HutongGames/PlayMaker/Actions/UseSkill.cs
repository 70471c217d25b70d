/*
 * Makes the owner NPC use the skill in slot m_SlotNo with the named animation, once per state
 * entry, on the first update where NpcAI is not stopped.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("스킬을 사용.... ")]
	public class UseSkill : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Animation))]
		public FsmOwnerDefault gameObject;
		[Tooltip("스킬발동시 동작할 애니메이션 이름")]
		[RequiredField]
		[UIHint(UIHint.Animation)]
		public FsmString animName;
		[Tooltip("몬스터가 사용할 Skill Slot No")]
		[RequiredField]
		public FsmInt	m_SlotNo;
		
		NpcAI	m_AI;
		bool	m_bFirst = true;
		
		public override void OnEnter()
		{
			m_bFirst = true;
			
			if(m_AI == null)
			{
				m_AI = Owner.GetComponent<NpcAI>();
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
				// When DoSkill returns false the action finishes at once; otherwise it stays
				// running.
				if( !m_AI.DoSkill(animName.Value, m_SlotNo.Value, this) )
				{
					Finish();
				}
			}
		}
	}
}

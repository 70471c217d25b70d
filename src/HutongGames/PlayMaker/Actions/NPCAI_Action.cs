/*
 * Two NPC actions that each hand themselves to NpcAI: ReturnHome calls DoReturn, and RunAway calls
 * DoRunAway with its distance. Both cache NpcAI on entry and finish at once if the owner has none.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("전투가 리셋되고 원래 자리로 돌아간다.")]
	public class ReturnHome : FsmStateAction
	{
		NpcAI		m_AI;
		bool		m_bFirst = true;
		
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
			
			// The call waits while IsStopAI is set and fires only once per entry, because m_bFirst
			// is reset only in OnEnter.
			if(!m_AI.IsStopAI && m_bFirst)
			{
				m_bFirst = false;
				
				m_AI.DoReturn(this);
			}
		}
	}
	[ActionCategory("AI")]
	[Tooltip("타겟의 반대방향으로 도망 간다.")]
	public class RunAway : FsmStateAction
	{
		[Tooltip("이동할 최대 거리..")]
		public FsmInt m_Distance;
		NpcAI m_AI;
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
				
				m_AI.DoRunAway(this, m_Distance.Value);
			}
		}
	}
	
}

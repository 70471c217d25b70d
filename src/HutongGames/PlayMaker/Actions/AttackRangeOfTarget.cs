/*
 * Caches the owner's Actor and, on each state entry, writes its action target's attack distance
 * into the float variable, or 0 when the actor or target is missing.
 */
using UnityEngine;
using ZenriMex;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("타겟이 된 대상의 사거리를 구해온다")]
    public class AttackRangeOfTarget : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		[RequiredField]
		[Tooltip("타겟의 사거리가 리턴되는 변수")]
		public FsmFloat m_Distance;
		
		private Actor m_Me;
		

		public override void OnEnter()
		{
			m_Distance.Value = 0.0f;

			if(m_Me == null )
			{
				m_Me = Owner.GetComponent<Actor>(); 
			}

			if( m_Me != null && 
				m_Me.m_ActionTarget != null )
			{
				m_Distance.Value = m_Me.m_ActionTarget.attackDistance;  
			}
			
			Finish(); 
		}
	}
}

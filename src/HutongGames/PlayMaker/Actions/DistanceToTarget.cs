/*
 * Caches the owner's Actor and, on each state entry, stores Actor.Distance between that actor and
 * its current action target in the float variable.
 */
using UnityEngine;
using ZenriMex;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("타겟과의 거리를 구해옴")]
    public class DistanceToTarget : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		[Tooltip("거리가 리턴되는 변수")]
		[RequiredField]
		public FsmFloat m_Distance;
		
		private Actor m_Me;
		
		public override void OnEnter()
		{
			if(m_Me == null )
			{
				m_Me = Owner.GetComponent<Actor>(); 
			}
			
			m_Distance.Value = Actor.Distance(m_Me, m_Me.m_ActionTarget); 
			
			Finish(); 
		}
	}
}

/*
 * Caches the owner's Actor and stores in the int variable the count returned by its
 * GetActorCntByDistance, using the configured side and the distance variable's value at entry
 * time.
 */
using UnityEngine;
using ZenriMex;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("시야에 들어온 Actor의 갯수를 가져온다.")]
    public class GetActorCount : FsmStateAction
	{
		[Tooltip("적이냐 아군이냐 조건 처리")]
		public eTargetType m_TargetType;
		
		[Tooltip("액터를 찾을 한계 거리")]
		public FsmFloat    m_Distance;
		
		[RequiredField]
		[Tooltip("갯수가 저장될 Int값")]
		[UIHint(UIHint.Variable)]
		public FsmInt m_CountStore;
		
		private Actor m_Me;
		
		public GetActorCount()
		{
		}
		
		public override void OnEnter()
		{
			if(m_Me == null )
			{
				m_Me = Owner.GetComponent<Actor>(); 
			}
			
			m_CountStore.Value = m_Me.GetActorCntByDistance(m_TargetType, m_Distance.Value); 
				
			Finish(); 
		}
	}
}

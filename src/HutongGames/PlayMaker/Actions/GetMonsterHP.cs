/*
 * Reads the owner's Npc and stores its current HP and the ratio NowHP / MaxHP computed in float,
 * so 30 of 120 gives 0.25; without an Npc both variables keep their old values.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("타겟이 된 몬스터의 HP를 구해옴")]
    public class GetMonsterHP : FsmStateAction
	{
		[Tooltip("현재 몬스터의 체력")]
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmFloat m_HP;
		
		[Tooltip("현재 몬스터의 체력 %")]
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmFloat m_HPPer; 
		
		private Npc m_Npc;
		
		public override void OnEnter()
		{
			if(m_Npc == null )
			{
				m_Npc = Owner.GetComponent<Npc>(); 
			}
			
			if(m_Npc != null )
			{
				m_HP.Value    = m_Npc.NowHP;
				m_HPPer.Value = (float)m_Npc.NowHP / (float)m_Npc.MaxHP;
			}
			
			Finish(); 
		}
	}
}

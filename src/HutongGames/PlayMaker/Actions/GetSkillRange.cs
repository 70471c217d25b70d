/*
 * Looks up the skill ID in the summons skill table on each entry and stores its range, or -1 when
 * the table has no entry for that ID.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("스킬의 사거리를 가져옴")]
    public class GetSkillRange : FsmStateAction
	{
		[Tooltip("스킬ID 값")]
		public int m_SkillID;
		
		[Tooltip("해당 스킬의 사거리")]
		[UIHint(UIHint.Variable)]
		[RequiredField]
		public FsmFloat m_SkillRange;
		
		public GetSkillRange()
		{
		}
		
		public override void OnEnter()
		{
			m_SkillRange.Value = -1f; 
			
			ProtoData.SkillProtoInfo sinfo = ProtoData.SummonsSkillProto.GetInfo(m_SkillID);
				
			if(sinfo != null )
			{
				m_SkillRange.Value = sinfo.m_Range; 
			}
			
			Finish(); 
		}
	}
}

/*
 * Triggers DoSkill on the SkillObject of the chosen game object; the component is fetched once and
 * reused on later entries, and nothing happens when either is missing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("지정된 맵오젝트를 작동 시킨다.")]
    public class DoSkillObject : FsmStateAction
	{	
		[Tooltip("작동시킬 오브젝트")]	
		public FsmGameObject m_TargetMapObject;
		
		private SkillObject m_Obj; 
		
		public override void OnEnter()
		{
			if(m_TargetMapObject.Value != null )
			{
				if(m_Obj == null )
				{
					m_Obj = m_TargetMapObject.Value.gameObject.GetComponent<SkillObject>(); 
				}
				
				if(m_Obj != null )
				{
					m_Obj.DoSkill();  
				}
			}
			
			Finish(); 
		}
	}
}

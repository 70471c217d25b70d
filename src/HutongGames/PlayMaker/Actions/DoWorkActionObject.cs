/*
 * Calls DoWork with the configured delay in seconds on the chosen object's ActionObject. The
 * component is fetched on the first entry that finds it and reused afterwards; a missing object or
 * component is skipped.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("지정된 맵오젝트를 작동 시킨다.")]
    public class DoWorkActionObject : FsmStateAction
	{	
		[Tooltip("작동시킬 트랩")]	
		public FsmGameObject m_TargetMapObject;

        [Tooltip("작동 딜레이 값..")]
        public float m_DealySec;
		
		private ActionObject m_Obj; 
		
		public override void OnEnter()
		{
			if(m_TargetMapObject.Value != null )
			{
				if(m_Obj == null )
				{
                    m_Obj = m_TargetMapObject.Value.gameObject.GetComponent<ActionObject>(); 
				}
				
				if(m_Obj != null )
				{
					m_Obj.DoWork(m_DealySec);  
				}
			}
			
			Finish(); 
		}
	}
}

/*
 * On the host only, caches the owner's Actor and broadcasts a ChangeSpeed call to all peers with
 * the configured speed and hold time; other peers just finish the action without changing
 * anything.
 */
using UnityEngine;
using ZenriMex;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("해당 Actor의 이동 속도를 변경한다.")]
    public class ChangeSpeed : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		[RequiredField]
		[Tooltip("변경될 이동 속도")]
		public float m_Speed;
		
		[UIHint(UIHint.Variable)]
		[RequiredField]
		[Tooltip("변경된 이동속도 유지 시간(0 이면 다시 돌려 놓지 않음")]
		public float m_KeepTime;
		
		private Actor m_Me;
		
		public override void OnEnter()
		{
			if(ZenriMexMgr.IsHost)																	//서버에서만 처리
			{
				if(m_Me == null )
				{
					m_Me = Owner.GetComponent<Actor>(); 
				}
				
				m_Me.Send((ushort)eActorSRFC.ChangeSpeed, Target.All, m_Speed, m_KeepTime);		//패킷보냄 
			}
			
			Finish(); 
		}
	}
}

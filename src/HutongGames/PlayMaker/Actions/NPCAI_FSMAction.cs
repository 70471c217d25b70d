/*
 * PlayMaker actions for NPC AI. Most cache NpcAI and Actor from the owner on entry and act once,
 * on the first update where the AI is not stopped. They act either by passing themselves to NpcAI,
 * as CurAction or as a call argument, or by switching the actor into the FSMKeepDistance state.
 * They finish at once when a needed component or target is missing. State changes and network
 * sends happen only on the host. MyAttackRange, SayHuHu and SetTarget finish inside OnEnter.
 * SearchTarget polls every update until it accepts a target in sight, then stores it and finishes.
 */
using UnityEngine;
using ZenriMex;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("타겟에게 지정된 거리만큼 다가감")]
	public class GoNear : FsmStateAction
	{
		[Tooltip("내가 위치할 타겟과의 거리(만약 타겟과의 거리가 가까우면 자리 고수")]
		public FsmInt m_DistanceFromTarget;

		NpcAI 	m_AI;
		Actor 	m_Me;
		bool	m_bFirst = true;

		public override void OnEnter()
		{
			m_bFirst = true;

			if(m_AI == null)
			{
				m_AI = Owner.GetComponent<NpcAI>();
			}

			if(m_Me == null)
			{
				m_Me = Owner.GetComponent<Actor>();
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
				
				if(m_Me != null && m_Me.m_ActionTarget != null)
				{
					// The raw integer setting is compared with the current distance. At or within
					// it, the action finishes without moving; otherwise the keep-distance state
					// gets the setting converted by ConvertActorDistance.
					float fDistance = Actor.Distance(m_Me, m_Me.m_ActionTarget);			
					if(fDistance > m_DistanceFromTarget.Value)
					{
						m_AI.CurAction = this;
						// CurAction is set on every peer, but only the host changes the actor
						// state.
						if(ZenriMexMgr.IsHost)
						{
							m_Me.ChangeState(eActorStateID.FSMKeepDistance);
							// The cast relies on ChangeState having made CurState an
							// FSMKeepDistanceState.
							FSMKeepDistanceState NewState = m_Me.CurState as FSMKeepDistanceState;
							
							NewState.SetDistance(Actor.ConvertActorDistance(m_DistanceFromTarget.Value, m_Me, m_Me.m_ActionTarget));
						}
					}
					else
					{
						Finish();
					}
				}
				else
				{
					Finish();
				}
			}
		}
	}
	/// <summary>
	/// 원거리 유닛이 타겟에 지정 된 거리를 유지 한다.
	/// </summary>
	[ActionCategory("AI")]
	[Tooltip("지정된 거리 만큼 타겟과 거리를 유지 한다")]
	public class KeepDistance : FsmStateAction
	{
		[Tooltip("내가 위치할 타겟과의 거리(멀거나 가까우나 이 거리를 유지 함)")]
		public FsmInt	m_DistanceFromTarget;

		[Tooltip("타겟과의 거리 유지를 위해 사용할 최대 시간(거리가 가까워도 이시간이 지나면 액션을 끝냄, 0이면 무한대)")]
		public float	m_MovingTime = 0.0f;

		NpcAI 	m_AI;
		Actor 	m_Me;
		bool	m_bFirst = true;

		public override void OnEnter()
		{
			m_bFirst = true;

			if(m_AI == null)
			{
				m_AI = Owner.GetComponent<NpcAI>();
			}
			
			if(m_Me == null)
			{
				m_Me = Owner.GetComponent<Actor>();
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
				
				if(m_Me != null && m_Me.m_ActionTarget != null)
				{		
					m_AI.CurAction = this;
					if(ZenriMexMgr.IsHost)
					{
						// Unlike GoNear, there is no distance pre-check: the state is entered
						// whatever the current distance, with the moving time set before the
						// distance.
						m_Me.ChangeState(eActorStateID.FSMKeepDistance);
						FSMKeepDistanceState NewState = m_Me.CurState as FSMKeepDistanceState;
						
						NewState.SetMovingTime(m_MovingTime);
						NewState.SetDistance(Actor.ConvertActorDistance(m_DistanceFromTarget.Value, m_Me, m_Me.m_ActionTarget));
					}
				}
				else
				{
					Finish();
				}
			}
		}
	}

	/// <summary>
	/// 지정 된 위치로 이동한다.
	/// </summary>
	[ActionCategory("AI")]
	[Tooltip("지정 된 위치로 이동한다.")]
	public class MoveToPosition : FsmStateAction
	{
		[Tooltip("이동할 위치")]
		public FsmVector3	m_TargetPosition;
	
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

			if(!m_AI.IsStopAI && m_bFirst)
			{
				m_bFirst = false;
				
				m_AI.DoMovetoPos(this, m_TargetPosition.Value);
			}
		}
	}
	/// <summary>
	/// 나의 사거리를 구해 온다.
	/// </summary>
	[ActionCategory("AI")]
	[Tooltip("나의 사거리를 구해온다")]
	public class MyAttackRange : FsmStateAction
	{
		[Tooltip("나의 사거리가 리턴되는 변수")]
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmFloat		m_Distance;
		

		Actor		m_Me;

		public override void OnEnter()
		{
			// The output is reset first, so a missing Actor yields 0 rather than a stale value.
			m_Distance.Value = 0.0f;

			if(m_Me == null)
			{
				m_Me = Owner.GetComponent<Actor>();
			}

			if(m_Me != null)
			{
				m_Distance.Value = m_Me.attackDistance;
			}

			Finish();

		}
	}
	/// <summary>
	/// 기본 평타를 한번 친다.
	/// </summary>
	[ActionCategory("AI")]
	[Tooltip("기본 평타를 한번 친다.")]
	public class NormalAttack : FsmStateAction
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
			
			if(!m_AI.IsStopAI && m_bFirst)
			{
				m_bFirst = false;
				
				m_AI.DoNormalAttack(this);
			}
		}
	}

	/// <summary>
	/// 보스몬스터가 태어나며 알림말을 한다.!
	/// </summary>
	[ActionCategory("AI")]
	[Tooltip("보스가 UI로 경보를 준다.")]
	public class SayHuHu : FsmStateAction
	{
		[Tooltip("보스가 처 경보할 내용!!")]
		[RequiredField]
		public string m_SayHuhuStr;

		NpcAI	m_AI;
		Actor	m_Me;
		
		public override void OnEnter()
		{
			if(m_AI == null)
			{
				m_AI = Owner.GetComponent<NpcAI>();
			}

			if(ZenriMexMgr.IsHost)
			{
				if(m_Me == null)
				{
					m_Me = Owner.GetComponent<Actor>();
				}
				
				if(m_Me != null)
				{
					int nTableID = 0;
					// A numeric string is sent to all targets as a table ID via SayHuHu, so "1203"
					// goes as the int 1203. Any other text goes as is via SayHuHuStr.
					bool bNumber = int.TryParse(m_SayHuhuStr, out nTableID);
					if (bNumber)
					{
						m_Me.Send((ushort)eActorSRFC.SayHuHu, ZenriMex.Target.All, nTableID);
					}
					else
					{
						m_Me.Send((ushort)eActorSRFC.SayHuHuStr, ZenriMex.Target.All, m_SayHuhuStr);
					}
				}
			}

			Finish();
		}
	}
	/// <summary>
	/// 지정된 조건의  Target을 검색해서 타겟이 있으면 이벤트를 보내고 Target정보를 리턴 해준다.
	/// </summary>
	[ActionCategory("AI")]
	[Tooltip("지정된 조건으로 주변의 적을 탐색한다.")]
	public class SearchTarget : FsmStateAction
	{
		[Tooltip("몬스터가 검색 가능한 시야 사거리(0은 무한대 검색)")]
		public FsmFloat	m_SightRange;
		[Tooltip("플레이어 수 체크(0은 숫자와 관계없음)")]
		public FsmInt	m_PlayerCount;
		[Tooltip("몬스터가 이동 가능한 최대 거리(0은 무한대, 이 거리를 넘어가면 원위치로 돌아옴.), 시야보다는 큰수가 셋팅되어야 된다.")]
		public FsmFloat	m_MoveDistance;

		[Tooltip("타겟이 되는 대상이 저장되는 곳")]
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmGameObject m_TargetStore;

		Npc		m_Me;
		NpcAI	m_AI;

		public override void OnEnter()
		{
			if(m_AI == null)
			{
				m_AI = Owner.GetComponent<NpcAI>();
			}

			if(m_AI != null)
			{
				m_AI.SetupSearchTarget(m_SightRange, m_PlayerCount, m_MoveDistance, m_TargetStore, this);
			}

			if(m_Me == null)
			{
				m_Me = Owner.GetComponent<Npc>();
			}

			// The store is cleared on entry so a target from an earlier entry is not reported.
			m_TargetStore.Value = null;
		}

		public override void OnUpdate()
		{
			// Searching is skipped while the NPC returns home, on non-host peers, and while NpcAI
			// is missing or disabled; the action keeps waiting.
			if(m_Me == null)
				return;

			if(m_Me.CurStateID == eActorStateID.Return)
				return;

			if(!ZenriMexMgr.IsHost)
				return;

			if(m_AI == null || m_AI.enabled == false)
				return;

			Actor TargetActor = null;
			// Target priority: a living provocation target, then a living forced target, then the
			// nearest enemy from FindActorByDistance.
			if(m_Me.m_ProvocationTarget != null && m_Me.m_ProvocationTarget.CurStateID != eActorStateID.Die)
			{
				TargetActor = m_Me.m_ProvocationTarget;
			}
			else if(m_Me.m_ForcedTarget != null && m_Me.m_ForcedTarget.CurStateID != eActorStateID.Die)
			{
				TargetActor = m_Me.m_ForcedTarget;
			}
			else
			{
				TargetActor = m_Me.FindActorByDistance(eTargetType.Enemy, true);
			}

			// Even a provoked or forced target must lie within sightDistance to be accepted;
			// otherwise the search repeats next update.
			if(TargetActor != null && 
			   Vector3.Distance(TargetActor.myTransform.position, m_Me.myTransform.position) <= m_Me.sightDistance)
			{
				m_Me.m_ActionTarget = TargetActor;
				m_TargetStore.Value = TargetActor.gameObject;

				// A summon is replaced by its momActor, so the NPC targets the summoner.
				LiveSummon targetSummon = TargetActor as LiveSummon;
				if(targetSummon != null)
				{
					m_Me.m_ActionTarget = targetSummon.momActor;
					m_TargetStore.Value = targetSummon.momActor.gameObject;
				}

				// The group of this NPC is told about the chosen target.
				NpcGroup.SetOnTargetState(m_Me.GroupID, m_Me, m_Me.m_ActionTarget);

				Finish();
			}
		}
	}

	/// <summary>
	/// 지정된 GameObjcet를 타겟으로 설정한다. 단 gameobject가 Actor이어야 한다.
	/// </summary>
	[ActionCategory("AI")]
	[Tooltip("해당 GameObjcet를 타겟으로 설정한다.(단 gameobject가 Actor이어야 한다..")]
	public class SetTarget : FsmStateAction
	{
		[Tooltip("타겟이 되는 대상을 지정한 오브젝트")]
		[RequiredField]
		public FsmGameObject m_TargetObj;
		
		Actor	m_Me;
		NpcAI	m_AI;
		
		public override void OnEnter()
		{
			if(m_Me == null)
			{
				m_Me = Owner.GetComponent<Actor>();
			}
			
			Actor TargetActor = null;
			if(m_TargetObj.Value != null)
			{
				TargetActor = m_TargetObj.Value.gameObject.GetComponent<Actor>();
			}
			
			if(m_Me != null && TargetActor != null)
			{
				// A living provocation or forced target overrides the given object for
				// m_ActionTarget, but NpcAI.SetTarget still receives the given object.
				if(m_Me.m_ProvocationTarget != null && m_Me.m_ProvocationTarget.CurStateID != eActorStateID.Die)
				{
					m_Me.m_ActionTarget = m_Me.m_ProvocationTarget;
				}
				else if(m_Me.m_ForcedTarget != null && m_Me.m_ForcedTarget.CurStateID != eActorStateID.Die)
				{
					m_Me.m_ActionTarget = m_Me.m_ForcedTarget;
				}
				else
				{
					m_Me.m_ActionTarget = TargetActor;
				}

				if(m_AI == null)
				{
					m_AI = m_Me.GetComponent<NpcAI>();
				}

				if(m_AI != null)
				{
					m_AI.SetTarget(TargetActor.gameObject);
				}
			}
			
			Finish();
		}
	}
}

/*
 * Picks a new action target for the owning Actor by scanning the shared actor list under one
 * chosen rule: nearest, farthest, nearest above or at-or-below an HpPer threshold, highest or
 * lowest level, or highest or lowest current HP. Every search keeps only living actors on the same
 * floor, of the masked actor types, within sight distance and on the requested side unless the
 * type is None. Each search prefers actors whose PcType matches and otherwise falls back to the
 * best actor of another type. The host then applies a living provocation target first, a living
 * forced target second and the found actor last, and publishes the result and a changed flag.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("타겟을 특정조건에 의해서 바꾼다.")]
    public class ChangeTarget : FsmStateAction
	{
		[Tooltip("타겟을 바꾸는 조건")]
		public eChangeTargetOption m_Option;
		
		[Tooltip("적이냐 아군이냐 조건 처리")]
		public eTargetType         m_TargetType;

		[Tooltip("플레이어 타입별로 조건 처리")]
		public eActorPcType        m_Pctype;
		
		/// <summary>
		/// Threshold compared with each actor's HpPer by the two HP-ratio options only; the other
		/// options ignore it.
		/// </summary>
		[Tooltip("조건에 따른 변수값")]
		public float                m_Param;

		[UIHint(UIHint.Variable)]
		[RequiredField]
		[Tooltip("타겟이 되는 대상이 저장되는 곳")]
		public FsmGameObject       m_TargetStore;
		
		/// <summary>
		/// Set true only when the host assigns a target; it stays false on clients, when no actor
		/// qualifies, or while the owner is returning or dead.
		/// </summary>
		[UIHint(UIHint.Variable)]
		[RequiredField]
		[Tooltip("현재 액션으로 대상이 변경이 되었는가를 알려줌")]
		public FsmBool              m_bTargetChanged;
		
		private Actor m_Me;
        /// <summary>
        /// Actor-type mask tested with a bitwise AND in every search; OnEnter rebuilds it before
        /// any search runs.
        /// </summary>
        private int m_ActorTypeBit = -1;
		public ChangeTarget()
		{
		}
		
		public override void OnEnter()
		{
			m_bTargetChanged.Value = false;

            // Rebuilt on every entry. It starts at 0 (no bits set), and each XOR toggles that
            // actor type's bits into the mask.
            m_ActorTypeBit = 0;
            m_ActorTypeBit = m_ActorTypeBit ^ (int)eActorType.PC;
            m_ActorTypeBit = m_ActorTypeBit ^ (int)eActorType.Boss;
            m_ActorTypeBit = m_ActorTypeBit ^ (int)eActorType.Monster;
            m_ActorTypeBit = m_ActorTypeBit ^ (int)eActorType.LiveSummons;
            m_ActorTypeBit = m_ActorTypeBit ^ (int)eActorType.Turret;

			if(m_Me == null )
			{
				m_Me = Owner.GetComponent<Actor>(); 
			}
			
			// Owners that are returning or dead skip the search entirely, so their target and the
			// stored variable keep their previous values.
			if(m_Me.CurStateID != eActorStateID.Return &&
               m_Me.CurStateID != eActorStateID.Die)
			{
				Actor Target = null; 
			
				switch(m_Option)
				{
				case eChangeTargetOption.Near: 
					Target = FindActorByDisSearch(m_TargetType, m_Pctype, true);

					break; 
					
			    case eChangeTargetOption.Far: 
					Target = FindActorByDisSearch(m_TargetType, m_Pctype, false);

					break;

                case eChangeTargetOption.HP_Over:
					Target= FindActorByHpPerSearch(m_Param, m_TargetType, m_Pctype, true); 
					break;

                case eChangeTargetOption.HP_Less:
					Target = FindActorByHpPerSearch(m_Param, m_TargetType, m_Pctype, false);
					break;

				case eChangeTargetOption.Level_Top:
					Target = FindActorByLevelSearch(true, m_TargetType, m_Pctype);
					break;
					
				case eChangeTargetOption.Level_Bottom:
					Target= FindActorByLevelSearch(false, m_TargetType, m_Pctype); 
					break;

                case eChangeTargetOption.HP_Top:
					Target = FindActorByHpSearch(true, m_TargetType, m_Pctype);
					break;
					
				case eChangeTargetOption.HP_Bottom:
					Target = FindActorByHpSearch(false, m_TargetType, m_Pctype);
					break;
				}
		
				if(Target != null )
				{
					// The search also runs on clients, but only the host writes the target; a
					// client leaves the flag false even when a candidate was found.
					if(ZenriMexMgr.IsHost)																		//서버에서만 처리
					{
                        // A living provocation target outranks a living forced target, and either
                        // one replaces the searched actor; the search result then only decides
                        // whether this block runs at all.
                        if( m_Me.m_ProvocationTarget != null &&
                            m_Me.m_ProvocationTarget.CurStateID != eActorStateID.Die )
                        {
                            m_Me.m_ActionTarget = m_Me.m_ProvocationTarget; 
                        }
                        else if( m_Me.m_ForcedTarget != null &&
                                 m_Me.m_ForcedTarget.CurStateID != eActorStateID.Die )
                        {
                            m_Me.m_ActionTarget = m_Me.m_ForcedTarget; 
                        }
                        else
                        {
                            m_Me.m_ActionTarget = Target; 
                        }

                        m_TargetStore.Value = m_Me.m_ActionTarget.gameObject; 

                        m_bTargetChanged.Value = true;
					} 
				}
			}
			
			Finish(); 
		}

        #region 거리조건 찾기 
        /// <summary>
        /// Near starts the running best at float.MaxValue and accepts strictly closer actors; far
        /// starts at 0 and accepts actors at least as far, since (fDistance &gt; distance) must
        /// equal bNear. Example, far over actors at 3, 7 and 7: the best goes to 3, then 7, then
        /// the second 7 replaces the first.
        /// </summary>
        private Actor FindActorByDisSearch(eTargetType TargetType, eActorPcType PcType, bool bNear)
        {
            Actor Temp = null;

			Actor resultTemp = null; 

			float fDistance = 0f; 

			bool m_bEnemy = true;
			
			fDistance = float.MaxValue; 
			
			if(bNear == false )
			{
				fDistance = 0f; 
			}
			

			if(TargetType == eTargetType.Friend )
			{
				m_bEnemy = false; 
			}

			LinkedList<Actor>.Enumerator iter = Actor.ActorListIter;
			while(iter.MoveNext())
			{
				Actor actor = iter.Current;
				if(null != actor &&
				   null != actor && 
				   actor.CurStateID != eActorStateID.Die &&
				   m_Me.m_FloorPos == actor.m_FloorPos &&
                   ((int)actor.actorType & m_ActorTypeBit) > 0 )
				{
					// None accepts both sides; any other type requires IsEnemy to match the
					// requested side.
					if(m_Me.IsEnemy(actor) == m_bEnemy || 
					   TargetType == eTargetType.None    )
					{
						float distance =  Vector3.Distance(m_Me.myTransform.position, actor.myTransform.position);
						
						if((fDistance > distance) == bNear)
						{
							if(distance <= m_Me.sightDistance)
							{
                                // Both kinds of hit move the same running best, so an actor with
                                // matching PcType is kept only if it beat every earlier candidate
                                // of any type, and it is then returned ahead of any non-matching
                                // result.
                                if (actor.PcType == PcType)
                                {
                                    fDistance = distance;
                                    Temp = actor;
                                }
                                else
                                {
                                    fDistance = distance;
                                    resultTemp = actor;
                                }
							}
						}
					}
				}
			}

            if (Temp != null)
                return Temp;

			return resultTemp;
		}
		#endregion

        #region HP % 값으로 검색 
        /// <summary>
        /// HpPer is filtered first: bOver keeps actors strictly above the threshold, otherwise
        /// those at or below it, so an actor exactly at the threshold passes only when bOver is
        /// false. Among the survivors the nearest always wins, because m_bNear is fixed to true.
        /// </summary>
        private Actor FindActorByHpPerSearch(float HpPer, eTargetType TargetType, eActorPcType PcType, bool bOver)
        {
            Actor temp = null;
			Actor resultTemp = null;

            bool m_bEnemy = true;
			bool m_bNear  = true; 
			
			float fDistance = 0.0f; 
			
			fDistance = float.MaxValue;  
			
			
			if(TargetType == eTargetType.Friend )
			{
				m_bEnemy = false; 
			}

			LinkedList<Actor>.Enumerator iter = Actor.ActorListIter;
			while(iter.MoveNext())
			{
				Actor actor = iter.Current;
				if(null != actor &&
				   (actor.HpPer > HpPer) == bOver &&
				   actor.CurStateID != eActorStateID.Die &&
				   m_Me.m_FloorPos == actor.m_FloorPos&&
                   ((int)actor.actorType & m_ActorTypeBit) > 0)
				{
					if(m_Me.IsEnemy(actor) == m_bEnemy ||
					   TargetType == eTargetType.None   )
					{
						float distance =  Vector3.Distance(m_Me.myTransform.position, actor.myTransform.position);
						
						if((fDistance > distance) == m_bNear)
						{
							if(distance <= m_Me.sightDistance)
							{
								if(actor.PcType == PcType)
								{
									fDistance = distance;
									temp = actor;
								}
								else
								{
									fDistance = distance;
									resultTemp = actor;
								}
							}
						}
					}
				}
			}

            if (temp != null)
                return temp;

			return resultTemp;
		}

		
		#endregion

        #region 레벨조건으로 검색 
        /// <summary>
        /// Top starts at level 0 and takes strictly higher levels; bottom starts at int.MaxValue
        /// and takes levels at or below the best, so over levels 5, 3, 3 the second 3 wins. Sight
        /// distance is only a filter here, not the ranking.
        /// </summary>
        private Actor FindActorByLevelSearch(bool bTop, eTargetType TargetType, eActorPcType PcType)
        {
            Actor Temp = null;
			Actor resultTemp = null; 
			int iLevel       = 0;
			
			bool m_bEnemy = true;
			
			if(bTop == false )
			{
				iLevel = int.MaxValue; 
			}

			if(TargetType == eTargetType.Friend )
			{
				m_bEnemy = false; 
			}

			LinkedList<Actor>.Enumerator iter = Actor.ActorListIter;
			while(iter.MoveNext())
			{
				Actor actor = iter.Current;
				if(null != actor &&
				   actor.CurStateID != eActorStateID.Die &&
				   m_Me.m_FloorPos == actor.m_FloorPos&&
                   ((int)actor.actorType & m_ActorTypeBit) > 0)
				{
					if(m_Me.IsEnemy(actor) == m_bEnemy ||
					   TargetType == eTargetType.None   )
					{
						float distance =  Vector3.Distance(m_Me.myTransform.position, actor.myTransform.position);
						
						if(distance <= m_Me.sightDistance)
						{
							if((iLevel < actor.Level) == bTop)
							{
								if(actor.PcType == PcType)
								{
									Temp = actor; 
									iLevel = actor.Level;
								}
								else
								{
									iLevel = actor.Level;
									resultTemp = actor; 
								}
							}
						}
					}
				}
			}

            if (Temp != null)
                return Temp;

			return resultTemp;
		}
		#endregion
		
        #region HP 조건으로 검색 
        /// <summary>
        /// Same shape as the level search but ranked by NowHP, with the bottom search starting from
        /// int.MaxValue converted to float; ties replace the best only in the bottom search.
        /// </summary>
        private Actor FindActorByHpSearch(bool bTop, eTargetType TargetType, eActorPcType PcType)
        {
            Actor Temp         = null;
            Actor resultTemp   = null;
			float fHP    = 0f; 
			bool m_bEnemy = (TargetType != eTargetType.Friend);
			
			fHP = 0.0f;
			
			if(bTop == false )
			{
				fHP = (float)int.MaxValue; 
			}
			
			LinkedList<Actor>.Enumerator iter = Actor.ActorListIter;
			while(iter.MoveNext())
			{
				Actor actor = iter.Current;
				if(	null != actor &&
				   actor.CurStateID != eActorStateID.Die &&
				   m_Me.m_FloorPos == actor.m_FloorPos&&
                   ((int)actor.actorType & m_ActorTypeBit) > 0)
				{
					if(m_Me.IsEnemy(actor) == m_bEnemy ||
					   TargetType == eTargetType.None )
					{
						float distance =  Vector3.Distance(m_Me.myTransform.position, actor.myTransform.position);
						
						if(distance <= m_Me.sightDistance)
						{
							if((fHP < actor.NowHP) == bTop )
							{
								if(actor.PcType == PcType)
								{
									Temp = actor;   
									fHP = actor.NowHP;
								}
								else
								{
                                    resultTemp = actor;
									fHP    = actor.NowHP;
								}
							}
						}
					}
				}
			}

		    // A matching PcType wins; otherwise the best actor of another type is returned, or
		    // null when nothing qualified.
		    if(Temp != null)	return Temp;
			
			return resultTemp;
		}
		#endregion
	}

	

}

/*
 * Base for NPC states. Each state gets its owning actor as an Npc, must implement Action, and may
 * override the target-reached, trigger-enter and hit callbacks. CheckPlayerInSight and CheckTarget
 * hold the target-selection and chase, attack or return logic that subclasses share. RotateTowards
 * and LookTarget turn the NPC about its vertical axis.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
using Pathfinding;

public abstract class NpcState : ActorState
{
	/// <summary>
	/// Subclasses compare this with the current speed to restart the run animation when the speed
	/// changes.
	/// </summary>
	protected float m_OldSpeed;
	
	protected StringBuilder strBuilder = new StringBuilder();
	
	/// <summary>
	/// Null when the owner is not an Npc.
	/// </summary>
	protected Npc npc { get { return this.m_MomActor as Npc; } }
	
	public abstract float Action();
	
	public virtual void OnTargetReached() { }
	
	public virtual void OnTrigerEnter(Actor EnterActor) { }
	
    public virtual void OnHit() { }

	protected Actor CheckPlayerInSight()
	{
        // Keeps the current target whenever its nearest node lies in the same graph Area as the
        // NPC's. Sight distance and death are not checked on this path.
        if(npc.m_ActionTarget)
        {
	        NNInfo playerNodeInfo = AstarPath.active.GetNearest(npc.m_ActionTarget.myTransform.position,NNConstraint.Default);
	        NNInfo npcPointNodeInfo = AstarPath.active.GetNearest(npc.myTransform.position,NNConstraint.Default);
        
	        if (playerNodeInfo.node != null && npcPointNodeInfo.node != null && playerNodeInfo.node.Area == npcPointNodeInfo.node.Area)
				return npc.m_ActionTarget;
        }
        
		// Starts from an all-ones mask, and each XOR clears one CantBeTargeted flag's bits, so
		// actors carrying those flags are excluded.
		int filter = -1;
        filter ^= ((int)eActorState.CantBeTargeted_I);
        filter ^= ((int)eActorState.CantBeTargeted_S);
        filter ^= ((int)eActorState.CantBeTargeted_Gm);
        filter ^= ((int)eActorState.CantBeTargeted_OtherGroup);
		Actor target = npc.FindActorByDistance(eTargetType.Enemy, true, filter);

		if (target != null)
		{
			float dist = Vector3.Distance(this.npc.myTransform.position,target.myTransform.position);
		
			// A sightDistance of 0 means unlimited.
			if (npc.sightDistance == 0f || dist <= npc.sightDistance)
			{
                int iCount = 0;
			    // A targetPlayerCnt of 0 skips counting, and 0 >= 0 passes. With targetPlayerCnt 2
			    // and one player in sight, the method returns null.
			    if(npc.targetPlayerCnt != 0)
			    {
    				LinkedList<Actor>.Enumerator iter = Actor.PCListIter;
    				while(iter.MoveNext())
    				{
    					float fDist = Vector3.Distance(iter.Current.myTransform.position,this.npc.myTransform.position);
    					if(npc.sightDistance == 0f || fDist <= npc.sightDistance)
    					{
                            ++iCount;
    					}
    				}
			    }
				
				if(iCount >= npc.targetPlayerCnt)
				{
					// A summon is swapped for its owner, so the NPC targets the player behind it.
					if( target is LiveSummon)
					{
						LiveSummon ls = target as LiveSummon;
						target = ls.momActor;
					}
					return target;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns true when it changed state or cleared the target, and false when the current state
	/// already fits: chasing out of range, or attacking in range. A LiveSummon switch still falls
	/// through to the checks below.
	/// </summary>
	protected bool CheckTarget()
	{
		if (npc.m_ActionTarget == null)
		{
			npc.ChangeState(eActorStateID.Idle);
			return true;
		}
		
		if (npc.m_ActionTarget is LiveSummon)
		{
			Actor target = CheckPlayerInSight();
			if (target != null)
			{
                npc.m_ActionTarget = target;
				npc.ChangeState(eActorStateID.OnTarget);
			}
		}
		
		if (npc.m_ActionTarget.CurStateID == eActorStateID.Die)
		{
			npc.m_ActionTarget = null;
			npc.ChangeState(eActorStateID.Idle);
			return true;
		}
		
		if (Vector3.Distance(npc.myTransform.position, npc.StartPos) < npc.moveDistance || npc.moveDistance == 0f )
		{
		    float fDist = Actor.Distance(npc, npc.m_ActionTarget);    
			if (fDist > npc.attackDistance || !npc.IsInshight(npc.m_ActionTarget))
			{
				// A stationary NPC that cannot reach the target goes Idle instead of chasing.
				if (npc.rvoController.Speed == 0)
					npc.ChangeState(eActorStateID.Idle); 
                else if(npc.CurStateID != eActorStateID.OnTarget)
					npc.ChangeState(eActorStateID.OnTarget);
				else
					return false;
			}
            else if(npc.CurStateID != eActorStateID.Attack)
            {
                npc.ChangeState(eActorStateID.Attack);
            }
            else
            {
                return false;
            }
		}
		else
		{
			npc.m_ActionTarget = null;
			npc.ChangeState(eActorStateID.Return);
			return true;
		}
		
		return true; 
	}
	
	protected void RotateTowards(Vector3 dir)
	{
		Quaternion myRotation = npc.myTransform.rotation;
		Quaternion newRoation = Quaternion.LookRotation(dir);
		
		// Each call covers 10 × fixedDeltaTime of the remaining turn, for example 0.2 at 0.02 s.
		// Zeroing x and z then keeps only yaw.
		myRotation = Quaternion.Slerp(myRotation, newRoation, 10.0f * Time.fixedDeltaTime);
		
		Vector3 NewDirection =  myRotation.eulerAngles;
		NewDirection.z = 0;
		NewDirection.x = 0;
		myRotation = Quaternion.Euler(NewDirection);
		
		npc.myTransform.rotation = myRotation;
	}
    
    protected void LookTarget()
    {
        if ( npc.m_ActionTarget != null)
		{
			Vector3 dir = npc.m_ActionTarget.myTransform.position - npc.myTransform.position;
			// Flattening y keeps the NPC upright when the target is higher or lower.
			dir.y = 0.0f;
			npc.myTransform.rotation = Quaternion.LookRotation(dir);
		}
    }
	
}

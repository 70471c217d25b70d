/*
 * Forced-movement and disabled states for NPCs. The suck states pull an NPC onto a skill's line or
 * toward a point; on the host, once the NPC has arrived and 3 seconds have passed, they pick the
 * next state from the mesmerize buff. The knockback states push an NPC away from an attacker until
 * it has moved far enough or stands on an unwalkable node, then route it to get-up, a buff state
 * or Idle. Get-up, stun and sleep hold the NPC until an animation or a hit moves it on. Each state
 * that adds speed to rvoController subtracts the stored m_addSpeed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;

public class NpcSuckState : NpcState
{
    /// <summary>
    /// Seconds since entry. The host leaves the state only once this reaches 3 and the target has
    /// been reached.
    /// </summary>
    protected float m_PassTime = 0;
    protected float m_DelayTime = 0.5f;
    protected float m_Factor = 0.33f;

    protected Vector3 m_TargetPos = Vector3.zero;
    protected Vector3 m_StartPos = Vector3.zero;
    protected Vector3 m_SkillDir = Vector3.zero;

    protected float m_OldRadius = 0;
    /// <summary>
    /// Extra speed currently added to rvoController. OnDestroy subtracts exactly this value, so it
    /// must always equal what was last added.
    /// </summary>
    protected float m_addSpeed = 0;
    protected bool m_bChangeIdleState = false;
    protected bool m_bReached = false;
 
    public NpcSuckState()
    { 
    
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Suck;
    }

    public override void SendStateSync()
    {
        // Unlike most states, the nested payload also carries m_addSpeed next to the position.
        npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.All, new object[] { (int)GetStateID(), new object[] { npc.myTransform.position, m_addSpeed } });
    }

    public override void InitState(eActorStateID oldState)
    {
        npc.rvoController.StopMoving();
        // Neighbour count is 0 for the whole pull and is set back to 10 in OnDestroy.
        npc.rvoController.MaxNeighbours = 0;

        m_OldSpeed = npc.rvoController.Speed;

        m_bChangeIdleState = false;
        m_bReached = false;

        m_PassTime = 0;
        
        // m_bEnbalMez stays false for the whole pull and is set back to true in OnDestroy.
        npc.m_bEnbalMez = false;

        if (ZenriMexMgr.IsHost == false)
        {
            // Non-host peers take the extra speed from npc.m_AddMoveSpeed instead of computing it;
            // on the host it is computed in DoSuck.
            m_addSpeed = npc.m_AddMoveSpeed;
        }
    }

    public override float Action()
    {
        m_PassTime += Time.deltaTime;
        
        // The hand-off happens only on the host, only after 3 seconds, and only once
        // OnTargetReached has run. A buff whose option is none of the four listed leaves the state
        // unchanged for this tick.
        if (m_PassTime >= 3 && m_bReached == true && ZenriMexMgr.IsHost == true)
        {
            MesmerizeBuff buff = npc.CurMesBuff;
            if ( buff != null )
            {
                // Stun and Paralysis both lead to the Stun state.
                if (buff.BufOptID == eBuffOptionID.Stun
                    || buff.BufOptID == eBuffOptionID.Paralysis)
                {
                    npc.ChangeState(eActorStateID.Stun);
                }
                else if (buff.BufOptID == eBuffOptionID.Confusion)
                {
                    npc.ChangeState(eActorStateID.Confusion);
                }
                else if (buff.BufOptID == eBuffOptionID.Sleep)
                {
                    npc.ChangeState(eActorStateID.Sleep);
                }
                else if (buff.BufOptID == eBuffOptionID.UnMovevle)
                {
                    npc.ChangeState(eActorStateID.Unmovable);
                }                
            }
            else if (npc.ai == null
                && npc.m_ActionTarget != null)
            {
                npc.ChangeState(eActorStateID.OnTarget);
            }
            else
            {
                npc.ChangeState(eActorStateID.Idle);
            }           
        }

        if (npc.IsPlayingAnim() == false)
        {            
            npc.PlayAnimationByName("Idle");
        }

        return 0f;
    }

    public void DoSuck(Vector3 skillDir, Vector3 attackerPos )
    {
        // skillDir is normalized so the dot product below is a plain length along it.
        m_SkillDir = skillDir.normalized;

        // The target is the NPC's position projected onto the line through attackerPos along the
        // skill direction. For example, with the attacker at the origin, direction (0,0,1) and the
        // NPC at (3,0,4), the dot is 4, the target is (0,0,4) and the distance is 3.
        m_TargetPos = attackerPos + m_SkillDir * Vector3.Dot(m_SkillDir, npc.myTransform.position - attackerPos);
        m_StartPos = npc.myTransform.position;

        float distance = Vector3.Distance(m_StartPos, m_TargetPos);

        // The extra speed makes the total 0.8 times the distance. With distance 3 and baseSpeed 5
        // this is 2.4 - 5 = -2.6, so the value can be negative.
        m_addSpeed = (distance * 0.8f) - npc.rvoController.baseSpeed;

        npc.rvoController.AddSpeed(m_addSpeed);

        SetMove(distance);
    }

    /// <summary>
    /// Shared by both suck variants once they have set m_StartPos, m_TargetPos and the added speed.
    /// On the host it syncs, stops any AI and starts the direct move, treating a refused move as
    /// already arrived.
    /// </summary>
    protected void SetMove( float distance )
    {
        if (ZenriMexMgr.IsHost == true)
        {
            SendStateSync();

            if (npc.ai != null)
            {
                npc.ai.FinishAction();
                npc.ai.StopAI();
            }

            if (npc.rvoController.SetTargetForDirectMove((Vector3)m_TargetPos) == true)
            {
                npc.ADO.Send((ushort)eActorSRFC.MoveToDirect, Target.All, new object[] { m_StartPos, m_TargetPos });
            }
            else
            {
                OnTargetReached();
            }
        }

        // On every peer, a pull of about 1.43 units or less (0.7 × distance ≤ 1) counts as reached
        // at once. On the host OnTargetReached may then run twice, which only repeats StopMoving
        // and the flag.
        if (distance * 0.7f <= 1) {
            OnTargetReached();
        }
    }

    public override void OnTargetReached()
    {
        // Only stops the mover and marks arrival; the state change waits for the 3-second check in
        // Action.
        npc.rvoController.StopMoving();
        m_bReached = true;
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        if (npc.ai != null)
        {
            // Every exit calls StopAI(false) on any AI, whether or not SetMove stopped it.
            npc.ai.StopAI(false);
        }
        npc.rvoController.StopMoving();
        // Removes the last added speed; m_addSpeed must never change without a matching AddSpeed
        // call.
        npc.rvoController.AddSpeed(m_addSpeed*-1);
        npc.rvoController.MaxNeighbours = 10;
        npc.m_bEnbalMez = true;
    }
}

public class NpcSuckRoundState : NpcSuckState
{
    private float m_Speed = 0;
    private float m_StartTIme = 0;
    private int m_OldTurningSpeed = 0;

    public NpcSuckRoundState()
    {

    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.SuckRound;
    }

    public override void InitState(eActorStateID oldState)
    {
        base.InitState(oldState);
        // The animation is stopped and the turning speed zeroed for the drag; the old turning
        // speed is restored in OnDestroy.
        npc.animation.Stop();
        m_OldTurningSpeed = npc.rvoController.turningSpeed;
        npc.rvoController.turningSpeed = 0;
        m_StartTIme = Time.time;
    }

    public override float Action()
    {
        // Speed is re-applied each tick by removing the previous extra and adding the new one, so
        // the net extra always equals m_Speed minus baseSpeed. m_Speed falls by 3 per second with
        // a floor of 8, so from 40 it takes about 10.7 seconds to reach 8.
        npc.rvoController.AddSpeed(m_addSpeed * -1);
        m_Speed -= Time.deltaTime * 3;		
        if (m_Speed < 8 )
			m_Speed = 8;		
        m_addSpeed = (m_Speed - npc.rvoController.baseSpeed);	
        npc.rvoController.AddSpeed(m_addSpeed);

        base.Action();

        return 0f;
    }

    public void DoSuck(Vector3 pullPos)
    {
        // The starting speed is four times the distance, and the destination stops 70% of the way
        // to pullPos. For example, distance 10 gives m_Speed 40 and a target 7 units toward
        // pullPos.
        float distance = Vector3.Distance(npc.myTransform.position, pullPos);
        m_Speed = distance * 4;
        m_addSpeed = (m_Speed - npc.rvoController.baseSpeed);
        npc.rvoController.AddSpeed(m_addSpeed);
        m_StartPos = npc.myTransform.position;
        Vector3 dir = (pullPos - m_StartPos).normalized;
        m_TargetPos = m_StartPos + dir * (distance*0.7f);
        SetMove(distance);
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        // The base call removes the added speed and restores neighbours and m_bEnbalMez before the
        // turning speed is put back here.
        base.OnDestroy(changingState);
        npc.rvoController.turningSpeed = m_OldTurningSpeed;
    }
}

public class NpcKnockBackState : NpcState
{
    /// <summary>
    /// Current push speed: it starts at three times npc.m_KnockBackSpeed and is lowered toward it
    /// in Action.
    /// </summary>
    protected float m_Speed = 0;
    protected float m_addSpeed = 0;
    protected float m_OldRadius = 0;
    protected float m_StartTIme = 0;
    protected int m_OldTurningSpeed = 0;
    protected float m_Distance = 0;
    protected Vector3 m_KnockStartPos;

    /// <summary>
    /// Set once the push has ended, so the follow-up state change is scheduled only once per
    /// knockback.
    /// </summary>
    protected bool m_bChangeIdleState = false;

    protected int m_AnimID = 0;
    protected uint m_AttackerUid = 0;

    public NpcKnockBackState()
    { 
    
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.KnockBack;
    }

    public override void SendStateSync()
    {
        npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.All, new object[] { (int)GetStateID(), new object[] { npc.myTransform.position, npc.m_KnockBackSpeed, m_Distance, m_AnimID, m_AttackerUid } });
    }

    public override void InitState(eActorStateID oldState)
    {
        // Entry only sets up the speed boost and bookkeeping; the push itself starts in
        // DoKnockBack.
        m_Speed = npc.m_KnockBackSpeed * 3f;
        npc.rvoController.MaxNeighbours = 0;
        m_OldTurningSpeed = npc.rvoController.turningSpeed;

        // The distance of 100 stays in place until DoKnockBack sets the real one, so the distance
        // check in Action cannot end the state before the push starts.
        m_Distance = 100;
        m_KnockStartPos = npc.myTransform.position;
        m_bChangeIdleState = false;

        npc.rvoController.StopMoving();
        // The extra speed is measured against realSpeed, not baseSpeed as in the suck states.
        m_addSpeed = (m_Speed - npc.rvoController.realSpeed);
        npc.rvoController.AddSpeed(m_addSpeed);
        npc.rvoController.turningSpeed = 0;

        m_StartTIme = Time.time;
    }

    public override float Action()
    {
        npc.rvoController.AddSpeed(m_addSpeed * -1);
        // Each tick subtracts 20 times the total time since entry, so the slowdown grows over
        // time. For example, with m_KnockBackSpeed 5 the speed starts at 15, a tick 0.1 s in drops
        // it by 2, and it never goes below 5.
        m_Speed -= (Time.time - m_StartTIme) * 20;
        if (m_Speed < npc.m_KnockBackSpeed)
            m_Speed = npc.m_KnockBackSpeed;
        m_addSpeed = (m_Speed - npc.rvoController.realSpeed);
        npc.rvoController.AddSpeed(m_addSpeed);

        if (m_bChangeIdleState == false)
        {
            // The push ends once the NPC has travelled m_Distance from where it started, or stands
            // on a node the pathfinding graph marks unwalkable.
            if (Vector3.Distance(m_KnockStartPos, npc.myTransform.position) >= m_Distance)
            {
                OnTargetReached();
            }
            else if (AstarPath.active.GetNearest((Vector3)npc.myTransform.position).node.Walkable == false)
            {
                OnTargetReached();
            }            
        }

        return 0f;
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        npc.rvoController.StopMoving();
        npc.rvoController.AddSpeed(m_addSpeed * -1);
        npc.rvoController.MaxNeighbours = 10;
        npc.rvoController.turningSpeed = m_OldTurningSpeed;
        if (npc.ai != null)
        {
            npc.ai.StopAI(false);
        }
    }

    public void DoKnockBack(Actor Attacker, float distance, int AnimID)
    {
        // Queues a delayed idle change of 3 seconds on every peer.
        npc.DelayChangeIdleState(3f);
        m_bChangeIdleState = false;

        npc.PlayKnockBackAnim(0, AnimID);        
        m_AnimID = AnimID;

        m_Distance = distance;
        m_AttackerUid = Attacker.uid;

        m_KnockStartPos = (Vector3)npc.myTransform.position;

        // Turns the NPC to face the attacker, so the push below moves it backwards.
        npc.myTransform.rotation = Quaternion.LookRotation((Vector3)Attacker.myTransform.position - npc.myTransform.position);

        if (ZenriMexMgr.IsHost == true)
        {
            // The push direction is the normalized sum of the away-from-attacker direction and the
            // attacker's forward, so a side hit bends the push along the attacker's facing. Its
            // length is distance + 1, for example 5 units for distance 4.
            Vector3 TargetPos = (Vector3)npc.myTransform.position +
            ((Vector3)(npc.myTransform.position - Attacker.myTransform.position).normalized + (Vector3)Attacker.myTransform.forward.normalized).normalized * (distance + 1);

            SendStateSync();

            if (npc.ai != null)
            {
                npc.ai.FinishAction();
                npc.ai.StopAI();
            }

            if (npc.rvoController.SetTargetForDirectMove((Vector3)TargetPos) == true)
            {
                npc.ADO.Send((ushort)eActorSRFC.MoveToDirect, Target.All, new object[] { npc.myTransform.position, TargetPos });
            }
            else
            {
                // A refused direct move ends the push on the spot.
                OnTargetReached();
            }
        }
    }

    public override void OnTargetReached()
    {
        // Only the host schedules the follow-up, and only once per knockback.
        if (ZenriMexMgr.IsHost == true
            && m_bChangeIdleState == false)
        {
            npc.StartCoroutine(DoChangeGetUpState());
            m_bChangeIdleState = true;
        }
    }

    /// <summary>
    /// Checks once per frame, starting the frame after it begins, until the current animation ends;
    /// it then picks a single next state and stops.
    /// </summary>
    protected IEnumerator DoChangeGetUpState()
    {
        while (true)
        {
            yield return null;
            if (npc.IsPlayingAnim() == false)
            {
                MesmerizeBuff buff = npc.CurMesBuff;
                // A buff with one of the listed options wins; any other buff falls through to the
                // choice below.
                if ( buff != null )
                {
                    if (buff.BufOptID == eBuffOptionID.Stun
                        || buff.BufOptID == eBuffOptionID.Paralysis)
                    {
                        npc.ChangeState(eActorStateID.Stun);
                        break;
                    }
                    else if (buff.BufOptID == eBuffOptionID.Confusion)
                    {
                        npc.ChangeState(eActorStateID.Confusion);
                        break;
                    }
                    else if (buff.BufOptID == eBuffOptionID.Sleep)
                    {
                        npc.ChangeState(eActorStateID.Sleep);
                        break;
                    }
                    else if (buff.BufOptID == eBuffOptionID.UnMovevle)
                    {
                        npc.ChangeState(eActorStateID.Unmovable);
                        break;
                    }
                }
                // Without an AI the NPC goes to GetUp; with one it goes straight to Idle.
                if (npc.ai == null)
                {
                    npc.ChangeState(eActorStateID.GetUp);
                }
                else
                {
                    npc.ChangeState(eActorStateID.Idle);
                }
                break;
            }
        }
    }
}

public class NpcKnockBackByNAState : NpcKnockBackState
{
    /// <summary>
    /// Motion of the knockback in progress. It is reset to 0 on entry, and while it equals
    /// DownMotion further knockbacks are ignored.
    /// </summary>
    private int m_AttackMotionID = 0;
    private Vector3 m_TargetPos = Vector3.zero;

    public NpcKnockBackByNAState()
    { 
    
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.KnockBackByNA;
    }

    public override void InitState(eActorStateID oldState)
    {
        // Starts from a fixed speed of 4. The inherited Action still lowers it over time and
        // clamps it to at least npc.m_KnockBackSpeed.
        m_Speed = 4f;
        m_OldRadius = npc.rvoController.Radius;
        m_OldTurningSpeed = npc.rvoController.turningSpeed;
        m_Distance = 100;
        m_KnockStartPos = npc.myTransform.position;
        m_bChangeIdleState = false;
        m_AttackMotionID = 0;

        npc.rvoController.StopMoving();
        m_addSpeed = (m_Speed - npc.rvoController.realSpeed);
        npc.rvoController.AddSpeed(m_addSpeed);
        npc.rvoController.turningSpeed = 0;

        m_StartTIme = Time.time;
        npc.rvoController.MaxNeighbours = 0;
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        npc.rvoController.StopMoving();
        npc.rvoController.AddSpeed(m_addSpeed * -1);
        npc.rvoController.turningSpeed = m_OldTurningSpeed;
        npc.rvoController.MaxNeighbours = 10;
    }

    public void DoKnockBack(Actor Attacker, float distance, int MotionID)
    {
        // Unlike the parent, the push target is computed and the direct move started on every
        // peer; only the sync and the delayed idle change are host-only.
        if (m_AttackMotionID != (int)eKnockBackMotion.DownMotion)
        {
            if (ZenriMexMgr.IsHost == true)
            {
                npc.DelayChangeIdleState(3f);
            }
            
            m_bChangeIdleState = false;
            npc.PlayKnockBackAnim(MotionID, 0);

            m_AttackMotionID = MotionID;
            m_KnockStartPos = npc.myTransform.position;
            m_Distance = distance;
            m_AttackerUid = Attacker.uid;

            npc.myTransform.rotation = Quaternion.LookRotation((Vector3)Attacker.myTransform.position - npc.myTransform.position);

            Vector3 TargetPos = (Vector3)npc.myTransform.position +
            ((Vector3)(npc.myTransform.position - Attacker.myTransform.position).normalized + (Vector3)Attacker.myTransform.forward.normalized).normalized * (distance + 1);
            m_TargetPos = TargetPos;

            if (ZenriMexMgr.IsHost == true)
            {
                SendStateSync();
            }

            if (npc.rvoController.SetTargetForDirectMove((Vector3)TargetPos) == false)
            {
                OnTargetReached();
            }
        }
    }

    /// <summary>
    /// Applies a knockback from given start and target positions instead of computing them. A
    /// refused move is not treated as arrival here.
    /// </summary>
    public void SyncKnockBack(Actor Attacker, Vector3 OriPos, Vector3 TargetPos, float distance, int MotionID)
    {
        if (m_AttackMotionID != (int)eKnockBackMotion.DownMotion)
        {
            m_bChangeIdleState = false;
            npc.PlayKnockBackAnim(MotionID, 0);

            m_AttackMotionID = MotionID;
            m_KnockStartPos = OriPos;
            m_Distance = distance;
            m_AttackerUid = Attacker.uid;

            npc.myTransform.rotation = Quaternion.LookRotation((Vector3)Attacker.myTransform.position - npc.myTransform.position);

            npc.rvoController.SetTargetForDirectMove((Vector3)TargetPos);
        }
    }

    public override void SendStateSync()
    {
        // Adds m_TargetPos to the parent's payload.
        npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.All, new object[] { (int)GetStateID(), new object[] { npc.myTransform.position, npc.m_KnockBackSpeed, m_Distance, m_AttackMotionID, m_AttackerUid, m_TargetPos} });
    }

    public override void OnTargetReached()
    {
        if (m_bChangeIdleState == false)
        {
            if (ZenriMexMgr.IsHost == true)
            {
                // A down motion waits for the animation and then picks get-up, a buff state or
                // Idle; any other motion returns to Idle after 0.5 seconds. m_bChangeIdleState is
                // set on every peer, so later calls do nothing.
                if (m_AttackMotionID == (int)eKnockBackMotion.DownMotion)
                {
                    npc.StartCoroutine(DoChangeGetUpState());
                }
                else
                {
                    npc.DelayChangeIdleState(0.5f);
                }
            }
            m_bChangeIdleState = true;
        }  
    }
}

public class NpcGetUpState : NpcState
{
    public NpcGetUpState()
    { 
    
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.GetUp;
    }

    public override void InitState(eActorStateID oldState)
    {
        npc.rvoController.StopMoving();
        npc.PlayAnimation(eActorStateID.GetUp);

        if (ZenriMexMgr.IsHost == true)
        {
            SendStateSync();
        }
    }

    public override void SendStateSync()
    {
        npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.All, new object[] { (int)GetStateID(), new object[] { npc.myTransform.position } });
    }

	public override float Action()
	{
        // Only the host leaves get-up, once the animation ends. A buff with an unlisted option, or
        // no buff, leads to OnTarget.
        if (npc.IsPlayingAnim() == false && ZenriMexMgr.IsHost == true)
        {
            MesmerizeBuff buff = npc.CurMesBuff;
            if (buff != null)
            {
                if (buff.BufOptID == eBuffOptionID.Stun)
                {
                    npc.ChangeState(eActorStateID.Stun);
                    return 0f;
                }
                else if (buff.BufOptID == eBuffOptionID.Paralysis)
                {
                    npc.ChangeState(eActorStateID.Stun);
                    return 0f;
                }
                else if (buff.BufOptID == eBuffOptionID.Confusion)
                {
                    npc.ChangeState(eActorStateID.Confusion);
                    return 0f;
                }                    
                else if (buff.BufOptID == eBuffOptionID.Sleep)
                {
                    npc.ChangeState(eActorStateID.Sleep);
                    return 0f;
                }
                else if (buff.BufOptID == eBuffOptionID.UnMovevle)
                {
                    npc.ChangeState(eActorStateID.Unmovable);
                    return 0f;
                }
            }
            npc.ChangeState(eActorStateID.OnTarget);
        }

        return 0f;
	}
	
    public override void OnDestroy(eActorStateID changingState)
    {
        
    }
}

public class NpcStunState : NpcState
{
    public NpcStunState()
    { 
    
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Stun;
    }

    public override void SendStateSync()
    {
        npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.All, new object[] { (int)GetStateID(), new object[] { npc.myTransform.position } });
    }

    public override void InitState(eActorStateID oldState)
    {
        npc.rvoController.StopMoving();
        npc.PlayAnimation(eActorStateID.Stun);
        if (ZenriMexMgr.IsHost == true)
        {
            SendStateSync();
            // On the host the AI is stopped for the stun; OnDestroy calls StopAI(false) on
            // leaving.
            if (npc.ai != null)
            {
                npc.ai.FinishAction();
                npc.ai.StopAI();
            }
        }
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        if ( npc.ai != null )
        {
            npc.ai.StopAI(false);
        }
    }

	public override float Action()
	{
        // After the stun animation ends, idle plays in its place. Action never changes the state
        // itself.
        if(npc.IsPlayingAnim() == false)
        {
            npc.PlayAnimation( eActorStateID.Idle);
        }
        return 0f;
	}
}

public class NpcSleepState : NpcStunState
{
    public NpcSleepState()
    { 
    
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Sleep;
    }

    public override void OnHit()
    {
        // Any hit wakes the NPC on this peer. A Sleep buff is removed, and the state goes to Idle
        // even when there is no buff or the buff is of another kind.
        MesmerizeBuff buff = npc.CurMesBuff;
        if (buff != null)
        {
            if (buff.BufOptID == eBuffOptionID.Sleep)
            {
                npc.RemoveBuff(buff);
            }
        }
        npc.ChangeState(eActorStateID.Idle);
    }
}

/*
 * Concrete Npc for models animated with the legacy Animation component. Awake registers one state
 * object per eActorStateID and finds the "FSM Effect" and "FSM Sound" PlayMaker FSMs with their
 * trigger-name strings. It also caches renderers and points the head HUD at a direct child named
 * "HeadUpPos". Animation requests map state ids or hit kinds to clip names, and every one goes
 * through PlayAnimationByName. AnimationAttackTriger computes damage on the host and sends
 * NormalAttack, which applies the damage only in NpcAttackState for close-range attackers.
 * AnimationProjectileTrigger launches a pooled projectile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

public class NpcControl3D : Npc
{
    /// <summary>
    /// Static, so it is shared by every NpcControl3D: Silent knockbacks cycle Dmg01, Dmg02, Dmg03
    /// across all NPCs together, not per NPC.
    /// </summary>
    static int 		m_KnockBakAnimKey = 0;
    
	protected override void Awake() 
	{
		base.Awake();
		
		AddState(eActorStateID.Idle, 			new NpcIdleState());
		AddState(eActorStateID.OnTarget, 		new NpcOnTargetState());
		AddState(eActorStateID.Attack, 			new NpcAttackState());
		AddState(eActorStateID.Return, 			new NpcReturnState());
		AddState(eActorStateID.Die, 			new NpcDieState());
		AddState(eActorStateID.SkillReady,		new NpcSkillReadyState());
		AddState(eActorStateID.Skill,			new NpcSkillState());
		AddState(eActorStateID.Confusion, 		new NpcConfusionState());
		AddState(eActorStateID.Stun, 			new NpcStunState());
		AddState(eActorStateID.Sleep, 			new NpcSleepState());
		AddState(eActorStateID.KnockBack, 		new NpcKnockBackState());
		AddState(eActorStateID.KnockBackByNA, 	new NpcKnockBackByNAState());
		AddState(eActorStateID.GetUp, 			new NpcGetUpState());
		AddState(eActorStateID.Suck, 			new NpcSuckState());
		
		AddState(eActorStateID.FSMMovetoPos,	new FSMMovetoPosState());
		AddState(eActorStateID.FSMIdle,	        new FSMIdleState());
		AddState(eActorStateID.SuckRound,       new NpcSuckRoundState());
		AddState(eActorStateID.Unmovable,       new NpcUnmovableState());
	    
		// There is no break, so every component is checked; if two FSMs share a name, the last one
		// wins.
		PlayMakerFSM[] components = GetComponents<PlayMakerFSM>();
		for (int i = 0; i < components.Length; i++)
		{
		    if (components[i].FsmName == "FSM Effect")
		    {
		        m_EffectFSM = components[i];
		        m_EffectFSMStr = m_EffectFSM.FsmVariables.FindFsmString("Triger Name");
		    }
            else if (components[i].FsmName == "FSM Sound")
            {
                m_SoundFSM = components[i];
                m_SoundFSMStr = m_SoundFSM.FsmVariables.FindFsmString("Sound Triger Name");
            }
		}
		
		// Only renderers present at Awake are cached; ChangeMaterial works on this array.
		myRenderer = GetComponentsInChildren<Renderer>();
		
		if (headHud != null)
        {
			// Searches direct children only, not deeper descendants.
			for (int i = 0; i < myTransform.childCount; ++i)
			{
				if (myTransform.GetChild(i).name == "HeadUpPos")
				{
					m_HeadPos = myTransform.GetChild(i).transform;
					headHud.TargetPos = myTransform.GetChild(i).transform;
					break;
				}
			}
		
            // Falls back to the NPC's own transform when no "HeadUpPos" child exists.
            if (headHud.TargetPos == null)
                headHud.TargetPos = myTransform;
        }
	}
	
	/// <summary>
	/// The type argument is unused. factor starts at 10 and drops by 35 per second; at 60 fps that
	/// is about 0.58 per frame, so it falls below 1 after about 0.26 s. _Factor and _Color are then
	/// reset to 1 and white, and the coroutine ends.
	/// </summary>
	protected override IEnumerator ChangeMaterial(eElement type)
	{
        float factor = 10.0f; 
        
		while(true)
        {
		    factor -= Time.deltaTime *35;
			
            if( factor < 1)
            {
                for(int i = 0 ; i < myRenderer.Length ; i++)
                {
                    myRenderer[i].material.SetFloat("_Factor" , 1);
                    myRenderer[i].material.SetColor("_Color",Color.white);
                }
                yield break;
            }
            
            for(int i = 0 ; i < myRenderer.Length ; i++)
                myRenderer[i].material.SetFloat("_Factor" , factor);
            
            yield return null;
        }
	}
	
	public override void PlayAnimation(eActorStateID fState)
	{
		string strAnimName = string.Empty;
		// Any state not listed returns without playing anything.
		switch(fState)
		{
		case eActorStateID.Idle:
			strAnimName = "Idle";
            
			break;
		case eActorStateID.OnTarget:
		case eActorStateID.Return:
			strAnimName = "Run";
            // Playback speed follows the movement speed ratio. For example, Speed 3 with baseSpeed
            // 6 plays Run at 0.5.
            animation[strAnimName].speed = rvoController.Speed/rvoController.baseSpeed;
			break;
		case eActorStateID.Die:
			strAnimName = "Die";
			break;
		case eActorStateID.Stun:
		case eActorStateID.Sleep:
			strAnimName = "Stu";
			break;
        case eActorStateID.GetUp:
		    strAnimName = "Getup";
		    break; 
		default:
			return;
		}
	
		PlayAnimationByName(strAnimName, true);
	}
	
    public override void PlayAnimationByName(string AnimName, bool bBlend)
    {
        // The base is always called with false, whatever bBlend is; only this override
        // cross-fades.
        base.PlayAnimationByName(AnimName, false);
        
        if(bBlend)
            animation.CrossFade(AnimName);
        else
            animation.Play(AnimName);
    }
    
    public override void AttackAnimPlay()
    {
        PlayAnimationByName("Attack", true);
    }

    public override void PlayHitAnim()
    {
        // Normal hits are suppressed during skill, skill-ready, knockback, attack and SummonGen
        // states. PlayForceHitAnim bypasses this check.
        if(IsPossibleHit() == false)
            return;
        
        PlayAnimationByName("Hit01", true);
    }
    
    public override void PlayForceHitAnim()
    {
        PlayAnimationByName("Hit01", true);
    }
    
    public override bool IsPossibleHit()
    {
        if(CurStateID == eActorStateID.Skill ||
           CurStateID == eActorStateID.SkillReady ||
           CurStateID == eActorStateID.KnockBack ||
           CurStateID == eActorStateID.Attack ||
           CurStateID == eActorStateID.SummonGen)
            return false;
        
        return true;
    }
    
    public override void PlayKnockBackAnim(int MotionID, int AnimID)
    {
        switch(MotionID)
        {
        case (int)eHitMotion.Weak:
            // An AnimID outside the three Stiffness values plays nothing.
            switch(AnimID)
            {
            case (int)eHitAnim01.Stiffness:
                PlayAnimationByName("Dmg01", true);
                break;
            case (int)eHitAnim01.Stiffness1:
                PlayAnimationByName("Dmg02", true);
                break;
            case (int)eHitAnim01.Stiffness2:
                PlayAnimationByName("Dmg03", true);
                break;
            }
            break;
        case (int)eHitMotion.Light:
            PlayAnimationByName("Hit01", true);
            break;
        case (int)eHitMotion.Normal:
            PlayAnimationByName("Hit01", true);
            break;
        case (int)eHitMotion.Heavy:
            PlayAnimationByName("Hit01", true);
            break;
        case (int)eHitMotion.Silent:
            // Silent ignores AnimID and uses the shared rotating key instead.
            switch(m_KnockBakAnimKey)
            {
            case 0:
                PlayAnimationByName("Dmg01", true);
                break;
            case 1:
                PlayAnimationByName("Dmg02", true);
                break;
            case 2:
                PlayAnimationByName("Dmg03", true);
                break;
            }
            
            ++m_KnockBakAnimKey;
            // Wraps the key after 2, giving the sequence 0, 1, 2, 0.
            if(m_KnockBakAnimKey >= 3)
                m_KnockBakAnimKey = 0;
            break;
        }
		
    }
	
	public void AnimationAttackTriger()
	{
		// Acts only while the current state is NpcAttackState. Damage is rolled on the host alone,
		// so every peer applies the same number.
		NpcAttackState state = CurState as NpcAttackState;
		if (state != null)
        {
            if(ZenriMexMgr.IsHost)
            {
                bool bCritical = false;
                bool bLucky = false;
                int iElement = 0;
                int iDamage = CalcDamage(m_ActionTarget.DEF, out bCritical, m_ActionTarget.actorType == eActorType.Boss, m_ActionTarget.Element, out iElement, out bLucky);
                
                // The payload is target uid, damage and iElement. The critical and lucky results
                // from CalcDamage are not sent.
                Send((ushort)eActorSRFC.NormalAttack
                    , Target.All, new object[] { m_ActionTarget.uid , iDamage , iElement});
            }
        }
	}
	
	/// <summary>
	/// The hit AnimationAttackTriger sends (NormalAttack), as NpcControl receives it.
	/// </summary>
	[SRFC((ushort)eActorSRFC.NormalAttack)]
	private void NormalAttack(uint Targetuid, int Damage, int ChangedDmg)
	{
		// Runs when a NormalAttack message arrives. Ranged NPCs ignore it, and the third value,
		// sent as iElement, arrives as ChangedDmg.
		NpcAttackState xAttackState = CurState as NpcAttackState;

		if (xAttackState != null && m_eAttackRangeType == eAttackRangeType.ART_Close)
		{
			xAttackState.SetDamageInfo(Targetuid, Damage, ChangedDmg);
			xAttackState.DoDamage();
		}
	}

	public void AnimationProjectileTrigger(string projectileName)
	{
		if (m_ActionTarget == null)
			return;

		ProjectileInduce proj = null;
		// The pool is chosen by game mode: PVP pops from PvpMgr, and everything else pops from
		// GameMgr.
		if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
			proj = GameMgr.Instance.projectileInducePool.pop();
		else
			proj = PvpMgr.Instance.projectileInducePool.pop();
		
        // Activated and placed at CenterPosition, facing the NPC's rotation, before InitProjectile
        // runs. There is no host check, so each peer spawns its own projectile.
        proj.gameObject.SetActive(true);        
		proj.m_Trans.position = CenterPosition;
		proj.m_Trans.rotation = myTransform.rotation;
		
		proj.InitProjectile(this, m_ActionTarget, m_BaseAttackProjectileID, 0,
			AttackType.AttackType_Normal, 1, false);
	}
    
    public override bool IsPlayingAnim()
    {
        return animation.isPlaying;
    }   
}

/*
 * An orb target with a fixed HP of 200 and two states, Idle and Die. Each accepted hit removes a
 * flat 1 HP, or 2 when the attacker is a Boss, whatever the damage amount. CheckOrbState then
 * moves the boss bar through three wave stages. At zero HP the main camera targets the orb and it
 * enters Die. OrbDieState starts DelayDieAnim and watches m_bDieAnimPlay to end the wave.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;

public class Orb : Npc
{
	byte	m_OrbState;
	/// <summary>
	/// Set by DelayDieAnim once the Die clip starts; OrbDieState waits for it before ending the
	/// wave.
	/// </summary>
	public bool m_bDieAnimPlay;
	
	
	public Orb()
	{
		
	}
	
	protected override void	Awake()
	{
		m_HP		= 200;
		m_TeamID	= eTeamID.Blue;
		
		m_ActorType = eActorType.Orb;
		m_MyTransform = transform;
		
		m_OrbState = 0;
		m_bDieAnimPlay = false;
		
		m_rvoController		= GetComponent<ArdorRVOController>();
		m_rvoController.fnTargetReached	= new ArdorRVOController.OnTargetReached(OnTargetReached);
		
		// Registers the orb in the shared actor list so lookups by other actors can find it.
		Actor.m_ActorList.AddLast(this);
		
		AddState(eActorStateID.Idle, new OrbIdle());
		AddState(eActorStateID.Die, new OrbDieState());
		
		ChangeState(eActorStateID.Idle);
	}
	
	protected override void	Update()
	{
	
	}
	
	public override void	Damaged(ref int Damage, System.UInt32 attackerID, byte iAType, ZenriMex.eElement DmgEle, ref int ChangedDmg, ZenriMex.eDamageType DmgType, bool bSkipAnim = false)
	{
		// Negative damage and unknown attackers are ignored entirely; ChangedDmg is never written.
		if(Damage >= 0)
		{
			Actor	momActor	= Actor.FIndActor(attackerID);
			
			if(momActor != null)
			{
				m_ActionTarget = momActor;
				
				
				if(momActor.actorType == eActorType.Boss)
				{
					m_NowHP -= 2;
				}
				else
				{
					m_NowHP -= 1;
				}
				
				CheckOrbState();	
				
				if(m_NowHP <= 0)	
				{		
					CameraControl cc = Camera.main.GetComponent<CameraControl>();
					cc.target = this;
					ChangeState(eActorStateID.Die);
				}	
				else
				{	
					PlayAnimationByName("Hit", false);
				}
			}
		}
	}
	
	void	CheckOrbState()
	{
		byte	Result = 0;
		
		// Stage bands with m_HP 200: m_HP/3 is about 66.7. HP at or below 20 gives 3, at or below
		// about 46.7 gives 2, and at or below 200 gives 1. HP above m_HP leaves 0, which the else
		// branch shows as stage 3.
		if (m_NowHP <= (m_HP / 3.0f) *  0.3f)
		{
			Result = 3;
		}
		else if (m_NowHP <= (m_HP / 3.0f) *  0.7f)
		{
			Result = 2;
		}
		else if (m_NowHP <= m_HP)
		{
			Result = 1;
		}
					
		// The bar animation plays only when the stage changes, not on every hit.
		if(m_OrbState != Result)
		{
			m_OrbState = Result;
			
			if(m_OrbState == (byte)1)
			{
				UIStateMachine.StaticUIMachine.GameUI.BossBar.BarWaveAnimPlay(true, 1);
			}
			else if(m_OrbState == (byte)2)
			{
				UIStateMachine.StaticUIMachine.GameUI.BossBar.BarWaveAnimPlay(true, 2);
			}
			else
			{
				UIStateMachine.StaticUIMachine.GameUI.BossBar.BarWaveAnimPlay(true, 3);
			}
		}
	}
	
	public override void	PlayAnimationByName(string AnimName, bool bBlend)
	{
		// Base runs with blending off, then the orb plays the clip itself, cross-fading when
		// bBlend is true.
		base.PlayAnimationByName(AnimName, false);
		if (bBlend)
			animation.CrossFade(AnimName);
		else
			animation.Play(AnimName);
	}
	
	public IEnumerator DelayDieAnim()
    {
        // WaitForSeconds counts scaled time, so this 1 s wait happens before the slow-down to 0.4
        // takes effect.
        yield return new WaitForSeconds(1.0f);
        Time.timeScale = 0.4f;
        PlayAnimationByName("Die", true);
        m_bDieAnimPlay = true;
    }
}

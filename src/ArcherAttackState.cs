/*
 * Drives an archer's basic attack on top of the wizard attack state. PlayAttackAnim starts one
 * attack animation per cycle. DoDamage and Fire then either arm the attack collider or spawn arrow
 * projectiles. The shared flag m_bReqAttack switches between asking for a new animation and
 * waiting for the current one to stop. Animations whose names contain "Attack_D" also push the
 * archer backwards, and the exact name "Arrow_Attack_D" fires a fan of five arrows instead of one.
 */
using System;
using UnityEngine;
using ZenriMex;
using ProtoData;

public class ArcherAttackState : CharWizardAttackState
{	
	public ArcherAttackState():base(){}

	/// <summary>
	/// Works in two phases keyed on m_bReqAttack. While it is false, the method picks a target,
	/// starts a random motion and sets the flag. While it is true, the flag is cleared only once
	/// isPlayAnim is false, so a new attack never starts while the previous animation is still
	/// playing.
	/// </summary>
	protected override void PlayAttackAnim()
	{
		if(!m_bReqAttack)
		{
		  	if (m_Control.m_ActionTarget == null || 
				m_Control.m_ActionTarget.CurStateID == eActorStateID.Die)
			{
				// With no target or a dead one, nothing starts and m_bReqAttack stays false, so
				// the next call tries again.
				return ;
			}			
			else if (TargetPriority.instance == null && 
					 m_Control.m_ProvocationTarget == null && m_Control.m_ForcedTarget == null)
			{
			 	//警告:由于仇恨在Update,故执行到这边的时候如果武将被怪攻击时,会将m_ActionTarget直接设定为怪物的对象
			  	Actor target = m_Control.FindEnemyByDistance();
				// Retargeting runs only when there is no TargetPriority instance and no
				// provocation or forced target. Even then, the nearest enemy replaces
				// m_ActionTarget only if it lies within attackDistance; otherwise the current
				// target is kept.
				if (target != null) 
				{
					float distance = Actor.Distance(m_Control, target);
					if (distance <= m_Control.attackDistance)
					{
						m_Control.m_ActionTarget = target;
					}					
				}						
			}
			
			//3段连续攻击 
			PlayAttackAnim((byte)m_AttackRandom.Next(0, 2));
			
			// m_AttackRandom.Next(0, 2) returns 0 or 1 because the upper bound is exclusive. The
			// animation name that results is read back here to detect the "Attack_D" motions,
			// which step back 2 units for arrow variants and 3 units otherwise.
			if (m_Control.PlayAnimationName.Contains("Attack_D"))
			{
				if(m_Control.PlayAnimationName.Contains("Arrow"))
				{
					AttackMotionMoveBack(2f);
					
					// Only the locally owned archer with no AI attached moves the camera, so
					// remote and AI-driven copies never trigger the zoom.
					if(m_Control.isMine && m_Control.ai == null)
					{
						SingletonUtil<CameraMgr>.Instance.EventZoom(new object[] { 1f, 7.5f, false });
					}					
				}
				else
					AttackMotionMoveBack(3f);			
			}
			
			m_bReqAttack = true;			
		}
		else //attack anim end
		{				
			if(!m_Control.isPlayAnim)
			{
				m_bReqAttack = false;
			}			
		}
	}
	
	/// <summary>
	/// Only the owning client turns toward the target here. Every client then arms the collider
	/// with a hit count chosen from m_MotionID.
	/// </summary>
	public override void DoDamage()
	{
		if(m_Control.m_ActionTarget != null && m_Control.isMine)
		{
			RotateTowards(m_Control.m_ActionTarget.myTransform.position - m_Control.myTransform.position);	
		}
			
		// The hit count defaults to 2. Motion 1 gives 2, motion 2 gives 4, motion 3 gives 6, and
		// any other ID keeps 2.
		int AttackNum = 2;
		
		switch(m_MotionID)
		{
		case 1: AttackNum = 2; break;				
		case 2: AttackNum = 4; break;				
		case 3: AttackNum = 6; break;				
		}
		
		if(m_Control.m_AttackCollider != null) {
			// When there is no target, uid 0 is passed in its place.
			m_Control.m_AttackCollider.SetActive(m_Control, AttackNum, m_Control.m_ActionTarget == null ? 0 : m_Control.m_ActionTarget.uid, 
				0.005f,
				m_MotionID);
		}
		
		m_Control.FixAttacMotionID(m_MotionID);
	}	
	

	/// <summary>
	/// MaxNeighbours is set to 0 on every client, before the ownership check. Only the owner
	/// computes the point distance units behind its facing; for example, standing at the origin
	/// facing +Z with distance 2 gives (0, 0, -2). The move is broadcast with MoveToDirect only
	/// when SetTargetForDirectMove accepts that point.
	/// </summary>
	protected void AttackMotionMoveBack(float distance)
	{		
		m_Control.rvoController.MaxNeighbours = 0;
		Vector3 forward, targetpos;	
		if(m_Control.isMine)
		{
			forward = m_Control.myTransform.position - m_Control.myTransform.forward * distance;
			targetpos = forward;
			if(m_Control.rvoController.SetTargetForDirectMove(targetpos))
			{
				m_Control.m_bDirectMove = true;
				m_Control.ADO.Send((ushort)ZenriMex.eActorSRFC.MoveToDirect, (ZenriMex.Target)0, 
					m_Control.myTransform.position, targetpos);
			}
		}		


	}	
	
	public override void Fire()
	{
		// Nothing is fired when m_ActionTarget has been cleared before the animation event.
		if(m_Control.m_ActionTarget == null)
			return;
		// The archer faces the target before anything spawns, because each projectile is created
		// with the archer's rotation.
		Vector3 forward = m_Control.m_ActionTarget.myTransform.position - m_Control.myTransform.position;
		m_Control.myTransform.rotation = Quaternion.LookRotation(forward);
		
		// The projectile prefab is cached in PrefabPool after its first load, which comes from the
		// FX asset bundle or from the resource path depending on isUseBundle. Later calls reuse
		// the cached prefab.
		GameObject effect = PrefabPool.instance.GetPrefab(EffectFrendlyName.PLAYEREFFECT.ARCHER_PROJECTILE);
		AssetBundle bundle;
		if(effect == null)
		{
			if(BundleDownLoader.isUseBundle)
			{
				bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
				effect = bundle.Load(EffectFrendlyName.PLAYEREFFECT.ARCHER_PROJECTILE, typeof(GameObject)) as GameObject;
			}
			else
			{
				ActorState.m_StrBuilder.Length = 0;
				effect = cPersistData.Instance.WrapperLoadAssetAtPath(
					cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/Projectile/" + 
					EffectFrendlyName.PLAYEREFFECT.ARCHER_PROJECTILE + ".prefab", typeof(GameObject)) as GameObject;
				
			}			
			PrefabPool.instance.AddPrefab(EffectFrendlyName.PLAYEREFFECT.ARCHER_PROJECTILE, effect);
		}
		
		// Only this exact name fires five arrows, turned 0, +10, -10, +20 and -20 degrees about
		// the up axis, and each arrow receives its own forward direction with false. Any other
		// animation spawns a single projectile with Vector3.zero and true.
		if(m_Control.PlayAnimationName == "Arrow_Attack_D")
		{
			GameObject eg1 = EffectPool.Create(effect, m_Control.ProjectilePos, m_Control.myTransform.rotation);
			eg1.GetComponent<ProjectileSingle>().InitProjectile(m_Control,m_Control.m_ActionTarget, m_MotionID, eg1.transform.forward.normalized, false);
			
			GameObject eg2 = EffectPool.Create(effect, m_Control.ProjectilePos, m_Control.myTransform.rotation);
			eg2.transform.Rotate(Vector3.up, 10);
			eg2.GetComponent<ProjectileSingle>().InitProjectile(m_Control,m_Control.m_ActionTarget, m_MotionID, eg2.transform.forward.normalized, false);			
			
			GameObject eg3 = EffectPool.Create(effect, m_Control.ProjectilePos, m_Control.myTransform.rotation);
			eg3.transform.Rotate(Vector3.up, -10);
			eg3.GetComponent<ProjectileSingle>().InitProjectile(m_Control,m_Control.m_ActionTarget, m_MotionID, eg3.transform.forward.normalized, false);
			
			GameObject eg4 = EffectPool.Create(effect, m_Control.ProjectilePos, m_Control.myTransform.rotation);
			eg4.transform.Rotate(Vector3.up, 20);
			eg4.GetComponent<ProjectileSingle>().InitProjectile(m_Control, m_Control.m_ActionTarget, m_MotionID, eg4.transform.forward.normalized, false);			
			
			GameObject eg5 = EffectPool.Create(effect, m_Control.ProjectilePos, m_Control.myTransform.rotation);
			eg5.transform.Rotate(Vector3.up, -20);
			eg5.GetComponent<ProjectileSingle>().InitProjectile(m_Control, m_Control.m_ActionTarget, m_MotionID, eg5.transform.forward.normalized, false);	
		}
		else
		{
			GameObject eg = EffectPool.Create(effect, m_Control.ProjectilePos, m_Control.myTransform.rotation);
			eg.GetComponent<ProjectileSingle>().InitProjectile(m_Control, m_Control.m_ActionTarget, m_MotionID, Vector3.zero, true);						
		}
		
		m_Control.FixAttacMotionID(m_MotionID);
	}

	/// <summary>
	/// When the state is left, an Archer3D control also has its attack distance reset; any other
	/// control only gets the base cleanup.
	/// </summary>
	public override void OnDestroy (eActorStateID changingState)
	{
		base.OnDestroy (changingState);
		Archer3D archer = m_Control as Archer3D;
		if(archer != null)
		{
			archer.ResetAttackDistance();
		}			
	}	
}

/*
 * Adapts the attack state for casters: a swing fires a projectile rather than arming a melee
 * collider. PlayAttackAnim re-picks the nearest enemy within attackDistance when no priority
 * system, provocation or forced target applies. It then plays a random variant and, for the
 * player's own actor without AI, adds zoom and shake for Attack_D_01 and Attack_D_02. Fire handles
 * motion 4's backward step with MaxNeighbours at 0, then spawns, scales and launches the
 * projectile. OnDestroy and OnTargetReached restore MaxNeighbours from the value saved in
 * InitState.
 */
using System;
using UnityEngine;
using ZenriMex;

public class CharWizardAttackState : CharAttackState
{
    /// <summary>
    /// MaxNeighbours saved on entry, because Fire sets it to 0 for motion 4.
    /// </summary>
    protected int m_OldMaxNeighbours = 10;

	public CharWizardAttackState ()
	{
	}

    public override void InitState(eActorStateID oldState)
    {
        base.InitState(oldState);

        // Read after the base InitState, on every entry.
        m_OldMaxNeighbours = m_Control.rvoController.MaxNeighbours;
    }

    protected override void PlayAttackAnim()
    {
        if (m_bReqAttack == false)
        {
            // Unlike the base, there is no D-pad exception: nothing starts without a live target.
            if (m_Control.m_ActionTarget == null ||
                m_Control.m_ActionTarget.CurStateID == eActorStateID.Die)
            {
                return;
            }


            // Re-picking happens only when no priority system, provocation or forced target
            // decides the target; an enemy beyond attackDistance leaves the target unchanged.
            if (TargetPriority.instance == null &&
                m_Control.m_ProvocationTarget == null &&
                m_Control.m_ForcedTarget == null)
            {
                Actor findEnemy = m_Control.FindEnemyByDistance();

                if (findEnemy != null)
                {
                    float dist = Actor.Distance(m_Control, findEnemy);
                    if (dist <= m_Control.attackDistance)
                    {
                        m_Control.m_ActionTarget = findEnemy;
                    }
                }
            }

            // Random variant 0 or 1; the owner also gets a new motion ID here.
            PlayAttackAnim((byte)m_AttackRandom.Next(0, 2));

            //줌 및 쉐이크 이벤트 실행..
            if (m_Control.isMine && m_Control.ai == null)
            {
                // Camera effects run only for the player's own actor without AI, keyed on the
                // played animation name.
                if (m_Control.PlayAnimationName.Contains("Attack_D_01"))
                {
                    SingletonUtil<CameraMgr>.Instance.EventZoom(new object[] { 0.9f, 7.5f, false });
                    SingletonUtil<CameraMgr>.Instance.EventShakeStandard(1, 1f, 0.9f);
                }
                else if (m_Control.PlayAnimationName.Contains("Attack_D_02"))
                {
                    SingletonUtil<CameraMgr>.Instance.EventZoom(new object[] { 1.3f, 7.5f, false });
                    SingletonUtil<CameraMgr>.Instance.EventShakeStandard(1, 1.4f, 0.9f);
                }
            }

            m_bReqAttack = true;
        }
        else if (m_Control.isPlayAnim == false)
        {
            // Released as soon as the animation stops, without waiting for m_bPlayedAnim as the
            // base does.
            m_bReqAttack = false;
        }
    }

    protected override void SetAddMoveSpeed()
    {
        // Adds twice baseSpeed with no clamp, so a baseSpeed of 6 adds 12; OnDestroy subtracts the
        // same 12.
        m_addSpeed = m_Control.rvoController.baseSpeed * 2f;
        m_Control.rvoController.AddSpeed(m_addSpeed);
    }
    
    /// <summary>
    /// Called from the animation. The fire direction is read from m_ActionTarget, so nothing is
    /// fired when it has been cleared before the animation event.
    /// </summary>
    virtual public void Fire()
    {
        Vector3 newDirectMoveTarg;
        // Motion 4 turns off RVO neighbour avoidance on every client, and the owner steps one unit
        // backward.
        if (m_MotionID == 4)    
        {
            m_Control.rvoController.MaxNeighbours = 0;
            if (m_Control.isMine)
            {
                // One unit behind the actor, along its current facing.
                newDirectMoveTarg = m_Control.myTransform.position + (-m_Control.myTransform.forward);
                if (m_Control.rvoController.SetTargetForDirectMove(newDirectMoveTarg) == true)
                {
                    // Set and broadcast only when the RVO controller accepted the move.
                    m_Control.m_bDirectMove = true;
                    m_Control.ADO.Send((ushort)eActorSRFC.MoveToDirect, Target.Others, new object[] {
                                        m_Control.myTransform.position, 
                                        newDirectMoveTarg });
                }
            }
        }

        if (m_Control.m_ActionTarget == null)
            return;
        Vector3 newFireDir = m_Control.m_ActionTarget.myTransform.position - m_Control.myTransform.position;
        // Faces the target so the projectile spawns with the firing rotation.
        m_Control.myTransform.rotation = Quaternion.LookRotation(newFireDir);


        // The prefab is cached in the pool, so only the first Fire loads it, either from the FX
        // bundle or from the asset path.
        GameObject projectile = PrefabPool.instance.GetPrefab("Projectile");
        if (projectile == null)
        {
            if (BundleDownLoader.isUseBundle)
            {
                // FX 번들로부터 가져온다
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
                projectile = bundle.Load("Projectile", typeof(GameObject)) as GameObject;
            }
            else
            {
                m_StrBuilder.Length = 0;
                projectile =
                    cPersistData.Instance.WrapperLoadAssetAtPath(
                        cPersistData.Instance.GetBundleResourceRootPath +
                        "/BundleResources/Prefab/FX/Projectile/Projectile.prefab",
                        typeof(GameObject)) as GameObject;
            }

            // Added to the pool only when loading succeeded.
            if (projectile != null)
                PrefabPool.instance.AddPrefab("Projectile", projectile);
        }

        // Spawned at ProjectilePos with the actor's new rotation.
        GameObject projectileObj = EffectPool.Create(projectile, m_Control.ProjectilePos, m_Control.myTransform.rotation);

        //발사체 크기 수정
        if( m_MotionID < 3 )
        {
            // Motions below 3 use a quarter-size projectile, motion 3 half size, and motion 4 or
            // higher full size.
            projectileObj.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        }
        else if( m_MotionID == 3 )
        {
            projectileObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
        else
        {
            projectileObj.transform.localScale = new Vector3(1, 1, 1);
        }

        // The projectile gets the shooter's uid, the target, the motion ID and the spawn pose.
        projectileObj.GetComponent<Projectile>().InitProjectile(m_Control.uid, m_Control.m_ActionTarget, m_MotionID, m_Control.ProjectilePos, m_Control.myTransform.rotation);

        m_Control.FixAttacMotionID(m_MotionID);
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        base.OnDestroy(changingState);
        // Undoes the MaxNeighbours of 0 that motion 4 may have set.
        m_Control.rvoController.MaxNeighbours = m_OldMaxNeighbours;

        if(m_Control.isMine && m_Control.ai == null)
        {
            // Resets the zoom for the player's own actor, and motion 4 also ends the shake event.
            SingletonUtil<CameraMgr>.Instance.EventZoomStandard(0.2f, 0, false);
            if (m_MotionID == 4)
                SingletonUtil<CameraMgr>.Instance.EndEvent(CameraMgr.eCameraEvent.Shake);
        }
    }

    public override void OnTargetReached()
    {
        base.OnTargetReached();
        // Restores avoidance as soon as the backward step arrives, then follows the base Idle
        // rule.
        m_Control.rvoController.MaxNeighbours = m_OldMaxNeighbours;
    }
}

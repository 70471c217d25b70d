/*
 * Runs a character's basic attack loop. InitState stops RVO movement, zeroes turning speed, tops
 * move speed up and seeds a per-entry random generator; on the owner it also syncs state and marks
 * the target. Each frame, ChaUserControlUpdate turns input for the current control mode into
 * m_NextStateID and checks whether the target died or left range or sight. It then either changes
 * state or calls PlayAttackAnim, which starts one swing at a time under m_bReqAttack and releases
 * it after the animation ends. DoDamage arms the attack collider with the chosen motion ID.
 * OnDestroy restores turning speed and subtracts the added speed, so it must pair with InitState.
 */
using UnityEngine;
using ZenriMex;

public class CharAttackState : CharacterState
{
    /// <summary>
    /// State requested this frame by input or target checks, where None means stay;
    /// ChaUserControlUpdate applies it and resets it to None.
    /// </summary>
    protected eActorStateID m_NextStateID = eActorStateID.None;
    public int AttackDamage;

    /// <summary>
    /// Motion of the current swing; it is reset to 0 on entry, set per swing by MakeAttackMotionID
    /// or the motionID setter, and passed to the collider and FixAttacMotionID.
    /// </summary>
    protected byte m_MotionID;

    protected uint[] m_TargetIDs;
    protected int[] m_Damages;
    protected bool[] m_bCris;

    /// <summary>
    /// Reseeded on every entry from uid plus m_AttackStateCnt, so uid 100 on its third entry uses
    /// seed 103, and both sides of a sync can draw the same variants.
    /// </summary>
    protected System.Random m_AttackRandom;
    /// <summary>
    /// Grows by one on each InitState so each entry gets a different seed.
    /// </summary>
    protected int m_AttackStateCnt = 0; //공격들어온 횟수 체크.
    /// <summary>
    /// True from the moment a swing is requested until its animation has finished; while true, no
    /// new swing starts and most queued transitions wait.
    /// </summary>
    protected bool m_bReqAttack = false;

    /// <summary>
    /// Target handed over on a switch to OnTarget; it is written to m_ActionTarget only right
    /// before ChangeState.
    /// </summary>
    protected Actor m_NextTargetActor = null; //택배하듯이 다음에 어택할 타겟을 잠시 보관해놓는다. (어택하는데 리지드가 바뀌어서 중심 좌표가 바뀔 수 있기 때문에)

    /// <summary>
    /// Amount added to RVO speed on entry, kept so OnDestroy can subtract exactly the same value.
    /// </summary>
    protected float m_addSpeed;

    /// <summary>
    /// Turning speed saved on entry, because InitState sets it to 0 and OnDestroy must put it back.
    /// </summary>
    protected int m_OldTurningSpped = 0;

    /// <summary>
    /// Seconds the ground has been held in picking mode; it restarts each time a new hold begins.
    /// </summary>
    protected float m_DeltaTime = 0f;
    /// <summary>
    /// True while a held press on the ground is being timed, and cleared on each fresh press.
    /// </summary>
    protected bool m_bCheckPicking;

	public CharAttackState ()
	{
	}

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Attack;
    }

    /// <summary>
    /// Write-only access for other code that needs to set the motion used by DoDamage.
    /// </summary>
    public byte motionID
    {
        set
        {
            m_MotionID = value;
        }
    }

    public override void InitState(eActorStateID oldState)
    {
        //공격할 때 멈춰있어야 하므로 리지드 먹지 않게 한다.
        m_Control.rvoController.StopMoving();

        // Cleared so the release check in PlayAttackAnim waits for a swing started in this entry.
        m_bPlayedAnim = false;

        m_bCheckPicking = false;
        m_MotionID = 0;

        m_AttackStateCnt++;

        m_bReqAttack = false;

        m_NextStateID = eActorStateID.None;
        m_NextTargetActor = null;

        // Must be saved before zeroing, or OnDestroy would restore 0.
        m_OldTurningSpped = m_Control.rvoController.turningSpeed;

        // 타겟쪽으로 hit 시킬 시 몸을 회전시키는데, 이렇게 하기 싫어서 회전을 못하도록 설정.
        m_Control.rvoController.turningSpeed = 0;

        m_AttackRandom = new System.Random((int)m_Control.uid + m_AttackStateCnt);
        // Subclasses change the speed boost by overriding SetAddMoveSpeed.
        if (m_Control.rvoController.Speed >= 0f)
        {
            SetAddMoveSpeed();
        }

        // Only the owning client announces the state and shows the target marker.
        if ( m_Control.ADO.isMine )
        {
            SendStateSync();

            //몬스터 타겟 이펙트 붙혀줌.
            if (m_Control.ai == null && m_Control.m_ActionTarget != null)
            {
                // Only actors without AI get the enemy marker; OnDestroy detaches it from whatever
                // the target is at exit.
                EnemyTargetEffect etEffect = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();
                
                if (etEffect != null)
                    etEffect.AttachTargetEffect();
            }
        }
    }

    protected virtual void SetAddMoveSpeed()
    {
        // Tops speed up to 15: a baseSpeed of 10 adds 5, while a baseSpeed of 20 gives -5, which
        // is clamped to 0.
        m_addSpeed = 15f - m_Control.rvoController.baseSpeed;
        if (m_addSpeed < 0f)
            m_addSpeed = 0f;
        m_Control.rvoController.AddSpeed(m_addSpeed);
    }

    public override void SendStateSync()
    {
        // The payload is position, target uid (0 when there is none) and current HP, wrapped
        // together with the state ID as an int.
        object[] objs = new object[3];
        objs[0] = m_Control.myTransform.position;
        objs[1] = (m_Control.m_ActionTarget != null) ? m_Control.m_ActionTarget.uid : 0;
        objs[2] = m_Control.NowHP;
        m_Control.ADO.Send((ushort)eActorSRFC.SyncState, Target.Others, new object[] { (int)GetStateID(), objs});
    }

    public override void ChaUserControlUpdate()
    {
        // Copies owned by other clients skip input and transitions and only run PlayAttackAnim.
        if (!m_Control.ADO.isMine)
        {
            PlayAttackAnim();
            return;
        }

        // Input handlers only queue m_NextStateID or m_NextTargetActor; the switch happens further
        // down.
        switch (m_Control.m_CurControlMode)
        {
            case ControlMode.Picking: UpdatePickerControl(); break;
            case ControlMode.DPad: UpdateDPadControl(); break;
            case ControlMode.Auto: UpdateAutoControl(); break;
        }

        // Outside D-pad mode, and only when input queued nothing, the target is checked, and a
        // missing target sends the actor to Idle.
        if (m_Control.m_CurControlMode != ControlMode.DPad &&
            m_NextStateID == eActorStateID.None)
        {
            //타겟이 없으면 대기상태로 바뀜.
            if (m_Control.m_ActionTarget == null)
                m_NextStateID = eActorStateID.Idle;
            else
            {
                //플레이 애니매이션이 아니면.. 몬스터 지속적 추격 체크.
                if (m_Control.isPlayAnim == false && m_Control.m_ActionTarget != null)
                {
                    //상대가 죽으면 대기 상태로 만들어줌..
                    if (m_Control.m_ActionTarget.CurStateID == eActorStateID.Die)
                    {
                        m_NextStateID = eActorStateID.Idle;
                    }
                    else if (Actor.Distance(m_Control.m_ActionTarget, m_Control) > m_Control.attackDistance ||
                        m_Control.IsInshight(m_Control.m_ActionTarget) == false)//타겟이 미리 지정되어있고 거리가 멀어지면 타겟을 다시 설정해준다.
                    {
                        // These checks run only between animations, so a swing in progress is not
                        // cut off; this line re-picks when the target has left attackDistance or
                        // sight.
                        Actor findEnemy = m_Control.FindEnemyByDistance();
                        //범위 밖의 이상한 놈이 잡히면 타겟을 원래 타겟을 유지시킴. ㅋㅋ

                        if (findEnemy != null && m_Control.m_ActionTarget == findEnemy)
                        {
                            // The nearest enemy is still the current target, so the actor chases
                            // it again through OnTarget.
                            m_NextTargetActor = m_Control.m_ActionTarget;
                            m_NextStateID = eActorStateID.OnTarget;
                        }
                        else if (Actor.Distance(m_Control, findEnemy) <= m_Control.sightDistance)
                        {
                            // A different enemy within sightDistance replaces the target;
                            // otherwise the old target is chased, so every branch here ends in
                            // OnTarget.
                            m_NextTargetActor = findEnemy;
                            m_NextStateID = eActorStateID.OnTarget;
                        }
                        else
                        {
                            m_NextTargetActor = m_Control.m_ActionTarget;

                            m_NextStateID = eActorStateID.OnTarget;                            
                        }
                    }
                }
            }
        }

        //공격 중이 아니거나 이동 커맨드가 들어온 경우
        if (m_bReqAttack == false ||
            m_NextStateID == eActorStateID.Move || m_NextStateID == eActorStateID.None || m_NextStateID == eActorStateID.MoveInAutoControl)
        {
            // A transition applies when no swing is pending, or at any time for Move and
            // MoveInAutoControl; for example Idle or OnTarget queued mid-swing waits until the
            // animation ends, while a ground tap interrupts at once.
            if (m_NextStateID != eActorStateID.None)
            {
                if (m_NextStateID == eActorStateID.OnTarget)
                {
                    // The handed-over target is set only now, so the attack keeps its old target
                    // until the switch.
                    m_Control.m_ActionTarget = m_NextTargetActor;
                }
                m_Control.ChangeState(m_NextStateID);
                // Reset so the same request is not applied again when this state is entered later.
                m_NextStateID = eActorStateID.None;
                m_NextTargetActor = null;
                return;
            }
        }

        // Reached when nothing switched, so the attack carries on.
        PlayAttackAnim();
    }

    protected void RotateTowards(Vector3 dir)
    {
        Quaternion oldRot = m_Control.myTransform.rotation;
        
        //방향을 만든다.
        Quaternion newRot = Quaternion.LookRotation(dir);
        // Zeroing x and z drops pitch and roll, leaving only a turn around the vertical axis.
        newRot.x = 0f;
        newRot.z = 0f;

        m_Control.myTransform.rotation = newRot;
    }

    public override void Update()
    {
        // Within 0.5 of the target, RVO movement stops; AttackMotionMoveFoward uses the same
        // threshold.
        if (Actor.Distance(m_Control, m_Control.m_ActionTarget) <= 0.5f)
            m_Control.rvoController.StopMoving();
    }

    protected virtual void PlayAttackAnim()
    {
        if (m_bReqAttack == false)
        {
            if( m_Control.m_ActionTarget == null || 
                m_Control.m_ActionTarget.CurStateID == eActorStateID.Die)
            {
                // Without a live target, only D-pad mode goes on, so the D-pad can swing at
                // nothing.
                if (m_Control.m_CurControlMode != ControlMode.DPad)
                {
                    // Leaves m_bReqAttack false, so the next frame checks again.
                    return;
                }
            }

            //도패드인데 타겟이 없으면 거이서 바로 타겟을 찾아준다..
            if (m_Control.m_CurControlMode == ControlMode.DPad &&
                m_Control.m_ActionTarget == null)
            {
                // In D-pad mode with no target, the nearest enemy within sightDistance is taken at
                // once.
                Actor findEnemy = m_Control.FindEnemyByDistance();

                if (findEnemy != null)
                {
                    float dist = Actor.Distance(m_Control, findEnemy);
                    if (dist <= m_Control.sightDistance)
                    {
                        m_Control.m_ActionTarget = findEnemy;
                    }
                }
            }

            // Random variant 0 or 1 from the per-entry generator.
            PlayAttackAnim((byte)m_AttackRandom.Next(0, 2));

            // Lunges toward the target before the swing lands.
            AttackMotionMoveFoward();

            // Blocks new swings until the release check below sees the animation end.
            m_bReqAttack = true;
        }

        // m_bPlayedAnim is set only by the owner in PlayAttackAnim(byte), so the release also
        // depends on it.
        if (m_Control.isPlayAnim == false && m_bPlayedAnim == true)
        {
            m_bReqAttack = false;
            m_bPlayedAnim = false;
        }
    }

    protected void AttackMotionMoveFoward()
    {
        if (m_Control.isMine && m_Control.m_ActionTarget != null)
        {
            // Vector from the target to self with height removed; half of it marks the midpoint,
            // so with self 4 units from the target the goal is 2 units from it.
            Vector3 newMoveDir = m_Control.myTransform.position - m_Control.m_ActionTarget.myTransform.position;
            newMoveDir.y = 0f;
            Vector3 newTargPos = m_Control.m_ActionTarget.myTransform.position + (newMoveDir * 0.5f);

            Vector3 moveTarget = newTargPos;

            // No lunge within 0.5, matching the stop distance in Update.
            if (Actor.Distance(m_Control, m_Control.m_ActionTarget) > 0.5f)
            {
                // Other clients are told to move only when the RVO controller accepted the direct
                // move.
                if (m_Control.rvoController.SetTargetForDirectMove(moveTarget) == true)
                {
                    m_Control.ADO.Send((ushort)eActorSRFC.MoveToDirect, Target.Others, new object[] {
                                            m_Control.myTransform.position, 
                                            moveTarget });    
                }
            }
        }
    }

    public virtual void DoDamage()
    {
        //타겟이 Null일 수도 있다.
        if (m_Control.m_ActionTarget != null &&
            m_Control.isMine == true)
        {
            // Faces the target before the hit, on the owner only.
            RotateTowards(m_Control.m_ActionTarget.myTransform.position - m_Control.myTransform.position);
        }

        int nForce = 2;

        if (m_Control.m_AttackCollider != null)
        {
            // Passes uid 0 when there is no target, along with force 2, a value of 0.005 and the
            // swing's motion ID.
            m_Control.m_AttackCollider.SetActive(m_Control, nForce, (m_Control.m_ActionTarget != null) ? m_Control.m_ActionTarget.uid : 0, 0.005f, m_MotionID);
        }

        //멈추게 하고
        m_Control.rvoController.StopMoving();

        // Called with the same motion ID that armed the collider.
        m_Control.FixAttacMotionID(m_MotionID);
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        // Removes the marker that InitState or picking attached, taken from the target held at
        // exit.
        if (m_Control.m_ActionTarget != null)
        {
            EnemyTargetEffect etEffect = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();

            if (etEffect != null)
                etEffect.DettachTargetEffect();
        }

        //원래 턴 속도로 원복.
        m_Control.rvoController.turningSpeed = m_OldTurningSpped;
        // Subtracts exactly what InitState added, using the stored m_addSpeed.
        m_Control.rvoController.AddSpeed(m_addSpeed * -1f);
    }

    public override void OnTargetReached()
    {
        // Reaching a move target with no attack target sends the actor to Idle.
        if (m_Control.m_ActionTarget == null)
            m_Control.ChangeState(eActorStateID.Idle);
    }

    #region Overridable Funtion

    protected void PlayAttackAnim(byte randNo)
    {
        // Only the owner picks and plays swings, then tells the other clients the motion and
        // variant.
        if (m_Control.isMine)
        {
            // A new motion ID is made for every swing; DoDamage and subclasses read it later.
            m_MotionID = m_Control.MakeAttackMotionID();

            if (m_Control.m_ActionTarget != null)
            {
                RotateTowards(m_Control.m_ActionTarget.myTransform.position - m_Control.myTransform.position);
            }

            // The animation name comes from the motion ID and variant and is played without
            // looping, so isPlayAnim turns false when it ends.
            m_Control.PlayAnimationByName(m_Control.MakeAttackAnimName(m_MotionID, randNo), false);

            m_Control.Send((ushort)eActorSRFC.PlayerAttackAnim, Target.Others,
                new object[] { m_MotionID, randNo });

            // Marks that this swing really played, which the release checks require.
            m_bPlayedAnim = true;
        }
    }

    void UpdatePickerControl()
    {
        // Returns early when the marker object exists but is inactive.
        if (m_CarrotPicker != null && m_CarrotPicker.gameObject.activeSelf == false)
            return;

        // Mouse input is handled only when the pointer is not over UI, or is over the fall-through
        // object.
        if (UICamera.hoveredObject == null ||
            UICamera.hoveredObject == UICamera.fallThrough)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A fresh press restarts the hold timing.
                if (m_bCheckPicking == true)
                    m_bCheckPicking = false;

                RaycastHit hitInfo = ScreenPointToRay(false);

                if (hitInfo.collider != null)
                {
                    // A ground hit becomes a move destination with the marker shown there.
                    if (hitInfo.collider.CompareTag("Ground"))
                    {
                        m_Control.m_MoveTargetPos = hitInfo.point;
                        m_CarrotPicker.m_Trans.position = hitInfo.point;
                        m_CarrotPicker.VisibleCarrot();
                        m_NextStateID = eActorStateID.Move;
                    }
                    else if (hitInfo.collider.CompareTag("Actor"))
                    {
                        // The Actor component is read from the root of the hit object.
                        Actor targetActor = hitInfo.collider.gameObject.transform.root.GetComponent<Actor>();

                        // Switches only to an enemy that is not already the target, so tapping the
                        // current target changes nothing.
                        if (m_Control.IsEnemy(targetActor) == true &&
                            m_Control.m_ActionTarget != targetActor)
                        {
                            if (targetActor != null)
                            {
                                EnemyTargetEffect etEffect = targetActor.GetComponent<EnemyTargetEffect>();
                                if (etEffect != null)
                                    etEffect.AttachTargetEffect();
                            }

                            m_CarrotPicker.HideCarrot();
                            m_NextTargetActor = targetActor;
                            m_NextStateID = eActorStateID.OnTarget;
                        }
                    }
                    else
                    {
                        //길을 찾는다.
                        Pathfinding.NNConstraint nnConstraint = Pathfinding.NNConstraint.Default;
                        // Any other collider is resolved to the nearest walkable node in the
                        // current area, and taken only when it lies more than 1.5 away.
                        nnConstraint.area = (int)m_Control.rvoController.CurAreaID;
                        Pathfinding.NNInfo nn = AstarPath.active.GetNearest((Vector3)hitInfo.point, nnConstraint);
                        if (nn.node.Walkable == true &&
                            Vector3.Distance(m_Control.myTransform.position, nn.clampedPosition) > 1.5f)
                        {
                            m_Control.m_MoveTargetPos = nn.clampedPosition;
                            m_CarrotPicker.m_Trans.position = nn.clampedPosition;
                            m_CarrotPicker.VisibleCarrot();
                            m_NextStateID = eActorStateID.Move;
                        }
                    }
                }
            }
            //일정 시간 눌렀을 경우 따라간다.
            else if(Input.GetMouseButton(0))
            {
                // While the button stays down on the ground, a move is queued after a hold of more
                // than 2 seconds.
                RaycastHit hitInfo = ScreenPointToRay(true);
                if (hitInfo.collider != null  && hitInfo.collider.CompareTag("Ground"))
                {
                    // The first frame of a hold starts the timer at 0.
                    if (m_bCheckPicking == false)
                    {
                        m_bCheckPicking = true;
                        m_DeltaTime = 0;
                    }

                    m_DeltaTime += Time.deltaTime;
                    if (m_DeltaTime > 2f)
                    {
                        if (hitInfo.collider.CompareTag("Ground"))
                        {
                            m_CarrotPicker.VisibleCarrot();
                            m_Control.m_MoveTargetPos = hitInfo.point;
                            m_CarrotPicker.m_Trans.position = hitInfo.point;
                            m_NextStateID = eActorStateID.Move;
                        }
                        else
                        {
                            //길을 찾는다.
                            Pathfinding.NNConstraint nnConstraint = Pathfinding.NNConstraint.Default;
                            nnConstraint.area = (int)m_Control.rvoController.CurAreaID;
                            Pathfinding.NNInfo nn = AstarPath.active.GetNearest((Vector3)hitInfo.point, nnConstraint);
                            if (nn.node.Walkable == true)
                            {
                                m_Control.m_MoveTargetPos = nn.clampedPosition;
                                m_CarrotPicker.m_Trans.position = nn.clampedPosition;
                                m_CarrotPicker.VisibleCarrot();
                                m_NextStateID = eActorStateID.Move;
                            }
                        }
                    }
                }
            }
        }
    }

    void UpdateDPadControl()
    {
        UpdateDPadTargetPos();

        // A touched D-pad with a non-zero axis moves; otherwise releasing the attack button goes
        // Idle, and holding it keeps attacking.
        if (m_Dpad.HasTouch == true && m_Dpad.Axes != Vector2.zero)
        {
            m_NextStateID = eActorStateID.Move;
        }
        else if (AttackBtn.IsDownAttackBtn == false)
        {
            // Applies at once only if no swing is pending, because Idle waits for the animation.
            m_NextStateID = eActorStateID.Idle;
        }
    }
    
    void UpdateAutoControl()
    {
        if (UICamera.hoveredObject == null ||
            UICamera.hoveredObject == UICamera.fallThrough)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A tap queues MoveInAutoControl, which interrupts a swing in progress.
                RaycastHit hitInfo = ScreenPointToRay(true);

                if (hitInfo.collider != null)
                {
                    if (hitInfo.collider.CompareTag("Ground"))
                    {
                        m_Control.m_MoveTargetPos = hitInfo.point;
                        m_CarrotPicker.m_Trans.position = hitInfo.point;
                        m_CarrotPicker.VisibleCarrot();
                        // Returns so the target checks below cannot overwrite the move.
                        m_NextStateID = eActorStateID.MoveInAutoControl;

                        return;
                    }
                    else
                    {
                        //길을 찾는다.
                        Pathfinding.NNConstraint nnConstraint = Pathfinding.NNConstraint.Default;
                        nnConstraint.area = (int)m_Control.rvoController.CurAreaID;
                        Pathfinding.NNInfo nn = AstarPath.active.GetNearest((Vector3)hitInfo.point, nnConstraint);
                        if (nn.node.Walkable == true)
                        {
                            m_Control.m_MoveTargetPos = nn.clampedPosition;
                            m_CarrotPicker.m_Trans.position = nn.clampedPosition;
                            m_CarrotPicker.VisibleCarrot();
                            m_NextStateID = eActorStateID.MoveInAutoControl;
                            return;
                        }
                    }
                }
            }
        }

        //이동하는 중이 아닌데 타겟과의 거리가 attackDistance보다 크거나 시야에 존재하지 않으면 대기 상태로 넘어간다.
        if (m_Control.rvoController.Speed == 0f &&
            (Actor.Distance(m_Control.m_ActionTarget, m_Control) > m_Control.attackDistance ||
            m_Control.IsInshight(m_Control.m_ActionTarget) == false))
        {
            // Standing still with the target out of attackDistance or out of sight sends the actor
            // to Idle.
            m_NextStateID = eActorStateID.Idle;
            return;
        }

        // When present, the priority system can force a switch to another target within
        // attackDistance.
        if (TargetPriority.instance != null)
        {
            bool bForceState;
            Actor targetActor = TargetPriority.instance.FindActorByPriority(m_Control.attackDistance, m_Control, m_Control.m_ActionTarget, out bForceState);
            // The switch happens only when forced and a target was returned.
            if (bForceState == true && targetActor != null)
            {
                m_NextTargetActor = targetActor;

                m_NextStateID = eActorStateID.OnTarget;
                return;
            }
        }
    }

    #endregion
}

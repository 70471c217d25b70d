/*
 * Chase state for the current action target. On entry and on each control tick, the owning client
 * steers its RVO controller toward the target and broadcasts MoveTo whenever SetTargetPos accepts
 * the position. Each tick first runs the control mode's handler, which may switch to Move, Idle,
 * MoveInAutoControl or a new OnTarget target. A true return from the handler means the state
 * already changed, and the rest of the tick is skipped. Otherwise the state switches to Attack
 * once the target is within reach and in sight, or to Idle when there is no target. A highlight
 * effect is attached when the target changes and removed on exit.
 */
using UnityEngine;

public class CharOnTargetState : CharMoveState
{
    /// <summary>
    /// Target the highlight was last attached to. It is compared by reference so the effect is
    /// attached once per target, and it is reset on entry so re-entering attaches it again.
    /// </summary>
    private Actor m_OldActionTarget;

    public override eActorStateID GetStateID()
    {
        return eActorStateID.OnTarget;
    }

    public override void InitState(eActorStateID oldState)
    {
        m_OldActionTarget = null;
        m_bPlayedAnim = false;

        if (m_Control.ADO.isMine)
        {
            SendStateSync();

            // The owner dereferences m_ActionTarget here, so callers set it before
            // ChangeState(OnTarget), as the idle and picker code do.
            if (m_Control.rvoController.SetTargetPos(m_Control.m_ActionTarget.myTransform.position))
            {
                // MoveTo is sent only when SetTargetPos returns true, and carries the start and
                // destination positions.
                m_Control.ADO.Send((ushort)ZenriMex.eActorSRFC.MoveTo,
                    (ZenriMex.Target)0, m_Control.myTransform.position, m_Control.m_ActionTarget.myTransform.position);
            }
        }
    }

    public override void SendStateSync()
    {
        // Payload is [0] position, [1] target uid or 0 when there is none, and [2] current HP.
        object[] datas = new object[3];

        datas[0] = m_Control.myTransform.position;
        datas[1] = (m_Control.m_ActionTarget != null) ? m_Control.m_ActionTarget.uid : 0;
        datas[2] = m_Control.NowHP;

        m_Control.ADO.Send((ushort)ZenriMex.eActorSRFC.SyncState,
            (ZenriMex.Target)0, (int)GetStateID(), datas);
    }

    public override void ChaUserControlUpdate()
    {
        if (m_Control.ADO.isMine)
        {
            if (m_Control.ADO.isMine && m_Control.m_ActionTarget != null
            && ReferenceEquals(m_Control.m_ActionTarget, m_OldActionTarget) == false)
            {
                // Runs once per new target reference; while the same target is kept, the effect is
                // not attached again.
                EnemyTargetEffect effect = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();

                if (effect != null)
                {
                    effect.AttachTargetEffect();
                }

                m_OldActionTarget = m_Control.m_ActionTarget;
            }

            bool bBreak = false;

            switch (m_Control.m_CurControlMode)
            {
                case ControlMode.Picking:
                    {
                        bBreak = UpdatePickerControl();
                    }
                    break;

                case ControlMode.DPad:
                    {
                        bBreak = UpdateDPadControl();
                    }
                    break;

                case ControlMode.Auto:
                    {
                        bBreak = UpdateAutoControl();
                    }
                    break;
            }

            // The handler already changed state, so steering or transitioning again would act on a
            // state that has been left.
            if (bBreak)
            {
                return;
            }

            if (m_Control.m_ActionTarget != null)
            {
                // Close enough and in sight switches to Attack and skips this tick's steering.
                if (CheckDistanceToTarget())
                {
                    return;
                }

                if (m_Control.rvoController.SetTargetPos(m_Control.m_ActionTarget.myTransform.position))
                {
                    m_Control.ADO.Send((ushort)ZenriMex.eActorSRFC.MoveTo,
                        (ZenriMex.Target)0, m_Control.myTransform.position, m_Control.m_ActionTarget.myTransform.position);
                }
            }
            else
            {
                // Falls back to Idle only while the controller still reports this state's id.
                if (m_Control.CurStateID == GetStateID())
                {
                    m_Control.ChangeState(eActorStateID.Idle);
                }
            }
        }
    }

    /// <summary>
    /// Uses strict less-than, so at exactly attack distance the chase continues. Subclasses
    /// override this to change the reach or the resulting transition.
    /// </summary>
    protected virtual bool CheckDistanceToTarget()
    {
        if (Actor.Distance(m_Control.m_ActionTarget, m_Control) < m_Control.attackDistance
           && m_Control.IsInshight(m_Control.m_ActionTarget))
        {
            m_Control.ChangeState(eActorStateID.Attack);
            return true;
        }

        return false;
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        // Removes the highlight from whichever target is current when the state is left.
        if (m_Control.m_ActionTarget != null)
        {
            EnemyTargetEffect effect = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();

            if (effect != null)
            {
                effect.DettachTargetEffect();
            }
        }
    }

    /// <summary>
    /// Called when movement arrives. It attacks if a target remains, otherwise it goes idle unless
    /// the dungeon gate is open. Any pending FSM action is then finished and released.
    /// </summary>
    public override void OnTargetReached()
    {
        if (m_Control.m_ActionTarget != null)
        {
            m_Control.ChangeState(eActorStateID.Attack);
        }
        else if (!DungeonMgr.IsGateOpened())
        {
            m_Control.ChangeState(eActorStateID.Idle);
        }

        if (m_FsmAction != null)
        {
            m_FsmAction.Finish();
            m_FsmAction = null;
        }
    }

    private bool UpdatePickerControl()
    {
        // An inactive carrot marker disables picking input for this tick without changing state.
        if (m_CarrotPicker != null && !m_CarrotPicker.gameObject.activeSelf)
        {
            return false;
        }

        // A lost target sends the character to Idle, and true tells the caller to stop this tick.
        if (m_Control.m_ActionTarget == null)
        {
            m_Control.ChangeState(eActorStateID.Idle);
            return true;
        }

        if (UICamera.hoveredObject == null || UICamera.hoveredObject == UICamera.fallThrough)
        {
            // On a press, a ground click moves at once with no minimum distance and an enemy click
            // retargets. Other surfaces snap to the nav mesh and need more than 1.5 units.
            if (Input.GetMouseButtonDown(0))
            {
                // A new press clears the hold flag so the hold timer restarts on the next held
                // frame.
                if (m_bCheckPicking)
                {
                    m_bCheckPicking = false;
                }

                RaycastHit hit = ScreenPointToRay(false);

                if (hit.collider != null)
                {
                    if (hit.collider.CompareTag("Ground"))
                    {
                        m_Control.m_MoveTargetPos = hit.point;
                        m_CarrotPicker.m_Trans.position = hit.point;
                        m_CarrotPicker.VisibleCarrot();
                        m_Control.ChangeState(eActorStateID.Move);
                        return true;
                    }
                    else if (hit.collider.CompareTag("Actor"))
                    {
                        // 적 클릭시 반응하는 로직 추가.
                        Actor selectActor = hit.collider.gameObject.transform.root.GetComponent<Actor>();

                        // Clicking a non-enemy actor does nothing.
                        if (m_Control.IsEnemy(selectActor))
                        {
                            m_CarrotPicker.HideCarrot();

                            m_Control.m_ActionTarget = selectActor;

                            m_Control.ChangeState(eActorStateID.OnTarget);
                            return true;
                        }
                    }
                    else
                    {
                        Pathfinding.NNConstraint nn = Pathfinding.NNConstraint.Default;
                        nn.area = (int)m_Control.rvoController.CurAreaID;
                        Pathfinding.NNInfo info = AstarPath.active.GetNearest(hit.point, nn);

                        if (info.node.Walkable && Vector3.Distance(m_Control.myTransform.position, info.clampedPosition) > 1.5f)
                        {
                            m_Control.m_MoveTargetPos = info.clampedPosition;
                            m_CarrotPicker.m_Trans.position = info.clampedPosition;
                            m_CarrotPicker.VisibleCarrot();
                            m_Control.ChangeState(eActorStateID.Move);
                            return true;
                        }
                    }
                }
            }
            else if (Input.GetMouseButton(0))
            {
                // While the button is held, the state stays OnTarget. Once the hold passes 2
                // seconds, the destination follows the cursor every frame; at 60 fps that is after
                // about 120 frames.
                RaycastHit hit = ScreenPointToRay(true);

                if (hit.collider != null)
                {
                    // Timing starts on the first held frame after a press.
                    if (m_bCheckPicking == false)
                    {
                        m_bCheckPicking = true;
                        m_DeltaTime = 0f;
                    }

                    m_DeltaTime += Time.deltaTime;

                    if (m_DeltaTime > 2f)
                    {
                        if (hit.collider.CompareTag("Ground"))
                        {
                            m_Control.m_MoveTargetPos = hit.point;
                            m_CarrotPicker.m_Trans.position = hit.point;
                            m_CarrotPicker.VisibleCarrot();

                            if (m_Control.rvoController.SetTargetPos(m_MoveTargetPos))
                            {
                                m_Control.Send((ushort)ZenriMex.eActorSRFC.MoveTo,
                                    (ZenriMex.Target)0, m_Control.myTransform.position, m_MoveTargetPos);
                            }
                        }
                        else
                        {
                            Pathfinding.NNConstraint nn = Pathfinding.NNConstraint.Default;
                            nn.area = (int)m_Control.rvoController.CurAreaID;
                            Pathfinding.NNInfo info = AstarPath.active.GetNearest(hit.point, nn);

                            if(info.node.Walkable)
                            {
                                m_Control.m_MoveTargetPos = info.clampedPosition;
                                m_CarrotPicker.m_Trans.position = info.clampedPosition;
                                m_CarrotPicker.VisibleCarrot();

                                if (m_Control.rvoController.SetTargetPos(m_MoveTargetPos))
                                {
                                    m_Control.Send((ushort)ZenriMex.eActorSRFC.MoveTo,
                                        (ZenriMex.Target)0, m_Control.myTransform.position, m_MoveTargetPos);
                                }
                            }
                        }
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // On release, ground more than 1.5 units away re-steers toward it and a nearer
                // point hides the marker. Other surfaces snap to the nav mesh with the same
                // threshold. No state change happens here.
                RaycastHit hit = ScreenPointToRay(false);

                if (hit.collider != null)
                {
                    if (hit.collider.CompareTag("Ground"))
                    {
                        m_Control.m_MoveTargetPos = hit.point;

                        if (Vector3.Distance(m_Control.myTransform.position, m_MoveTargetPos) > 1.5f)
                        {
                            m_CarrotPicker.VisibleCarrot();

                            if (m_Control.rvoController.SetTargetPos(m_MoveTargetPos))
                            {
                                m_Control.Send((ushort)ZenriMex.eActorSRFC.MoveTo,
                                    (ZenriMex.Target)0, m_Control.myTransform.position, m_MoveTargetPos);
                            }
                        }
                        else
                        {
                            m_CarrotPicker.HideCarrot();
                        }
                    }
                    else
                    {
                        Pathfinding.NNConstraint nn = Pathfinding.NNConstraint.Default;
                        nn.area = (int)m_Control.rvoController.CurAreaID;
                        Pathfinding.NNInfo info = AstarPath.active.GetNearest(hit.point, nn);

                        if (info.node.Walkable 
                            && Vector3.Distance(m_Control.myTransform.position, info.clampedPosition) > 1.5f)
                        {
                            m_Control.m_MoveTargetPos = info.clampedPosition;
                            m_CarrotPicker.m_Trans.position = info.clampedPosition;
                            m_CarrotPicker.VisibleCarrot();

                            if (m_Control.rvoController.SetTargetPos(m_MoveTargetPos))
                            {
                                m_Control.Send((ushort)ZenriMex.eActorSRFC.MoveTo,
                                    (ZenriMex.Target)0, m_Control.myTransform.position, m_MoveTargetPos);
                            }
                        }
                        else
                        {
                            m_CarrotPicker.HideCarrot();
                        }
                    }
                }
            }
        }

        // False means no state change, so the caller goes on to the distance check and chases the
        // target.
        return false;
    }

    private bool UpdateDPadControl()
    {
        UpdateDPadTargetPos();

        if (m_Control.m_ActionTarget == null)
        {
            m_Control.ChangeState(eActorStateID.Idle);
            return true;
        }

        // Any stick input hands over to manual movement through Move.
        if (m_Dpad.HasTouch && m_Dpad.Axes != Vector2.zero)
        {
            m_Control.ChangeState(eActorStateID.Move);
            return true;
        }

        return false;
    }

    protected virtual bool UpdateAutoControl()
    {
        // Auto control still accepts ground clicks unless m_bActionOnlyAuto is set. These switch
        // to MoveInAutoControl with no minimum distance.
        if (UICamera.hoveredObject == null || UICamera.hoveredObject == UICamera.fallThrough)
        {
            if (Input.GetMouseButtonDown(0))
            {
                RaycastHit hit = ScreenPointToRay(true);

                if (hit.collider != null)
                {
                    if (m_Control.m_bActionOnlyAuto == false)
                    {
                        if (hit.collider.CompareTag("Ground"))
                        {
                            m_Control.m_MoveTargetPos = hit.point;
                            m_CarrotPicker.m_Trans.position = hit.point;
                            m_CarrotPicker.VisibleCarrot();

                            m_Control.ChangeState(eActorStateID.MoveInAutoControl);
                            return true;
                        }
                        else
                        {
                            Pathfinding.NNConstraint nn = Pathfinding.NNConstraint.Default;
                            nn.area = (int)m_Control.rvoController.CurAreaID;
                            Pathfinding.NNInfo info = AstarPath.active.GetNearest(hit.point, nn);

                            if (info.node.Walkable)
                            {
                                m_Control.m_MoveTargetPos = info.clampedPosition;
                                m_CarrotPicker.m_Trans.position = info.clampedPosition;
                                m_CarrotPicker.VisibleCarrot();

                                m_Control.ChangeState(eActorStateID.MoveInAutoControl);
                                return true;
                            }
                        }
                    }
                }
            }
        }
        
        if (TargetPriority.instance != null)
        {
            bool bTargeted;

            // The current target is passed in as well. The state retargets only to a different
            // enemy, and only when the picker reports bTargeted.
            Actor enemy = TargetPriority.instance.FindActorByPriority(m_Control.attackDistance, m_Control, m_Control.m_ActionTarget, out bTargeted);

            // If the picker returns the current target or null, nothing changes and the chase
            // continues.
            if (enemy != null && m_Control.m_ActionTarget != enemy)
            {
                if (bTargeted)
                {
                    m_Control.m_ActionTarget = enemy;
                    m_Control.ChangeState(eActorStateID.OnTarget);
                    return true;
                }
            }
        }
        else
        {
            Actor enemy = m_Control.FindEnemyByDistance();

            if (enemy != null)
            {
                // The distance fallback retargets to any different nearest enemy.
                if (enemy != m_Control.m_ActionTarget)
                {
                    m_Control.m_ActionTarget = enemy;
                    m_Control.ChangeState(eActorStateID.OnTarget);
                    return true;
                }
            }
            else
            {
                // No enemy was found, so enemy is null here: the target is cleared and the
                // character goes idle.
                m_Control.m_ActionTarget = enemy;

                m_Control.ChangeState(eActorStateID.Idle);
                return true;
            }
        }

        return false;
    }
}

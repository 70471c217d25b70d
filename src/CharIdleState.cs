/*
 * Idle state for a character. On entry it stops movement and clears the action target; if the
 * character is locally owned, it also broadcasts its position and HP. Only the owning client reads
 * input, and it does so by control mode. Picking uses mouse raycasts to choose an enemy, a ground
 * point or a walkable nav point. D-pad reacts to the stick or the attack button. Auto picks a
 * target by priority or distance; with no target it heads for a final target, the dungeon gate, or
 * a clicked point in wave mode. Each decision leaves through ChangeState and returns at once, so
 * at most one transition happens per tick.
 */
using UnityEngine;

public class CharIdleState : CharacterState
{
    /// <summary>
    /// Previous state passed to InitState. Auto control checks it against RedZone to decide whether
    /// to hold still against a dashing monster.
    /// </summary>
    protected eActorStateID m_OldState = eActorStateID.None;

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Idle;
    }

    public override void InitState(eActorStateID oldState)
    {
        m_OldState = oldState;

        // Only the owning client sends the sync; every copy still applies the local reset below.
        if (m_Control.ADO.isMine)
        {
            SendStateSync();
        }

        m_Control.rvoController.StopMoving();
        m_bPlayedAnim = false;
        m_Control.m_ActionTarget = null;
        
        // For characters other than the locally controlled one, refresh the overhead HP bar with
        // current and maximum HP.
        if (Actor.ControlActor != null)
        {
            if (m_Control.uid != Actor.ControlActor.uid)
                m_Control.HeadHud.SetHpValue(m_Control.m_NowHP, m_Control.m_HP);
        }
    }

    public override void SendStateSync()
    {
        // Payload is [0] position and [1] current HP, tagged with GetStateID(). Derived idle
        // states therefore send their own state id with this same layout.
        object[] datas = new object[2];

        datas[0] = m_Control.myTransform.position;
        datas[1] = m_Control.NowHP;

        m_Control.ADO.Send((ushort)ZenriMex.eActorSRFC.SyncState,
            (ZenriMex.Target)0, (int)GetStateID(), datas);
    }

    public override void ChaUserControlUpdate()
    {
        // Other clients never read input here; a control mode outside the three cases does
        // nothing.
        if (m_Control.ADO.isMine)
        {
            switch (m_Control.m_CurControlMode)
            {
                case ControlMode.Picking:
                    {
                        UpdatePickerControl();
					}
					break;

                case ControlMode.DPad:
                    {
                        UpdateDPadControl();
                    }
                    break;

                case ControlMode.Auto:
                    {
                        UpdateAutoControl();
                    }
                    break;
            }
        }
    }

    public override void Update()
    {
        // Plays the looping idle animation once per entry, on the first Update after InitState
        // clears the flag.
        if (m_bPlayedAnim == false)
        {
            m_Control.PlayAnimationByName(m_Control.MakeAnimName(eActorStateID.Idle), true);
            m_bPlayedAnim = true;
        }
    }

    protected virtual void UpdatePickerControl()
    {
        // Picking needs an active carrot marker, because every move branch below positions or
        // hides it.
        if (m_CarrotPicker == null || (m_CarrotPicker != null && !m_CarrotPicker.gameObject.activeSelf))
        {
            return;
        }

        // Clicks over UI are ignored; the fall-through object counts as no UI hit.
        if (UICamera.hoveredObject == null || UICamera.hoveredObject == UICamera.fallThrough)
        {
            // A fresh press or a held button both count, so holding the button while idle also
            // starts a move.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
            {
                RaycastHit hit = ScreenPointToRay(false);

                if (hit.collider != null)
                {
                    if (hit.collider.CompareTag("Actor"))
                    {
                        // 적 클릭시 반응하는 로직 추가.
                        Actor selectActor = hit.collider.gameObject.transform.root.GetComponent<Actor>();

                        // Only enemies are targeted. Clicking a friendly actor falls through to
                        // the automatic combat check at the end.
                        if (m_Control.IsEnemy(selectActor))
                        {
                            m_CarrotPicker.HideCarrot();

                            m_Control.m_ActionTarget = selectActor;

                            m_Control.ChangeState(eActorStateID.OnTarget);
                            return;
                        }
                    }
                    else if (hit.collider.CompareTag("Ground"))
                    {
                        // Points within 1.5 units are ignored: a click 1.2 units away keeps the
                        // character idle.
                        if (Vector3.Distance(m_Control.myTransform.position, hit.point) > 1.5f)
                        {
                            m_Control.m_MoveTargetPos = hit.point;
                            m_CarrotPicker.m_Trans.position = hit.point;
                            m_CarrotPicker.VisibleCarrot();
                            m_Control.ChangeState(eActorStateID.Move);
                            return;
                        }
                    }
                    else if (hit.collider.CompareTag("Npc"))
                    {
                        m_CarrotPicker.HideCarrot();
                        // NPC clicks hide the marker and notify the quest manager by collider
                        // name, without leaving idle.
                        MyQuestMgr.Instance.CheckNpc(hit.collider.name);
                    }
                    else
                    {
                        // Any other surface snaps the hit to the nearest nav node in the
                        // character's current graph area. The character moves there only if the
                        // node is walkable and more than 1.5 units away.
                        Pathfinding.NNConstraint nn = Pathfinding.NNConstraint.Default;
                        nn.area = (int)m_Control.rvoController.CurAreaID;
                        Pathfinding.NNInfo info = AstarPath.active.GetNearest(hit.point, nn);

                        if (info.node != null && info.node.Walkable && Vector3.Distance(m_Control.myTransform.position, info.clampedPosition) > 1.5f)
                        {
                            m_Control.m_MoveTargetPos = info.clampedPosition;
                            m_CarrotPicker.m_Trans.position = info.clampedPosition;
                            m_CarrotPicker.VisibleCarrot();
                            m_Control.ChangeState(eActorStateID.Move);
                            return;
                        }
                    }
                }
            }
        }

        // for Combat Mode Change
        if (ZenriMex.ZenriMexMgr.ModeID != ZenriMex.ClientMode.InTown)
        {
            // Outside town, an enemy within sight distance pulls the character into OnTarget even
            // without a click. This also runs after a click that caused no transition.
            Actor enemy = m_Control.FindEnemyByDistance();

            if (enemy != null)
            {
                float vDist = Vector3.Distance(m_Control.myTransform.position, enemy.myTransform.position);

                if (vDist <= m_Control.sightDistance)
                {
                    m_Control.m_ActionTarget = enemy;
                    m_Control.ChangeState(eActorStateID.OnTarget);
                }
            }
        }
    }

    private void UpdateDPadControl()
    {
        UpdateDPadTargetPos();

        // The stick wins over the attack button; attack is checked only when there is no touch or
        // the stick is centred.
        if (m_Dpad.HasTouch && m_Dpad.Axes != Vector2.zero)
        {
            m_Control.ChangeState(eActorStateID.Move);
            return;
        }
        else
        {
            if (AttackBtn.IsDownAttackBtn)
            {
                m_Control.ChangeState(eActorStateID.Attack);
                return;
            }
        }
    }

    protected virtual void UpdateAutoControl()
    {
        Actor enemy = null;

        // The shared priority picker is preferred when one exists; otherwise the nearest enemy by
        // distance is used.
        if (TargetPriority.instance != null)
        {
            bool bTargeted;
            // No current target is passed in, and the bTargeted result is not used here.
            enemy = TargetPriority.instance.FindActorByPriority(m_Control.attackDistance, m_Control, null, out bTargeted);
        }
        else
        {
            enemy = m_Control.FindEnemyByDistance();
        }
         
        if (enemy != null)
        {
            // A character that can move chases the enemy. One with zero speed only attacks from
            // where it stands, and only when the enemy is within attack distance.
            if (m_Control.rvoController.Speed != 0f)
            {
                // Coming out of RedZone, the character holds still if the chosen monster is
                // readying or casting a dash whose first option value exceeds its reach. For
                // example, a reach of 3 against an option value of 5 returns and stays idle. Reach
                // is skill distance while a summon or skill is booked, otherwise attack distance.
                if (m_OldState == eActorStateID.RedZone)
                {
                    Npc npc = enemy.GetComponent<Npc>();
                    float attackDistance = (m_Control.bookedSummonID > 0 || m_Control.bookedSkillID > 0) ?
                        m_Control.skillDistance : m_Control.attackDistance;

                    if (npc != null)
                    {
                        if (npc.CurStateID == eActorStateID.SkillReady || npc.CurStateID == eActorStateID.Skill)
                        {
                            ProtoData.SkillProtoInfo skillInfo = npc.GetMainSkillInfo();

                            if (skillInfo != null)
                            {
                                // Of the skills a monster moves while casting, this skill table has only the dash.
                                if (skillInfo.m_Type == (int)ZenriMex.eSkillType.ST_Dash)
                                {
                                    if (attackDistance < skillInfo.m_optionValue[0])
                                    {
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }

                m_Control.m_ActionTarget = enemy;

                m_Control.ChangeState(eActorStateID.OnTarget);
            }
            else
            {
                if (Actor.Distance(enemy, m_Control) <= m_Control.attackDistance)
                {
                    m_Control.m_ActionTarget = enemy;

                    m_Control.ChangeState(eActorStateID.Attack);
                }
            }
        }
        else
        {
            // With no enemy, the target is cleared and the code looks for a destination: the final
            // target first, then the gate, or a ground click in wave mode.
            m_Control.m_ActionTarget = null;

            // The game controller's final target (the portal) comes before the dungeon gate.
            if (m_Control.FinalTargetExisted)
            {
                m_Control.m_MoveTargetPos = m_Control.FinalTargetPos;
                m_Control.ChangeState(eActorStateID.Move);
                return;
            }

            // Outside PVP and wave modes, the character walks to the dungeon gate only when the
            // gate's nearest node shares the character's connected graph area, so a path exists.
            if (ZenriMex.ZenriMexMgr.gameOpenType != ZenriMex.eGameOpenType.PVP && ZenriMex.ZenriMexMgr.gameOpenType != ZenriMex.eGameOpenType.WAVE)
            {
                Pathfinding.NNInfo gateInfo = AstarPath.active.GetNearest(DungeonMgr.curGatePos,
                    Pathfinding.NNConstraint.Default);
                Pathfinding.NNInfo myInfo = AstarPath.active.GetNearest(m_Control.myTransform.position,
                    Pathfinding.NNConstraint.Default);

                if (gateInfo.node != null && myInfo.node != null && gateInfo.node.Area == myInfo.node.Area)
                {
                    m_Control.m_MoveTargetPos = DungeonMgr.curGatePos;
                    m_Control.ChangeState(eActorStateID.Move);
                    return;
                }
            }
            else
            {
                if (ZenriMex.ZenriMexMgr.gameOpenType == ZenriMex.eGameOpenType.WAVE)
                {
                    // In wave mode, an idle character under auto control still takes ground clicks
                    // more than 1.5 units away as move orders.
                    if (UICamera.hoveredObject == null || UICamera.hoveredObject == UICamera.fallThrough)
                    {
                        if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
                        {
                            RaycastHit hit = ScreenPointToRay(false);

                            if (hit.collider != null)
                            {
                                if (hit.collider.CompareTag("Ground"))
                                {
                                    if (Vector3.Distance(m_Control.myTransform.position, hit.point) > 1.5f)
                                    {
                                        m_Control.m_MoveTargetPos = hit.point;
                                        m_CarrotPicker.m_Trans.position = hit.point;
                                        m_CarrotPicker.VisibleCarrot();
                                        m_Control.ChangeState(eActorStateID.Move);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

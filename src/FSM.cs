/*
 * Holds the per-state behaviour objects for NPCs driven by a state machine: idle with target
 * search, normal attack, chase to skill range, skill wind-up, skill execution and running away.
 * InitState receives the previous state's ID, OnDestroy receives the incoming one, and
 * OnTargetReached handles arrival from the movement controller. Transitions, damage and path
 * targets are decided only on the host and broadcast with ADO.Send (SyncState, MoveTo,
 * NormalAttack), while every peer plays animations and effects itself. The skill path shown runs
 * FSMSkill into range, then SkillReady for the delay, then Skill until all its Skill objects end,
 * then Idle. The states share data through fields on npc such as m_ActionTarget, skillDir,
 * m_SkillID and bSkillNeedTarget.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;

/// <summary>
/// Idle state that keeps the AI halted while it searches for a target, and turns the NPC toward the
/// controlled player actor when none is found.
/// </summary>
public class FSMIdleState : NpcState
{
    public FSMIdleState() { }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.FSMIdle;
    }

    /// <summary>
    /// Only the host broadcasts the state. Every peer plays the idle animation and finishes and
    /// stops the AI it holds.
    /// </summary>
    public override void InitState(eActorStateID oldState)
    {
        if (ZenriMexMgr.IsHost)
        {
            SendStateSync();
        }

        npc.PlayAnimation(eActorStateID.Idle);

        if (npc.ai != null)
        {
            npc.ai.FinishAction();
            npc.ai.StopAI(true);
        }
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        // Switches renderer-based culling back to AlwaysAnimate on exit, so the animation keeps
        // updating after leaving idle even when the NPC is not rendered.
        if (npc.animation.cullingType == AnimationCullingType.BasedOnRenderers)
        {
            npc.animation.cullingType = AnimationCullingType.AlwaysAnimate;
        }
    }

    public override void SendStateSync()
    {
        // The payload is position, then NowHP, sent under the FSMIdle state ID.
        object[] objs = new object[2]
        {
            npc.myTransform.position,
            npc.NowHP
        };
        npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.AllClients, (int)GetStateID(), objs);
    }

    /// <summary>
    /// Looks for a target only when none is held or the held one is dead. It then faces the
    /// controlled actor if nothing was found, or lets the AI keep the target. It always returns 0.
    /// </summary>
    public override float Action()
    {
        // 공격(치유)가능한 대상이 있으면, 해당 대상을 공격한다
        if (npc.m_ActionTarget == null || npc.m_ActionTarget.CurStateID == eActorStateID.Die)
        {
            // Starts with every bit set, and each XOR below toggles one exclusion flag off, so
            // FindActorByDistance receives all flags except these four. Example with 4-bit values:
            // 1111 ^ 0001 = 1110.
            int targetFlags = -1;
            targetFlags ^= (int)eTargetExcludeFlag.eTEF_Buff;            // 버프중인 액터는 패스
            targetFlags ^= (int)eTargetExcludeFlag.eTEF_Target_Buff;     // 타겟 버프중인 액터는 패스
            targetFlags ^= (int)eTargetExcludeFlag.eTEF_Stealth;         // 스텔스 상태 액터는 패스
            targetFlags ^= (int)eTargetExcludeFlag.eTEF_Confusion;       // 소환 스킬 중캔슬 액터는 패스

            // Priority is the provocation target, then the forced target, then the nearest enemy.
            // A dead provoker or dead forced target is passed over.
            if (npc.m_ProvocationTarget != null && npc.m_ProvocationTarget.CurStateID != eActorStateID.Die)
            {
                npc.m_ActionTarget = npc.m_ProvocationTarget;
            }
            else if(npc.m_ForcedTarget != null && npc.m_ForcedTarget.CurStateID != eActorStateID.Die)
            {
                npc.m_ActionTarget = npc.m_ForcedTarget;
            }
            else
            {
                npc.m_ActionTarget = npc.FindActorByDistance(eTargetType.Enemy, true, targetFlags);
            }

            if (npc.m_ActionTarget != null)
            {
                // A live summon is never kept as the target; its momActor is targeted instead.
                LiveSummon targetLiveSummon = npc.m_ActionTarget as LiveSummon;
                if (targetLiveSummon != null)
                {
                    npc.m_ActionTarget = targetLiveSummon.momActor;
                }
                npc.ai.SetTarget(npc.m_ActionTarget.gameObject);
            }

            npc.ai.FinishAction();
            npc.ai.StopAI(true);
        }

        if (npc.m_ActionTarget == null)
        {
            npc.myTransform.forward = Vector3.Normalize(Actor.ControlActor.myTransform.position - npc.myTransform.position);
            
            npc.ai.FinishAction();
            npc.ai.StopAI(true);
        }
        else
        {
            npc.ai.StopAI();
        }


        // Restarts idle only when nothing is playing, so an animation already in progress is not
        // cut off.
        if (npc.IsPlayingAnim() == false)
        {
            npc.PlayAnimation(eActorStateID.Idle);
        }

        return 0.0f;
    }
}

/// <summary>
/// Chases the action target until it is within attackDistance and in sight, then makes one hit
/// whose damage is computed on the host. It returns to Idle once the AttackN animation has
/// finished.
/// </summary>
public class FSMNormalAttackState : NpcAttackState
{
    /// <summary>
    /// Set once the single hit has been issued. After that, Action only turns toward the target and
    /// waits for the animation to end.
    /// </summary>
    protected bool m_bDoAttack;

    public FSMNormalAttackState() {}

    public override eActorStateID GetStateID()
    {
        return eActorStateID.FSMNormallAttack;
    }

    public override void InitState(eActorStateID oldState)
    {
        m_bDoAttack = false;

        if (npc.m_ActionTarget != null)
        {
            if (ZenriMexMgr.IsHost)
            {
                SendStateSync();
            }

            float dis = Actor.Distance(npc, npc.m_ActionTarget);
            // Being out of range or out of sight starts a chase. The host sets the RVO target and
            // sends MoveTo only when SetTargetPos accepts it, and all peers play the run
            // animation.
            if (dis > npc.attackDistance || npc.IsInshight(npc.m_ActionTarget) == false)
            {
                if (ZenriMexMgr.IsHost && npc.rvoController.SetTargetPos(npc.m_ActionTarget.myTransform.position))
                {
                    npc.ADO.Send((ushort)ZenriMex.eActorSRFC.MoveTo, Target.AllClients, (object)npc.myTransform.position, (object)npc.m_ActionTarget.myTransform.position);
                }
                npc.PlayAnimation(eActorStateID.OnTarget);
            }
            else
            {
                npc.PlayAnimation(eActorStateID.Idle);
            }
        }

        // Seeds the speed baseline that Action compares against to decide when to replay the run
        // animation.
        m_OldSpeed = npc.rvoController.realSpeed;
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        npc.ai.FinishAction();        
    }

    public override void SendStateSync()
    {
        // The payload is position, NowHP, and the target uid, which is 0U when there is no target.
        object[] objs = new object[3]
        {
            npc.myTransform.position,
            npc.NowHP,
            (npc.m_ActionTarget == null) ? 0U : npc.m_ActionTarget.uid
        };
        npc.ADO.Send((ushort)ZenriMex.eActorSRFC.SyncState, Target.AllClients, (int)GetStateID(), objs);
    }

    /// <summary>
    /// Works in two phases keyed on m_bDoAttack: first approach and strike, then wait for the
    /// attack animation to end. Every exit to Idle happens on the host only.
    /// </summary>
    public override float Action()
    {
        if (m_bDoAttack == false)
        {
            if (npc.m_ActionTarget != null && npc.m_ActionTarget.CurStateID != eActorStateID.Die)
            {
                // Leash check: the NPC keeps acting only while it is closer than moveDistance to
                // StartPos, and a moveDistance of 0 disables the check. Example: with moveDistance
                // 10 and the NPC 12 units from StartPos, it goes to Idle.
                if (Vector3.Distance(npc.myTransform.position, npc.StartPos) < npc.moveDistance || npc.moveDistance == 0.0f)
                {
                    float dis = Actor.Distance(npc, npc.m_ActionTarget);
                    if (dis > npc.attackDistance || npc.IsInshight(npc.m_ActionTarget) == false)
                    {
                        if (ZenriMexMgr.IsHost)
                        {
                            if (npc.rvoController.SetTargetPos(npc.m_ActionTarget.myTransform.position))
                            {
                                npc.ADO.Send((ushort)ZenriMex.eActorSRFC.MoveTo, Target.AllClients, (object)npc.myTransform.position, (object)npc.m_ActionTarget.myTransform.position);
                            }

                            // Replays the run animation only when the controller speed differs
                            // from the last value seen, not on every tick.
                            if (m_OldSpeed != npc.rvoController.Speed)
                            {
                                m_OldSpeed = npc.rvoController.Speed;
                                npc.PlayAnimation(eActorStateID.OnTarget);
                            }
                        }
                    }
                    else
                    {
                        // Set on all peers so the strike happens once. Only the host calculates
                        // damage against the target's DEF and sends NormalAttack with the target
                        // uid, the damage and the reflected damage.
                        m_bDoAttack = true;
                        if (ZenriMexMgr.IsHost)
                        {
							bool block;
							bool isCritical;
							int reflectDamage;

                            int Demage = npc.CalcDamage(npc.m_ActionTarget.DEF, out block, false, npc.Element, out reflectDamage, out isCritical);
                            npc.ADO.Send((ushort)ZenriMex.eActorSRFC.NormalAttack, Target.AllClients, (uint)npc.m_ActionTarget.uid, (int)Demage, (int)reflectDamage);
                        }
                    }
                }
                else
                {
                    if (ZenriMexMgr.IsHost)
                    {
                        npc.ChangeState(eActorStateID.Idle);
                    }
                }
            }
            else
            {
                if (ZenriMexMgr.IsHost)
                {
                    npc.ChangeState(eActorStateID.Idle);
                }
            }
        }
        else
        {
            if (npc.m_ActionTarget != null)
            {
                RotateTowards(npc.m_ActionTarget.myTransform.position - npc.myTransform.position);
            }

            // Ends the attack only after AttackN has stopped playing. If a different animation is
            // current, the state keeps waiting.
            if (npc.animation.isPlaying == false && npc.PlayAnimationName == "AttackN")
            {
                if (ZenriMexMgr.IsHost)
                {
                    npc.ChangeState(eActorStateID.Idle);
                }
            }
        }

        return 0.0f;
    }

    /// <summary>
    /// On arrival, keeps the current target if it is within attackDistance. Otherwise it re-picks
    /// with the same priority as FSMIdleState and also excludes eTEF_NotOnePvP. If nothing is
    /// found, m_ActionTarget becomes null and the next Action sends the host to Idle.
    /// </summary>
    public override void OnTargetReached()
    {
        // 공격 가능거리 체크
        // 공격할 수 있는 거리에 있으면 그대로 리소스를 타고 있도록 한다
        if (npc.m_ActionTarget != null)
        {
            float dist = Actor.Distance(npc, npc.m_ActionTarget);

            if (dist <= npc.attackDistance)
            {
                return;
            }
        }
        
        // 공격 할 수 있는 타겟으로 바꾼다
        int    targetFlags = (int)(-1);
        targetFlags ^= (int)eTargetExcludeFlag.eTEF_Buff;            // 버프중인 액터는 패스
        targetFlags ^= (int)eTargetExcludeFlag.eTEF_Target_Buff;     // 타겟 버프중인 액터는 패스
        targetFlags ^= (int)eTargetExcludeFlag.eTEF_Stealth;         // 스텔스 상태 액터는 패스
        targetFlags ^= (int)eTargetExcludeFlag.eTEF_Confusion;       // 소환 스킬 중캔슬 액터는 패스
        targetFlags ^= (int)eTargetExcludeFlag.eTEF_NotOnePvP;		  // 1:1 PVP에서는 무시

        if (npc.m_ProvocationTarget != null && npc.m_ProvocationTarget.CurStateID != eActorStateID.Die)
        {
            npc.m_ActionTarget = npc.m_ProvocationTarget;
        }
        else if (npc.m_ForcedTarget != null && npc.m_ForcedTarget.CurStateID != eActorStateID.Die)
        {
            npc.m_ActionTarget = npc.m_ForcedTarget;
        }
        else
        {
            npc.m_ActionTarget = npc.FindActorByDistance(eTargetType.Enemy, true, targetFlags);
        }

        if (npc.m_ActionTarget != null)
        {
            LiveSummon targetLiveSummon = npc.m_ActionTarget as LiveSummon;
            if (targetLiveSummon != null)
            {
                npc.m_ActionTarget = targetLiveSummon.momActor;
            }
            npc.ai.SetTarget(npc.m_ActionTarget.gameObject);
        }
    }
}

/// <summary>
/// Wind-up before a skill. It stops movement, announces the skill, shows the ready effect and the
/// ground grid, and waits delayTime seconds before the host moves to Skill.
/// </summary>
public class NpcSkillReadyState : NpcState
{
    /// <summary>
    /// Seconds spent in this state, accumulated only on the host.
    /// </summary>
    private float       passTime    = 0.0f;
    /// <summary>
    /// Wind-up length in seconds. A value of 0 makes the host fire on its first Action.
    /// </summary>
    private float       delayTime = 0.0f;
    /// <summary>
    /// When true, the NPC keeps rotating toward the target during the wind-up, and skillDir is
    /// recomputed at release.
    /// </summary>
    private bool        m_bTracking;
    private bool        m_bNeedTarget;
    private bool        m_bCamraEvents;


    public NpcSkillReadyState()
    {
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.SkillReady;
    }

    public override void SendStateSync()
    {
        // The payload is position, the target uid (0U if there is none), and bSkillNeedTarget.
        object[] objs = new object[3]{
            npc.myTransform.position,
            (npc.m_ActionTarget == null) ? 0U : npc.m_ActionTarget.uid,
            npc.bSkillNeedTarget
        };
        npc.ADO.Send((ushort)ZenriMex.eActorSRFC.SyncState, Target.AllClients, (int)GetStateID(), objs);
    }

    public override void InitState(eActorStateID oldState)
    {
        npc.rvoController.StopMoving();
        passTime = 0.0f;
        m_bNeedTarget = true;

        SkillProtoInfo pInfo = npc.GetMainSkillInfo();
        if (pInfo != null)
        {
            // m_DelayTime is in milliseconds and is compared with passTime in seconds. Example:
            // 1500 gives 1.5.
            delayTime = (float)(pInfo.m_DelayTime / 1000f);
            m_bTracking = pInfo.m_bTracking;

            // 스킬 사용 메세지
            string name;
            string desc;
            CommFunc.SkillStringInfo(pInfo.m_ID, 0, out name, out desc);
            PutBattleText(desc);
        }

        // The order of these two checks matters. No main skill, and types at or above ST_BuffActive,
        // leave for Idle before the ST_Heal check is reached.
        if (ZenriMex.ZenriMexMgr.IsHost)
        {
            // 카메라 이벤트 사용 스킬은 건너 뛰다.
            if (pInfo == null || pInfo.m_Type >= (int)eSkillType.ST_BuffActive)
            {
                npc.ChangeState(eActorStateID.Idle);
                if (npc.ai != null)
                {
                    npc.ai.FinishAction();
                }
                return;
            }

            // 타겟이 필요 없는 스킬은 피해 없는 스킬이다
            if (pInfo.m_Type >= (int)eSkillType.ST_Heal)
            {
                // Types that pass the first check and are at or above ST_Heal clear the target
                // requirement both here and on npc. Action then does not abort on a missing
                // target, and the Skill state turns to the target itself.
                m_bNeedTarget = npc.bSkillNeedTarget = false;
            }

            SendStateSync();
        }

        if (npc.m_ActionTarget != null && m_bNeedTarget)
        {
            // Untracked skills, and skills with no delay, fix their direction now: it is flattened
            // to the horizontal plane and re-normalized so LookRotation gets a level vector.
            // Tracked skills with a delay are aimed at release instead.
            if (m_bTracking == false || delayTime == 0.0f)
            {
                npc.skillDir = (npc.m_ActionTarget.myTransform.position - npc.myTransform.position).normalized;
                npc.skillDir.y = 0.0f;
                npc.skillDir.Normalize();
                npc.myTransform.rotation = Quaternion.LookRotation(npc.skillDir);
            }
        }

        // 스텐바이 이펙트를 출력한다
        if (delayTime != 0.0f)
        {
            npc.PlayAnimation(eActorStateID.SkillReady);
            // The ready effect uses skill slot 1 instead of slot 0 when m_bSubMainSkill is set.
            if (!npc.m_bSubMainSkill)
            {
                GameMgr.Instance.readyEffectMgr.SetReadyEffect(npc.uid, npc.m_SkillID[0] ,npc, npc.skillDir, npc.m_bBuffInSkill);
            }
            else
            {
                GameMgr.Instance.readyEffectMgr.SetReadyEffect(npc.uid, npc.m_SkillID[1], npc, npc.skillDir, npc.m_bBuffInSkill);    
            }
        }

        // 이동/자동 추적이 없으면 그린 그리드를 표시 한다.
        if (GreenZoneGrid.Instance != null && pInfo != null && m_bTracking == false)
        {
            // The final false draws the grid. OnDestroy removes it by passing true for the same
            // slot's skill.
            GreenZoneGrid.Instance.UpdateGrid(pInfo.m_ID, npc.myTransform.position, npc.skillDir, npc.rvoController.Radius, false);
        }
    }

    /// <summary>
    /// Shows the skill announcement in the left message panel. It cuts the text at the first "n"
    /// and also drops the character before it. Example: "n" at index 5 keeps characters 0 to 3, and
    /// "n" at index 0 gives an empty string. The text is green when the NPC is on the controlled
    /// actor's team and red otherwise.
    /// </summary>
    protected void PutBattleText(string skillName)
    {
        if (InGameLeftMsg.instance != null)
        {
            string tStrName = "n";
            int nIndex = skillName.IndexOf(tStrName);
            string rStr = string.Empty;
            if( nIndex > -1)
            {
                rStr = skillName.Substring(0, Mathf.Max(0, nIndex-1));
            }
            else
            {
                rStr = skillName;
            }

            System.Text.StringBuilder builder = InGameLeftMsg.instance.strBld;
            // Reuses the panel's shared builder, so its Length is cleared first to drop earlier
            // text.
            builder.Length = 0;
            builder.AppendFormat(LocalizeArdor.GetUIString("USE_SKILL_MSG", "UI_ST"), npc.actorName, rStr);
            Color color = Color.green;
            if (Actor.ControlActor.teamID != npc.teamID)
            {
                color = Color.red;
            }

            InGameLeftMsg.instance.SetMsg(builder.ToString(), color);
        }
    }

    /// <summary>
    /// Tracking rotation runs on every peer. Timing, target loss and the change to Skill happen on
    /// the host only.
    /// </summary>
    public override float Action()
    {
        // 타겟 추적이면 계속 회전하도록 한다
        if (m_bTracking && npc.m_ActionTarget != null)
        {
            RotateTowards(npc.m_ActionTarget.myTransform.position - npc.myTransform.position);
        }

        if (ZenriMexMgr.IsHost)
        {
            passTime += Time.deltaTime;

            if (m_bNeedTarget)
            {
                // A skill that needs a target is abandoned for Idle as soon as the target is
                // missing or dead.
                if (npc.m_ActionTarget == null || npc.m_ActionTarget.CurStateID == eActorStateID.Die)
                {
                    npc.ChangeState(eActorStateID.Idle);
                    if (npc.ai != null)
                    {
                        npc.ai.FinishAction();
                    }
                    return 0.0f;
                }
            }

            // Example: with delayTime 1.5, the host fires on the first tick where the accumulated
            // passTime reaches 1.5.
            if (delayTime == 0.0f || passTime >= delayTime)
            {
                if (m_bNeedTarget && m_bTracking)
                {
                    npc.skillDir = (npc.m_ActionTarget.myTransform.position - npc.myTransform.position).normalized;
                    npc.skillDir.y = 0.0f;
                    npc.skillDir.Normalize();
                }

                npc.ChangeState(eActorStateID.Skill);
            }
        }
        return 0.0f;
    }

    /// <summary>
    /// When moving into Skill, the ready effect and the untracked grid are left in place for the
    /// Skill state, which removes them. Any other exit removes them here.
    /// </summary>
    public override void OnDestroy(eActorStateID changingState)
    {
        if (changingState != eActorStateID.Skill)
        {
            GameMgr.Instance.readyEffectMgr.DestroyEffect(npc.uid);
        }

        SkillProtoInfo pInfo = npc.GetMainSkillInfo();
        if (GreenZoneGrid.Instance != null && pInfo != null && pInfo.m_bTracking == false && changingState != eActorStateID.Skill)
        {
            // 이동/자동 추적이 없으면 그린 그리드를 삭제 한다.
            if (!npc.m_bSubMainSkill)
            {
                GreenZoneGrid.Instance.UpdateGrid(npc.m_SkillID[0], npc.myTransform.position, npc.skillDir, npc.rvoController.Radius, true);
            }
            else
            {
                GreenZoneGrid.Instance.UpdateGrid(npc.m_SkillID[1], npc.myTransform.position, npc.skillDir, npc.rvoController.Radius, true);
            }
        }
    }
}

/// <summary>
/// Runs up to three Skill objects, one per m_SkillID slot, and advances each one every tick until
/// all report finished. Then the host returns to Idle. Until SkiilInit has created them, Action
/// does nothing.
/// </summary>
public class NpcSkillState : NpcState
{
    private Vector3       OldPos          = Vector3.zero;
    /// <summary>
    /// Index 0 is the base skill. A slot is null when its ID has no proto or GetSkill returns no
    /// Skill for its type.
    /// </summary>
    private Skill[]       skill           = new Skill[3];
    /// <summary>
    /// Stays true until every skill has ended. It is passed to each Skill's OnDestroy, so leaving
    /// early counts as a cancel.
    /// </summary>
    private bool          m_bCancel;
    /// <summary>
    /// Per-slot flag that stops UpdateFrame calls once a skill has finished.
    /// </summary>
    private bool[]        bEndCheck       = new bool[3];      // 각각의 스킬이 종료 되었는지 여부

    public NpcSkillState()
    {

    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Skill;
    }

    public override void SendStateSync()
    {
        object[] objs = new object[4]{
            npc.myTransform.position,
            (npc.m_ActionTarget == null) ? 0U : npc.m_ActionTarget.uid,
            npc.skillDir,
            null
        };
        npc.ADO.Send((ushort)ZenriMex.eActorSRFC.SyncState, Target.AllClients, (int)GetStateID(), objs);
    }

    public override void InitState(eActorStateID oldState)
    {
        npc.rvoController.StopMoving();
        m_bCancel = true;

        // Kept so a dash skill's grid can be cleared from where the dash started.
        OldPos = npc.myTransform.position;

        // 스킬에 방향이 없는 스킬인 경우 Actor가 타겟을 바라 보도록 한다.
        if (npc.bSkillNeedTarget == false)
        {
            if(npc.m_ActionTarget != null)
            {
                npc.skillDir = (npc.m_ActionTarget.myTransform.position - npc.myTransform.position).normalized;
                Quaternion rotation = Quaternion.LookRotation(npc.skillDir);

                // 각도가 이상해짐 수정함 
                Vector3 tEuler = rotation.eulerAngles;
                tEuler.z = 0.0f;
                tEuler.x = 0.0f;
                rotation = Quaternion.Euler(tEuler);
                npc.myTransform.rotation = rotation;
            }
        }

        SkillProtoInfo pInfo = npc.GetMainSkillInfo();
        // Tracked skills draw their grid here, because SkillReady skipped drawing it while the aim
        // could still change.
        if (GreenZoneGrid.Instance != null && pInfo != null && pInfo.m_bTracking == true)
        {
            GreenZoneGrid.Instance.UpdateGrid(pInfo.m_ID, npc.myTransform.position, npc.skillDir, npc.rvoController.Radius, false);
        }

        npc.PlayAnimation(eActorStateID.Skill);

        if (ZenriMexMgr.IsHost)
        {
            SendStateSync();
        }
    }

    public override float Action()
    {
        if (skill[0] == null)
            return 0.0f;

        for (int i = 0; i < skill.Length; ++i)
        {
            if (skill[i] != null && bEndCheck[i] == false)
            {
                // UpdateFrame returns false once a skill is finished, so the flag turns true and
                // that skill is not updated again.
                bEndCheck[i] = !skill[i].UpdateFrame(Time.deltaTime);
            }
        }

        // Empty slots count as ended, because SkillInit leaves their flags set to true.
        if (bEndCheck[0] &&
            bEndCheck[1] &&
            bEndCheck[2])
        {
            m_bCancel = false;
        }


        if (ZenriMexMgr.IsHost && !m_bCancel)
        {
            if (npc.animation != null)
            {
                // A looping skill animation never stops playing, so it ends as soon as the skills
                // are done. A one-shot animation waits for playback to finish.
                if (npc.animation[npc.m_SkillAniName].wrapMode == WrapMode.Loop)
                {
                    npc.ChangeState(eActorStateID.Idle);
                }
                else if (npc.animation.isPlaying == false)
                {
                    npc.ChangeState(eActorStateID.Idle);
                }
            }
            else
            {
                npc.ChangeState(eActorStateID.Idle);
            }
        }
            
        return 0.0f;
    }

    /// <summary>
    /// Builds the skills once per entry and returns early while slot 0 already exists; OnDestroy
    /// nulls the slots for the next use. It sends MonsterUseSkill with the slot number, removes the
    /// ready effect outside PVP, then initialises all three slots.
    /// </summary>
    public void SkiilInit()
    {
        if (skill[0] != null)
        {
            return;
        }

        npc.Send((ushort)ZenriMex.eActorSRFC.MonsterUseSkill, Target.AllClients, npc.m_SkillSlotNo);

        if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
        {
            GameMgr.Instance.readyEffectMgr.DestroyEffect(npc.uid);
        }

        for (int i = 0; i < skill.Length; ++i )
        {
            // Each slot defaults to ended. SkillInit clears the flag only when it creates a Skill.
            bEndCheck[i] = true;
            SkillInit(i, npc.m_SkillID[i]);
        }
    }

    /// <summary>
    /// An unknown skill ID leaves the slot empty and ended. Otherwise the Skill comes from
    /// npc.GetSkill for the proto's type and is initialised with the current target, skillDir,
    /// CenterPosition and slot number.
    /// </summary>
    private void SkillInit(int idx, int skillID)
    {
        SkillProtoInfo pInfo = SummonsSkillProto.GetInfo(skillID);
        if (pInfo == null)
        {
            bEndCheck[idx] = true;
            skill[idx] = null;
            return;
        }

        // 스킬 생성
        skill[idx] = npc.GetSkill((eSkillType)pInfo.m_Type);
        if (skill[idx] != null)
        {
            // 스킬 데이터 초기화
            skill[idx].Init(npc, npc.m_ActionTarget, npc.skillDir, npc.CenterPosition, skillID, npc.m_SkillSlotNo, false);

            bEndCheck[idx] = false;
            // Only slot 0 is marked as the base skill.
            if (idx == 0)
            {
                skill[0].bBaseSkill = true;
            }
            else
            {
                skill[idx].bBaseSkill = false;
            }
        }
        else
        {
            bEndCheck[idx] = true;
        }
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
        {
            GameMgr.Instance.readyEffectMgr.DestroyEffect(npc.uid);
        }

        if (npc.ai != null)
        {
            npc.ai.FinishAction();
        }

        // 종료될 스킬은 End를 호출한다.
        int cnt = skill.Length;
        // Each created skill gets OnDestroy(m_bCancel), and its slot is nulled so that the next
        // SkiilInit builds fresh skills.
        for (int i = 0; i < cnt; ++i)
        {
            if (skill[i] != null)
            {
                skill[i].OnDestroy(m_bCancel);
                skill[i] = null;
            }
        }

        if (GreenZoneGrid.Instance != null)
        {
            SkillProtoInfo pInfo = npc.GetMainSkillInfo();
            if (pInfo != null)
            {
                // Projectile and fan-shaped skills clear their red zone with a delay at the
                // current position. A dash clears from OldPos because the NPC has moved. Every
                // other type clears at the current position.
                switch ((eSkillType)pInfo.m_Type)
                {
                    case eSkillType.ST_Projectile:
                    case eSkillType.ST_FanShapeRandom:
                    case eSkillType.ST_FanShapeSpray:
                    case eSkillType.ST_FanShapeScan:
                        GreenZoneGrid.Instance.DelayClearRedZone(pInfo.m_ID, npc.myTransform.position, npc.skillDir, npc.rvoController.Radius);
                        break;

                    case eSkillType.ST_Dash:
                        GreenZoneGrid.Instance.UpdateGrid(pInfo.m_ID, OldPos, npc.skillDir, npc.rvoController.Radius, true);
                        break;

                    default:
                        GreenZoneGrid.Instance.UpdateGrid(pInfo.m_ID, npc.myTransform.position, npc.skillDir, npc.rvoController.Radius, true);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 충돌 이벤트 처리
    /// </summary>
    public override void OnTrigerEnter(Actor EnterActor)
    {
        // Forwards the collision to every skill that exists.
        int cnt = skill.Length;
        for (int i = 0; i < cnt; ++i)
        {
            if (skill[i] != null)
            {
                skill[i].OnTrigerEnter(EnterActor);
            }
        }
    }

    public override void OnTargetReached()
    {
        // Forwards the arrival to every skill that exists.
        int cnt = skill.Length;
        for (int i = 0; i < cnt; ++i)
        {
            if (skill[i] != null)
            {
                skill[i].OnTargetReached();
            }
        }
    }

}

/// <summary>
/// Chase state for skills. It follows the target until it is within the main skill's range, then
/// stops and faces it, and the host moves to SkillReady with skillDir aimed at the target.
/// </summary>
public class FSMSkillState : FSMNormalAttackState
{
    /// <summary>
    /// Range used in raw Vector3 distance checks.
    /// </summary>
    private int m_SkillRange;
    private Vector3 m_TargetPos;

    public FSMSkillState() {}

    public override eActorStateID GetStateID()
    {
        return eActorStateID.FSMSkill;
    }

    public override void InitState(eActorStateID oldState)
    {
        if (ZenriMexMgr.IsHost)
        {
            SendStateSync();
        }

        m_bDoAttack = false;

        m_SkillRange = 0;

        SkillProtoInfo pInfo = npc.GetMainSkillInfo();
        if (pInfo != null)
        {
            m_SkillRange = pInfo.m_Range;
        }
        else
        {
            // Example: with no main skill info the range is 1; an m_Range of 0 becomes 1000000; an
            // m_Range of 8 stays 8.
            m_SkillRange = 1;
        }

        if (m_SkillRange == 0)
        {
            m_SkillRange = 1000000;     // 무한대 범위
        }

        //추격 시작
        if (npc.m_ActionTarget != null)
        {
            float dis = Vector3.Distance(npc.myTransform.position, npc.m_ActionTarget.myTransform.position);
            // The sight check applies only here on entry; Action chases on distance alone.
            if (dis > m_SkillRange || npc.IsInshight(npc.m_ActionTarget) == false)
            {
                if (ZenriMexMgr.IsHost && npc.rvoController.SetTargetPos(npc.m_ActionTarget.myTransform.position))
                {
                    npc.ADO.Send((ushort)ZenriMex.eActorSRFC.MoveTo, Target.AllClients, (object)npc.myTransform.position, (object)npc.m_ActionTarget.myTransform.position);
                }
                npc.PlayAnimation(eActorStateID.OnTarget);
            }
            else
            {
                npc.PlayAnimation(eActorStateID.Idle);
            }
        }

        // Seeds the speed baseline that Action compares against to decide when to replay the run
        // animation.
        m_OldSpeed = npc.rvoController.Speed;
    }

    public override void SendStateSync()
    {
        // The payload is position, the target uid (0U if there is none), the skill slot number and
        // the skill animation name.
        object[] objs = new object[4]
        {
            npc.myTransform.position,
            (npc.m_ActionTarget == null) ? 0U : npc.m_ActionTarget.uid,
            npc.m_SkillSlotNo,
            npc.m_SkillAniName
        };
        npc.ADO.Send((ushort)ZenriMex.eActorSRFC.SyncState, Target.AllClients, (int)GetStateID(), objs);
    }

    public override float Action()
    {
        // Does nothing while slot 0 has no skill ID.
        if (npc.m_SkillID[0] == 0)
        {
            return 0.0f;
        }

        if (npc.m_ActionTarget != null)
        {
            if (npc.m_ActionTarget.CurStateID != eActorStateID.Die)
            {
                if (Vector3.Distance(npc.myTransform.position, npc.StartPos) < npc.moveDistance || npc.moveDistance == 0.0f)
                {
                    float dis = Vector3.Distance(npc.myTransform.position, npc.m_ActionTarget.myTransform.position);
                    if (dis > m_SkillRange)
                    {
                        if (ZenriMexMgr.IsHost && npc.rvoController.SetTargetPos(npc.m_ActionTarget.myTransform.position))
                        {
                            npc.ADO.Send((ushort)ZenriMex.eActorSRFC.MoveTo, Target.AllClients, (object)npc.myTransform.position, (object)npc.m_ActionTarget.myTransform.position);
                        }

                        if (m_OldSpeed != npc.rvoController.Speed)
                        {
                            m_OldSpeed = npc.rvoController.Speed;
                            npc.PlayAnimation(eActorStateID.OnTarget);
                        }
                    }
                    else
                    {
                        // Within range the NPC stops and faces the target. The host then sets
                        // skillDir from the full position difference, without flattening it,
                        // before moving to SkillReady.
                        npc.rvoController.StopMoving();
                        LookTarget();

                        if (ZenriMexMgr.IsHost)
                        {
                            npc.skillDir = (npc.m_ActionTarget.myTransform.position - npc.myTransform.position).normalized;
                            npc.ChangeState(eActorStateID.SkillReady);
                        }
                    }
                }
                else
                {
                    if (ZenriMexMgr.IsHost)
                    {
                        npc.ChangeState(eActorStateID.Idle);
                    }
                }
            }
            else
            {
                if (ZenriMexMgr.IsHost)
                {
                    npc.ChangeState(eActorStateID.Idle);
                }
            }
        }
        else
        {
            if (ZenriMexMgr.IsHost)
            {
                npc.ChangeState(eActorStateID.Idle);
            }
        }

        return 0.0f;
    }

    /// <summary>
    /// Left empty, so unlike the base attack state, leaving this state does not call FinishAction.
    /// </summary>
    public override void OnDestroy(eActorStateID changingState)
    {

    }

    /// <summary>
    /// Same re-targeting as the base state, except that the current target is kept if it is within
    /// m_SkillRange rather than attackDistance.
    /// </summary>
    public override void OnTargetReached()
    {
        // 공격 가능거리 체크
        // 공격할 수 있는 거리에 있으면 그대로 리소스를 타고 있도록 한다
        if (npc.m_ActionTarget != null)
        {
            float dist = Actor.Distance(npc, npc.m_ActionTarget);

            if (dist <= m_SkillRange)
            {
                return;
            }
        }

        // 공격 할 수 있는 타겟으로 바꾼다
        int    targetFlags = (int)(-1);
        targetFlags ^= (int)eTargetExcludeFlag.eTEF_Buff;            // 버프중인 액터는 패스
        targetFlags ^= (int)eTargetExcludeFlag.eTEF_Target_Buff;     // 타겟 버프중인 액터는 패스
        targetFlags ^= (int)eTargetExcludeFlag.eTEF_Stealth;         // 스텔스 상태 액터는 패스
        targetFlags ^= (int)eTargetExcludeFlag.eTEF_Confusion;       // 소환 스킬 중캔슬 액터는 패스
        targetFlags ^= (int)eTargetExcludeFlag.eTEF_NotOnePvP;		  //1:1 PVP에서는 대상에서 제외


        if (npc.m_ProvocationTarget != null && npc.m_ProvocationTarget.CurStateID != eActorStateID.Die)
        {
            npc.m_ActionTarget = npc.m_ProvocationTarget;
        }
        else if (npc.m_ForcedTarget != null && npc.m_ForcedTarget.CurStateID != eActorStateID.Die)
        {
            npc.m_ActionTarget = npc.m_ForcedTarget;
        }
        else
        {
            npc.m_ActionTarget = npc.FindActorByDistance(eTargetType.Enemy, true, targetFlags);
        }

        if (npc.m_ActionTarget != null)
        {
            LiveSummon targetLiveSummon = npc.m_ActionTarget as LiveSummon;
            if (targetLiveSummon != null)
            {
                npc.m_ActionTarget = targetLiveSummon.momActor;
            }
            npc.ai.SetTarget(npc.m_ActionTarget.gameObject);
        }
    }
}

/// <summary>
/// Moves away from the action target to the point chosen by SetDistance and replays the run
/// animation when the speed changes. The host returns to Idle on arrival.
/// </summary>
public class FSMRunAwayState : NpcState
{
    protected Vector3 m_MovePos = Vector3.zero;

    public FSMRunAwayState() {}

    public override eActorStateID GetStateID()
    {
        return eActorStateID.FSMRunAway;
    }

    public override void InitState(eActorStateID oldState)
    {
        m_OldSpeed = npc.rvoController.Speed;
        npc.PlayAnimation(eActorStateID.OnTarget);
    }

    public override void SendStateSync()
    {
        object[] objs = new object[2]
        {
            npc.myTransform.position, m_MovePos
        };
        npc.ADO.Send((ushort)ZenriMex.eActorSRFC.SyncState, Target.AllClients, (int)GetStateID(), objs);
    }

    public override void OnDestroy(eActorStateID changingState)
    {
        npc.ai.FinishAction();
    }

    /// <summary>
    /// Replays the run animation when the speed changes or playback has stopped. It returns 0.1f,
    /// while the other states here return 0.
    /// </summary>
    public override float Action()
    {
        // 이동 속도가 변경되었을 경우 애니메이션도 다시 플레이 하도록 한다
        if (m_OldSpeed != npc.rvoController.Speed || npc.IsPlayingAnim() == false)
        {
            m_OldSpeed = npc.rvoController.Speed;
            npc.PlayAnimation(eActorStateID.OnTarget);
        }

        return 0.1f;
    }

    public override void OnTargetReached()
    {
        if (ZenriMexMgr.IsHost)
        {
            npc.ChangeState(eActorStateID.Idle);
        }
    }

    /// <summary>
    /// Sets the flee point from the direction running from the target to the NPC, flattened and
    /// scaled to Dis. Example: NPC at (0,0,0), target at (3,0,4), Dis 5 gives dir (-3,0,-4),
    /// normalized (-0.6,0,-0.8), and m_MovePos (-3,0,-4). With no target, m_MovePos is left
    /// unchanged, the state is still synced, and the NPC goes to Idle.
    /// </summary>
    public virtual void SetDistance(float Dis)
    {
        if(npc.m_ActionTarget != null)
        {
            Vector3 dir = (npc.m_ActionTarget.myTransform.position - npc.myTransform.position) * -1.0f;

            dir.y = 0.0f;

            m_MovePos = npc.myTransform.position + dir.normalized * Dis;

            if (ZenriMexMgr.IsHost && npc.rvoController.SetTargetPos(m_MovePos))
            {
                npc.ADO.Send((ushort)ZenriMex.eActorSRFC.MoveTo, Target.AllClients, (object)npc.myTransform.position, (object)m_MovePos);
            }
        }
        SendStateSync();
        if (npc.m_ActionTarget == null)
        {
            npc.ChangeState(eActorStateID.Idle);
        }
    }
}

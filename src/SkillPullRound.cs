/*
 * Pulls every living enemy within radius of a chosen point toward that point and hits them once,
 * all on the first frame. Init picks the point. UpdateFrame collects the targets, switches each
 * one this client controls into the SuckRound state, and lets the sending client attack the list.
 * OnDestroy returns pulled actors to Idle if the skill is cancelled.
 */
using UnityEngine;
using ProtoData;
using ZenriMex;
using System.Collections.Generic;


public class SkillPullRound : Skill {

    private float radius;
    private Vector3 pullPos;

    public SkillPullRound() { }

    public override float Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);

        radius = info.m_optionValue[0];

        // An option 1 value of 0 pulls toward the caster; any other value pulls toward the target.
        // Either point is taken once, here.
        if (info.m_optionValue[1] == 0) {
            pullPos = attacker.myTransform.position;
        } else {
            pullPos = target.myTransform.position;
        }

        return 0.0f;
    }

    public override bool UpdateFrame(float deltaTime)
    {

        // Targets are gathered afresh on each call, starting from an empty list.
        actorList.Clear();
        LinkedList<Actor>.Enumerator actorIter = Actor.ActorListIter;
        while (actorIter.MoveNext())
        {
            Actor _actor = actorIter.Current;
            if (_actor != null && _actor.CurStateID != eActorStateID.Die)
            {
                
                if (attacker.IsEnemy(_actor))
                {                    
                    float _dis = Vector3.Distance(pullPos, _actor.myTransform.position);
                    // The test is inclusive: an enemy exactly at the radius is pulled.
                    if (radius >= _dis)
                    {
                        actorList.Add(_actor);

                        // The pull is applied by the client that controls it: the host when a
                        // player casts, the victim's owner when anything else casts, or any client
                        // in town mode.
                        if ((isUserPc && ZenriMexMgr.IsHost) || (!isUserPc && _actor.isMine) || (ZenriMexMgr.ModeID == ClientMode.InTown))                        
                        {
                            // The state changes first, so CurState is the new SuckRound state when
                            // DoSuck is called. Each cast picks the player or NPC variant and
                            // skips DoSuck if the state is not that type.
                            _actor.ChangeState(eActorStateID.SuckRound);

                            if (_actor.actorType == eActorType.PC)
                            {
                                CharSuckRoundState _state = _actor.CurState as CharSuckRoundState;
                                if (_state != null)
                                {
                                    _state.DoSuck(pullPos);
                                }
                            }
                            else
                            {
                                NpcSuckRoundState _state = _actor.CurState as NpcSuckRoundState;
                                if (_state != null)
                                {
                                    _state.DoSuck(pullPos);
                                }
                            }
                        }
                    }
                }

            }
        }

        // Only one client sends: the owner of a player caster, the host for other casters, or any
        // client in town mode. Only that client clears the list, so other clients keep it for
        // OnDestroy.
        if ((isUserPc && attacker.isMine) || (!isUserPc && ZenriMexMgr.IsHost) || (ZenriMexMgr.ModeID == ClientMode.InTown))
        {
            // There is a single attack, so it is marked final.
            attacker.SendSkillAttack(info.m_ID, m_SlotNo, m_CriMultifly, true, actorList);
            actorList.Clear();
        }
        
        return false;
    }

    protected override void CameraEventStart()
    {
        if (attacker.isMine && isUserPc  && bBaseSkill && !m_bCri && (attacker as CharacterControl).ai == null) {
            SingletonUtil<CameraMgr>.Instance.EventZoomStandard(0.2f, 2f, false);
        }
    }

    protected override void CameraEventEnd()
    {
        if (attacker.isMine && isUserPc && bBaseSkill && !m_bCri && (attacker as CharacterControl).ai == null) {
            SingletonUtil<CameraMgr>.Instance.EventZoomClear();
        }
    }

    public override void OnDestroy(bool bCancel) {
        base.OnDestroy(bCancel);
        // On cancel, any still-living listed actor whose state this client controls, under the
        // host or owner rule, goes back to Idle.
        for (int i = 0; i < actorList.Count; i++) {
            Actor _actor = actorList[i];
            if (_actor != null && _actor.CurStateID != eActorStateID.Die) {
                if ((isUserPc && ZenriMexMgr.IsHost) || (!isUserPc && _actor.isMine)) {
                    if (bCancel) {
                        _actor.ChangeState(eActorStateID.Idle);
                    }      
                }
            }
        }
    }
}

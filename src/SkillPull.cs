/*
 * Pulls enemies in a rectangle in front of the caster and then hits them three times. On the first
 * tick, UpdateFrame collects living enemies that are within distance, ahead of the caster and
 * inside a box radius wide on each side. Each one this client controls is switched into the Suck
 * state, and all are kept in actorList. Every tick, the sending client attacks that same list, one
 * tick per m_DelayTime with the first at once; the third is marked final. OnDestroy returns the
 * pulled actors to Idle if the skill is cancelled.
 */
using UnityEngine;
using ProtoData;
using ZenriMex;
using System.Collections.Generic;


public class SkillPull : Skill {

    private float distance;
    private float radius;

	private float m_DelayTime = 0;
	private float m_PassTime = 0;
    
    private int m_AttackCnt = 0;
	private int m_NowAttackCnt = 0;

	private List<uint> damagedActorList = new List<uint>();

    public SkillPull() { }

    protected override void CameraEventStart()
    {
        if (attacker.isMine && isUserPc && bBaseSkill && !m_bCri && (attacker as CharacterControl).ai == null) {
            SingletonUtil<CameraMgr>.Instance.EventZoomStandard(0.2f, 2f, false);
        }
    }

    protected override void CameraEventEnd()
    {
        if (attacker.isMine && isUserPc && bBaseSkill && !m_bCri && (attacker as CharacterControl).ai == null) {
            SingletonUtil<CameraMgr>.Instance.EventZoomClear();
        }
    }

    public override float Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);

        distance = info.m_optionValue[0];
        radius = info.m_optionValue[1];
        m_DelayTime = (float)(info.m_optionValue[2] / 1000f);
        // The attack count is fixed at 3, so the duration is 3 × m_DelayTime: an option of 500 ms
        // gives 1.5 s.
        m_AttackCnt = 3;

        m_PassTime = 0;
        m_NowAttackCnt = 0;
        
		damagedActorList.Clear();

        return m_DelayTime * m_AttackCnt;
    }

	public override bool UpdateFrame(float deltaTime)
    {

		if (m_NowAttackCnt > 0)
        {
			m_PassTime += deltaTime;
		}
		if (m_PassTime >= m_DelayTime || m_NowAttackCnt == 0)
        {
			m_NowAttackCnt++;

			// Targets are chosen only on the first tick; later ticks reuse actorList unchanged.
			if(m_NowAttackCnt == 1)
            {
				LinkedList<Actor>.Enumerator actorIter = Actor.ActorListIter;
				while (actorIter.MoveNext())
                {
					Actor _actor = actorIter.Current;
					if (_actor != null && _actor.CurStateID != eActorStateID.Die)
                    {
						if (attacker.IsEnemy(_actor))
                        {
							float _dis = Vector3.Distance(attacker.myTransform.position, _actor.myTransform.position);
							// This is a cheap range check before the direction and box tests.
							if (distance >= _dis)
                            {
								float dot = Vector3.Dot(attacker.skillDir.normalized, (_actor.myTransform.position - attacker.myTransform.position).normalized);                
                                // Only actors strictly ahead pass; an actor exactly to the side is
                                // dropped.
                                if (dot > 0)
                                {
                                    Vector3 nextPos = attacker.myTransform.position + (attacker.skillDir.normalized * distance);

                                    // Rotating skillDir by ±90° about Y gives the two sideways
                                    // unit vectors. With skillDir along +Z they are +X and −X.
                                    Quaternion Lrot = Quaternion.Euler(0, 90, 0);                            
                                    Vector3 LPos = Lrot * attacker.skillDir.normalized;
                                    Quaternion Rrot = Quaternion.Euler(0, -90, 0);                            
                                    Vector3 RPos = Rrot * attacker.skillDir.normalized;
                                    
                                    Vector3[] Poss = new Vector3[4];

                                    Vector3 p1 = attacker.myTransform.position + LPos * radius;
                                    Vector3 p2 = attacker.myTransform.position + RPos * radius;
                                    Vector3 p3 = nextPos + LPos * radius;
                                    Vector3 p4 = nextPos + RPos * radius;

                                    // The corners are listed in order around the perimeter, which
                                    // PointInConvex relies on. An attacker at the origin facing
                                    // +Z, with distance 10 and radius 2, gives (2,0,0), (2,0,10),
                                    // (−2,0,10) and (−2,0,0).
                                    Poss[0] = p1;
                                    Poss[1] = p3;
                                    Poss[2] = p4;
                                    Poss[3] = p2;
                                    if(PointInConvex(Poss, _actor.myTransform.position))
                                    {
                                        actorList.Add(_actor);

                                        // The pull is applied by the client that controls it: the
                                        // host when a player casts, the victim's owner when
                                        // anything else casts, or any client in town mode.
                                        if ((isUserPc && ZenriMexMgr.IsHost) || (!isUserPc && _actor.isMine) || (ZenriMexMgr.ModeID == ClientMode.InTown))                        
                                        {
                                            // The state changes first, so CurState is the new suck
                                            // state by the time DoSuck is called. Each cast picks
                                            // the player or NPC variant and skips DoSuck if the
                                            // state is not that type.
                                            _actor.ChangeState(eActorStateID.Suck);

                                            if (_actor.actorType == eActorType.PC)
                                            {
                                                CharSuckState _state = _actor.CurState as CharSuckState;
                                                if (_state != null)
                                                {
                                                    _state.DoSuck(attacker.skillDir, attacker.myTransform.position);
                                                }
                                            }
                                            else
                                            {
                                                NpcSuckState _state = _actor.CurState as NpcSuckState;
                                                if (_state != null)
                                                {
                                                    _state.DoSuck(attacker.skillDir, attacker.myTransform.position);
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

            // Only one client sends hits: the owner of a player caster, the host for other
            // casters, or any client in town mode.
            if ((isUserPc && attacker.isMine) || (!isUserPc && ZenriMexMgr.IsHost) || (ZenriMexMgr.ModeID == ClientMode.InTown))
            {
                attacker.SendSkillAttack(info.m_ID, m_SlotNo, m_CriMultifly, (m_NowAttackCnt == m_AttackCnt), actorList);                
                // Only the sending client clears the list, and only after the final attack. Other
                // clients keep the pulled actors for OnDestroy.
                if (m_NowAttackCnt >= m_AttackCnt)
                {
                    actorList.Clear();
                }
            }
			
			if (m_NowAttackCnt >= m_AttackCnt)
            {
				return false;
            }

			// The first tick leaves m_PassTime at 0. Later ticks keep the overshoot past
			// m_DelayTime.
			if (m_PassTime != 0)
            {
				m_PassTime -= m_DelayTime;
            }
		}

		return true;
	}

    public override void OnDestroy(bool bCancel) {
        base.OnDestroy(bCancel);

        // On cancel, any still-living listed actor whose state this client controls, under the
        // host or owner rule, goes back to Idle. The list is then emptied.
        for (int i = 0; i < actorList.Count; i++) {
            Actor _actor = actorList[i];
            if (_actor != null && _actor.CurStateID != eActorStateID.Die) {
                if (bCancel) {
                    if ((isUserPc && ZenriMexMgr.IsHost) || (!isUserPc && _actor.isMine)) {
                        _actor.ChangeState(eActorStateID.Idle);
                    }        
                }
            }
        }
        actorList.Clear();
    }

    /// <summary>
    /// Tests whether pos lies inside a convex polygon on the XZ plane. For each edge, from
    /// convexPos[i] to the next corner with the last wrapping to 0, the Y of the cross product must
    /// not be positive. Heights are ignored, and a point on an edge counts as inside.
    /// </summary>
    public bool PointInConvex(Vector3[] convexPos, Vector3 pos) {
        for (int i = 0; i < convexPos.Length; i++) {
            int p = 0;
            if ((i + 1) == convexPos.Length)
                p = 0;
            else
                p = i + 1;
            Vector3 dot1 = convexPos[i] - convexPos[p];
            Vector3 dot2 = convexPos[i] - pos;
            Vector3 vec = Vector3.Cross(dot1, dot2);
            // With the corners above, pos (0,0,5) on the first edge gives dot1 (0,0,−10), dot2
            // (2,0,−5) and a cross Y of −20, so it passes. Pos (5,0,5) gives dot2 (−3,0,−5) and a
            // cross Y of 30, so it is rejected.
            if (vec.y > 0)
                return false;
        }

        return true;
    }
}

/*
 * Runs the summon skill's wind-up phase, from the moment a skill is booked until it either starts
 * or is cancelled. InitState reads the summon booking from m_Control, picks the skill row, and may
 * choose a target by counting the enemies each candidate direction would hit. It also rolls the
 * critical flag, plays the summon's appear animation, sound and effect, and on the owning client
 * syncs the state and shows the ready effect. Update waits out the delay and then switches to the
 * Skill state, whose InitState reads the same booking. OnDestroy undoes the summon and booking
 * unless that next state is Skill.
 */
using UnityEngine;
using ZenriMex;
using System;
using System.Text;
using ProtoData;

public class CharSkillReadyState : CharacterState
{
	/// <summary>
	/// Wind-up length in seconds; Update compares m_PassTime against it before moving on to the
	/// Skill state.
	/// </summary>
	protected float m_DelayTime;
	/// <summary>
	/// Seconds accumulated by Update on the owning client, reset to 0 in InitState.
	/// </summary>
	protected float m_PassTime;

	/// <summary>
	/// Summon ID, skill level and slot index copied from m_Control's booking; CharSkillState, which
	/// derives from this class, reads the same booking again in its own InitState.
	/// </summary>
	protected int m_SummonID;
	protected byte m_SummonSkillLevel;
	protected byte m_SummonIdx;
	protected Summon m_Summon;
	/// <summary>
	/// Copied from the skill row; while set, the actor keeps turning toward its target during the
	/// wind-up, and the owner re-aims skillDir just before the switch to Skill.
	/// </summary>
	protected bool m_bTracking;
    /// <summary>
    /// When set, the owner drops back to Idle as soon as the target is gone or dead.
    /// </summary>
    protected bool m_bNeedTarget;

    public CharSkillReadyState() : base() { ; }

    public override eActorStateID GetStateID() { return eActorStateID.SkillReady; }

    /// <summary>
    /// Every client runs this on entry; the random crit roll, the sync packet, the target marker,
    /// the map colour and the ready effect happen only on the paths gated by ownership.
    /// </summary>
    public override void InitState(eActorStateID oldState)
	{
        m_Control.rvoController.StopMoving();
		m_Control.animation.Stop();

		m_SummonID = m_Control.bookedSummonID;
		m_SummonSkillLevel = m_Control.bookedSummonSkillLevel;
        m_bNeedTarget = m_Control.bSkillNeedTarget;
		m_SummonIdx = m_Control.bookedSummonIdx;
        m_PassTime = 0;

		SummonsProtoInfo summonInfo = SummonsProto.GetSummonsInfo(m_SummonID);
		SkillUpProtoInfo skillUpInfo = SummonsSkillUpProto.GetInfo(m_SummonID, m_SummonSkillLevel);

        SkillProtoInfo info;
        // m_bSubSkillMain picks the second active skill instead of the first as the one that
        // drives targeting and the ready effect; CharSkillState marks the same slot as its base
        // skill.
        if (!m_Control.m_bSubSkillMain) {
            info = SummonsSkillProto.GetInfo(skillUpInfo.m_ActiveSkillID1);
		} else {
			info = SummonsSkillProto.GetInfo(skillUpInfo.m_ActiveSkillID2);
		}

        // Auto-targeting runs only when no TargetPriority instance exists; otherwise
        // m_ActionTarget stays as it was set before entering this state.
        if (TargetPriority.instance == null) {
			m_Control.m_ActionTarget = GetBestTarget(info);
		}

        string sn = string.Empty;
		string sd = string.Empty;
		
		CommFunc.SkillStringInfo(info.m_ID, m_SummonID, out sn, out sd);
		
		PutBattleText( sn, sd );

		m_DelayTime = (float)info.m_DelayTime/1000;
		m_DelayTime = 1;
		m_bTracking = info.m_bTracking;

        m_Control.m_ePcFadeState = eFadeState.FS_In;
        m_Control.m_PcFadeScaleFactor = 3;

		m_Control.m_bSkillCri = false;

		m_Control.VisibleSummon( m_SummonIdx, m_SummonID );
		m_Summon = m_Control.m_Summons[m_SummonIdx];

		// This reduces to "scenario game or the local owner", so in other modes the crit roll
		// happens only on the owning client.
		if( ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame || 
            (ZenriMexMgr.gameOpenType != eGameOpenType.ScenarioGame && m_Control.isMine) ) {

			// Range(1,101) on ints yields 1 to 100, so CriChance 1, 2 and 3 give a 10%, 25% and
			// 50% chance; any other CriChance never crits.
			int randValue = UnityEngine.Random.Range(1,101);

			if( summonInfo.CriChance == 1 && randValue <= 10 ) {
				m_Control.m_bSkillCri = true;
            } else if( summonInfo.CriChance == 2 && randValue <= 25 ) {
				m_Control.m_bSkillCri = true;
            } else if( summonInfo.CriChance == 3 && randValue <= 50 ) {
				m_Control.m_bSkillCri = true;
			}

			// A crit switches the camera to its Skill_1 view; CharSkillState uses Skill_2 when the
			// skill starts, and Skill_3 restores it on cancel.
			if( m_Control.m_bSkillCri ) {
				SingletonUtil<CameraMgr>.Instance.SummonSkillChange( CameraMgr.eCameraActor.Skill_1, m_SummonID, m_SummonSkillLevel );
			}
		}


		AudioClip soundSturn = null;
		// The sound comes either from an asset bundle or from the resource path on disk; when the
		// bundle is missing the clip stays null and is still passed to the shared audio source
		// lookup.
		if( BundleDownLoader.isUseBundle ) {
			string bundleName = BundleDownLoader.GetSoundBundleName( "Summons_Hud" );
			AssetBundle assetBundle = BundleDownLoader.GetBundleFromFile( bundleName );
			if( assetBundle != null ) {
				soundSturn = assetBundle.Load("Summons_Hud", typeof(AudioClip)) as AudioClip;
			}
		}
		else {			
			soundSturn = cPersistData.Instance.WrapperLoadAssetAtPath( cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/sound/Summons/Summons_Hud.ogg", typeof(AudioClip)) as AudioClip;
		}

        AudioSource audio = SingletonUtil<SoundMgr>.Instance.GetSharedAudioSource(soundSturn);
        if( audio != null ) {
            audio.volume = 1 * 0.95f;
			audio.Play();
		}

		// The appear animation runs at double speed; CharSkillState later cross-fades from it into
		// Gen02.
		m_Summon.animation["Gen01"].speed = 2;
		m_Summon.animation.Play("Gen01");

		// The appear effect prefab is loaded once from the bundle or the resource path and then
		// cached in PrefabPool under the same key, so later casts skip the load.
		GameObject prefab = PrefabPool.instance.GetPrefab("Summon_appear");
		if (prefab == null) {
			if( BundleDownLoader.isUseBundle ) {
				AssetBundle assetBundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
				prefab = assetBundle.Load("Summon_appear", typeof(GameObject)) as GameObject;
			}
			else {
				m_StrBuilder.Length = 0;
				prefab = cPersistData.Instance.WrapperLoadAssetAtPath( cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/PlayerSkill/Summon_appear.prefab", typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
			}
			PrefabPool.instance.AddPrefab("Summon_appear", prefab);
		}

		// The effect is parented to the caster so it follows them while the summon appears.
		GameObject effectObj = EffectPool.Create(prefab, m_Control.myTransform.position, Quaternion.identity);
		effectObj.transform.parent = m_Control.myTransform;

        // When a target is needed, an Npc target is told which player is attacking it, and the
        // caster is turned to face the target at once.
        if (m_bNeedTarget) {
			Npc npc = m_Control.m_ActionTarget as Npc;
			if (npc != null) {
				npc.SkillAttackedByPlayer(m_Control.uid);
			}

            if( m_Control.m_ActionTarget != null && (!m_bTracking || m_DelayTime == 0) ) {
				m_Control.skillDir = (m_Control.m_ActionTarget.myTransform.position - m_Control.myTransform.position ).normalized;
				m_Control.myTransform.rotation = Quaternion.LookRotation( m_Control.skillDir );
			}
		}

		// Only the owner broadcasts the state and shows the target marker, the tinted map and the
		// ready effect; OnDestroy or CharSkillState undoes them.
		if(m_Control.ADO.isMine) { 
			SendStateSync();

			if( m_Control.m_ActionTarget != null ) {
				EnemyTargetEffect enemyEffect = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();
				if( enemyEffect != null ) {
					enemyEffect.AttachTargetEffect();
				}
			}

			GameMgr.Instance.ChangeMapColor(true);

			if( !m_Control.m_bSubSkillMain ) {
				GameMgr.Instance.readyEffectMgr.SetReadyEffect( m_Control.uid, skillUpInfo.m_ActiveSkillID1, m_Control, m_Control.skillDir, false );
			} else {
				GameMgr.Instance.readyEffectMgr.SetReadyEffect( m_Control.uid, skillUpInfo.m_ActiveSkillID2, m_Control, m_Control.skillDir, false );
			}

		}
	}

    /// <summary>
    /// Counts living enemies within aDistance of the caster whose direction lies within angle/2
    /// degrees of skillDir; for example, angle 60 gives a cosine limit of about 0.866, so an enemy
    /// 20 degrees off the axis (dot about 0.94) is counted and one at 40 degrees (about 0.77) is
    /// not.
    /// </summary>
    protected int IsMoreTargetAtFanShapeSkill( Vector3 skillDir, float angle, float aDistance ) {
		int moreCount = 0;
		float dist = 0;
		for (var iter = Actor.ActorListIter; iter.MoveNext(); ) { Actor actor = iter.Current;
			if (actor != null && actor.CurStateID != eActorStateID.Die) {
				if (m_Control.IsEnemy(actor)) {
					dist = Vector3.Distance(actor.myTransform.position, m_Control.myTransform.position );
					if( dist <= aDistance ) {
						float dotValue = Vector3.Dot(skillDir.normalized, (actor.myTransform.position - m_Control.myTransform.position).normalized);
						float angleValue = angle/2*Mathf.Deg2Rad;

                        if (1 >= (int)dotValue && dotValue >= Mathf.Cos(angleValue)) {
							moreCount++;
						}
					}
				}
			}
		}

		return moreCount;
	}

    /// <summary>
    /// Counts living enemies inside a strip radius wide on each side of skillDir, running from the
    /// caster out to aDistance, as used by straight projectiles and pulls; enemies behind the
    /// caster (dot of 0 or less) are rejected before the strip test.
    /// </summary>
    protected int IsMoreTargetAtProjectilePass( Vector3 skillDir, float radius, float aDistance ) {
        int moreCount = 0;
        float dist = 0;
        for (var iter = Actor.ActorListIter; iter.MoveNext(); ) { Actor actor = iter.Current;
            if (actor != null && actor.CurStateID != eActorStateID.Die) {
                if (m_Control.IsEnemy(actor)) {
                    dist = Vector3.Distance(actor.myTransform.position, m_Control.myTransform.position);
                    if (dist <= aDistance) {
                        float dotValue = Vector3.Dot(skillDir, (actor.myTransform.position - m_Control.myTransform.position).normalized);

                        if( dotValue > 0 ) {
                            // The strip's four corners are built by rotating skillDir 90 degrees
                            // either way about the vertical axis; they are stored in the order
                            // start-right, end-right, end-left, start-left so that PointInConvex
                            // sees a consistent winding.
                            Vector3 pos1 = m_Control.myTransform.position + skillDir * aDistance;

                            Quaternion rot = Quaternion.Euler(new Vector3(0f, 90f, 0f));
                            Vector3 pos1RightDir = rot * skillDir;
                            rot = Quaternion.Euler(new Vector3(0f, -90f, 0f));
                            Vector3 pos1LeftDir = rot * skillDir;

                            Vector3[] convex = new Vector3[4];

                            Vector3 worldPos0 = m_Control.myTransform.position + pos1RightDir * radius;
                            Vector3 worldPos1 = m_Control.myTransform.position + pos1LeftDir * radius;

                            Vector3 worldPos2 = pos1 + pos1RightDir * radius;
                            Vector3 worldPos3 = pos1 + pos1LeftDir * radius;

                            convex[0] = worldPos0;
                            convex[1] = worldPos2;
                            convex[2] = worldPos3;
                            convex[3] = worldPos1;

                            if( PointInConvex(convex, actor.myTransform.position ) ) {
                                moreCount++;
                            }
                        }
                    }
                }
            }
        }

        return moreCount;
    }

    /// <summary>
    /// Counts living enemies within radius of targetPos, an area centred on the target rather than
    /// on the caster; the candidate target itself is included when it is an enemy.
    /// </summary>
    protected int IsMoreTargetAtTargetBaseSkill(Vector3 targetPos, float radius ) {
		int moreCount = 0;
		float dist = 0;
		for (var iter = Actor.ActorListIter; iter.MoveNext(); ) { Actor actor = iter.Current;
			if (actor != null && actor.CurStateID != eActorStateID.Die) {
				if (m_Control.IsEnemy(actor)) {
					dist = Vector3.Distance(actor.myTransform.position, targetPos );
					if( dist <= radius ) {
						moreCount++;
					}
				}
			}
		}
		
		return moreCount;
	}

    /// <summary>
    /// Treats the polygon as lying in the XZ plane: for each edge it checks the sign of the cross
    /// product's y component between the edge and the vector to pos, and one positive result puts
    /// the point outside; the corners must be wound the way IsMoreTargetAtProjectilePass builds
    /// them.
    /// </summary>
    public bool PointInConvex( Vector3[] convexPos, Vector3 pos ) {
        Vector3 line;
        Vector3 pos_line;
        Vector3 cross;
          
        for (int i = 0; i <  convexPos.Length; i++) {
	        int i2;

	        if (i+1 == convexPos.Length) {
		        i2 = 0;
	        } else {
		        i2 = i + 1;
	        }

	        line = convexPos[i] - convexPos[i2];
	        pos_line = convexPos[i] - pos;
	        cross = Vector3.Cross(line, pos_line);
	        if (cross.y > 0) 
		        return false;
        }
 
        return true;
    }

	/// <summary>
	/// Tries each living enemy within skillDistance as an aim point and keeps the one whose skill
	/// shape would hit the most enemies, breaking ties by distance; when nothing qualifies it
	/// returns the current m_ActionTarget unchanged.
	/// </summary>
	protected Actor GetBestTarget( SkillProtoInfo info ) {
		// Starting targetDist at skillDistance means a zero-count candidate wins only if it is
		// strictly closer than that, so one standing exactly at the range limit is never chosen on
		// a tie.
		float targetDist = m_Control.skillDistance;
		int moreCount = 0;
		Actor actor = null;

		if( m_Control.m_eNowSkillType == eSkillType.ST_AreaAttack || m_Control.m_eNowSkillType == eSkillType.ST_FanShapeRandom 
			|| m_Control.m_eNowSkillType == eSkillType.ST_FanShapeScan || m_Control.m_eNowSkillType == eSkillType.ST_FanShapeSpray ) {
			
			float angle = 0;
			float aDistance = 25;
			
			// Fan-shaped skills take their angle from option 0 and use a fixed reach of 25, while
			// area attacks read reach from option 0 and angle from option 1.
			if( m_Control.m_eNowSkillType != eSkillType.ST_AreaAttack ) {
				angle = (float)info.m_optionValue[0];
			}
			else {
				aDistance = (float)info.m_optionValue[0];
				angle = (float)info.m_optionValue[1];
			}

			for (var iter = Actor.ActorListIter; iter.MoveNext(); ) { Actor target = iter.Current;
				if( target != null && target.CurStateID != eActorStateID.Die ) {
					// Only this fan branch leaves LiveSummon actors out as aim points; the count
					// itself still includes them if they are enemies.
					if( (target as LiveSummon) == null && m_Control.IsEnemy(target) ) {
						float dist = Vector3.Distance(target.myTransform.position, m_Control.myTransform.position );
						if( dist <= m_Control.skillDistance ) {
							Vector3 skillDir = (target.myTransform.position - m_Control.myTransform.position).normalized;
							int moreTargetCount = IsMoreTargetAtFanShapeSkill(skillDir, angle, aDistance);
							// Example: candidate A at 8 m would hit 2 enemies and B at 5 m would
							// hit 2, so B wins on distance; a later C hitting 3 wins whatever its
							// distance.
							if( moreTargetCount > moreCount ||  ( moreTargetCount == moreCount && targetDist > dist ) ) {
								moreCount = moreTargetCount;
								targetDist = dist;
								actor = target;
							}
						}
					}
				}
			}
		} 
		else if( m_Control.m_eNowSkillType == eSkillType.ST_Projectile || m_Control.m_eNowSkillType == eSkillType.ST_AreaRoundDot
                    || m_Control.m_eNowSkillType == eSkillType.ST_Pull || m_Control.m_eNowSkillType == eSkillType.ST_PullRound ) {

            ProjectileProtoInfo projInfo = null;
            if( m_Control.m_eNowSkillType == eSkillType.ST_Projectile ) {
                projInfo = ProjectileProto.GetInfo(info.m_ProjectileID);
            }
            // Pull skills, and projectiles whose projectile row has type 3, are scored as strips;
            // pulls read reach and half-width from options 0 and 1, and projectiles keep 25 and 1.
            if( m_Control.m_eNowSkillType == eSkillType.ST_Pull || ( projInfo != null && projInfo.m_Type == 3 ) ) {

                float aDistance = 25;
                float radius = 1;

                if( projInfo == null ) {
                    aDistance = (float)info.m_optionValue[0];
                    radius = (float)info.m_optionValue[1];
                }

                for (var iter = Actor.ActorListIter; iter.MoveNext(); ) { Actor target = iter.Current;
                    if( target != null && target.CurStateID != eActorStateID.Die ) {
                        if( m_Control.IsEnemy(target) ) {
                            float dist = Vector3.Distance(target.myTransform.position, m_Control.myTransform.position );
                            if( dist <= m_Control.skillDistance ) {
                                Vector3 skillDir = (target.myTransform.position - m_Control.myTransform.position).normalized;
                                int moreTargetCount = IsMoreTargetAtProjectilePass(skillDir, radius, aDistance);
                                if( moreTargetCount > moreCount ||  ( moreTargetCount == moreCount && targetDist > dist ) ) {
                                    moreCount = moreTargetCount;
                                    targetDist = dist;
                                    actor = target;
                                }
                            }
                        }
                    }
                }


            } else if( (m_Control.m_eNowSkillType == eSkillType.ST_AreaRoundDot && info.m_optionValue[3] != 0)
                        || (m_Control.m_eNowSkillType == eSkillType.ST_PullRound && info.m_optionValue[1] != 0)
                        || ( projInfo != null && projInfo.m_Type == 4 ) ) {

                float radius = 3;

                // Round skills take the circle radius from option 0; type-4 projectiles keep the
                // radius of 3.
                if( m_Control.m_eNowSkillType == eSkillType.ST_AreaRoundDot || m_Control.m_eNowSkillType == eSkillType.ST_PullRound ) {
                    radius = (float)info.m_optionValue[0];
                }

                for (var iter = Actor.ActorListIter; iter.MoveNext(); ) { Actor target = iter.Current;
                    if( target != null && target.CurStateID != eActorStateID.Die ) {
                        if( m_Control.IsEnemy(target) ) {
                            float dist = Vector3.Distance(target.myTransform.position, m_Control.myTransform.position );
                            if( dist <= m_Control.skillDistance ) {
                                int moreTargetCount = IsMoreTargetAtTargetBaseSkill(target.myTransform.position, radius);
                                if( moreTargetCount > moreCount ||  ( moreTargetCount == moreCount && targetDist > dist ) ) {
                                    moreCount = moreTargetCount;
                                    targetDist = dist;
                                    actor = target;
                                }
                            }
                        }
                    }
                }
            }


        }

        if( actor != null ) {
			return actor;
		}

        return m_Control.m_ActionTarget;
    }


	/// <summary>
	/// shortDesc is cut just before the first 'n', dropping that character and the one before it.
	/// An 'n' at index 0 gives an empty string.
	/// </summary>
	protected void PutBattleText(string skillName, string shortDesc)
	{
        // Without a skill name, the whole shortDesc is shown, not the trimmed str; either way the
        // text turns red when the caster is not on the controlled actor's team.
        string colorSignal = "n";

        Color msgColor = Color.green;

		int index = shortDesc.IndexOf(colorSignal);
		string str = string.Empty;
		
		if(index > -1)
			str = shortDesc.Substring(0, Math.Max(0, index - 1) );
		else
			str = shortDesc;
			
		if(InGameLeftMsg.instance != null) {
			if(string.IsNullOrEmpty(skillName))
            {
                if (Actor.ControlActor.teamID != m_Control.teamID) {
                    msgColor = Color.red;
                }
				InGameLeftMsg.instance.SetMsg(shortDesc, msgColor);
            }
			else
			{
                StringBuilder sb = InGameLeftMsg.instance.strBld;
				sb.Length = 0;

                // The localized template receives the skill name and the trimmed description as
                // its two format arguments.
                sb.AppendFormat(LocalizeArdor.GetUIString("USE_SKILL_MSG", "UI_ST"), skillName, str );

                if (Actor.ControlActor.teamID != m_Control.teamID) {
                    msgColor = Color.red;
                }
                InGameLeftMsg.instance.SetMsg(sb.ToString(), msgColor);
			}
		}
	}

	/// <summary>
	/// Packet layout is the state ID followed by position, summon ID, skill level, slot index and
	/// the need-target flag, sent as message 102 to the group; CharSkillState sends its own layout
	/// with skillDir inserted.
	/// </summary>
	public override void SendStateSync()
	{
		object[] packet = new object[] {(int)GetStateID(), new object[]{ m_Control.myTransform.position, m_SummonID, m_SummonSkillLevel, m_SummonIdx, m_bNeedTarget } };
		m_Control.ADO.Send(102, Target.Group, packet);
	}

	/// <summary>
	/// Only the owner decides when to leave the state; other clients just follow the tracking
	/// rotation below.
	/// </summary>
	public override void Update()
	{
		if (m_Control.isMine) {
            if (m_bNeedTarget) {
				if( m_Control.m_ActionTarget == null || m_Control.m_ActionTarget.CurStateID == eActorStateID.Die ) {
					m_Control.ChangeState( eActorStateID.Idle );
					return;
				}
			}		
			// m_PassTime is added after this check, so with a 1-second delay and a fixedDeltaTime
			// of 0.02, the switch happens on about the 51st call.
			if (m_DelayTime == 0 || m_PassTime >= m_DelayTime) {

                // Aiming is refreshed here for tracking skills so that the Skill state starts
                // toward where the target is now.
                if (m_bNeedTarget && m_bTracking) {
					m_Control.skillDir = (m_Control.m_ActionTarget.myTransform.position - m_Control.myTransform.position ).normalized;
				}

				m_Control.ChangeState( eActorStateID.Skill );
			}
			m_PassTime += Time.fixedDeltaTime;
		}

		// Tracking rotation runs on every client, not only the owner, and is skipped while
		// m_ActionTarget is null.
		if(m_bTracking && m_Control.m_ActionTarget != null) {
			m_Control.myTransform.rotation = Quaternion.LookRotation( m_Control.m_ActionTarget.myTransform.position - m_Control.myTransform.position );
		}
	}

	/// <summary>
	/// Player input during the wind-up is read only on the owning client; any move or retarget it
	/// starts leaves this state through OnDestroy with a state other than Skill, which cancels the
	/// summon.
	/// </summary>
	public override void ChaUserControlUpdate()
	{
		if (m_Control.ADO.isMine) {
			switch(m_Control.m_CurControlMode)
			{
			case ControlMode.Picking:
				UpdatePickerControl();
				break;
			case ControlMode.DPad:
				UpdateDPadControl();
				break;
			case ControlMode.Auto:
				UpdateAutoControl();
				break;
			}
		}
	}
	
	/// <summary>
	/// Clicking or holding on an enemy retargets into OnTarget; clicking ground more than 1.5 units
	/// away moves there; clicking any other collider moves to the nearest walkable navmesh node in
	/// the caster's current area, again only beyond 1.5 units.
	/// </summary>
	private void UpdatePickerControl()
	{
		if (m_CarrotPicker != null && !m_CarrotPicker.gameObject.activeSelf)
			return;
		
		// Input over UI is ignored unless the hovered object is the fall-through object.
		if (UICamera.hoveredObject == null || UICamera.hoveredObject == UICamera.fallThrough) {
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0)) {
                RaycastHit rayCastInfo = ScreenPointToRay(false);
                if (rayCastInfo.collider != null) {
                    if (rayCastInfo.collider.CompareTag("Actor"))
                    {
                        Actor actor = rayCastInfo.collider.gameObject.transform.root.GetComponent<Actor>();
                        if( m_Control.IsEnemy(actor) ) {
                            m_CarrotPicker.HideCarrot();
                            m_Control.m_ActionTarget = actor;
                            m_Control.ChangeState(eActorStateID.OnTarget);
                            return;
                        }
                    }
                    else if (rayCastInfo.collider.CompareTag("Ground"))
                    {
                        if (Vector3.Distance(m_Control.myTransform.position, rayCastInfo.point) > 1.5f)
                        {
                            m_Control.m_MoveTargetPos = rayCastInfo.point;
                            m_CarrotPicker.m_Trans.position = rayCastInfo.point;
                            m_CarrotPicker.VisibleCarrot();
                            m_Control.ChangeState(eActorStateID.Move);
                            return;
                        }
                    }
                    else
                    {
                        Pathfinding.NNConstraint nnConstraint = Pathfinding.NNConstraint.Default;
                        nnConstraint.area = (int)m_Control.rvoController.CurAreaID;
                        Pathfinding.NNInfo located = AstarPath.active.GetNearest(rayCastInfo.point, nnConstraint);
                        
                        if (located.node != null && located.node.Walkable && Vector3.Distance(m_Control.myTransform.position, located.clampedPosition) > 1.5f)
                        {
                            m_Control.m_MoveTargetPos = located.clampedPosition;
                            m_CarrotPicker.m_Trans.position = located.clampedPosition;
                            m_CarrotPicker.VisibleCarrot();
                            m_Control.ChangeState(eActorStateID.Move);
                            return;
                        }
                    }
                }
			}
		}
	}

	/// <summary>
	/// Any touch on the pad with a non-zero direction starts moving and so abandons the wind-up.
	/// </summary>
	private void UpdateDPadControl()
	{
		UpdateDPadTargetPos();
		
		if (m_Dpad.HasTouch && m_Dpad.Axes != Vector2.zero)
		{
			m_Control.ChangeState(eActorStateID.Move);
			return;
		}
	}

	/// <summary>
	/// Unlike picking mode, auto mode reacts only to the initial press, has no minimum distance,
	/// ignores actors, and is disabled entirely while m_bActionOnlyAuto is set.
	/// </summary>
	private void UpdateAutoControl() {

		if (UICamera.hoveredObject == null || UICamera.hoveredObject == UICamera.fallThrough) {
			if (Input.GetMouseButtonDown(0)) {
				RaycastHit rayCastInfo = ScreenPointToRay( true );
				if ( rayCastInfo.collider != null && !m_Control.m_bActionOnlyAuto ) {
					if (rayCastInfo.collider.CompareTag("Ground")) {
						m_Control.m_MoveTargetPos = rayCastInfo.point;
						m_CarrotPicker.m_Trans.position = rayCastInfo.point;
						m_CarrotPicker.VisibleCarrot();
						m_Control.ChangeState(eActorStateID.MoveInAutoControl);
						return;
					}
					else {
						Pathfinding.NNConstraint nnConstraint = Pathfinding.NNConstraint.Default;
						nnConstraint.area = (int)m_Control.rvoController.CurAreaID;
                        Pathfinding.NNInfo located = AstarPath.active.GetNearest(rayCastInfo.point, nnConstraint);
						
						if (located.node != null && located.node.Walkable) {
							m_Control.m_MoveTargetPos = located.clampedPosition;
							m_CarrotPicker.m_Trans.position = located.clampedPosition;
							m_CarrotPicker.VisibleCarrot();
							m_Control.ChangeState(eActorStateID.MoveInAutoControl);
							return;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Performs the owner-side teardown that OnDestroy uses on cancel: map colour reset, ready
	/// effect removal, and message 110 with the slot and true.
	/// </summary>
	protected virtual void InitAnims()
	{
		if (m_Control.isMine	) {
			GameMgr.Instance.ChangeMapColor(false);
			GameMgr.Instance.readyEffectMgr.DestroyEffect(m_Control.uid);

			m_Control.ADO.Send(110, Target.Group, new object[] {  m_SummonIdx, true } ); 
		}
	}

	/// <summary>
	/// When the next state is Skill, the booking, summon and ready visuals are left in place for
	/// CharSkillState to pick up; any other exit clears the booking and resets the summon.
	/// </summary>
	public override void OnDestroy(eActorStateID changingState)
	{
		if( changingState != eActorStateID.Skill ) {
            m_Control.bookedSummonID = 0;

			if(m_Control.isMine	) {
				GameMgr.Instance.ChangeMapColor(false);
				GameMgr.Instance.readyEffectMgr.DestroyEffect(m_Control.uid);

				m_Control.ADO.Send(110, Target.Group, new object[] {  m_SummonIdx, true } ); 

				// A crit had moved the camera at InitState, so the cancel path sends it to
				// Skill_3.
				if( m_Control.m_bSkillCri ) {
					SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_3, -1, -1 );
				}
			}

			m_Control.SummmonInit( m_SummonIdx, true );
		}

		// The target marker is removed on every exit; CharSkillState attaches it again for its own
		// duration.
		if( m_Control.m_ActionTarget != null ) {
			EnemyTargetEffect enemyEffect = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();
			if( enemyEffect != null ) {
				enemyEffect.DettachTargetEffect();
			}
		}
	}

	public override void OnTargetReached()
	{
	}
}

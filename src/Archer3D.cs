/*
 * Archer character whose attacks switch between close and ranged modes. Awake registers the archer
 * states and Start attaches an attack collider. MakeAttackMotionID refreshes the cached
 * close/ranged flag and steps a four-motion combo. MakeAttackAnimName reads the flag that
 * MakeAttackMotionID last set. CharacterAttackEffect uses the same flag for combo UI, camera
 * shake, hit effects and knockback. While the target is close, attackDistance is shrunk to 1.5,
 * and it is restored from the value captured in Start.
 */
using ZenriMex;
using UnityEngine;

/*   ------------------------------------------------------
//  궁수 클래스
   ------------------------------------------------------*/
public class Archer3D : CharacterControl3D
{
	/// <summary>
	/// Motion ID of the last target entry handled by CharacterAttackEffect.
	/// </summary>
	int m_OldMotionID = 0;
	/// <summary>
	/// True while the action target was within 1.5 units at the last MakeAttackMotionID call, and
	/// flipped only there. It drops the "Arrow_" animation prefix, picks the close hit effect and
	/// stops motion 3 from knocking NPCs back.
	/// </summary>
	bool m_IsTargetClose = false;
	/// <summary>
	/// attackDistance as it stood after base.Start. It is the only record of the ranged reach once
	/// attackDistance has been overwritten with 1.5.
	/// </summary>
	float m_MaxAttackDistance;

    public override eActorPcType PcType
    {
        get { return eActorPcType.Archer; }
    }
    
    // 최초 생성시
    protected override void Awake()
    {
        base.Awake();
        
     	// Archer versions replace whatever the base class registered for these state IDs.
     	AddState(eActorStateID.Attack, new ArcherAttackState());
     	AddState(eActorStateID.FSMNormallAttack, new FSMArcherAttackState());
		AddState(eActorStateID.Unmovable, new ArcherUnmovableState());
		
        LoadHitEffectPrefab("Hit_Archer");
    }

    protected override void Start()
    {
        base.Start();
        // 공격 콜라이더 붙여주기
        if(m_AttackCollider == null)
        {
            // Runs only when no collider is already assigned. Parenting to myTransform makes the
            // collider follow the archer, and it starts inactive.
            GameObject col = Instantiate(AttackColliderPrefab, myTransform.position, Quaternion.identity) as GameObject;
            col.transform.parent = myTransform;
            m_AttackCollider = col.GetComponent<AttackCollider>();

            col.SetActive(false);
        }
        // Read after base.Start so the stored maximum reflects base setup.
        m_MaxAttackDistance = attackDistance;
    }

	public override bool IsInshight(Actor Target)
	{
		return base.IsInshight(Target);
	}

	/// <summary>
	/// 애니메이션 트리거 화살 던지기
	/// </summary>
	public void AnimationProjectileTrigger( string projectileName )
    {
		// 데미지 판단은 서버에서
		// 발사체 누르고 있으면 줌인
		ArcherAttackState curstate = this.CurState as ArcherAttackState;
		// The cast yields null in any other state, so Fire runs only during ArcherAttackState.
		if(null != curstate)
		{
			curstate.Fire();
		}
		// The zoom plays only for the locally owned, non-AI archer outside auto-only mode, and
		// only for ranged clips whose name contains "Arrow".
		if(null == m_AI && isMine && !m_bActionOnlyAuto)
		{
			if(this.PlayAnimationName.Contains("Arrow"))
			{
				CameraMgr.Instance.EventZoom(new object[] { 0.1f, 10.1f, true });
			}
		}
	}

	/// <summary>
	/// 공격 애니 리턴
	/// </summary>
	public override string MakeAttackAnimName(int MotionID, byte RandNo)
	{
		// The static builder is shared, so it is cleared before each use. For example, motion 2
		// gives "Arrow_Attack_B" when ranged and "Attack_B" when close. An ID outside 1–4 leaves
		// only "Arrow_" or an empty string.
		Actor.m_StrBuilder.Length = 0;
		if(!m_IsTargetClose)
		{
			Actor.m_StrBuilder.Append("Arrow_");
		}

		switch (MotionID)
		{
			case 1:
				Actor.m_StrBuilder.Append( "Attack_A" );
				break;
			case 2:
				Actor.m_StrBuilder.Append( "Attack_B");
				break;
			case 3:
				Actor.m_StrBuilder.Append("Attack_C");
				break;
			case 4:
				Actor.m_StrBuilder.Append( "Attack_D");
				break;
		}

		return Actor.m_StrBuilder.ToString();
	}

	/// <summary>
	/// Each call first restores the maximum reach, so the result never depends on a previous call.
	/// At distance 1.2 it returns true and sets attackDistance to 1.5. At distance 1.6, or with no
	/// target, it returns false and the maximum stays.
	/// </summary>
	private bool IsTargetClose()
	{
		// 디폴트
		attackDistance = m_MaxAttackDistance;

        if (m_ActionTarget == null)
	    {
            return false;
	    }
		// 적과의 거리
		float dis = Actor.Distance(this, m_ActionTarget);

		// 멀리있으면 패스
		if(dis > 1.5f)
		    return false;

		// 가까움으로 1.5f로 업데이트
		attackDistance = 1.5f;
		return true;
	}

	/// <summary>
	/// 모션판단
	/// </summary>
	/// <returns>MotionID</returns>
	public override byte MakeAttackMotionID()
	{
		byte MotionID = 1;

		// 타겟이 가까이있는지 판단
		bool bChngType = false;
		// When the fresh check disagrees with the cached flag, the flag is flipped and the combo
		// is forced back to motion 1.
		if(m_IsTargetClose != IsTargetClose())
		{
			bChngType = true;
			m_IsTargetClose = !m_IsTargetClose;
		}

		// 마지막 공격한지 1초 경과
		if (m_OldAttackMotionTime + 1f < Time.timeSinceLevelLoad)
		{
			// The checks run in priority order: idle timeout, then mode change, then wrap after 4,
			// else advance. For example, if the last attack was at 10.0 and it is now 11.2, then
			// 11.0 < 11.2, so the combo restarts and the combo count is cleared.
			MotionID = 1;
			m_CompoCount = 0;
		}
		else if(bChngType)
		{
			MotionID = 1;
		}
		else if (m_CurAttackMotionID == (int)4)
		{
			MotionID = 1;
		}
		else
		{
			// Within one second and with no mode change, a current motion of 2 becomes 3.
			MotionID = (byte)(m_CurAttackMotionID + 1);
		}

		return MotionID;
	}

	public void ResetAttackDistance()
	{
		// Public way to drop the close-range 1.5 reach back to the stored maximum.
		attackDistance = m_MaxAttackDistance;
	}

	public override void CharacterAttackEffect(uint[] TargetIDs, byte MotionID)
	{
		// One pass per target ID. The combo count rises once per target, so hitting three targets
		// adds 3.
		for (int i = 0; i < TargetIDs.Length; i++)
        {

            if (isMine && null == m_AI)
            {
                m_CompoCount++;
                GameMgr.Instance.InGameUI.Combo.ComboCountSet(m_CompoCount);

                // Camera shake fires only for the first target, so a multi-target hit shakes once.
                // Motions 1–3 pass the same arguments, and motion 4 passes a larger last argument.
                if (0 == i)
                {

                    switch (MotionID)
                    {
                        case 1:
                            {
                                CameraMgr.Instance.EventShakeStandard(1, 0.2f, 0.3f);
                            }
                            break;
                        case 2:
                            {
                                CameraMgr.Instance.EventShakeStandard(1, 0.2f, 0.3f);
                            }
                            break;
                        case 3:
                            {
                                CameraMgr.Instance.EventShakeStandard(1, 0.2f, 0.3f);
                            }
                            break;
                        case 4:
                            {
                                CameraMgr.Instance.EventShakeStandard(1, 0.2f, 0.9f);
                            }
                            break;
                    }
                }
            }

            // A missing actor skips effects and knockback, but the bookkeeping at the loop end
            // still runs.
            Actor tmp = FIndActor(TargetIDs[i]);

            if (null != tmp)
            {
                Vector3 pos = tmp.CenterPosition;
                // The hit effect spawns one unit above the target's center.
                pos.y += 1f;

                if (isMine)
                {
                    // Only the owning client spawns hit effects.
                    if (m_IsTargetClose)
                    {
                        EffectPool.Create(LoadHitEffectPrefab("Hit_Archer_Close"), pos, Quaternion.identity);
                    }
                    else
				        EffectPool.Create(LoadHitEffectPrefab("Hit_Archer"), pos, Quaternion.identity);
                }

                if (tmp is NpcControl3D)
                {
                    // Only the host applies knockback to NPCs.
                    if (ZenriMexMgr.IsHost)
                    {
                        // A target that is immune to crowd control is skipped here, so it gets
                        // no knockback.
                        if (tmp.m_bEnbalMez == false)
                            continue;

                        float kTime = 0f;
                        // Motion 3 knocks back at speed 8 for 1 only in ranged mode. Motion 4
                        // always uses speed 10 for 5. Any other case leaves kTime at 0, so no
                        // knockback happens.
                        switch (MotionID)
                        {
                            case 3:
                                {
                                    if (!m_IsTargetClose)
                                    {
                                        tmp.m_KnockBackSpeed = 8f;
                                        kTime = 1f;
                                    }
                                }
                                break;
                            case 4:
                                {
                                    tmp.m_KnockBackSpeed = 10f;
                                    kTime = 5f;
                                }
                                break;
                        }

                        if (kTime != 0 && tmp.actorType != eActorType.Boss)
                        {
                            // CurState is read back after ChangeState, and the null check covers a
                            // change that did not produce the knockback state.
                            tmp.ChangeState(eActorStateID.KnockBackByNA);
                            NpcKnockBackByNAState kb_state = tmp.CurState as NpcKnockBackByNAState;
                            if (null != kb_state)
                                kb_state.DoKnockBack(this, kTime, MotionID);
                        }
                    }
                }
                else
                {
                    // For non-NPC targets only motion 4 against a PC knocks back, at speed 10 with
                    // argument 2. This branch is not limited to the host.
                    if (tmp.m_bEnbalMez == false)
                        continue;
                    if (MotionID == 4 && tmp.actorType == eActorType.PC)
                    {
                        tmp.m_KnockBackSpeed = 10f;
                        tmp.ChangeState(eActorStateID.KnockBack);
                        CharKnockBackState kb_state = tmp.CurState as CharKnockBackState;
                        if (null != kb_state)
                            kb_state.DoKnockBack(this, 2);
                    }
                }
            }
			// The continue statements above skip these two assignments for mez-immune targets.
			m_OldMotionID = MotionID;
			attackDistance = m_MaxAttackDistance;
		}
	}
}

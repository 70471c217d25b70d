/*
 * Runs the summon skill itself after the wind-up state hands over, reusing the booking fields and
 * the input handling of CharSkillReadyState. Up to three Skill objects are created from one
 * skill-level row, one per active skill, and each frame they advance until every slot reports it
 * has finished. After that the owner moves to SkillIdle once the summon's Gen02 animation has
 * stopped or is set to loop. OnDestroy tells each skill whether it was cut short, using m_bCancel.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;

public class CharSkillState : CharSkillReadyState 
{
    /// <summary>
    /// Set from slot 0's Init result and not read in the shown code.
    /// </summary>
    private float m_SkillTime;
    /// <summary>
    /// Stays true until all three slots have finished; an exit while it is still true is treated as
    /// a cancellation.
    /// </summary>
    private bool m_bCancel;
	private Skill[] m_Skill = new Skill[3];
    /// <summary>
    /// Per-slot finished flags; a slot with no skill row or no Skill object counts as finished from
    /// the start.
    /// </summary>
    private bool[] m_EndCheck = new bool[3];


    public CharSkillState() : base() { ; }

    public override void InitState(eActorStateID oldState)
	{
        m_Control.rvoController.StopMoving();

		m_SummonID = m_Control.bookedSummonID;
        m_SummonSkillLevel = m_Control.bookedSummonSkillLevel;
        m_bNeedTarget = m_Control.bSkillNeedTarget;
		m_SummonIdx = m_Control.bookedSummonIdx;
        m_PassTime = 0;
		m_bCancel = true;


		m_Control.VisibleSummon( m_SummonIdx, m_SummonID );
		m_Summon = m_Control.m_Summons[m_SummonIdx];

		m_Summon.animation.CrossFade("Gen02");
        
        // The sync, the cooldown and the target marker run only for an owner with no AI attached.
        if(m_Control.ADO.isMine && m_Control.ai == null) { 
			SendStateSync();

			m_Control.MySkillMgr.SetCoolTime( m_SummonIdx );

			if( m_Control.m_ActionTarget != null ) {
				EnemyTargetEffect enemyEffect = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();
				if( enemyEffect != null ) {
					enemyEffect.AttachTargetEffect();
				}
			}

		}

		if( m_Control.m_bSkillCri ) {
			if(ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame || (ZenriMexMgr.gameOpenType != eGameOpenType.ScenarioGame && m_Control.isMine) ) {
				SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_2, m_SummonID, m_SummonSkillLevel );
			}
		}
	}

	public override void SendStateSync()
	{
		object[] packet = new object[] {(int)GetStateID(), new object[]{ m_Control.myTransform.position, m_SummonID, m_SummonSkillLevel, m_SummonIdx, m_Control.skillDir, m_bNeedTarget } };
		m_Control.ADO.Send(102, Target.Group, packet);
	}

	/// <summary>
	/// Runs at most once, since a filled slot 0 returns early; until it runs, Update does nothing.
	/// </summary>
	public void SkillInit()
	{
		if (m_Skill[0] != null) {
			return;
		}

        if( m_Control.ADO.isMine ) {
			GameMgr.Instance.readyEffectMgr.DestroyEffect( m_Control.uid );
		}

		SkillUpProtoInfo skillUpInfo = SummonsSkillUpProto.GetInfo(m_SummonID, m_SummonSkillLevel);

		SkillInit(0, skillUpInfo.m_ActiveSkillID1, m_SummonIdx);
		SkillInit(1, skillUpInfo.m_ActiveSkillID2, m_SummonIdx);
		SkillInit(2, skillUpInfo.m_ActiveSkillID3, m_SummonIdx);
	}

	private void SkillInit(int idx, int skillID, byte SlotNo ) {
		SkillProtoInfo info = SummonsSkillProto.GetInfo(skillID );

		m_EndCheck[idx] = true;

		if( info == null ) {
			return;
		}

        m_Skill[idx] = m_Control.GetSkill((eSkillType)info.m_Type);
        if (m_Skill[idx] != null)
        {
			m_EndCheck[idx] = false;

			// The base skill is slot 0, or slot 1 when m_bSubSkillMain is set, matching the skill
			// chosen for targeting in CharSkillReadyState.InitState.
			if( idx == 0 && !m_Control.m_bSubSkillMain ) {
				m_Skill[idx].bBaseSkill = true;
			} else if( m_Control.m_bSubSkillMain && idx == 1 ) {
				m_Skill[idx].bBaseSkill = true;
			} else {
				m_Skill[idx].bBaseSkill = false;
			}

			// Each skill starts from the summon's skill position and reuses the wind-up's target,
			// direction and crit flag.
			float skillTime = m_Skill[idx].Init(m_Control, m_Control.m_ActionTarget, m_Control.skillDir, m_Summon.m_SkillPos.position, skillID, SlotNo, m_Control.m_bSkillCri);

			if (idx == 0) {
				m_SkillTime = skillTime;
                m_PassTime = skillTime;
			}

		}
	}

	public override void Update() 
	{
		if (m_Skill[0] == null) {
			return;
		}
		
		m_PassTime -= Time.fixedDeltaTime;


		if( m_bCancel ) {
			for( int idx = 0; idx < 3; ++idx ) {
				if( m_Skill[idx] != null && !m_EndCheck[idx]  ) {
					// UpdateFrame returning true means the skill is still running, so the flag
					// stores its negation.
					m_EndCheck[idx] = !m_Skill[idx].UpdateFrame(Time.fixedDeltaTime);
				}
			}
		}

		if( m_EndCheck[0] && m_EndCheck[1] && m_EndCheck[2] ) {
			m_bCancel = false;
		}

        if(m_Control.isMine && !m_bCancel) {
			// A looping Gen02 would never stop playing, so a loop wrap mode also lets the owner
			// move on.
			if( !m_Summon.animation.isPlaying || m_Summon.animation["Gen02"].wrapMode == WrapMode.Loop) {
				ChangeNextState();
			}
		}
		

	}

    public override eActorStateID GetStateID() { return eActorStateID.Skill; }

	public override void ChaUserControlUpdate()
	{
		base.ChaUserControlUpdate();
    }

	private void ChangeNextState()
	{
		m_Control.ChangeState( eActorStateID.SkillIdle );
	}

	public override void OnTargetReached()
	{
		for( int idx = 0; idx < 3; ++idx ) {
			if( m_Skill[idx] != null ) {
				m_Skill[idx].OnTargetReached();
			}
		}
	}

	/// <summary>
	/// Trigger contacts are passed to every live slot so that each skill can react on its own.
	/// </summary>
	public override void OnTrigerEnter( Actor EnterActor ) 
	{
		for( int idx = 0, loop = m_Skill.Length; idx < loop; ++idx ) {
			if( m_Skill[idx] != null ) {
				m_Skill[idx].OnTrigerEnter( EnterActor );
			}
		}
	}

	public override void OnDestroy(eActorStateID changingState)
	{
        m_Control.bookedSummonID = 0;

		if(m_Control.ADO.isMine	) {
			GameMgr.Instance.readyEffectMgr.DestroyEffect( m_Control.uid );

			GameMgr.Instance.ChangeMapColor(false);

			// Only an interrupted skill sends message 110 with false and resets the crit camera; a
			// normal finish skips both.
			if( m_bCancel) {
				m_Control.ADO.Send(110, Target.Group, new object[] { m_SummonIdx, false } );

				if( m_Control.m_bSkillCri ) {
					SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_3, -1, -1 );
				}
			}
		}

		m_Control.SummmonInit(m_SummonIdx, false );

		if( m_Control.m_ActionTarget != null ) {
			EnemyTargetEffect enemyEffect = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();
			if( enemyEffect != null ) {
				enemyEffect.DettachTargetEffect();
			}
		}

		// Each skill is told whether it was cut short, and its slot is cleared so that this state
		// object starts empty on the next entry.
		for(int idx = 0, loop = m_Skill.Length;  idx < loop; ++idx ) {
			if( m_Skill[idx] != null ) {
				m_Skill[idx].OnDestroy( m_bCancel );
				m_Skill[idx] = null;
			}
		}
	}
}

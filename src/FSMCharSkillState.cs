/*
 * Runs a character's summon-skill cast as a small state machine inside the actor FSM. InitState
 * copies the booked summon from the controller, resolves the skill protos, rolls a critical, plays
 * the summon's appear sound, animation and effect, faces the target and, for a locally owned
 * non-AI actor, shows the ready warning. Update then steps from Ready (a one-second wait) to Init
 * (cool-down and summon cast animation) to Skill, where up to three Skill objects created by the
 * public SkillInit are ticked until all report finished. EndSkill hands the controller to Idle or
 * Unmovable, and OnDestroy clears the ready visuals, resets the summon and releases the skills so
 * the next cast can initialise them again.
 */
using ZenriMex;
using UnityEngine;

public class FSMCharSkillState : CharSkillReadyState
{
	/// <summary>
	/// Update advances strictly Ready, Init, Skill, End; once End is reached Update does nothing
	/// more.
	/// </summary>
	protected enum eProgressState:byte
	{
		PS_Ready = 0,
		PS_Init,
		PS_Skill,
		PS_End,
	}
	protected bool m_bEnd = false;	//스킬이 끝났나.
	/// <summary>
	/// Despite its name this is true while any skill effect is still running; it drops to false
	/// once all three end checks are set, and its final value is passed to each skill's OnDestroy.
	/// </summary>
	bool m_bCancel = false;
	protected eProgressState m_eState = eProgressState.PS_Ready;
	Skill[] m_Skill = new Skill[3];
	/// <summary>
	/// One end flag per skill slot, indexed like m_Skill; a slot counts as finished when it has no
	/// skill or its UpdateFrame has returned false.
	/// </summary>
	bool[] m_EndCheck = new bool[3]{false,false,false};
	
	public FSMCharSkillState():base(){}
	public override eActorStateID GetStateID()
	{
		return eActorStateID.FSMSkill;
	}
	public override void ChaUserControlUpdate(){}
	public override void InitState(eActorStateID oldState)
	{
		m_bEnd = false;
		m_bCancel = true;

		m_eState  = eProgressState.PS_Ready;
		m_Control.rvoController.StopMoving();
		m_Control.animation.Stop();
		// The booked summon values are copied here so later calls (SkillInit, SummonInit,
		// cool-down) use the same summon even if the controller's booking changes.
		m_SummonID  = m_Control.bookedSummonID;
		m_SummonSkillLevel = m_Control.bookedSummonSkillLevel;
		m_bNeedTarget = m_Control.bSkillNeedTarget;
		m_SummonIdx = m_Control.bookedSummonIdx;
		
		ProtoData.SummonsProtoInfo    SummonInfo = ProtoData.SummonsProto.GetSummonsInfo(m_SummonID);
		ProtoData.SkillUpProtoInfo mUpSkillInfo  = ProtoData.SummonsSkillUpProto.GetInfo(m_SummonID, m_SummonSkillLevel);

		ProtoData.SkillProtoInfo   mSkillInfo;

		// The sub-skill flag picks which active skill names the battle text and gives the target
		// search; SkillInit uses the same flag to mark that slot as the base skill.
		if (!m_Control.m_bSubSkillMain)
		{
			mSkillInfo = ProtoData.SummonsSkillProto.GetInfo(mUpSkillInfo.m_ActiveSkillID1);            
		}
		else
		{
            mSkillInfo = ProtoData.SummonsSkillProto.GetInfo(mUpSkillInfo.m_ActiveSkillID2);
		}

		string summonName = string.Empty;
		string skillName = string.Empty;
		CommFunc.SkillStringInfo(mSkillInfo.m_ID,m_SummonID,out summonName , out skillName);

		PutBattleText(summonName, skillName);

		// A target is picked here only when no TargetPriority instance exists; otherwise the
		// existing m_ActionTarget is used as is.
		if(TargetPriority.instance == null)
		{
			m_Control.m_ActionTarget = GetBestTarget(mSkillInfo);;
		}
		
		m_PassTime  = 0.0f;
		// Fixed one-second wind-up before the skill fires; Update counts m_PassTime against it.
		m_DelayTime = 1.0f;
		m_bTracking = mSkillInfo.m_bTracking;
		
		m_Control.m_ePcFadeState = eFadeState.FS_In;
		m_Control.m_PcFadeScaleFactor = 3.0f;
	
		m_Control.m_bSkillCri = false;
		
		m_Control.VisibleSummon(m_SummonIdx , m_SummonID);
		m_Summon = m_Control.m_Summons[m_SummonIdx];

		// 확률적해서 스킬 크리컬 
		if(ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame
			|| (ZenriMexMgr.gameOpenType != eGameOpenType.ScenarioGame && m_Control.isMine))
		{
			// Random.Range with ints excludes the upper bound, so r is 1 to 100 and CriChance 1, 2
			// and 3 give 10, 25 and 50 percent; any other value never crits. The roll only runs in
			// scenario games or for the locally owned actor.
			int r = Random.Range(1,101);

			if(SummonInfo.CriChance == 1)
			{
				if(r <= 10)
					m_Control.m_bSkillCri = true;
			}
			else if(SummonInfo.CriChance == 2)
			{
				if(r <= 25)
					m_Control.m_bSkillCri = true;
			}
			else if(SummonInfo.CriChance == 3)
			{
				if(r <= 50)
					m_Control.m_bSkillCri = true;
			}
		}

		//서몬이팩트 사운드 실행
		AudioClip clip = null;
		// The shared hud sound comes from an asset bundle when bundles are in use, otherwise from
		// the resource path; a null clip is still handed to the sound manager.
		if( BundleDownLoader.isUseBundle )
		{	
			string summon_hud = BundleDownLoader.GetSoundBundleName("Summons_Hud") ;
			AssetBundle bd = BundleDownLoader.GetBundleFromFile(summon_hud);

			if(bd != null)
			{
				clip = bd.Load( "Summons_Hud",typeof(AudioClip) ) as AudioClip;
			}
		}
		else
		{
			clip = cPersistData.Instance.WrapperLoadAssetAtPath( ( cPersistData.Instance.GetBundleResourceRootPath  +"/BundleResources/sound/Summons/Summons_Hud.ogg"), typeof(AudioClip)) as AudioClip;
		}
		
		AudioSource source = SingletonUtil<SoundMgr>.Instance.GetSharedAudioSource(clip);
		if( source != null )
		{
			
			source.volume = 0.95f;
			source.Play();
		}

		// Gen01 plays at double speed as the appear animation; Update later cross-fades to Gen02
		// when the skill starts.
		m_Summon.animation["Gen01"].speed = 2.0f;
		m_Summon.animation.Play("Gen01");
		
		// The appear prefab is loaded once and cached in the pool, so later casts skip the bundle
		// or path load.
		GameObject skillPrefab = PrefabPool.instance.GetPrefab("Summon_appear");
		if( skillPrefab == null )
		{
			if( BundleDownLoader.isUseBundle )
			{
				AssetBundle FX_bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
				skillPrefab = FX_bundle.Load("Summon_appear", typeof(GameObject)) as GameObject;
			}
			else
			{
				m_StrBuilder.Length = 0;
				skillPrefab = cPersistData.Instance.WrapperLoadAssetAtPath(
					cPersistData.Instance.GetBundleResourceRootPath+"/BundleResources/Prefab/FX/PlayerSkill/Summon_appear.prefab", typeof(GameObject)) as GameObject;
			}
			PrefabPool.instance.AddPrefab("Summon_appear",skillPrefab);
		}
			
		GameObject summonEffectPrefab = EffectPool.Create( skillPrefab , m_Control.myTransform.position , Quaternion.identity );
		// Parenting the effect to the caster makes it follow the character while it plays.
		summonEffectPrefab.transform.parent = m_Control.myTransform;
		
		if(m_bNeedTarget)
		{
			if((m_Control.m_ActionTarget as Npc) != null)
			{
				(m_Control.m_ActionTarget as Npc).SkillAttackedByPlayer(m_Control.uid);
			}
			// 추적 스킬이 아니면 딱 한번 방향을 서먼 방향으로 돌린다.
			if(m_Control.m_ActionTarget != null && (!m_bTracking || m_DelayTime == 0.0f))
			{
				// Skipped when no target is set; GetBestTarget only fills it when
				// TargetPriority.instance is null.
				m_Control.skillDir = (m_Control.m_ActionTarget.myTransform.position - m_Control.myTransform.position).normalized;
				m_Control.myTransform.rotation = Quaternion.LookRotation(m_Control.skillDir);
			}
		}
		// Only the owning client sends the state sync and, when not AI driven, shows the aim
		// marker, darkened map and ready warning that Update or OnDestroy later remove.
		if(m_Control.ADO.isMine)
		{
			SendStateSync();
			
			// 만약 AI 상태이면 AI에서 예고를 할것이다
			if(m_Control.ai == null)
			{
				// 조준선-------------------------
				if(m_Control.m_ActionTarget != null )
				{				
					EnemyTargetEffect mEnemyTargetEffect = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();
					if(mEnemyTargetEffect != null)
					{
						mEnemyTargetEffect.AttachTargetEffect();
					}
				}
				// --------------------------------
				
				GameMgr.Instance.ChangeMapColor( true );			
				if(m_Control.m_bSubSkillMain == false)
					GameMgr.Instance.readyEffectMgr.SetReadyEffect( m_Control.uid , mUpSkillInfo.m_ActiveSkillID1 , m_Control , m_Control.skillDir , false  );
				else
					GameMgr.Instance.readyEffectMgr.SetReadyEffect( m_Control.uid , mUpSkillInfo.m_ActiveSkillID2 , m_Control , m_Control.skillDir , false  );
			}
		}
	}

	public override void Update ()
	{
		// m_bEnd is set when the cast is abandoned for lack of a target, so both checks stop
		// further work.
		if(m_eState == eProgressState.PS_End || m_bEnd == true )
			return ;
		
		switch( m_eState )
		{
		case eProgressState.PS_Ready :				
		{
			if(m_bNeedTarget)
			{
				// A needed target that is missing or dead ends the cast during the wind-up, before
				// any cool-down is set.
				if(m_Control.m_ActionTarget == null || m_Control.m_ActionTarget.CurStateID == eActorStateID.Die )
				{
					m_bEnd = true;
					EndSkill();
					return;
				}
			}
			// 딜레이 시간이 0이면 바로 초기화
			if(m_DelayTime == 0.0f || m_PassTime >= m_DelayTime)
			{
				if(m_bNeedTarget)
				{
					if(m_bTracking)
					{
						m_Control.skillDir = (m_Control.m_ActionTarget.myTransform.position - m_Control.myTransform.position).normalized;
					}
				}
				
				// Tracking skills recompute skillDir just before firing; others keep the direction
				// set once in InitState.
				m_eState  = eProgressState.PS_Init;
				//  실제로 AI에서 사용하는 스킬인지를 판단 하기 힘단 
				if(m_Control.ai == null)
				{
					// Non-AI casters remove the ready warning and restore the map colour here;
					// OnDestroy does it instead if the state leaves while still in Ready.
					GameMgr.Instance.readyEffectMgr.DestroyEffect( m_Control.uid );
					GameMgr.Instance.ChangeMapColor( false );	
				}

			}
			
			// Time advances by fixedDeltaTime per call, so with a step of 0.02 the one-second
			// delay is reached after 50 calls and Init starts on the next one.
			m_PassTime += Time.fixedDeltaTime;
			if(m_bTracking)
			{
				if(m_Control.m_ActionTarget != null)
				m_Control.myTransform.rotation = Quaternion.LookRotation(m_Control.m_ActionTarget.myTransform.position - m_Control.myTransform.position);
			}
		}break;
		case eProgressState.PS_Init :
		{
			m_Summon.animation.CrossFade("Gen02");
			// Cool-down starts only when the skill really fires, not when the cast is booked.
			m_Control.MySkillMgr.SetCoolTime( m_SummonIdx );
			// 서몬 스킬 게이지 

			if(m_Control.isMine && (ZenriMexMgr.gameOpenType == eGameOpenType.PVP) )
			{
				UIStateMachine.StaticUIMachine.GameUI_PVP.SetSummonSkill(m_Control.teamID , (byte)m_Control.PcType , m_SummonID  );
			}

			m_eState  = eProgressState.PS_Skill;
		}break;

		case eProgressState.PS_Skill :
		{
			// Skill ticking waits until SkillInit has filled slot 0 from outside this class.
			if(m_Skill[0] == null)
				return;
			// 스킬 최소 애니메이션이 끝나면 종료 
			if(m_bCancel)
			{
				for(int i= 0 , iend = m_Skill.Length ; i < iend ; ++i)
				{
					if(m_Skill[i] != null && m_EndCheck[i] == false)
					{
						// UpdateFrame returns true while the effect is still running, so the end
						// flag is its negation; finished slots are no longer ticked.
						m_EndCheck[i] = !m_Skill[i].UpdateFrame(Time.fixedDeltaTime);
					}
				}
			}
			
			if( m_EndCheck[0] && m_EndCheck[1] && m_EndCheck[2])
				m_bCancel = false;
			
			if(m_bCancel == false)
			{
				// Ending waits for the summon animation to stop, except when Gen02 loops and would
				// never stop, in which case it ends at once.
				if( m_Summon.animation.isPlaying == false || m_Summon.animation["Gen02"].wrapMode == WrapMode.Loop )
				{
					// 이팩트가 다 출력되지 않은 것이 있으면 취소 하자 
					m_eState  = eProgressState.PS_End;
					EndSkill();
				}
			}
		}break;
		}
	}
	
	void EndSkill()
	{
		// Clearing the booking keeps the same summon from being cast again.
		m_Control.bookedSummonID = 0;
		MesmerizeBuff mBuff = m_Control.CurMesBuff;
		// An immobilising mesmerize buff takes priority over Idle so the character stays locked.
		if(mBuff != null && mBuff.BufOptID == eBuffOptionID.UnMovevle)
		{
			m_Control.ChangeState(eActorStateID.Unmovable);
			return;
		}
		m_Control.ChangeState(eActorStateID.Idle);
	}
	
	public override void OnTrigerEnter(Actor EnterActor)
	{
		int iend = m_Skill.Length ;
		// 스킬이 3개의 효과가 있다
		for(int i = 0 ; i < iend ; ++i)
		{
			if(m_Skill[i] != null)
				m_Skill[i].OnTrigerEnter(EnterActor);
		}
	}
	
	//스킬 초기화
	public void SkillInit()
	{
		// Slot 0 being set means the skills were already created for this cast; OnDestroy clears
		// the slots so the next cast passes this check.
		if(m_Skill[0] != null)
			return;
		ProtoData.SkillUpProtoInfo mSkillUpInfo = ProtoData.SummonsSkillUpProto.GetInfo(m_SummonID , m_SummonSkillLevel );

		// 스킬은 3개를 사용 할 수 있음.
		SkillInit(0 , mSkillUpInfo.m_ActiveSkillID1  , m_SummonIdx );
		SkillInit(1 , mSkillUpInfo.m_ActiveSkillID2  , m_SummonIdx );
		SkillInit(2 , mSkillUpInfo.m_ActiveSkillID3  , m_SummonIdx );
	}
	
	//스킬 초기화
	void SkillInit(int idx , int skillID , byte SlotNo )
	{
		ProtoData.SkillProtoInfo mskillinfo = ProtoData.SummonsSkillProto.GetInfo(skillID);
		// A slot is first marked finished so that a missing proto or skill object does not block
		// the all-finished check in Update.
		m_EndCheck[idx] = true;
		
		if(mskillinfo == null)
			return; 
		
		m_Skill[idx] = m_Control.GetSkill((eSkillType)mskillinfo.m_Type); 
		if(m_Skill[idx] != null)
		{
			m_EndCheck[idx] = false;
			// The base-skill slot follows the same sub-skill flag InitState used: slot 0 normally,
			// slot 1 when the sub skill is main.
			if((idx == 0 && !m_Control.m_bSubSkillMain) || (m_Control.m_bSubSkillMain == true && idx == 1))
				m_Skill[idx].bBaseSkill = true;
			else
				m_Skill[idx].bBaseSkill = false;
			float delay = m_Skill[idx].Init(m_Control , m_Control.m_ActionTarget , m_Control.skillDir , m_Summon.m_SkillPos.position , skillID , SlotNo , m_Control.m_bSkillCri  );	
		}
	}
	
	public override void OnDestroy(eActorStateID changingState)
	{
		if(m_Control.ADO.isMine && m_Control.ai == null )
		{
			// Leaving while still in Ready means Update never removed the ready warning or
			// restored the map colour, so it is done here.
			if(m_eState == eProgressState.PS_Ready)
			{		
				GameMgr.Instance.readyEffectMgr.DestroyEffect( m_Control.uid );		
				GameMgr.Instance.ChangeMapColor( false );
			}
		}
		
		// 서몬 일경우에는 취소 형태 없이 무조건 처리 해준다 
		SummonInit();
		
		// Each skill is told whether it was still running, then released so SkillInit can build
		// fresh ones next time.
		for(int i= 0 , iend =m_Skill.Length ; i < iend ;++i)
		{
			if(m_Skill[i] != null)
			{
				m_Skill[i].OnDestroy(m_bCancel);
				m_Skill[i] = null;
			}
		}
	}

	public void SummonInit()
	{
		// Tells the controller whether the summon left before its skill fired (still Ready) or
		// after.
		if(m_eState == eProgressState.PS_Ready)
		{	
			m_Control.SummmonInit(m_SummonIdx , true);
		}
		else
		{
			m_Control.SummmonInit(m_SummonIdx , false);
		}
	}
}

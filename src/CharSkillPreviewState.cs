/*
 * Plays a preview of a summon skill. InitState resolves the booked summon and shows either a
 * summon model or the existing live summon. It also plays the HUD sound, the appearance effect and
 * a double-speed "Gen01" intro, and turns the character toward its target. Update then steps
 * m_StateIdx through three stages: start the skill animation once the intro ends, tick up to three
 * skills until each reports done, then fade out and return to Idle. SkillInit fills the skill
 * slots, and OnDestroy ends the summon and destroys the skills.
 */
using ZenriMex;
using ProtoData;
using UnityEngine;

public class CharSkillPreviewState : CharacterState
{	
	/// <summary>
	/// Slots 0 to 2 run in parallel. m_EndCheck[i] is true when slot i is empty or its skill has
	/// finished.
	/// </summary>
	private Skill[] m_Skill = new Skill[3];
	private bool[] m_EndCheck = new bool[3];
	protected int m_SummonID;
	protected byte m_SummonSkillLevel;
	
	// skill preview
	protected Summon m_Summon;	
	protected LiveSummon m_LiveSummon;	
	private Animation m_Animation;
	private eSkillType m_SkillType; //flagstaff돌진, 화염 등과 같은 타입으로 체크	
	private int m_StateIdx;
	private string m_SkillAniName;
	
	public CharSkillPreviewState():base(){}
	
	public override eActorStateID GetStateID()
	{
		return eActorStateID.SkillPreview;
	}
		
	public override void InitState(eActorStateID oldState)
	{	
		m_Control.rvoController.StopMoving();
		
		// The booked summon ID and level select the skill-up entry, and the type of its first
		// active skill decides which preview path is used.
		m_SummonID = m_Control.bookedSummonID;
		m_SummonSkillLevel = m_Control.bookedSummonSkillLevel;		
		
		SummonsProtoInfo sInfo = SummonsProto.GetSummonsInfo(m_SummonID);
		SkillUpProtoInfo skillupInfo = SummonsSkillUpProto.GetInfo(m_SummonID, m_SummonSkillLevel);		
		SkillProtoInfo skillInfo = SummonsSkillProto.GetInfo(skillupInfo.m_ActiveSkillID1);
		m_StateIdx = 0;
		m_SkillType = (eSkillType)skillInfo.m_Type;	
				
		// Any type other than ST_Summon shows summon slot 0 as a model. ST_Summon reuses the
		// control's live summon and disables its NpcAI, so the AI does not drive it during the
		// preview.
		if(m_SkillType != eSkillType.ST_Summon)
		{					
			m_Control.VisibleSummon(0, m_SummonID);
			m_Summon = m_Control.m_Summons[0];	
			m_Animation = m_Summon.animation;				
		}
		else
		{				
			m_LiveSummon = m_Control.m_LiveSummon;
			NpcAI ai = m_LiveSummon.GetComponent<NpcAI>();
			if(ai != null)
				ai.enabled = false;
			
			m_LiveSummon.SkillPreviewInit();
			m_LiveSummon.gameObject.SetActive(true);
			m_Animation = m_LiveSummon.animation;			
		}
		

		// The clip comes from a sound bundle or from the resource path. A missing bundle leaves
		// clip null, and the sound plays only if GetSharedAudioSource returns a source.
		AudioClip clip = null;
        if (BundleDownLoader.isUseBundle)
        {
            string bundleName = BundleDownLoader.GetSoundBundleName("Summons_Hud");            
            AssetBundle bundle = BundleDownLoader.GetBundleFromFile(bundleName);
            if (bundle != null)
            {
                clip = bundle.Load("Summons_Hud", typeof(AudioClip)) as AudioClip;                
            }
        }
        else
        {
            clip = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/sound/Summons/" + "Summons_Hud" + ".ogg", typeof(AudioClip)) as AudioClip;
        }
		AudioSource source = SingletonUtil<SoundMgr>.Instance.GetSharedAudioSource(clip);
		if (source != null)
		{
			source.volume = 0.95f;
			source.Play();
		}		
		
		// The intro plays at double speed, and stage 0 of Update waits for it to stop.
		m_Animation["Gen01"].speed = 2.0f;
		m_Animation.Play("Gen01");
		m_Control.m_ePcFadeState = eFadeState.FS_In;
		m_Control.m_PcFadeScaleFactor = 3f;

		//소환 등장 연출
		GameObject goSummonStart = PrefabPool.instance.GetPrefab(EffectFrendlyName.PLAYEREFFECT.SUMMON_APPEAR);
		AssetBundle bundle2;
		// Same caching scheme as the archer projectile: load once from the bundle or the resource
		// path, then store the prefab in PrefabPool.
		if (goSummonStart == null)
		{
			if(BundleDownLoader.isUseBundle){
				bundle2 = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
				goSummonStart = bundle2.Load(EffectFrendlyName.PLAYEREFFECT.SUMMON_APPEAR, typeof(GameObject)) as GameObject;
			}
			else
			{
				ActorState.m_StrBuilder.Length = 0;
				goSummonStart = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/PlayerSkill/" + EffectFrendlyName.PLAYEREFFECT.SUMMON_APPEAR + ".prefab", typeof(GameObject)) as GameObject;
				
			}						
			PrefabPool.instance.AddPrefab(EffectFrendlyName.PLAYEREFFECT.SUMMON_APPEAR, goSummonStart);
		}			
		
		GameObject go = EffectPool.Create(goSummonStart, m_Control.myTransform.position, Quaternion.identity);
		// Parenting the effect to the character makes it follow the character's movement.
		go.transform.parent = m_Control.myTransform;		
		
		// InitState requires a non-null m_ActionTarget, because it is read here and again for
		// skillDir without a check.
		EnemyTargetEffect target = m_Control.m_ActionTarget.GetComponent<EnemyTargetEffect>();			
		if(target != null)
		{
			target.AttachTargetEffect();
		}				
		
		// skillDir is the unit vector toward the target. It is copied to the live summon and later
		// passed to every skill's Init.
		m_Control.skillDir = (m_Control.m_ActionTarget.myTransform.position - m_Control.myTransform.position).normalized;
		m_Control.myTransform.rotation = Quaternion.LookRotation(m_Control.skillDir);
		
		if(m_SkillType == eSkillType.ST_Summon)
			m_LiveSummon.skillDir = m_Control.skillDir;		
	}

	public override void Update()
	{
		if (m_StateIdx == 0)
		{
			if (!m_Animation.isPlaying)
			{
				if(m_SkillType != eSkillType.ST_Summon)
				{
					m_SkillAniName = "Gen02";
					m_Animation.Play(m_SkillAniName);
				}
				else
				{
					m_SkillAniName = "Skill";
					m_Animation.Play(m_SkillAniName);					
				}
					
				m_StateIdx++;
			}
		}
		else if (m_StateIdx == 1)
		{
	        // Stage 1 waits until SkillInit has filled slot 0. It ticks each unfinished skill with
	        // Time.fixedDeltaTime, and a false return from UpdateFrame marks that skill finished.
	        // Empty slots already count as finished.
	        if (m_Skill[0] == null) return;

			for (int i = 0, max = 3; i < max; i++)
			{
				if (m_Skill[i] != null && m_EndCheck[i] == false)
				{
					m_EndCheck[i] = !m_Skill[i].UpdateFrame(Time.fixedDeltaTime);
				}
			}

			if (m_EndCheck[0] && m_EndCheck[1] && m_EndCheck[2])
			{	            
				m_StateIdx++;
			}
		}
		else if (m_StateIdx == 2)
		{
			// A looping clip never stops playing, so a looping skill animation ends the preview at
			// once instead of waiting.
			if (!m_Animation.isPlaying || m_Animation[m_SkillAniName].wrapMode == WrapMode.Loop)
			{
				m_Control.m_PcFadeScaleFactor = 3f;
				m_Control.m_ePcFadeState = eFadeState.FS_Out;				
				
				m_Control.ChangeState(eActorStateID.Idle);					
			}
		}
	}	
	
	/// <summary>
	/// Trigger contacts go to every filled skill slot.
	/// </summary>
	public override void OnTrigerEnter(Actor EnterActor)
	{
		for(int k = 0, max = m_Skill.Length; k < max; k++)
		{
			if(m_Skill[k] != null)
			{		
				m_Skill[k].OnTrigerEnter(EnterActor);
			}
		}
	}	

	/// <summary>
	/// The summon model is unparented before its SummonEnd coroutine runs. Each skill is destroyed
	/// and its slot cleared, which lets a later SkillInit fill the slots again.
	/// </summary>
	public override void OnDestroy(eActorStateID changingState)
	{		
		if(m_SkillType != eSkillType.ST_Summon)
		{		
			m_Summon.m_Trans.parent = null;
			m_Summon.StartCoroutine("SummonEnd");
		}
		else
			m_LiveSummon.StartCoroutine("SummonEnd");

		for(int k = 0, max = m_Skill.Length; k < max; k++)
		{
			if(m_Skill[k] != null)
			{
				m_Skill[k].OnDestroy(false);
				m_Skill[k] = null;
			}
		}
	}
	
	// 스킬 초기화
	public void SkillInit()
	{
		// A filled slot 0 means the skills are already set up, so repeated calls do nothing.
		if (m_Skill[0] != null) return;
		
		// 0번 스킬은 애니메이션과 파티클효과만 있다. 1,2번은 버프를 넣어줄 수 있다.	
		if(m_SkillType != eSkillType.ST_Summon)
		{
			// Non-summon previews take three skill IDs and three buff IDs from the skill-up entry.
			// Summon previews take the level-1 boss-skill entry for the live summon's monster. If
			// the entry is null, all slots stay empty.
			SkillUpProtoInfo skillupInfo = SummonsSkillUpProto.GetInfo(m_SummonID, m_SummonSkillLevel);
			if(skillupInfo != null)
			{	
				SkillInit(0, skillupInfo.m_ActiveSkillID1, false);		
				SkillInit(1, skillupInfo.m_ActiveSkillID2, false);	
				SkillInit(2, skillupInfo.m_ActiveSkillID3, false);			
				
				SkillPreviewMgr.Instance.SetBuffID(skillupInfo.m_BuffID1, skillupInfo.m_BuffID2, skillupInfo.m_BuffID3);
			}
		}
		else
		{
			BossSkillInfo bsInfo = BossSkillProto.GetBossSkillInfo(m_LiveSummon.monsterID, 1);
			if(bsInfo != null)
			{
				SkillInit(0, bsInfo.m_ActiveSkill1, true);		
				SkillInit(1, bsInfo.m_ActiveSkill2, true);	
				SkillInit(2, bsInfo.m_ActiveSkill3, true);		
			}
		}
	}

	/// <summary>
	/// The slot is marked finished first, so an unknown skill ID, or a type GetSkill cannot supply,
	/// leaves it counting as done. Summon skills are cast from the live summon's centre with 1,
	/// after MonsterUseSkill(1). Model skills are cast from the summon's skill position with 0.
	/// </summary>
	private void SkillInit(int idx, int skillID, bool bSummonSkill)
	{
		SkillProtoInfo info = SummonsSkillProto.GetInfo(skillID);			
			
		m_EndCheck[idx] = true;
		if (info == null) return;

		m_Skill[idx] = m_Control.GetSkill((eSkillType)info.m_Type);
		if (m_Skill[idx] != null)
		{				
			m_EndCheck[idx] = false;
			
			if(bSummonSkill)
			{
				m_LiveSummon.MonsterUseSkill(1);
				m_Skill[idx].Init(m_LiveSummon, m_Control.m_ActionTarget, m_Control.skillDir, m_LiveSummon.CenterPosition, skillID, 1, false);				
			}
			else
				m_Skill[idx].Init(m_Control, m_Control.m_ActionTarget, m_Control.skillDir, m_Summon.m_SkillPos.position, skillID, 0, false);				
		}
	}	
}

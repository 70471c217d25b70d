/*
 * Plays a summon's appearance. On entry the host syncs the state and the AI is stopped. A camera
 * change (Skill_1) and a map colour change are applied when the game is not PVP and is either a
 * scenario game or the owner is local and has no AI. The appearance effect and the Summons_Hud
 * sound are also played, and Gen01 starts at double speed. Once that clip stops, Action sets
 * m_bEndGen and applies Skill_2. The host leaves for Idle when the summon raises m_bNextState.
 * OnDestroy applies Skill_3, clears the map colour and restarts the AI.
 */
using UnityEngine;
using ZenriMex;

public class LiveSummonGenState : NpcState
{
	LiveSummon		summon;
	
	
	public LiveSummonGenState()
	{
		
	}

	// abstract 함수 구현
	public override eActorStateID	GetStateID()
	{
		return eActorStateID.SummonGen;
	}

	// 상태 진입 
	public override void	InitState(eActorStateID oldState)
	{
		if(ZenriMex.ZenriMexMgr.IsHost)
		{
			SendStateSync();
		}

		if(npc.ai != null)
		{
			npc.ai.StopAI(true);
		}
		
		summon = npc as LiveSummon;
		
		// Both lookups key on the owner's booked summon ID and skill level. skillInfo is fetched
		// from the first active skill of that skill-up entry.
		ProtoData.SkillUpProtoInfo skillUpinfo	= ProtoData.SummonsSkillUpProto.GetInfo(summon.m_Owner.bookedSummonID, summon.m_Owner.bookedSummonSkillLevel);
		ProtoData.SkillProtoInfo skillInfo = ProtoData.SummonsSkillProto.GetInfo(skillUpinfo.m_ActiveSkillID1);
		
		// Condition shared by all three camera changes: not PVP, and either a scenario game or a
		// locally owned owner without AI.
		if(ZenriMex.ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
		{
			if(ZenriMex.ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame)
			{
				SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_1, summon.m_Owner.bookedSummonID, summon.m_Owner.bookedSummonSkillLevel);
			}
			else if((ZenriMex.ZenriMexMgr.gameOpenType != eGameOpenType.ScenarioGame) && (summon.m_Owner.isMine && summon.m_Owner.ai == null))
			{
				SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_1, summon.m_Owner.bookedSummonID, summon.m_Owner.bookedSummonSkillLevel);
			}
		}

		
		// Effect prefab resolution: the pool first. On a miss it loads from the FX bundle or from
		// the resource path, then adds the result to the pool so later summons skip the load.
		GameObject effObj = PrefabPool.instance.GetPrefab("Summon_appear");
		
		if(effObj == null)
		{
			if(BundleDownLoader.isUseBundle)
			{
				AssetBundle bundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
				effObj = bundle.Load("Summon_appear", typeof(GameObject)) as GameObject;
			}
			else
			{
				m_StrBuilder.Length = 0;
				effObj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + @"/BundleResources/Prefab/FX/PlayerSkill/Summon_appear.prefab", typeof(GameObject)) as GameObject;
			}
			
			PrefabPool.instance.AddPrefab("Summon_appear", effObj);
		}
						
		GameObject effect = EffectPool.Create(effObj, summon.myTransform.position, Quaternion.identity);
		// Parenting the effect to the summon makes it follow the summon's transform.
		effect.transform.parent = summon.myTransform;
		
		AudioClip _audio = null ;
		// The sound is loaded on every entry rather than pooled. In bundle mode a missing bundle
		// leaves _audio null, and a null shared source skips playback.
		if(BundleDownLoader.isUseBundle)
		{	
			string file_name = BundleDownLoader.GetSoundBundleName("Summons_Hud");	
			AssetBundle bundle = BundleDownLoader.GetBundleFromFile(file_name);
			if(bundle != null)
			{
				_audio = bundle.Load("Summons_Hud", typeof(AudioClip)) as AudioClip;
			}			
		}else
		{
			_audio = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + @"/BundleResources/sound/Summons/Summons_Hud.ogg", typeof(AudioClip)) as AudioClip;
		}		
		
		AudioSource _tempObj = SingletonUtil<SoundMgr>.Instance.GetSharedAudioSource( _audio );
		if(_tempObj != null)
		{
			_tempObj.volume = 0.95f;
			_tempObj.Play();
		}
		
		
		if(ZenriMex.ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
		{
			if(ZenriMex.ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame)
			{
				GameMgr.Instance.ChangeMapColor(true);
			}
			else if((ZenriMex.ZenriMexMgr.gameOpenType != eGameOpenType.ScenarioGame) && (summon.m_Owner.isMine && summon.m_Owner.ai == null))
			{
				GameMgr.Instance.ChangeMapColor(true);
			}
		}
			
		
		
					
		// The speed is set before Play so the clip starts at double rate. Action ends the
		// appearance when animation.isPlaying turns false.
		summon.animation["Gen01"].speed = 2.0f;
		summon.animation.Play("Gen01");
	}

	// 상태 벗어남 
	public override void	OnDestroy(eActorStateID changingState)
	{
		if(ZenriMex.ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
		{
			if(ZenriMex.ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame)
			{
				SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_3, -1, -1);
			}
			else if((ZenriMex.ZenriMexMgr.gameOpenType != eGameOpenType.ScenarioGame) && (summon.m_Owner.isMine && summon.m_Owner.ai == null))
			{
				SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_3, -1, -1);
			}
			// Map colour is reset on every non-PVP exit, including games where entry did not
			// change it.
			GameMgr.Instance.ChangeMapColor(false);
		}
		
		if(npc.ai != null)
		{
			// StopAI(false) undoes the StopAI(true) from InitState.
			npc.ai.StopAI(false);
		}
	}

	public override float	Action()
	{
		// Once the clip has stopped, this block runs on every later tick, so m_bEndGen and the
		// Skill_2 camera call repeat until the state changes.
		if(summon.animation.isPlaying == false)
		{
			summon.m_bEndGen	= true;
			
			if(ZenriMex.ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
			{
				if(ZenriMex.ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame)
				{
					SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_2, summon.m_Owner.bookedSummonID, summon.m_Owner.bookedSummonSkillLevel);
				}
				else if((ZenriMex.ZenriMexMgr.gameOpenType != eGameOpenType.ScenarioGame) && (summon.m_Owner.isMine && summon.m_Owner.ai == null))
				{
					SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_2, summon.m_Owner.bookedSummonID, summon.m_Owner.bookedSummonSkillLevel);
				}
			}
		}
		
		// Leaving is driven by summon.m_bNextState, not by the animation ending, and only the host
		// changes state.
		if(ZenriMex.ZenriMexMgr.IsHost && summon.m_bNextState)
		{
			npc.ChangeState(eActorStateID.Idle);
		}
		
		return 0f;
	}

	// 상태 Sync
	public override void	SendStateSync()
	{
		object[]	Params	= new object[1];
		Params[0] = npc.myTransform.position;
		
		npc.ADO.Send((ushort)eActorSRFC.SyncState,
					 Target.Reliable,
					 (int)GetStateID(),
					 Params);	
	}
}

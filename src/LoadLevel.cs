/*
 * Shows a loading screen while it switches to the scene named in the static loading name. Start
 * shows a tip and frees the previous scene's bundle, then starts the load right away or after a
 * PvP/PvE intro delay. LoadingLevel does the load: on low memory it clears cached tables and
 * unused atlases, then waits for unused assets to unload. It loads the scene with activation held
 * back and moves the bar slowly, adds the UI scene for the current mode, and then lets the new
 * scene activate. Packet receipt stops in Awake and restarts only once loading ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;
using SmoothMoves;
using UnityEngine;
using ProtoData;
using Random = UnityEngine.Random;


public class LoadLevel : MonoBehaviour
{		public UISlider uiProgress;
		public CommonLoadScene CommonLoadEvent;
		public CommonLoadScenePvp CommonLoadEventPvp;
		public CommonLoadScenePve CommonLoadEventPve;
		public UILabel m_TipDesc;
		
		private string m_LevelName = null;
		public GameObject parent;
		public Transform anchorPos;

		/// <summary>
		/// Shared across loads: the caller sets it before this scene opens, and Start copies it
		/// into the instance field.
		/// </summary>
		[HideInInspector]
    	static private string m_LoadingLevelName = "Town_SW1";
    	static public string loadingLveelNmae
    	{
        	get
        	{
            	return m_LoadingLevelName;
        	}
        	// Saves the town position under the name that is being replaced, so the previous
        	// level's position is stored before the new name takes over.
        	set
	        {
	            ZenriMexMgrComponent.instance.SaveTownPos( m_LoadingLevelName );

	            m_LoadingLevelName = value;
	        }
    	}


    	/// <summary>
    	/// Incoming packets stay paused for the whole load and resume in the finally block of
    	/// LoadingLevel.
    	/// </summary>
    	void Awake()
    	{		
        ZenriMexMgrComponent.StopRecvPck();
    	}

		
		// Use this for initialization
		void Start ()
		{
				uiProgress.value = 0f;
				m_LevelName = m_LoadingLevelName;

				cPersistData.Instance.SetSceneStore(m_LevelName);

				// The tip level falls back to 1 when there is no client mode or the act number is
				// not positive. For example, ActNo 0 gives tip level 1.
				int userLv = 1;
				string tipDesc = string.Empty;
				if ( ZenriMexMgr.ModeID != ClientMode.None )
				{
	            	User	myuser = ZenriMexMgr.MyUser;
		            if ( myuser.ActNo > 0) { userLv = myuser.ActNo; }
				}
				// The tip is read here, before LoadingLevel can clear TipProto on low memory.
				TipProto.GetTipDesc( userLv, out tipDesc );
				m_TipDesc.text = "Tip - " + tipDesc;
				ResetMemory();

				// PvP and PvE let their loading screens say how long the intro runs before the
				// scene change starts. Every other case starts at once and shows a random summon.
				switch (ZenriMexMgr.gameOpenType) 
				{
				case eGameOpenType.PVP:
					float delayTime;
					CommonLoadEventPvp.SetPvpLoading(out delayTime);
					StartCoroutine(waitAnim(delayTime));
					break;
				case eGameOpenType.PVE:
					float lastTime;
					CommonLoadEventPve.SetPveLoading(out lastTime);
					StartCoroutine(waitAnim(lastTime));
					break;
				default:
					StartCoroutine(SceneChange());
					RandomSummonSet();
					break;
				}
		}

		/// <summary>
		/// Adds each frame's deltaTime until the sum passes the wait. For example, a wait of 1.0 at
		/// 60 frames per second ends after about 61 frames. A wait of zero or less ends on the
		/// first frame, with no yield.
		/// </summary>
		IEnumerator waitAnim(float wait)
		{
			float pass = 0f;
			while(true)
			{
				pass += Time.deltaTime;

				if( pass > wait) { break; }

				yield return null;
			}

			StartCoroutine(SceneChange());
		}


		/// <summary>
		/// Waits one frame so the loading screen can draw before the heavy work starts.
		/// </summary>
		IEnumerator SceneChange()
		{
			yield return null;

			yield return StartCoroutine( LoadingLevel() ); // 씬로딩

		}


		// 다른 Scene 들어갈 때 이전 Scene 정보 메모리서 지우기
		private void ResetMemory()
		{
			// Unload(true) also destroys the objects loaded from the old scene's bundle. The
			// download manager's entry is removed under the bundle name with ".assetBundle" added.
			AssetBundle oldBundle = cAssetCacheManager.Instance.GetAssetBundle( cPersistData.Instance.GetOldSceneName() );
        	if( oldBundle != null)
			{
				oldBundle.Unload(true);
				var bundlename = cAssetCacheManager.Instance.GetAssetBundleName( cPersistData.Instance.GetOldSceneName() ) + ".assetBundle";
				DownloadManager.Instance.RemoveSucceedRequest( bundlename );
			}
		}
		
		
		IEnumerator LoadingLevel()
		{
		    List<string> atlaseInUse = new List<string>();

			// The low-memory path drops cached UI data and proto tables. It then frees the texture
			// and material of any atlas that no UISprite uses.
			if( cPersistData.Instance.IsLowMemory() )
			{
				// Data Cache 제거
				SingletonDontD<UIDataMgr>.Instance.Release();
				ProtoDataClear();

				// 사용중인 UIAtlas 텍스쳐 찾기(NGUIEditor.GetUsed())
#region UIFillAtlas Editor.GetUsed() 참고
		        UISprite[] sprites = Resources.FindObjectsOfTypeAll<UISprite>();
		        for (int i = 0; i < sprites.Length; ++i)
				{
			        if (sprites[i].atlas != null && atlaseInUse.FindIndex( x => x == sprites[i].atlas.name) == -1)
					{
			            atlaseInUse.Add(sprites[i].atlas.name);
			        }
		        }
#endregion
		
#region UIAtlas release
		        UIAtlas[] atlases = Resources.FindObjectsOfTypeAll<UIAtlas>();
		        for (int i = 0; i < atlases.Length; ++i)
		        {
		            if (atlaseInUse.FindIndex( x => x == atlases[i].name) == -1)
		            {
		                Resources.UnloadAsset(atlases[i].texture);
		                Resources.UnloadAsset(atlases[i].spriteMaterial);
		            }
		        }
		        atlaseInUse = null;
#endregion
	        }

			// Load Asset System 관련 Object Clear
	        AsyncOperation uavAoperation = null;
	        // Waits until every unused asset is unloaded, and only then forces a full garbage
	        // collection, so memory is as low as it gets before the next scene loads.
	        uavAoperation = Resources.UnloadUnusedAssets();



	        while ( !uavAoperation.isDone )
	        {
	            yield return null;
	        }

	        GC.Collect();
	        GC.WaitForPendingFinalizers();

			AsyncOperation _loadAsyncOp = cAssetCacheManager.Instance.SceneLoadAsync( m_LevelName ) as AsyncOperation;
			// With activation turned off, Unity holds progress at 0.9 and does not switch scenes
			// until activation is allowed in the finally block.
			_loadAsyncOp.allowSceneActivation = false;

			// 로딩 진행을 천천히 진행하도록 해서 마치 씬이 로딩되는듯한 느낌을 준다. 
			while (_loadAsyncOp.progress < 0.9f)
			{
			    // The bar moves at most 0.04 per 0.1 seconds toward the real progress. For
			    // example, with progress at 0.5 and the bar at 0.3, it takes five steps.
			    while ( _loadAsyncOp.progress > uiProgress.value )
			    {
					uiProgress.value = Mathf.Min( (uiProgress.value + 0.04f), _loadAsyncOp.progress );
					yield return new WaitForSeconds( 0.1f );
				}
				yield return null;
			}


			// The UI scene is picked from the client mode and, in game, from the open type. Any
			// other mode adds no UI scene.
			try
			{
				if ( ZenriMexMgr.ModeID == ClientMode.InTown )
				{
					cAssetCacheManager.Instance.AdditiveSceneLoad("TownUI");
				}
				else if ( ZenriMexMgr.ModeID == ClientMode.InGame)
				{
					if (ZenriMexMgr.gameOpenType == eGameOpenType.PVE)
						cAssetCacheManager.Instance.AdditiveSceneLoad("IngameUIPve");
					else if(ZenriMexMgr.gameOpenType == eGameOpenType.PVP)
						cAssetCacheManager.Instance.AdditiveSceneLoad("IngameUIPvp");
					else
						cAssetCacheManager.Instance.AdditiveSceneLoad("IngameUI");
				}
				else if ( ZenriMexMgr.ModeID == ClientMode.None || ZenriMexMgr.ModeID == ClientMode.CreateUser )
				{
					cAssetCacheManager.Instance.AdditiveSceneLoad("TownUI");
				}
			}
			finally
			{
				// This runs even if the additive load throws, so packet receipt resumes and the
				// scene still activates.
				ZenriMexMgrComponent.ReStartRecvPck();
				uiProgress.value = 1f;

				_loadAsyncOp.allowSceneActivation = true;

				// bgm 초기화 Lobby -> Game -> Lobby 전환시에 볼륨이 0으로 되는 문제 해결
				BGMPlayer.instance.InitClip();

				// The memory-clearing coroutine runs on the persistent manager's instance, not on
				// this loader.
				ZenriMexMgrComponent.instance.StartCoroutine( ZenriMexMgrComponent.instance.memClear() );
			}
		}

		
		void LoadingEventSet()
		{
		}

		
		/// <summary>
		/// The screen scale values below are computed but not used. The coroutine gives up if there
		/// is no illustration or no loop clip.
		/// </summary>
		IEnumerator SummonBonePlay( int idx )
		{ 
	        float wide = Screen.width / 1280F;
	        float height = Screen.height / 720F;

			BoneAnimation obj = SingletonDontD<UIDataMgr>.Instance.GetSummonIllustBone( idx );
			if ( obj == null ) { yield break; }
			// The copy goes under parent and is placed at the anchor's x and y, with z set to 1.
			BoneAnimation bones = NGUITools.AddChild( parent, obj.gameObject).GetComponent< BoneAnimation > ();

			bones.transform.localPosition = new Vector3 ( anchorPos.localPosition.x , anchorPos.localPosition.y , 1f );
			BundleDownLoader._refresh_shader ( bones.gameObject );
			AnimationStateSM animstate = null;
			int		errorCode = bones.GetAnimationClipIndex("loop");
			// Uses the "loop" clip if it exists and otherwise "Loop". Setting normalizedTime to 1
			// starts the loop at the end of its cycle.
			if ( 0 <= errorCode ) { animstate = bones["loop"]; } else { animstate = bones["Loop"]; }
			if ( animstate == null) { yield break; }
			AnimationState state = bones.PlayQueued(animstate.name);
			state.wrapMode = WrapMode.Loop;
			state.normalizedTime = 1;
			
		}

		private void RandomSummonSet()
		{
			int nKindID = -1;

			// Draws random gacha summon IDs until the element is not one of the reinforce kinds.
			while (true)
			{
				if (nKindID > -1) break;

				nKindID = ProtoData.SummonsProto.RandomEnableGachaSimmonsID();
				eElement elem = (eElement)ProtoData.SummonsProto.GetSummonsInfo(nKindID).Element;
				if (elem == eElement.Reinforce ||
					elem == eElement.Water_ElementReinforce ||
					elem == eElement.Fire_ElementReinforce ||
					elem == eElement.Wind_ElementReinforce ||
					elem == eElement.Earth_ElementReinforce ||
					elem == eElement.Dark_ElementReinforce ||
					elem == eElement.Light_ElementReinforce )
					{
						nKindID = -1;
					}
			}
			Summons rs = new Summons(new SummonsInfo(){m_KindID = nKindID});
			// Started by name, so the coroutine can also be stopped by name.
			StartCoroutine("SummonBonePlay",nKindID);
			CommonLoadEvent.SetSummonInfo( rs );
		}
		
		
		
		
		/// <summary>
		/// Clears every static proto table. It is called only on the low-memory path, so the tables
		/// must be loaded again before anyone reads them.
		/// </summary>
		public void ProtoDataClear()
		{
			ActLockupProto.Clear();
			AQListProto.Clear();
			BalanceProto.Clear();
			BanChatProto.Clear();
			BanNickNameProto.Clear();
			BanWordProto.Clear();
			BossBTLProto.Clear();
			BossSkillProto.Clear();
			BuffSTProto.Clear();
			DQListProto.Clear();
			DungeonGenerateProto.Clear();
			EmoticonAniProto.Clear();
			ErrPopupMsgProto.Clear();
			Event_LStore.Clear();
			Event_LStore_Sell.Clear();
			GMS_RWD.Clear();
			INAPTableProto.Clear();
			InGamePriceProto.Clear();
			InviteRWDProto.Clear();
			ItemProto.Clear();
			MapObjProto.Clear();
			MissionProto.Clear();
			MonsterProto.Clear();
			MosterGenProto.Clear();
			MultiDungeonProto.Clear();
			NPCProto.Clear();
			PCASkillProto.Clear();
			PCPSkillProto.Clear();
			ProjectileProto.Clear();
			PveGenProto.Clear();
			PvePasvProto.Clear();
			PvpPveRewardProto.Clear();
			QuestProto.Clear();
			RePlayProto.Clear();
			RWDListProto.Clear();
			SkillBuffSTProto.Clear();
			SubQuestProto.Clear();
			SummonsBFSkillProto.Clear();
			SummonsEvolveProto.Clear();
			SummonsLevelProto.Clear();
			SummonsProto.Clear();
			SummonsSkillEffectProto.Clear();
			SummonsSkillProto.Clear();
			SummonsSkillUpProto.Clear();
			TipProto.Clear();
			UserLevelProto.Clear();
			VCProto.Clear();
			WQListProto.Clear();
		}
}

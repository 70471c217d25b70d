/*
 * Runs a multiplayer dungeon session floor by floor, keeping its state in step with a server
 * through request/response coroutines. Start resets the game, runs StartGame and InitLevel for the
 * first floor, reports the load to the server and waits for the all-ready message before giving
 * control. Each portal entry bumps the floor and loads its scene; OnLevelWasLoaded then runs
 * InitLevel again. Incoming game messages drive actor deaths, defeat checks, reconnects and the
 * exit to town. Named states (GameInProgress, BossIntro, BossDeath, GameOver and others) sequence
 * the boss scenes and the result popups.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

abstract class NHMultiGame : NHBaseScenarioGame
{
	/// <summary>
	/// Floor whose InitLevel last finished; ReconnectProcess sends it to the server and compares it
	/// with the reloaded floor.
	/// </summary>
	int m_RecvFloor;
	/// <summary>
	/// Cleared by ReconnectProcess before a reload and set again as InitLevel's last step, so the
	/// reconnect can wait for the level to be ready.
	/// </summary>
	bool m_LevelInitDone;
	protected NHScenarioHUD multigameHUD;
	/// <summary>
	/// Set only by the MultiPlayerAllReady message; LoadLevelEnd waits on it, and AI activation is
	/// ignored until it is set.
	/// </summary>
	bool isAllReadyEnd;

	protected abstract DataFloor GetDataFloor(int floor);
	protected abstract void LoadStageSet(int routeID);
	protected abstract void InitStageSetIDs();
	/// <summary>
	/// Filled from the server's monster generation list before InitStageSetIDs runs, and cleared at
	/// the end of each InitLevel.
	/// </summary>
	protected List<int> m_StageSetIDs = new List<int>();
	protected List<uint> m_AnObjectIDs = new List<uint>();
	/// <summary>
	/// Every player and AI character created from server packets; the defeat check, teleports and
	/// state changes all walk this list.
	/// </summary>
	protected List<CharacterControl> m_Characters = new List<CharacterControl>();

	public override bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
	{
		switch (messageType)
		{
			case eGameMessage.CharacterControlDestroy :
				{
					// The break right after Remove stops the foreach before its enumerator
					// advances over the changed list, which would throw.
					foreach (var c in m_Characters)
					{
						if (c.ADO.uid == (uint)arg1)
						{
							m_Characters.Remove(c);
							break;
						}
					}
					CheckDefeat();
				}
				return true;
			// The coroutine is started by name so that StopCoroutine with the same name can cancel
			// a reconnect still in progress before a new one starts.
			case eGameMessage.Reconnected :
				StopCoroutine("ReconnectProcess");
				StartCoroutine("ReconnectProcess");
				return true;
			// These two cases only leave the switch; the second switch does not handle them
			// either, so they reach the base class handler.
			case eGameMessage.AndroidBackKeyPressed:
				break;
			case eGameMessage.ReconnectGoTown:
				break;
			case eGameMessage.MultiPlayerAllReady :
				isAllReadyEnd = true;
				return true;

		}

		switch (messageType)
		{
		case eGameMessage.ScenarioPortalTriggerEntered:
			{
				ChangeNextLevel();
			}
			return true;
		case eGameMessage.ActorDeath:
			{
				sGMActorDeath param = (sGMActorDeath)arg1;
				OnActorDeath(param.victim);
			}
			return true;
		case eGameMessage.PauseGoToTown:
			{
				EndGame(eGameEnd.Abort);
			}
			return true;
		case eGameMessage.ResultGoToTown:
			{
				var type = (eResultGoToTown)arg1;
				OnResultGoToTown(type);
			}
			return true;
		case eGameMessage.AIPlyaerActive:
			{
				// AI characters stay as they are until every player has reported ready.
				if (isAllReadyEnd == false)
					return true;

				foreach(var character in m_Characters)
				{
					if (character == null)
						continue;

					if (character.ai != null)
						character.ChangeState(eActorStateID.Idle);
				}				
			}			
			return true;
		}

		return base.GameMessageProc(messageType, arg1, arg2);
	}

	protected override void Awake()
	{
		// If a game controller instance already exists, this object removes itself at once and
		// subscribes to nothing.
		if (NHGameController.instance != null)
		{
			DestroyImmediate(gameObject);
			return;
		}

		base.Awake();

		// Each message subscribed here has a case in GameMessageProc above.
		if (NHMessageObjectManager.Instance != null)
		{
			var mgr = NHMessageObjectManager.Instance;
			mgr.SubscribeToMessage(eGameMessage.ScenarioPortalTriggerEntered, this);
			mgr.SubscribeToMessage(eGameMessage.ActorDeath, this);
			mgr.SubscribeToMessage(eGameMessage.PauseGoToTown, this);
			mgr.SubscribeToMessage(eGameMessage.ResultGoToTown, this);
			mgr.SubscribeToMessage(eGameMessage.CharacterControlDestroy, this);
			mgr.SubscribeToMessage(eGameMessage.Reconnected, this);
			mgr.SubscribeToMessage(eGameMessage.MultiPlayerAllReady, this);
			mgr.SubscribeToMessage(eGameMessage.AIPlyaerActive, this);
		}
	}

	protected IEnumerator Start()
	{
		//게임 시작 시 초기화 작업
		ResetGame();

		//인증에서 넘어왔을 때를 배려해서
		while (!NHLevelTransaction.Instance.IsLoadingIdle)
			yield return null;

		//게임 시작
		yield return StartCoroutine(StartGame());

		// Runs once the first floor is built and before the server is told that loading has ended.
		System.GC.Collect();

		ZenriMex.ArdorServerCaller.Instance.C2S_LevelLoadEnd();

		//SyncActor는 로딩이 끝날때쯤 생성되기 때문에 서버의 알림이 올 때까지 대기해야함
		yield return StartCoroutine(LoadLevelEnd());

		//FadeIn
		NHLevelTransaction.FadeIn();
	}

	public override void Init(ZenriMex.eGameDifficultyType difficultyType, int regionID, int actID)
	{
		base.Init(difficultyType, regionID, actID);

		//서버전투의 경우 StageID가 시트에 적어둔 StageID이고 클라 전투의 경우 우리가 하드코딩해둔 ID이다.
		stageID = ZenriMex.ZenriMexMgr.StageID;

		// A nonzero StageID selects server mode: the character kind and costume come from the
		// user's PVE deck and main character, and localGameMode is cleared. With zero, the game
		// runs in local mode and GameOver shows locally filled results.
		if (stageID != 0)
		{
			difficultyType = eGameDifficultyType.Normal;
			regionID = 0;
			actID = 0;

			UserStatInfo userStat = ArdorServer.MyUser.ToCharacterStatInfo(eDeckType.PVE);

			characterKindType = (eCharacterKind)userStat.m_KindID;
			costumeID = ArdorServer.MyUser.MainCharacter.costumeID;

			localGameMode = false;
		}
		else
		{
			localGameMode = true;
		}

		// The HUD must be an NHScenarioHUD; the party info is loaded here and filled later by
		// CreateMultiPlayers.
		multigameHUD = gameHUD as NHScenarioHUD;
		multigameHUD.LoadPartyUserInfo();
	}

	protected override void ResetGame()
	{
		base.ResetGame();

		characterTeamIDType = ZenriMex.eTeamID.Blue;

		var user = ZenriMex.ArdorServer.MyUser;
		// This snapshot of the user's level is what FillResultInfo compares with the level after
		// rewards to flag a level-up.
		characterLevel = user.Level;

		NHMonoSingleton<NHGUIManager>.Instance.Preload(NHPopup_ResultScenarioGame.PopupName);
		NHMonoSingleton<NHGUIManager>.Instance.Preload(NHPopup_ResultFailScenarioGame.PopupName);
	}

	protected override IEnumerator StartGame()
	{
		yield return StartCoroutine(base.StartGame());
		yield return StartCoroutine(InitLevel());

		ChangeState("GameInProgress");
	}

	protected IEnumerator CreateMultiPlayers()
	{
		// Server-created players are placed at the start point of the current route.
		Transform startPoint = GetStartPoint(routeID);
		yield return NHNet.Request("C2S_CreatePlayerActor", startPoint.position)
			.OnReceived((ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
				{
					switch (SRFCID)
					{
						case ZenriMex.S2CMethodPacketID._S2C_CreatePlayerActor:
							CreatePlayerActor(parameters);
							// The count covers everything in m_Characters, AI players included.
							// With two AI players already received, the first human player brings
							// it to 3 and ends the wait.
							if (m_Characters.Count < 3)	//3명만 스폰
								return NHNet.eWait.Continue;
							else
								return NHNet.eWait.Stop;
		
						// AI players never end the wait by themselves; a later human player packet
						// must bring the count to 3.
						case ZenriMex.S2CMethodPacketID._S2C_CreateAiPlayerActor:
							CreateAIPlayerActor(parameters);
							return NHNet.eWait.Continue;
		
					}
					return NHNet.eWait.Continue;
				});
		multigameHUD.InitPartyUserInfo(m_Characters);
	}

	protected virtual IEnumerator InitLevel()
	{
		// The floor's data supplies the route, and the route picks the start point, the portal and
		// the spawners.
		DataFloor dataFloor = GetDataFloor(floor);
		routeID = dataFloor.RouteID;

		Transform startPoint = GetStartPoint(routeID);
		portal = GetPortal(routeID);
		// The portal stays off until OnActorDeath finds no living spawned enemy.
		portal.enabled = false;

		InitRoute(routeID);

		//몬스터는 TriggerSpawner든 Spawner든 상관없이 모두 생성되어야한다.
		yield return NHNet.Request("C2S_MonsterGenListReq", (byte)floor)
			.OnReceived((ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
				{
					switch (SRFCID)
					{
						case ZenriMex.S2CMethodPacketID._S2C_MonsterGenListAck:
							var args = parameters as NHAsyncServerCaller.Params_S2C_MonsterGenListAck;
							// Stores the server's stage set and object IDs so that LoadStageSet
							// below can use them.
							InitMonsterGendList(args);
							return NHNet.eWait.Stop;

						case ZenriMex.S2CMethodPacketID._S2C_ErrCode:
							return NHNet.eWait.Stop;
					}
					return NHNet.eWait.Continue;
				});
		
		//캐릭터를 출발지점 멀리 옮겨놓아 간섭을 받지 않도록함.
		foreach (var cha in m_Characters)
		{
			// Interpolation is turned off so the teleport is immediate; it is turned back on at
			// the end of this method.
			cha.rvoController.Rvo.SetIterPolation(false);
			Vector3 pos = startPoint.position + startPoint.forward * 1000;
			cha.rvoController.Teleport(pos);
		}

		yield return null;

		LoadStageSet(routeID);

		SpawnActors();

		InitProp();

		// The pathfinding graph is rescanned only after the stage set, actors and props are
		// placed, so it includes them.
		AstarPath.active.Scan();

		yield return null;

		//기존 캐릭터 배치방식에서 서버에서 생성된 캐릭터를 가져오는것으로 변경
		if (floor == 1)
			yield return StartCoroutine(CreateMultiPlayers());

		foreach (var cha in m_Characters)
		{
			cha.rvoController.Teleport(startPoint.position);
			cha.SetFinalTargetExisted(true);
			// Each character is given the portal as its final target.
			cha.SetFinalTargetPosition(portal.transform.position);
		}

		InitLiveSummon(startPoint, floor);

		//Boss
		NHScenarioSpawner bossSpawner = FindBossSpawner();
		// With a boss, the BossIntro state fades the scene in and gives control afterwards.
		// Without one, floor 1 waits for LoadLevelEnd to give control, while later floors give it
		// here.
		if (bossSpawner != null)
		{
			gameHUD.InitBossHP((Npc)bossSpawner.LastSpawnedActor, bossSpawner.bossHPBarCount);
			gameHUD.ShowBossHPBar();
			Npc boss = (Npc)bossSpawner.LastSpawnedActor;
			ChangeState("BossIntro", boss);

			//보스에게 시선강제
			Vector3 direction = boss.myTransform.position - character.myTransform.position;
			Quaternion rot = Quaternion.LookRotation(direction);
			character.SetRotation(rot);
		}
		else
		{
			if (floor > 1)
			{
				character.ChangeState(eActorStateID.DelayControlIdle);
				ChangeState("GameInProgress");
			}
		}

		m_StageSetIDs.Clear();
		m_AnObjectIDs.Clear();

		foreach (var cha in m_Characters)
		{
			cha.rvoController.Rvo.SetIterPolation(true);
		}

		// These are set last on purpose. ReconnectProcess waits for m_LevelInitDone and this value
		// to equal the reloaded floor, which signals that InitLevel has fully finished.
		m_RecvFloor = floor;
		m_LevelInitDone = true;
	}

	protected IEnumerator LoadLevelEnd()
	{
		// Polls every frame until the server's MultiPlayerAllReady message arrives; nothing here
		// ends the wait otherwise.
		while (!isAllReadyEnd)
		{
			yield return null;
		}

		character.ChangeState(eActorStateID.DelayControlIdle);
	}

	/// <summary>
	/// The callback runs once for each regular spawner whose spawned actor is a boss.
	/// </summary>
	protected void SpawnActors(System.Action callbackOnBossSpawned = null)
	{
		var count = spawners.Count;
		Actor actor = null;

		for (int i = 0; i < count; ++i)
		{
			actor = spawners[i].Spawn();

			if (actor != null && actor.actorType == eActorType.Boss && callbackOnBossSpawned != null)
				callbackOnBossSpawned();
		}

		count = triggerSpawners.Count;

		for (int i = 0; i < count; ++i)
		{
			actor = triggerSpawners[i].Spawn();
			// Each trigger spawner spawns at once and then has its game object deactivated.
			triggerSpawners[i].gameObject.SetActive(false);
		}

		count = treasureBoxSpawners.Count;

		for (int i = 0; i < count; ++i)
		{
			actor = treasureBoxSpawners[i].Spawn();
		}
	}

	/// <summary>
	/// Unity calls this after each scene load. After the game has ended it removes the object
	/// instead of initializing a level.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		if (isGameEnd)
		{
			Destroy(gameObject);
			return;
		}

		//다음 던전으로 넘어가면서 OnLevelWasLoaded로 넘어온경우
		if (floor > 1)
		{
			StartCoroutine(NextLevelInit());
		}
	}

	IEnumerator NextLevelInit()
	{
		yield return StartCoroutine(InitLevel());

		//FadeIn
		NHLevelTransaction.FadeIn();
	}

	/// <summary>
	/// Called on portal entry: floor 1 becomes 2, and the next scene is loaded for that floor.
	/// </summary>
	void ChangeNextLevel()
	{
		floor++;
		LoadFloorLevel(floor);
	}
	
	/// <summary>
	/// Stops every character, bot AI and live summon, then fades out and loads the floor's scene.
	/// InitLevel for that floor runs later from OnLevelWasLoaded.
	/// </summary>
	void LoadFloorLevel(int loadFloor)
	{
		floor = loadFloor;

		foreach (var c in m_Characters)
		{
			c.SetFinalTargetExisted(false);
			c.ChangeState(eActorStateID.Idle);
			if (c.m_bBot)
				c.ai.StopAI(true);
			if (c.m_LiveSummon != null)
			{
				c.m_LiveSummon.ChangeState(eActorStateID.Idle);
			}
		}

		DataFloor dataFloor = GetDataFloor(loadFloor);
		string floorSceneName = dataFloor.SceneName;

		NHLevelTransaction.FadeOut_And_LoadLevel(floorSceneName);

		ChangeState("LevelLoad");
	}


	/// <summary>
	/// Abort goes straight to town and skips the GameOver state; every other end type enters
	/// GameOver with the type as its argument.
	/// </summary>
	protected override void EndGame(eGameEnd type)
	{
		base.EndGame(type);

		if (type == eGameEnd.Abort)
		{
			OnResultGoToTown(eResultGoToTown.Town);
		}
		else
		{
			ChangeState("GameOver", type);
		}
		
		foreach (var c in m_Characters)
		{
			if (c == null)
				continue;

			if (c.m_bBot)
			{
				c.ai.StopAI(true);
				// On defeat the bots are also put into the Die state.
				if (type == eGameEnd.Defeat)
				{
					c.ChangeState(eActorStateID.Die);
				}
			}
		}
	}

	void OnResultGoToTown(eResultGoToTown type)
	{   
		// Every type other than Town starts at the world map with ID 0.
		NHScene_TownUI.eStartLocation location = NHScene_TownUI.eStartLocation.WorldMap;
		int id = 0;
		switch(type)
		{
		case eResultGoToTown.Town:
			location = NHScene_TownUI.eStartLocation.Town;
			id = 0;
			break;
		
		}

		NHScene_TownUI.SetTownStartLocation(location, id);
		ZenriMex.ArdorServerCaller.Instance.C2S_EnterTown(ZenriMex.eTownType.Normal);
	}

	/// <summary>
	/// Result data for local mode, used by GameOver when localGameMode is set; no server reply is
	/// read.
	/// </summary>
	NHResultInfo FillResultInfo()
	{
		NHResultInfo resultInfo = new NHResultInfo();

		var user = ZenriMex.ArdorServer.MyUser;
		int userLevel = user.Level;

		//owner
		resultInfo.owner = character;

		//gudil name
		resultInfo.guildName = "Jalratix";

		//character
		resultInfo.characterLevel = userLevel;
		resultInfo.characterName = "하츠";
		resultInfo.characterExpRate = 0.5f;
		resultInfo.characterLevelUp = true;

		//eventgold
		resultInfo.acquiredExp = 1000;
		resultInfo.acquiredGold = 2000;

		//summons
		resultInfo.summonInfos = new NHResultSummonInfo[5];
		for (int i = 0; i < resultInfo.summonInfos.Length; ++i)
			resultInfo.summonInfos[i] = new NHResultSummonInfo();

		resultInfo.summonInfos[0].summonID = 2;
		resultInfo.summonInfos[0].level = 1;
		resultInfo.summonInfos[0].expRate = 0.5f;
		resultInfo.summonInfos[0].friendshipAcquired = false;
		resultInfo.summonInfos[0].levelUp = false;

		resultInfo.summonInfos[1].summonID = 3;
		resultInfo.summonInfos[1].level = 1;
		resultInfo.summonInfos[1].expRate = 0.5f;
		resultInfo.summonInfos[1].friendshipAcquired = false;
		resultInfo.summonInfos[1].levelUp = true;

		resultInfo.summonInfos[2].summonID = 4;
		resultInfo.summonInfos[2].level = 1;
		resultInfo.summonInfos[2].expRate = 0.5f;
		resultInfo.summonInfos[2].friendshipAcquired = true;
		resultInfo.summonInfos[2].levelUp = false;

		resultInfo.summonInfos[3].summonID = 5;
		resultInfo.summonInfos[3].level = 2;
		resultInfo.summonInfos[3].expRate = 0.5f;
		resultInfo.summonInfos[3].friendshipAcquired = false;
		resultInfo.summonInfos[3].levelUp = false;

		resultInfo.summonInfos[4].summonID = 6;
		resultInfo.summonInfos[4].level = 1;
		resultInfo.summonInfos[4].expRate = 1.0f;
		resultInfo.summonInfos[4].friendshipAcquired = false;
		resultInfo.summonInfos[4].levelUp = false;

		//rewards
		resultInfo.rewardInfos = new NHResultRewardInfo[4];
		for (int i = 0; i < resultInfo.rewardInfos.Length; ++i)
			resultInfo.rewardInfos[i] = new NHResultRewardInfo();


		resultInfo.rewardInfos[0].type = eRewardType.Summons;
		resultInfo.rewardInfos[0].id = 2;
		resultInfo.rewardInfos[0].count = 0;
		resultInfo.rewardInfos[0].eventReward = false;

		resultInfo.rewardInfos[1].type = eRewardType.Item;
		resultInfo.rewardInfos[1].id = 2;
		resultInfo.rewardInfos[1].count = 0;
		resultInfo.rewardInfos[1].eventReward = false;


		resultInfo.rewardInfos[2].type = eRewardType.StackItem;
		resultInfo.rewardInfos[2].id = 2;
		resultInfo.rewardInfos[2].count = 10;
		resultInfo.rewardInfos[2].eventReward = false;

		resultInfo.rewardInfos[3].type = eRewardType.StackItem;
		resultInfo.rewardInfos[3].id = 3;
		resultInfo.rewardInfos[3].count = 20;
		resultInfo.rewardInfos[3].eventReward = true;

		return resultInfo;
	}

	/// <summary>
	/// Builds the result screen data from the server's reward packet and the user's current level,
	/// experience and main deck.
	/// </summary>
	NHResultInfo FillResultInfo(NHAsyncServerCaller.Params_S2C_GameReward gameReward)
	{
		var user = ZenriMex.ArdorServer.MyUser;
		var summonDeck = user.MainDeck;

		NHResultInfo resultInfo = new NHResultInfo();

		int userLevel = user.Level;
		int exp = user.Exp;

		//owner
		resultInfo.owner = character;

		//gudil name
		resultInfo.guildName = string.Empty;

		//character
		resultInfo.characterLevel = userLevel;
		resultInfo.characterName = user.Name;

		// Below level 70, the bar shows progress between the current and next level thresholds.
		// With thresholds 100 and 300 and exp 200, the ratio is (200-100)/(300-100) = 0.5; at 70
		// or above it is 0.
		if (userLevel < 70)
		{
			float low = (float)TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(userLevel);
			float high = (float)TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(userLevel + 1);
			float ratio = ((float)exp - low) / (high - low);

			resultInfo.characterExpRate = ratio;
		}
		else
		{
			resultInfo.characterExpRate = 0.0f;
		}

		// A level-up is shown when the level now differs from the one recorded in ResetGame.
		if (resultInfo.characterLevel != characterLevel)
			resultInfo.characterLevelUp = true;
		else
			resultInfo.characterLevelUp = false;

		//eventgold
		resultInfo.acquiredExp = gameReward.AddExps.Sum();
		resultInfo.acquiredGold = gameReward.AddGolds.Sum();

		//summons
		for (int i = 0; i < resultInfo.summonInfos.Length; ++i)
			resultInfo.summonInfos[i] = new NHResultSummonInfo();

		for (int i = 0; i < gameReward.SummonsOIDs.Length; ++i)
		{
			byte slot = summonDeck.GetSummonSlot(gameReward.SummonsOIDs[i]);
			var summon = summonDeck.GetSummons(slot);
			if (summon != null)
			{
				int maxLv = summon.FullLv;

				var nowLv = System.Math.Min((int)summon.Level, maxLv);
				// The level is taken from the summon's reported experience and capped at the
				// summon's FullLv. A summon at its cap keeps ratio 0.
				var newLv = System.Math.Min((int)TableData<TableUserLevel, DataUserLevel>.Instance.CaclLevel(gameReward.Exps[i]), maxLv);
				var maxExp = summon.tableData.GetMaxExp();

				var ratio = 0.0f;
				if (newLv < maxLv)
				{
					var summonExp = (float)gameReward.Exps[i];
					var low = (float)TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(newLv);
					var high = (float)TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(newLv + 1);

					ratio = ((float)summonExp - low) / (high - low);
				}

				resultInfo.summonInfos[i].summonID = summon.KindID;
				resultInfo.summonInfos[i].level = newLv;
				resultInfo.summonInfos[i].expRate = ratio;

				if (nowLv != newLv)
					resultInfo.summonInfos[i].levelUp = true;
			}
		}

		//rewards
		for (int i = 0; i < resultInfo.rewardInfos.Length; ++i)
			resultInfo.rewardInfos[i] = new NHResultRewardInfo();

		// Each reward i takes entry i of the server's type, value and count arrays.
		for (int i = 0; i < gameReward.RewardTypes.Length; ++i)
		{
			resultInfo.rewardInfos[i].type = (eRewardType)gameReward.RewardTypes[i];
			resultInfo.rewardInfos[i].id = gameReward.RewardVlus[i];
			resultInfo.rewardInfos[i].count = gameReward.RewardCousnts[i] ;
			resultInfo.rewardInfos[i].eventReward = false;
		}

		return resultInfo;
	}

	/// <summary>
	/// Returns the first spawner flagged as boss, or null if there is none.
	/// </summary>
	NHScenarioSpawner FindBossSpawner()
	{
		NHScenarioSpawner bossSpawner = null;
		int count = spawners.Count;

		for (int i = 0; i < count; ++i)
		{
			if (spawners[i].boss != false)
			{
				bossSpawner = spawners[i];
				break;
			}
		}

		return bossSpawner;
	}

	/// <summary>
	/// Records the dead NPC's monster ID for the result request, then counts spawners, regular and
	/// trigger, whose spawned actor is still alive.
	/// </summary>
	protected override void OnActorDeath(Actor victim)
	{
		if (isGameEnd == true)
			return;

		Npc npc = victim as Npc;
		int monsterID = 0;
		if (npc != null)
		{
			monsterID = npc.monsterID;
			deathMonsterIDs.Add(monsterID);
		}

		int count = spawners.Count;

		NHScenarioSpawner spawner;
		int aliveCount = 0;

		for (int i = 0; i < count; ++i)
		{
			spawner = spawners[i];

			if (spawner.isSpawnActorAlive == false)
				continue;

			aliveCount++;
		}

		int triggerSpawnerCount = triggerSpawners.Count;
		NHScenarioTriggerSpawner triggerSpawner;

		for (int i = 0; i < triggerSpawnerCount; ++i)
		{
			triggerSpawner = triggerSpawners[i];

			if (triggerSpawner.isSpawnActorAlive == false)
				continue;

			aliveCount++;
		}

		//spwan된 모든 적 사망시 포탈 활성화 
		if (aliveCount == 0)
			portal.enabled = true;

		// A boss death starts BossDeath (which ends in victory) and kills the remaining enemies; a
		// player death runs the defeat check.
		if (victim.actorType == ZenriMex.eActorType.Boss)
		{
			ChangeState("BossDeath", victim);
			killedBossID = monsterID;

			KillAllEnemy();
		}
		else if (victim.actorType == ZenriMex.eActorType.PC)
		{
			CheckDefeat();
		}
	}

	/// <summary>
	/// Defeat needs every non-null human character to be dead; bots are ignored. With two players,
	/// one dead and one alive, the game goes on. An empty list also counts as defeat.
	/// </summary>
	void CheckDefeat()
	{
		if (isGameEnd == true)
			return;

		bool defeatCheck = true;
		foreach (var c in m_Characters)
		{
			if (c == null)
				continue;

			if (c.CurStateID != eActorStateID.Die && c.m_bBot == false)
			{
				defeatCheck = false;
				break;
			}
		}

		if (defeatCheck)
		{
			EndGame(eGameEnd.Defeat);
			killedBossID = 0;
		}
	}

	IEnumerator ReconnectProcess()
	{
		// Stays 0 unless the server sends a monster generation list along with the reconnect
		// reply.
		int recvFloor = 0;
		//recvFloor이 아닌 현재 가지고 있는 floor를 보내줌
		yield return NHNet.Request("C2S_InGameReconnect", (byte)m_RecvFloor)
			.OnReceived((ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
				{
					switch(SRFCID)
					{
						case ZenriMex.S2CMethodPacketID._S2C_MonsterGenListAck:
							{
								var args = parameters as NHAsyncServerCaller.Params_S2C_MonsterGenListAck;
								InitMonsterGendList(args);
								recvFloor = args.Floor;
								return NHNet.eWait.Continue;
							}
						case ZenriMex.S2CMethodPacketID._S2C_InGameReconnect:
							//C2S_InGameReconnect에 대한 마지막 응답
							return NHNet.eWait.Stop;
					}
					return NHNet.eWait.Continue;
				});

		//서버에서 층 정보를 받았다면 로드시킨다
		if (recvFloor != 0)
		{
			// Cleared before the reload so the loop below waits for the new InitLevel and not a
			// finished earlier one.
			m_LevelInitDone = false;
			LoadFloorLevel(recvFloor);

			while (true)
			{
				yield return null;

				// Waits until InitLevel has finished for exactly the floor the server sent, then
				// one more second before matching actors.
				if (m_LevelInitDone && recvFloor == m_RecvFloor)
				{
					yield return new WaitForSeconds(1f);
					break;
				}
			}
		}
		
		//여기서 서버에 저장된 정보와 FixActor
		List<uint> recvUIDs = new List<uint>();
		yield return NHNet.Request("C2S_ActorUIDsReq")
			.OnReceived((ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
				{
					if (SRFCID != ZenriMex.S2CMethodPacketID._S2C_ActorUIDs)
						return NHNet.eWait.Continue;
					var args = parameters as NHAsyncServerCaller.Params_S2C_ActorUIDs;
					recvUIDs.AddRange(args.UIDs);
					return NHNet.eWait.Stop;
				});

		// Local actors the server does not list are removed; UIDs the server lists but the client
		// lacks are returned.
		List<uint> notEnableActorIDs = FixActor(recvUIDs);
		//서버에서 실제 생성된 정보를 다시 받아와서 갱신시킴
		if (notEnableActorIDs.Count > 0)
		{
			// Asks the server to describe the missing actors again and creates them as player or
			// AI characters until the end marker arrives.
			yield return NHNet.Request("C2S_CreatedActorInfoReq", notEnableActorIDs.ToArray())
				.OnReceived((ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
					{
						switch (SRFCID)
						{
							case ZenriMex.S2CMethodPacketID._S2C_CreatePlayerActor:
								CreatePlayerActor(parameters);
								return NHNet.eWait.Continue;
			
							case ZenriMex.S2CMethodPacketID._S2C_CreateAiPlayerActor:
								CreateAIPlayerActor(parameters);
								return NHNet.eWait.Continue;
		
							case ZenriMex.S2CMethodPacketID._S2C_EndActorInfo:
								return NHNet.eWait.Stop;
						}
						return NHNet.eWait.Continue;
					});
		}
	}

	/// <summary>
	/// Appends the IDs, so a reconnect reply adds to whatever the current floor has not yet
	/// cleared.
	/// </summary>
	void InitMonsterGendList(NHAsyncServerCaller.Params_S2C_MonsterGenListAck args)
	{
		m_StageSetIDs.AddRange(args.StageSetIDs);
		m_AnObjectIDs.AddRange(args.AnObjectIDs);

		InitStageSetIDs();
	}

	void CreatePlayerActor(object parameters)
	{
		var args = parameters as NHAsyncServerCaller.Params_S2C_CreatePlayerActor;
		CharacterControl newCha = NHCharacterManager.Instance.CreateCharacter(new UserStatInfo(args.StatInfo), args.AnObjectID, args.Pos, args.OwnerPlayerID, ZenriMex.eTeamID.Blue, false);

		newCha.myTransform.parent = transform;

		// The character created for this client's own player ID becomes the local character.
		if (ZenriMexMgr.MyPlayerID == args.OwnerPlayerID)
			character = newCha;

		m_Characters.Add(newCha);
	}

	void CreateAIPlayerActor(object parameters)
	{
		var args = parameters as NHAsyncServerCaller.Params_S2C_CreateAiPlayerActor;
		CharacterControl newCha = NHCharacterManager.Instance.CreateAICharacter(new UserStatInfo(args.StatInfo), args.AnObjectID, args.Pos, args.OwnerPlayerID, ZenriMex.eTeamID.Blue);
		newCha.myTransform.parent = transform;

		m_Characters.Add(newCha);
	}

	List<uint> FixActor(List<uint> recvUIDs)
	{
		List<uint> notEnableActorIDs = new List<uint>();

		foreach (var uid in recvUIDs)
		{
			if (Actor.FIndActor(uid) == null)
				notEnableActorIDs.Add(uid);
		}

		var deleteObjects = new List<uint>();

		var enumerator = Actor.ActorListIter;
		while (enumerator.MoveNext())
		{
			var actor = enumerator.Current;
			if (recvUIDs.Contains(actor.uid) == false)
				deleteObjects.Add(actor.uid);
		}

		foreach (var uid in deleteObjects)
		{
			var actor = Actor.FIndActor(uid);

			if (actor != null)
			{
				// OnActorDeath runs before each removal so the portal and defeat checks count the
				// actor as gone.
				OnActorDeath(actor);
				Destroy(actor.gameObject);
			}
		}

		return notEnableActorIDs;
	}

	protected class BaseState : NHActorStateMachine.NHActorState
	{
		/// <summary>
		/// Gives each state typed access to the owning game.
		/// </summary>
		protected NHMultiGame Owner { get { return base.Owner as NHMultiGame; } }
	}


	//게임 진행중
	protected class GameInProgress : BaseState
	{
		/// <summary>
		/// isGameProgress is true only while this state is active.
		/// </summary>
		public override void BeginState(object arg1, object arg2)
		{
			Owner.isGameProgress = true;
		}

		public override void EndState()
		{
			Owner.isGameProgress = false;
		}
	}

	//레벨 로드중
	protected class LevelLoad : BaseState
	{

	}

	//보스 인트로
	protected class BossIntro : BaseState
	{
		Npc boss;

		/// <summary>
		/// Takes the boss as the first argument and hides the chat popup for the intro.
		/// </summary>
		public override void BeginState(object arg1, object arg2)
		{
			base.BeginState(arg1, arg2);
			boss = (Npc)arg1;
			NHPopup_Chat.Hide(true);
		}

		public override IEnumerator Coroutine()
		{
			//FadeIn
			NHLevelTransaction.FadeIn();
			yield return StartCoroutine(Owner.PlayingBossIntro(boss));

			// Control returns to the player only after the intro coroutine has finished.
			Owner.character.ChangeState(eActorStateID.DelayControlIdle);

			ChangeState("GameInProgress");
		}

	}

	protected class BossDeath : BaseState
	{
		Npc boss;

		public override void BeginState(object arg1, object arg2)
		{
			base.BeginState(arg1, arg2);
			boss = (Npc)arg1;
		}

		public override IEnumerator Coroutine()
		{
			// Victory is declared only after the boss death sequence has finished.
			yield return StartCoroutine(Owner.PlayingBossDeath(boss));

			Owner.EndGame(eGameEnd.Victory);
		}

	}

	protected class GameOver : BaseState
	{

		NHResultInfo resultInfo;

		public override void BeginState(object arg1, object arg2)
		{
			//제일 늦게 생성되니 chat floateffect가 나와 있다면 내리자
			NHPopup_Chat.Hide(true);

			// On victory the character is stopped, given no target and cleared of active buffs
			// before the result popup.
			if (Owner.gameEndType == eGameEnd.Victory)
			{
				//승리 시 캐릭터가 다시 일어서는 부자연스러움 방지
				Owner.character.SetFinalTargetExisted(false);
				Owner.character.ChangeState(eActorStateID.Idle);
				Owner.character.RemoveActiveBuff();
			}
		}

		public override IEnumerator Coroutine()
		{
			yield return null;

			// Local mode fills the results here; server mode sends the kill data and character
			// stats and waits for the reward reply.
			if (Owner.localGameMode)
			{
				resultInfo = Owner.FillResultInfo();
			}
			else
			{
				//결과 값 보내고 받고..
				int killedBossID = Owner.killedBossID;
				int[] deathMonsterIDs = Owner.deathMonsterIDs.ToArray();
				double clearTime = 0d;
				int atk = Owner.character.ATK;
				int def = Owner.character.DEF;
				int hp = Owner.character.HP;
				int cri = Owner.character.Cri;

				while (true)
				{
				yield return NHNet.Request("C2S_GameReusltReq"
				, killedBossID
				, deathMonsterIDs
					, clearTime
					, atk
					, def
					, hp
				, (short)cri)
					.OnReceived((ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
						{
							if (SRFCID != ZenriMex.S2CMethodPacketID._S2C_GameReward)
								return NHNet.eWait.Continue;

							var gameReward = parameters as NHAsyncServerCaller.Params_S2C_GameReward;
							resultInfo = Owner.FillResultInfo(gameReward);
					
							return NHNet.eWait.Stop;
						});

				// A reply without a reward packet leaves resultInfo null, so the request is
				// repeated every second until one arrives.
				if (resultInfo != null)
						break;
			
					yield return new WaitForSeconds(1f);
				}
			}

			yield return new WaitForSeconds(1f);

			// Only victory and defeat show a popup.
			if (Owner.gameEndType == eGameEnd.Victory)
			{
			NHGUIPopup<NHPopup_ResultGoldDungeonGame>.Show(resultInfo);
			}
			else if (Owner.gameEndType == eGameEnd.Defeat)
		{
				NHGUIPopup<NHPopup_ResultFailGoldDungeonGame>.Show(resultInfo);
			}
		}
	}
}

/*
 * Runs a single-player dungeon session that moves floor by floor. ResetGame reads the stage and
 * mode from ZenriMexMgr, loads the PVE and stage-set tables, creates the player character and sets
 * up the first floor. For each floor, the stage-set rows configure spawner objects in the route
 * hierarchy, and those spawners create the monsters. Death and portal messages then move play on:
 * the portal opens, the boss-death state starts, a resurrection popup shows, or the next scene
 * loads, and OnLevelWasLoaded rebuilds the floor. Nested state classes named in ChangeState calls
 * run the intro, the boss sequences and the game over, which retries a server request until the
 * reward arrives and then fills NHPveResultInfo for the result popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZenriMex;

//=============================================================================
// @NHPveResultInfo
//=============================================================================
public class NHPveResultInfo
{
	/// <summary>
	/// The player character, taken from the game's character field when FillResultInfo builds the
	/// result.
	/// </summary>
	public CharacterControl     owner;

	public string				guildName;
	public int					characterLevel;
	public string				characterName;
	/// <summary>
	/// Progress between the current level's exp threshold and the next one, from 0 to 1; it stays 0
	/// at level 70 and above.
	/// </summary>
	public float				characterExpRate;
	/// <summary>
	/// True when the user's level when the result is built differs from the level captured in
	/// ResetGame.
	/// </summary>
	public bool					characterLevelUp;
	public int					acquiredExp;
	public int					acquiredGold;
	public int					prevRanking;
	public int					currRanking;
	/// <summary>
	/// Copied from the server reward, not from the game's locally measured clearTime.
	/// </summary>
	public int					clearTime;

	/// <summary>
	/// Fixed at five entries, each allocated in FillResultInfo; entry idx matches the server's
	/// SummonsOIDs[idx].
	/// </summary>
	public NHResultSummonInfo[]	summonInfos = new NHResultSummonInfo[5];
	/// <summary>
	/// Four entries, filled in the order of the server's parallel reward arrays.
	/// </summary>
	public NHResultRewardInfo[]	rewardInfos = new NHResultRewardInfo[4];
}

//=============================================================================
// @NHPVEGame
//=============================================================================
public class NHPVEGame : NHBaseScenarioGame
{
	/// <summary>
	/// Upper bound for pcDeathCount, so the third and every later death use the same
	/// resurrection-time index, 2.
	/// </summary>
	const int		maxResurrection = 3;

	//=========================================================================
	// @Variables
	//=========================================================================
	public int				pveID;
	/// <summary>
	/// Together with pveID, this keys both table lookups in ResetGame; in local mode both keep
	/// their serialized values.
	/// </summary>
	public int				modID;

	/// <summary>
	/// Holds the per-floor route and scene data and the time limit; it is used without a null
	/// check.
	/// </summary>
	DataPVE						dataPve;
	/// <summary>
	/// All stage-set rows for this dungeon and mod, across every floor; LoadStageSet keeps only the
	/// rows for the current floor.
	/// </summary>
	List<DataPVEStageSet>		stageSets;
	/// <summary>
	/// Server time at StartPveTime; every elapsed-time value is measured from it.
	/// </summary>
	DateTime					initTime;
	double						progressTime;
	/// <summary>
	/// Elapsed time in milliseconds, captured when the boss dies and sent with the result request.
	/// </summary>
	double						clearTime;
	/// <summary>
	/// Limit from the PVE table; it is only passed to the HUD for display.
	/// </summary>
	double						timeOverLimit;
	/// <summary>
	/// Counts PC deaths, clamped to maxResurrection, and is passed to ResurrectionPve.
	/// </summary>
	int							pcDeathCount = 0;
	/// <summary>
	/// While true, further PC deaths are ignored until the revive message arrives.
	/// </summary>
	bool						waitResurrection = false;

	protected NHPveHUD	pveGameHUD;



	//=========================================================================
	// @IMessageObjectListener
	//=========================================================================
	public override bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
	{
		// Handled messages return true and never reach the base handler; every other message falls
		// through to it.
		switch (messageType)
		{
			// arg1 must be a boxed sGMActorDeath, because the cast throws on any other type.
			case eGameMessage.ActorDeath:
			{	sGMActorDeath	data = (sGMActorDeath)arg1;					OnActorDeath(data.victim); }
			return true;

			// Moves straight to the next floor; the portal is only enabled once OnActorDeath finds
			// the floor cleared.
			case eGameMessage.ScenarioPortalTriggerEntered:
			{	ChangeNextLevel(); }
			return true;

			case eGameMessage.ResultGoToTown:
			{	eResultGoToTown result = (eResultGoToTown)arg1;
				OnResultGoToTown(result);	}
			return true;

			// An aborted game skips the GameOver state and goes back to town.
			case eGameMessage.PauseGoToTown:
			{	EndGame(eGameEnd.Abort); }
			return true;

			// Sent after the resurrection popup; it revives the PC and clears waitResurrection.
			case eGameMessage.PveGamePCRevive:
			{	DoAutoResurrection(); }
			return true;
		}

		return base.GameMessageProc(messageType, arg1, arg2);
	}


	//=========================================================================
	// @Event Messages

	//=========================================================================
	protected override void	Awake()
	{
		//- Duplicated objects are removed ---
		if (NHGameController.instance != null)
		{
			// A second copy removes itself before base.Awake and before subscribing, so only one
			// object handles these messages.
			DestroyImmediate(gameObject);
			return;
		}

		//- Event Message Proc
		base.Awake();
		// Without the manager no subscriptions are made, and none of the cases in GameMessageProc
		// are ever reached.
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager	messageManager = NHMessageObjectManager.Instance;
			messageManager.SubscribeToMessage(eGameMessage.ActorDeath, this);
			messageManager.SubscribeToMessage(eGameMessage.ScenarioPortalTriggerEntered, this);
			messageManager.SubscribeToMessage(eGameMessage.ResultGoToTown, this);
			messageManager.SubscribeToMessage(eGameMessage.PauseGoToTown, this);
			messageManager.SubscribeToMessage(eGameMessage.PveGamePCRevive, this);
		}

		//- variable init
		pveGameHUD = baseGameHUD as NHPveHUD;
	}





	/// <summary>
	/// Unity calls this after a scene load. Once the game has ended, this object is destroyed.
	/// Otherwise floors from 2 upward are set up in the new scene and faded in. Floor 1 is set up
	/// by ResetGame, so this check stops it being initialised twice.
	/// </summary>
	void	OnLevelWasLoaded(int level)
	{
		if (isGameEnd == true)
		{
			Destroy(gameObject);
			return;
		}

		if (2 <= floor)
		{
			InitLevel();
			NHLevelTransaction.FadeIn(null);
		}
	}


	//=========================================================================
	// @Private Interface

	//=========================================================================
	protected override void	ResetGame()
	{
		base.ResetGame();

		// A non-zero stage ID means a server-driven game with the real user's character. Zero
		// means local mode, which keeps the serialized pveID and modID and sets up a mock user.
		stageID = ZenriMexMgr.StageID;
		if (stageID != 0)
		{
			pveID = stageID;
			modID = ZenriMexMgr.PveModID;

			UserStatInfo	userCharInfo = ArdorServer.MyUser.ToCharacterStatInfo(eDeckType.PVE);
			characterKindType	= (eCharacterKind)userCharInfo.m_KindID;
			costumeID			= ArdorServer.MyUser.MainCharacter.costumeID;

			localGameMode = false;
		}
		else
		{
			localGameMode = true;
		}

		// Both lookups are keyed by pveID and modID, so these must be set before this point in
		// either mode.
		dataPve = TableData<TablePVE,DataPVE>.Instance.Find(pveID, modID);
		stageSets = TableData<TablePVEStageSet,DataPVEStageSet>.Instance.Finds(pveID, modID);

		//- Init value ---
		DataFloor		dataFloor	= dataPve.GetDataFloor(floor);
		// Only the start position is needed here, to create the character; InitLevel reads the
		// route again.
		routeID = dataFloor.RouteID;
		Transform	pointStart		= GetStartPoint(routeID);

		characterTeamIDType = eTeamID.Blue;

		User		user	= ArdorServer.MyUser;
		characterLevel	= user.Level;

		// In local mode the mock user gets the chosen main character and exactly the threshold exp
		// for characterLevel. Each summon slot with level above 0 is equipped at index idx.
		if (localGameMode == true)
		{
			UserMock	mockUser	= user as UserMock;
			if (null != mockUser)
			{
				mockUser.SetMainCharacter(characterKindType);
				int		setExp	= TableData<TableUserLevel,DataUserLevel>.Instance.GetLevelExp(characterLevel);
				mockUser.SetExp(setExp);

				for (int idx = 0; idx < summonSkills.Length; ++idx)
				{
					NHGameController.SummonSkillInfo	sinfo	= summonSkills[idx];
					if (sinfo.level <= 0)
						continue;
					mockUser.EquipSummons((byte)idx, sinfo.id, characterLevel, sinfo.level, eDeckType.PVE);
				}
			}
		}

		// The character is created at the route start, parented under this object, and has its
		// input disabled until StartGame finishes.
		character = NHCharacterManager.Instance.CreateCharacter(
					ArdorServer.MyUser.ToCharacterStatInfo(eDeckType.PVE),
					ZenriMexMgr.GenADOID(),
					pointStart.position,
					ZenriMexMgr.MyPlayerID,
					eTeamID.Blue,
					false);
		if (character != null)
		{
			character.myTransform.parent = transform;
			character.InputEnabled = false;
		}

		//- Initialize isn't a coroutine of StartGame for responsiveness ---
		InitLevel();

		// Loads the result popup ahead of time so that GameOver can show it without delay.
		NHGUIManager.Instance.Preload(NHGUIPopup<NHPopup_ResultPveGame>.PopupName);
	}


	/// <summary>
	/// Waits for the base start sequence, then enables input, applies the global auto mode, enters
	/// GameInProgress, starts the timer and shows the stage name.
	/// </summary>
	protected override IEnumerator	StartGame()
	{
		yield return	StartCoroutine(base.StartGame());
		if (character != null)
			character.InputEnabled = true;

		SetAutoModeType(GlobalData.Instance.m_Auto);

		ChangeState("GameInProgress");

		//- PVE Time
		StartPveTime();

		string	stageName = TextLoader.Get(eCommon.PVE_DUNGEON);
		pveGameHUD.InitStageName(stageName);
		pveGameHUD.ShowStageIntro(stageName);
	}


	//=========================================================================
	// @Misc Methods
	//=========================================================================
	void	InitLevel()
	{
		// Sets up the current floor: teleports the character, keeps the portal disabled,
		// configures and spawns monsters, rescans pathfinding, points the character at the portal
		// and places the live summon.
		DataFloor		dataFloor	= dataPve.GetDataFloor(floor);
		routeID = dataFloor.RouteID;
		Transform	pointStart		= GetStartPoint(routeID);

		character.rvoController.Teleport(pointStart.position);

		portal = GetPortal(routeID);
		// Stays disabled until OnActorDeath counts no living spawned actor and no boss has been
		// killed.
		portal.enabled = false;

		//- initialization methods
		InitRoute(routeID);
		LoadStageSet(routeID);
		SpawnActors();
		InitProp();
		InitBackground(obstacleRoot);
		// Runs after LoadStageSet has activated the route's obstacles, so the A* graph includes
		// them.
		AstarPath.active.Scan();

		character.SetFinalTargetExisted(true);
		character.SetFinalTargetPosition(portal.transform.position);
		character.ChangeState(eActorStateID.Idle);

		InitLiveSummon(pointStart, floor);

		// Only the first spawner flagged as boss counts. Its actor gets the HP bar and the
		// BossIntro state, and the character is turned to face it.
		NHScenarioSpawner bossSpawner = FindBossSpawner();
		if (bossSpawner != null)
		{
			// The cast assumes the boss spawner has already spawned an Npc, which SpawnActors does
			// just above.
			Npc bossActor = (Npc)bossSpawner.LastSpawnedActor;
			pveGameHUD.InitBossHP(bossActor, bossSpawner.bossHPBarCount);
			pveGameHUD.ShowBossHPBar();
			ChangeState("BossIntro", bossActor);
			Vector3 diff = bossActor.myTransform.position - character.myTransform.position;
			Quaternion rotation = Quaternion.LookRotation(diff, Vector3.up);
			character.SetRotation(rotation);
		}
		else if (2 <= floor)
		{
			// Floors 2 and above without a boss resume play here; on floor 1, StartGame enters
			// GameInProgress.
			ChangeState("GameInProgress");
		}
	}

	/// <summary>
	/// Turns the current floor's rows into configured spawners, then activates every child of the
	/// route's obstacle node.
	/// </summary>
	void	LoadStageSet(int routeID)
	{
		int		spawnCnt	= stageSets.Count;
		Transform	routeTransform	= GetRouteTransform(routeID);

		int		spawnerNumber = 1;
		int		lastGroup		= 1;
		int		triggerSpawnerNumber	= 1;
		int		lastTriggerGroup		= 1;

		// Both lists are rebuilt per floor, so spawners from the previous scene are dropped before
		// the death checks use them.
		spawners.Clear();
		triggerSpawners.Clear();

		for (int idx = 0; idx < spawnCnt; ++idx)
		{
			DataPVEStageSet	stageSet = stageSets[idx];
			if (stageSet.Floor != floor)
				continue;

			// Spawner numbers restart at 1 whenever the group differs from the previous row's
			// group. For example, monster rows in groups 1, 1, 2 map to spawners 1 and 2 of group
			// 1, then spawner 1 of group 2. Rows of one group must therefore be consecutive.
			if (stageSet.SpawnerType == eScenarioSpawner.Monster)
			{
				if (stageSet.Group != lastGroup)
				{	spawnerNumber = 1;
					lastGroup = stageSet.Group; }
				LoadSpawner(stageSet, routeTransform, spawnerNumber);
				++spawnerNumber;
			}
			else if (stageSet.SpawnerType == eScenarioSpawner.TriggerMonster)
			{
				if (stageSet.Group != lastTriggerGroup)
				{	triggerSpawnerNumber = 1;
					lastTriggerGroup = stageSet.Group; }
				LoadTriggerSpawner(stageSet, routeTransform, triggerSpawnerNumber);
				++triggerSpawnerNumber;
			}
			else if (stageSet.SpawnerType == eScenarioSpawner.TreasureBox)
			{
				// Treasure box rows configure nothing, but they use up a number. With groups 1, 1,
				// 1 ordered monster, box, monster, the second monster uses spawner 3.
				++spawnerNumber;
			}
		}

		string	obstacleName = GetObstacleName();
		Transform	obstacleTransform	= NHCommonUtils.FindTransformRecursively(routeTransform, obstacleName);
		if (obstacleTransform != null)
		{
			obstacleRoot = obstacleTransform.gameObject;

			//- show obstacles
			for (int idx1 = 0, cnt1 = obstacleTransform.childCount; idx1 < cnt1; ++idx1)
			{
				Transform	t	= obstacleTransform.GetChild(idx1);
				t.gameObject.SetActive(true);
			}
		}
	}


	/// <summary>
	/// Finds the group node by name, then the numbered spawner inside it. If the node, the spawner
	/// or the component is missing, the row is skipped without notice; otherwise the row's stats
	/// and a new object ID are copied in.
	/// </summary>
	void	LoadSpawner(DataPVEStageSet data, Transform routeTransform, int spawnerNumber)
	{
		string	groupName	= GetSpawnerGroupName(data.Group);
		Transform	groupTransform	= NHCommonUtils.FindTransformRecursively(routeTransform, groupName);
		if (groupTransform != null)
		{
			string	spawnerName	= GetSpawnerName(spawnerNumber);
			Transform	spawnerTransform	= NHCommonUtils.FindTransformRecursively(groupTransform, spawnerName);
			if (spawnerTransform != null)
			{
				NHScenarioSpawner	spawner	= spawnerTransform.GetComponent<NHScenarioSpawner>();
				if (spawner != null)
				{
					spawner.actID		= data.PVEID;
					spawner.floor		= data.Floor;
					spawner.group		= data.Group;
					spawner.spawnerType	= data.SpawnerType;
					spawner.characterID	= data.CharacterID;
					spawner.level		= data.Level;

					// Any non-zero Boss value marks this as a boss spawner, which FindBossSpawner
					// relies on.
					spawner.boss		= (data.Boss == 0)		? false : true;
					spawner.scale		= data.Scale;
					spawner.hp			= data.HP;
					spawner.atk			= data.Atk;
					spawner.def			= data.Def;
					spawner.cri			= data.Cri;

					spawner.AnObjectID	= ZenriMexMgr.GenADOID();

					spawner.bossHPBarCount = data.BossHPBarCount;		// NHBossHPBar

					// LoadStageSet calls this only for Monster rows, so every configured spawner
					// joins the list.
					if (spawner.spawnerType == eScenarioSpawner.Monster)
						spawners.Add(spawner);
				}
			}
		}
	}


	/// <summary>
	/// The same lookup and copy as LoadSpawner, but it searches under the trigger group name and
	/// adds every spawner it configures.
	/// </summary>
	void	LoadTriggerSpawner(DataPVEStageSet data, Transform routeTransform, int spawnerNumber)
	{
		string	groupName	= GetTriggerSpawnerGroupName(data.Group);
		Transform	groupTransform	= NHCommonUtils.FindTransformRecursively(routeTransform, groupName);
		if (groupTransform != null)
		{
			string	spawnerName	= GetSpawnerName(spawnerNumber);
			Transform	spawnerTransform	= NHCommonUtils.FindTransformRecursively(groupTransform, spawnerName);
			if (spawnerTransform != null)
			{
				NHScenarioTriggerSpawner	spawner	= spawnerTransform.GetComponent<NHScenarioTriggerSpawner>();
				if (spawner != null)
				{
					spawner.actID		= data.PVEID;
					spawner.floor		= data.Floor;
					spawner.group		= data.Group;
					spawner.spawnerType	= data.SpawnerType;
					spawner.characterID	= data.CharacterID;
					spawner.level		= data.Level;

					spawner.boss		= (data.Boss == 0)		? false : true;
					spawner.scale		= data.Scale;
					spawner.hp			= data.HP;
					spawner.atk			= data.Atk;
					spawner.def			= data.Def;
					spawner.cri			= data.Cri;

					spawner.AnObjectID	= ZenriMexMgr.GenADOID();

					triggerSpawners.Add(spawner);
				}
			}
		}
	}


	/// <summary>
	/// Spawns one actor per configured spawner. Trigger spawners spawn too, and then have their own
	/// game object deactivated.
	/// </summary>
	void	SpawnActors()
	{
		//- spawners spawn monsters
		int		spawnerCnt	= spawners.Count;
		Actor	actor = null;
		for (int idx = 0; idx < spawnerCnt; ++idx)
		{
			NHScenarioSpawner	spawner = spawners[idx];
            actor = spawner.Spawn();
		}

		int		triggerSpawnerCnt	= triggerSpawners.Count;
		for (int idx = 0; idx < triggerSpawnerCnt; ++idx)
		{
			NHScenarioTriggerSpawner	spawner = triggerSpawners[idx];
			actor = spawner.Spawn();
			spawner.gameObject.SetActive(false);
		}
	}


	protected override void	OnActorDeath(Actor victim)
	{
		if (isGameEnd == true)
			return;

		//- add deaded ids
		Npc	monster = victim as Npc;
		int	victimID = 0;
		if (monster != null)
		{
			victimID = monster.monsterID;
			deathMonsterIDs.Add(victimID);
		}

		///// check game end /////
		//- check if actor is exist
		int	spawnerCnt	= spawners.Count;
		int	existCnt	= 0;
		for (int idx = 0; idx < spawnerCnt; ++idx)
		{
			NHScenarioSpawner	spawner = spawners[idx];
			if (spawner.LastSpawnedActor == null || spawner.LastSpawnedActor.CurStateID == eActorStateID.Die)
				continue;

			++existCnt;
		}

		//- check if trigger actor is exist
		int	triggerSpawnerCnt	= triggerSpawners.Count;
		for (int idx = 0; idx < triggerSpawnerCnt; ++idx)
		{
			NHScenarioTriggerSpawner	spawner = triggerSpawners[idx];
			if (spawner.LastSpawnedActor == null || spawner.LastSpawnedActor.CurStateID == eActorStateID.Die)
				continue;

			++existCnt;
		}

		// A boss death is checked first, then a PC death; the portal opens only when neither
		// applies, nothing is left alive and no boss has died.
		if (victim.actorType == eActorType.Boss)
		{
			ChangeState("BossDeath", victim);
			// The clear time is taken at the moment the boss dies, not when the result request is
			// sent.
			SetClearTime();

			killedBossID = victimID;
			KillAllEnemy();
		}
		else if (victim.actorType == eActorType.PC)
		{
			PlayerDeath();
		}
		else if (existCnt == 0 && killedBossID == 0)
		{
			portal.enabled = true;
		}
	}


	/// <summary>
	/// Stops the character and its summon, advances floor, then fades out and loads the scene for
	/// the new floor; OnLevelWasLoaded continues the setup.
	/// </summary>
	void	ChangeNextLevel()
	{
		character.SetFinalTargetExisted(false);
		character.ChangeState(eActorStateID.Idle); // 캐릭터를 idle로 만든다
		if (character.m_LiveSummon != null)
			character.m_LiveSummon.ChangeState(eActorStateID.Idle);

		//- fade out and level load transaction ---
		++floor;

		// Floor is incremented first, so this reads the scene of the floor being entered.
		DataFloor	dataFloor	= dataPve.GetDataFloor(floor);
		string	sceneName	= dataFloor.SceneName;
		NHLevelTransaction.FadeOut_And_LoadLevel(sceneName);

		// LevelLoad has no behaviour of its own; it only leaves GameInProgress, which clears
		// isGameProgress.
		ChangeState("LevelLoad");
	}


	///////////////////////////////////////////
	//- find boss spawner
	///////////////////////////////////////////
	NHScenarioSpawner	FindBossSpawner()
	{
		// Returns the first boss-flagged spawner in list order, or null when the floor has none.
		NHScenarioSpawner	findBossSpawner	= null;
		for (int idx = 0, cnt = spawners.Count; idx < cnt; ++idx)
		{
			if (spawners[idx].boss == true)
			{
				findBossSpawner = spawners[idx];
				break;
			}
		}

		return findBossSpawner;
	}


	///////////////////////////////////////////
	//- PveTime

	///////////////////////////////////////////
	void	StartPveTime()
	{
		timeOverLimit = dataPve.ClearTime;
		initTime = ServerTime.Now;

		// The timer is started by name and runs until the object is destroyed or its coroutines
		// are stopped.
		StartCoroutine("CheckProgressTime");
	}

	///////////////////////////////////////////
	void	SetCurrentTime()
	{
		// Elapsed time uses the server clock, so time spent across scene loads still counts.
		progressTime = (ServerTime.Now - initTime).TotalSeconds;
		
	}

	///////////////////////////////////////////
	void	SetClearTime()
	{
		SetCurrentTime();
		// Converts seconds to milliseconds; for example, 83.25 s becomes 83250.
		clearTime = progressTime * 1000.0;		// ms
	}

	///////////////////////////////////////////
	IEnumerator	CheckProgressTime()
	{
		while (true)
		{
			SetCurrentTime();

			pveGameHUD.UpdatePveTime((float)progressTime, (float)timeOverLimit);
			// The HUD is refreshed about ten times per second.
			yield return new WaitForSeconds(0.1f);
		}
	}



	///////////////////////////////////////////
	///////////////////////////////////////////
	///////////////////////////////////////////
	void	PlayerDeath()
	{
		// A death is ignored while a revive is pending, and also once the boss is dead.
		if (waitResurrection == true)
			return;

		if (killedBossID != 0)
			return;
			
		// The count is incremented and then clamped. The first death gives 1 and index 0; the
		// fourth death stays at 3 and uses index 2.
		pcDeathCount = Math.Min(++pcDeathCount, maxResurrection);
		waitResurrection = true;

		int ResurrectionTimeIndex = pcDeathCount - 1;
		// Integer division truncates the table value, so 5500 ms becomes 5 s.
		int ResurrectionTime = TableBalance.PveResurrectionTime(ResurrectionTimeIndex) / 1000;		// ms s단위로 전환
		NHPopup_InGamePveResurrection.ShowPopup(ResurrectionTime);
	}

	///////////////////////////////////////////
	void	DoAutoResurrection()
	{
		// Passes the clamped death count, so the revive can depend on how many deaths there have
		// been.
		character.ResurrectionPve(pcDeathCount);
		waitResurrection = false;
	}



	///////////////////////////////////////////
	///////////////////////////////////////////
	///////////////////////////////////////////
	protected override void	EndGame(eGameEnd type)
	{
		// The base handler runs first. Abort goes directly to town; Victory and the other end
		// types enter GameOver with that type.
		base.EndGame(type);
		if (type == eGameEnd.Abort)
		{
			OnResultGoToTown(eResultGoToTown.Town);
		}
		else
		{
			ChangeState("GameOver", type);
		}
	}

	void	OnResultGoToTown(eResultGoToTown type)
	{
		// Ensures only one town-entry request is sent, even if both the pause menu and the result
		// popup ask for it.
		if (resultTownEntered == true)
			return;

        NHScene_TownUI.eStartLocation	startLocation = NHScene_TownUI.eStartLocation.PveGameDungeionView;
        int extra = 0;

		// The start location must be set before the town entry request, so the town opens on the
		// dungeon view.
		NHScene_TownUI.SetTownStartLocation (startLocation, extra);

		ArdorServerCaller.Instance.C2S_EnterTown (eTownType.Normal);
		resultTownEntered = true;

		StartCoroutine(InitializingResultTownEntered());
	}

	///////////////////////////////////////////
	///////////////////////////////////////////
	///////////////////////////////////////////
	NHPveResultInfo		FillResultInfo(NHAsyncServerCaller.Params_S2C_PVEGameReward gameReward)
	{
		//- make ResultInfo for Popup
		User			user	= ArdorServer.MyUser;
		SummonsDeck		summonDeck	= user.MainDeck;

		NHPveResultInfo	result = new NHPveResultInfo();

		// Level and exp are read from the user when the reward arrives; they are compared with the
		// values captured in ResetGame.
		int		currCharacterLevel	= user.Level;
		int		currCharacterExp	= user.Exp;
		result.owner			= character;
		result.guildName		= string.Empty;
		result.characterLevel	= currCharacterLevel;
		result.characterName	= user.Name;

		if (currCharacterLevel < 70)
		{
			float	pastExp	= (float)TableData<TableUserLevel,DataUserLevel>.Instance.GetLevelExp(currCharacterLevel);
			float	nextExp	= (float)TableData<TableUserLevel,DataUserLevel>.Instance.GetLevelExp(currCharacterLevel + 1);

			// For example, thresholds of 1000 and 1500 with 1250 exp give a rate of 0.5.
			float	currLevel	= ((float)currCharacterExp - pastExp) / (nextExp - pastExp);
			result.characterExpRate = currLevel;
		}
		else
		{
			result.characterExpRate = 0.0f;
		}

		if (result.characterLevel != characterLevel)
			result.characterLevelUp = true;
		else
			result.characterLevelUp = false;

		// The exp shown is the total of every AddExps entry.
		result.acquiredExp		= gameReward.AddExps.Sum();

		//- summons
		for (int idx = 0; idx < result.summonInfos.Length; ++idx)
		{
			result.summonInfos[idx] = new NHResultSummonInfo();
		}

		// Index idx ties SummonsOIDs, Exps and summonInfos together; a summon that is not found in
		// the deck leaves its default entry.
		for (int idx = 0; idx < gameReward.SummonsOIDs.Length; ++idx)
		{
			byte			summonSlot	= summonDeck.GetSummonSlot(gameReward.SummonsOIDs[idx]);
			Summons			summons		= summonDeck.GetSummons(summonSlot);
			if (summons != null)
			{
				int		summonFullLv	= summons.FullLv;
				int		summonCurrLevel	= Math.Min(summons.Level, summonFullLv);
				// The new level comes from the summon's total exp through CaclLevel. Both the new
				// and the old level are capped at FullLv, so a capped summon does not report a
				// level-up.
				int		summonLevel		= Math.Min(TableData<TableUserLevel,DataUserLevel>.Instance.CaclLevel(gameReward.Exps[idx]), summonFullLv);
				int		summonMaxExp	= summons.tableData.GetMaxExp();
				float	summonExpRate	= 0.0f;
				// Below full level, the rate uses the same threshold formula as the character's;
				// at full level it stays 0.
				if (summonLevel < summonFullLv)
				{
					float	summonExp	= (float)gameReward.Exps[idx];
					float	pastExp		= (float)TableData<TableUserLevel,DataUserLevel>.Instance.GetLevelExp(summonLevel);
					float	nextExp		= (float)TableData<TableUserLevel,DataUserLevel>.Instance.GetLevelExp(summonLevel + 1);
					summonExpRate = (summonExp - pastExp) / (nextExp - pastExp);
				}

				result.summonInfos[idx].summonID	= summons.KindID;
				result.summonInfos[idx].level		= summonLevel;
				result.summonInfos[idx].expRate		= summonExpRate;
				if (summonCurrLevel != summonLevel)
				{	result.summonInfos[idx].levelUp = true;	}
			}
		}

		//- rewards
		for (int idx = 0; idx < result.rewardInfos.Length; ++idx)
		{
			result.rewardInfos[idx] = new NHResultRewardInfo();
		}

		// RewardTypes, RewardVlus and RewardCounts are parallel arrays read at the same index.
		for (int idx = 0; idx < gameReward.RewardTypes.Length; ++idx)
		{
			result.rewardInfos[idx].type = (eRewardType)gameReward.RewardTypes[idx];
			result.rewardInfos[idx].id = gameReward.RewardVlus[idx];
			result.rewardInfos[idx].count = gameReward.RewardCounts[idx];
			result.rewardInfos[idx].eventReward = false;
		}

		result.prevRanking = gameReward.PrevRanking;
		result.currRanking = gameReward.CurrRanking;
		result.clearTime = gameReward.ClearTime;

		return result;
	}


	#region state
	///////////////////////////////////////////
	protected class BaseState : NHActorStateMachine.NHActorState
	{
		/// <summary>
		/// Gives the states typed access to the game that owns the state machine.
		/// </summary>
		protected NHPVEGame		Owner { get { return base.Owner as NHPVEGame; } }
	}

	///////////////////////////////////////////
	protected class GameInProgress : BaseState
	{
		public override void BeginState(object arg1, object arg2)
		{
			// isGameProgress is true only while this state is active.
			Owner.isGameProgress = true;
		}

		public override void EndState()
		{
			Owner.isGameProgress = false;
		}
	}

	///////////////////////////////////////////
	protected class LevelLoad : BaseState
	{}

	///////////////////////////////////////////
	protected class BossIntro : BaseState
	{
		Npc		boss;

		//------------------------------------
		public override void	BeginState(object arg1, object arg2)
		{
			base.BeginState(arg1, arg2);
			// arg1 must be the boss Npc passed by InitLevel.
			boss = (Npc)arg1;

			//- if chat popup is removed at a boss scene ---
			NHPopup_Chat.Hide(true);
		}

		//------------------------------------
		public override IEnumerator	Coroutine()
		{
			NHLevelTransaction.FadeIn(null);
			// Fades in first, then waits for the boss intro to finish before play resumes.
			yield return	StartCoroutine(Owner.PlayingBossIntro(boss));

			ChangeState("GameInProgress");
		}
	}

	///////////////////////////////////////////
	protected class BossDeath : BaseState
	{
		Npc		boss;
		//------------------------------------
		public override void	BeginState(object arg1, object arg2)
		{
			base.BeginState(arg1, arg2);
			boss = (Npc)arg1;
		}

		//------------------------------------
		public override IEnumerator	Coroutine()
		{
			// After the boss death sequence completes, the game ends as a victory, which enters
			// GameOver.
			yield return	StartCoroutine(Owner.PlayingBossDeath(boss));

			Owner.EndGame(eGameEnd.Victory);
		}
	}

	///////////////////////////////////////////
	protected class GameOver : BaseState
	{
		bool					tempRewardReceived = false;
		NHPveResultInfo			resultInfo = null;

		//------------------------------------
		public override void	BeginState(object arg1, object arg2)
		{
			//- Close the chat popup
			NHPopup_Chat.Hide(true);

			//- character state
			Owner.character.SetFinalTargetExisted(false);
			// The character stops moving toward the portal and goes idle before the result
			// sequence.
			Owner.character.ChangeState(eActorStateID.Idle);

            Owner.character.RemoveActiveBuff(); // pve/pvp 결과창 진입시 버프 제거 처리
		}

		//------------------------------------
		public override IEnumerator	Coroutine()
		{
			// Waits one frame before sending anything.
			yield return	null;

			// In local mode no request is sent and no popup is shown.
			if (Owner.localGameMode == true)
			{
			}
			else
			{
				// The values are captured once, so every retry sends the same payload.
				int		killedBossID	= Owner.killedBossID;
				int[]	deathMonsterIDs	= Owner.deathMonsterIDs.ToArray();
				double	clearTime		= Owner.clearTime;
				int		atk				= Owner.character.ATK;
				int		def				= Owner.character.DEF;
				int		hp				= Owner.character.HP;
				int		cri				= Owner.character.Cri;

				NHAsyncServerCaller.Params_S2C_PVEGameReward	gameReward = null;

				// Sends the result request and waits until a _S2C_PVEGameReward packet arrives,
				// letting other packets pass by. If no result was built, it waits one second and
				// sends the request again.
				while (true)
				{
					yield return	NHNet.Request("C2S_GameReusltReq", new object[]
					{	killedBossID, deathMonsterIDs, clearTime, atk, def, hp, (short)cri })
					.OnReceived((ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
					{	switch (SRFCID)
						{	case S2CMethodPacketID._S2C_PVEGameReward:
							{	gameReward = parameters as NHAsyncServerCaller.Params_S2C_PVEGameReward;
								resultInfo = Owner.FillResultInfo(gameReward);
								tempRewardReceived = true;	}
							return	NHNet.eWait.Stop;	}
							return	NHNet.eWait.Continue;
					});

					if (resultInfo != null)
						break;
					yield return	new WaitForSeconds(1.0f);
				}

				// Pauses for one second after the reward, then opens the preloaded result popup.
				yield return	new WaitForSeconds(1.0f);

				//- show popup
				NHGUIPopup<NHPopup_ResultPveGame>.Show(resultInfo);
			}
		}
	}
	#endregion
};

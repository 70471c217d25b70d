/*
 * Runs one scenario stage from setup to the result screen. Init finds the stage row, either from
 * the server-selected stage ID or, in local mode, from the given difficulty, region and act, and
 * caches that act's stage-set rows. ResetGame creates the hero and then calls InitLevel. InitLevel
 * builds the current floor: it binds that floor's rows to spawners found under the route, spawns
 * actors, scans pathfinding and picks a state. Subscribed game messages drive the rest: the portal
 * loads the next floor's scene, OnLevelWasLoaded rebuilds it, and pause, boss death and result
 * choices end the game. Nested states are chosen by name through ChangeState and reach this game
 * through Owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZenriMex;

public class NHScenarioGame : NHBaseScenarioGame
{
    /// <summary>
    /// Read only in local mode: ResetGame turns it into a friend entry on the mock user when id is
    /// nonzero and both level and skillLevel are positive.
    /// </summary>
    public NHGameController.SummonSkillInfo friendSummonSkill;

	/// <summary>
	/// Row for the current stageID, set in Init; floors, stage name, region and next stage are all
	/// read from it.
	/// </summary>
	protected DataScenarioGame dataScenarioGame;
	/// <summary>
	/// Every stage-set row of the act, across all floors; LoadStageSet keeps only the rows whose
	/// Floor matches the current floor.
	/// </summary>
	protected List<DataScenarioGameStageSet> stageSets;
	protected NHScenarioHUD scenarioHUD;
	/// <summary>
	/// Set by ResetGame when a play-with or recommend friend is found; OnCharacterInitialized then
	/// uses it with friendName to set up the friend summon skill on the HUD.
	/// </summary>
	protected bool playWithFriend = false;
	protected string friendName = string.Empty;

    /// <summary>
    /// Handles the four messages subscribed in Awake and returns true for them; any other message
    /// falls through to the base. For ResultGoToTown, arg1 holds the player's choice as a boxed
    /// int, which is unboxed and then cast to the enum.
    /// </summary>
    public override bool GameMessageProc(eGameMessage messageType, System.Object arg1, System.Object arg2)
    {
        switch (messageType)
        {
        case eGameMessage.ActorDeath:
            {
                sGMActorDeath data = (sGMActorDeath)arg1;
                this.OnActorDeath(data.victim);
            }
            return true;
        case eGameMessage.ScenarioPortalTriggerEntered:
            this.ChangeNextLevel();
            return true;
        case eGameMessage.PauseGoToTown:
            this.EndGame(eGameEnd.Abort);
            return true;
        case eGameMessage.ResultGoToTown:
            {
                eResultGoToTown result = (eResultGoToTown)(int)arg1;
                OnResultGoToTown(result);
            }
            return true;
        }

        return base.GameMessageProc(messageType, arg1, arg2);
    }

	protected override void Awake()
	{
		// When a controller instance already exists, this object destroys itself before base.Awake
		// and before subscribing, so only the existing game receives the messages.
		if (NHGameController.instance != null) {
			DestroyImmediate(gameObject);
			return;
		}
		base.Awake();

		if (NHMessageObjectManager.Instance != null) {
			NHMessageObjectManager instance = NHMessageObjectManager.Instance;
			instance.SubscribeToMessage(eGameMessage.ActorDeath, this);
			instance.SubscribeToMessage(eGameMessage.ScenarioPortalTriggerEntered, this);
			instance.SubscribeToMessage(eGameMessage.PauseGoToTown, this);
			instance.SubscribeToMessage(eGameMessage.ResultGoToTown, this);
		}
	}

	/// <summary>
	/// Init has two paths. A nonzero ZenriMexMgr.StageID means a server-selected stage: the row's
	/// difficulty, region and act replace the parameters, and the hero kind and costume come from
	/// the user's PVE deck. A StageID of 0 means local mode: the row is found from the given values
	/// and its ID becomes stageID. The reassigned parameters only affect the stage-set lookup,
	/// because base.Init has already run with the original values.
	/// </summary>
	public override void Init(ZenriMex.eGameDifficultyType difficultyType, int regionID, int actID)
	{
		base.Init(difficultyType, regionID, actID);
		this.stageID = ZenriMexMgr.StageID;

		if (stageID != 0) {
			dataScenarioGame = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(stageID);
			difficultyType = dataScenarioGame.Difficulty;
			regionID = dataScenarioGame.RegionID;
			actID = dataScenarioGame.ActID;

			ZenriMex.UserStatInfo info = ZenriMex.ArdorServer.MyUser.ToCharacterStatInfo(ZenriMex.eDeckType.PVE);
			this.characterKindType = (eCharacterKind)info.m_KindID;
			this.costumeID = ZenriMex.ArdorServer.MyUser.MainCharacter.costumeID;
			localGameMode = false;
		} else {
			dataScenarioGame = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(difficultyType, regionID, actID);
			stageID = dataScenarioGame.ID;
			localGameMode = true;
		}
		stageSets = TableData<TableScenarioGameStageSet, DataScenarioGameStageSet>.Instance.Finds(difficultyType, regionID, actID);

		// Resolves the route of the current floor; ResetGame reads routeID to find the hero's
		// start point.
		DataFloor dataFloor = dataScenarioGame.GetDataFloor(floor);
		routeID = dataFloor.RouteID;

		// The as cast leaves scenarioHUD null when the HUD is not an NHScenarioHUD.
		scenarioHUD = this.gameHUD as NHScenarioHUD;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Unity calls this after each scene load. Once the game has ended, it clears the play-with
	/// friend (OID 0) and destroys this object. Otherwise, from floor 2 on, the scene loaded by
	/// ChangeNextLevel is built by InitLevel and faded in, unless a PlayMaker event is playing.
	/// Floor 1 is built by ResetGame instead.
	/// </summary>
	void OnLevelWasLoaded(int level)
    {
		if (isGameEnd) {
			ZenriMex.ArdorServer.MyUser.friendlist.SetPlayWithFriend(0);
			Destroy(this.gameObject);
			return;
		}

		if (floor > 1) {
			this.InitLevel();
            if (!NHEventManager.Instance.IsPlayPlayMaker)
            {
                NHLevelTransaction.FadeIn();
            }
		}
	}

	protected override void ResetGame()
	{
		base.ResetGame();

		Transform start = this.GetStartPoint(routeID);
		this.characterTeamIDType = ZenriMex.eTeamID.Blue;
		var user = ZenriMex.ArdorServer.MyUser;

		// In local mode with a mock user, this writes the hero kind, the experience for
		// characterLevel, the summons and an optional friend into the mock user. The
		// ToCharacterStatInfo call below then builds the hero from that data.
		if (localGameMode) {
			var mockUser = user as ZenriMex.UserMock;
			if (mockUser != null) {
				mockUser.SetMainCharacter(characterKindType);
				int exp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(characterLevel);
				mockUser.SetExp(exp);
				// The array index, cast to byte, is the deck slot. Entries whose level or
				// skillLevel is zero or less are skipped, so those slots stay unequipped.
				for (int i = 0; i < summonSkills.Length; i++) {
					NHGameController.SummonSkillInfo info = summonSkills[i];
					if (info.level <= 0 || info.skillLevel <= 0)
						continue;
					mockUser.EquipSummons((byte)i, info.id, info.level, info.skillLevel, ZenriMex.eDeckType.PVE);
				}

				// Adds a friend entry with OID 1 and state 3, using the configured summon, and
				// selects it as the play-with friend so that the lookup further down finds it.
				if (friendSummonSkill.id != 0 && friendSummonSkill.level > 0 && friendSummonSkill.skillLevel > 0) {
					const ulong dummyOID = 1;
					const string dummyName = "나인";
					ZenriMex.BaseFriendInfo baseInfo = new ZenriMex.BaseFriendInfo();
					baseInfo.m_FriendOID = dummyOID;
					baseInfo.m_State = 3;
					baseInfo.m_Name = dummyName;
					baseInfo.m_SummonsID = friendSummonSkill.id;
					// The subtracted value is 10 × 24 × 60 × 60 × 10,000,000, which is ten days in
					// 100-nanosecond DateTime ticks. The play-with, point-send and login times are
					// therefore all set ten days in the past.
					baseInfo.m_PlayWithTimeTick = ZenriMex.ServerTime.Now.Ticks - 10 * 24 * 60 * 60 * 10000000L;
					baseInfo.m_SendFPointTimeTick = baseInfo.m_PlayWithTimeTick;
					baseInfo.m_LoginTimeTick = baseInfo.m_PlayWithTimeTick;
					mockUser.friendlist.AddFrined(baseInfo);
					mockUser.friendlist.SetPlayWithFriend(dummyOID);
				}
			}
        }

		// The hero spawns at the route's start point on the Blue team and is parented under this
		// object. Input stays off until StartGame has finished waiting for events.
		this.character = NHCharacterManager.Instance.CreateCharacter(ZenriMex.ArdorServer.MyUser.ToCharacterStatInfo(ZenriMex.eDeckType.PVE), ZenriMexMgr.GenADOID(), start.position, ZenriMex.ZenriMexMgr.MyPlayerID, ZenriMex.eTeamID.Blue, false);
		// Recorded before play; FillResultInfo compares the level after the reward with this value
		// to flag a level-up.
		this.characterLevel = user.Level;
		if (this.character != null) {
			this.character.myTransform.parent = this.transform;
			this.character.InputEnabled = false;
        }

		// The play-with OID is looked up first in the friend list and then among recommend
		// friends. A recommend friend also causes the add-friend popup to be preloaded.
		ulong friendOID = user.friendlist.playWithFriendOID;
		ZenriMex.Friend friend = user.friendlist.GetFriend(friendOID);
		if (friend == null) {
			friend = user.friendlist.GetRecommendFriend(friendOID);
		}

		if (friend != null) {
			this.playWithFriend = true;
			this.friendName = friend.m_Name;

			if (friend is ZenriMex.RecommendFriend) {
                NHMonoSingleton<NHGUIManager>.Instance.Preload(NHGUIPopup<NHPopup_AddFriend>.PopupName);
			}
		}

        this.InitLevel();

        // Both result popups are preloaded, so GameOver can show either one for victory or defeat.
        NHMonoSingleton<NHGUIManager>.Instance.Preload(NHGUIPopup<NHPopup_ResultScenarioGame>.PopupName);
        NHMonoSingleton<NHGUIManager>.Instance.Preload(NHGUIPopup<NHPopup_ResultFailScenarioGame>.PopupName);
	}

	/// <summary>
	/// Runs the base start first. It then triggers the EnterScenarioGame event and polls once per
	/// frame while the event manager asks for waiting. Only after that does it enable input, apply
	/// the saved auto mode, enter GameInProgress and show the stage name.
	/// </summary>
	protected override IEnumerator StartGame()
	{
		yield return StartCoroutine(base.StartGame());

		NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.EnterScenarioGame);
		while (NHEventManager.Instance.WaitingNeeded) {
			yield return null;
		}

		if (this.character != null) {
			this.character.InputEnabled = true;
		}

		SetAutoModeType(GlobalData.Instance.m_Auto);
		ChangeState("GameInProgress");

        string stageName = dataScenarioGame.GetStageName();
		scenarioHUD.InitStageName(stageName);
		scenarioHUD.ShowStageIntro(stageName);
	}

    /// <summary>
    /// Builds the floor named by floor, on the first load and after each floor scene load. The
    /// order matters. LoadStageSet binds the spawners before SpawnActors uses them, and it also
    /// sets obstacleRoot, which InitBackground reads. The A* scan runs after spawning, props and
    /// background so the graph reflects the built floor.
    /// </summary>
    private void InitLevel()
    {
        DataFloor dataFloor = dataScenarioGame.GetDataFloor(floor);
        this.routeID = dataFloor.RouteID;

        Transform start = this.GetStartPoint(routeID);
        this.character.SetPosition(start.position);

		// The portal found here is also the hero's final target below.
		portal = GetPortal(routeID);
		portal.enabled = false;

		InitRoute(routeID);
		LoadStageSet(routeID);
        this.SpawnActors();
        // The floor's monsters are out; the hero's start state (CharInitState) waits for this.
        ZenriMexMgr.MonsterGenComplete(true);
        InitProp();

		InitBackground(obstacleRoot);

		AstarPath.active.Scan();

		// Points the hero at the portal; ChangeNextLevel clears this target when the portal is
		// entered.
		this.character.SetFinalTargetExisted(true);
		this.character.SetFinalTargetPosition(portal.transform.position);
		this.character.ChangeState(eActorStateID.Idle);

		InitLiveSummon(start, floor);

		// On a floor with a boss spawner, the boss HP bar is set up from the spawner's last
		// spawned actor and bossHPBarCount. BossIntro then starts with that boss. Without a boss,
		// floors above 1 go straight to GameInProgress, while floor 1 leaves the state change to
		// StartGame.
		NHScenarioSpawner spawner = FindBossSpawner();
		if (spawner != null) {
			gameHUD.InitBossHP((Npc)spawner.LastSpawnedActor, spawner.bossHPBarCount);
			gameHUD.ShowBossHPBar();
			Npc boss = (Npc)spawner.LastSpawnedActor;
			ChangeState("BossIntro", boss);
			// Turns the hero toward the boss: with the boss at (0,0,10) and the hero at the
			// origin, pos is (0,0,10) and LookRotation gives the identity rotation.
			Vector3 pos = boss.myTransform.position - character.myTransform.position;
			Quaternion destRot = Quaternion.LookRotation(pos);
			character.SetRotation(destRot);
        }
		else if (floor > 1) {
			ChangeState("GameInProgress");
		}
    }

    protected override void OnCharacterInitialized()
    {
        base.OnCharacterInitialized();

		// Only set up when ResetGame found a play-with or recommend friend.
		if (playWithFriend) {
			scenarioHUD.InitFriendSummonSkill(character, character.MySkillMgr, friendName);
		}
    }
	
	/// <summary>
	/// Clears all three spawner lists, then walks the rows of the current floor. Monster and
	/// TreasureBox rows each take the next unused spawner of their group. TriggerMonster rows are
	/// matched by a running number that restarts at 1 whenever the group changes from the previous
	/// trigger row. For example, trigger rows in groups 1,1,2,2,2 get numbers 1,2,1,2,3, and groups
	/// 1,2,1 get 1,1,1.
	/// </summary>
	private void LoadStageSet(int routeID)
    {
		int count = stageSets.Count;
		Transform routeTransform = GetRouteTransform(routeID);

		int spawnerNumber = 1;	// 발판별로 1부터 리셋시켜줘야함
		int prevGroup = 1;
		spawners.Clear();
		triggerSpawners.Clear();
		treasureBoxSpawners.Clear();
		for (int i = 0; i < count; ++i) {
			DataScenarioGameStageSet data = this.stageSets[i];
			if (data.Floor != floor)
				continue;

            if (data.SpawnerType == eScenarioSpawner.Monster || data.SpawnerType == eScenarioSpawner.TreasureBox) {
				LoadSpawner(data, routeTransform);
			} else if (data.SpawnerType == eScenarioSpawner.TriggerMonster) {
				if (data.Group != prevGroup) {
					spawnerNumber = 1;
					prevGroup = data.Group;
				}
				LoadTriggerSpawner(data, routeTransform, spawnerNumber);
				++spawnerNumber;
			}
		}

		// If the named obstacle object exists under the route, its children are reactivated and it
		// becomes obstacleRoot for InitBackground; if it is not found, obstacleRoot is left
		// unchanged.
		string obstacleName = GetObstacleName();
		Transform foundTransform = NHCommonUtils.FindTransformRecursively(routeTransform, obstacleName);
		if (foundTransform != null) {
			obstacleRoot = foundTransform.gameObject;

			int count2 = foundTransform.childCount;
			for (int i = 0; i < count2; ++i) {
				Transform child = foundTransform.GetChild(i);
				child.gameObject.SetActive(true);
			}
		}
    }

	/// <summary>
	/// Takes the first child spawner in the group whose type matches the row and that is not yet in
	/// its list. Successive rows of the same group therefore fill spawners in child order. A
	/// missing group, or a group with no unused spawner of that type, skips the row.
	/// </summary>
	private void LoadSpawner(DataScenarioGameStageSet data, Transform routeTransform)
	{
		string groupName = GetSpawnerGroupName(data.Group);
		Transform groupTransform = NHCommonUtils.FindTransformRecursively(routeTransform, groupName);
		if (groupTransform == null) {
			return;
		}

		NHScenarioSpawner spawner = null;
		int count2 = groupTransform.childCount;
		for (int k = 0; k < count2; ++k) {
			Transform child = groupTransform.GetChild(k);
			if (child != null) {
				NHScenarioSpawner tempSpawner = child.GetComponent<NHScenarioSpawner>();
				if (tempSpawner != null && tempSpawner.spawnerType == data.SpawnerType) {
                    if (tempSpawner.spawnerType == eScenarioSpawner.Monster) {
                        if (!spawners.Contains(tempSpawner)) {
							spawner = tempSpawner;
							break;
						}
					} else if (tempSpawner.spawnerType == eScenarioSpawner.TreasureBox) {
						if (!treasureBoxSpawners.Contains(tempSpawner)) {
							spawner = tempSpawner;
							break;
						}
					}
				}
			}
		}
		if (spawner == null) {
			return;
		}
		
		// Copies the row onto the spawner and gives it a fresh object ID.
		spawner.stageSetID = data.ID;
		spawner.difficultyType = data.Difficulty;
		spawner.regionID = data.RegionID;
		spawner.actID = data.ActID;
		spawner.floor = data.Floor;
		spawner.group = data.Group;
		spawner.spawnerType = data.SpawnerType;
		spawner.characterID = data.CharacterID;
		spawner.level = data.Level;
		// Any nonzero Boss value marks a boss, which FindBossSpawner looks for.
		spawner.boss = data.Boss == 0 ? false : true;
		spawner.scale = data.Scale;
		spawner.hp = data.HP;
		spawner.atk = data.Atk;
		spawner.def = data.Def;
		spawner.cri = data.Cri;
		spawner.bossHPBarCount = data.BossHPBarCount;
		spawner.AnObjectID = ZenriMexMgr.GenADOID();
		
		// Adding the spawner to its list makes it unavailable to the next row of the same group.
		if (spawner.spawnerType == eScenarioSpawner.Monster) {
			spawners.Add(spawner);
		} else if (spawner.spawnerType == eScenarioSpawner.TreasureBox) {
			treasureBoxSpawners.Add(spawner);
		}
	}

	/// <summary>
	/// Finds the spawner named after spawnerNumber inside the trigger group. If the group, the
	/// named object or its component is missing, the row is skipped.
	/// </summary>
	private void LoadTriggerSpawner(DataScenarioGameStageSet data, Transform routeTransform, int spawnerNumber)
	{
		string groupName = GetTriggerSpawnerGroupName(data.Group);
		Transform groupTransform = NHCommonUtils.FindTransformRecursively(routeTransform, groupName);
		if (groupTransform == null) {
			return;
		}

		string spawnerName = GetSpawnerName(spawnerNumber);
		Transform spawnerTransform = NHCommonUtils.FindTransformRecursively(groupTransform, spawnerName);
		if (spawnerTransform == null) {
			return;
		}

		NHScenarioTriggerSpawner spawner = spawnerTransform.GetComponent<NHScenarioTriggerSpawner>();
		if (spawner == null) {
			return;
		}

		spawner.difficultyType = data.Difficulty;
		spawner.regionID = data.RegionID;
		spawner.actID = data.ActID;
		spawner.floor = data.Floor;
		spawner.group = data.Group;
		spawner.spawnerType = data.SpawnerType;
		spawner.characterID = data.CharacterID;
		spawner.level = data.Level;
		spawner.boss = data.Boss == 0 ? false : true;
		spawner.scale = data.Scale;
		spawner.hp = data.HP;
		spawner.atk = data.Atk;
		spawner.def = data.Def;
		spawner.cri = data.Cri;
		spawner.AnObjectID = ZenriMexMgr.GenADOID();

		triggerSpawners.Add(spawner);
	}

	/// <summary>
	/// Spawns monsters first, then trigger spawners, deactivating each trigger spawner's object
	/// after its Spawn call, then treasure boxes. The callback runs once for each spawned boss;
	/// InitLevel passes no callback.
	/// </summary>
	private void SpawnActors(Action callbackOnBossSpawned = null)
	{
		int count = spawners.Count;
		Actor actor = null;
		for (int i = 0; i < count; ++i) {
			actor = spawners[i].Spawn();
			if (actor.actorType == ZenriMex.eActorType.Boss && callbackOnBossSpawned != null) {
				callbackOnBossSpawned();
			}
		}

		count = triggerSpawners.Count;
		for (int i = 0; i < count; ++i) {
			actor = triggerSpawners[i].Spawn();
			triggerSpawners[i].gameObject.SetActive(false);
		}

		count = treasureBoxSpawners.Count;
		for (int i = 0; i < count; ++i) {
			actor = treasureBoxSpawners[i].Spawn();
		}
	}

    /// <summary>
    /// Idles the hero and its live summon and clears the portal target. It then increments floor
    /// before the lookup so the next floor's scene is loaded; floor 1 becomes 2 and loads floor 2's
    /// SceneName. OnLevelWasLoaded sees floor greater than 1 and runs InitLevel.
    /// </summary>
    void ChangeNextLevel()
    {
		this.character.SetFinalTargetExisted(false);
		this.character.ChangeState(eActorStateID.Idle);
		if (this.character.m_LiveSummon != null) {
			this.character.m_LiveSummon.ChangeState(eActorStateID.Idle);
		}
		
		floor++;
		DataFloor dataFloor = dataScenarioGame.GetDataFloor(floor);
		string nextMapResName = dataFloor.SceneName;
		NHLevelTransaction.FadeOut_And_LoadLevel(nextMapResName);

		// LevelLoad has no behavior of its own; the game stays in it until InitLevel selects the
		// next state.
		ChangeState("LevelLoad");
	}

	/// <summary>
	/// Abort goes straight to town through OnResultGoToTown; every other end type enters GameOver,
	/// which receives the type.
	/// </summary>
	protected override void EndGame(eGameEnd type)
	{
		base.EndGame(type);

		if (type == eGameEnd.Abort) {
			OnResultGoToTown(eResultGoToTown.Town);
		}
		else {
			ChangeState("GameOver", type);
		}
	}

	/// <summary>
	/// The resultTownEntered guard allows only one town entry per game. Each choice maps to a town
	/// start location plus an id. NextStage can return before entering, when the act is the last
	/// one, has no next row or is locked. The flag then stays false, so the player can pick again.
	/// Values not listed keep WorldMap with id 0.
	/// </summary>
	void OnResultGoToTown(eResultGoToTown type)
	{
		if (resultTownEntered)
			return;

        NHScene_TownUI.eStartLocation location = NHScene_TownUI.eStartLocation.WorldMap;
		int id = 0;

		switch(type)
		{
		case eResultGoToTown.Town:
			location = NHScene_TownUI.eStartLocation.Town;
			id = 0;
			break;

		case eResultGoToTown.Normal:
			location = NHScene_TownUI.eStartLocation.ScenarioGameRegion;
			id = dataScenarioGame.RegionID;
			break;

		case eResultGoToTown.Retry:
			location = NHScene_TownUI.eStartLocation.ScenarioGameDungeonView;
			id = this.stageID;
			break;

		case eResultGoToTown.NextStage: 
			{
				// The highest act number in the table has no next stage, so a message is shown and
				// no town entry is made.
				if (dataScenarioGame.ActNo == TableData<TableScenarioGame, DataScenarioGame>.Instance.MaxActNo())
				{
					string message = TextLoader.Get(eCommon.SINARIOGAME_NOTOPEN_LASTSTAGE);
					NHGUIPopup<NHPopup_SimpleMessage>.Show(message);
					return;
				}

				DataScenarioGame nextStage = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(dataScenarioGame.NextStage);
				// -1 marks a next-stage row that could not be found; this case returns without a
				// message.
				int actNo = -1;
				if (nextStage != null)
					actNo = nextStage.ActNo;

				if (actNo == -1)
				{
					return;
				}

				// The next act counts as locked according to the cleared acts, the current
				// difficulty and the current scenario quest.
				if (ArdorServer.MyUser.clearedAct.IsOpenSceanarioAct((short)actNo, difficultyType, ArdorServer.MyUser.questMgr.CurScenarioQuest) == (byte)CLEAR_STATUS.LOCK)
				{
					string message = TextLoader.Get(eCommon.SINARIOGAME_NOTOPEN_MAINQUEST);
					NHGUIPopup<NHPopup_SimpleMessage>.Show(message);
					return;
				}

				location = NHScene_TownUI.eStartLocation.ScenarioGameDungeonView;
				id = dataScenarioGame.NextStage;
			}
			break;

		case eResultGoToTown.Shop:
			location = NHScene_TownUI.eStartLocation.ScenarioGameShopView;
			id = this.stageID;
			break;

		case eResultGoToTown.Summon:
			location = NHScene_TownUI.eStartLocation.ScenarioGameSummonView;
			id = this.stageID;
			break;

		case eResultGoToTown.Character:
			location = NHScene_TownUI.eStartLocation.ScenarioGameCharacterView;
			id = this.stageID;
			break;

		case eResultGoToTown.Item:
			location = NHScene_TownUI.eStartLocation.ScenarioGameItemView;
			id = this.stageID;
			break;
		}

		// The start location is stored before the town request is sent; the flag is set next, then
		// InitializingResultTownEntered starts.
		NHScene_TownUI.SetTownStartLocation(location, id);
		ArdorServerCaller.Instance.C2S_EnterTown(ZenriMex.eTownType.Normal);
		resultTownEntered = true;

		StartCoroutine(InitializingResultTownEntered());
	}

	/// <summary>
	/// Builds the local-mode result. Only the owner and level come from the user; the name,
	/// experience rate, gold, five summon entries and four rewards are fixed values.
	/// </summary>
	NHResultInfo FillResultInfo()
	{
		NHResultInfo info = new NHResultInfo();
		ZenriMex.User user = ArdorServer.MyUser;
		int level = user.Level;

		info.owner = this.character;
		info.guildName = "Jalratix";
		info.characterLevel = level;
		info.characterName = "하츠";
		info.characterExpRate = 0.5f;
		info.characterLevelUp = true;
		info.acquiredExp = 1000;
		info.acquiredGold = 2000;
		info.summonInfos = new NHResultSummonInfo[5];
		for (int i = 0; i < info.summonInfos.Length; ++i) {
			info.summonInfos[i] = new NHResultSummonInfo();
		}
		info.summonInfos[0].summonID = 2;
		info.summonInfos[0].level = 1;
		info.summonInfos[0].expRate = 0.5f;
		info.summonInfos[0].friendshipAcquired = false;
		info.summonInfos[0].levelUp = false;
		info.summonInfos[1].summonID = 3;
		info.summonInfos[1].level = 1;
		info.summonInfos[1].expRate = 0.5f;
		info.summonInfos[1].friendshipAcquired = false;
		info.summonInfos[1].levelUp = true;
		info.summonInfos[2].summonID = 4;
		info.summonInfos[2].level = 1;
		info.summonInfos[2].expRate = 0.5f;
		info.summonInfos[2].friendshipAcquired = true;
		info.summonInfos[2].levelUp = false;
		info.summonInfos[3].summonID = 5;
		info.summonInfos[3].level = 2;
		info.summonInfos[3].expRate = 0.5f;
		info.summonInfos[3].friendshipAcquired = false;
		info.summonInfos[3].levelUp = false;
		info.summonInfos[4].summonID = 6;
		info.summonInfos[4].level = 1;
		info.summonInfos[4].expRate = 1.0f;
		info.summonInfos[4].friendshipAcquired = false;
		info.summonInfos[4].levelUp = false;

		info.rewardInfos = new NHResultRewardInfo[4];
		for (int i = 0; i < info.rewardInfos.Length; ++i) {
			info.rewardInfos[i] = new NHResultRewardInfo();
		}

		info.rewardInfos[0].type = ZenriMex.eRewardType.Summons;
		info.rewardInfos[0].id = 2;
		info.rewardInfos[0].count = 0;
		info.rewardInfos[0].eventReward = false;
		info.rewardInfos[1].type = ZenriMex.eRewardType.Item;
		info.rewardInfos[1].id = 10101;
		info.rewardInfos[1].count = 0;
		info.rewardInfos[1].eventReward = false;
		info.rewardInfos[2].type = ZenriMex.eRewardType.StackItem;
		info.rewardInfos[2].id = 4;
		info.rewardInfos[2].count = 10;
		info.rewardInfos[2].eventReward = false;
		info.rewardInfos[3].type = ZenriMex.eRewardType.StackItem;
		info.rewardInfos[3].id = 5;
		info.rewardInfos[3].count = 20;
		info.rewardInfos[3].eventReward = true;

		return info;
	}

	/// <summary>
	/// Builds the server-mode result from the reward reply and the user's state after the reward
	/// was applied.
	/// </summary>
	NHResultInfo FillResultInfo(NHAsyncServerCaller.Params_S2C_GameReward gameReward)
	{
		ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
		ZenriMex.SummonsDeck deck = user.MainDeck;
		
		NHResultInfo info = new NHResultInfo();
		int userLevel = user.Level;
		int userExp = user.Exp;
		
		info.owner = this.character;
		info.guildName = string.Empty;
		info.characterLevel = userLevel;
		info.characterName = user.Name;

		// Below level 70, the rate is the fraction of the way through the current level. If level
		// 10 starts at 1000 exp, level 11 at 1500, and the user has 1200, the rate is
		// (1200−1000)/(1500−1000) = 0.4. At level 70 and above it is 0.
		if (userLevel < 70)
		{
			float firstExp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(userLevel);
			float lastExp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(userLevel + 1);
			float expRate = ((float)userExp - firstExp) / (lastExp - firstExp);
			info.characterExpRate = expRate;
		}
		else
		{
			info.characterExpRate = 0;
		}

		if (info.characterLevel != this.characterLevel)
		{
			info.characterLevelUp = true;
		}
		else
		{
			info.characterLevelUp = false;
		}

		// Totals of all experience and gold entries in the reply.
		info.acquiredExp = gameReward.AddExps.Sum();
		info.acquiredGold = gameReward.AddGolds.Sum();
		
		for (int i = 0; i < info.summonInfos.Length; ++i) {
			info.summonInfos[i] = new NHResultSummonInfo();
		}
		
		// Entry i of the reply's summon arrays fills summonInfos[i]. The summon is found by OID in
		// the main deck. Its level is computed from its total exp with CaclLevel and capped at
		// FullLv, and the rate uses the same fraction as above; for example, 1200 exp between 1000
		// and 1500 gives 0.4. At the cap, the rate stays 0.
		for (int i = 0; i < gameReward.SummonsOIDs.Length; ++i) {
			byte slot = deck.GetSummonSlot(gameReward.SummonsOIDs[i]);
			ZenriMex.Summons summons = deck.GetSummons(slot);
			if (summons != null) {
				int fullLevel = summons.FullLv;
				int currentLevel = System.Math.Min((int)summons.Level, fullLevel);
				int resultGettingLavel = System.Math.Min((int)TableData<TableUserLevel, DataUserLevel>.Instance.CaclLevel(gameReward.Exps[i]), fullLevel);
				int maxLevelExp = summons.tableData.GetMaxExp();
				
				float expRate = 0;
				if (resultGettingLavel < fullLevel)
				{
					float firstExp = gameReward.Exps[i];
					float lastExp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(resultGettingLavel);
					float nextExp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(resultGettingLavel + 1);
					expRate = (firstExp - lastExp) / (nextExp - lastExp);
				}
				
				info.summonInfos[i].summonID = summons.KindID;
				info.summonInfos[i].level = resultGettingLavel;
				info.summonInfos[i].expRate = expRate;
				// levelUp is set when the capped level before the game differs from the level
				// computed from the new exp.
				if (currentLevel != resultGettingLavel)
					info.summonInfos[i].levelUp = true;
			}
		}
		
		for (int i = 0; i < info.rewardInfos.Length; ++i) {
			info.rewardInfos[i] = new NHResultRewardInfo();
		}
		// The reward arrays are parallel: entry i takes its type, value and count from the same
		// index.
		for (int i = 0; i < gameReward.RewardTypes.Length; ++i) {
			info.rewardInfos[i].type = (eRewardType)gameReward.RewardTypes[i];
			info.rewardInfos[i].id = gameReward.RewardVlus[i];
			info.rewardInfos[i].count = gameReward.RewardCousnts[i];
			info.rewardInfos[i].eventReward = false;
		}

		return info;
	}

	/// <summary>
	/// Returns the first spawner in list order whose boss flag is set, or null.
	/// </summary>
	NHScenarioSpawner FindBossSpawner()
	{
		NHScenarioSpawner ret = null;
		int count = spawners.Count;
		for (int i = 0; i < count; ++i) {
			if (spawners[i].boss) {
				ret = spawners[i];
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// Gives every nested state a typed Owner; it is null if the machine's owner is not an
	/// NHScenarioGame.
	/// </summary>
	protected class BaseState : NHActorStateMachine.NHActorState
	{
		protected NHScenarioGame Owner
		{
			get { return base.Owner as NHScenarioGame; }
		}
	}
	
	#region GameInProgress
	/// <summary>
	/// isGameProgress is true only while this state is active.
	/// </summary>
	protected class GameInProgress : BaseState
	{
		public override void BeginState(object arg1, object arg2)
		{
			Owner.isGameProgress = true;
		}
		
		public override void EndState()
		{
			Owner.isGameProgress = false;
		}
	}
	#endregion

	#region LevelLoad		
	protected class LevelLoad : BaseState
	{
	}
	#endregion

	#region BossIntro
	/// <summary>
	/// Keeps the boss and whether the HP warning was showing, then hides the warning and the chat.
	/// EndState shows the warning again only if it had been on.
	/// </summary>
	protected class BossIntro : BaseState
	{
		Npc boss;
		bool prevHPWarningEnabled = false;
		
		public override void BeginState(object arg1, object arg2)
		{
			base.BeginState(arg1, arg2);
			this.boss = (Npc)arg1;
			prevHPWarningEnabled = SingletonUtil<CameraMgr>.Instance.ControlCam.IsHPWarningEnabled();
			SingletonUtil<CameraMgr>.Instance.ControlCam.HideHPWarning();
			NHPopup_Chat.Hide(true);
		}
		
		/// <summary>
		/// If the boss-meeting event fires, it waits for it and then fades in. The intro plays in
		/// manual mode; the previous auto mode is restored afterwards and the game returns to
		/// GameInProgress.
		/// </summary>
		public override IEnumerator Coroutine()
		{
			bool eventTriggered = NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.MeetScenarioGameBoss);
			if (eventTriggered) {
				while (NHEventManager.Instance.WaitingNeeded) {
					yield return null;
				}
				NHLevelTransaction.FadeIn();
            }

            eAutoMode prevAutoModeType = Owner.autoModeType;
            Owner.SetAutoModeType(eAutoMode.AUTOMODE_MANUAL);
			yield return StartCoroutine(Owner.PlayingBossIntro(boss));
			Owner.SetAutoModeType(prevAutoModeType);
				
			ChangeState("GameInProgress");
		}

		public override void EndState()
		{
			if (prevHPWarningEnabled) {
				SingletonUtil<CameraMgr>.Instance.ControlCam.ShowHPWarning();
			}
			base.EndState();
		}
	}
	#endregion

	#region BossDeath
	/// <summary>
	/// Plays the boss death sequence, then ends the game as a victory, which leads to GameOver.
	/// </summary>
	protected class BossDeath : BaseState
	{
		Npc boss;
		
		public override void BeginState(object arg1, object arg2)
		{
			base.BeginState(arg1, arg2);
			this.boss = (Npc)arg1;
		}
		
		public override IEnumerator Coroutine()
		{
			yield return StartCoroutine(Owner.PlayingBossDeath(this.boss));
			Owner.EndGame(eGameEnd.Victory);
		}
	}
	#endregion

	#region GameOver
	protected class GameOver : BaseState
	{
		bool tempRewardReceived;
		NHResultInfo resultInfo;
		
		/// <summary>
		/// Stops the hero: clears its target, idles it and removes active buffs before the result
		/// flow starts.
		/// </summary>
		public override void BeginState(object arg1, object arg2)
        {
			// Set idle state
			NHPopup_Chat.Hide(true);
			Owner.character.SetFinalTargetExisted(false);
			Owner.character.ChangeState(eActorStateID.Idle);
			Owner.character.RemoveActiveBuff();
		}
		
		/// <summary>
		/// After one frame, it picks the next difficulty: Hard in local mode, otherwise from the
		/// cleared acts. A victory records the cleared act and runs the clear event, fading out
		/// after it. Local mode builds the fixed result. Server mode sends the result and repeats
		/// the request every second until a reward reply fills resultInfo. It then shows the popup
		/// that matches the end type.
		/// </summary>
		public override IEnumerator Coroutine()
		{
			yield return null;

			eGameDifficultyType nextDifficultyType = eGameDifficultyType.None;

			if (Owner.localGameMode) {
				nextDifficultyType = eGameDifficultyType.Hard;
			} else {
				ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
				ZenriMex.ClearedAct clearedAct = user.clearedAct;
				nextDifficultyType = clearedAct.IsNewOpenDiffculty(Owner.stageID);
			}
			
			bool eventManagerTriggered = false;
			if (Owner.gameEndType == eGameEnd.Victory) {
				ZenriMex.ArdorServer.MyUser.clearedAct.SetJustClearedActInfo(Owner.difficultyType, Owner.actID);

				eventManagerTriggered = NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.ClearScenarioGameBoss);
				if (eventManagerTriggered) {
					while (NHEventManager.Instance.WaitingNeeded) {
						yield return null;
					}
					NHLevelTransaction.FadeOut();
				}
            }

			if (Owner.localGameMode) {
				resultInfo = Owner.FillResultInfo();
				resultInfo.nextDifficultyType = nextDifficultyType;
			} else {
                // 여기서 서버에 결과 날려줌.
                int killedBossID = Owner.killedBossID;
                // Stats are read once before the loop, so every retry sends the same values;
                // clearTime is always sent as 0.
                int[] deathMonsterIDs = Owner.deathMonsterIDs.ToArray();
                double clearTime = 0;
                int atk = Owner.character.ATK;
                int def = Owner.character.DEF;
                int hp = Owner.character.HP;
                int cri = Owner.character.Cri;
                while (true)
                {
                    yield return
                        NHNet.Request("C2S_GameReusltReq", new object[] {
                            killedBossID,
                            deathMonsterIDs,
                            clearTime,
                            atk,
                            def,
                            hp,
                            (short)cri })
                            .OnReceived((SRFCID, parameters) =>
                            {
                                // Only the game-reward packet fills the result and stops waiting;
                                // any other packet keeps the request waiting.
                                switch (SRFCID)
                                {
                                    case ZenriMex.S2CMethodPacketID._S2C_GameReward:
                                        var res = parameters as NHAsyncServerCaller.Params_S2C_GameReward;
                                        resultInfo = Owner.FillResultInfo(res);
                                        resultInfo.nextDifficultyType = nextDifficultyType;
                                        return NHNet.eWait.Stop;
                                }
                                return NHNet.eWait.Continue;
                            });

                    // 보상이 안오면 다시 요청.
                    if (resultInfo != null)
                        break;
                    yield return new WaitForSeconds(1);
                }
            }
			
			// Without an event, there is a one-second pause; after an event, the screen fades back
			// in, because it was faded out above.
			if (!eventManagerTriggered) {
				yield return new WaitForSeconds(1);
			} else {
				NHLevelTransaction.FadeIn();
			}
			
			// Abort never reaches GameOver, since EndGame sends it to town, so only victory and
			// defeat show a popup here.
			if (Owner.gameEndType == eGameEnd.Victory) {
				NHGUIPopup<NHPopup_ResultScenarioGame>.Show(resultInfo);
			}
			else if (Owner.gameEndType == eGameEnd.Defeat) {
				NHGUIPopup<NHPopup_ResultFailScenarioGame>.Show(resultInfo);
			}
		}
    }
    #endregion
}

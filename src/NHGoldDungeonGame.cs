/*
 * Runs one gold dungeon session as a scenario game that moves floor by floor. Init reads the stage
 * and its stage-set rows from tables. ResetGame creates the hero and sets up floor 1, and
 * InitLevel sets up each later floor after ChangeNextLevel loads that floor's scene. InitLevel
 * binds table rows to spawners placed in the scene, spawns their actors and points the hero at the
 * exit portal, which OnActorDeath enables once no spawned actor is alive. A boss death ends the
 * run as a victory and the hero's death as a defeat. The nested states run the boss intro and the
 * GameOver result request and popup, and subscribed messages arrive through GameMessageProc.
 */
using ZenriMex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NHGoldDungeonGame : NHBaseScenarioGame
{
	/// <summary>
	/// Stage row for stageID; its GetDataFloor gives each floor's route and scene name.
	/// </summary>
	protected DataGoldDungeon dataGoldDundeon;

	/// <summary>
	/// Every stage-set row of the stage across all floors; LoadStageSet keeps only the rows whose
	/// Floor equals the current floor.
	/// </summary>
	protected List<DataGoldDungeonStageSet> stageSets;

	public NHGoldDungeonGame()
	{
	}

	/// <summary>
	/// Handles the four messages Awake subscribes to and returns true for each of them; any other
	/// message goes to the base handler. For ResultGoToTown, arg1 carries the choice as a boxed
	/// int.
	/// </summary>
	public override bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
	{
		bool flag;
		switch (messageType)
		{
			case eGameMessage.ActorDeath:
			{
				sGMActorDeath Arg1 = (sGMActorDeath)arg1;
				this.OnActorDeath(Arg1.victim);
				flag = true;
				break;
			}
			case eGameMessage.ScenarioPortalTriggerEntered:
			{
				this.ChangeNextLevel();
				flag = true;
				break;
			}
			case eGameMessage.PauseGoToTown:
			{
				this.EndGame(eGameEnd.Abort);
				flag = true;
				break;
			}
			case eGameMessage.ResultGoToTown:
			{
				this.OnResultGoToTown((eResultGoToTown)((int)arg1));
				flag = true;
				break;
			}
			default:
			{
				flag = base.GameMessageProc(messageType, arg1, arg2);
				break;
			}
		}
		return flag;
	}

	/// <summary>
	/// When NHGameController.instance is already set, this object is destroyed at once and returns
	/// before base.Awake, so no second game subscribes to the messages.
	/// </summary>
	protected override void Awake()
	{
		if (NHGameController.instance != null)
		{
			UnityEngine.Object.DestroyImmediate(base.gameObject);
			return;
		}
		base.Awake();
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager instance = NHMessageObjectManager.Instance;
			instance.SubscribeToMessage(eGameMessage.ActorDeath, this);
			instance.SubscribeToMessage(eGameMessage.ScenarioPortalTriggerEntered, this);
			instance.SubscribeToMessage(eGameMessage.PauseGoToTown, this);
			instance.SubscribeToMessage(eGameMessage.ResultGoToTown, this);
		}
	}

	/// <summary>
	/// A StageID of 0 from ZenriMexMgr selects local mode, where actID becomes the stage and the
	/// character fields keep their current values for ResetGame to apply to a UserMock. Otherwise
	/// the hero's kind comes from the server user's PVE deck and its costume from the main
	/// character.
	/// </summary>
	public override void Init(eGameDifficultyType difficultyType, int regionID, int actID)
	{
		base.Init(difficultyType, regionID, actID);
		this.stageID = ZenriMexMgr.StageID;
		if (this.stageID == 0)
		{
			this.stageID = actID;
			this.localGameMode = true;
		}
		else
		{
			UserStatInfo userStatInfo = ArdorServer.MyUser.ToCharacterStatInfo(eDeckType.PVE);
			this.characterKindType = (eCharacterKind)userStatInfo.m_KindID;
			this.costumeID = ArdorServer.MyUser.MainCharacter.costumeID;
			this.localGameMode = false;
		}
		this.dataGoldDundeon = TableData<TableGoldDungeon, DataGoldDungeon>.Instance.Find(this.stageID);
		this.stageSets = TableData<TableGoldDungeonStageSet, DataGoldDungeonStageSet>.Instance.Find(this.stageID);
		// Sets routeID for the starting floor so ResetGame can find the start point before
		// InitLevel runs.
		DataFloor dataFloor = this.dataGoldDundeon.GetDataFloor(this.floor);
		this.routeID = dataFloor.RouteID;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Unity calls this after each scene load. ResetGame sets up floor 1, so only floors reached
	/// through ChangeNextLevel are set up and faded in here; once the game has ended, a scene load
	/// destroys this object instead.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		if (!this.isGameEnd)
		{
			if (this.floor > 1)
			{
				this.InitLevel();
				NHLevelTransaction.FadeIn(null);
			}
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	protected override void ResetGame()
	{
		base.ResetGame();
		Transform startPoint = base.GetStartPoint(this.routeID);
		this.characterTeamIDType = eTeamID.Blue;
		User myUser = ArdorServer.MyUser;
		// Only local mode edits the user: the UserMock gets the chosen character, the experience
		// for characterLevel, and each summon with a level above 0 equipped in the slot matching
		// its array index.
		if (this.localGameMode)
		{
			UserMock userMock = myUser as UserMock;
			if (userMock != null)
			{
				userMock.SetMainCharacter(this.characterKindType);
				int levelExp = (int)TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(this.characterLevel);
				userMock.SetExp(levelExp);
				for (int i = 0; i < (int)this.summonSkills.Length; i++)
				{
					NHGameController.SummonSkillInfo summonSkillInfo = this.summonSkills[i];
					if (summonSkillInfo.level > 0)
					{
						userMock.EquipSummons((byte)i, summonSkillInfo.id, summonSkillInfo.level, summonSkillInfo.skillLevel, eDeckType.PVE);
					}
				}
			}
		}
		// characterLevel is overwritten with the user's level after creation, and FillResultInfo
		// later compares the new level against it to flag a level-up.
		this.character = NHCharacterManager.Instance.CreateCharacter(ArdorServer.MyUser.ToCharacterStatInfo(eDeckType.PVE), ZenriMexMgr.GenADOID(), startPoint.position, ZenriMexMgr.MyPlayerID, this.characterTeamIDType, false);
		this.characterLevel = myUser.Level;
		if (this.character != null)
		{
			this.character.myTransform.parent = base.transform;
			// Input stays off until StartGame has finished the base start sequence.
			this.character.InputEnabled = false;
		}
		this.InitLevel();
		// Both result popups are preloaded here, before any result can be reached.
		NHMonoSingleton<NHGUIManager>.Instance.Preload(NHGUIPopup<NHPopup_ResultGoldDungeonGame>.PopupName, null);
		NHMonoSingleton<NHGUIManager>.Instance.Preload(NHGUIPopup<NHPopup_ResultFailGoldDungeonGame>.PopupName, null);
	}

	protected override IEnumerator StartGame()
	{
		// Input is enabled and GameInProgress entered only after the base start sequence
		// completes; the stage title is read from the MultiDG_ST text file by the stage's ACT_NM
		// key.
		yield return base.StartCoroutine(base.StartGame());
		if (this.character != null)
		{
			this.character.InputEnabled = true;
		}
		this.SetAutoModeType(GlobalData.Instance.m_Auto);
		base.ChangeState("GameInProgress", null, null);
		string arg1 = TextLoader.Get(Files.MultiDG_ST, this.dataGoldDundeon.ACT_NM);
		this.gameHUD.InitStageName(arg1);
		this.gameHUD.ShowStageIntro(arg1);
	}

	private void InitLevel()
	{
		// Sets up the current floor in a fixed order: route and start point first, then route
		// objects, spawners and background, and only then the pathfinding scan, so the graph is
		// built from the floor as it now stands.
		DataFloor dataFloor = this.dataGoldDundeon.GetDataFloor(this.floor);
		this.routeID = dataFloor.RouteID;
		Transform startPoint = base.GetStartPoint(this.routeID);
		this.character.rvoController.Teleport(startPoint.position);
		this.portal = base.GetPortal(this.routeID);
		// The exit portal stays disabled until OnActorDeath finds no spawned actor alive.
		this.portal.enabled = false;
		this.InitRoute(this.routeID);
		this.LoadStageSet(this.routeID);
		this.SpawnActors();
		// The floor's monsters are out; the hero's start state (CharInitState) waits for this.
		ZenriMexMgr.MonsterGenComplete(true);
		this.InitProp();
		this.InitBackground(this.obstacleRoot);
		AstarPath.active.Scan();
		// The portal position becomes the hero's final target; ChangeNextLevel clears this once
		// the hero enters the portal.
		this.character.SetFinalTargetExisted(true);
		this.character.SetFinalTargetPosition(this.portal.transform.position);
		this.character.ChangeState(eActorStateID.Idle, null, null);
		this.InitLiveSummon(startPoint, this.floor);
		// A boss floor sets up the boss HP bar, enters BossIntro with the boss and turns the hero
		// to face it. Without a boss, later floors go from LevelLoad back to GameInProgress here,
		// while floor 1 gets that state from StartGame.
		NHScenarioSpawner nHScenarioSpawner = this.FindBossSpawner();
		if (nHScenarioSpawner == null)
		{
			if (this.floor > 1)
			{
				base.ChangeState("GameInProgress", null, null);
				return;
			}
		}
		else
		{
			this.gameHUD.InitBossHP((Npc)nHScenarioSpawner.LastSpawnedActor, nHScenarioSpawner.bossHPBarCount);
			this.gameHUD.ShowBossHPBar();
			Npc lastSpawnedActor = (Npc)nHScenarioSpawner.LastSpawnedActor;
			base.ChangeState("BossIntro", lastSpawnedActor, null);
			Vector3 vector3 = lastSpawnedActor.myTransform.position - this.character.myTransform.position;
			Quaternion quaternion = Quaternion.LookRotation(vector3);
			this.character.SetRotation(quaternion);
			return;
		}
	}

	/// <summary>
	/// Under the object tagged StageSet, activates only the child named for this route and
	/// deactivates every other child; with no such object nothing changes.
	/// </summary>
	private void InitRoute(int route)
	{
		GameObject gameObject = GameObject.FindGameObjectWithTag("StageSet");
		if (gameObject == null)
		{
			return;
		}
		Transform transform = gameObject.transform;
		int childCount = transform.childCount;
		string routeName = base.GetRouteName(route);
		for (int i = 0; i < childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.name == routeName)
			{
				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Rebuilds both spawner lists for the current floor. Trigger rows are numbered within their
	/// group, restarting at 1 when the group differs from the previous trigger row: groups 1, 1, 2,
	/// 2, 2 give spawner numbers 1, 2, 1, 2, 3. A group that appears again after another group
	/// starts over at 1.
	/// </summary>
	private void LoadStageSet(int routeID)
	{
		int count = this.stageSets.Count;
		Transform routeTransform = base.GetRouteTransform(routeID);
		int num = 1;
		int nums = 1;
		this.spawners.Clear();
		this.triggerSpawners.Clear();
		for (int i = 0; i < count; i++)
		{
			DataGoldDungeonStageSet dataGoldDungeonStageSet = this.stageSets[i];
			if (dataGoldDungeonStageSet.Floor == this.floor)
			{
				if (dataGoldDungeonStageSet.SpawnerType == eScenarioSpawner.Monster || dataGoldDungeonStageSet.SpawnerType == eScenarioSpawner.TreasureBox)
				{
					this.LoadSpawner(dataGoldDungeonStageSet, routeTransform);
				}
				else if (dataGoldDungeonStageSet.SpawnerType == eScenarioSpawner.TriggerMonster)
				{
					if (dataGoldDungeonStageSet.Group != nums)
					{
						num = 1;
						nums = dataGoldDungeonStageSet.Group;
					}
					this.LoadTriggerSpawner(dataGoldDungeonStageSet, routeTransform, num);
					num++;
				}
			}
		}
		// Every obstacle under the route is switched on, and their root is kept for
		// InitBackground.
		string obstacleName = base.GetObstacleName();
		Transform transforms = NHCommonUtils.FindTransformRecursively(routeTransform, obstacleName);
		if (transforms != null)
		{
			this.obstacleRoot = transforms.gameObject;
			int num1 = transforms.childCount;
			for (int j = 0; j < num1; j++)
			{
				transforms.GetChild(j).gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Takes the first child of the group's spawner object that is a Monster spawner matching the
	/// row's type and not already in spawners, so several rows of one group fill distinct spawners
	/// in child order. A missing group or no free spawner skips the row.
	/// </summary>
	private void LoadSpawner(DataGoldDungeonStageSet data, Transform routeTransform)
	{
		string spawnerGroupName = base.GetSpawnerGroupName(data.Group);
		Transform transforms = NHCommonUtils.FindTransformRecursively(routeTransform, spawnerGroupName);
		if (transforms == null)
		{
			return;
		}
		NHScenarioSpawner component = null;
		for (int i = 0; i < transforms.childCount; i++)
		{
			Transform child = transforms.GetChild(i);
			if (child != null)
			{
				NHScenarioSpawner nHScenarioSpawner = child.GetComponent<NHScenarioSpawner>();
				if (nHScenarioSpawner != null && nHScenarioSpawner.spawnerType == data.SpawnerType && nHScenarioSpawner.spawnerType == eScenarioSpawner.Monster && !this.spawners.Contains(nHScenarioSpawner))
				{
					component = nHScenarioSpawner;
					break;
				}
			}
		}
		if (component == null)
		{
			return;
		}
		// Copies the row's stats onto the spawner and gives it a freshly generated object ID.
		component.floor = data.Floor;
		component.group = data.Group;
		component.spawnerType = data.SpawnerType;
		component.characterID = data.CharacterID;
		component.level = data.Level;
		component.boss = data.Boss != 0;
		component.scale = data.Scale;
		component.hp = data.HP;
		component.atk = data.Atk;
		component.def = data.Def;
		component.cri = data.Cri;
		component.bossHPBarCount = data.BossHPBarCount;
		component.AnObjectID = ZenriMexMgr.GenADOID();
		if (component.spawnerType == eScenarioSpawner.Monster)
		{
			this.spawners.Add(component);
		}
	}

	/// <summary>
	/// Finds the spawner named for spawnerNumber inside the row's trigger group and copies the row
	/// onto it; a missing group, spawner or component skips the row.
	/// </summary>
	private void LoadTriggerSpawner(DataGoldDungeonStageSet data, Transform routeTransform, int spawnerNumber)
	{
		string triggerSpawnerGroupName = base.GetTriggerSpawnerGroupName(data.Group);
		Transform transforms = NHCommonUtils.FindTransformRecursively(routeTransform, triggerSpawnerGroupName);
		if (transforms == null)
		{
			return;
		}
		string spawnerName = base.GetSpawnerName(spawnerNumber);
		Transform transforms1 = NHCommonUtils.FindTransformRecursively(transforms, spawnerName);
		if (transforms1 == null)
		{
			return;
		}
		NHScenarioTriggerSpawner component = transforms1.GetComponent<NHScenarioTriggerSpawner>();
		if (component == null)
		{
			return;
		}
		component.floor = data.Floor;
		component.group = data.Group;
		component.spawnerType = data.SpawnerType;
		component.characterID = data.CharacterID;
		component.level = data.Level;
		component.boss = data.Boss != 0;
		component.scale = data.Scale;
		component.hp = data.HP;
		component.atk = data.Atk;
		component.def = data.Def;
		component.cri = data.Cri;
		component.AnObjectID = ZenriMexMgr.GenADOID();
		this.triggerSpawners.Add(component);
	}

	/// <summary>
	/// Spawns every listed actor for the floor; trigger spawners are deactivated right after
	/// spawning.
	/// </summary>
	private void SpawnActors()
	{
		int count = this.spawners.Count;
		Actor actor = null;
		for (int i = 0; i < count; i++)
		{
			actor = this.spawners[i].Spawn();
		}
		int num = this.triggerSpawners.Count;
		for (int j = 0; j < num; j++)
		{
			actor = this.triggerSpawners[j].Spawn();
			this.triggerSpawners[j].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Ignored once the game has ended. Each death recounts live actors across both spawner lists
	/// and enables the portal at zero, before the boss or hero case is checked. A boss death ends
	/// in victory, records the boss's monsterID and kills the remaining enemies; the hero's death
	/// ends in defeat with no boss ID.
	/// </summary>
	protected override void OnActorDeath(Actor victim)
	{
		if (!this.isGameEnd)
		{
			Npc dataType = victim as Npc;
			int num = 0;
			if (dataType != null)
			{
				num = dataType.monsterID;
				// Every NPC death is recorded here; GameOver sends this list with its result
				// request.
				this.deathMonsterIDs.Add(num);
			}
			int count = this.spawners.Count;
			int count1 = 0;
			for (int i = 0; i < count; i++)
			{
				NHScenarioSpawner item = this.spawners[i];
				if (item.isSpawnActorAlive)
				{
					count1++;
				}
			}
			int num1 = this.triggerSpawners.Count;
			for (int j = 0; j < num1; j++)
			{
				NHScenarioTriggerSpawner nHScenarioTriggerSpawner = this.triggerSpawners[j];
				if (nHScenarioTriggerSpawner.isSpawnActorAlive)
				{
					count1++;
				}
			}
			if (count1 == 0)
			{
				this.portal.enabled = true;
			}
			if (victim.actorType != eActorType.Boss)
			{
				if (victim.actorType == eActorType.PC)
				{
					this.EndGame(eGameEnd.Defeat);
					// killedBossID is set after EndGame; GameOver reads it only after its
					// coroutine's first yield.
					this.killedBossID = 0;
				}
			}
			else
			{
				this.EndGame(eGameEnd.Victory);
				this.killedBossID = num;
				this.KillAllEnemy();
			}
		}
	}

	/// <summary>
	/// Sends message 124 to every NPC in Actor's list that is not already in its Die state.
	/// </summary>
	private void KillAllEnemy()
	{
		LinkedList<Actor>.Enumerator actorListIter = Actor.ActorListIter;
		while (actorListIter.MoveNext())
		{
			Npc dataType = actorListIter.Current as Npc;
			if (dataType != null && dataType.CurStateID != eActorStateID.Die)
			{
				dataType.Send(124, (ZenriMex.Target)0, new object[0]);
			}
		}
	}

	/// <summary>
	/// Called when the hero enters the enabled portal. The hero and its summon go idle and the
	/// portal target is cleared, the floor number advances, and the next floor's scene loads behind
	/// a fade; OnLevelWasLoaded then runs InitLevel, and the LevelLoad state holds until InitLevel
	/// changes it.
	/// </summary>
	private void ChangeNextLevel()
	{
		this.character.SetFinalTargetExisted(false);
		this.character.ChangeState(eActorStateID.Idle, null, null);
		if (this.character.m_LiveSummon != null)
		{
			this.character.m_LiveSummon.ChangeState(eActorStateID.Idle, null, null);
		}
		this.floor++;
		DataFloor dataFloor = this.dataGoldDundeon.GetDataFloor(this.floor);
		string sceneName = dataFloor.SceneName;
		NHLevelTransaction.FadeOut_And_LoadLevel(sceneName);
		base.ChangeState("LevelLoad", null, null);
	}

	/// <summary>
	/// Abort goes straight to town through OnResultGoToTown; victory and defeat enter GameOver with
	/// the end type.
	/// </summary>
	protected override void EndGame(eGameEnd type)
	{
		base.EndGame(type);
		if (type != eGameEnd.Abort)
		{
			base.ChangeState("GameOver", type, null);
		}
		else
		{
			this.OnResultGoToTown(eResultGoToTown.Town);
		}
	}

	/// <summary>
	/// Runs once: resultTownEntered blocks a second town request, whether it comes from the pause
	/// abort or the result popup. Town returns to the town; any other choice starts at the world
	/// map.
	/// </summary>
	private void OnResultGoToTown(eResultGoToTown type)
	{
		if (!this.resultTownEntered)
		{
			if (type != eResultGoToTown.Town)
			{
				NHScene_TownUI.SetTownStartLocation(NHScene_TownUI.eStartLocation.WorldMap, 1);
			}
			else
			{
				NHScene_TownUI.SetTownStartLocation(NHScene_TownUI.eStartLocation.Town, 0);
			}
			ArdorServerCaller.Instance.C2S_EnterTown(eTownType.Normal);
			this.resultTownEntered = true;
			base.StartCoroutine(this.InitializingResultTownEntered());
		}
	}

	/// <summary>
	/// Builds the popup data from the server reward. The hero's bar fill is (exp - this level's
	/// exp) / (next level's exp - this level's exp): with table values 1000 and 1500 and 1250 exp,
	/// the rate is 0.5; at level 70 or above it is 0.
	/// </summary>
	private NHResultInfo FillResultInfo(NHAsyncServerCaller.Params_S2C_GameReward gameReward)
	{
		User myUser = ArdorServer.MyUser;
		SummonsDeck mainDeck = myUser.MainDeck;
		NHResultInfo resultInfo = new NHResultInfo();
		int level = myUser.Level;
		int exp = myUser.Exp;
		resultInfo.owner = this.character;
		resultInfo.guildName = string.Empty;
		resultInfo.characterLevel = level;
		resultInfo.characterName = myUser.Name;
		if (level < 70)
		{
			float levelExp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(level);
			float nextLevelExp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(level + 1);
			resultInfo.characterExpRate = ((float)exp - levelExp) / (nextLevelExp - levelExp);
		}
		else
		{
			resultInfo.characterExpRate = 0f;
		}
		// Compares against the level saved in ResetGame.
		resultInfo.characterLevelUp = resultInfo.characterLevel != this.characterLevel;
		resultInfo.acquiredExp = gameReward.AddExps.Sum();
		resultInfo.acquiredGold = gameReward.AddGolds.Sum();
		for (int i = 0; i < resultInfo.summonInfos.Length; i++)
		{
			resultInfo.summonInfos[i] = new NHResultSummonInfo();
		}
		// Exps holds each summon's total experience, which is turned into a level; old and new
		// levels are both capped at FullLv, and a capped summon shows a rate of 0. Entries are
		// filled in reward order j, not by deck slot.
		for (int j = 0; j < gameReward.SummonsOIDs.Length; j++)
		{
			byte summonSlot = mainDeck.GetSummonSlot(gameReward.SummonsOIDs[j]);
			Summons summons = mainDeck.GetSummons(summonSlot);
			if (summons != null)
			{
				int fullLevel = summons.FullLv;
				int oldLevel = Math.Min((int)summons.Level, fullLevel);
				int newLevel = Math.Min((int)TableData<TableUserLevel, DataUserLevel>.Instance.CaclLevel(gameReward.Exps[j]), fullLevel);
				float expRate = 0f;
				if (newLevel < fullLevel)
				{
					float summonExp = gameReward.Exps[j];
					float levelExp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(newLevel);
					float nextLevelExp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(newLevel + 1);
					expRate = (summonExp - levelExp) / (nextLevelExp - levelExp);
				}
				resultInfo.summonInfos[j].summonID = summons.KindID;
				resultInfo.summonInfos[j].level = newLevel;
				resultInfo.summonInfos[j].expRate = expRate;
				if (oldLevel != newLevel)
				{
					resultInfo.summonInfos[j].levelUp = true;
				}
			}
		}
		for (int k = 0; k < resultInfo.rewardInfos.Length; k++)
		{
			resultInfo.rewardInfos[k] = new NHResultRewardInfo();
		}
		// Each reward is copied by index from the parallel RewardTypes, RewardVlus and
		// RewardCousnts arrays.
		for (int l = 0; l < gameReward.RewardTypes.Length; l++)
		{
			resultInfo.rewardInfos[l].type = (eRewardType)gameReward.RewardTypes[l];
			resultInfo.rewardInfos[l].id = gameReward.RewardVlus[l];
			resultInfo.rewardInfos[l].count = gameReward.RewardCousnts[l];
			resultInfo.rewardInfos[l].eventReward = false;
		}
		return resultInfo;
	}

	/// <summary>
	/// Returns the first spawner flagged as boss, in list order, or null.
	/// </summary>
	private NHScenarioSpawner FindBossSpawner()
	{
		NHScenarioSpawner lastSpawnedActor = null;
		int count = this.spawners.Count;
		int num = 0;
		while (num < count)
		{
			if (!this.spawners[num].boss)
			{
				num++;
			}
			else
			{
				lastSpawnedActor = this.spawners[num];
				break;
			}
		}
		return lastSpawnedActor;
	}

	/// <summary>
	/// Base for this game's states, giving them Owner typed as this game class.
	/// </summary>
	protected class BaseState : NHActorStateMachine.NHActorState
	{
		protected NHGoldDungeonGame Owner
		{
			get
			{
				return base.Owner as NHGoldDungeonGame;
			}
		}

		public BaseState()
		{
		}
	}

	/// <summary>
	/// isGameProgress is true only while this state is active.
	/// </summary>
	protected class GameInProgress : NHGoldDungeonGame.BaseState
	{
		public GameInProgress()
		{
		}

		public override void BeginState(object arg1, object arg2)
		{
			base.Owner.isGameProgress = true;
		}

		public override void EndState()
		{
			base.Owner.isGameProgress = false;
		}
	}

	protected class LevelLoad : NHGoldDungeonGame.BaseState
	{
		public LevelLoad()
		{
		}
	}

	protected class BossIntro : NHGoldDungeonGame.BaseState
	{
		private Npc boss;

		public BossIntro()
		{
		}

		/// <summary>
		/// Entered from InitLevel with the boss as arg1; hides chat for the intro.
		/// </summary>
		public override void BeginState(object arg1, object arg2)
		{
			base.BeginState(arg1, arg2);
			this.boss = (Npc)arg1;
			NHPopup_Chat.Hide(true);
		}

		/// <summary>
		/// Starts the MeetScenarioGameBoss event and keeps the hero in Picking control while the
		/// event manager asks to wait, then restores the previous mode, fades in, plays the boss
		/// intro and returns to GameInProgress.
		/// </summary>
		public override IEnumerator Coroutine()
		{
			NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.MeetScenarioGameBoss, null);
			ControlMode curControlMode = base.Owner.character.m_CurControlMode;
			base.Owner.character.m_CurControlMode = ControlMode.Picking;
			while (NHEventManager.Instance.WaitingNeeded)
			{
				yield return null;
			}
			base.Owner.character.m_CurControlMode = curControlMode;
			NHLevelTransaction.FadeIn(null);
			yield return base.StartCoroutine(base.Owner.PlayingBossIntro(this.boss));
			base.ChangeState("GameInProgress", null, null);
		}
	}

	protected class BossDeath : NHGoldDungeonGame.BaseState
	{
		private Npc boss;

		public BossDeath()
		{
		}

		public override void BeginState(object arg1, object arg2)
		{
			base.BeginState(arg1, arg2);
			this.boss = (Npc)arg1;
		}

		/// <summary>
		/// Plays the boss death sequence, then ends the game as a victory.
		/// </summary>
		public override IEnumerator Coroutine()
		{
			yield return base.StartCoroutine(base.Owner.PlayingBossDeath(this.boss));
			base.Owner.EndGame(eGameEnd.Victory);
		}
	}

	protected class GameOver : NHGoldDungeonGame.BaseState
	{
		private bool tempRewardReceived;

		private NHResultInfo resultInfo;

		public GameOver()
		{
		}

		/// <summary>
		/// At victory the hero is stopped, its target cleared and its active buffs removed before
		/// the result is shown.
		/// </summary>
		public override void BeginState(object arg1, object arg2)
		{
			NHPopup_Chat.Hide(true);
			if (base.Owner.gameEndType == eGameEnd.Victory)
			{
				base.Owner.character.SetFinalTargetExisted(false);
				base.Owner.character.ChangeState(eActorStateID.Idle, null, null);
				base.Owner.character.RemoveActiveBuff();
			}
		}

		/// <summary>
		/// Waits one frame. Online, it then sends the boss ID, the killed monster IDs and the
		/// hero's stats, retrying every second until an S2C_GameReward packet fills resultInfo;
		/// other packets keep the request waiting. After 3 more seconds the popup for the end type
		/// is shown. Local mode sends nothing, so its popup gets a null resultInfo.
		/// </summary>
		public override IEnumerator Coroutine()
		{
			yield return null;
			if (!base.Owner.localGameMode)
			{
				int killedBossID = base.Owner.killedBossID;
				int[] array = base.Owner.deathMonsterIDs.ToArray();
				double num = (double)0f;
				int aTK = base.Owner.character.ATK;
				int dEF = base.Owner.character.DEF;
				int hP = base.Owner.character.HP;
				int cRI = base.Owner.character.Cri;
				while (true)
				{
					yield return NHNet.Request("C2S_GameReusltReq", new object[] { killedBossID, array, num, aTK, dEF, hP, (short)cRI }).OnReceived((S2CMethodPacketID packetID, object parameters) => {
						if (packetID != S2CMethodPacketID._S2C_GameReward)
						{
							return NHNet.eWait.Continue;
						}
						NHAsyncServerCaller.Params_S2C_GameReward paramsSGameReward = parameters as NHAsyncServerCaller.Params_S2C_GameReward;
						this.resultInfo = base.Owner.FillResultInfo(paramsSGameReward);
						return NHNet.eWait.Stop;
					});
					if (this.resultInfo != null)
					{
						break;
					}
					yield return new WaitForSeconds(1f);
				}
			}
			yield return new WaitForSeconds(3f);
			if (base.Owner.gameEndType == eGameEnd.Victory)
			{
				NHGUIPopup<NHPopup_ResultGoldDungeonGame>.Show(new object[]
				{
					this.resultInfo
				});
			}
			else if (base.Owner.gameEndType == eGameEnd.Defeat)
			{
				NHGUIPopup<NHPopup_ResultFailGoldDungeonGame>.Show(new object[]
				{
					this.resultInfo
				});
			}
		}
	}
}

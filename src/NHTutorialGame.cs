/*
 * Runs the tutorial dungeon as a scenario game. On Awake it subscribes to actor-death and portal
 * messages, then loads the tutorial's table row and stage-set rows for the difficulty, region and
 * act. ResetGame builds the hero from a mock user. InitLevel then moves the hero to the floor's
 * route start, configures spawners from that floor's stage-set rows, spawns actors and rescans the
 * pathfinding graph. Entering the portal raises the floor and loads the next scene, where
 * OnLevelWasLoaded runs InitLevel again. Nested states play the tutorial events with time paused,
 * handle the boss intro and death, and end in EndGame, which returns to town.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZenriMex;

public class NHTutorialGame : NHBaseScenarioGame {
// DESIGN Data
    protected DataTutorialGame dataTutorialGame;

    // game stage sets from table
    protected List<DataTutorialGameStageSet> stageSets;

    // userMock for mainCharacter
    protected UserMock userMock;

    /// <summary>
    /// Handles the two messages subscribed in Awake and reports them as consumed by returning true;
    /// any other message falls through to the base handler.
    /// </summary>
    public override bool GameMessageProc(eGameMessage messageType, object arg1, object arg2) {
        switch(messageType) {
        case eGameMessage.ActorDeath:
            // The payload in arg1 is cast directly, so an ActorDeath message must carry an
            // sGMActorDeath there.
            var actorDeath = (sGMActorDeath)arg1;
            OnActorDeath(actorDeath.victim);
            return true;

        case eGameMessage.ScenarioPortalTriggerEntered:
            // Entering the scenario portal moves to the next floor through ChangeNextLevel.
            ChangeNextLevel();
            return true;
        }

        return base.GameMessageProc(messageType, arg1, arg2);
    }

    protected override void Awake() {
        // When a controller instance already exists, this copy is destroyed at once and returns
        // before base.Awake, the subscriptions and Init run.
        if (NHGameController.instance != null) {
            DestroyImmediate(gameObject);
            return;
        }

        base.Awake();

        // Subscriptions are made only when the message manager exists; without it, this object
        // receives neither message from the manager.
        if (NHMessageObjectManager.Instance != null) {
            NHMessageObjectManager manager = NHMessageObjectManager.Instance;
            manager.SubscribeToMessage(eGameMessage.ActorDeath, this);
            manager.SubscribeToMessage(eGameMessage.ScenarioPortalTriggerEntered, this);
        }

        // Init is given the object's own difficultyType, regionID and actID fields.
        Init(difficultyType, regionID, actID);
    }

    public override void Init(eGameDifficultyType difficultyType, int regionID, int actID) {
        base.Init(difficultyType, regionID, actID);

        // Find returns the tutorial row for this difficulty, region and act. The rest of Init and
        // every InitLevel read this row, so a row must exist for the combination.
        dataTutorialGame = TableData<TableTutorialGame, DataTutorialGame>.Instance.Find(difficultyType, regionID, actID);
        stageID = dataTutorialGame.ID;
        localGameMode = true;

        // Finds returns the stage-set rows for the act across all floors; LoadStageSet later keeps
        // only those for the current floor.
        stageSets = TableData<TableTutorialGameStageSet, DataTutorialGameStageSet>.Instance.Finds(difficultyType, regionID, actID);

        // The starting floor's routeID is set here so that ResetGame can find the start point
        // before InitLevel runs.
        DataFloor dataFloor = dataTutorialGame.GetDataFloor(floor);
        routeID = dataFloor.RouteID;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
    }

    /// <summary>
    /// The tutorial's end (its boss killed, or the hero dead) goes back to the town once the end event (its macro
    /// saves the tutorial) has finished.
    /// </summary>
    protected override void EndGame(eGameEnd type) {
        base.EndGame(type);

        // resultTownEntered stops a second EndGame call from starting a second town transfer;
        // nothing is started while not connected.
        if (ZenriMexMgr.isConnected && !resultTownEntered) {
            resultTownEntered = true;
            StartCoroutine(GoToTown());
        }
    }

    IEnumerator GoToTown() {
        // Polls each frame until the event manager no longer needs to wait, so the end event
        // finishes before the result setup and the town request.
        while (NHEventManager.Instance.WaitingNeeded) {
            yield return null;
        }
        yield return StartCoroutine(InitializingResultTownEntered());
        // The town request goes out only after InitializingResultTownEntered has completed.
        ArdorServerCaller.Instance.C2S_EnterTown(eTownType.Normal);
    }

    void OnLevelWasLoaded(int level) {
        // Unity calls this after each scene load. Once the game has ended, the load destroys the
        // controller instead of setting up a floor.
        if (isGameEnd) {
            Destroy(gameObject);
            return;
        }

        // level 1 is start level
        if (floor > 1) {
            // Floors after the first are set up here because ChangeNextLevel loaded their scene;
            // ResetGame sets up the first floor.
            InitLevel();
            // The fade-in comes after InitLevel, so the new floor is already placed when it is
            // shown.
            NHLevelTransaction.FadeIn(null);
        }
    }

    protected override void ResetGame() {
        base.ResetGame();

        // routeID is the one Init picked for the current floor.
        Transform startTransform = GetStartPoint(routeID);
        characterTeamIDType = eTeamID.Blue;

        // create character
        userMock = new ZenriMex.UserMock();
        // The hero comes from a mock user that holds the main character kind, the experience and
        // the equipped summons, and is turned into PVE stats.
        userMock.SetMainCharacter(characterKindType);
        // Experience is set from the level table for characterLevel. characterLevel is then
        // overwritten with userMock.Level once the character exists, so the final level is
        // whatever the mock derives from this amount.
        int nextLevelExp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(characterLevel);
        userMock.SetExp(nextLevelExp);

        //set equiped summons
        for (int i=0; i<summonSkills.Length; i++) {
            NHGameController.SummonSkillInfo info = summonSkills[i];
            // Entries with a level of zero or below are skipped.
            if (info.level <= 0) {
                continue;
            }
            // The array index, cast to byte, is used as the equip slot, so slot numbers follow
            // positions in summonSkills.
            userMock.EquipSummons((byte)i, info.id, info.level, info.skillLevel, eDeckType.PVE);
        }

        // The hero is placed at the route's start point with a newly generated object ID, the
        // player's own ID and the blue team.
        character = NHCharacterManager.Instance.CreateCharacter(userMock.ToCharacterStatInfo(eDeckType.PVE), ZenriMexMgr.GenADOID(), startTransform.position, ZenriMexMgr.MyPlayerID, characterTeamIDType, true);
        characterLevel = userMock.Level;

        if (character != null) {
            // The hero is parented to this controller, and input stays off until StartGame turns
            // it on.
            character.myTransform.parent = transform;
            character.InputEnabled = false;
        }

        // InitLevel dereferences character, so it relies on the creation above having succeeded.
        InitLevel();
    }

    protected override IEnumerator StartGame() {
        // Waits for the base start sequence to finish before handing control to the player.
        yield return StartCoroutine(base.StartGame());

        if (character != null) {
            character.InputEnabled = true;
        }

        SetAutoModeType(eAutoMode.AUTOMODE_MANUAL);

        // GameInProgress starts with no argument, so it runs its full event sequence rather than
        // the post-boss path.
        ChangeState("GameInProgress");
    }

    private void InitLevel() {
        // Reads the current floor's route and moves the hero to its start point; every later step
        // in this method depends on that route.
        DataFloor dataFloor = dataTutorialGame.GetDataFloor(floor);
        routeID = dataFloor.RouteID;
        Transform startTransform = GetStartPoint(routeID);
        character.rvoController.Teleport(startTransform.position);

        // The portal starts disabled, and GameInProgress waits for it to become enabled.
        portal = GetPortal(routeID);
        portal.enabled = false;

        InitRoute(routeID);
        
        // LoadStageSet has to run before InitBackground because it sets obstacleRoot for this
        // route. The A* scan runs last, after spawning, props and background.
        LoadStageSet(routeID);
        SpawnActors();

        InitProp();

        InitBackground(obstacleRoot);
        AstarPath.active.Scan();

        // With the portal as its final target position, the hero is pointed at the exit.
        // GameInProgress clears this flag and restores it around its last event.
        character.SetFinalTargetExisted(true);
        character.SetFinalTargetPosition(portal.transform.position);
        character.ChangeState(eActorStateID.Idle);

        InitLiveSummon(startTransform, floor);

        // A floor with a boss spawner sets up the boss HP bar, enters BossIntro with the boss and
        // turns the hero toward it. A floor without one goes straight to GameInProgress, except
        // the first floor, which StartGame moves there.
        NHScenarioSpawner bossSpawner = FindBossSpawner();
        if (bossSpawner != null) {
            // LastSpawnedActor is cast to Npc, so the boss spawner must have spawned in
            // SpawnActors above.
            gameHUD.InitBossHP((Npc)bossSpawner.LastSpawnedActor, bossSpawner.bossHPBarCount);

            var boss = (Npc)bossSpawner.LastSpawnedActor;
            ChangeState("BossIntro", boss);

            // The vector from hero to boss gives the facing rotation through LookRotation.
            Vector3 v = boss.myTransform.position - character.myTransform.position;
            Quaternion rot = Quaternion.LookRotation(v);
            character.SetRotation(rot);
        }
        else {
            if (floor > 1) {
                ChangeState("GameInProgress");
            }
        }
    }

    private void LoadStageSet(int routeID) {
        int count = stageSets.Count;

        Transform routeTransform = GetRouteTransform(routeID);

        // Trigger spawners are numbered from 1 within each group, and the counter restarts
        // whenever a trigger row with a different group appears. Example: trigger rows with groups
        // 1, 1, 2, 2, 1 get numbers 1, 2, 1, 2, 1.
        int spawnTriggerNumberIndex = 1;
        int currentTriggerGroup = 1;

        // The three lists are cleared so that spawners from the previous floor are not spawned
        // again.
        spawners.Clear();
        triggerSpawners.Clear();
        treasureBoxSpawners.Clear();

        for (int i=0; i<count; i++) {
            DataTutorialGameStageSet data = stageSets[i];

            // Only rows for the current floor are used; rows with other spawner types are ignored.
            if (data.Floor != floor) {
                continue;
            }

            if (data.SpawnerType == eScenarioSpawner.Monster || data.SpawnerType == eScenarioSpawner.TreasureBox) {
                LoadSpawner(data, routeTransform);
            }
            else if (data.SpawnerType == eScenarioSpawner.TriggerMonster) {
                if (data.Group != currentTriggerGroup) {
                    spawnTriggerNumberIndex = 1;
                    currentTriggerGroup = data.Group;
                }

                LoadTriggerSpawner(data, routeTransform, spawnTriggerNumberIndex);
                spawnTriggerNumberIndex++;
            }
        }

        // background and foreground obstacle
        string obstacleName = GetObstacleName();
        // The obstacle node is searched for anywhere under the route; when it is absent,
        // obstacleRoot keeps its previous value.
        Transform obstacleTransform = NHCommonUtils.FindTransformRecursively(routeTransform, obstacleName);
        if (obstacleTransform != null) {
            obstacleRoot = obstacleTransform.gameObject;

            // clear first
            // backgorund compnent op mode isn't 'static'
            int obstacleCount = obstacleTransform.childCount;
            // Every direct child of the obstacle node is reactivated.
            for (int i=0; i<obstacleCount; i++) {
                Transform child = obstacleTransform.GetChild(i);
                child.gameObject.SetActive(true);
            }
        }
    }

    private void LoadSpawner(DataTutorialGameStageSet data, Transform routeTransform) {
        // Takes the first child of the group node that has the row's spawner type and is not in
        // its list yet, so several rows for one group fill successive spawner points. If the group
        // is missing or every point is taken, the row is dropped.
        string groupName = GetSpawnerGroupName(data.Group);
        Transform spawnerGroupTransform = NHCommonUtils.FindTransformRecursively(routeTransform, groupName);
        if (spawnerGroupTransform == null) {
            return;
        }

        Transform spawnerTransform = null;
        NHScenarioSpawner spawner = null;

        for (int i=0; i<spawnerGroupTransform.childCount; i++) {
            spawnerTransform = spawnerGroupTransform.GetChild(i);
            if (spawnerTransform != null) {
                NHScenarioSpawner s = spawnerTransform.GetComponent<NHScenarioSpawner>();
                if (s != null && s.spawnerType == data.SpawnerType) {
                    if (s.spawnerType == eScenarioSpawner.Monster) {
                        // add one spawner per on spawner point
                        if (!spawners.Contains(s)) {
                            spawner = s;
                            break;
                        }
                    }
                    else if (s.spawnerType == eScenarioSpawner.TreasureBox) {
                        // add one spawner per on spawner point
                        if (!treasureBoxSpawners.Contains(s)) {
                            spawner = s;
                            break;
                        }
                    }
                }
            }
        }

        if (spawner == null) {
            return;
        }

        // Copies the row's identity and stats onto the spawner, which uses them when SpawnActors
        // calls Spawn.
        spawner.stageSetID = data.ID;
        spawner.difficultyType = data.Difficulty;
        spawner.regionID = data.RegionID;
        spawner.actID = data.ActID;
        spawner.floor = data.Floor;
        spawner.group = data.Group;
        spawner.spawnerType = data.SpawnerType;
        spawner.characterID = data.CharacterID;
        spawner.level = data.Level;
        // Any non-zero Boss value marks a boss; FindBossSpawner later picks the first such
        // spawner.
        spawner.boss = (data.Boss == 0 ? false : true);
        spawner.scale = data.Scale;
        spawner.hp = data.HP;
        spawner.atk = data.Atk;
        spawner.def = data.Def;
        spawner.cri = data.Cri;
        spawner.bossHPBarCount = data.BossHPBarCount;

        // Each configured spawner gets a freshly generated object ID.
        spawner.AnObjectID = ZenriMexMgr.GenADOID();

        // Adding the spawner to its list marks that point as used for the next row in the same
        // group.
        if (spawner.spawnerType == eScenarioSpawner.Monster) {
            spawners.Add(spawner);
        }
        else if (spawner.spawnerType == eScenarioSpawner.TreasureBox) {
            treasureBoxSpawners.Add(spawner);
        }
    }

    private void LoadTriggerSpawner(DataTutorialGameStageSet data, Transform routeTransform, int spawnerNumber) {
        // Unlike LoadSpawner, this picks the spawner by name from its number within the group, as
        // counted in LoadStageSet. A missing group node, named node or component drops the row.
        string groupName = GetTriggerSpawnerGroupName(data.Group);
        Transform spawnerGroupTransform = NHCommonUtils.FindTransformRecursively(routeTransform, groupName);
        if (spawnerGroupTransform == null) {
            return;
        }

        string spawnerName = GetSpawnerName(spawnerNumber);
        Transform spawnerTransform = NHCommonUtils.FindTransformRecursively(spawnerGroupTransform, spawnerName);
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
        spawner.boss = (data.Boss == 0 ? false : true);
        spawner.scale = data.Scale;
        spawner.hp = data.HP;
        spawner.atk = data.Atk;
        spawner.def = data.Def;
        spawner.cri = data.Cri;

        spawner.AnObjectID = ZenriMexMgr.GenADOID();

        triggerSpawners.Add(spawner);
    }

    /// <summary>
    /// The boss callback runs once for each Boss actor spawned; a null return from Spawn is skipped.
    /// </summary>
    private void SpawnActors(Action callbackOnBossSpawned = null) {
        int count = spawners.Count;
        Actor actor = null;
        for (int i=0; i<count; i++) {
            // Monster spawners spawn first, and the returned actor is checked only for the boss
            // callback.
            actor = spawners[i].Spawn();
            if (actor != null && actor.actorType == eActorType.Boss) {
                if (callbackOnBossSpawned != null) {
                    callbackOnBossSpawned();
                }
            }
        }

        count = triggerSpawners.Count;
        for (int i=0; i<count; i++) {
            // GameInProgress later waits until one of these trigger actors is active in the
            // hierarchy.
            actor = triggerSpawners[i].Spawn();
            triggerSpawners[i].gameObject.SetActive(false);
        }

        count = treasureBoxSpawners.Count;
        for (int i=0; i<count; i++) {
            actor = treasureBoxSpawners[i].Spawn();
        }
    }

    private void ChangeNextLevel() {
        // The hero and any live summon stop and go idle before the floor changes.
        character.SetFinalTargetExisted(false);
        character.ChangeState(eActorStateID.Idle);
        
        if (character.m_LiveSummon) {
            character.m_LiveSummon.ChangeState(eActorStateID.Idle);
        }

        // floor is raised before the lookup, so the scene name is the next floor's;
        // OnLevelWasLoaded then runs InitLevel for it.
        ++floor;
        DataFloor dataFloor = dataTutorialGame.GetDataFloor(floor);
        string sceneName = dataFloor.SceneName;

        NHLevelTransaction.FadeOut_And_LoadLevel(sceneName);

        // LevelLoad has no behaviour of its own, so the state machine stays there until InitLevel
        // chooses the next state.
        ChangeState("LevelLoad");
    }

    /// <summary>
    /// Returns the first monster spawner flagged as a boss, or null; trigger spawners are not
    /// searched.
    /// </summary>
    private NHScenarioSpawner FindBossSpawner() {
        NHScenarioSpawner bossSpawner = null;

        int count = spawners.Count;
        for (int i=0; i<count; i++) {
            if (spawners[i].boss) {
                bossSpawner = spawners[i];
                break;
            }
        }

        return bossSpawner;
    }

    #region StateMachine
    /// <summary>
    /// Base for the tutorial states, giving them the owner already cast to NHTutorialGame.
    /// </summary>
    protected class BaseState : NHActorStateMachine.NHActorState {
        protected NHTutorialGame Owner { get { return base.Owner as NHTutorialGame; } }
    }

    /// <summary>
    /// Runs a floor's tutorial event sequence: game start, first enemy, trigger enemy and portal,
    /// with time paused while each event plays.
    /// </summary>
    protected class GameInProgress : BaseState {
        /// <summary>
        /// True when entered from BossIntro, which skips the whole event sequence.
        /// </summary>
        private bool fromBossEnterance;

        public override void BeginState(object arg1, object arg2) {
            // arg1 must be a bool when it is given; null counts as a normal entry.
            if (arg1 != null) {
                fromBossEnterance = (bool)arg1;
            }
            else {
                fromBossEnterance = false;
            }

            // isGameProgress is true only while this state is active; EndState clears it.
            Owner.isGameProgress = true;
        }

        public override IEnumerator Coroutine() {
            // wait until loading of monster sprite is ended
            yield return null;

            if (!fromBossEnterance) {

                // No event starts before the fade-in has finished.
                while (!NHLevelTransaction.IsFinishFadeState(true)) {
                    yield return null;
                }

                // The game-start event runs only on the first floor.
                if (Owner.floor == 1 &&
                    NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.TutorialGameStart)) {

                    // Time scale is zero while the event manager waits, so gameplay freezes during
                    // the event but this coroutine keeps polling each frame; every event below
                    // uses the same pattern.
                    Time.timeScale = 0f;
                    while (NHEventManager.Instance.WaitingNeeded) {
                        yield return null;
                    }
                    Time.timeScale = 1f;
                }


                // Polls each frame until some enemy of the hero has the hero as its action target,
                // then checks the first-meeting event once.
                while (true) {
                    Actor actor = FindFirstMonster();
                    if (actor != null) {
                        if (NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.TutorialGameFirstMeetMob)) {
                            Time.timeScale = 0f;
                            while (NHEventManager.Instance.WaitingNeeded) {
                                yield return null;
                            }
                            Time.timeScale = 1f;
                        }
                        break;
                    }

                    yield return null;
                }

                // Only when the floor has trigger spawners: waits until any of their spawned
                // actors is active in the hierarchy, then checks the trigger-mob event.
                int triggerCount = Owner.triggerSpawners.Count;
                if (triggerCount > 0) {
                    while (true) {
                        bool spawned = false;
                        for (int i=0; i<triggerCount; i++) {
                            // LastSpawnedActor is dereferenced, so every trigger spawner must have
                            // spawned in SpawnActors.
                            if (Owner.triggerSpawners[i].LastSpawnedActor.gameObject.activeInHierarchy) {
                                spawned = true;
                                break;
                            }
                        }
                        if (spawned) {
                            break;
                        }

                        yield return null;
                    }

                    if (NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.TutorialGameMeetTriggerMob)) {
                        Time.timeScale = 0f;
                        while (NHEventManager.Instance.WaitingNeeded) {
                            yield return null;
                        }
                        Time.timeScale = 1f;
                    }
                }


                // Nothing in this state enables the portal; it waits for that each frame.
                while (!Owner.portal.enabled) {
                    yield return null;
                }

                // The hero's final target is cleared while the remaining mobs are fought, and
                // restored after the portal event so the hero heads for the portal.
                Owner.character.SetFinalTargetExisted(false);
                Owner.character.ChangeState(eActorStateID.Idle);

                // Every monster and trigger spawner must have a null LastSpawnedActor before the
                // portal event is checked.
                while (!IsAllMobDestroyed()) {
                    yield return null;
                }

                if (NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.TutorialGamePortalEnabled)) {
                    Time.timeScale = 0f;
                    while (NHEventManager.Instance.WaitingNeeded) {
                        yield return null;
                    }
                    Time.timeScale = 1f;
                }

                Owner.character.SetFinalTargetExisted(true);
            }
        }

        public override void EndState() {
            Owner.isGameProgress = false;
        }

        /// <summary>
        /// Returns the first enemy in the actor list whose action target is the hero, or null when
        /// there is none.
        /// </summary>
        private Actor FindFirstMonster() {
            Actor actor = null;
            var actorIter = Actor.ActorListIter;
            while (actorIter.MoveNext()) {
                Actor other = actorIter.Current;
                if (Owner.character.IsEnemy(other)) {
                    if (other.m_ActionTarget != null
                        && other.m_ActionTarget == Owner.character) {
                        actor = other;
                        break;
                    }

                }
            }

            return actor;
        }

        /// <summary>
        /// Treasure box spawners are left out of this check.
        /// </summary>
        private bool IsAllMobDestroyed() {
            int count = Owner.spawners.Count;
            NHScenarioSpawner spawner = null;
            for (int i=0; i<count; i++) {
                spawner = Owner.spawners[i];
                if (spawner.LastSpawnedActor != null) {
                    return false;
                }
            }

            count = Owner.triggerSpawners.Count;
            NHScenarioTriggerSpawner triggerSpawner = null;
            for (int i=0; i<count; i++) {
                triggerSpawner = Owner.triggerSpawners[i];
                if (triggerSpawner.LastSpawnedActor != null) {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Empty state held between ChangeNextLevel and the next InitLevel.
    /// </summary>
    protected class LevelLoad : BaseState {
    }

    /// <summary>
    /// Plays the boss intro and waits until the hero is within distance 10 of the boss. It then
    /// runs the meet-boss event with time paused, shows the boss HP bar and returns to
    /// GameInProgress with true, so the event sequence is skipped.
    /// </summary>
    protected class BossIntro : BaseState {
        private Npc boss;

        public override void BeginState(object arg1, object arg2) {
            base.BeginState(arg1, arg2);
            // arg1 must be the boss Npc, as InitLevel passes it.
            boss = (Npc)arg1;
        }

        public override IEnumerator Coroutine() {
            yield return null;

            yield return StartCoroutine(Owner.PlayingBossIntro(boss));

            // goto boss when pc is near boss
            while (Actor.Distance(boss, Owner.character) > 10) {
                yield return null;
            }

            if (NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.TutorialGameMeetBoss)) {
                Time.timeScale = 0f;
                while (NHEventManager.Instance.WaitingNeeded) {
                    yield return null;
                }
                Time.timeScale = 1f;
            }

            Owner.gameHUD.ShowBossHPBar();

            // Passing true marks this entry as coming from the boss intro.
            ChangeState("GameInProgress", true);
        }
    }

    /// <summary>
    /// Stops the hero, plays the boss death, runs the tutorial end event and ends the game as a
    /// victory, which leads to GoToTown.
    /// </summary>
    protected class BossDeath : BaseState {
        private Npc boss;

        public override void BeginState(object arg1, object arg2) {
            base.BeginState(arg1, arg2);
            boss = (Npc)arg1;
            Owner.character.SetFinalTargetExisted(false);
            Owner.character.ChangeState(eActorStateID.Idle);
        }

        public override IEnumerator Coroutine() {
            yield return StartCoroutine(Owner.PlayingBossDeath(boss));

            // The result of CheckEvent is not used; GoToTown waits on the event manager instead.
            NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.TutorialGameEnd);

            Owner.EndGame(eGameEnd.Victory);
        }
    }

    #endregion
}

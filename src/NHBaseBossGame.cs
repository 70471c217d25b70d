/*
 * Runs a single boss fight as a persistent game controller. Awake keeps only one instance alive
 * across scene loads and subscribes to death and town messages, ResetGame builds the player
 * character, and StartGame enters GameInProgress before InitLevel activates the route, spawns the
 * boss and hands control to the BossIntro state. The nested states drive the flow: BossIntro plays
 * the camera intro and re-enables input, and a boss death goes through BossDeath to
 * EndGame(Victory). A player death calls EndGame(Defeat), and GameOver reports the result to the
 * server in online mode before showing the win or fail popup.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;


public abstract class NHBaseBossGame : NHGameControllerEx
{
    /// <summary>
    /// Route index used for the start point, the active route object, the stage set and the spawner
    /// lookup throughout this class.
    /// </summary>
    protected const int routeID = 1;


    /// <summary>
    /// Filled by LoadStageSet from the subclass's GetBossInfo and passed on to the boss spawner.
    /// </summary>
    protected BossSpawnInfo bossInfo;

    /// <summary>
    /// Monster ID of the boss that died, sent as the cleared boss in the result request;
    /// OnActorDeath sets it to 0 when the player dies instead.
    /// </summary>
    protected int killedBossID;

    /// <summary>
    /// Set by LoadSpawner only when the route's spawner group, the spawner inside it and its
    /// component are all found; while it is null, InitLevel skips the boss HP bar and the intro.
    /// </summary>
    protected NHBossGameSpawner bossSpawner;

    protected abstract BossSpawnInfo GetBossInfo();

    /// <summary>
    /// Stage ID used when ZenriMexMgr has no stage (local mode); NHBossGameManager copies its own
    /// actID here for local games.
    /// </summary>
    public int actID = 1;

    /// <summary>
    /// Monster IDs of every Npc whose death reached OnActorDeath before the game ended, duplicates
    /// included, sent as an array in the result request.
    /// </summary>
    protected List<int> deathMonsterIDs = new List<int>(64);


    protected NHBaseBossGame()
    {
    }


    /// <summary>
    /// Calls ZenriMexMgr.GenADOID on every read rather than returning a stored value; LoadSpawner
    /// reads it once to give the spawned boss its object ID, and subclasses may override it.
    /// </summary>
    protected virtual uint bossAnObjcetID
    {
        get
        {
            return ZenriMexMgr.GenADOID();
        }
    }

    //=========================================================================
    //	BaseBossGame State
    //=========================================================================
    protected class BaseState : NHActorStateMachine.NHActorState
    {
        public BaseState()
        {
        }

        /// <summary>
        /// Hides the base Owner with an as-cast, so it yields null if the state machine belongs to
        /// something other than an NHBaseBossGame.
        /// </summary>
        protected NHBaseBossGame Owner
        {
            get
            {
                return base.Owner as NHBaseBossGame;
            }
        }
    }

    protected class GameInProgress : NHBaseBossGame.BaseState
    {
        public GameInProgress()
        {
        }

        /// <summary>
        /// BeginState and EndState pair up so that isGameProgress is true only while this state is
        /// active, which means it is false during BossIntro, BossDeath and GameOver.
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

    protected class BossIntro : NHBaseBossGame.BaseState
    {
        private Npc boss;

        public BossIntro()
        {
        }

        public override void BeginState(object arg1, object arg2)
        {
            base.BeginState(arg1, arg2);
            // arg1 must be the boss Npc; InitLevel passes bossSpawner.LastSpawnedActor.
            boss = (Npc)arg1;
            NHPopup_Chat.Hide(true);
        }
        /// <summary>
        /// Gives control back only after the intro: SetCharacter created the character with input
        /// off, and input is turned on once the camera sequence has ended.
        /// </summary>
        public override IEnumerator Coroutine()
        {
            NHLevelTransaction.FadeIn();
            yield return StartCoroutine(Owner.PlayingBossIntro(boss));
            Owner.character.InputEnabled = true;
            Owner.character.ChangeState(eActorStateID.DelayControlIdle, null);
            ChangeState("GameInProgress");
        }
    }

    protected class BossDeath : NHBaseBossGame.BaseState
    {
        private Npc boss;

        public BossDeath()
        {
        }

        public override void BeginState(object arg1, object arg2)
        {
            base.BeginState(arg1, arg2);
            // arg1 is the dead boss, passed in by OnActorDeath.
            boss = (Npc)arg1;
        }
        public override IEnumerator Coroutine()
        {
            // Wait Effect.
            yield return StartCoroutine(Owner.PlayingBossDeath(boss));
            // Victory is declared only after the clear camera sequence finishes, so the move to
            // GameOver comes after the effect.
            Owner.EndGame(eGameEnd.Victory);
        }
    }

    protected class GameOver : NHBaseBossGame.BaseState
    {
        private bool tempRewardReceived;

        /// <summary>
        /// Stays null until the server answers with a reward; in local mode it is never set, and
        /// the popup is shown with null.
        /// </summary>
        private NHResultInfo resultInfo;

        public GameOver()
        {
        }

        public override void BeginState(object arg1, object arg2)
        {
            NHPopup_Chat.Hide(true);
            // On victory the character is stopped, loses its final target flag and is cleared of
            // buffs before the result sequence; on defeat it is left as it is.
            if (Owner.gameEndType == eGameEnd.Victory)
            {
                Owner.character.SetFinalTargetExisted(false);
                Owner.character.ChangeState(eActorStateID.Idle);
                Owner.character.RemoveActiveBuff();

            }
        }
        public override IEnumerator Coroutine()
        {
            // Waits one frame before reading the owner, so values set right after EndGame in the
            // same frame, such as killedBossID = 0 after a player death, are already in place.
            yield return null;
            if (Owner.localGameMode == false)
            {
               
                // The result data is captured once here, and every retry resends these same
                // values.
                int clearBossID = Owner.killedBossID;
                int[] deathMonsterIDs = Owner.deathMonsterIDs.ToArray();
                double clearTime = 0.0;
                int atk = Owner.character.ATK;
                int def = Owner.character.DEF;
                int hp = Owner.character.HP;
                int cri = Owner.character.Cri;

                // Resends the request once a second until a _S2C_GameReward reply fills
                // resultInfo; there is no retry limit, so the popup waits for the server however
                // long that takes.
                while (true)
                {
                    yield return NHNet.Request("C2S_GameReusltReq", clearBossID, deathMonsterIDs, clearTime, atk, def, hp, (short)cri).
                        OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
                        {
                            // Any other reply packet returns Continue and keeps the request
                            // waiting; only _S2C_GameReward stops it.
                            switch (SRFCID)
                            {
                                case S2CMethodPacketID._S2C_GameReward:
                                    NHAsyncServerCaller.Params_S2C_GameReward gameReward = parameters as NHAsyncServerCaller.Params_S2C_GameReward;
                                    resultInfo = Owner.FillResultInfo(gameReward);
                                    return NHNet.eWait.Stop;
                            }
                            return NHNet.eWait.Continue;
                        });
                    if (resultInfo != null)
                        break;
                    yield return new WaitForSeconds(1);
                }
            }
            yield return new WaitForSeconds(3);
            // Abort never reaches this state because EndGame sends it straight to town, so only
            // Victory and Defeat have a popup.
            if (Owner.gameEndType == eGameEnd.Victory)
            {
                NHGUIPopup<NHPopup_ResultBossGame>.Show(resultInfo);
            }
            else if (Owner.gameEndType == eGameEnd.Defeat)
            {
                NHGUIPopup<NHPopup_ResultFailBossGame>.Show(resultInfo);
            }
        }
    }

    /// <summary>
    /// Handles the three messages subscribed in Awake and returns true for them; every other
    /// message goes to the base controller.
    /// </summary>
    public override bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
    {
        switch (messageType)
        {
            case eGameMessage.ActorDeath:
                {
                    sGMActorDeath d = (sGMActorDeath)arg1;
                    OnActorDeath(d.victim);
                    return true;
                }
            case eGameMessage.PauseGoToTown:
                {
                    EndGame(eGameEnd.Abort);
                    return true;
                }
            case eGameMessage.ResultGoToTown:
                {
                    // arg1 is unboxed as an int and then cast to the enum.
                    eResultGoToTown type = (eResultGoToTown)(int)arg1;
                    OnResultGoToTown(type);
                    return true;
                }
        }
        return base.GameMessageProc(messageType, arg1, arg2);
    }

    /// <summary>
    /// Keeps a single controller: if another NHGameController already exists, this object is
    /// destroyed at once, before base.Awake or any subscription runs. The surviving controller
    /// persists across scene loads until OnLevelWasLoaded finds that the game has ended.
    /// </summary>
    protected override void Awake()
    {
        if (NHGameController.instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        base.Awake();

        // Subscriptions are skipped when no message manager exists yet, and in that case deaths
        // and town requests never reach GameMessageProc.
        if (NHMessageObjectManager.Instance != null)
        {
            NHMessageObjectManager messageMgr = NHMessageObjectManager.Instance;
            messageMgr.SubscribeToMessage(eGameMessage.ActorDeath, this);
            messageMgr.SubscribeToMessage(eGameMessage.PauseGoToTown, this);
            messageMgr.SubscribeToMessage(eGameMessage.ResultGoToTown, this);
        }

        DontDestroyOnLoad(gameObject);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Builds the character and preloads both result popups, so GameOver can show either one
    /// without loading it first.
    /// </summary>
    protected override void ResetGame()
    {
        base.ResetGame();
        SetCharacter();
        NHMonoSingleton<NHGUIManager>.Instance.Preload(NHGUIPopup<NHPopup_ResultBossGame>.PopupName);
        NHMonoSingleton<NHGUIManager>.Instance.Preload(NHGUIPopup<NHPopup_ResultFailBossGame>.PopupName);
    }

    /// <summary>
    /// GameInProgress is set before the level loads; InitLevel then switches to BossIntro, which
    /// returns to GameInProgress when the intro ends.
    /// </summary>
    protected override IEnumerator StartGame()
    {
        yield return StartCoroutine(base.StartGame());
        ChangeState("GameInProgress");

        // Level
        yield return StartCoroutine(InitLevel());
    }

    /// <summary>
    /// A nonzero ZenriMexMgr.StageID means an online game that uses the server user's PVE kind and
    /// costume. Zero means local mode, where actID becomes the stage and the kind and level set in
    /// the inspector are used.
    /// </summary>
    protected virtual void SetCharacter()
    {
        stageID = ZenriMexMgr.StageID;

        if (stageID != 0)
        {
            UserStatInfo characterStat = ArdorServer.MyUser.ToCharacterStatInfo(eDeckType.PVE);
            characterKindType = (eCharacterKind)characterStat.m_KindID;
            costumeID = ArdorServer.MyUser.MainCharacter.costumeID;
            localGameMode = false;
        }
        else
        {
            stageID = actID;
            localGameMode = true;
        }

        Transform startPoint = GetStartPoint(routeID);
        characterTeamIDType = eTeamID.Blue;
        User inst = ArdorServer.MyUser;
        characterLevel = inst.Level;
        // In local mode a UserMock is given the chosen class, the exp for characterLevel and every
        // summon whose level is above 0, so the ToCharacterStatInfo call below reflects these
        // settings; the byte cast limits the summon slot indices to 0–255.
        if (localGameMode == true)
        {
            UserMock mockUser = inst as UserMock;
            if (mockUser != null)
            {
                mockUser.SetMainCharacter(characterKindType);

                int exp = TableUserLevel.Instance.GetLevelExp(characterLevel);
                mockUser.SetExp(exp);

                for (int i = 0; i < summonSkills.Length; ++i)
                {
                    NHGameController.SummonSkillInfo info = summonSkills[i];
                    if (info.level <= 0) continue;
                    mockUser.EquipSummons((byte)i, info.id, characterLevel, info.level, eDeckType.PVE);
                }
            }
        }

        // Created as a child of this controller with input off; BossIntro turns input on after the
        // intro.
        character = NHCharacterManager.Instance.CreateCharacter(ArdorServer.MyUser.ToCharacterStatInfo(eDeckType.PVE), ZenriMexMgr.GenADOID(), startPoint.position, ZenriMexMgr.MyPlayerID, eTeamID.Blue, false);
        if (character != null)
        {
            character.myTransform.parent = transform;
            character.InputEnabled = false;
        }
    }

    /// <summary>
    /// Order matters here. The route is activated and the stage spawned before AstarPath scans, so
    /// the pathfinding graph includes that stage, and the boss must exist before its HP bar and
    /// intro are set up.
    /// </summary>
    protected virtual IEnumerator InitLevel()
    {
        InitRoute(routeID);
        LoadStageSet(routeID);
        AstarPath.active.Scan();

        if (bossSpawner != null)
        {
            // BossHP
            gameHUD.InitBossHP((Npc)bossSpawner.LastSpawnedActor, bossSpawner.bossInfo.bossHPBarCount);
            gameHUD.ShowBossHPBar();

            Npc boss = (Npc)bossSpawner.LastSpawnedActor;
            ChangeState("BossIntro", boss);

            // Turns the player to face the boss; LookRotation uses the full vector between them,
            // including any difference in height.
            Vector3 direction = boss.myTransform.position - character.myTransform.position;
            Quaternion rotation = Quaternion.LookRotation(direction);
            character.SetRotation(rotation);
        }

        // Every Boss and SkillObject actor that exists at this point is put into NPC group 1.
        var iter =  Actor.ActorListIter;
        while (iter.MoveNext()) {
            var actor = iter.Current;
            if (actor.actorType == ZenriMex.eActorType.Boss || actor.actorType == ZenriMex.eActorType.SkillObject)
            {
                actor.GroupID = 1;
                NpcGroup.AddActor(1, actor);
            }
        }
        yield break;
    }

    /// <summary>
    /// Activates only the child of the StageSet-tagged object whose name equals the route name and
    /// deactivates all the others; if no such object exists, nothing changes. For example, with
    /// children A and B where only A matches, A ends up active and B inactive.
    /// </summary>
    protected void InitRoute(int route)
    {
        GameObject stageSet = GameObject.FindGameObjectWithTag("StageSet");
        if (stageSet == null) return;

        Transform routeTransfrom = stageSet.transform;
        int childCnt = routeTransfrom.childCount;
        string routeName = GetRouteName(route);
        for (int i = 0; i < childCnt; i++)
        {
            Transform child = routeTransfrom.GetChild(i);
            if (child.name == routeName)
                child.gameObject.SetActive(true);
            else child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ends the persistent controller's life: the first scene load after the game has ended
    /// destroys it, while loads during play leave it alone.
    /// </summary>
    new private void OnLevelWasLoaded(int level)
    {
        if (isGameEnd)
        {
            Destroy(gameObject);
            return;
        }
    }

    protected void LoadStageSet(int routeID)
    {
        bossInfo = GetBossInfo();

        Transform routeTransform = GetRouteTransform(routeID);

        LoadSpawner(bossInfo, routeTransform, ZenriMexMgr.GenADOID());
    }

    /// <summary>
    /// Searches the route for the spawner group, then for the spawner inside it, then for that
    /// spawner's NHBossGameSpawner. If any step finds nothing, it returns silently, bossSpawner
    /// stays unset, and no boss spawns.
    /// </summary>
    protected virtual void LoadSpawner(BossSpawnInfo data, Transform routeTransform, uint AnObjectID)
    {
        string spawnerGroupName = GetSpawnerGroupName(routeID);
        Transform spawnersTransform = NHCommonUtils.FindTransformRecursively(routeTransform, spawnerGroupName);
        if (spawnersTransform == null)
        {
            return;
        }

        string spawnerName = GetSpawnerName(routeID);
        Transform spawnerTransform = NHCommonUtils.FindTransformRecursively(spawnersTransform, spawnerName);
        if (spawnerTransform == null)
        {
            return;
        }
        bossSpawner = spawnerTransform.GetComponent<NHBossGameSpawner>();
        if (bossSpawner == null)
        {
            return;
        }
        bossSpawner.SetBossInfo(data, bossAnObjcetID);
        bossSpawner.Spawn();
    }

    /// <summary>
    /// Puts the HUD into cinema mode and shows the boss name at once, then polls the camera every
    /// frame for as long as it stays in BossIntro mode. The name is hidden on the frame the intro
    /// camera goes from Loop to End, and cinema mode ends once the camera leaves BossIntro.
    /// </summary>
    protected IEnumerator PlayingBossIntro(Npc boss)
    {
        gameHUD.SetCinemaicMode(true);

        string bossName = boss.DataMonster.GetStrName();
        string bossDesc = null;
        gameHUD.ShowBossIntro(bossName, bossDesc);

        SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.BossIntro, boss.transform, character.myTransform);

        CameraActorBSIntro.eBSIntro prevBossIntroStateType = CameraActorBSIntro.eBSIntro.Init;
        // If the camera never leaves BossIntro mode, this loop, and with it the BossIntro state,
        // never finishes.
        while (SingletonUtil<CameraMgr>.Instance.m_eCamActor == CameraMgr.eCameraActor.BossIntro)
        {
            CameraActorBSIntro bossIntro = (CameraActorBSIntro)SingletonUtil<CameraMgr>.Instance.CameraActor;
            if (bossIntro != null)
            {
                if (prevBossIntroStateType == CameraActorBSIntro.eBSIntro.Loop && bossIntro.StateType == CameraActorBSIntro.eBSIntro.End)
                    gameHUD.HideBossIntro();
                prevBossIntroStateType = bossIntro.StateType;
            }

            yield return null;
        }

        gameHUD.SetCinemaicMode(false);
    }

    /// <summary>
    /// Hides the chat and HUD and runs the BossClear camera, waiting until it reports Complete or
    /// leaves BossClear mode. It then makes the current clip the base BGM clip and puts the
    /// character into Picking control and Idle.
    /// </summary>
    protected IEnumerator PlayingBossDeath(Npc boss)
    {
        NHPopup_Chat.Hide(true);
        gameHUD.HideSummonSMImmediately();
        gameHUD.DisappearHUD(false);

        SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.BossClear, boss.transform, character.myTransform);

        while (SingletonUtil<CameraMgr>.Instance.m_eCamActor == CameraMgr.eCameraActor.BossClear)
        {
            CameraActorBSClear bossClear = (CameraActorBSClear)SingletonUtil<CameraMgr>.Instance.CameraActor;
            if (bossClear != null && bossClear.ClearStepType == CameraActorBSClear.eClearStep.Complete)
                break;
            yield return null;
        }
        BGMPlayer.instance.m_BaseAudioClip = BGMPlayer.instance.m_AudioClip;
        character.m_CurControlMode = ControlMode.Picking;
        character.ChangeState(eActorStateID.Idle, null, null);
    }

    /// <summary>
    /// Does nothing once the game has ended. Each Npc death records its monster ID, a boss death
    /// starts BossDeath and forces all other Npcs to die, and a player death ends the game as a
    /// defeat; other victims only have their ID recorded.
    /// </summary>
    protected virtual void OnActorDeath(Actor victim)
    {
        if (isGameEnd)
            return;

        Npc npc = victim as Npc;
        int killedMonsterID = 0;
        if (npc != null)
        {
            killedMonsterID = npc.monsterID;
            deathMonsterIDs.Add(killedMonsterID);
        }

        if (victim.actorType == eActorType.Boss)
        {
            // ChangeState runs before killedBossID is set; GameOver reads the value only later,
            // after BossDeath has finished.
            ChangeState("BossDeath", victim);
            killedBossID = killedMonsterID;
            KillAllEnemy();
        }
        else if (victim.actorType == eActorType.PC)
        {
            EndGame(eGameEnd.Defeat);
            killedBossID = 0;
        }
    }

    /// <summary>
    /// Sends a forced-death packet to every Npc that is not already in the Die state, so any
    /// monsters still alive when the boss falls die too.
    /// </summary>
    protected void KillAllEnemy()
    {
        LinkedList<Actor>.Enumerator it = Actor.ActorListIter;

        while (it.MoveNext())
        {
            Npc npc = it.Current as Npc;

            if (npc != null && npc.CurStateID != eActorStateID.Die)
            {
                npc.Send((ushort)S2CMethodPacketID._S2C_ActorDeathForce, Target.Broadcast);
            }
        }
    }

    /// <summary>
    /// Abort, sent from the pause menu, skips the result screen and goes straight to town; Victory
    /// and Defeat pass the type on to GameOver.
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
    }

    /// <summary>
    /// Guarded by resultTownEntered, so any request after the first, whether from the pause popup
    /// or the result popup, is ignored. The Town choice starts at the town location with 0, and any
    /// other choice starts at the world map with 1.
    /// </summary>
    protected void OnResultGoToTown(eResultGoToTown type)
    {
        if (resultTownEntered)
            return;

        if (type == eResultGoToTown.Town)
            NHScene_TownUI.SetTownStartLocation(NHScene_TownUI.eStartLocation.Town, 0);
        else
            NHScene_TownUI.SetTownStartLocation(NHScene_TownUI.eStartLocation.WorldMap, 1);

        ArdorServerCaller.Instance.C2S_EnterTown(eTownType.Normal);
        resultTownEntered = true;
        StartCoroutine(InitializingResultTownEntered());
    }

    /// <summary>
    /// Builds the result screen data from the current user and the server reward. Exp rate is the
    /// progress within the current level: with level exp 1000, next level exp 1500 and exp 1250,
    /// the rate is (1250−1000)/(1500−1000) = 0.5; at level 70 or above it is 0. Level-up compares
    /// the user's level now with the characterLevel recorded in SetCharacter.
    /// </summary>
    private NHResultInfo FillResultInfo(NHAsyncServerCaller.Params_S2C_GameReward gameReward)
    {
        User user = ArdorServer.MyUser;
        SummonsDeck deck = user.MainDeck;
        NHResultInfo info = new NHResultInfo();
        int level = user.Level;
        int exp = user.Exp;

        info.owner = character;
        info.guildName = string.Empty;
        info.characterLevel = level;
        info.characterName = user.Name;

        if (level < 70)
        {
            float curLevelExp = TableUserLevel.Instance.GetLevelExp(level);
            float nextLevelExp = TableUserLevel.Instance.GetLevelExp(level + 1);
            info.characterExpRate = (exp - curLevelExp) / (nextLevelExp - curLevelExp);
        }
        else
        {
            info.characterExpRate = 0f;
        }

        info.characterLevelUp = info.characterLevel != characterLevel;

        // Totals of all exp and gold entries in the reward.
        info.acquiredExp = gameReward.AddExps.Sum();
        info.acquiredGold = gameReward.AddGolds.Sum();

        for (int i = 0; i < info.summonInfos.Length; ++i)
            info.summonInfos[i] = new NHResultSummonInfo();

        // Entry i of SummonsOIDs and Exps fills summonInfos[i], so the reward arrays must be no
        // longer than summonInfos. Summons not found in the main deck are skipped and keep a blank
        // entry.
        for (int i = 0; i < gameReward.SummonsOIDs.Length; ++i)
        {
            byte slot = deck.GetSummonSlot(gameReward.SummonsOIDs[i]);
            Summons summons = deck.GetSummons(slot);
            if (summons == null)
                continue;

            int fullLevel = summons.FullLv;
            // Both levels are capped at the summon's FullLv, and at the cap expRate stays 0.
            // Example: FullLv 30, Level 29 and exp worth level 31 give prevLevel 29, newLevel 30,
            // rate 0 and levelUp true.
            int prevLevel = System.Math.Min((int)summons.Level, fullLevel);
            int newLevel = System.Math.Min((int)TableUserLevel.Instance.CaclLevel(gameReward.Exps[i]), fullLevel);
            float expRate = 0f;
            if (newLevel < fullLevel)
            {
                float summonExp = gameReward.Exps[i];
                float curLevelExp = TableUserLevel.Instance.GetLevelExp(newLevel);
                float nextLevelExp = TableUserLevel.Instance.GetLevelExp(newLevel + 1);
                expRate = (summonExp - curLevelExp) / (nextLevelExp - curLevelExp);
            }

            info.summonInfos[i].summonID = summons.KindID;
            info.summonInfos[i].level = newLevel;
            info.summonInfos[i].expRate = expRate;
            if (prevLevel != newLevel)
                info.summonInfos[i].levelUp = true;
        }

        for (int i = 0; i < info.rewardInfos.Length; ++i)
            info.rewardInfos[i] = new NHResultRewardInfo();

        // RewardTypes, RewardVlus and RewardCousnts are parallel arrays read by the same index,
        // and every reward here is marked as non-event.
        for (int i = 0; i < gameReward.RewardTypes.Length; ++i)
        {
            info.rewardInfos[i].type = (eRewardType)gameReward.RewardTypes[i];
            info.rewardInfos[i].id = gameReward.RewardVlus[i];
            info.rewardInfos[i].count = gameReward.RewardCousnts[i];
            info.rewardInfos[i].eventReward = false;
        }

        return info;
    }
}

/*
 * Shared base for scenario stage controllers: a single persistent instance that Init configures
 * with difficulty, region and act, plus helpers that subclasses call to build and run a stage.
 * Route activation, prop culling near spawners, background setup and live-summon placement prepare
 * the level, and the boss intro and clear camera coroutines play the cinematics. OnActorDeath
 * records killed monsters, opens the portal once every spawner's last actor is dead, and ends the
 * stage on a boss or player death, so the spawner lists and the portal must be set before it runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

public class NHBaseScenarioGame : NHGameControllerEx
{
    public eGameDifficultyType difficultyType = eGameDifficultyType.Normal;

    public int regionID;

    public int actID;

    protected int routeID = 0;
    /// <summary>
    /// The stage floor, returned by GetFloor; it starts at 1.
    /// </summary>
    protected int floor = 1;

    protected int killedBossID;

    protected NHScenarioPortal portal;

    protected GameObject obstacleRoot;

    /// <summary>
    /// Spawners whose last actors must all be dead before the portal opens; spawners and
    /// triggerSpawners also mark the areas where InitProp keeps props.
    /// </summary>
    protected List<NHScenarioSpawner> spawners = new List<NHScenarioSpawner>();
    protected List<NHScenarioTriggerSpawner> triggerSpawners = new List<NHScenarioTriggerSpawner>();
    protected List<NHScenarioSpawner> treasureBoxSpawners = new List<NHScenarioSpawner>();

    protected List<int> deathMonsterIDs = new List<int>(64);

    /// <summary>
    /// Scratch list reused by InitProp and cleared at the start of each call.
    /// </summary>
    protected List<GameObject> deletedProps = new List<GameObject>(64);


    public NHBaseScenarioGame()
    {
    }

    /// <summary>
    /// The same single-instance rule as the boss game: a second controller destroys itself before
    /// base.Awake runs.
    /// </summary>
    protected override void Awake()
    {
        if (NHGameController.instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        base.Awake();

        DontDestroyOnLoad(gameObject);
    }

    public virtual void Init(eGameDifficultyType difficultyType, int regionID, int actID)
    {
        this.difficultyType = difficultyType;
        this.regionID = regionID;
        this.actID = actID;
    }

    /// <summary>
    /// Unlike the boss game version, the name appears only on the frame the camera moves from Enter
    /// to Loop, and it is hidden on the move from Loop to End.
    /// </summary>
    protected IEnumerator PlayingBossIntro(Npc boss)
    {
        gameHUD.SetCinemaicMode(true);

        SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.BossIntro, boss.transform, character.myTransform);

        CameraActorBSIntro.eBSIntro prevBossIntroStateType = CameraActorBSIntro.eBSIntro.Init;
        while (SingletonUtil<CameraMgr>.Instance.m_eCamActor == CameraMgr.eCameraActor.BossIntro)
        {
            CameraActorBSIntro bossIntro = (CameraActorBSIntro)SingletonUtil<CameraMgr>.Instance.CameraActor;
            if (bossIntro != null)
            {
                if (prevBossIntroStateType == CameraActorBSIntro.eBSIntro.Enter && bossIntro.StateType == CameraActorBSIntro.eBSIntro.Loop)
                {
                    string bossName = boss.DataMonster.GetStrName();
                    string bossDesc = null;
                    gameHUD.ShowBossIntro(bossName, bossDesc);
                }

                if (prevBossIntroStateType == CameraActorBSIntro.eBSIntro.Loop && bossIntro.StateType == CameraActorBSIntro.eBSIntro.End)
                    gameHUD.HideBossIntro();

                prevBossIntroStateType = bossIntro.StateType;
            }

            yield return null;
        }

        gameHUD.SetCinemaicMode(false);
    }

    /// <summary>
    /// The same clear sequence as the boss game: it waits for Complete or a change of camera mode,
    /// then returns the character to Picking control and Idle.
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
    /// Keeps a prop only if it lies within 45 units (2025 squared) of any spawner or trigger
    /// spawner, and destroys the rest after the scan. For example, a prop 40 units from a spawner
    /// has a squared distance of 1600 &lt; 2025 and is initialised. With low graphics,
    /// checkDistance is false, isVisible stays false, and every prop is destroyed.
    /// </summary>
    protected void InitProp()
    {
        bool checkDistance = !OptionMgr.isGraphicsLevelLow;
        LinkedList<Actor>.Enumerator it = Actor.ActorListIter;

        float visibleSqrDistance = 45 * 45;
        deletedProps.Clear();
        while (it.MoveNext())
        {
            NHGameProp prop = it.Current as NHGameProp;

            if (prop == null)
                continue;

            bool isVisible = false;

            if (checkDistance == true)
            {
                int c = spawners.Count;
                for (int i = 0; i < c; ++i)
                {
                    Vector3 temp = spawners[i].transform.position - prop.myTransform.position;
                    if (temp.sqrMagnitude < visibleSqrDistance)
                    {
                        isVisible = true;
                        break;
                    }
                }
                if (isVisible == false)
                {
                    c = triggerSpawners.Count;
                    for (int i = 0; i < c; ++i)
                    {
                        Vector3 temp = triggerSpawners[i].transform.position - prop.myTransform.position;
                        if (temp.sqrMagnitude < visibleSqrDistance)
                        {
                            isVisible = true;
                            break;
                        }
                    }
                }
            }

            if (isVisible)
                prop.Init();
            else
                deletedProps.Add(prop.gameObject);
        }

        int deletePropCount = deletedProps.Count;
        for (int i = 0; i < deletePropCount; ++i)
            Destroy(deletedProps[i]);
    }

    /// <summary>
    /// Looks up the Background-tagged object; if one is found, it must carry an NHBackground, which
    /// receives the obstacle root.
    /// </summary>
    protected void InitBackground(GameObject obstacleRoot)
    {
        GameObject obj = GameObject.FindGameObjectWithTag("Background");
        if (obj != null)
        {
            background = obj.GetComponent<NHBackground>();
            background.Init(obstacleRoot);
        }
    }
    /// <summary>
    /// Counts the spawners and trigger spawners whose last spawned actor exists and is not in Die,
    /// and enables the portal when none remain. For example, three spawners with actors dead, dead
    /// and alive give a count of 1, and the portal is left as it is. A spawner that has no actor
    /// yet counts as done.
    /// </summary>
    protected virtual void OnActorDeath(Actor victim)
    {
        if (isGameEnd)
            return;

        Npc killer = victim as Npc;
        int killedMonsterID = 0;
        if (killer != null)
        {
            killedMonsterID = killer.monsterID;
            deathMonsterIDs.Add(killedMonsterID);
        }

        int spawnersCount = spawners.Count;
        NHScenarioSpawner tmp;
        int haveToDieCount = 0;
        for (int i = 0; i < spawnersCount; i++)
        {
            tmp = spawners[i];
            if (tmp.LastSpawnedActor == null || tmp.LastSpawnedActor.CurStateID == eActorStateID.Die)
                continue;
            ++haveToDieCount;
        }

        int triggerSpawnersCount = triggerSpawners.Count;
        NHScenarioTriggerSpawner tmpTr;
        for (int i = 0; i < triggerSpawnersCount; i++)
        {
            tmpTr = triggerSpawners[i];
            if (tmpTr.LastSpawnedActor == null || tmpTr.LastSpawnedActor.CurStateID == eActorStateID.Die)
                continue;
            ++haveToDieCount;
        }
        if (haveToDieCount == 0)
            portal.enabled = true;

        // Boss and player deaths behave as in the boss game: a boss death starts BossDeath and
        // forces the other Npcs to die, and a player death is a defeat.
        if (victim.actorType == eActorType.Boss)
        {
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
    /// Moves the live summon 1 unit behind the start point, snapped to the nearest walkable node.
    /// If that node is not walkable, it tries 1 unit ahead of the start point and then that offset
    /// rotated by 90°, 180° and 270°, taking the first walkable one without snapping; if none is
    /// walkable, it keeps the unsnapped point behind the start.
    /// </summary>
    protected void InitLiveSummon(Transform startPoint, int floor)
    {
        LiveSummon liveSummon = character.m_LiveSummon;
        if (liveSummon == null)
            return;

        var movePos = startPoint.position + (-startPoint.forward) * 1f;
        var nearest = AstarPath.active.GetNearest(movePos);
        if (nearest.node.Walkable)
        {
            movePos = nearest.clampedPosition;
        }
        else
        {
            for (int i = 0; i < 4; ++i)
            {
                var target = startPoint.position;
                var quat = Quaternion.Euler(0f, 90 * i, 0f);
                target += quat * startPoint.forward;
                if (AstarPath.active.GetNearest(target).node.Walkable)
                {
                    movePos = target;
                    break;
                }
            }
        }

        liveSummon.rvoController.Teleport(movePos);
        liveSummon.ChangeState(eActorStateID.Idle);
    }

    public override int GetFloor()
    {
        return floor;
    }
}

/*
 * Sets up a gold-dungeon stage for a multiplayer game built on NHMultiGame. Init looks up the
 * dungeon record by the inherited stageID and takes the route from the current floor.
 * InitStageSetIDs turns m_StageSetIDs into table rows. LoadStageSet then copies the current
 * floor's rows onto spawner components found by group name under the route transform, and
 * activates the obstacle children. InitStageSetIDs must run before LoadStageSet, and Init before
 * GetDataFloor, because those calls read the lists and dataStage that the earlier calls fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ZenriMex;

internal class NHMultiDungeonGame : NHMultiGame
{
    /// <summary>
    /// Null until Init runs; Init and GetDataFloor both dereference it.
    /// </summary>
    DataGoldDungeon             dataStage;
    /// <summary>
    /// Kept parallel to stageSetIndexes: stageSetIndexes[i] is the position in m_StageSetIDs of
    /// stageSets[i]. With IDs [a, b, c] where b has no row, stageSets holds the rows for a and c
    /// and the indexes are [0, 2].
    /// </summary>
    protected List<DataGoldDungeonStageSet> stageSets = new List<DataGoldDungeonStageSet>();
    private List<int> stageSetIndexes = new List<int>();

    public NHMultiDungeonGame()
        : base()
    {
    }

    public override void Init(eGameDifficultyType difficultyType, int regionID, int actID)
    {
        base.Init(difficultyType, regionID, actID);

        // Runs after base.Init, so it reads the stageID and floor the base holds at that point.
        dataStage = TableData<TableGoldDungeon, DataGoldDungeon>.Instance.Find(stageID);

        DataFloor dataFloor = dataStage.GetDataFloor(floor);
        routeID     = dataFloor.RouteID;
        
    }

    protected override IEnumerator StartGame()
    {
        // Waits for the base start sequence to finish before the auto mode is applied.
        yield return StartCoroutine(base.StartGame());

        SetAutoModeType(GlobalData.Instance.m_Auto);
    }



    protected override void InitStageSetIDs()
    {
        // Cleared first so a repeated call does not append duplicates. IDs with no table entry are
        // skipped; each kept entry remembers its index in m_StageSetIDs.
        stageSets.Clear();
        stageSetIndexes.Clear();
        for (int i = 0; i < m_StageSetIDs.Count; i++)
        {
            DataGoldDungeonStageSet data = TableData<TableGoldDungeonStageSet, DataGoldDungeonStageSet>.Instance.FindStageSet(m_StageSetIDs[i]);
            if (data != null)
            {
                stageSets.Add(data);
                stageSetIndexes.Add(i);
            }
        }
    }

    protected override void LoadStageSet(int routeID)
    {
        int size = stageSets.Count;

        Transform routeTransform = GetRouteTransform(routeID);

        // spawnerNumber numbers trigger spawners within a group and restarts at 1 when the group
        // changes. Trigger rows in groups 1, 1, 2 get numbers 1, 2, 1. Because it only resets on a
        // change, groups 1, 2, 1 get 1, 1, 1.
        int spawnerNumber = 1;
        int group = 1;

        // Clearing here keeps a repeated load from holding spawners from an earlier floor or
        // route.
        spawners.Clear();
        triggerSpawners.Clear();
        treasureBoxSpawners.Clear();

        for (int i = 0; i < size; i++)
        {
            DataGoldDungeonStageSet data = stageSets[i];

            // m_AnObjectIDs is parallel to m_StageSetIDs, so it is read at the set's index there;
            // the id is read before the floor filter, so sets from other floors still need a slot.
            uint AnObjectID = m_AnObjectIDs[stageSetIndexes[i]];

            if (data.Floor != floor)
            {
                continue;
            }

            // Monster and TreasureBox rows share one path. Rows of any other spawner type load
            // nothing.
            if (data.SpawnerType == eScenarioSpawner.Monster || data.SpawnerType == eScenarioSpawner.TreasureBox)
            {
                LoadSpawner(data, routeTransform, AnObjectID);
            }
            else if (data.SpawnerType == eScenarioSpawner.TriggerMonster)
            {
                if (data.Group != group)
                {
                    spawnerNumber = 1;
                    group = data.Group;
                }

                LoadTriggerSpawner(data, routeTransform, spawnerNumber, AnObjectID);

                spawnerNumber++;
            }

        }
        
        // Obstacle load
        string obstacleName = GetObstacleName();
        // The obstacle node is optional. If it is not found, obstacleRoot keeps its previous
        // value.
        Transform obsTransform = NHCommonUtils.FindTransformRecursively(routeTransform, obstacleName);
        if (obsTransform != null)
        {
            obstacleRoot = obsTransform.gameObject;
            for (int i = 0, imax = obsTransform.childCount; i < imax; i++)
            {
                Transform child = obsTransform.GetChild(i);
                child.gameObject.SetActive(true);
            }
        }
        
    }

    /// <summary>
    /// Claims the first child under the group transform whose type matches and that is not yet in
    /// its list. Two rows in the same group therefore take successive children. A row is dropped if
    /// the group or a free child is missing.
    /// </summary>
    void LoadSpawner(DataGoldDungeonStageSet data, Transform routeTransform, uint AnObjectID)
    {
        // Spawner load
        string groupName = GetSpawnerGroupName(data.Group);

        Transform spawnerTransform = NHCommonUtils.FindTransformRecursively(routeTransform, groupName);
        if (spawnerTransform == null)
        {
            return;
        }

        NHScenarioSpawner spawner = null;
        for (int i = 0; i < spawnerTransform.childCount; i++)
        {
            Transform child = spawnerTransform.GetChild(i);
            if (child != null)
            {
                NHScenarioSpawner childSpawner = child.GetComponent<NHScenarioSpawner>();
                if (childSpawner != null && childSpawner.spawnerType == data.SpawnerType)
                {
                    if (childSpawner.spawnerType == eScenarioSpawner.Monster)
                    {
                        if (spawners.Contains(childSpawner) == false)
                        {
                            spawner = childSpawner;
                            break;
                        }
                    }
                    else if (childSpawner.spawnerType == eScenarioSpawner.TreasureBox)
                    {
                        if (treasureBoxSpawners.Contains(childSpawner) == false)
                        {
                            spawner = childSpawner;
                            break;
                        }
                    }
                }
            }
        }

        if (spawner == null)
        {
            return;
        }

        spawner.stageSetID       = data.ID;
        // Difficulty, region and act are fixed to Normal, 0 and 0, not taken from the arguments of
        // Init.
        spawner.difficultyType   = eGameDifficultyType.Normal;
        spawner.regionID         = 0;
        spawner.actID            = 0;
        spawner.floor            = data.Floor;
        spawner.group            = data.Group;
        spawner.spawnerType      = data.SpawnerType;
        spawner.characterID      = data.CharacterID;
        spawner.level            = data.Level;
        // Any nonzero Boss value counts as a boss.
        spawner.boss             = data.Boss != 0 ? true : false;
        spawner.scale            = data.Scale;

        spawner.hp               = data.HP;
        spawner.atk              = data.Atk;
        spawner.def              = data.Def;
        spawner.cri              = data.Cri;

        spawner.bossHPBarCount   = data.BossHPBarCount;

        spawner.AnObjectID       = AnObjectID;
        
        // Adding the spawner marks it as claimed, so later rows in the same group skip it.
        if (spawner.spawnerType == eScenarioSpawner.Monster)
        {
            spawners.Add(spawner);
        }
        else if (spawner.spawnerType == eScenarioSpawner.TreasureBox)
        {
            treasureBoxSpawners.Add(spawner);
        }
    }

    /// <summary>
    /// Finds the spawner by the name for spawnerNumber under the trigger group. It has no claimed
    /// check, and a missing transform or component drops the row. Unlike LoadSpawner, it sets no
    /// stageSetID or bossHPBarCount.
    /// </summary>
    void LoadTriggerSpawner(DataGoldDungeonStageSet data, Transform routeTransform, int spawnerNumber, uint AnObjectID)
    {
        string triggerGroupName = GetTriggerSpawnerGroupName(data.Group);
        Transform triggerSpawnerTransform = NHCommonUtils.FindTransformRecursively(routeTransform, triggerGroupName);
        if (triggerSpawnerTransform == null)
        {
            return;
        }

        string spawnerTransformName = GetSpawnerName(spawnerNumber);
        Transform spawnerTransform = NHCommonUtils.FindTransformRecursively(triggerSpawnerTransform, spawnerTransformName);
        if (spawnerTransform == null)
        {
            return;
        }

        NHScenarioTriggerSpawner spawner = spawnerTransform.GetComponent<NHScenarioTriggerSpawner>();
        if (spawner == null)
        {
            return;
        }

        spawner.difficultyType   = eGameDifficultyType.Normal;
        spawner.regionID         = 0;
        spawner.actID            = 0;
        spawner.floor            = data.Floor;
        spawner.group            = data.Group;
        spawner.spawnerType      = data.SpawnerType;
        spawner.characterID      = data.CharacterID;
        spawner.level            = data.Level;
        spawner.boss             = data.Boss != 0 ? true : false;
        spawner.scale            = data.Scale;

        spawner.hp               = data.HP;
        spawner.atk              = data.Atk;
        spawner.def              = data.Def;
        spawner.cri              = data.Cri;

        spawner.AnObjectID       = AnObjectID;

        triggerSpawners.Add(spawner);
    }

    protected override DataFloor GetDataFloor(int floor)
    {
        // Depends on dataStage, so it needs Init to have run first.
        return dataStage.GetDataFloor(floor); 
    }



}

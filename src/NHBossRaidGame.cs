/*
 * Single-boss raid game that gets its stage name and boss stats the same way as the multi raid,
 * through the boss battle row's No. It also places the boss itself: LoadSpawner finds the spawner
 * at index 1 under the route transform, gives it the boss parameters and spawns at once.
 */
using System.Collections;
using UnityEngine;

public class NHBossRaidGame : NHBaseBossGame
{
 
    protected override IEnumerator StartGame()
    {
        yield return StartCoroutine(base.StartGame());

        SetAutoModeType(GlobalData.Instance.m_Auto);

        DataBossBTL dataBossInfo = TableData<TableBossBTL, DataBossBTL>.Instance.Find(stageID);
        string stageName = TextLoader.Get(Files.BossBTL, dataBossInfo.No);
        gameHUD.InitStageName(stageName);
        gameHUD.ShowStageIntro(stageName);
    }

    protected override BossSpawnInfo GetBossInfo()
    {
        DataBossBTL dataStage = TableData<TableBossBTL, DataBossBTL>.Instance.Find(stageID);

        DataBossStageSet data = TableData<TableBossStageSet, DataBossStageSet>.Instance.Find( dataStage.No );
        
        BossSpawnInfo info = new BossSpawnInfo();
        info.Set(data.CharacterID, data.Level, data.Scale, data.HP, data.Atk, data.Def, data.Cri, data.BossHPBarCount, data.ID);
        
        return info;
    }

    protected override void LoadSpawner(BossSpawnInfo data, Transform routeTransform, uint AnObjectID)
    {
        string MiddleSpawnerGroupName = GetSpawnerGroupName(1);
        Transform MiddleSpawnerGroup  = NHCommonUtils.FindTransformRecursively(routeTransform, MiddleSpawnerGroupName);
        // A missing group, spawner or spawner component ends the method quietly, and no boss is
        // spawned.
        if(null == MiddleSpawnerGroup)
        {
            return;
        }
        string MiddleSpawnerName = GetSpawnerName(1);
        Transform MiddleSpawner= NHCommonUtils.FindTransformRecursively(MiddleSpawnerGroup, MiddleSpawnerName);
        if(null == MiddleSpawner)
        {
            return;
        }

        bossSpawner = MiddleSpawner.GetComponent<NHBossGameSpawner>();

        if (null == bossSpawner)
        {
            return;
        }

        // In local mode, the spawner's test type decides whether it uses these parameters, table
        // stats or fixed test values.
        if (localGameMode)
        {
            bossSpawner.SetBossBalanceTesetInfo(data, AnObjectID);
        }
        else
        {
            bossSpawner.SetBossInfo(data, AnObjectID);
        }
        
        // Spawn reads bossInfo at call time, so it must come after the info has been set.
        bossSpawner.Spawn();
    }
}

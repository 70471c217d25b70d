/*
 * Multi-player raid variant of the boss game. After the shared startup, it applies the auto mode
 * and shows a stage name from the boss battle text file keyed by the battle row's No. That same No
 * also selects the boss stage-set row that supplies the spawn parameters.
 */
using System.Collections;
using UnityEngine;

public class NHBossMultiRaidGame : NHMultiBossGame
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
}

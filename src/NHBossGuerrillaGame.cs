/*
 * Runs a guerrilla boss stage. After the shared multi-boss startup, it applies the stored auto
 * mode and shows the stage title in the HUD. It builds the boss's spawn parameters from the
 * guerrilla stage-set row that m_BossStageSetID selects, using that row's ID as stageSetID.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class NHBossGuerrillaGame : NHMultiBossGame {
    protected override IEnumerator StartGame()
    {
        yield return StartCoroutine(base.StartGame());

        SetAutoModeType(GlobalData.Instance.m_Auto);

        string stageName = GetStageName();
        // The name is null when the stage is not in the user's guerrilla event list, and then the
        // HUD name and intro are skipped.
        if (null != stageName)
        {
            gameHUD.InitStageName(stageName);
            gameHUD.ShowStageIntro(stageName);
        }
    }

    protected override BossSpawnInfo GetBossInfo()
    {
        DataGuerrillaStage data_gStage = TableData<TableGuerrillaStage, DataGuerrillaStage>.Instance.Find(stageID);
        DataGuerrillaStageSet data = TableData<TableGuerrillaStageSet, DataGuerrillaStageSet>.Instance.Find(m_BossStageSetID);
        
        BossSpawnInfo info = new BossSpawnInfo();
        info.Set(data.CharacterID, data.Level, data.Scale, data.HP, data.Atk, data.Def, data.Cri, data.BossHPBarCount, data.ID);

        return info;
    }

    private string GetStageName()
    {
        string stageName = null;
        DataGuerrillaStage data_gStage = TableData<TableGuerrillaStage, DataGuerrillaStage>.Instance.Find(stageID);
        // A linear scan of the event entries; the first entry whose id matches the stage row's ID
        // supplies the title.
        for(int i = 0 ; i < ZenriMex.ArdorServer.MyUser.evnetList.guerillaDg.GuerillaDgInfo.Length; i++) {
            if(ZenriMex.ArdorServer.MyUser.evnetList.guerillaDg.GuerillaDgInfo[i].id == data_gStage.ID) {
                stageName = ZenriMex.ArdorServer.MyUser.evnetList.guerillaDg.GuerillaDgInfo[i].GetStageTitle();
                break;
            }
        }
        return stageName;
    }
}

/*
 * Collects per-hit damage records for the player side and the monster side during a battle, then
 * dumps them to disk as JSON. BattleLogStart must run first: it stores the reference time that
 * GetLogTime subtracts, and it empties both lists. Callers add records with PushUserLog and
 * PushMonsterLog. FileWrite then names two files after the current stage, writes each list through
 * DoWrite and clears both lists.
 */
using ZenriMex;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

class BattleLog_User
{
    public double m_Time;
    public int m_StageSetID;
    public int m_TargetID;
    public int m_SkillID;
    public int m_Damage;
    public int m_ProtectedDamage;
    public string m_DamageType = string.Empty;
    public string m_DamageElement = string.Empty;
    public string m_TargetElement = string.Empty;
}

class BattleLog_Monster
{
    public double m_Time;
    public int m_StageSetID;
    public int m_TargetID;
    public int m_Damage;
    public int m_ProtectedDamage;
    public string m_DamageType = string.Empty;
    public string m_DamageElement = string.Empty;
    public string m_TargetElement = string.Empty;
}

static class BattleLog
{
    static List<BattleLog_User> m_UserLogList = new List<BattleLog_User>();
    static List<BattleLog_Monster> m_MonsterLogList = new List<BattleLog_Monster>();

    /// <summary>
    /// Unity Time.time at battle start. GetLogTime returns the seconds elapsed since then: a start
    /// of 12.5 and a Time.time of 20.0 give 7.5.
    /// </summary>
    static float m_StartTime = 0.0f;

    public static void BattleLogStart(float startTime)
    {
        m_StartTime = startTime;
        m_UserLogList.Clear();
        m_MonsterLogList.Clear();
    }

    public static float GetLogTime()
    {
        return Time.time - m_StartTime;
    }

    public static void PushUserLog(BattleLog_User Log)
    {
        m_UserLogList.Add(Log);
    }

    public static void PushMonsterLog(BattleLog_Monster Log)
    {
        m_MonsterLogList.Add(Log);
    }
    
    public static void FileWrite()
    {
        int diffID = 0;
        int regionID = 0;
        int actID = 0;

        // With no stage set, nothing is written and both lists are kept rather than cleared.
        if (ZenriMexMgr.StageID == 0)
        {
            return;
        }

        if (ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame)
        {
            var scenarioData = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(ZenriMexMgr.StageID);

            if (scenarioData != null)
            {
                // If the stage is missing from the scenario table, all three ids stay 0.
                diffID = (byte)scenarioData.Difficulty;
                regionID = scenarioData.RegionID;
                actID = scenarioData.ActID;
            }
        }
        else
        {
            diffID = (byte)(ZenriMexMgr.gameDiffType);
            regionID = 0;
            actID = ZenriMexMgr.StageID;
        }

        if (Directory.Exists(@".\BattleLog") == false)
        {
            Directory.CreateDirectory(@".\BattleLog");
        }

        string Filename = DateTime.Now.ToString("yyyyMMddhhmmss");

        // The three ids are appended with no separator, so difficulty 2, region 1 and act 15 give
        // a middle part of 2115. Both files share the same timestamp prefix.
        string strPath = @".\BattleLog\" + Filename + '_' + diffID + regionID + actID + "_battlelog_User.txt";
        DoWrite(strPath, m_UserLogList);

        strPath = @".\BattleLog\" + Filename + '_' + diffID + regionID + actID + "_battlelog_Monster.txt";
        DoWrite(strPath, m_MonsterLogList);

        m_UserLogList.Clear();
        m_MonsterLogList.Clear();
    }

    static void DoWrite(string path, System.Object Data)
    {
        TextWriter Writer = new StreamWriter(path);
        if (Writer == null)
            return;

        // LitJson serializes the list and the result is reformatted before writing; StreamWriter
        // replaces any existing file at the path.
        string json = JsonFormatter.PrettyPrint(JsonMapper.ToJson(Data));
        Writer.Write(json);

        Writer.Flush();
        Writer.Close();
    }
}

/*
 * Holds a boss's spawn parameters and turns them into a monster at a scene marker. A caller first
 * fills bossInfo through SetBossInfo or SetBossBalanceTesetInfo and then calls Spawn. Spawn copies
 * level and combat stats into a base stat record, has the character manager create the monster at
 * the spawner's position and rotation, and keeps it as the last spawned actor.
 */
using System;
using UnityEngine;

[Serializable]
public class BossSpawnInfo
{
    public int characterID;     //보스 characterID
    public int hp;              // 보스 체력
    public int atk;             // 공격력
    public int def;             // 방어력
    public int cri;             // 치명타
    public int bossHPBarCount;  // 레어몬스터 HP 칸수
    public int stageSetID = 1;  // 스테이지 세팅 ID, 스테이지 세팅Table에서 읽어옴.
    public int level = 1;       // 보스 Lv 
    public float scale = 1.0f;  // 보스 크기

    public BossSpawnInfo() {}

    /// <summary>
    /// Overwrites every field at once, so stageSetID and level lose their default of 1.
    /// </summary>
    public void Set(int ID, int Lv, float Scale, int HP, int Atk, int Def, int Cri, int bossHPBarCount, int stageSetID)
    {
        this.characterID    = ID;
        this.level          = Lv;
        this.scale          = Scale;
        this.hp             = HP;
        this.atk            = Atk;
        this.def            = Def;
        this.cri            = Cri;
        this.bossHPBarCount = bossHPBarCount;
        this.stageSetID     = stageSetID;
    }
}

public class NHBossGameSpawner : MonoBehaviour
{
    /// <summary>
    /// Passed to CreateMonster, so every monster created here is flagged as a boss.
    /// </summary>
    const bool boss = true;

    public enum BossBalanceTestType {
        Default = 0,
        CharID,
        Manual
    }

    public BossSpawnInfo bossInfo = new BossSpawnInfo();
    public BossBalanceTestType bossTestType;

    //프리팹이 선택되지 않은 초기화 오브젝트 배정.
    public uint m_AnObjectID = 0;

    Actor lastSpawnedActor;
    public Actor LastSpawnedActor { get { return lastSpawnedActor; } }

    public Actor Spawn()
    {
        Actor actor = null;

        // Only level, hp, atk, def and cri reach the stat record; this call does not forward scale
        // or bossHPBarCount.
        sBaseStatInfo statInfo = new sBaseStatInfo();
        statInfo.level = bossInfo.level;
        statInfo.hp = bossInfo.hp;
        statInfo.atk = bossInfo.atk;
        statInfo.def = bossInfo.def;
        statInfo.cri = bossInfo.cri;

        actor = NHCharacterManager.Instance.CreateMonster(bossInfo.characterID, statInfo, transform.position, transform.rotation, bossInfo.stageSetID, m_AnObjectID, boss, 0, ZenriMex.eTeamID.White);     

        // Parenting to the spawner means the monster is destroyed along with the spawner object.
        actor.transform.parent = this.transform;

        lastSpawnedActor = actor;
        return actor;
    }

    /// <summary>
    /// Only the Default mode uses the arguments. CharID and Manual ignore them and edit the
    /// bossInfo already held, so characterID, cri, level and scale stay as they were.
    /// </summary>
    public void SetBossBalanceTesetInfo(BossSpawnInfo _bossInfo, uint AnObjcetID)
    {
        switch (bossTestType)
        {
            case BossBalanceTestType.CharID:
                // The lookup uses the characterID already in bossInfo; if no row is found, the
                // stats are left unchanged.
                DataMonster data = TableData<TableMonster, DataMonster>.Instance.Find(bossInfo.characterID);
                if (null == data)
                {
                    return;
                }
                bossInfo.hp = data.MON_HP;
                bossInfo.atk = data.MON_ATK;
                bossInfo.def = data.MON_DEF;
                break;

            case BossBalanceTestType.Manual:
                bossInfo.hp = 9000000;
                bossInfo.atk = 1000;
                bossInfo.def = 1000;

                break;

            default:
                SetBossInfo(_bossInfo, AnObjcetID);
                break;
        }
    }

    public void SetBossInfo(BossSpawnInfo _bossInfo, uint AnObjcetID)
    {
        // Stores a reference to the caller's object rather than a copy.
        this.bossInfo = _bossInfo;
        this.m_AnObjectID = AnObjcetID;
    }

    void OnDrawGizmos()
    {
        // Draws an icon and a one-unit yellow line along forward to show the spawn point and
        // facing.
        Gizmos.DrawIcon(transform.position, "Spawner.PNG");
        
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, transform.position + this.transform.forward * 1);
    }
}

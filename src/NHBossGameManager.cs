/*
 * Bootstrap that picks a boss game prefab by the enum value of baseBossGameType, instantiates it
 * and then destroys itself. An online open type from ZenriMexMgr overrides the inspector type, and
 * in local mode the inspector's act, class, level, costume and summons are copied into the new
 * game.
 */
using UnityEngine;
using ZenriMex;

public class NHBossGameManager : MonoBehaviour
{
    public eBaseBossGame baseBossGameType;

    public GameObject[] gamePrefabs;

    public int actID;

    public int costumeID;

    public eCharacterKind characterKindType = eCharacterKind.Fighter;

    public int characterLevel = 1;

    public NHGameController.SummonSkillInfo[] summonSkills;

    protected NHBaseBossGame baseBossGame;

    private void Awake()
    {
        if (NHGameController.Instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        eGameOpenType openType = ZenriMexMgr.gameOpenType;
        bool isLocal = true;

        if (openType != eGameOpenType.None)
        {
            baseBossGameType = NHConvert.ToBaseBossGameType(openType, ZenriMexMgr.gameDiffType);
            isLocal = false;
        }

        // Invalid types, or an index outside gamePrefabs, return without destroying this object; a
        // null prefab slot still leads to its destruction.
        if (baseBossGameType == eBaseBossGame.Invalid)
            return;

        // The prefab order must match the enum's values: a type value of 2 picks gamePrefabs[2].
        int gamePrefabIndex = (int)baseBossGameType;

        if (gamePrefabIndex >= 0 && gamePrefabIndex < gamePrefabs.Length)
        {
            if (gamePrefabs[gamePrefabIndex] != null)
            {
                GameObject obj = Instantiate(gamePrefabs[gamePrefabIndex]) as GameObject;
                if (obj != null)
                {
                    obj.name = baseBossGameType.ToString();

                    baseBossGame = obj.GetComponent<NHBaseBossGame>();

                    if (isLocal == true)
                    {
                        baseBossGame.actID = actID;
                        baseBossGame.characterKindType = characterKindType;
                        baseBossGame.characterLevel = characterLevel;
                        baseBossGame.costumeID = costumeID;
                        baseBossGame.summonSkills = summonSkills;
                    }
                }
            }
        }
        else
        {
            return;
        }
        Destroy(gameObject);
    }
}

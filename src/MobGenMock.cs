/*
 * Test spawner that, on Start, places m_Count monsters of type m_MonsterID in a near-square grid
 * centred on this object's x and z. They stand one unit apart at height 0, at level 1 and on the
 * White team, and take attack, defence and HP from the monster table.
 */
using UnityEngine;
using ZenriMex;

public class MobGenMock : MonoBehaviour
{
    public int m_MonsterID = 1;
    public int m_Count = 1;

	// Use this for initialization
	void Start() 
    {
        // A count of 5 gives 2 columns (2.24 rounded) and 3 rows, so startX is x - 0.5 and startZ
        // is z - 1.
        int SpacingX = (int)Mathf.Round(Mathf.Sqrt(m_Count));
        int SpacingZ = (int)Mathf.Ceil(m_Count / (float)SpacingX);

        float startX = transform.position.x - (SpacingX / 2f - 0.5f);
        float startZ = transform.position.z - (SpacingZ / 2f - 0.5f);

        int monsterCount = 0;
        for (int i = 0; i < SpacingX; ++i)
        {
            for (int j = 0; j < SpacingZ; ++j)
            {
                float x = startX + i * 1f;
                float z = startZ + j * 1f;

                DataMonster data = TableData<TableMonster, DataMonster>.Instance.Find(m_MonsterID);
                sBaseStatInfo statInfo = new sBaseStatInfo();
                statInfo.atk = data.MON_ATK;
                statInfo.cri = 0;
                statInfo.def = data.MON_DEF;
                statInfo.hp = data.MON_HP;
                statInfo.level = 1;

                Npc monster = NHCharacterManager.Instance.CreateMonster(m_MonsterID, statInfo, new Vector3(x, 0, z), Quaternion.identity, 1, ZenriMexMgr.GenADOID(), false, 0, eTeamID.White, 0u, false);
                monster.RemoveState(eActorStateID.Die);

                ++monsterCount;

                // Only the inner loop is left. For a count of 5 this happens in the last column
                // after 3 + 2 monsters, so that partial column stays short.
                if (monsterCount >= m_Count)
                {
                    break;
                }
            }
        }
	}

	// Update is called once per frame
	void Update() 
    {
	}
}

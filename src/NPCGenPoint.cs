using UnityEngine;
using ZenriMex;

public class NPCGenPoint : MonoBehaviour
{
    public ZenriMexObjectType m_MonsterType;
    // playmaker를 사용 하지 않을경우
    public bool m_NoneUsePlayMaker = false;
    public int m_NoneConnectPrefabID = 0;

    
    public ushort groupID
    {
        get { return m_GroupID; }
        set { m_GroupID = value; }
    }

    ushort m_GroupID = 0;
    uint m_WallInstanceID = 0;

    protected virtual void Start()
    {
        // Self-spawning points act only on the host, so the NPC is not created once per client.
        if (m_NoneUsePlayMaker && ZenriMexMgr.IsHost)
        {
            CreateNPC();
        }
    }

    /// <summary>
    /// NPC 생성
    /// </summary>
    protected virtual void CreateNPC()
    {
        // Boxes always use group 0, whatever group was passed in.
        if (m_MonsterType == ZenriMexObjectType.Box)
        {
            m_GroupID = 0;
        }

        // In multiplayer games nothing is created here.
        if (!ZenriMexMgr.isMultiGame)
        {
            ZenriMexMgr.Create(m_MonsterType, false, transform.position, m_GroupID, m_NoneConnectPrefabID, eTeamID.White, 0, (int)m_WallInstanceID);
        }
    }

    /// <summary>
    /// DungeonMgr에서 호출되어 잡아야할 몹이 추장된다
    /// </summary>
    /// <param name="GroupID"></param>
    public void GenNPC(ushort GroupID, DungeonWall wall)
    {
        // A null wall keeps the previous wall ID, which starts at 0.
        if (wall != null)
        {
            m_WallInstanceID = wall.uid;
        }
        // On non-hosts only the wall ID is recorded.
        if (ZenriMexMgr.IsHost)
        {
            m_GroupID = GroupID;
            // illusion몹은 server에 의해 생성되므로 처리 불필요
            CreateNPC();
        }
    }

    /// <summary>
    /// 경험치 계산기에서 호출됨
    /// </summary>
    /// <param name="GroupID"></param>
    public void ReGenNPCForExpCalc(ushort GroupID)
    {
        // Unlike GenNPC, this skips the host check and the wall.
        m_GroupID = GroupID;
        // illusion몹은 server에 의해 생성되므로 처리 불필요
        CreateNPC();
    }
}

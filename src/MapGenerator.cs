using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using ZenriMex;

/// <summary>
/// 던전 Stage의 맵 생성을 담당
/// </summary>
public class MapGenerator : MonoBehaviour
{
    /// <summary>
    /// Written by the SetGate action, so it only holds a position after that action's state has
    /// run.
    /// </summary>
    [HideInInspector]
    public Vector3 m_GatePos;              // 맵이 시작될때 열릴 게이트

    private PlayMakerFSM m_FSM;

    /// <summary>
    /// Read from the FSM variable "DungeonID"; the value is cast to byte by dungeonID, so IDs above
    /// 255 wrap.
    /// </summary>
    private FsmInt m_DungeonIDFsm;           // 던전 ID
    private FsmVector3 m_StartPosFsmValue;

    /// <summary>
    /// Kept index-aligned with m_DungeonWallList: entry i of each belongs together, so both lists
    /// are always added to and cleared together.
    /// </summary>
    private List<GameObject> m_MonserGenPontList = new List<GameObject>();      // 몬스터 젠포인트 리스트
    private List<DungeonWall> m_DungeonWallList = new List<DungeonWall>();      // 몬스터 젠포인트에 등록된 벽

    /// <summary>
    /// Filled only when DungeonMgr.isUseRandomMap is set; each IntSwitch compareTo value is cast to
    /// byte, so values above 255 wrap.
    /// </summary>
    private List<byte> m_GenIDList = new List<byte>();      // 랜덤으로 선택할 젠 ID리스트

    public FsmVector3 StartPos
    {
        get
        {
            return m_StartPosFsmValue;
        }
    }

    public byte dungeonID
    {
        get { return (byte)m_DungeonIDFsm.Value; }
    }

    /// <summary>
    /// 초기화
    /// </summary>
    void Awake()
    {
        m_FSM = GetComponent<PlayMakerFSM>();

        m_DungeonIDFsm = m_FSM.FsmVariables.GetFsmInt("DungeonID");

        if (m_DungeonIDFsm == null)
        {

        }
        m_StartPosFsmValue = m_FSM.FsmVariables.GetFsmVector3("StartPos");
        if (m_StartPosFsmValue == null)
        {

        }
    }

    /// <summary>
    /// 몬스터 생성 젠 ID리스트 생성
    /// </summary>
    void Start()
    {
        // The ID list must exist before registering with DungeonMgr, since the manager may ask for
        // a random gen ID right away.
        if (DungeonMgr.isUseRandomMap)
        {
            CreateRandomIDList();
        }

        DungeonMgr.AddMapGenerator(m_DungeonIDFsm.Value, this);
    }

    /// <summary>
    /// MapGenerator FSM의 변수중 GenID를 찾아서 GenID리스트를 만든다
    /// </summary>
    void CreateRandomIDList()
    {
        // Scans every FSM on this object, not just m_FSM, and every IntSwitch action in every
        // state; duplicate values are kept, which weights them in the random pick.
        PlayMakerFSM[] fsmArray = GetComponents<PlayMakerFSM>();
        foreach (PlayMakerFSM fsm in fsmArray)
        {
            foreach (FsmState state in fsm.FsmStates)
            {
                foreach (FsmStateAction action in state.Actions)
                {
                    IntSwitch intSwitchAction = action as IntSwitch;
                    if (intSwitchAction != null)
                    {
                        foreach (FsmInt value in intSwitchAction.compareTo)
                        {
                            m_GenIDList.Add((byte)value.Value);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 젠 id리스트중 하나를 반환한다
    /// </summary>
    /// <returns></returns>
    public byte GetRandomGenID()
    {
        // With no IntSwitch found, gen ID 1 is used as the fallback layout.
        if (m_GenIDList.Count == 0)
        {
            return 1;
        }

        // Random.Range with int bounds excludes the upper bound, so the index is 0..Count-1.
        return m_GenIDList[UnityEngine.Random.Range(0, m_GenIDList.Count)];
    }

    /// <summary>
    /// 어던전 지정 해주기
    /// </summary>
    void RegDugeonMgr()
    {
        DungeonMgr.RegMapGen(m_DungeonIDFsm.Value, this);
    }

    /// <summary>
    /// 다음 스테이지의 시작 위치 지정하기
    /// </summary>
    /// <param name="Pos"></param>
    public void SetNextStartPos(Vector3 Pos)
    {
        // Assumes the FSM defines "NextStartPos"; if it does not, the assignment throws.
        FsmVector3 fsmNextStartPos = m_FSM.FsmVariables.GetFsmVector3("NextStartPos");
        fsmNextStartPos.Value = Pos;
    }

    /// <summary>
    /// 등록된 몬스터 젠포인트 리스트에 젠포인트를 추가한다
    /// </summary>
    /// <param name="obj"></param>
    public void AddMonsterGenPoint(GameObject obj , DungeonWall wall)
    {
        if (obj != null)
        {
            // A gen point already listed is ignored together with its wall, keeping both lists the
            // same length.
            if (!m_MonserGenPontList.Contains(obj))
            {
                m_MonserGenPontList.Add(obj);
                m_DungeonWallList.Add(wall);
            }
        }
    }

    /// <summary>
    /// 몬스터 리스팅된 몬스터 생성 포인트를 활성화 시킨다
    /// </summary>
    public void GenerateMonster()
    {
        DdGenMonster();
    }

    /// <summary>
    /// NPC가 생산(지형물,보물상자) 가능한 여부
    /// </summary>
    /// <returns></returns>
    bool IsNPCMakeAble(NPCGenPoint GPoint)
    {
        /// PVE타입인 경우 몬스터박스의 생성 확률을 계산해서 생성시킨다
        if (ZenriMexMgr.gameOpenType == eGameOpenType.PVE && GPoint.m_MonsterType == ZenriMexObjectType.Box)
        {
            // A forced box spawns once and resets the flag, so only the next box check skips the
            // roll.
            if (DungeonMgr.PveBoxForceMake)
            {
                DungeonMgr.PveBoxForceMake = false;
                return true;
            }
            // 몬스터 박스 생성 확률
            int MonsterBoxRate = ProtoData.BalanceProto.PveBoxMakeRate;       // 서버에서 받은 데이터로 변환

            int nRate = MonsterBoxRate;
            // The rate is out of 10000: with PveBoxMakeRate 2500, rolls 0..2500 pass, about 25% of
            // the time.
            int nRandom = Random.Range(0, 10000);       // 10000
            if (nRandom > nRate)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 몬스터 젠 포인트 활성화(4개의 구간)
    /// </summary>
    private void DdGenMonster()
    {
        try
        {
            // The false/true pair brackets the whole spawn pass; if a spawn throws, the true call
            // is skipped but the gate check still starts.
            ZenriMexMgr.MonsterGenComplete(false);
            for (int i = 0, iMax = m_MonserGenPontList.Count; i < iMax; i++)
            {
                ActiveGenPoint(m_MonserGenPontList[i], DungeonMgr.MobGroupID, m_DungeonWallList[i]);
            }

            // Cleared after spawning so a later GenerateMonster does not spawn the same points
            // twice.
            m_MonserGenPontList.Clear();
            m_DungeonWallList.Clear();
            ZenriMexMgr.MonsterGenComplete(true);
        }
        finally
        {
            // 단일 게임 모드일때의 게이트 열기 테스트
            StartCoroutine("CheckGateOpen");
        }
    }

    /// <summary>
    /// 단일 모드에서 몬스터 생성후 게이트 열기 테스트
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckGateOpen()
    {
        // Checks once per frame until the gate opens; in multiplayer games it keeps polling
        // without ever opening it.
        while (true)
        {
            yield return null;
            if (!ZenriMexMgr.isMultiGame)
            {
                bool isOpen = true;
                // Turrets, live summons and treasure boxes never hold the gate shut; any other Npc
                // not in the Die state does.
                LinkedList<Actor>.Enumerator Iter = Actor.ActorListIter;
                while (Iter.MoveNext())
                {
                    // 터렛, 라이브 서몬은 제외 시킨다
                    if (Iter.Current is Turret || Iter.Current is LiveSummon)
                    {
                        continue;
                    }
                    // 보물상자는 제외 시킨다
                    if (Iter.Current is TreasureBox)
                    {
                        continue;
                    }
                    if (Iter.Current is Npc && Iter.Current.CurStateID != eActorStateID.Die)
                    {
                        isOpen = false;
                        break;
                    }
                }

                if (isOpen)
                {
                    DungeonMgr.OpentheGate();
                    break;
                }
            }

        }
    }

    /// <summary>
    /// 깡통 씬의 경우 OnInit를 호출 해준다
    /// </summary>
    public void SendOnInitMsg()
    {
        m_FSM.SendEvent("OnInit");
    }

    /// <summary>
    /// 몬스터 생성 포인트 활성화
    /// </summary>
    /// <param name="GenPoint"></param>
    private void ActiveGenPoint(GameObject GenPoint, ushort GroupID, DungeonWall wall)
    {
        // Gen points are activated before spawning even if the box roll then rejects them.
        GenPoint.SetActive(true);
        NPCGenPoint Gen = GenPoint.GetComponent<NPCGenPoint>();
        if (Gen != null)
        {
            if (IsNPCMakeAble(Gen))
            {
                Gen.GenNPC(GroupID, wall);
            }
        }
        else
        {
            GenPoint.SetActive(true);
            // GetComponentsInChildren includes the object itself and all descendants, so only
            // direct children are recursed into; deeper levels are reached through the nested
            // calls.
            Transform[] children = GenPoint.GetComponentsInChildren<Transform>();
            foreach (Transform item in children)
            {
                // 자신은 들어가지 않게 한다
                if (item.parent == GenPoint.transform)
                {
                    ActiveGenPoint(item.gameObject, GroupID, wall);
                }
            }
        }
    }

    /// <summary>
    /// 주어진 번호로 MapGenerator의FSM을 재시작한다
    /// </summary>
    /// <param name="GenNo"></param>
    public void Restart(int GenNo)
    {
        // Clearing first lets the restarted FSM re-register gen points for the new GenID from an
        // empty list.
        m_MonserGenPontList.Clear();
        m_DungeonWallList.Clear();

        FsmInt GenFsm = m_FSM.FsmVariables.GetFsmInt("GenID");

        if (GenFsm == null)
        {

        }
        // Assumes the FSM defines "GenID"; if it does not, this throws.
        GenFsm.Value = GenNo;

        m_FSM.SendEvent("OnInit");
    }

    /// <summary>
    /// 리턴받은 GenLis를 사용하면 비번지 않으므로 GetGenLis를 사용할 것.
    /// 리턴타입을 바꾸면 된다
    /// 주어진 젠ID에 맞는 젠포인트 리스트를 거져온다
    /// </summary>
    /// <param name="genID"></param>
    /// <param name="genList"></param>
    public void GetNPCGenPointList(byte genID, ref List<NPCGenPoint> genList)
    {
        // Restart runs the FSM's OnInit, which is expected to refill m_MonserGenPontList before it
        // is read below.
        Restart(genID);

        foreach (GameObject item in m_MonserGenPontList)
        {
            AddGenPointList(item, DungeonMgr.MobGroupID, ref genList);
        }
    }

    /// <summary>
    /// 생성 젠포인트의  FSM의 변수인 젠포인트를 얻어 리스트를 만든다
    /// </summary>
    public List<byte> MakeGenIDList()
    {
        // Same scan as CreateRandomIDList, but returns a fresh list and leaves m_GenIDList
        // untouched.
        List<byte> genList = new List<byte>();
        // 랜덤 선택자 모드인 경우의 처리
        PlayMakerFSM[] fsmArray = GetComponents<PlayMakerFSM>();
        foreach (PlayMakerFSM fsm in fsmArray)
        {
            foreach (FsmState state in fsm.FsmStates)
            {
                foreach (FsmStateAction action in state.Actions)
                {
                    IntSwitch intSwitchAction = action as IntSwitch;
                    if (intSwitchAction != null)
                    {
                        foreach (FsmInt value in intSwitchAction.compareTo)
                        {
                            genList.Add((byte)value.Value);
                        }
                    }
                }
            }
        }
        return genList;
    }

    /// <summary>
    /// 리턴 타입이 다른것이다!!!!
    /// 리스트 만드는것
    /// </summary>
    /// <param name="GenPoint"></param>
    /// <param name="GroupID"></param>
    private void AddGenPointList(GameObject GenPoint, ushort GroupID, ref List<NPCGenPoint> list)
    {
        GenPoint.SetActive(true);
        NPCGenPoint Gen = GenPoint.GetComponent<NPCGenPoint>();
        if (Gen != null)
        {
            // Only sets the group and collects the point; no NPC is created here.
            Gen.groupID = GroupID;
            list.Add(Gen);
        }
        else
        {
            Transform[] children = GenPoint.GetComponentsInChildren<Transform>();
            foreach (Transform item in children)
            {
                // 자신은 들어가지 않게 한다
                if (item.parent == GenPoint.transform)
                {
                    AddGenPointList(item.gameObject, GroupID, ref list);
                }
            }
        }
    }

    /// <summary>
    /// 몬스터 젠 포인트 활성화, 경험치 계산 시뮬레이션용
    /// </summary>
    public void GenMonsterForExpCalc()
    {
        // Leaves the gen points active and re-sends OnInit so the layout can be run again for the
        // next simulation pass.
        for (int i = 0, iMax = m_MonserGenPontList.Count; i < iMax; i++)
        {
            ActiveGenPointForExpCalc(m_MonserGenPontList[i], DungeonMgr.MobGroupID);
        }
        m_MonserGenPontList.Clear();
        m_DungeonWallList.Clear();
        m_FSM.SendEvent("OnInit");
    }

    private void ActiveGenPointForExpCalc(GameObject GenPoint, ushort GroupID)
    {
        GenPoint.SetActive(true);
        NPCGenPoint Gen = GenPoint.GetComponent<NPCGenPoint>();
        if (Gen != null)
        {
            Gen.ReGenNPCForExpCalc(GroupID);
        }
        else
        {
            GenPoint.SetActive(true);
            Transform[] children = GenPoint.GetComponentsInChildren<Transform>();
            foreach (Transform item in children)
            {
                // 자신은 들어가지 않게 한다
                if (item.parent == GenPoint.transform)
                {
                    ActiveGenPointForExpCalc(item.gameObject, GroupID);
                }
            }
        }
    }

    /// <summary>
    /// Sets the GenID without restarting the FSM, unlike Restart.
    /// </summary>
    public void SetGenNo(byte GenNo)
    {
        FsmInt GenFsm = m_FSM.FsmVariables.GetFsmInt("GenID");

        if (GenFsm == null)
        {

        }
        GenFsm.Value = GenNo;
    }
}

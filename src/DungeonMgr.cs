/*
 * Holds the dungeon state for one run in static fields: per-floor dungeon and generator ID lists,
 * map generators keyed by dungeon ID, walls, trigger-spawned monsters, obstacles and the exit
 * gate. SetDungeonGenInfo or SetRandomMapInfo fills the ID lists. AddMapGenerator then registers
 * each generator; for the first floor's dungeon it sets the generator up and spawns the player
 * once. GenerateDungeon and GenerateMonster then build each floor, using a 1-based floor number
 * that indexes the lists at Floor - 1. Clear resets the lists, maps and flags between runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZenriMex;

public static class DungeonMgr
{
	/// <summary>
	/// Set only by RestartMapGenerator from the generator's start position; Clear does not reset
	/// it.
	/// </summary>
	private static Vector3						m_StartPosForExpCalc; //경험치 계산을 위한 스폰 지점 좌표

    private static GameObject					m_Gate; //열리는 게이트 오브젝트
	/// <summary>
	/// Read at index Floor - 1 to choose the generator for a floor.
	/// </summary>
	private static List<byte>					m_DungeonIDList = new List<byte>(); //캠페인에서 사용할 던전 아이디
	/// <summary>
	/// Parallel to m_DungeonIDList: entry Floor - 1 is the gen number for that floor when random
	/// maps are off.
	/// </summary>
	private static List<byte>					m_GenIDList = new List<byte>(); // 멀티에서 사용할 던전 아이디
	/// <summary>
	/// Keyed by dungeon ID, so floors that repeat an ID share one generator, as the tutorial's IDs
	/// 1, 1, 10 do.
	/// </summary>
	private static Dictionary<int, MapGenerator>	m_MapGenratorAllMap = new Dictionary<int, MapGenerator>(); //<DungeonID, MapGenerator> 생성해 둔 맵 제네레이터
	/// <summary>
	/// isAllOpenWall reports true once every wall has been removed from this map.
	/// </summary>
	private static Dictionary<uint, DungeonWall>	m_DungeonWallMap = new Dictionary<uint, DungeonWall>();//<AOID, Wall Script> 던젼에 있는 벽
	private static Dictionary<uint, Actor>			m_TriggerGenMonsterMap = new Dictionary<uint, Actor>();//<ANObj> 트리거에 의해 생성이 되는 몬스터 -- 실제 스크립트 최초로드시 비활성화 시킴 PreCreate에 의해 Actor가 넘어올 때 활성화 후 비활성화 시킴
	/// <summary>
	/// Entries are only hidden by UnActiiveObstacle; they stay in the list until Clear.
	/// </summary>
	private static List<GameObject>				m_ObstacleList = new List<GameObject>();//생성하기 때문에 처음 진행시 비활성화 시킴

	private static bool							m_bCreatePlayer = false;//플레이어가 만들어졌는지 여부
	/// <summary>
	/// Updated by GenerateDungeon only when a generator was found for the requested floor.
	/// </summary>
	private static byte							m_GenMonsterFloor = 1; //현재 몬스터가 생성되고 있는 층
	private static bool							m_bMobGenComplete = false; //몬스터 생성 완료
	/// <summary>
	/// Advanced by every read of MobGroupID.
	/// </summary>
	private static ushort						m_MobGroupID = 0;//그룹움직임 잠금
	private static StringBuilder				m_StrBuilder = new StringBuilder();//문자열 생성

	//Tutorial용 
	private static bool							m_bUsePlayMaker = false;
    private static bool                         m_bUseRandomMap = false;
    private static bool							m_bPveBoxForceMake = false;//pve 보상상자 강제 생성이 필요할때

	/// <summary>
	/// AddRandomMapInfo picks one entry with equal chance.
	/// </summary>
	private static byte[]						m_RandomMapIDs = new byte[] { 1, 2, 3, 4, 5 }; //난이도 별 랜덤 맵 id 리스트
	//---Properties
	public static byte GenMonsterFloor
	{
		get { return DungeonMgr.m_GenMonsterFloor; }
	}
	public static Vector3 StartPosForExpCalc
	{
		get { return DungeonMgr.m_StartPosForExpCalc; }
	}

	public static bool bCreatePlayer
	{
		get { return DungeonMgr.m_bCreatePlayer; }
	}

	public static bool bMobGenComplete
	{
		get { return DungeonMgr.m_bMobGenComplete; }
	}

	public static Vector3 curGatePos
	{
		// Gives Vector3.zero when no gate is set; Unity's == also treats a destroyed gate as null.
		get { return (m_Gate != null) ? m_Gate.transform.position : Vector3.zero; }
	}

	public static ushort MobGroupID
	{
		// Each read increments before returning, so the first read after Clear gives 1; as a
		// ushort it wraps to 0 after 65535.
		get { m_MobGroupID++;  return DungeonMgr.m_MobGroupID; }
	}

	public static bool isAllOpenWall
	{
		get { return DungeonMgr.m_DungeonWallMap.Count == 0; }
	}

	public static bool isUsePlayMaker
	{
		get { return DungeonMgr.m_bUsePlayMaker; }
	}

	public static bool isUseRandomMap
	{
		get { return DungeonMgr.m_bUseRandomMap; }
	}

	public static bool PveBoxForceMake
	{
		get { return DungeonMgr.m_bPveBoxForceMake; }
		set { DungeonMgr.m_bPveBoxForceMake = value; }
	}

	public static int mapGeneratorCount
	{
		get { return DungeonMgr.m_MapGenratorAllMap.Count; }
	}

    public static bool IsGateOpened()
    {
        // activeSelf reflects only the gate's own flag, not whether a parent is inactive.
        if (m_Gate == null || m_Gate.activeSelf == false)
            return false;

        return true;
    }

	/// <summary>
	/// Runs from AddMapGenerator when no IDs were set, seeding two floors (dungeon 2 and dungeon
	/// 10, both gen 1) and loading the two XML protos.
	/// </summary>
	private static void Init()
	{
        m_DungeonIDList.Clear();
        m_GenIDList.Clear();

		//test
		m_DungeonIDList.Add(2);
		m_DungeonIDList.Add(10);
				
		m_GenIDList.Add(1);
		m_GenIDList.Add(1);

		m_bCreatePlayer = false;
        m_GenMonsterFloor = 1;

        ProtoData.MosterGenProto.ReadXml();
		ProtoData.ActLockupProto.ReadXml();
    }

    /// <summary>
    /// m_StartPosForExpCalc and the proto data loaded by Init are left untouched.
    /// </summary>
    public static void Clear()
    {
        m_DungeonIDList.Clear();
        m_GenIDList.Clear();
        m_MapGenratorAllMap.Clear();
        m_bCreatePlayer = false;
        m_GenMonsterFloor = 1;
        NpcGroup.ReleaseGroup();
        m_Gate = null;
        m_ObstacleList.Clear();
        m_bMobGenComplete = false;
        m_MobGroupID = 0;

        DungeonWall.ClearWallUID();
        m_DungeonWallMap.Clear();
		m_bUsePlayMaker = false;
        m_bUseRandomMap = false;
        m_bPveBoxForceMake = false;
		m_TriggerGenMonsterMap.Clear();
		TutoMonInfo.Clear();
    }


	/// <summary>
	/// Pairs a monster ID with the object type that GetTutoMonsterID looks it up by.
	/// </summary>
	public struct TutorialMonInfo
	{
		public int monID;
		public ZenriMexObjectType monType;
		
		public TutorialMonInfo(int monID, ZenriMexObjectType monType)
		{
			this.monID = monID;
			this.monType = monType;
		}
	}

	private static List<TutorialMonInfo> TutoMonInfo = new List<TutorialMonInfo>();

	//뉴비 튜토리얼에서는 캠페인 포맷에 맞춰 서버에서 몬스터 정보를 넘기지 않음
	//(서버가 캠페인, 클라가 멀티인 상태)
	public static void SetDungeonGenInfo(byte[] DungeonIDs, byte[] GenIDs)
	{
		for(int i = 0; i < DungeonIDs.Length; i++)
		{
		}

		// The lists are appended to, not cleared. In the tutorial the arguments are ignored and
		// three fixed floors are added: dungeons 1, 1, 10 with gen IDs 1, 2, 1.
		if(ZenriMexMgr.gameOpenType == eGameOpenType.TutorialGame)
		{
			m_DungeonIDList.Add(1);
			m_DungeonIDList.Add(1);
			m_DungeonIDList.Add(10);
			
			m_GenIDList.Add(1);
			m_GenIDList.Add(2);
			m_GenIDList.Add(1);

			// The low-memory table reuses three IDs on every tier, so after de-duplication in
			// PreLoadMonsterPrefab only 4 prefabs load (19, 96, 52, 2000) instead of 10.
			if(cPersistData.Instance.IsLowMemory())
			{
				TutoMonInfo.Add(new TutorialMonInfo(19, ZenriMexObjectType.Monster_Normal1_1));
				TutoMonInfo.Add(new TutorialMonInfo(96, ZenriMexObjectType.Monster_Normal1_2));
				TutoMonInfo.Add(new TutorialMonInfo(52, ZenriMexObjectType.Monster_Normal1_3));
				
				TutoMonInfo.Add(new TutorialMonInfo(19, ZenriMexObjectType.Monster_Normal2_1));
				TutoMonInfo.Add(new TutorialMonInfo(96, ZenriMexObjectType.Monster_Normal2_2));
				TutoMonInfo.Add(new TutorialMonInfo(52, ZenriMexObjectType.Monster_Normal2_3));
				
				TutoMonInfo.Add(new TutorialMonInfo(19, ZenriMexObjectType.Monster_Normal3_1));
				TutoMonInfo.Add(new TutorialMonInfo(96, ZenriMexObjectType.Monster_Normal3_2));
				TutoMonInfo.Add(new TutorialMonInfo(52, ZenriMexObjectType.Monster_Normal3_3));
			}
			else
			{
				TutoMonInfo.Add(new TutorialMonInfo(19, ZenriMexObjectType.Monster_Normal1_1));
				TutoMonInfo.Add(new TutorialMonInfo(96, ZenriMexObjectType.Monster_Normal1_2));
				TutoMonInfo.Add(new TutorialMonInfo(52, ZenriMexObjectType.Monster_Normal1_3));
				
				TutoMonInfo.Add(new TutorialMonInfo(69, ZenriMexObjectType.Monster_Normal2_1));
				TutoMonInfo.Add(new TutorialMonInfo(57, ZenriMexObjectType.Monster_Normal2_2));
				TutoMonInfo.Add(new TutorialMonInfo(79, ZenriMexObjectType.Monster_Normal2_3));
				
				TutoMonInfo.Add(new TutorialMonInfo(159, ZenriMexObjectType.Monster_Normal3_1));
				TutoMonInfo.Add(new TutorialMonInfo(165, ZenriMexObjectType.Monster_Normal3_2));
				TutoMonInfo.Add(new TutorialMonInfo(120, ZenriMexObjectType.Monster_Normal3_3));
			}
			// Added after either branch, so both tables end with this entry.
			TutoMonInfo.Add(new TutorialMonInfo(2000, ZenriMexObjectType.Monster_Boss));
		}
		else
		{
			m_DungeonIDList.AddRange(DungeonIDs);
			m_GenIDList.AddRange(GenIDs);
		}
		
		// Cleared so the next AddMapGenerator call for the first dungeon spawns the player again.
		m_bCreatePlayer = false;
	}

    public static void SetRandomMapInfo()
    {   
        // Only one floor is added here; GenerateDungeon adds the rest when later floors are
        // requested.
        AddRandomMapInfo();
        m_bCreatePlayer = false;
        m_bUseRandomMap = true;
        m_bPveBoxForceMake = true;
    }

    public static void AddRandomMapInfo()
    {
        // Random.Range with int bounds excludes the maximum, so the index is 0 to 4.
        m_DungeonIDList.Add(m_RandomMapIDs[Random.Range(0, m_RandomMapIDs.Length)]);
    }

    public static void AddRandomBossMapInfo()
    {
        m_DungeonIDList.Add(10);
    }

	/// <summary>
	/// Coroutine that yields one frame per monster ID that has proto info, spreading prefab loads
	/// over frames. Game types not listed leave RetList null and finish at once.
	/// </summary>
	public static IEnumerator PreLoadMonsterPrefab()
	{ //시나리오면..
		List<int> RetList = null;

		switch (ZenriMexMgr.gameOpenType) {
		case eGameOpenType.ScenarioGame:
			RetList = ProtoData.ActLockupProto.GetMonsterIDList( ZenriMexMgr.ActNo, ZenriMexMgr.gameDiffType );
			break;
			
		case eGameOpenType.Week:
			RetList = ProtoData.MultiDGGenProto.GetMonsterIDList(ZenriMexMgr.ActNo);
			break; 
			
		case eGameOpenType.PVE:
			RetList = ProtoData.PveGenProto.GetMonsterIDList(ZenriMexMgr.ActNo);
			break;

		case eGameOpenType.TutorialGame:
			RetList = new List<int>();
			for(int i = 0; i < TutoMonInfo.Count; i++)
			{
				// De-duplicates monster IDs: the full tutorial table has 10 entries and 10
				// distinct IDs, the low-memory one 10 entries and 4 IDs.
				if(RetList.FindIndex(x => x == TutoMonInfo[i].monID) == -1)
				{
					RetList.Add(TutoMonInfo[i].monID);
				}
			}
			break;
		}

		if (RetList != null)
		{
			foreach (int ID in RetList)
			{ //각 몬스터들의 프리팹 다운로드 시킨다.
				ProtoData.MonsterProtoInfo Info = ProtoData.MonsterProto.GetMosterInfo(ID);

				if (Info != null)
				{
					GameObject PrefabObj = PrefabPool.instance.GetPrefab(Info.m_MonFile1);
					// Loads only when the pool lacks the prefab, then stores it under the file
					// name so later calls find it in the pool.
					if (PrefabObj == null) {
						if (!BundleDownLoader.isUseBundle) {
							//번들로딩하지 않음
							m_StrBuilder.Length = 0;
							// m_StrBuilder is shared static state, so it is emptied before each
							// path is built.
							m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Actor/Monster/{0}.prefab", Info.m_MonFile1);
							PrefabObj = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
						} else {
							//번들 로딩
							AssetBundle bundle = BundleDownLoader.GetBundleFromFile( "Actor_Monster.assetBundle" );
							// Every monster prefab comes from the same bundle and is looked up by
							// the same file name as the pool key.
							PrefabObj = bundle.Load(Info.m_MonFile1, typeof(GameObject)) as GameObject;
						}
						PrefabPool.instance.AddPrefab( Info.m_MonFile1, PrefabObj );
					}
					yield return null;
				}
			}
		}
	}



    public static void RegMapGen( int DungeonID, MapGenerator Generator ){

		// Copies the scene's current fog start and end distances into PathArrow; nothing happens
		// when there is no PathArrow instance.
		if(PathArrow.instance != null)
		{
			PathArrow.instance.bFogSet = true;
			PathArrow.instance.fogEndDis = RenderSettings.fogEndDistance;
			PathArrow.instance.fogStartDis = RenderSettings.fogStartDistance;
		}
    }

	public static Vector3 GetCurFloorStarPos( int CurFloor )
	{
		// CurFloor is 1-based. With IDs [2, 10], floor 2 reads the generator for dungeon 10, and
		// floor 3 returns zero.
		if (CurFloor > m_DungeonIDList.Count)
		{
			return Vector3.zero;
		}

		if ( !m_MapGenratorAllMap.ContainsKey( m_DungeonIDList[ CurFloor - 1 ] ) )
		{
			return Vector3.zero;
		}

		return m_MapGenratorAllMap[ m_DungeonIDList[ CurFloor - 1 ] ].StartPos.Value;
	}

    public static void GenerateDungeon(byte Floor)
    {
        //1층이 아닐 땐 맵 지우고, 새 맵 생성하도록 준비    
        if (Floor != 1)
        {
            // Floors after the first clear every actor except the player and LiveSummon ones;
            // Destroy takes effect at the end of the frame.
            LinkedList<Actor>.Enumerator actorIter = Actor.ActorListIter;
            while (actorIter.MoveNext())
            {
                Actor actor = actorIter.Current;
                if (actor.actorType != eActorType.PC && ((actor is LiveSummon) == false))
                    GameObject.Destroy(actor.gameObject);
            }

            if (m_Gate != null)
            {
                m_Gate.SetActive(false);
            }
        }

		if(isUseRandomMap)
		{
			// Extends the list so index Floor - 1 exists. With 1 ID and Floor 3, the loop runs 3 -
			// 1 = 2 times.
			int DungeonCount = m_DungeonIDList.Count;
			for(int i = 0; i < Floor - DungeonCount; i++)
			{
				AddRandomMapInfo();
			}
		}

		MapGenerator Generator = null;
		if( false == ( m_DungeonIDList.Count <= 0 ) &&
		    m_MapGenratorAllMap.TryGetValue(m_DungeonIDList[Floor - 1], out Generator ) )
        {
            m_GenMonsterFloor = Floor;
			
			// Floor 1 was already set up and initialised in AddMapGenerator, so only later floors
			// pick a gen number here.
			if( Floor != 1 )
			{
				if(isUseRandomMap)
				{
					Generator.SetGenNo(Generator.GetRandomGenID());
				}
				else
				{
					Generator.SetGenNo( m_GenIDList[ Floor - 1 ] );
				}
				// Obstacles are hidden before the init message is sent for the new layout.
				UnActiiveObstacle();		
				Generator.SendOnInitMsg();
			}
        }

        // Runs even when no generator matched. BossGame marks generation complete at once unless
        // difficulty is Easy; GuerillaBoss always does.
        switch (ZenriMexMgr.gameOpenType)
        { 
            case eGameOpenType.BossGame:
				if( ZenriMexMgr.gameDiffType != eGameDifficultyType.Easy ) {
					ZenriMexMgr.MonsterGenComplete(true);
				}
                break;
            case eGameOpenType.GuerillaBoss:
                ZenriMexMgr.MonsterGenComplete(true);
                break;
				
            default:
				// Guards the index. Dungeon ID 10, the same value IsPveBossMap tests, triggers the
				// green zone scan.
				if (m_DungeonIDList.Count >= Floor)
				{
					if (m_DungeonIDList[Floor - 1] == 10)
					{
						//보스 던전에 들어왔을 때 그린스팟을 자동으로 찾음
						if(GreenZoneGrid.Instance != null)
							GreenZoneGrid.Instance.DoScan();
					}
				}
                break;
        }
    }

	public static void GenerateMonster(byte Floor)
	{
		MapGenerator Generator = null;
		// The generator spawns its own monsters first. Then every active MonGenTrigger pre-creates
		// its monster with a fresh group ID from MobGroupID.
		if( false == ( m_DungeonIDList.Count <= 0 ) &&
		   m_MapGenratorAllMap.TryGetValue(m_DungeonIDList[Floor - 1], out Generator ) ) {
			Generator.GenerateMonster();
		}

		//지정된 층에 몬스터 생성 트리거와 같이 지정 몬스터 생성 
		MonGenTrigger[] array = GameObject.FindObjectsOfType<MonGenTrigger>();

		foreach (MonGenTrigger monGenTrigger in array)
		{
			monGenTrigger.PreCreateMonster(monGenTrigger.gameObject, MobGroupID);
		}
	}

	public static void DoMonGenTriggerDisable()
	{
		MonGenTrigger[] array = GameObject.FindObjectsOfType<MonGenTrigger>();

		foreach (MonGenTrigger monGenTrigger in array) {
			// Calls OnDisable directly on each active trigger; FindObjectsOfType skips inactive
			// objects.
			monGenTrigger.OnDisable();
		}
	}

    public static Vector3 GetGatePos(int Floor)
    {
		MapGenerator Generator = null;
		// No generated dungeon (a floor scene of the new battles): no gate.
		if( Floor < 1 || Floor > m_DungeonIDList.Count )
			return Vector3.zero;
		if( m_MapGenratorAllMap.TryGetValue( m_DungeonIDList[ Floor - 1]
		                                    , out Generator ) ) {
			return Generator.m_GatePos;
		}
        return Vector3.zero;
    }

    public static void AddMapGenerator(int DungeonID, MapGenerator m)
    {
        if (m_DungeonIDList.Count == 0)
        {
            Init();
        }

        // Remove before Add lets a generator re-register under the same ID without Add throwing.
        m_MapGenratorAllMap.Remove(DungeonID);

		m_MapGenratorAllMap.Add( DungeonID, m );

        byte FirstGenID = m_DungeonIDList[0];

        // Only the generator for the first floor's dungeon is set up here; the others wait for
        // GenerateDungeon.
        if (DungeonID == FirstGenID)
        { //몬스터 설정 및 각종 설정 시작

			if(isUseRandomMap)
			{
				m.SetGenNo(m.GetRandomGenID());
			}
			else
			{
				m.SetGenNo( m_GenIDList[ 0 ] );
			}

            m.SendOnInitMsg();

			if( !m_bCreatePlayer )
			{ //플레이어 캐릭터를 생성한다.
				// Stays 0 when there is no MyUser; otherwise the main character's costume ID is
				// passed.
				int nNation = 0;
				if( ZenriMexMgr.MyUser != null )
				{
					nNation	= ZenriMexMgr.MyUser.MainCharacter.costumeID;
				}

				// The player is spawned at the generator's start position, only once until
				// m_bCreatePlayer is reset.
				ZenriMexMgr.Create(ZenriMexObjectType.Player, true, m.StartPos.Value, 0, 0, eTeamID.Blue, 0, nNation);
				m_bCreatePlayer = true;
			}
        }

		// Set on every registration, whichever dungeon it is for.
		m_bUsePlayMaker = true;
	}

    /// <summary>
    /// 현재 생성된 던전을 다시 생성한다.
    /// </summary>
    public static void RestartMapGenerator(int DungeonID, int GenNo)
    {
        LinkedList<Actor>.Enumerator actorIter = Actor.ActorListIter;
        while (actorIter.MoveNext())
        {
            Actor actor = actorIter.Current;
            // Unlike GenerateDungeon, this also destroys LiveSummon actors, since only the player
            // type is spared.
            if (actor.actorType != eActorType.PC)
                GameObject.Destroy(actor.gameObject);
        }

        // Skipped when no gate has been set with SetOpenGate.
        if (m_Gate != null)
            m_Gate.SetActive(false);

		MapGenerator Generator = null;
		// Without a generator for DungeonID, actors are still destroyed and the gate hidden, but
		// nothing is rebuilt. Otherwise the A* graph is rescanned after Restart so pathfinding
		// matches the new layout before monsters spawn and the start position is recorded.
		if( m_MapGenratorAllMap.TryGetValue(DungeonID, out Generator ) ) {
        	UnActiiveObstacle();
			Generator.Restart(GenNo);
			AstarPath.active.Scan();
			m_StartPosForExpCalc = Generator.StartPos.Value;
			Generator.GenerateMonster();
        }
    }

    public static void SetOpenGate(GameObject Gate)
    {
        m_Gate = Gate;
    }

    public static void DestoryGate()
    {
        // Unity's bool conversion is false for a destroyed object as well as null.
        if (m_Gate)
        {   
            GameObject.Destroy(m_Gate.gameObject);
            m_Gate = null;
        }
    }

    public static void MonsterGenComplete(bool bGenComplete)
    {
        // The flag is stored first. The controlled actor's gate-on or init state is notified only
        // on completion, while the actor itself hears either value.
        m_bMobGenComplete = bGenComplete;

        if (Actor.ControlActor != null && Actor.ControlActor != null)
        {
            if (bGenComplete == true)
            {
                CharGateOnState GateOnState = Actor.ControlActor.CurState as CharGateOnState;

                if (GateOnState != null)
                    GateOnState.OnMapGenComplete();

                CharInitState InitState = Actor.ControlActor.CurState as CharInitState;

                if (InitState != null)
                    InitState.OnMapGenComplete();
            }

            Actor.ControlActor.OnMapGenComplete(bGenComplete);
        }
    }

    public static void AddActiveObstacle(GameObject go)
    {
        m_ObstacleList.Add(go);
    }

    static void UnActiiveObstacle()
    {
        // Deactivates without removing, so a later call hides the same objects again.
        foreach (GameObject go in m_ObstacleList)
        {
            go.SetActive(false);
        }
    }

    public static void OpentheGate()
    {
        if (m_Gate != null){
            m_Gate.SetActive(true);
		}
    }

    public static void AddWall(uint ADOID, DungeonWall wall)
    {
        // Remove then Add replaces any wall already stored under the ID.
        m_DungeonWallMap.Remove(ADOID);
        m_DungeonWallMap.Add(ADOID, wall);
    }

    public static void RemoveWall(uint ADOID)
    {
        m_DungeonWallMap.Remove(ADOID);
    }

	
	public static int GetTutoMonsterID( ZenriMexObjectType type )
	{
		// Returns the first match for the type, or 1 when none matches, for example when
		// TutoMonInfo is empty outside the tutorial.
		for(int i = 0; i < TutoMonInfo.Count; i++)
		{
			TutorialMonInfo Info = TutoMonInfo[i];
			if(Info.monType == type)
				return TutoMonInfo[i].monID;
		}
		
		return 1;
	}

    //가장 가까운 벽을 찾아냅니다.
    public static DungeonWall GetNearWall(Vector3 actorPos)
    {	
		// Stays uint.MaxValue when no graph node is found near the actor.
		uint NearNodeArea = uint.MaxValue;

		Pathfinding.NNInfo NearNodeInfo = AstarPath.active.GetNearest(actorPos, Pathfinding.NNConstraint.Default);

		if( NearNodeInfo.node != null ) {
			NearNodeArea = NearNodeInfo.node.Area;
		}

        foreach (DungeonWall wall in m_DungeonWallMap.Values)
        {
            if (wall.isActiveAndEnabled == false)
                continue;

            // Works on a flat plane. For a wall at (0,0,0) and an actor at (5,3,0), extraVec is
            // (2,0,0), two units from the wall toward the actor. The wall is chosen when that
            // point's nearest node lies in the same graph area as the actor's node. The first such
            // wall in dictionary order is returned.
            actorPos.y = 0;
            Vector3 curWallPos = wall.transform.position;
            curWallPos.y = 0;
            Vector3 extraVec = curWallPos + (actorPos - curWallPos).normalized * 2;

            NearNodeInfo = AstarPath.active.GetNearest(extraVec, Pathfinding.NNConstraint.Default);

            if( NearNodeInfo.node != null && NearNodeArea == NearNodeInfo.node.Area ) {
                return wall;
            }
        }

        return null;
    }

	public static void AddTriggerMonster(uint AnObjectID, GameObject go)
	{
		// The actor is unregistered and its object hidden until ActiveTriggerMonster. An object
		// with no Actor is still hidden but never stored. Reusing an ID makes Dictionary.Add
		// throw.
		Actor actor = go.GetComponent<Actor>();
		
		if (actor != null)
		{
			actor.UnRegActor();
			m_TriggerGenMonsterMap.Add(AnObjectID, actor);
		}
		
		go.SetActive(false);
	}
	
	//Trigger에 의해서 몬스터 생성
	public static void ActiveTriggerMonster(uint ANObjcetID)
	{
		Actor TriggerMonster = null;
		
		// Unknown IDs do nothing; the entry is not removed after activation.
		if (m_TriggerGenMonsterMap.TryGetValue(ANObjcetID, out TriggerMonster))
		{
			TriggerMonster.gameObject.SetActive(true);
			TriggerMonster.RegActor();
		}
		
	}

	//Pve 던전중 보스맵인 경우 true 리턴
	public static bool IsPveBossMap()
	{
		int DungeonCount = m_DungeonIDList.Count;

		// Only the last floor's dungeon ID decides; an empty list gives false.
		if( DungeonCount == 0 ) {
			return false;
		}
		return m_DungeonIDList[ m_DungeonIDList.Count - 1 ] == 10;
	}
}

/*
 * Walks every scene listed by DungeonGenerateProto, loads it and runs each of its map generators
 * so that spawned monster types can be recorded per scene, dungeon ID and generator number. It
 * then replays the seeded generation for act numbers 1 to LastActNo and writes each act's
 * experience total and monster counts to DungeonExp.txt. The coroutine ReqRestartMapGen drives the
 * whole pass. AddGenMosterType and AddActiveObstacle file entries under whatever scene, DungeonID
 * and GenNo the coroutine has set at the time of the call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ZenriMex;
using ProtoData;

public class DungeonExpCalc : MonoBehaviour
{
	public byte DungeonID = 1;
	public byte GenNo = 1;

	public int ExpBreake = 5;
	public int LastActNo = 100;

	/// <summary>
	/// Scene currently being processed by the coroutine; it is the outer key for entries added
	/// through AddGenMosterType.
	/// </summary>
	string m_SceanName = string.Empty;
	/// <summary>
	/// Nested by scene name, then dungeon ID, then generator number, holding the object types
	/// recorded for that generator.
	/// </summary>
	Dictionary<string, Dictionary<byte, Dictionary<byte, List<ZenriMexObjectType>>>> m_GenMobTypeList = new Dictionary<string, Dictionary<byte, Dictionary<byte, List<ZenriMexObjectType>>>>();

	List<GameObject> m_ObstacleList = new List<GameObject>();

	void Awake()
	{
		// Keeps this object alive while the coroutine loads one scene after another.
		DontDestroyOnLoad(this.gameObject);
	}
	// Use this for initialization
	void Start ()
	{
		m_GenMobTypeList.Clear();

		StartCoroutine("ReqRestartMapGen");	
	}

	System.Collections.IEnumerator ReqRestartMapGen()
	{
		// Each scene is loaded in turn, and its generators are run before the next scene is
		// loaded.
		List<string> SceanNameList = DungeonGenerateProto.GetSceanNameList();
		foreach(string SceanName in SceanNameList)
		{
			m_SceanName = SceanName;
			DungeonMgr.Clear();
			cAssetCacheManager.Instance.SceneLoad(m_SceanName);

			m_ObstacleList.Clear();

			// Polls once per second until DungeonMgr reports that the player has been created, so
			// generation waits for the loaded scene.
			while(true)
			{
				if(DungeonMgr.bCreatePlayer == true)
					break;
				yield return  new WaitForSeconds(1.0f);
			}

			Dictionary<byte, List<byte>> GenDataMap = null;
			DungeonGenerateProto.GetGenData(m_SceanName, out GenDataMap);
			if(GenDataMap != null)
			{
				foreach(var Kvp in GenDataMap)
				{
					foreach(var CurGenNo in Kvp.Value)
					{
						try
						{
							// These fields are set before RestartMapGenerator so that types
							// recorded during that run are filed under this dungeon and generator.
							DungeonID = Kvp.Key;
							GenNo = CurGenNo;
							
							UnActiveObstacle();

							DungeonMgr.RestartMapGenerator(Kvp.Key, CurGenNo);
						}
						catch(Exception e)
						{
							// Leaves only the inner loop, so the remaining generators of this
							// dungeon ID are skipped and the next dungeon ID is tried.
							break;
						}
					}
				}
			}
		}

		System.IO.StreamWriter sw = new System.IO.StreamWriter("DungeonExp.txt");
		sw.WriteLine("ActNo    SceanName    Exp    NormalMob    KeepMob    BossMob");
		for(short ActNo = 1; ActNo<LastActNo+1; ++ActNo)
		{
			string GetSceanName = null;

			int NormalMobCnt, KeepMobCnt, BossMobCnt;
			int Exp = CalcExp(ActNo, eGameDifficultyType.Easy, out GetSceanName, out NormalMobCnt, out KeepMobCnt, out BossMobCnt);
			if(GetSceanName != null)
			{
				sw.WriteLine(ActNo + "    " + GetSceanName + "    " + Exp + "    " + NormalMobCnt + "    " + KeepMobCnt + "    " + BossMobCnt);
			}
			else
			{
				// Written when no scene name is returned for the act.
				sw.WriteLine(ActNo + "    생성실패");
			}
		}
		sw.Close();
	}

	public void AddGenMosterType(ZenriMexObjectType Type)
	{
		if(m_GenMobTypeList.ContainsKey(m_SceanName) == false)
		{
			m_GenMobTypeList.Add(m_SceanName, new Dictionary<byte, Dictionary<byte, List<ZenriMexObjectType>>>());
		}

		if(m_GenMobTypeList[m_SceanName].ContainsKey(DungeonID) == false)
		{
			m_GenMobTypeList[m_SceanName].Add(DungeonID, new Dictionary<byte, List<ZenriMexObjectType>>());
		}

		if(m_GenMobTypeList[m_SceanName][DungeonID].ContainsKey(GenNo) == false)
		{
			m_GenMobTypeList[m_SceanName][DungeonID].Add(GenNo, new List<ZenriMexObjectType>());
		}

		m_GenMobTypeList[m_SceanName][DungeonID][GenNo].Add(Type);
	}

	public void AddActiveObstacle(GameObject obj)
	{
		m_ObstacleList.Add(obj);
	}

	void UnActiveObstacle()
	{
		foreach(GameObject Obj in m_ObstacleList)
		{
			Obj.SetActive(false);
		}
	}

	public int CalcExp(short ActNo, eGameDifficultyType diffType, out string SceanName, out int NormalMobCnt, out int KeepMobCnt, out int BossMobCnt)
	{
		int r = 0;
		NormalMobCnt = 0;
		KeepMobCnt = 0;
		BossMobCnt = 0;

		// Seeding with ActNo makes each act reproducible, and the same generator is shared by
		// scene choice, generation and monster picks, so their call order fixes the result.
		System.Random rand = new System.Random(ActNo);
		GameDungeonType DungeonType = DungeonGenerateProto.GetDungeonType(ActNo);

		SceanName = DungeonGenerateProto.GetSceanName(ActNo, rand);
		if(SceanName != null)
		{
			List<byte> GenIDList;
			List<byte> GenNoList;
			DungeonGenerateProto.Generate(ActNo, SceanName, rand, out GenIDList, out GenNoList);

			for(int i=0, total=GenIDList.Count; i<total; ++i)
			{
				var TypeList = GetActorTypeList(SceanName, GenIDList[i], GenNoList[i]);
				if(TypeList != null)
				{
					for(int j=0, cnt=TypeList.Count; j<cnt; ++j)
					{
						// (byte)(i+1) is the 1-based position of this generator in the generated
						// list.
						int ObjectID = MosterGenProto.GetMonsterID(DungeonType, TypeList[j], ActNo, diffType, (byte)(i+1), rand);
						MonsterProtoInfo Info = MonsterProto.GetMosterInfo(ObjectID);
						if(Info != null)
						{
							r += Info.m_MonDrExp;
						}

						switch(TypeList[j])
						{
							case ZenriMexObjectType.Monster_Normal1:
							case ZenriMexObjectType.Monster_Normal2:
							case ZenriMexObjectType.Monster_Normal3:
								++NormalMobCnt;
								break;
							case ZenriMexObjectType.Monster_Keep:
								++KeepMobCnt;
								break;
							case ZenriMexObjectType.Monster_Boss:
								++BossMobCnt;
								break;
						}
					}
				}
			}

			// Scales the base experience by 1 + ActNo/ExpBreake with integer division; for example
			// r=200, ActNo=10, ExpBreake=5 gives 200*10/5+200 = 600.
			r = r * ActNo / ExpBreake + r;
		}

		return r;
	}

	/// <summary>
	/// Returns null when the scene, dungeon ID or generator number was never recorded, because the
	/// failed lookup is caught.
	/// </summary>
	List<ZenriMexObjectType> GetActorTypeList(string SceanName, byte DungeonID, byte GenNo)
	{
		List<ZenriMexObjectType> TypeList = null;

		try
		{
			TypeList = m_GenMobTypeList[SceanName][DungeonID][GenNo];
		}
		catch( Exception e)
		{
			TypeList = null;
		}

		return TypeList;
	}
}

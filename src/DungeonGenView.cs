/*
 * Regenerates the map whenever DungeonID or GenNo changes in the inspector, hiding the obstacles
 * from the previous run and teleporting the first player character to the start position.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoData;

public class DungeonGenView : MonoBehaviour
{
	public byte DungeonID = 1;
	public byte GenNo = 1;

	/// <summary>
	/// Starting at -1 forces a regeneration on the first Update.
	/// </summary>
	int OldDungeonID = -1;
	int OldGenNo = -1;

	List<GameObject> m_ObstacleList = new List<GameObject>();

	void Update()
	{
		if (OldDungeonID != DungeonID || GenNo != OldGenNo)
		{
			OldDungeonID = DungeonID;
			OldGenNo = GenNo;

			UnActiveObstacle();
			DungeonMgr.RestartMapGenerator(DungeonID, GenNo);

			var ActorIter = Actor.PCListIter;
			// Moves to the first player character, which is then teleported.
			ActorIter.MoveNext();
			ActorIter.Current.rvoController.Teleport(DungeonMgr.StartPosForExpCalc);
		}
	}

	public void AddActiveObstacle(GameObject obj)
	{
		m_ObstacleList.Add(obj);
	}

	void UnActiveObstacle()
	{
		foreach (GameObject Obj in m_ObstacleList)
		{
			Obj.SetActive(false);
		}
		// Clearing the list here means only obstacles registered since the last rebuild are hidden
		// next time.
		m_ObstacleList.Clear();
	}
}

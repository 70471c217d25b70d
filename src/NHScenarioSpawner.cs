/*
 * Places one actor at the spawner's transform: a monster built from inspector stats, or a treasure
 * box. Spawn creates the actor, parents it to the spawner and records it in lastSpawnedActor. That
 * record blocks any further spawn, and isSpawnActorAlive reads it for callers. In the editor,
 * gizmos mark the spawner's position and facing.
 */
using ZenriMex;
using UnityEngine;

public class NHScenarioSpawner : MonoBehaviour
{
	public int stageSetID;
	
	public eGameDifficultyType difficultyType;
	public int regionID;
	public int actID;
	public int floor;
	public int group;
	
	public eScenarioSpawner spawnerType;
	
	//Monster
	public int characterID;
	public int level;
	public bool boss;
	public float scale;
	
	// 직접 입력 입력하는 스탯
	public int hp;
	public int atk;
	public int def;
	public int cri;
	
	//bossHPBar
	public int bossHPBarCount;
	
	public uint	AnObjectID;
	
	protected Actor lastSpawnedActor;
	public Actor LastSpawnedActor
	{
		get { return lastSpawnedActor; }
	}
	
	public bool isSpawnActorAlive
	{
		get
		{
			// Unity's == treats a destroyed actor as null, so it reads as not alive, as do actors
			// in the Die state or disabled ones.
			if(lastSpawnedActor == null || lastSpawnedActor.CurStateID == eActorStateID.Die || !lastSpawnedActor.isActiveAndEnabled)
			{
				return false;
			}
			return true;
		}
	}
	
	public Actor Spawn()
	{
		Actor actor = null;
		
		// A recorded actor that is dead but not destroyed still blocks a respawn. Once that actor
		// is destroyed, Unity's == lets Spawn run again.
		if(!enabled || lastSpawnedActor != null)
		{
			return actor;
		}
		
		if(spawnerType == eScenarioSpawner.Monster)
		{
			sBaseStatInfo baseStat = new sBaseStatInfo();
			baseStat.level = level;
			baseStat.hp = hp;
			baseStat.atk = atk;
			baseStat.def = def;
			baseStat.cri = cri;
			
			// group is cast to ushort, so values outside 0–65535 wrap; for example, 65536 becomes
			// 0.
			actor = NHCharacterManager.Instance.CreateMonster(characterID, baseStat, transform.position, transform.rotation, stageSetID, AnObjectID, boss, (ushort)group, eTeamID.White);
		}
		else if(spawnerType == eScenarioSpawner.TriggerMonster)
		{
			sBaseStatInfo baseStat = new sBaseStatInfo();
			baseStat.level = level;
			baseStat.hp = hp;
			baseStat.atk = atk;
			baseStat.def = def;
			baseStat.cri = cri;
			
			// This differs from the Monster branch only in always passing group 0.
			actor = NHCharacterManager.Instance.CreateMonster(characterID, baseStat, transform.position, transform.rotation, stageSetID, AnObjectID, boss, 0, eTeamID.White);
		}
		else if(spawnerType == eScenarioSpawner.TreasureBox)
		{
			// A treasure box ignores characterID, the stat fields and boss, and uses team None.
			actor = NHCharacterManager.Instance.CreateTreasureBox(transform.position, transform.rotation, AnObjectID, (ushort)0, eTeamID.None);
		}
		
		// A spawner type matching no branch also ends here and returns null without recording
		// anything.
		if(actor == null)
		{
			return null;
		}
		// Parenting makes the actor a child of the spawner, so deactivating or destroying the
		// spawner carries over to it.
		actor.transform.parent = transform;
		lastSpawnedActor = actor;
		
		return actor;
	}
	
	/*-----------------------------------------------------------------------------------------------
     * 에디터 기즈모
     * ---------------------------------------------------------------------------------------------*/
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "Spawner.PNG");
		
		Gizmos.color = Color.yellow;
		// The yellow line is one unit long and shows the direction the spawned actor will face.
		Gizmos.DrawLine(transform.position, transform.position + transform.forward * 1.0f);
	}
}

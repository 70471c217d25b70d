/*
 * Spawns the one scenario game prefab chosen by eBaseScenarioGame, then removes itself. The game
 * type comes from ZenriMexMgr when a game open type is set; otherwise the inspector value is used.
 * The enum value selects the entry in gamePrefabs. The spawned NHBaseScenarioGame is initialised
 * with the region, act and difficulty fields. It also gets the character, costume and summon
 * fields, but only when the type came from the inspector.
 */
using ZenriMex;
using UnityEngine;

public class NHScenarioGameManager : MonoBehaviour
{
	public eBaseScenarioGame baseScenarioGameType;
	public GameObject[] gamePrefabs;
	
	public eCharacterKind characterKindType = eCharacterKind.Fighter;
	public int characterLevel = 1;
	
	public eGameDifficultyType difficultyType;
	public int regionID;
	public int actID;
	
	public int pveID;
	public int pveModID;
	
	public int costumeID;
	
	public NHGameController.SummonSkillInfo[] summonSkills;
	public NHGameController.SummonSkillInfo	friendSummonSkill;
	
	protected NHBaseScenarioGame baseScenarioGame;
	
	private void Awake()
	{
		// When a game controller already exists, the manager deletes itself at once and
		// instantiates nothing.
		if(NHGameController.Instance != null)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		eGameOpenType curGameOpenType = ZenriMexMgr.gameOpenType;
		eGameDifficultyType curGameDifficultyType = ZenriMexMgr.gameDiffType;
		
		bool gameSetting = true;
		
		// A type taken from ZenriMexMgr also turns off the copying of the inspector character and
		// summon settings further down.
		if(curGameOpenType != eGameOpenType.None)
		{
			baseScenarioGameType = NHConvert.ToBaseScenarioGameType(curGameOpenType, curGameDifficultyType);
			
			gameSetting = false;
		}
		
		// An invalid type returns before Destroy, so the manager object stays in the scene.
		if(baseScenarioGameType == eBaseScenarioGame.Invalid)
		{
			return;
		}

		int baseScenarioGameIndex = (int)baseScenarioGameType;
		// The enum value is used as the array index, so gamePrefabs must follow
		// eBaseScenarioGame's order. An index out of range returns without destroying the manager,
		// while a null slot still reaches Destroy.
		if(baseScenarioGameIndex >= 0 && baseScenarioGameIndex < gamePrefabs.Length)
		{
			if(gamePrefabs[baseScenarioGameIndex] != null)
			{
				// Load Assets
				
				GameObject baseScenarioGameObject = Instantiate(gamePrefabs[baseScenarioGameIndex]) as GameObject;
			
				if(baseScenarioGameObject != null)
				{
					baseScenarioGameObject.name = baseScenarioGameType.ToString();
				
					baseScenarioGame = baseScenarioGameObject.GetComponent<NHBaseScenarioGame>();
					
					// Init always gets the inspector's difficultyType, regionID and actID, even
					// when the game type was derived from curGameDifficultyType.
					baseScenarioGame.Init(difficultyType, regionID, actID);
					
					if(gameSetting == true)
					{
						baseScenarioGame.characterKindType = characterKindType;
						baseScenarioGame.characterLevel = characterLevel;
						baseScenarioGame.costumeID = costumeID;
						baseScenarioGame.summonSkills = summonSkills;
					
						// The exact-type check means a subclass of NHScenarioGame or NHPVEGame
						// receives neither the friend summon nor the PVE ids.
						if(baseScenarioGame.GetType() == typeof(NHScenarioGame))
						{
							NHScenarioGame scenarioGame = (NHScenarioGame)baseScenarioGame;
						
							scenarioGame.friendSummonSkill = friendSummonSkill;
						}
						else if(baseScenarioGame.GetType() == typeof(NHPVEGame))
						{
							NHPVEGame pveGame = (NHPVEGame)baseScenarioGame;
						
							pveGame.pveID = pveID;
							pveGame.modID = pveModID;
						}
					}
				}
			}
		}
		else
		{
			return;
		}
		
		// Unlike DestroyImmediate above, Destroy is deferred until the end of the frame.
		Destroy(gameObject);
	}
}

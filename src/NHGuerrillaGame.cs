/*
 * Runs a guerrilla stage on the NHMultiGame base, which supplies stage-set IDs and matching object
 * IDs in m_StageSetIDs and m_AnObjectIDs. InitStageSetIDs turns the IDs into table rows.
 * LoadStageSet binds the current floor's rows to the scene's spawners and gives each spawner the
 * object ID listed for its row instead of generating one. Floors and routes come from the
 * guerrilla stage table, and the title shown at start comes from the user's event list.
 */
using ZenriMex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class NHGuerrillaGame : NHMultiGame
{
	/// <summary>
	/// Stage row found by stageID after base.Init; supplies each floor's route.
	/// </summary>
	private DataGuerrillaStage dataGurrillaStage;

	protected List<DataGuerrillaStageSet> stageSets = new List<DataGuerrillaStageSet>();

	/// <summary>
	/// Original position in m_StageSetIDs of each row in stageSets, at the same index.
	/// </summary>
	private List<int> stageSetIndexes = new List<int>();

	public NHGuerrillaGame()
	{
	}

	/// <summary>
	/// Destroys this object at once when NHGameController.instance is already set; otherwise it
	/// runs the base Awake.
	/// </summary>
	protected override void Awake()
	{
		if (NHGameController.instance != null)
		{
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
		else
		{
			base.Awake();
		}
	}

	public override void Init(eGameDifficultyType difficultyType, int regionID, int actID)
	{
		base.Init(difficultyType, regionID, actID);
		this.dataGurrillaStage = TableData<TableGuerrillaStage, DataGuerrillaStage>.Instance.Find(this.stageID);
		DataFloor dataFloor = this.dataGurrillaStage.GetDataFloor(this.floor);
		this.routeID = dataFloor.RouteID;
	}

	/// <summary>
	/// The stage title is shown only when GetStageName finds this stage in the event list.
	/// </summary>
	protected override IEnumerator StartGame()
	{
		yield return base.StartCoroutine(base.StartGame());
		this.SetAutoModeType(GlobalData.Instance.m_Auto);
		string stageName = this.GetStageName();
		if (stageName != null)
		{
			this.gameHUD.InitStageName(stageName);
			this.gameHUD.ShowStageIntro(stageName);
		}
	}

	protected override void InitStageSetIDs()
	{
		// IDs with no table row are dropped, which moves later rows to lower indexes. The index
		// pairing with m_AnObjectIDs in LoadStageSet uses the original index kept for each row.
		this.stageSets.Clear();
		this.stageSetIndexes.Clear();
		for (int i = 0; i < this.m_StageSetIDs.Count; i++)
		{
			DataGuerrillaStageSet dataGuerrillaStageSet = TableData<TableGuerrillaStageSet, DataGuerrillaStageSet>.Instance.Find(this.m_StageSetIDs[i]);
			if (dataGuerrillaStageSet != null)
			{
				this.stageSets.Add(dataGuerrillaStageSet);
				this.stageSetIndexes.Add(i);
			}
		}
	}

	/// <summary>
	/// Filters rows to the current floor and numbers trigger rows from 1 within each group,
	/// restarting when the group changes; TreasureBox spawners are cleared and refilled too. Each
	/// row's object ID is read through its original index: if the second of three IDs has no row,
	/// stageSets index 1 maps to m_AnObjectIDs index 2.
	/// </summary>
	protected override void LoadStageSet(int routeID)
	{
		int count = this.stageSets.Count;
		Transform routeTransform = base.GetRouteTransform(routeID);
		int num = 1;
		int nums = 1;
		this.spawners.Clear();
		this.triggerSpawners.Clear();
		this.treasureBoxSpawners.Clear();
		for (int i = 0; i < count; i++)
		{
			DataGuerrillaStageSet dataGuerrillaStageSet = this.stageSets[i];
			uint item = this.m_AnObjectIDs[this.stageSetIndexes[i]];
			if (dataGuerrillaStageSet.Floor == this.floor)
			{
				if (dataGuerrillaStageSet.SpawnerType == eScenarioSpawner.Monster || dataGuerrillaStageSet.SpawnerType == eScenarioSpawner.TreasureBox)
				{
					this.LoadSpawner(dataGuerrillaStageSet, routeTransform, item);
				}
				else if (dataGuerrillaStageSet.SpawnerType == eScenarioSpawner.TriggerMonster)
				{
					if (dataGuerrillaStageSet.Group != nums)
					{
						num = 1;
						nums = dataGuerrillaStageSet.Group;
					}
					this.LoadTriggerSpawner(dataGuerrillaStageSet, routeTransform, num, item);
					num++;
				}
			}
		}
		string obstacleName = base.GetObstacleName();
		Transform transforms = NHCommonUtils.FindTransformRecursively(routeTransform, obstacleName);
		if (transforms != null)
		{
			this.obstacleRoot = transforms.gameObject;
			int num1 = transforms.childCount;
			for (int j = 0; j < num1; j++)
			{
				transforms.GetChild(j).gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Picks the first spawner in the group whose type matches the row and that is not yet listed,
	/// checking Monster spawners against spawners and TreasureBox spawners against
	/// treasureBoxSpawners, then adds it to that list. Difficulty, region and act are fixed at
	/// Normal, 0 and 0.
	/// </summary>
	private void LoadSpawner(DataGuerrillaStageSet data, Transform routeTransform, uint AnObjectID)
	{
		string spawnerGroupName = base.GetSpawnerGroupName(data.Group);
		Transform transforms = NHCommonUtils.FindTransformRecursively(routeTransform, spawnerGroupName);
		if (transforms == null)
		{
			return;
		}
		NHScenarioSpawner component = null;
		for (int i = 0; i < transforms.childCount; i++)
		{
			Transform child = transforms.GetChild(i);
			if (child != null)
			{
				NHScenarioSpawner nHScenarioSpawner = child.GetComponent<NHScenarioSpawner>();
				if (nHScenarioSpawner != null)
				{
					if (nHScenarioSpawner.spawnerType != data.SpawnerType)
					{
						continue;
					}
					if (nHScenarioSpawner.spawnerType != eScenarioSpawner.Monster)
					{
						if (nHScenarioSpawner.spawnerType != eScenarioSpawner.TreasureBox || this.treasureBoxSpawners.Contains(nHScenarioSpawner))
						{
							continue;
						}
						component = nHScenarioSpawner;
						break;
					}
					else if (!this.spawners.Contains(nHScenarioSpawner))
					{
						component = nHScenarioSpawner;
						break;
					}
				}
			}
		}
		if (component == null)
		{
			return;
		}
		component.stageSetID = data.ID;
		component.difficultyType = eGameDifficultyType.Normal;
		component.regionID = 0;
		component.actID = 0;
		component.floor = data.Floor;
		component.group = data.Group;
		component.spawnerType = data.SpawnerType;
		component.characterID = data.CharacterID;
		component.level = data.Level;
		component.boss = data.Boss != 0;
		component.scale = data.Scale;
		component.hp = data.HP;
		component.atk = data.Atk;
		component.def = data.Def;
		component.cri = data.Cri;
		component.bossHPBarCount = data.BossHPBarCount;
		component.AnObjectID = AnObjectID;
		if (component.spawnerType == eScenarioSpawner.Monster)
		{
			this.spawners.Add(component);
		}
		else if (component.spawnerType == eScenarioSpawner.TreasureBox)
		{
			this.treasureBoxSpawners.Add(component);
		}
	}

	/// <summary>
	/// Finds the spawner named for spawnerNumber in the row's trigger group and fills it as
	/// LoadSpawner does, but without a stage-set ID or boss HP bar count; a missing group, spawner
	/// or component skips the row.
	/// </summary>
	private void LoadTriggerSpawner(DataGuerrillaStageSet data, Transform routeTransform, int spawnerNumber, uint AnObjectID)
	{
		string triggerSpawnerGroupName = base.GetTriggerSpawnerGroupName(data.Group);
		Transform transforms = NHCommonUtils.FindTransformRecursively(routeTransform, triggerSpawnerGroupName);
		if (transforms == null)
		{
			return;
		}
		string spawnerName = base.GetSpawnerName(spawnerNumber);
		Transform transforms1 = NHCommonUtils.FindTransformRecursively(transforms, spawnerName);
		if (transforms1 == null)
		{
			return;
		}
		NHScenarioTriggerSpawner component = transforms1.GetComponent<NHScenarioTriggerSpawner>();
		if (component == null)
		{
			return;
		}
		component.difficultyType = eGameDifficultyType.Normal;
		component.regionID = 0;
		component.actID = 0;
		component.floor = data.Floor;
		component.group = data.Group;
		component.spawnerType = data.SpawnerType;
		component.characterID = data.CharacterID;
		component.level = data.Level;
		component.boss = data.Boss != 0;
		component.scale = data.Scale;
		component.hp = data.HP;
		component.atk = data.Atk;
		component.def = data.Def;
		component.cri = data.Cri;
		component.AnObjectID = AnObjectID;
		this.triggerSpawners.Add(component);
	}

	/// <summary>
	/// Lets the base class read floors from the guerrilla stage table.
	/// </summary>
	protected override DataFloor GetDataFloor(int floor)
	{
		return this.dataGurrillaStage.GetDataFloor(floor);
	}

	/// <summary>
	/// Scans the user's guerrilla event list for this stage's ID and returns that entry's title, or
	/// null when none matches.
	/// </summary>
	private string GetStageName()
	{
		string stageTitle = null;
		for (int i = 0; i < ArdorServer.MyUser.evnetList.guerillaDg.GuerillaDgInfo.Length; i++)
		{
			if (ArdorServer.MyUser.evnetList.guerillaDg.GuerillaDgInfo[i].id == this.dataGurrillaStage.ID)
			{
				stageTitle = ArdorServer.MyUser.evnetList.guerillaDg.GuerillaDgInfo[i].GetStageTitle();
				break;
			}
		}
		return stageTitle;
	}
}

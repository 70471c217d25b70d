// The host's stand-in for the tutorial's scenes and macros. A tutorial floor scene (the names the tutorial rows
// give, DataTutorialGame's FL*_SceneName) is a floor like the story's with the tutorial game placed in it, as the
// scene file holds it: NHTutorialGame with its inspector settings (stage, hero, the summons it lends) and its HUD.
// The first floor's game lives on (DontDestroyOnLoad); the one placed in the next floor's scene removes itself.
// The event table's macros (PlayMaker[name], under the PLAYMAKER_PATH folder) are PlayMaker state machines built
// from the game's own actions, one state after another (stubs/PlayMaker runs them so):
//   Tutorial_Enter   C2S_TutorialGame 1 (sent as ArdorServerCaller sends it, ZenriMexMgr.SendSRFC, by the stock
//                    action CallStaticMethod): the server opens the
//                    tutorial's room (S2C_RoomInfo: the tutorial game, its first floor, loaded through "Loading").
//   Tutorial_End     SaveTutorialLevel 1 (C2S_TutoralSave), DestroySelf (the event ends; the game then goes to the town).
using System;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using ZenriMex;

public static partial class BattleScenes
{
	/// <summary>The tutorial's floor scenes.</summary>
	public static readonly string[] TutorialFloors = { "Tutorial_Forest_01", "Tutorial_Forest_02" };

	static void RegisterTutorial(Action<string, Action> register)
	{
		foreach (string floor in TutorialFloors)
			register(floor, BuildTutorialFloor);
	}

	static void BuildTutorialFloor()
	{
		BuildFloorLayout();

		// 씬에 놓인 게임: 인스펙터 값이 Awake (Init) 전에 있어야 하므로 꺼진 채 만들고 채운 뒤 켠다.
		GameObject go = Make("TutorialGame", null, false);
		NHTutorialGame game = Add<NHTutorialGame>(go);
		game.difficultyType = eGameDifficultyType.Easy;
		game.regionID = 1;
		game.actID = 1;
		game.characterKindType = eCharacterKind.Fighter;
		game.characterLevel = 10;
		game.summonSkills = new NHGameController.SummonSkillInfo[]
		{
			new NHGameController.SummonSkillInfo { id = 326, level = 10, skillLevel = 1 },
			new NHGameController.SummonSkillInfo { id = 327, level = 10, skillLevel = 1 },
		};
		game.carrotPickPrefab = Prefab("CarrotPick", BuildCarrotPick);
		game.pathArrowPrefab = Prefab("PathArrow", BuildPathArrow);
		BuildBattleUI<NHTutorialHUD>(go.transform);
		go.SetActive(true);
	}

	// 이벤트 표의 매크로: 이름의 PlayMaker 기계 (상태마다 게임의 동작들).
	static GameObject Macro(string name)
	{
		switch (name)
		{
			case "Tutorial_Enter":
				return Prefab("PlayMaker/" + name, go =>
				{
					PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
					fsm.AddState("Enter", new CallStaticMethod
					{
						className = "ZenriMex.ZenriMexMgr", methodName = "SendSRFC",
						parameters = new object[] { (ushort)C2SMethodPacketID._C2S_TutorialGame, new object[] { (byte)1 } },
					});
				});
			case "Tutorial_End":
				return Prefab("PlayMaker/" + name, go =>
				{
					PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
					fsm.AddState("Save", new SaveTutorialLevel { m_Idx = 1 });
					fsm.AddState("End", new DestroySelf());
				});
		}
		return null;
	}
}

// The host's stand-in for the wave mode's scene (the scene file is not in the tree): the orb's ground with the
// four gates the waves come through, the places of the main character and its two companions, the orb (an actor),
// the old-generation game manager (GameMgr) and the wave manager (WaveMgr) that the scene holds, the camera, A*.
// The scene holds the old battle UI (GameUI) itself, its popups each in a holder as in the PVP scene (the "IngameUI"
// scene the Loading scene adds loses its GameUI when its chat popup moves to the popup root and removes its parent),
// with what the scene gives it: the auto button (one per mode, the current one shown), six summon skill buttons, the
// intro's clips, the UI camera; and the carrot picker and path arrow the player's character finds by name.
using System;
using Pathfinding;
using UnityEngine;

public static partial class BattleScenes
{
	public const string WaveScene = "Wave_Orb";

	static void BuildWave()
	{
		Add<CameraControl>(MakeGroundAndCamera(new Vector3(0f, 20f, -15f)));

		AstarPath astar = Make<AstarPath>("A*");
		astar.graphs = new NavGraph[] { new GridGraph() };

		GameUI ui = Scenes.MakeUIStateMachine<GameUI>(Make("GameUI"));	// 옛 세대 전투 UI (웨이브의 창: waveView)
		SceneObjects.Add<ActiveAnimation>(ui.Combo.LineAnim.gameObject);
		IntroAndFade(ui);
		SkillButtons(ui.Skills);
		ui.UI3DGroupObj = Windows.UI3DGroup();	// 결과의 캐릭터 모습 (UI 의 카메라 위에)
		ui.rootCamera.gameObject.AddComponent<Camera>();
		string[] autos = { "AutoOff", "AutoFull", "AutoSemi" };	// 자동 전투의 버튼: 지금 방식의 것이 보이고, 누르면 다음 방식
		ui.AutoButtons = new GameObject[autos.Length];
		for (int i = 0; i < autos.Length; i++)
		{
			EventDelegate call = new EventDelegate();
			call.Set(ui, "OnAutoClick");
			ui.AutoButtons[i] = Make(autos[i], ui.transform);
			Add<UIButton>(ui.AutoButtons[i]).onClick.Add(call);
		}
		BuildCarrotPick(Make("CarrotPick"));	// 땅을 누른 자리, 길 화살표
		BuildPathArrow(Make("PathArrow"));
		foreach (GUIPopupWindow popup in ui.GetComponentsInChildren<GUIPopupWindow>(true))
			popup.transform.parent = Make(popup.name, popup.transform.parent).transform;	// 팝업은 제 것 안에 (팝업 뿌리로 옮기며 감싼 것을 지운다)

		GameObject mgr = Make("GameMgr");
		mgr.tag = "GameMgr";
		Add<GameMgr>(mgr).readyEffectMgr = Make<ReadyEffectMgr>("ReadyEffectMgr", mgr.transform);

		GameObject orb = Make("Orb");
		orb.tag = "Actor";
		orb.AddComponent<Pathfinding.RVO.RVOController>();
		orb.AddComponent<ArdorRVOController>();
		orb.AddComponent<ZenriMex.ADObject>();
		orb.AddComponent<SphereCollider>().radius = 1f;
		AddClips(orb, new[] { "Idle" }, new[] { "Die", "Hit01", "Hit" }, new string[0]);

		WaveMgr wave = Make<WaveMgr>("WaveMgr", null, false);
		wave.m_Orb = Add<Orb>(orb);
		wave.m_Orb.myRenderer = new[] { orb.AddComponent<Renderer>() };	// 보주의 그림 (씬에 저장된 필드, HideInInspector)
		wave.m_NorthGenPoint = At(Make("North", wave.transform), 0f, 6f).transform;
		wave.m_SouthGenPoint = At(Make("South", wave.transform), 0f, -6f).transform;
		wave.m_EastGenPoint = At(Make("East", wave.transform), 6f, 0f).transform;
		wave.m_WestGenPoint = At(Make("West", wave.transform), -6f, 0f).transform;
		wave.m_MainChaGenPoint = At(Make("Main", wave.transform), 0f, -2f).transform;
		wave.m_SecondChaGenPoint = At(Make("Second", wave.transform), -2f, -2f).transform;
		wave.m_ThirdChaGenPoint = At(Make("Third", wave.transform), 2f, -2f).transform;
		wave.gameObject.SetActive(true);
	}
}

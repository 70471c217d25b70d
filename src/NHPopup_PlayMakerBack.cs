using UnityEngine;

/// <summary>
/// PlayMaker 연출(ScenarioSceneMgr) 뒤를 가리는 배경 창. 연출 FSM 과 함께 열리고, 연출이 끝나면 ScenarioSceneMgr 가 닫는다.
/// </summary>
public class NHPopup_PlayMakerBack : NHGUIPopup<NHPopup_PlayMakerBack>
{
	protected PlayMakerFSM playMakerFSM;

	private void ShowWindow(PlayMakerFSM fsm)
	{
		playMakerFSM = fsm;
	}
}

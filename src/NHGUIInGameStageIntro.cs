using UnityEngine;

/// <summary>
/// 스테이지 시작 연출 (게임 HUD). 스테이지 이름을 보여주고 displayTime 초 뒤에 숨는다.
/// </summary>
public class NHGUIInGameStageIntro : MonoBehaviour
{
	public UILabel uiLabStageName;
	public float displayTime = 3f;

	public void ShowStageIntro(string stageName)
	{
		if (uiLabStageName != null)
			uiLabStageName.text = stageName;

		gameObject.SetActive(true);
		CancelInvoke("HideStageIntro");
		Invoke("HideStageIntro", displayTime);
	}

	void HideStageIntro()
	{
		gameObject.SetActive(false);
	}
}

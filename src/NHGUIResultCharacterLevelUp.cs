using UnityEngine;

/// <summary>
/// 결과 팝업의 레벨 업 표시. Init 이 새 레벨을 받고, Show 가 표시를 켠다.
/// </summary>
public class NHGUIResultCharacterLevelUp : MonoBehaviour
{
	public UILabel uiLabLevel;

	public void Init(int level)
	{
		if (uiLabLevel != null)
			uiLabLevel.text = level.ToString();
		gameObject.SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}
}

using UnityEngine;

/// <summary>
/// 보스 등장 연출 (게임 HUD). 보스 이름과 설명을 보여주고 Hide 로 닫는다.
/// </summary>
public class NHGUIInGameBossIntro : MonoBehaviour
{
	public UILabel uiLabBossName;
	public UILabel uiLabBossDesc;

	public void Show(string bossName, string bossDesc)
	{
		if (uiLabBossName != null)
			uiLabBossName.text = bossName;
		if (uiLabBossDesc != null)
			uiLabBossDesc.text = bossDesc;

		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}

using UnityEngine;

/// <summary>
/// 게임 HUD 의 로그 메시지 목록. 빈 줄(NHGUIItem_InGameLogMessage)에 새 메시지를 보여주고,
/// 빈 줄이 없으면 가장 오래된 줄을 다시 쓴다.
/// </summary>
public class NHGUIInGameLogMessage : MonoBehaviour
{
	protected NHGUIItem_InGameLogMessage[] uiItems;
	protected int oldestIndex = 0;

	private void Awake()
	{
		uiItems = GetComponentsInChildren<NHGUIItem_InGameLogMessage>(true);
	}

	public void ShowLogMessage(string text, Color color)
	{
		if (uiItems == null || uiItems.Length == 0)
			return;

		for (int i = 0; i < uiItems.Length; i++)
		{
			if (uiItems[i].Empty)
			{
				uiItems[i].ShowLogMessage(text, color);
				return;
			}
		}

		uiItems[oldestIndex].ShowLogMessage(text, color);
		oldestIndex = (oldestIndex + 1) % uiItems.Length;
	}
}

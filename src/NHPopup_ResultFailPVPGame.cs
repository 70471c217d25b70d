using UnityEngine;

/// <summary>
/// 전략대전(PVP) 패배 결과 창. 확인 버튼은 eResultGoToTown.Normal 을 ResultGoToTown 메시지로 모두에게 보낸다 (NHPopup_ResultScenarioGame 과 같다).
/// </summary>
public class NHPopup_ResultFailPVPGame : NHGUIPopup<NHPopup_ResultFailPVPGame>
{
	public UIButton uiConfirmButton;

	protected override void Awake()
	{
		base.Awake();
		if (uiConfirmButton != null)
		{
			EventDelegate.Add(uiConfirmButton.onClick, OnConfirmButtonClick);
		}
	}

	private void ShowWindow()
	{
	}

	private void OnConfirmButtonClick()
	{
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.ResultGoToTown, eResultGoToTown.Normal, null);
		}
	}
}

using UnityEngine;

/// <summary>
/// 시나리오 실패 결과 창. 얻은 경험치와 골드를 보여준다 (결과 정보가 null 이면 비워 둔다).
/// 확인 버튼은 eResultGoToTown.Normal, 다시 하기 버튼은 Retry 을 ResultGoToTown 메시지로 모두에게 보낸다 (NHPopup_ResultScenarioGame 과 같다).
/// </summary>
public class NHPopup_ResultFailScenarioGame : NHGUIPopup<NHPopup_ResultFailScenarioGame>
{
	public UILabel uiAcquiredExp;

	public UILabel uiAcquiredGold;

	public UIButton uiRetryButton;

	public UIButton uiConfirmButton;

	protected override void Awake()
	{
		base.Awake();
		if (uiRetryButton != null)
		{
			EventDelegate.Add(uiRetryButton.onClick, OnRetryButtonClick);
		}
		if (uiConfirmButton != null)
		{
			EventDelegate.Add(uiConfirmButton.onClick, OnConfirmButtonClick);
		}
	}

	private void ShowWindow(NHResultInfo resultInfo)
	{
		if (resultInfo == null)
		{
			return;
		}
		if (uiAcquiredExp != null)
		{
			uiAcquiredExp.text = string.Format("{0:n0}", resultInfo.acquiredExp);
		}
		if (uiAcquiredGold != null)
		{
			uiAcquiredGold.text = string.Format("{0:n0}", resultInfo.acquiredGold);
		}
	}

	private void OnRetryButtonClick()
	{
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.ResultGoToTown, eResultGoToTown.Retry, null);
		}
	}

	private void OnConfirmButtonClick()
	{
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.ResultGoToTown, eResultGoToTown.Normal, null);
		}
	}
}

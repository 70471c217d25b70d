using UnityEngine;

/// <summary>
/// 챌린지 던전(PVE) 결과 창. 얻은 경험치와 골드를 보여준다 (NHPVEGame 의 결과 정보, null 이면 비워 둔다).
/// 확인 버튼은 eResultGoToTown.Normal 을 ResultGoToTown 메시지로 모두에게 보낸다 (NHPopup_ResultScenarioGame 과 같다).
/// </summary>
public class NHPopup_ResultPveGame : NHGUIPopup<NHPopup_ResultPveGame>
{
	public UILabel uiAcquiredExp;

	public UILabel uiAcquiredGold;

	public UIButton uiConfirmButton;

	protected override void Awake()
	{
		base.Awake();
		if (uiConfirmButton != null)
		{
			EventDelegate.Add(uiConfirmButton.onClick, OnConfirmButtonClick);
		}
	}

	private void ShowWindow(NHPveResultInfo resultInfo)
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

	private void OnConfirmButtonClick()
	{
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.ResultGoToTown, eResultGoToTown.Normal, null);
		}
	}
}

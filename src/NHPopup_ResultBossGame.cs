using UnityEngine;

/// <summary>
/// 보스전 승리 결과 창. 얻은 경험치와 골드를 보여준다 (결과 정보가 null 이면 비워 둔다).
/// 확인 버튼은 eResultGoToTown.Normal 을 ResultGoToTown 메시지로 모두에게 보낸다 (NHPopup_ResultScenarioGame 과 같다).
/// </summary>
public class NHPopup_ResultBossGame : NHGUIPopup<NHPopup_ResultBossGame>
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

	private void OnConfirmButtonClick()
	{
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.ResultGoToTown, eResultGoToTown.Normal, null);
		}
	}
}

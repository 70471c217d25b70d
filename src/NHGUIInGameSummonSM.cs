using System;
using UnityEngine;

/// <summary>
/// 소환수 스킬 연출 (게임 HUD 의 시네마틱 화면). Show 가 소환수 SM 을 만들어 재생하고, Hide 가 지운 뒤 콜백을 부른다.
/// </summary>
public class NHGUIInGameSummonSM : MonoBehaviour
{
	[Tooltip("소환수 SM 이 붙을 위치. 비어 있으면 자신에게 붙인다.")]
	public GameObject uiGoSMAnchor;
	public int smLayer = 5;

	protected SkillMgr skillManager;
	protected GameObject summonSM;

	public void Init(SkillMgr _skillManager)
	{
		skillManager = _skillManager;
		gameObject.SetActive(false);
	}

	public void Show(int summonID)
	{
		ClearSM();
		gameObject.SetActive(true);

		GameObject go = NHCharacterManager.Instance.CreateSummonSM(uiGoSMAnchor != null ? uiGoSMAnchor : gameObject, summonID, Vector3.zero, smLayer);
		summonSM = go;
		NHBoneAnimation boneAnim = (go != null) ? go.GetComponent<NHBoneAnimation>() : null;
		if (boneAnim != null)
			boneAnim.Play("skill", WrapMode.Once, 0f, 0f);
	}

	public void Hide(Action callbackOnFinished)
	{
		HideImmediately();
		if (callbackOnFinished != null)
			callbackOnFinished();
	}

	public void HideImmediately()
	{
		ClearSM();
		gameObject.SetActive(false);
	}

	void ClearSM()
	{
		if (summonSM != null)
		{
			Destroy(summonSM);
			summonSM = null;
		}
	}
}

using UnityEngine;

/// <summary>
/// 튜토리얼 안내 메시지. 튜토리얼 단계가 가리키는 대상(TargetObj, TargetObj2)과 안내 캐릭터를 가진다.
/// 튜토리얼 씬에 하나 있고 Instance 로 접근한다.
/// </summary>
public class TutorialMessageCtrl : MonoBehaviour
{
	public static TutorialMessageCtrl Instance = null;

	/// <summary>지금 단계가 가리키는 UI 오브젝트 (없으면 null).</summary>
	public GameObject TargetObj;
	/// <summary>안내 캐릭터와 함께 보여줄 두 번째 대상. 있으면 메시지 창 대신 안내 캐릭터가 나온다.</summary>
	public GameObject TargetObj2;

	[Tooltip("안내 캐릭터 (말풍선 포함)")]
	public GameObject uiGoGuideCharacter;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void GuideCharacterOpen()
	{
		if (uiGoGuideCharacter != null)
			uiGoGuideCharacter.SetActive(true);
	}
}

using UnityEngine;

/// <summary>
/// 마을 UI 의 공통 부분 (상단 바, 서브 메뉴 트레이). 마을 씬에 하나 있고 Instance 로 접근한다 (없으면 null).
/// 각 창은 열릴 때 SetGlobalUIState 로 자기 상태를 알린다.
/// </summary>
public class NHTownUI_Global : MonoBehaviour
{
	public enum eType
	{
		Town = 0,
		Character,
		Item,
		Summon,
		Quest,
		Mission,
		Challenge,
		Friend,
		Post,
		Store,
		Library,
		WorldMap,
		SkillPreView,
	}

	public static NHTownUI_Global Instance { get; private set; }

	/// <summary>
	/// 마지막으로 알려진 상태. 인스턴스가 아직 없을 때 알려진 상태도 Awake 에서 적용된다.
	/// </summary>
	static eType globalUIState = eType.Town;

	[Tooltip("서브 메뉴 트레이. 창 상태가 바뀌면 닫힌다.")]
	public GameObject uiGoSubMenuTray;

	void Awake()
	{
		Instance = this;
		ApplyGlobalUIState();
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public static void SetGlobalUIState(eType _type)
	{
		globalUIState = _type;

		if (Instance != null)
			Instance.ApplyGlobalUIState();
	}

	public static void CloseSubMenuTray()
	{
		if (Instance != null && Instance.uiGoSubMenuTray != null)
			Instance.uiGoSubMenuTray.SetActive(false);
	}

	/// <summary>
	/// PlayMaker 연출 중에는 공통 UI 를 숨긴다.
	/// </summary>
	public void SetOnPlayMaker(bool _bSet)
	{
		CloseSubMenuTray();
		gameObject.SetActive(!_bSet);
	}

	void ApplyGlobalUIState()
	{
		CloseSubMenuTray();
		// 마을 화면으로 돌아오면 공통 UI 가 다시 보이고, 상단 바의 값 (UI 헬퍼) 을 새로 읽는다.
		if (globalUIState == eType.Town)
		{
			gameObject.SetActive(true);
			NHGlobalEvent.SetDirty();
		}
	}
}

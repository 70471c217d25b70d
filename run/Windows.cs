// What a window's code finds by name or path in its own prefab or scene (the generic stand-in, Prefabs.cs, makes
// only the component and its serialized fields): added here, window by window.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Windows
{
	public static void Fill(GameObject go, Type component)
	{
		if (component == typeof(NHWindow_Character))
			Character(go.GetComponent<NHWindow_Character>());
		else if (component == typeof(NHGUIItem_EquipIcon))
		{
			NHGUIItem_EquipIcon icon = go.GetComponent<NHGUIItem_EquipIcon>();
			icon.rankColor = new Color[7];	// 등급 (1-7) 마다 테 색
			icon.uiLabState.transform.parent = icon.uiSprState.transform;	// 능력치 글은 그 바탕과 함께 숨는다 (빈 칸)
		}
		else if (component == typeof(NHWindow_Mission))
		{
			go.GetComponent<NHWindow_Mission>().uitoggle = Tabs(go, typeof(NHWindow_Mission_Daily), typeof(NHWindow_Mission_Weekly),
				typeof(NHWindow_Mission_Challenge), typeof(NHWindow_Mission_Costume));
			// 도전 과제의 줄 (NHWarpContent 가 복제한 뒤에 코드가 꺼내는 컴포넌트)
			go.GetComponentsInChildren<NHWindow_Mission_Challenge>(true)[0].uiGoPrefab = Prefabs.Get(typeof(NHGUIItem_MissionList), "NHGUIItem_MissionList");
			go.GetComponentsInChildren<NHWindow_Mission_Costume>(true)[0].uiGoPrefab = Prefabs.Get(typeof(NHGUIItem_MissionChallengeList), "NHGUIItem_MissionChallengeList");
		}
		else if (component == typeof(NHWindow_Item))
			go.GetComponent<NHWindow_Item>().uitoggle = Tabs(go, typeof(NHWindow_Item_Reinforce), typeof(NHWindow_Item_Evolution));
		else if (component == typeof(NHPopup_ItemFusionAnim) || component == typeof(NHPopup_SummonReinforceAnim) || component == typeof(NHPopup_SummonFusionAnim)
			|| component == typeof(NHPopup_SummonOverReinforceAnim))
		{
			// 강화/진화 연출 (아이템, 소환수의 강화/진화/합성/초월): 팝업 자신의 애니메이션 (그 하나의 Animation 필드), 그 클립이
			// 결과 창을 열고 끝에 팝업을 닫는다 (아트의 클립처럼)
			FieldInfo field = Array.Find(component.GetFields(), f => f.FieldType == typeof(Animation));
			Component popup = go.GetComponent(component);
			UnityEngine.Object.DestroyImmediate(((Animation)field.GetValue(popup)).gameObject);
			Animation anim = go.AddComponent<Animation>();
			AnimationClip clip = new AnimationClip { name = "Fusion", length = 1f };
			clip.AddEvent(new AnimationEvent { functionName = "SetResultFunc", time = 0.5f });
			clip.AddEvent(new AnimationEvent { functionName = "SetPopupEndFunc", time = 0.9f });
			anim.clip = clip;
			field.SetValue(popup, anim);
		}
		else if (component == typeof(NHPopup_EquipItemInvenSort))
			Grow(go.GetComponent<NHPopup_EquipItemInvenSort>(), "uiBtnMainTypes", (int)NHGUIItem_EquipIcon.eSortMainType.END);	// 정렬마다 버튼 하나 (순서대로)
		else if (component == typeof(NHWindow_Quest))
		{
			NHWindow_Quest quest = go.GetComponent<NHWindow_Quest>();
			quest.uitoggle = Tabs(go, typeof(NHWindow_Quest_Main), typeof(NHWindow_Quest_Sub));
			SceneObjects.Add(SceneObjects.Make("Navi", go.transform), typeof(NHWindow_Quest_Navi), true);
			quest.uinpcGoing.gameObject.SetActive(false);	// 길 안내: NPC 에게 가는 동안만
		}
		else if (component == typeof(NHPopup_EventView))
		{
			go.GetComponent<NHPopup_EventView>().uitoggle = Tabs(go, typeof(NHPopup_EventView_KeepConnect), typeof(NHPopup_EventView_Attendance),
				typeof(NHPopup_EventView_EventList));
			// 연속 접속: 단계 넷 (탭 하나와 시간 글 하나씩)
			NHPopup_EventView_KeepConnect keep = go.GetComponentsInChildren<NHPopup_EventView_KeepConnect>(true)[0];
			keep.uitoggle = Tabs(keep.transform, "uitoggle", new GameObject[4]);
			keep.uiLabtoggle = new NHPopup_EventView_KeepConnect.tapLabel[4];
			for (int i = 0; i < 4; i++)
				keep.uiLabtoggle[i].label = new UILabel[] { SceneObjects.Make<UILabel>("time", keep.uitoggle[i].transform) };
			// 원의 애니메이션이 가진 두 클립 (돌기, 받기)
			keep.uiAnimCircle.AddClip(keep.uiClipRotate, keep.uiClipRotate.name);
			keep.uiAnimCircle.AddClip(keep.uiClipReceive, keep.uiClipReceive.name);
		}
		Social(go, component);
		Battle(go, component);
		Summons(go, component);
		Store(go, component);
		Town(go, component);
		Modes(go, component);
		Items(go, component);
		Gems(go, component);
		Coop(go, component);
		Wave(go, component);
		// 줄을 돌려 쓰는 목록 (NHWarpContent): 스크롤 뷰 (그 패널) 안에, 한 줄에 하나, 칸 높이 100.
		foreach (NHWarpContent wrap in go.GetComponentsInChildren<NHWarpContent>(true))
		{
			UIScrollView[] views = wrap.transform.parent.GetComponentsInChildren<UIScrollView>(true);
			if (views.Length == 0 || wrap.GetComponentInParent<UIScrollView>() != null)
				continue;
			SceneObjects.Add<UIPanel>(views[0].gameObject);
			wrap.transform.parent = views[0].transform;
			wrap.m_uiCellH = 100;
			wrap.m_uiCellMultiWidth = 1;
		}
		// 소환수 원형 장식 (로딩 화면, 소환수 상세): 등급 연출은 등급 - 1 로 읽는다, 별이 여섯 단계까지.
		foreach (InDetailSummonCycle cycle in go.GetComponentsInChildren<InDetailSummonCycle>(true))
			Grow(cycle, "m_RankAnim", 6);
		// 마을의 유저 정보: 덱의 다섯 칸.
		foreach (InTownUserInfo info in go.GetComponentsInChildren<InTownUserInfo>(true))
			Grow(info, "SummonSprite", 5);
	}

	// 코드가 변수 첨자로 읽는 배열: count 개가 되도록, 프리팹 안의 것처럼 제 이름의 자식으로 채운다 (구조체도).
	static void Grow(Component owner, string field, int count)
	{
		FieldInfo f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		Array old = (Array)f.GetValue(owner);
		if (old != null && old.Length >= count)
			return;
		Type et = f.FieldType.GetElementType();
		Array arr = Array.CreateInstance(et, count);
		for (int i = 0; i < count; i++)
			arr.SetValue(old != null && i < old.Length ? old.GetValue(i) : SceneObjects.Element(et, field + "[" + i + "]", owner.transform), i);
		f.SetValue(owner, arr);
	}

	// 캐릭터 창: 탭 셋 (소환수, 장비, 능력치; 한 무리) 이 제 판을 켜고, 장비 슬롯 일곱 (eCharacterrEquipSlot 순).
	static void Character(NHWindow_Character w)
	{
		GameObject equip = SceneObjects.Make("equipItemInv", w.transform);
		SceneObjects.Add(equip, typeof(NHWindow_Character_EquipItemInv), true);
		GameObject state = SceneObjects.Make("stateInfo", w.transform);
		SceneObjects.Add(state, typeof(NHWindow_Character_StateInfo), true);
		// 능력치 판: 주 캐릭터의 능력치 (UI 헬퍼가 읽는다)
		foreach (NHUIHelperType type in new[] { NHUIHelperType.UILabel_Character_attackPoint, NHUIHelperType.UILabel_Character_defencePoint,
			NHUIHelperType.UILabel_Character_hpPoint, NHUIHelperType.UILabel_Character_lucPoint, NHUIHelperType.UILabel_Character_strengthPoint })
			SceneObjects.Make<HelperLabel>(type.ToString().Substring("UILabel_Character_".Length), state.transform).type = type;
		w.uitoggles = Tabs(w.transform, "uitoggles", w.summonInven.gameObject, equip, state);
		for (int i = 0; i < (int)ZenriMex.eCharacterrEquipSlot.End; i++)
			SceneObjects.Make<NHGUIEquipIconSlot>("equipSlot[" + (ZenriMex.eCharacterrEquipSlot)i + "]", w.transform).slotType = (ZenriMex.eCharacterrEquipSlot)i;
	}

	// 탭 토글들: 창마다 한 무리 (하나를 켜면 나머지는 꺼진다), 각각 제 판을 켜고 끈다 (UIToggledObjects).
	static UIToggle[] Tabs(Transform parent, string name, params GameObject[] panels)
	{
		UIToggle[] tabs = new UIToggle[panels.Length];
		for (int i = 0; i < panels.Length; i++)
		{
			Transform old = parent.Find(name + "[" + i + "]");
			if (old != null)
				UnityEngine.Object.DestroyImmediate(old.gameObject);
			tabs[i] = Tab(parent, name + "[" + i + "]", panels[i]);
		}
		return tabs;
	}

	// 탭: 부분마다 토글 하나 (한 그룹), 토글이 켜진 동안 그 부분 (UIToggledObjects) 이 보인다. 이름은 부분의 끝 이름 + "Tab".
	static UIToggle[] Tabs(GameObject go, params Type[] parts)
	{
		UIToggle[] toggles = new UIToggle[parts.Length];
		for (int i = 0; go.transform.Find("uitoggle[" + i + "]") != null; i++)
			UnityEngine.Object.DestroyImmediate(go.transform.Find("uitoggle[" + i + "]").gameObject);	// 필드가 만든 토글 대신
		for (int i = 0; i < parts.Length; i++)
		{
			string name = parts[i].Name.Substring(parts[i].Name.LastIndexOf('_') + 1);
			GameObject part = SceneObjects.Make(name, go.transform, false);
			SceneObjects.Add(part, parts[i], true);
			toggles[i] = Tab(go.transform, name + "Tab", part);
		}
		return toggles;
	}

	// 탭 하나: 창마다 한 무리 (하나를 켜면 나머지는 꺼진다), 켜진 동안 제 판 (UIToggledObjects) 이 보인다.
	static UIToggle Tab(Transform parent, string name, GameObject panel)
	{
		UIToggle tab = SceneObjects.Make<UIToggle>(name, parent);
		tab.group = parent.gameObject.GetInstanceID();
		if (panel != null)
			tab.gameObject.AddComponent<UIToggledObjects>().activate.Add(panel);
		return tab;
	}
}

// 프리팹의 라벨이 UI 헬퍼에 묶인 것: 복제된 라벨이 깨어날 때 제 값의 종류로 등록되고 그 값을 보인다 (지워질 때 풀린다).
[RequireComponent(typeof(UILabel))]
public class HelperLabel : MonoBehaviour
{
	public NHUIHelperType type;
	NHUIHelperData data;
	void Awake()
	{
		data = new NHUIHelperData(GetComponent<UILabel>(), type);
		NHUIHelper.Register(data);
		data.UpdateControl();
	}

	// 씬을 떠나면 (전투로) 묶음이 빈다: 지워진 라벨은 새로 고치지 않고, 헬퍼가 다음에 빈 것으로 지운다.
	void OnDestroy()
	{
		data.Init(null);
	}
}

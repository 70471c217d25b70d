// What a window's code finds by name or path in its own prefab or scene (the generic stand-in, Prefabs.cs, makes
// only the component and its serialized fields): added here, window by window.
using System;
using UnityEngine;

public static class Windows
{
	public static void Fill(GameObject go, Type component)
	{
		if (component == typeof(NHWindow_Mission))
		{
			go.GetComponent<NHWindow_Mission>().uitoggle = Tabs(go, typeof(NHWindow_Mission_Daily), typeof(NHWindow_Mission_Weekly),
				typeof(NHWindow_Mission_Challenge), typeof(NHWindow_Mission_Costume));
			// 도전 과제의 줄 (NHWarpContent 가 복제한 뒤에 코드가 꺼내는 컴포넌트)
			go.GetComponentsInChildren<NHWindow_Mission_Challenge>(true)[0].uiGoPrefab = Prefabs.Get(typeof(NHGUIItem_MissionList), "NHGUIItem_MissionList");
			go.GetComponentsInChildren<NHWindow_Mission_Costume>(true)[0].uiGoPrefab = Prefabs.Get(typeof(NHGUIItem_MissionChallengeList), "NHGUIItem_MissionChallengeList");
		}
		else if (component == typeof(NHWindow_Quest))
		{
			NHWindow_Quest quest = go.GetComponent<NHWindow_Quest>();
			quest.uitoggle = Tabs(go, typeof(NHWindow_Quest_Main), typeof(NHWindow_Quest_Sub));
			SceneObjects.Add(SceneObjects.Make("Navi", go.transform), typeof(NHWindow_Quest_Navi), true);
			quest.uinpcGoing.gameObject.SetActive(false);	// 길 안내: NPC 에게 가는 동안만
		}
		else if (component == typeof(NHPopup_EventView))
			go.GetComponent<NHPopup_EventView>().uitoggle = Tabs(go, typeof(NHPopup_EventView_KeepConnect), typeof(NHPopup_EventView_Attendance),
				typeof(NHPopup_EventView_EventList));
		// 줄을 돌려 쓰는 목록 (NHWarpContent): 스크롤 뷰 (그 패널) 안에, 한 줄에 하나, 칸 높이 100.
		foreach (NHWarpContent wrap in go.GetComponentsInChildren<NHWarpContent>(true))
		{
			UIScrollView[] views = wrap.transform.parent.GetComponentsInChildren<UIScrollView>(true);
			if (views.Length == 0 || wrap.GetComponentInParent<UIScrollView>() != null)
				continue;
			UIScrollView view = views[0];
			SceneObjects.Add<UIPanel>(view.gameObject);
			wrap.transform.parent = view.transform;
			wrap.m_uiCellH = 100;
			wrap.m_uiCellMultiWidth = 1;
		}
	}

	// 탭: 부분마다 토글 하나 (한 그룹), 토글이 켜진 동안 그 부분 (UIToggledObjects) 이 보인다. 이름은 부분의 끝 이름 + "Tab".
	static UIToggle[] Tabs(GameObject go, params Type[] parts)
	{
		UIToggle[] toggles = new UIToggle[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			string name = parts[i].Name.Substring(parts[i].Name.LastIndexOf('_') + 1);
			GameObject part = SceneObjects.Make(name, go.transform, false);
			SceneObjects.Add(part, parts[i], true);
			toggles[i] = SceneObjects.Make<UIToggle>(name + "Tab", go.transform);
			toggles[i].group = go.GetInstanceID();
			toggles[i].gameObject.AddComponent<UIToggledObjects>().activate.Add(part);
		}
		return toggles;
	}
}

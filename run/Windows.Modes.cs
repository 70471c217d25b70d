// What the battle modes' dungeon windows find in their own prefabs: the tabs (a toggle each, in one group, and its
// list's grid inside a scroll view's panel; the window's Awake sets the toggles' onChange anew, so the lists stay
// shown, each filled when its tab is first on), the five deck slots, the three characters the window turns
// between, the rank reward anchors.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Windows
{
	static void Modes(GameObject go, Type component)
	{
		if (component == typeof(NHPopup_DungeonViewPVE) || component == typeof(NHPopup_DungeonViewPVP))
		{
			Component w = go.GetComponent(component);
			Objects(w, "uiGoSummonsAnchor", 5);
			Objects(w, "uiGoChars", 3);
			Objects(w, "anchorRankRwds", 4);
			TabInfos(w, "uiTabs", 3);
			SceneObjects.Add<UIPanel>(((UIScrollView)w.GetType().GetField("uiRankScrView").GetValue(w)).gameObject);
		}
	}

	// count 개의 자식 (GameObject 나 컴포넌트) 로 된 배열 필드.
	static void Objects(Component owner, string field, int count)
	{
		FieldInfo f = owner.GetType().GetField(field);
		Type et = f.FieldType.GetElementType();
		Array arr = Array.CreateInstance(et, count);
		for (int i = 0; i < count; i++)
		{
			GameObject child = SceneObjects.Make(field + "[" + i + "]", owner.transform);
			arr.SetValue(et == typeof(GameObject) ? (object)child : SceneObjects.Add(child, et), i);
		}
		f.SetValue(owner, arr);
	}

	// 탭 구조체의 배열: 토글 (한 무리), 스크롤 뷰의 패널 안의 그리드, 목록 (있으면).
	static void TabInfos(Component owner, string field, int count)
	{
		FieldInfo f = owner.GetType().GetField(field);
		Type et = f.FieldType.GetElementType();
		Array arr = Array.CreateInstance(et, count);
		for (int i = 0; i < count; i++)
		{
			GameObject list = SceneObjects.Make(field + "[" + i + "]", owner.transform);
			UIScrollView view = SceneObjects.Make<UIScrollView>("ScrollView", list.transform);
			SceneObjects.Add<UIPanel>(view.gameObject);
			object tab = Activator.CreateInstance(et);
			UIToggle toggle = SceneObjects.Make<UIToggle>(field + "Tab[" + i + "]", owner.transform);
			toggle.group = owner.gameObject.GetInstanceID();
			et.GetField("uiToggle").SetValue(tab, toggle);
			et.GetField("uiGrid").SetValue(tab, SceneObjects.Make<UIGrid>("Grid", view.transform));
			if (et.GetField("uiTargetList") != null)
				et.GetField("uiTargetList").SetValue(tab, list);
			arr.SetValue(tab, i);
		}
		f.SetValue(owner, arr);
	}
}

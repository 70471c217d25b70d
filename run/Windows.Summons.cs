// What the summons' windows find in their prefabs (Windows.cs): the summon and library windows' tabs, the
// library's rank and element toggles and its evolution rows, the review popup's score toggles and list, the sort popup's buttons, the summon icon's frame
// colours, the self-closing message's tween.
using System;
using UnityEngine;

public static partial class Windows
{
	static void Summons(GameObject go, Type component)
	{
		if (component == typeof(NHWindow_Summon))
		{
			// 소환수 창: 탭 여섯 (eTapType 순; 탭마다 제 소환수 인벤토리).
			Drop(go, "uitoggle[0]");
			go.GetComponent<NHWindow_Summon>().uitoggle = Tabs(go, typeof(NHWindow_Summon_Reinforce), typeof(NHWindow_Summon_SkillReinforce),
				typeof(NHWindow_Summon_LevelUp), typeof(NHWindow_Summon_Evoluation), typeof(NHWindow_Summon_Compose), typeof(NHWindow_Summon_OverReinforce));
		}
		else if (component == typeof(NHWindow_Library))
		{
			// 도감 창: 등급별 (등급 D-SSS 토글 일곱) 과 진화 (속성 토글 일곱) 두 탭.
			Drop(go, "uitoggle[0]");
			UIToggle[] tabs = Tabs(go, typeof(NHWindow_Library_Rank), typeof(NHWindow_Library_Evolution));
			go.GetComponent<NHWindow_Library>().uitoggle = tabs;
			GameObject rank = tabs[0].GetComponent<UIToggledObjects>().activate[0];
			rank.GetComponent<NHWindow_Library_Rank>().uitoggleGrade = Group(rank, "uitoggleGrade", (int)NHWindow_Library_Rank.eTapType.MAX);
			GameObject evolve = tabs[1].GetComponent<UIToggledObjects>().activate[0];
			evolve.GetComponent<NHWindow_Library_Evolution>().uitoggle = Group(evolve, "uitoggle", 7);
			evolve.GetComponent<NHWindow_Library_Evolution>().uiGoPrefab = Prefabs.Get(typeof(NHGUIItem_Library_Evolve), "NHGUIItem_Library_Evolve");
		}
		else if (component == typeof(NHGUIItem_Library_Evolve))
		{
			// 진화 도표의 줄: 등급 (1-7) 마다 아이콘 자리 하나, 이웃한 등급 사이에 화살표 하나.
			NHGUIItem_Library_Evolve row = go.GetComponent<NHGUIItem_Library_Evolve>();
			Drop(go, "uiGoAnchor[0]");
			Drop(go, "uiSprArrowArr[0]");
			row.uiGoAnchor = new GameObject[7];
			row.uiSprArrowArr = new UISprite[6];
			for (int i = 0; i < 7; i++)
			{
				row.uiGoAnchor[i] = SceneObjects.Make("uiGoAnchor[" + i + "]", go.transform);
				if (i < 6)
					row.uiSprArrowArr[i] = SceneObjects.Make<UISprite>("uiSprArrowArr[" + i + "]", go.transform);
			}
		}
		else if (component == typeof(NHPopup_EvaluationView))
		{
			// 평가 창: 점수 (1-5) 토글 다섯; 목록은 스크롤 뷰 (제 UIPanel) 안의 줄 (높이 100) 들.
			NHPopup_EvaluationView view = go.GetComponent<NHPopup_EvaluationView>();
			view.uitoggleScore = Group(go, "uitoggleScore", 5);
			view.uiScvIdentified.gameObject.AddComponent<UIPanel>();
			view.uiWrapContent.transform.parent = view.uiScvIdentified.transform;
			view.uiWrapContent.m_uiCellH = 100;
			view.uiGoPrefab = Prefabs.Get(typeof(NHGUIItem_EvaluationView), "NHGUIItem_EvaluationView");
		}
		else if (component == typeof(NHPopup_SummonInvenSort))
		{
			// 정렬 창: 정렬 (eSortMainType 순) 마다 버튼 하나.
			NHPopup_SummonInvenSort sort = go.GetComponent<NHPopup_SummonInvenSort>();
			Drop(go, "uiBtnMainTypes[0]");
			sort.uiBtnMainTypes = new UIButton[(int)NHGUIItem_SummonIconLong.eSortMainType.END];
			for (int i = 0; i < sort.uiBtnMainTypes.Length; i++)
				sort.uiBtnMainTypes[i] = SceneObjects.Make<UIButton>("uiBtnMainTypes[" + (NHGUIItem_SummonIconLong.eSortMainType)i + "]", go.transform);
		}
		else if (component == typeof(NHGUIItem_SummonIconLong))
			go.GetComponent<NHGUIItem_SummonIconLong>().rankColor = new Color[7];	// 등급 (1-7) 마다 테 색
		else if (component == typeof(NHPopup_SimpleMessage))
			go.GetComponent<NHPopup_SimpleMessage>().uiMainTween = SceneObjects.Make<TweenAlpha>("uiMainTween", go.transform);
	}

	// 한 무리의 토글 count 개 (name[i]), 자리에 있던 name[0] 을 바꾼다.
	static UIToggle[] Group(GameObject go, string name, int count)
	{
		Drop(go, name + "[0]");
		UIToggle[] toggles = new UIToggle[count];
		for (int i = 0; i < count; i++)
		{
			toggles[i] = SceneObjects.Make<UIToggle>(name + "[" + i + "]", go.transform);
			toggles[i].group = go.GetInstanceID();
		}
		return toggles;
	}

	// 스탠드인이 먼저 만들어 둔 자식 (필드 하나의 자리) 을 치운다.
	static void Drop(GameObject go, string name)
	{
		Transform old = go.transform.Find(name);
		if (old != null)
			UnityEngine.Object.DestroyImmediate(old.gameObject);
	}
}

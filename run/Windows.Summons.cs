// What the summons' windows find in their prefabs (Windows.cs): the summon window's tabs, the review popup's score toggles, the
// summon icon's frame colours, the self-closing message's tween.
using System;
using UnityEngine;

public static partial class Windows
{
	static void Summons(GameObject go, Type component)
	{
		if (component == typeof(NHWindow_Summon))
		{
			// 소환수 창: 탭 여섯 (eTapType 순; 탭마다 제 소환수 인벤토리).
			UnityEngine.Object.DestroyImmediate(go.transform.Find("uitoggle[0]").gameObject);
			go.GetComponent<NHWindow_Summon>().uitoggle = Tabs(go, typeof(NHWindow_Summon_Reinforce), typeof(NHWindow_Summon_SkillReinforce),
				typeof(NHWindow_Summon_LevelUp), typeof(NHWindow_Summon_Evoluation), typeof(NHWindow_Summon_Compose), typeof(NHWindow_Summon_OverReinforce));
		}
		else if (component == typeof(NHPopup_EvaluationView))
		{
			// 평가 창: 점수 (1-5) 토글 다섯, 한 무리.
			UIToggle[] score = new UIToggle[5];
			for (int i = 0; i < score.Length; i++)
			{
				score[i] = SceneObjects.Make<UIToggle>("uitoggleScore[" + i + "]", go.transform);
				score[i].group = go.GetInstanceID();
			}
			NHPopup_EvaluationView view = go.GetComponent<NHPopup_EvaluationView>();
			UnityEngine.Object.DestroyImmediate(go.transform.Find("uitoggleScore[0]").gameObject);
			view.uitoggleScore = score;
			// 평가 목록: 스크롤 뷰 (제 UIPanel) 안의 줄 (높이 100) 들.
			view.uiScvIdentified.gameObject.AddComponent<UIPanel>();
			view.uiWrapContent.transform.parent = view.uiScvIdentified.transform;
			view.uiWrapContent.m_uiCellH = 100;
			view.uiGoPrefab = Prefabs.Get(typeof(NHGUIItem_EvaluationView), "NHGUIItem_EvaluationView");
		}
		else if (component == typeof(NHGUIItem_SummonIconLong))
			go.GetComponent<NHGUIItem_SummonIconLong>().rankColor = new Color[7];	// 등급 (1-7) 마다 테 색
		else if (component == typeof(NHPopup_SimpleMessage))
			go.GetComponent<NHPopup_SimpleMessage>().uiMainTween = SceneObjects.Make<TweenAlpha>("uiMainTween", go.transform);
	}
}

// What the summons' windows find in their prefabs (Windows.cs): the summon window's tabs, the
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
		else if (component == typeof(NHGUIItem_SummonIconLong))
			go.GetComponent<NHGUIItem_SummonIconLong>().rankColor = new Color[7];	// 등급 (1-7) 마다 테 색
		else if (component == typeof(NHPopup_SimpleMessage))
			go.GetComponent<NHPopup_SimpleMessage>().uiMainTween = SceneObjects.Make<TweenAlpha>("uiMainTween", go.transform);
	}
}

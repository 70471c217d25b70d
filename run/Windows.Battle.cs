// What the world map, its region popup and the stage view's code finds in their own prefabs: the map's entrances
// (a town and the regions, each named as the map reads them: "Town_<eTownType>", "Region_<id>"), the region's act
// buttons (their lock, open and next-to-play marks), the stage view's slots (five summons, the two tabs, the three
// characters, the three difficulties), and the story popup's typing talk label and each side's name under its name tag.
using System;
using UnityEngine;

public static partial class Windows
{
	static void Battle(GameObject go, Type component)
	{
		if (component == typeof(NHWindow_WorldMap))
		{
			NHWindow_WorldMap w = go.GetComponent<NHWindow_WorldMap>();
			w.uiScrWorld.gameObject.AddComponent<UIPanel>();
			foreach (string name in new[] { "Town_Normal", "Region_001" })
			{
				GameObject entrance = SceneObjects.Make(name, w.uiGoEntranceRoot.transform);
				SceneObjects.Add(entrance, typeof(NHWindow_WorldMap_Region), true);
				NHWindow_WorldMap_Region region = entrance.GetComponent<NHWindow_WorldMap_Region>();
				region.ptcBlossoom.duration = 1f;	// 꽃잎이 날린다
				AnimationClip clip = new AnimationClip();	// 구름이 걷힌다
				clip.name = "OpenCloud";
				clip.length = 0.5f;
				region.aniOpenCloud.clip = clip;
			}
		}
		else if (component == typeof(NHGUIInGameCombo))
			go.GetComponent<NHGUIInGameCombo>().lineAnim.gameObject.AddComponent<ActiveAnimation>();	// 줄이 다 그어지면 세는 글이 간다
		else if (component == typeof(NHPopup_Region))
		{
			NHPopup_Region w = go.GetComponent<NHPopup_Region>();
			foreach (NHGUIItem_ActNormal old in w.uiActs)
				UnityEngine.Object.DestroyImmediate(old.gameObject);
			w.uiActs = new NHGUIItem_ActNormal[4];
			for (int i = 0; i < w.uiActs.Length; i++)
			{
				w.uiActs[i] = (NHGUIItem_ActNormal)SceneObjects.Add(SceneObjects.Make("Act" + (i + 1), go.transform), typeof(NHGUIItem_ActNormal), true);
				foreach (GameObject mark in new[] { w.uiActs[i].uiGoStateLock, w.uiActs[i].uiGoStateOpen, w.uiActs[i].uiGoStatePlay })
					mark.AddComponent<UISprite>().spriteName = mark.name;	// 잠김, 열림, 할 차례의 표시: 제 이름의 스프라이트 (그림 없음)
			}
		}
		else if (component == typeof(NHPopup_Story))
		{
			NHPopup_Story w = go.GetComponent<NHPopup_Story>();
			w.uiLabTalk.gameObject.AddComponent<TypewriterEffect>();	// 대사가 한 글자씩 찍힌다
			foreach (NHPopup_Story.SideInfo side in w.sideInfo)
				side.uiLabName.transform.parent = side.uiNameAnchor.transform;	// 이름은 제 자리의 이름표와 함께 보인다
		}
		else if (component == typeof(NHPopup_DungeonViewSingle))
		{
			NHPopup_DungeonViewSingle w = go.GetComponent<NHPopup_DungeonViewSingle>();
			w.uiGoSummonsAnchor = Objects(w.uigriSummons.transform, "Summon", NHPopup_DungeonViewSingle.MAX_SUMMON_COUNT);
			w.uiTogTabs = Tabs(w.transform, "uiTogTabs", w.uiGoFriendsRoot, w.uiGoRewardsRoot);
			w.uiGoChars = Objects(w.uiGriCharRoot.transform, "Char", 3);
			w.uiGoDiff = Objects(w.transform, "Diff", 3);
		}
	}

	static GameObject[] Objects(Transform parent, string name, int count)
	{
		GameObject[] list = new GameObject[count];
		for (int i = 0; i < count; i++)
			list[i] = SceneObjects.Make(name + (i + 1), parent);
		return list;
	}
}

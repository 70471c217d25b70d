// What a window's code finds by name or path in its own prefab or scene (the generic stand-in, Prefabs.cs, makes
// only the component and its serialized fields): added here, window by window.
using System;
using UnityEngine;

public static class Windows
{
	public static void Fill(GameObject go, Type component)
	{
		if (component == typeof(NHWindow_Character))
			Character(go.GetComponent<NHWindow_Character>());
		else if (component == typeof(NHGUIItem_EquipIcon))
			go.GetComponent<NHGUIItem_EquipIcon>().rankColor = new Color[7];	// 등급 (1-7) 마다 테 색
	}

	// 캐릭터 창: 탭 셋 (소환수, 장비, 능력치; 한 무리) 이 제 판을 켜고, 장비 슬롯 일곱 (eCharacterrEquipSlot 순).
	static void Character(NHWindow_Character w)
	{
		GameObject equip = SceneObjects.Make("equipItemInv", w.transform);
		SceneObjects.Add(equip, typeof(NHWindow_Character_EquipItemInv), true);
		GameObject state = SceneObjects.Make("stateInfo", w.transform);
		SceneObjects.Add(state, typeof(NHWindow_Character_StateInfo), true);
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
			tabs[i] = SceneObjects.Make<UIToggle>(name + "[" + i + "]", parent);
			tabs[i].group = parent.gameObject.GetInstanceID();
			tabs[i].gameObject.AddComponent<UIToggledObjects>().activate.Add(panels[i]);
		}
		return tabs;
	}
}

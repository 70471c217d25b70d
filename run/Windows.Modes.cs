// What the battle modes' dungeon windows find in their own prefabs: the tabs (a toggle each, in one group, and its
// list's grid inside a scroll view's panel; the window's Awake sets the toggles' onChange anew, so the lists stay
// shown, each filled when its tab is first on), the five deck slots, the three characters the window turns
// between, the rank reward anchors; the PVP team edit's tabs, character buttons and each character's slots; the
// other account's window (from a ranking, a chat name, a friend) with its equipment and deck slots and its labels.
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
		else if (component == typeof(NHPopup_DungeonViewGuerilla))
		{
			Objects(go.GetComponent(component), "uiGoSummonsAnchor", 5);	// 덱의 다섯 칸, 돌려 보는 캐릭터 셋
			Objects(go.GetComponent(component), "uiGoChars", 3);
		}
		else if (component == typeof(NHPopup_DungeonViewBossRaid) || component == typeof(NHPopup_DungeonViewGold))
		{
			// 보스 레이드, 골드 던전: 혼자 / 여럿의 두 탭
			Component w = go.GetComponent(component);
			Objects(w, "uiGoSummonsAnchor", 5);
			Objects(w, "uiGoChars", 3);
			TabInfos(w, "uiTabs", 2);
			Objects(w, "uiBtnMulti", 3);	// 여럿 탭의 버튼: 예약, 시작, 예약 취소 (CoopDGReserveState 1-3 순)
			go.transform.Find("uiTabsTab[0]").GetComponent<UIToggle>().startsActive = true;	// 프리팹이 켜 둔 혼자 탭
		}
		else if (component == typeof(NHPopup_OtherUserInfo))
		{
			// 다른 계정 (순위, 채팅, 친구): 장비 일곱 칸 (eCharacterrEquipSlot 순) 과 덱의 다섯 칸 (창의 배열), UI 헬퍼가 채우는 그
			// 계정의 라벨 (이름, 레벨, 캐릭터, 능력치).
			NHPopup_OtherUserInfo info = go.GetComponent<NHPopup_OtherUserInfo>();
			Objects(info, "m_uiEquipSlot", (int)ZenriMex.eCharacterrEquipSlot.End);
			Objects(info, "m_uiSummonSlot", 5);
			for (int i = 0; i < info.m_uiEquipSlot.Length; i++)
				info.m_uiEquipSlot[i].slotType = (ZenriMex.eCharacterrEquipSlot)i;
			for (byte i = 0; i < 5; i++)
				info.m_uiSummonSlot[i].slotIndex = i;
			foreach (NHUIHelperType type in Enum.GetValues(typeof(NHUIHelperType)))
				if (type.ToString().StartsWith("UILabel_OtherUser_"))
					SceneObjects.Make<HelperLabel>(type.ToString().Substring("UILabel_OtherUser_".Length), go.transform).type = type;
		}
		else if (component == typeof(NHPopup_DungeonViewPVPTeamEdit))
		{
			// PVP 팀 편성: 탭 둘 (소환수, 장비; 한 무리), 캐릭터마다 포커스와 버튼, 소환수 다섯 칸과 장비 칸 (eCharacterrEquipSlot 순).
			NHPopup_DungeonViewPVPTeamEdit w = go.GetComponent<NHPopup_DungeonViewPVPTeamEdit>();
			Objects(w, "uitoggles", (int)NHPopup_DungeonViewPVPTeamEdit.eTapType.MAX);
			foreach (UIToggle toggle in w.uitoggles)
				toggle.group = go.GetInstanceID();
			Objects(w, "uiSprFocusItemMode", 3);
			Objects(w, "uiBtnCharacterItemMode", 3);
			foreach (ZenriMex.eCharacterKind kind in new[] { ZenriMex.eCharacterKind.Fighter, ZenriMex.eCharacterKind.Archer, ZenriMex.eCharacterKind.Wizard })
			{
				Objects(w, "m_" + kind + "SummonSlot", 5);
				Objects(w, "m_" + kind + "EquipSlot", (int)ZenriMex.eCharacterrEquipSlot.End);
				NHGUIPVPSummonSlot[] summons = (NHGUIPVPSummonSlot[])w.GetType().GetField("m_" + kind + "SummonSlot").GetValue(w);
				NHGUIPVPEquipIconSlot[] equips = (NHGUIPVPEquipIconSlot[])w.GetType().GetField("m_" + kind + "EquipSlot").GetValue(w);
				for (int i = 0; i < summons.Length; i++)
				{
					summons[i].slotIndex = (byte)i;
					summons[i].characterKind = kind;
				}
				for (int i = 0; i < equips.Length; i++)
					equips[i].slotType = (ZenriMex.eCharacterrEquipSlot)i;
			}
		}
		else if (component == typeof(NHGUIItem_PveDungeonList))
			Objects(go.GetComponent<NHGUIItem_PveDungeonList>(), "m_RewardNodes", 5);	// 도전, 초기화, 탐색 보상 셋
	}

	// count 개의 자식 (GameObject 나 컴포넌트) 로 된 배열 필드 (코드가 첨자로 읽는 만큼 만든 것들 대신).
	public static void Objects(Component owner, string field, int count)
	{
		FieldInfo f = owner.GetType().GetField(field);
		Type et = f.FieldType.GetElementType();
		foreach (object old in (Array)f.GetValue(owner) ?? new object[0])
			if (old != null && !old.Equals(null))
				UnityEngine.Object.DestroyImmediate(old is Component ? ((Component)old).gameObject : (GameObject)old);
		Array arr = Array.CreateInstance(et, count);
		for (int i = 0; i < count; i++)
		{
			GameObject child = SceneObjects.Make(field + "[" + i + "]", owner.transform);
			arr.SetValue(et == typeof(GameObject) ? (object)child : SceneObjects.Add(child, et, true), i);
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

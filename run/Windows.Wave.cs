// What the wave mode's old-generation windows find in their own prefabs: the old world map (Container_InWorld) in its
// scroll view (its act buttons dragged with it) and its adventure button, the adventure menu (InAdventure) with an
// item per mode.
using System;
using UnityEngine;

public static partial class Windows
{
	static void Wave(GameObject go, Type component)
	{
		if (component == typeof(Container_InWorld))
		{
			Container_InWorld world = go.GetComponent<Container_InWorld>();
			UIScrollView map = SceneObjects.Make<UIScrollView>("MapScroll", go.transform);
			SceneObjects.Add<UIPanel>(map.gameObject);
			foreach (InWorldActEnter act in world.m_Enter)
				SceneObjects.Add<UIDragScrollView>(act.gameObject).scrollView = map;
			OnClick(SceneObjects.Make<UIButton>("AdventureBtn", go.transform), world, "OpenAdventureMenu");	// 모험 메뉴
		}
		else if (component == typeof(InAdventureWave))
		{
			// 들어가기, 보상 목록
			InAdventureWave wave = go.GetComponent<InAdventureWave>();
			OnClick(SceneObjects.Make<UIButton>("BtnStart", go.transform), wave, "OnCreateGame");
			OnClick(SceneObjects.Make<UIButton>("BtnReward", go.transform), wave, "RewardView");
		}
		else if (component == typeof(NHPopup_PartyInvite))
			foreach (NHUI_PartyInviteSlot slot in go.GetComponentsInChildren<NHUI_PartyInviteSlot>(true))
				slot.ui3DPrefab = Prefabs.Get(typeof(NHCharacterAloneRT), "CharacterAloneRT");	// 칸의 캐릭터 모습 (제 카메라)
		else if (component == typeof(InAdventureWaveRewardView))
		{
			// 보상 목록: 일일 보상의 줄마다 한 줄 (칸 높이 100).
			InAdventureWaveRewardView view = go.GetComponent<InAdventureWaveRewardView>();
			view.m_CreateCnt = 5;
			view.m_CellH = view.m_CellW = 100f;
			view.m_ItemObject = Prefabs.Get(typeof(InAdventureWaveRewardItem), "InAdventureWaveRewardItem");
		}
		else if (component == typeof(InAdventureWaveRewardItem))
		{
			InAdventureWaveRewardItem item = go.GetComponent<InAdventureWaveRewardItem>();
			OnClick(SceneObjects.Add<UIButton>(item.m_BtnGetReward), item, "OnClickBtn");	// 보상 받기
		}
	}
}

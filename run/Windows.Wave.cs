// What the wave mode's old-generation windows find in their own prefabs: the old world map (Container_InWorld) in its
// scroll view (its act buttons dragged with it) and its adventure button, the adventure menu (InAdventure) with an
// item per mode; the wave's result window (Container_WaveResult): a place for the gem and each of four rewards (the
// reward flying in: a blank clip of 0.1 s), its confirm and its way to the town.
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
		else if (component == typeof(Container_WaveResult))
		{
			// 결과: 보석과 보상 넷의 자리 (eWaveRwdPos), 효과 (EnumEffectType) 마다 하나; 확인, 마을로.
			Container_WaveResult result = go.GetComponent<Container_WaveResult>();
			Grow(result, "m_WaveRewardAnis", 5);
			Grow(result, "m_RewardEmpty", 5);
			Grow(result, "m_RewardItem", 4);
			Grow(result, "m_Effects", 7);
			foreach (WaveRewardAni ani in result.m_WaveRewardAnis)
				ani.anim.clip.length = 0.1f;	// 보상 하나가 날아가는 빈 클립
			foreach (TownInvenItemIcon icon in go.GetComponentsInChildren<TownInvenItemIcon>(true))
				SceneObjects.Add<UISprite>(icon.m_LimitMark);	// 기간 표시 그림
			SceneObjects.Add<UIWidget>(go);	// 창의 판 (캐릭터 모습이 그 위에)
			OnClick(result.m_BtnPopupConfirm, result, "OnClickClose");
			OnClick(SceneObjects.Make<UIButton>("BtnGoTown", go.transform), result, "OnClickGoTown");
		}
		else if (component == typeof(InAdventureWaveRewardItem))
		{
			InAdventureWaveRewardItem item = go.GetComponent<InAdventureWaveRewardItem>();
			OnClick(SceneObjects.Add<UIButton>(item.m_BtnGetReward), item, "OnClickBtn");	// 보상 받기
		}
	}
}

// What the town lobby's prefab holds beside NHScene_TownUI and its sub-menu tray: the character button (its window
// opens as the lobby's other windows do, after the fade), the top bar's labels bound by the UI helper (NHUIHelper: the
// user's name, level, the main character's class, crowns, gold, mana and tickets, refreshed when the game sets its
// events dirty) and its option button (UIButton_ShowPopup_Option), and a badge anchor (NHBadge) under each menu
// button for its content (eContentType): the menu's new, full-inventory and event marks.
using System;
using UnityEngine;

public static partial class Windows
{
	public static void TownLobby(NHScene_TownUI ui)
	{
		NHTownUI_Global global = ui.GetComponentsInChildren<NHTownUI_Global>(true)[0];
		UIButton character = SceneObjects.Make<UIButton>("uiBtnCharacter", ui.transform);
		EventDelegate.Set(character.onClick, () => NHLevelTransaction.FadeOut(() => NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Character")));
		new NHUIHelperData(SceneObjects.Make<UIButton>("uiBtnOption", global.transform), NHUIHelperType.UIButton_ShowPopup_Option).UpdateControl();
		foreach (NHUIHelperType type in new[] { NHUIHelperType.UILabel_Character_UserName, NHUIHelperType.UILabel_Character_Level, NHUIHelperType.UILabel_Character_Name,
			NHUIHelperType.UILabel_CreditInfo_NowCrown, NHUIHelperType.UILabel_CreditInfo_NowGold, NHUIHelperType.UILabel_CreditInfo_NowToken, NHUIHelperType.UILabel_CreditInfo_NowTicket })
			SceneObjects.Make<HelperLabel>(type.ToString().Substring("UILabel_".Length), global.transform).type = type;

		Badge(global.transform.Find("uiBtnSubMenu"), eContentType.Town_SubMenuTray);
		foreach (Transform button in global.uiGoSubMenuTray.transform)
		{
			eContentType content;
			if (Enum.TryParse("Town_Tray_" + button.name.Substring("uiBtn".Length), out content))
				Badge(button, content);
		}
		Transform mission = ui.transform.Find("uiBtnMission");
		if (mission != null)
			Badge(mission, eContentType.Town_Tray_Mission);
		Badge(character.transform, eContentType.Town_Character);
		Badge(ui.uiBtnQuest.transform, eContentType.Town_Quest);
		Badge(ui.uiBtnWorldMap.transform, eContentType.Town_WorldMap);
		Badge(ui.uiBtnMulti.transform, eContentType.Town_MultiReservation);
	}

	// 옛 세대 마을 메뉴 (InTownTopDownMenu): 여닫는 버튼, 새 표시는 제 이름의 스프라이트 (그림 없음).
	static void Town(GameObject go, Type component)
	{
		// 옵션 팝업: 알림 토글은 줄마다 제 줄 안에 있다 (야간 알림 줄은 한국어에서만 보인다). 탭 넷 (OptionType 순) 이 제 판을
		// 켠다: 소리, 진동, 도움말 토글은 설정 판 (1) 의 칸 안에 있어, 창이 옵션의 값을 넣은 뒤에야 깨어난다. 효과음 토글은 제 소리를 낸다.
		if (component == typeof(NHPopup_Option))
		{
			NHPopup_Option option = go.GetComponent<NHPopup_Option>();
			foreach (UIToggle toggle in option.uiTogglesNotification)
				toggle.transform.parent = SceneObjects.Make(toggle.name.Replace("uiToggles", "uiRow"), go.transform).transform;
			option.objTabContents = new GameObject[option.uiToggles.Length];
			for (int i = 0; i < option.objTabContents.Length; i++)
				option.objTabContents[i] = SceneObjects.Make("objTabContents[" + i + "]", go.transform, false);
			option.uiToggles = Tabs(go.transform, "uiToggles", option.objTabContents);
			option.uiGridGameSet.transform.parent = option.objTabContents[1].transform;
			foreach (Component part in new Component[] { option.uiToggleBGM, option.uiToggleEffect, option.uiGoVibration.transform, option.uiToggleHelpMsg })
				part.transform.parent = option.uiGridGameSet.transform;
			option.uiToggleVibration.transform.parent = option.uiGoVibration.transform;
			option.uiToggleEffect.gameObject.AddComponent<UIPlaySound>();
			foreach (UIToggle[] set in new[] { option.uiTogglesQuailty, option.uiTogglesVSyncCount })	// 화질, 프레임: 무리마다 하나만 켜진다
				foreach (UIToggle toggle in set)
					toggle.group = set[0].GetInstanceID();
		}
		if (component != typeof(TownUI))
			return;
		// 액터 머리 위의 마을 HUD (HeadHud 가 복제한다) 는 이름표 곁에 이모티콘 (ChattingMgr 가 띄운다) 을 둔다.
		SceneObjects.Make<NHGUIEmoticonHeadUpInfo>("Emoticon", go.GetComponent<TownUI>().TownHUD.transform);
		InTownTopDownMenu menu = go.GetComponent<TownUI>().TownBtnMgr.TopDownMenus;
		EventDelegate.Set(menu.m_OpenBtn.onClick, menu.OpenMenuFunc);
		EventDelegate.Set(menu.m_CloseBtn.onClick, menu.CloseMenuFunc);
		EventDelegate.Set(SceneObjects.Make<UIButton>("CharMgrBtn", menu.transform).onClick, menu.GoToCharMgr);	// 캐릭터 관리 (옛 캐릭터 화면)
		InTownBtnMgr btns = go.GetComponent<TownUI>().TownBtnMgr;
		EventDelegate.Set(SceneObjects.Make<UIButton>("AdventureBtn", btns.transform).onClick, btns.GotoAdvence);	// 월드 진출 (옛 월드 화면)
		foreach (UISprite mark in new[] { menu.m_NewEquip, menu.m_NewAll, menu.m_NewQuest, menu.m_NewChallenge, menu.m_NewSumDic, menu.m_NewEvent,
			menu.m_NewPost, menu.m_NewFriend, menu.m_NewMission, menu.m_NewBattle, menu.m_StoreEvent })
			mark.spriteName = mark.name;
	}

	static void Badge(Transform button, eContentType content)
	{
		SceneObjects.Make<NHBadge>("Badges", button).types = new[] { content };
	}
}

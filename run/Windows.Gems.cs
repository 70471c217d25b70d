// The old town UI's screens on the gem route (TownUI.CheageMenuState loads them by prefab name): the character
// screen (Container_Character, whose prefab is Container_CharMgr) and the gem screens; each prefab keeps the state
// key its screen enters with (UIStateActor.UIStateKey).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Windows
{
	// 옛 마을 UI 의 프리팹 이름 가운데 제 클래스와 이름이 다른 것.
	public static readonly Dictionary<string, Type> OldNames = new Dictionary<string, Type> { { "Container_Character", typeof(Container_CharMgr) }, { "Container_WorldMap", typeof(Container_InWorld) } };

	// 프리팹마다 저장된 상태 키 (TownUI.CheageMenuState 가 그 이름으로 여는 상태).
	static readonly Dictionary<string, eUIState> s_Keys = new Dictionary<string, eUIState>
	{
		{ "Container_Character", eUIState.TW_Character }, { "Container_JewelManagement", eUIState.TW_Jewel }, { "Container_JewelEquip", eUIState.TW_JewelEquip },
		{ "Container_WorldMap", eUIState.TW_World },
	};

	static void Gems(GameObject go, Type component)
	{
		if (component == typeof(TownUI))
		{
			// 옛 화면이 들고 날 때의 뒷판 연출과 상단 안내 연출: 빈 클립.
			TownUI ui = go.GetComponent<TownUI>();
			ui.UIScene_BackIntro.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "BackIntro" };
			ui.CommonCredit.goNaviAnim.AddComponent<Animation>().clip = new AnimationClip { name = "NaviIntro1" };
			ui.rootCamera.gameObject.AddComponent<Camera>();	// UI 의 카메라
			// 팝업이 붙는 뿌리는 씬의 것 (코드가 거기에 복제해 붙이는 필드라 프리팹으로 채워졌다), 첫 자식 패널과 함께.
			foreach (string root in new[] { "rootEvent", "rootPopupCommon" })
			{
				System.Reflection.FieldInfo f = typeof(UIStateMachine).GetField(root);
				if (!Prefabs.IsPrefab(((UIPanel)f.GetValue(ui)).gameObject))
					continue;
				f.SetValue(ui, SceneObjects.Make<UIPanel>(root, go.transform));
				SceneObjects.Make<UIPanel>("Panel", ((UIPanel)f.GetValue(ui)).transform);
			}
			// 이름으로 띄우는 팝업의 프리팹 (UIStateMachine.ShowPopup): 소환수의 자세히 보기 (장비, 보석 장착으로 간다), 블랙 마켓의 구매 결과.
			ui.PrefabPopups = new GameObject[] { Prefabs.Get(typeof(InDetailSummon), "InDetailSummon"), Prefabs.Get(typeof(InCharMgrSumEquip), "InCharSummonEquipView"),
				Prefabs.Get(typeof(Container_LimitStoreGacha), "Container_LimitStoreGacha") };
			ui.UI3DGroupObj = UI3DGroup();
		}
		else if (component == typeof(TownInven))
		{
			// 목록들: 한 줄에 다섯 칸 (칸 100), 다섯 줄의 아이콘을 돌려 쓴다.
			TownInven inven = go.GetComponent<TownInven>();
			inven.InvenSummon.IconWidthCnt = inven.InvenItem.IconWidthCnt = inven.InvencCostume.IconWidthCnt = 5;
			inven.InvenSummon.IconCreateCnt = inven.InvenItem.IconCreateCnt = inven.InvencCostume.IconCreateCnt = 25;
			inven.InvenSummon.IconCellW = inven.InvenSummon.IconCellH = inven.InvenItem.IconCellW = inven.InvenItem.IconCellH = 100f;
			inven.InvencCostume.IconCellW = inven.InvencCostume.IconCellH = 100f;
			Grid(inven.InvenJewel);
			foreach (UIToggle tab in inven.m_Tap)
				tab.group = go.GetInstanceID();	// 탭 넷은 한 무리
			EventDelegate.Set(inven.BtnJewel.onClick, inven.OnClickJewelManagement);	// 보석 관리
		}
		else if (component == typeof(Container_JewelEquip))
		{
			// 소환수에 장착할 보석의 목록 (제 패널 안에서 스크롤한다), 칸의 연출 둘 (장착, 잠금 풀기: 빈 프리팹).
			Container_JewelEquip equip = go.GetComponent<Container_JewelEquip>();
			Grid(equip.m_jewelInvCtrl);
			SceneObjects.Add<UIPanel>(equip.m_jewelInvCtrl.m_InJewelInven.gameObject);
			equip.m_Particles = new GameObject[] { Prefabs.Get(typeof(GameObject), "FX_JewelEquip"), Prefabs.Get(typeof(GameObject), "FX_JewelUnlock") };
			// 고른 보석을 넣는 판의 버튼 둘: 넣기, 닫기.
			OnClick(SceneObjects.Make<UIButton>("EquipBtn", equip.m_equipMgr.transform), equip.m_equipMgr, "EquipGemFunc");
			OnClick(SceneObjects.Make<UIButton>("CancelBtn", equip.m_equipMgr.transform), equip.m_equipMgr, "CancelFunc");
		}
		else if (component == typeof(InCharMgrSumEquip))
		{
			// 덱의 다섯 칸과 지금 칸의 다섯: 고른 칸의 연출 (제 클립).
			InCharMgrSumEquip equip = go.GetComponent<InCharMgrSumEquip>();
			equip.SummonIcons = Slots<TownInvenSummonIcon>(equip, "SummonIcons", 5);
			equip.CurSummonIcons = Slots<TownInvenSummonIcon>(equip, "CurSummonIcons", 5);
			foreach (TownInvenSummonIcon icon in equip.SummonIcons)
				icon.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { name = "SelectPositionNavi" }, "SelectPositionNavi");
			equip.CurSummonInfo = Icons(equip, equip.CurSummonInfo, "Cur");
			equip.NowSummonInfo = Icons(equip, equip.NowSummonInfo, "Now");
		}
		else if (component == typeof(InDetailSummon))
		{
			// 직업 아이콘들은 제 묶음 아래에 있다 (Init 이 아이콘의 부모를 끈다).
			Transform icons = SceneObjects.Make("ClassIcons", go.transform).transform;
			foreach (UISprite icon in go.GetComponent<InDetailSummon>().m_Classicon)
				icon.transform.parent = icons;
		}
		else if (component == typeof(TownInvenItemIcon))
			SceneObjects.Add<UISprite>(go.GetComponent<TownInvenItemIcon>().m_LimitMark);	// 기간 표시 그림
		else if (component == typeof(Container_JewelManagement))
			JewelManagement(go.GetComponent<Container_JewelManagement>());
		else if (component == typeof(Container_CharMgr))
			go.GetComponent<Container_CharMgr>().SummonMgr.SummonSlots = Slots<TownInvenSummonIcon>(go.GetComponent<Container_CharMgr>().SummonMgr, "SummonSlots", 5);	// 덱의 다섯 칸
		eUIState key;
		if (!typeof(UIStateActor).IsAssignableFrom(component) || !s_Keys.TryGetValue(go.name, out key))
			return;
		((UIStateActor)go.GetComponent(component)).UIStateKey = key;
		SceneObjects.Add<UIWidget>(go);	// 화면의 틀 (뿌리에 닻을 내린다)
	}

	// 게임 컴포넌트의 칸 count 개 (name[i]), 저마다 프리팹의 필드가 채워진 채. 자리에 있던 것은 치운다.
	static T[] Slots<T>(Component owner, string name, int count) where T : Component
	{
		T[] slots = new T[count];
		for (int i = 0; i < count; i++)
		{
			string slot = name.EndsWith("_Slot") ? name + (i + 1).ToString("00") : name + "[" + i + "]";	// Sprite_Slot01 ...
			Drop(owner.gameObject, slot);
			GameObject go = SceneObjects.Make(slot, owner.transform);
			slots[i] = typeof(T) == typeof(Transform) ? (T)(Component)go.transform : (T)SceneObjects.Add(go, typeof(T), true);
			Fill(go, typeof(T));
		}
		return slots;
	}

	// 보석 관리: 탭 셋 (강화, 합성, 만들기; 한 무리), 강화의 재료 칸 열, 합성의 두 칸 (Sprite_Slot01...), 만들기의 고른 아이템
	// 열 칸과 결과 셋, 연출 셋 (칸들과 제 클립), 버튼 둘 (하기, 결과 뒤의 확인).
	static void JewelManagement(Container_JewelManagement m)
	{
		Grid(m.m_InJewelInvenCtrl);
		m.m_Toggle = Group(m.gameObject, "m_Toggle", 3);
		Slots<JewelSlot>(m.m_JewelContainer_STR, "Sprite_Slot", JewelContainer_STR.MaxSlotCnt);
		Slots<JewelSlot>(m.m_JewelContainer_Evol, "Sprite_Slot", JewelContainer_Evol.MaxSlotCnt);
		JewelContainer_Create create = m.m_JewelContainer_Create;
		create.m_ItemList = Slots<TownInvenItemIcon>(create, "m_ItemList", create.m_ItemList.Length);
		create.m_uiJSlot = Slots<UISprite>(create, "m_uiJSlot", JewelContainer_Create.MaxSlotCnt);
		create.m_ulJChance = Slots<UILabel>(create, "m_ulJChance", JewelContainer_Create.MaxSlotCnt);
		create.m_goIocnParent = Array.ConvertAll(Slots<Transform>(create, "m_goIocnParent", JewelContainer_Create.MaxSlotCnt), t => t.gameObject);
		AnimKey(m.m_JewelContainer_STR, JewelContainer_STR.MaxSlotCnt + 1);
		AnimKey(m.m_JewelContainer_Evol, JewelContainer_Evol.MaxSlotCnt + 1);
		JewelAnim(m.m_aniSTR, JewelContainer_STR.MaxSlotCnt, "JewelStrAni");
		JewelAnim(m.m_aniEvol, JewelContainer_Evol.MaxSlotCnt, "JewelEvolAni");
		JewelAnim(m.m_aniCreate, JewelContainer_Create.MaxSlotCnt, "JewelCreateAni");
		OnClick(SceneObjects.Add<UIButton>(m.m_goBtnComplete), m, "OnClickBtn");
		OnClick(SceneObjects.Add<UIButton>(m.m_goBtnOK), m, "JewelManagementWindowInit");
		// 보석 칸: 아이콘, 강화 글, 빈 칸 표시 (JewelSlot 이 이름으로 찾는다).
		foreach (JewelSlot slot in m.GetComponentsInChildren<JewelSlot>(true))
		{
			SceneObjects.Make<UISprite>("SpriteIcon", slot.transform);
			SceneObjects.Make<UILabel>("Label_Str", slot.transform);
			SceneObjects.Make<UISprite>("Sprite_Sel", slot.transform);
		}
	}

	// 소환수 정보의 아이콘들: 직업과 스타일 (종류 - 1 로 읽는다, 여섯까지), 보석 칸 셋 (소환수의 장착 칸만큼).
	static InCharMgrSumEquip.SkillInfo Icons(InCharMgrSumEquip equip, InCharMgrSumEquip.SkillInfo info, string name)
	{
		info.m_ClassIcon = Slots<UISprite>(equip, name + "ClassIcon", 6);
		info.m_StyleIcon = Slots<UISprite>(equip, name + "StyleIcon", 6);
		info.m_JewelIcon = Slots<InJeewlShortIcon>(equip, name + "JewelIcon", ZenriMex.CSDefine.MAX_GEMSTONE_EQUIP);
		return info;
	}

	// 칸에 보석을 넣을 때의 입자 (JewelAnimKey): 목표 칸과 재료 칸마다 자리 하나, 빈 입자 프리팹 하나.
	static void AnimKey(Component container, int count)
	{
		JewelAnimKey key = container.gameObject.AddComponent<JewelAnimKey>();
		key.Targets = Slots<Transform>(container, "Targets", count);
		key.FX_Particle = new GameObject[] { Prefabs.Get(typeof(GameObject), "FX_JewelEquip") };
	}

	// 연출: 칸 count 개 (별 없이), 결과 칸, 한 번 도는 제 클립 (1 초).
	static void JewelAnim(JewelAnimCtrl anim, int count, string clip)
	{
		anim.m_iMaxSlotCnt = count;
		anim.m_JewelSlot = Slots<JewelSlot>(anim, "m_JewelSlot", count);
		// 재료 칸은 등급 별이 없다 (빈 재료 칸도 옮겨 받는다: JewelSlot.ItemIconSet).
		foreach (JewelSlot slot in anim.m_JewelSlot)
			UnityEngine.Object.DestroyImmediate(slot.m_Star.gameObject);
		anim.m_RunAnim.clip = new AnimationClip { name = clip, length = 1f };
	}

	// 보석 목록과 보석 만들기의 아이템 목록: 한 줄에 다섯 칸 (칸 100), 다섯 줄.
	static void Grid(InJewelInvenCtrl ctrl)
	{
		ctrl.m_InJewelInven.m_widthCnt = ctrl.m_InJewelInvenItem.m_widthCnt = 5;
		ctrl.m_InJewelInven.m_createCnt = ctrl.m_InJewelInvenItem.m_createCnt = 25;
		ctrl.m_InJewelInven.m_cellW = ctrl.m_InJewelInven.m_cellH = ctrl.m_InJewelInvenItem.m_cellW = ctrl.m_InJewelInvenItem.m_cellH = 100f;
	}

	// 창 안의 3D 모습의 무리 (CommonUI3DMgr 가 복제한다): 제 카메라와 그 뷰포트.
	public static GameObject UI3DGroup()
	{
		GameObject group = Prefabs.Get(typeof(CommonUI3DGroup), "UI3DGroup");
		if (group.transform.Find("Camera") == null)
			SceneObjects.Make<Camera>("Camera", group.transform).gameObject.AddComponent<UIViewport>();
		return group;
	}
}

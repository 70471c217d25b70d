// What the old character screen's item tab finds in its prefabs (Windows.cs): the six equip slots beside the costume
// (InCharMgrItemSlot.ItemSlots, ItemEquipSlots 1-6, each with its own animation), the costume slot's limit mark, the
// character tabs (InCharMgrSelect: one group, a change chooses that character), and the equip compare panel
// (TownInvenItemEquip): its two item icons and its buttons (equip, sell, close: its own functions, as the prefab binds them);
// the plus slot that buys room at the end of the item and summon inventories (NHGUIItem_InvenPlus).
using System;
using UnityEngine;

public static partial class Windows
{
	static void Items(GameObject go, Type component)
	{
		if (component == typeof(TownInvenItemCostumeIcon))
			SceneObjects.Add<UISprite>(go.GetComponent<TownInvenItemCostumeIcon>().m_LimitMark);	// 기간 표시 그림
		else if (component == typeof(Container_CharMgr))
		{
			InCharMgrItemSlot slots = go.GetComponent<Container_CharMgr>().ItemMgr;
			Fill(slots.CostumeSlot.gameObject, typeof(TownInvenItemCostumeIcon));
			slots.ItemSlots = new TownInvenItemIcon[(int)ZenriMex.eCharacterrEquipSlot.End - 1];
			for (int i = 0; i < slots.ItemSlots.Length; i++)
			{
				slots.ItemSlots[i] = Part<TownInvenItemIcon>(slots, "ItemSlots[" + i + "]");
				slots.ItemSlots[i].gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "ItemInput" };
			}
			// 캐릭터 고르기: 탭 셋 (전사, 마법사, 궁수; 한 무리), 바뀌면 그 캐릭터를 고른다.
			InCharMgrSelect select = go.GetComponent<Container_CharMgr>().SelectMgr;
			foreach (UIToggle old in select.SelectTaps)
				UnityEngine.Object.DestroyImmediate(old.gameObject);
			select.SelectTaps = Group(select.gameObject, "SelectTaps", 3);
			foreach (UIToggle tab in select.SelectTaps)
			{
				EventDelegate call = new EventDelegate();
				call.Set(select, "CharacterTapFunc");	// 복제본의 것으로 (프리팹의 이름 부르기)
				tab.onChange.Add(call);
			}
		}
		else if (component == typeof(TownInven))
		{
			TownInvenItemEquip equip = go.GetComponent<TownInven>().InvenItem.EquipInfo;
			EventDelegate.Set(equip.EquipBtn.onClick, equip.EquipFunc);
			EventDelegate.Set(SceneObjects.Make<UIButton>("SellBtn", equip.transform).onClick, equip.SellFunc);
			EventDelegate.Set(SceneObjects.Make<UIButton>("CloseBtn", equip.transform).onClick, equip.CancelFunc);
			UnityEngine.Object.DestroyImmediate(equip.NowItemInfo.Icon.gameObject);
			UnityEngine.Object.DestroyImmediate(equip.AfterItemInfo.Icon.gameObject);
			equip.NowItemInfo.Icon = Part<TownInvenItemIcon>(equip, "NowIcon");
			equip.AfterItemInfo.Icon = Part<TownInvenItemIcon>(equip, "AfterIcon");
		}
		else if (component == typeof(InInvenSortItem))
		{
			// 아이템 정렬 창: 그 틀과 무리 (줍기, 등급, 레벨, 직업, 같은 세트) 마다 토글 하나.
			SceneObjects.Add<UIWidget>(go);
			go.GetComponent<InInvenSortItem>().m_Toggle = Group(go, "m_Toggle", 5);
		}
		else if (component == typeof(TownUI))
		{
			// 공용 팝업의 아이템 폼 (판매 확인): 아이콘 둘과 글들은 폼 안에 (폼과 함께 숨는다).
			CommonPopUp.ItemForm form = go.GetComponent<TownUI>().Popup.ItemSet;
			form.Parent.name = "ItemSet";
			foreach (Component part in new Component[] { form.ItemName, form.ItemInfo, form.Gold.transform, form.ETCIcon.Parent.transform })
				part.transform.parent = form.Parent.transform;
			form.GoldLabel.transform.parent = form.Gold.transform;
			form.ItemIcon = Part<TownInvenItemIcon>(form.Parent.transform, "ItemIcon");
			form.SummonIcon = Part<TownInvenSummonIcon>(form.Parent.transform, "SummonIcon");
			go.GetComponent<TownUI>().Popup.ItemSet = form;
		}
		// 인벤토리 끝의 더하기 칸 (NHGUIItem_InvenPlus: 사기 버튼, 값과 칸 수의 글, 값 아이콘 자리), 인벤토리가 찾는 스크롤 뷰 안에.
		foreach (MonoBehaviour inv in go.GetComponentsInChildren<MonoBehaviour>(true))
			if (inv is NHWindow_ItemInv || inv is NHWindow_Character_EquipItemInv || inv is NHWindow_Character_SummonInv)
			{
				Transform view = ((Component)inv.GetType().GetField("uiScvIdentified").GetValue(inv)).transform;
				if (view.GetComponentsInChildren<NHGUIItem_InvenPlus>(true).Length == 0)
					SceneObjects.Make<NHGUIItem_InvenPlus>("InvenPlus", view);
			}
	}

	// 아이템 아이콘 한 칸: 따로 지어 (제 부분들은 제 자식: 위의 창의 틀을 제 것으로 잡지 않게) 채운 뒤 owner 아래에 둔다.
	static T Part<T>(Component owner, string name) where T : Component
	{
		Drop(owner.gameObject, name);
		GameObject go = SceneObjects.Make(name, null, false);
		T part = (T)SceneObjects.Add(go, typeof(T), true);
		Fill(go, typeof(T));
		go.transform.parent = owner.transform;
		go.SetActive(true);
		return part;
	}
}

// What the co-op windows find in their own prefabs: the dungeon list's wrapping rows in a horizontal scroll view
// (its panel; a row 300 wide), a row's four buttons (reserve, cancel, make a room, quick play: ButtonEvent's order)
// under the part that shows them; the party window's three invite slots (no 3D preview: art).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Windows
{
	static void Coop(GameObject go, Type component)
	{
		if (component == typeof(NHPopup_DungeonViewMulti))
		{
			NHPopup_DungeonViewMulti w = go.GetComponent<NHPopup_DungeonViewMulti>();
			w.itemDungeon.transform.parent = SceneObjects.Make("(row prefab)", go.transform, false).transform;	// 줄의 프리팹: 보이지 않는다
			NHWrapContentEx wrap = w.uiWrap;
			UIScrollView view = SceneObjects.Make<UIScrollView>("ScrollView", go.transform);
			view.movement = UIScrollView.Movement.Horizontal;
			SceneObjects.Add<UIPanel>(view.gameObject);
			wrap.transform.parent = view.transform;
			wrap.itemSize = 300;
		}
		else if (component == typeof(NHGUIItem_MultiDungeonList))
		{
			NHGUIItem_MultiDungeonList row = go.GetComponent<NHGUIItem_MultiDungeonList>();
			for (int i = 0; i < 4; i++)
				row.uiBtns[i].transform.parent = i < 2 ? row.reserveRoot.transform : row.playMultiRoot.transform;
			row.playMultiRoot.transform.parent = row.playRoot.transform;
			row.playGuerrillaRoot.transform.parent = row.playRoot.transform;
		}
		else if (component == typeof(NHPopup_PartyInvite))
		{
			NHPopup_PartyInvite w = go.GetComponent<NHPopup_PartyInvite>();
			List<NHUI_PartyInviteSlot> slots = new List<NHUI_PartyInviteSlot>(w.m_Parties);
			while (slots.Count < 3)
				slots.Add(SceneObjects.Make<NHUI_PartyInviteSlot>("m_Parties[" + slots.Count + "]", go.transform));
			w.m_Parties = slots.ToArray();
		}
	}
}

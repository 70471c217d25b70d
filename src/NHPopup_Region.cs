/*
 * Fills the region popup: it filters the region's scenario rows to Easy, binds them in table order
 * to the act slots, and derives open and locked state from the user's cleared Easy act number.
 * Optionally it then opens a chosen act's dungeon window.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

/// <summary>
/// 월드맵의 지역 창. 지역의 시나리오 액트(쉬움 난이도)를 순서대로 NHGUIItem_ActNormal 에 채우고,
/// 열린 액트를 누르면 그 액트의 던전 창(NHPopup_DungeonViewSingle)을 연다 (잠긴 액트는 아무것도 열지 않는다).
/// </summary>
public class NHPopup_Region : NHGUIPopup<NHPopup_Region>
{
	/// <summary>창을 연 뒤에 할 일.</summary>
	public enum eStartLocation
	{
		Normal = 0,
		/// <summary>startValue 액트(DataScenarioGame.ID)의 던전 창을 바로 연다.</summary>
		DungeonView,
	}

	public UILabel uiLabRegionName;
	[Tooltip("지역의 액트 자리 (순서대로)")]
	public NHGUIItem_ActNormal[] uiActs;

	public static void ShowPopup(int regionID, eStartLocation startLocation, int startValue)
	{
		NHGUIPopup<NHPopup_Region>.Show(regionID, startLocation, startValue);
	}

	private void ShowWindow(int regionID, eStartLocation startLocation, int startValue)
	{
		List<DataScenarioGame> acts = new List<DataScenarioGame>();
		List<DataScenarioGame> groups = TableData<TableScenarioGame, DataScenarioGame>.Instance.GetRegionGroups(regionID);
		// Only Easy rows are kept, in the order the table returns them.
		for (int i = 0; groups != null && i < groups.Count; ++i)
		{
			if (groups[i].Difficulty == eGameDifficultyType.Easy)
				acts.Add(groups[i]);
		}

		if (uiLabRegionName != null)
			uiLabRegionName.text = TextLoader.Get(Files.RegionName, regionID);

		int clearedActNo = ArdorServer.MyUser.clearedAct.GetScenarioActNo(eGameDifficultyType.Easy);
		for (int i = 0; uiActs != null && i < uiActs.Length; ++i)
		{
			// Slots beyond the act count are hidden; acts beyond the slot count are not shown.
			bool used = i < acts.Count;
			uiActs[i].gameObject.SetActive(used);
			if (!used)
				continue;

			// Per-iteration locals give each click handler its own act and item. IsEnter is
			// checked at click time, not at setup.
			DataScenarioGame act = acts[i];
			NHGUIItem_ActNormal item = uiActs[i];
			uiActs[i].SetInfo(act.GetName(), () => { if (item.IsEnter) NHPopup_DungeonViewSingle.ShowPopup(act); });
			// Example: cleared act 3 opens acts 1 to 4, marks act 4 as the next one, and locks act
			// 5 and later.
			NHGUIItem_ActNormal.eState state = (act.ActNo <= clearedActNo + 1) ? NHGUIItem_ActNormal.eState.Open : NHGUIItem_ActNormal.eState.Lock;
			uiActs[i].SetState(state, eGameDifficultyType.Easy, act.ActNo == clearedActNo + 1);
			uiActs[i].SetQuestIconActive(act.ID, eGameDifficultyType.Easy);
		}

		if (startLocation == eStartLocation.DungeonView)
		{
			// The start act is looked up by ID and opened without checking its lock state.
			DataScenarioGame act = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(startValue);
			if (act != null)
				NHPopup_DungeonViewSingle.ShowPopup(act);
		}
	}
}

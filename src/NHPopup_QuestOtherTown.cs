/*
 * Gives each child row one town, in order from eTownType.Normal, and fills it; rows beyond the
 * last town are hidden.
 */
using UnityEngine;
using ZenriMex;

/// <summary>
/// 다른 마을의 퀘스트 창. 마을(eTownType.Normal 부터)마다 NHGUIItem_QuestOhterTownList 한 줄을 채운다.
/// </summary>
public class NHPopup_QuestOtherTown : NHGUIPopup<NHPopup_QuestOtherTown>
{
	protected NHGUIItem_QuestOhterTownList[] uiTownList;

	private void ShowWindow()
	{
		// Looked up once and cached; passing true also finds rows that start inactive.
		if (uiTownList == null)
			uiTownList = GetComponentsInChildren<NHGUIItem_QuestOhterTownList>(true);

		for (int i = 0; i < uiTownList.Length; ++i)
		{
			// Row i gets town Normal + i, so row 0 is Normal.
			eTownType townType = (eTownType)(i + (int)eTownType.Normal);
			// Towns stop before End; any extra rows are hidden and not filled.
			bool used = townType < eTownType.End;
			uiTownList[i].gameObject.SetActive(used);
			if (used)
				uiTownList[i].SetTownInfo(townType);
		}
	}
}

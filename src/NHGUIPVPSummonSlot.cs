using UnityEngine;
using ZenriMex;

/// <summary>
/// 전략대전 팀 편성 창의 소환수 슬롯. 누르면 팀 편성 창에 이 슬롯이 선택되었음을 알린다.
/// </summary>
public class NHGUIPVPSummonSlot : NHGUISummonSlot
{
	[Tooltip("이 슬롯이 속한 캐릭터")]
	public eCharacterKind characterKind = eCharacterKind.Fighter;
	[Tooltip("선택 표시")]
	public GameObject uiGoSelected;

	public void SetSelected(bool _selected)
	{
		if (uiGoSelected != null)
			uiGoSelected.SetActive(_selected);
	}

	void OnClick()
	{
		NHPopup_DungeonViewPVPTeamEdit popup = NHGUIPopup<NHPopup_DungeonViewPVPTeamEdit>.self;
		if (popup == null)
			return;

		popup.OnClickUnseletedSummon(characterKind, slotIndex);
		SetSelected(true);
	}
}

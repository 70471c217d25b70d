using UnityEngine;
using ZenriMex;

/// <summary>
/// 캐릭터 장비 슬롯 하나. 캐릭터의 slotIndex 번 장비 아이콘을 보여준다 (캐릭터 창, 다른 유저 정보, 전략대전 팀 편성).
/// </summary>
public class NHGUIEquipIconSlot : MonoBehaviour
{
	/// <summary>슬롯이 놓인 화면.</summary>
	public enum eType
	{
		Character = 0,
		OtherUserInfo,
		PvpTeamEdit,
	}

	[Tooltip("Character.ItemEquipSlots 의 인덱스 (eCharacterrEquipSlot)")]
	public eCharacterrEquipSlot slotType;
	[Tooltip("아이콘이 붙을 위치. 비어 있으면 자신에게 붙인다.")]
	public GameObject uiGoIconAnchor;

	protected eType mode = eType.Character;
	protected IconPackage loadedIcon = null;

	public void SetMode(eType _mode)
	{
		mode = _mode;
	}

	/// <summary>
	/// 캐릭터의 장비(덱 종류에 따라 PVE/PVP)로 아이콘을 다시 그린다. 빈 슬롯은 아이콘을 지운다.
	/// </summary>
	public void ReflashState(Character _character, eDeckType _deckType = eDeckType.PVE, bool _onlyBody = false)
	{
		Item item = null;
		if (_character != null)
		{
			Item[] slots = (_deckType == eDeckType.PVP) ? _character.ItemEquipSlotsPvp : _character.ItemEquipSlots;
			int idx = (int)slotType;
			if (slots != null && idx < slots.Length)
				item = slots[idx];
		}

		if (null == loadedIcon)
			loadedIcon = IconPackage.Load(uiGoIconAnchor != null ? uiGoIconAnchor : gameObject, "icon");
		if (null == loadedIcon)
			return;

		if (item == null)
			loadedIcon.IconClear();
		else
			loadedIcon.SetIcon(IconPackage.eIconType.Item, item.KindID);
	}
}

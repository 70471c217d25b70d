using UnityEngine;
using ZenriMex;

/// <summary>
/// 장비 부위 표시 (세트 아이템 정보 팝업). slotType 부위의 칸을 켠다.
/// </summary>
public class NHGUIGearSlot : MonoBehaviour
{
	[Tooltip("eCharacterrEquipSlot 순서의 부위별 표시")]
	public GameObject[] uiGoSlots;

	protected eCharacterrEquipSlot _slotType;
	public eCharacterrEquipSlot slotType
	{
		get { return _slotType; }
		set
		{
			_slotType = value;
			if (uiGoSlots == null)
				return;
			for (int i = 0; i < uiGoSlots.Length; ++i)
			{
				if (uiGoSlots[i] != null)
					uiGoSlots[i].SetActive(i == (int)value);
			}
		}
	}
}

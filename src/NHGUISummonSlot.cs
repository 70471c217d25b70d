using UnityEngine;
using ZenriMex;

/// <summary>
/// 캐릭터 소환수 덱 슬롯 하나. 캐릭터 덱의 slotIndex 번 소환수 얼굴을 보여준다 (캐릭터 창, 다른 유저 정보, 전략대전 팀 편성).
/// </summary>
public class NHGUISummonSlot : MonoBehaviour
{
	/// <summary>슬롯이 놓인 화면.</summary>
	public enum eType
	{
		Character = 0,
		OtherUserInfo,
		PvpTeamEdit,
	}

	[Tooltip("SummonsDeck 의 슬롯 번호 (0 이 리더)")]
	public byte slotIndex;
	[Tooltip("아이콘이 붙을 위치. 비어 있으면 자신에게 붙인다.")]
	public GameObject uiGoIconAnchor;

	protected eType mode = eType.Character;
	protected IconPackage loadedIcon = null;

	public void SetMode(eType _mode)
	{
		mode = _mode;
	}

	/// <summary>
	/// 캐릭터의 소환수 덱(덱 종류에 따라 PVE/PVP)으로 아이콘을 다시 그린다. 빈 슬롯은 아이콘을 지운다.
	/// </summary>
	public void ReflashState(Character _character, eDeckType _deckType = eDeckType.PVE, bool _onlyBody = false)
	{
		Summons summons = null;
		if (_character != null)
		{
			SummonsDeck deck = (_deckType == eDeckType.PVP) ? _character.PVPsummonsDeck : _character.summonsDeck;
			if (deck != null)
				summons = deck.GetSummons(slotIndex);
		}

		if (null == loadedIcon)
			loadedIcon = IconPackage.Load(uiGoIconAnchor != null ? uiGoIconAnchor : gameObject, "icon");
		if (null == loadedIcon)
			return;

		if (summons == null)
			loadedIcon.IconClear();
		else
			loadedIcon.SetIcon(IconPackage.eIconType.Summon_Face, summons.KindID);
	}
}

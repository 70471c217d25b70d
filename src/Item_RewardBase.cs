using UnityEngine;
using ZenriMex;

/// <summary>
/// 보상 아이콘(소환수, 장비, 그 밖의 보상)의 바탕. RewardItemPackage 가 보상 종류에 맞는 아이콘 프리팹을 붙여
/// SetRewardIcon 으로 내용을 주고 ReflashState 로 그린다.
/// </summary>
public abstract class Item_RewardBase : MonoBehaviour
{
	/// <summary>
	/// 장비 부위 종류. 이 버전의 장비 부위(eCharacterrEquipSlot)에는 지배(DOMINION) 부위가 없어서
	/// 어느 부위와도 같지 않은 값(End)을 쓴다.
	/// </summary>
	protected static class eSLOT_TYPE
	{
		public const eCharacterrEquipSlot DOMINION = eCharacterrEquipSlot.End;
	}

	public abstract void SetRewardIcon(eRewardType _eType, int _id, int _count = 0, int _level = 0);

	public abstract void ReflashState(bool _onlyBody = true);
}

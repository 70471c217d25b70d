/// <summary>
/// 배지 종류. 배지 프리팹 이름이 "Badge_" + 이름이다 (Badge_New ...). NHBadge 는 0 부터 7 까지 훑는다.
/// </summary>
public enum eBadgeType
{
	New = 0,
	Free,
	Event,
	InventoryFull,
}

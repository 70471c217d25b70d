/// <summary>
/// Index into the character's equip slots.
/// </summary>
public enum eCharacterEquipItemParts
{
	Weapon = 0,
	Armor,
	Assist,
	Costume,
}

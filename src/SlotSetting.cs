/// <summary>
/// Equipment slot index of the town inventory: the character's equip slot numbers
/// (eCharacterrEquipSlot), as TownInvenItemEquip sends them with C2S_ItemEquip and compares
/// Maxcount with ItemProto.GetEquipSlot's End.
/// </summary>
public enum SlotSetting
{
	Costume = 0,
	Weapon,
	Armor,
	Assist,
	RingSlot,
	ErringSlot,
	NecklaceSlot,
	Maxcount,
}

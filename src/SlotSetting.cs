/// <summary>
/// Equipment slot index of the town inventory.
/// </summary>
public enum SlotSetting
{
	Weapon = 0,
	Armor,
	Assist,
	Costume,
	RingSlot,
	ErringSlot,
	NecklaceSlot,
	Maxcount,
}

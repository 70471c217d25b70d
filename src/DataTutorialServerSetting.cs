/// <summary>
/// Holds one server-side tutorial setting whose integer ActionType is compared with
/// eTutorialActionType values. TableTutorialServerSetting keeps only the TutorialID of rows whose
/// type is ExtendSummonsInvenSlot or ExtendItemInvenSlot.
/// </summary>
public class DataTutorialServerSetting
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/TutorialServerSetting.txt";

	public readonly int ID;
	public readonly int TutorialID;
	public readonly int ApplyTime;
	public readonly int ActionType;
	public readonly int ActionValue1;
	public readonly int ActionValue2;

    public enum eTutorialActionType
    {
        GiveItem = 1,
        GiveSummons = 2,
        ExtendSummonsInvenSlot = 3,
        ExtendItemInvenSlot = 4,
        GiveStackItem = 5,
        GiveGold = 6,
        GiveCash = 7,
        ExtendGemStoneInvenSlot = 8,
        GiveGemStone = 9,
        GiveMana = 10,
        GiveTicket = 11,
    };
}

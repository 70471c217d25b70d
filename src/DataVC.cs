/// <summary>
/// Holds one purchase row, keyed by PID in TableVC, which also matches IOS_PID and reads
/// VC_BNC_EVENT as the bonus.
/// </summary>
public class DataVC
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/VC.txt";

	public readonly string PID;
	public readonly int VC;
	public readonly int VC_BNC;
	public readonly int VC_BNC_EVENT;
	public readonly string ITEM_NAME;
	public readonly int Pay;
	public readonly string VC_Event_Start;
	public readonly string VC_Event_End;
	public readonly int IMS_Code;
	public readonly string IOS_PID;

	public DataVC()
	{
	}

	/// <summary>
	/// Exposes PID under another name.
	/// </summary>
	public string purchase_pid
	{
		get
		{
			return PID;
		}
	}
}

/// <summary>
/// Holds one row of read-only screen aspect settings, and TableScreenAspect hands back its loaded
/// Data array, with Init doing nothing.
/// </summary>
public class DataScreenAspect
{
	public const string DATA_PATH = "ScreenAspect";

	public readonly int ID;

	public readonly int RatioX;

	public readonly int RatioY;

	public readonly float TransformY;

	public readonly int ContentWidth;

	public readonly int ContentHeight;

	public readonly int ContentWidthFit;

	public readonly int ContentHeightFit;

	public readonly int FieldOfViewLobby;

	public readonly int FieldOfViewStage;
}
public class TableScreenAspect : TableData<TableScreenAspect, DataScreenAspect>
{
	protected override void Init()
	{
	}

	public DataScreenAspect[] GetData()
	{
		// Returns the shared array itself, so callers see and can replace its entries.
		return this.Data;
	}
}

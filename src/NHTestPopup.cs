/// <summary>
/// Test popup whose empty private ShowWindow(int, int, string) matches the arguments NHTestWndScene
/// sends.
/// </summary>
public class NHTestPopup : NHGUIPopup<NHTestPopup>
{
	private void ShowWindow(int a, int b, string c)
	{

	}
}

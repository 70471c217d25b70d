/// <summary>
/// Holds layer, mask and tag constants; LayerMask.UI is 32, the bit mask 1&lt;&lt;5 matching
/// Layer.UI.
/// </summary>
public class NHTags
{
	public class LayerMask
	{
		public const int Default = 0;
		public const int UI = 32;
	}

	public enum Layer : int
	{
		Default = 0,
		UI = 5,
		ResultCharacterArea = 29,
	}

	public const string Scenario = "Scenario";
	public const string StageSet = "StageSet";
	public const string Background = "Background";
	public const string ScenarioBackground = "ScenarioBackground";
	
	//| 프로그래머가 Unity3D 동작 중 사용하는 문자열을 선언하는 곳.
}

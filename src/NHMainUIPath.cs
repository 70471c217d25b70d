/// <summary>
/// 메인 UI 가 읽는 에셋 경로.
/// </summary>
public static class NHMainUIPath
{
	public const string GUI_PREFAB_ROOT_PATH = "Assets/Resources/GUIPrefabs";

	/// <summary>창 뒤쪽(목록 항목 등)에 쓰는 에셋.</summary>
	public static class Back
	{
		/// <summary>상점 패키지 목록 항목 (언어별 글꼴이 들어간 NGUIResourceCustomFont).</summary>
		public const string NGUILocalizeFontPackage = GUI_PREFAB_ROOT_PATH + "/Back/NGUILocalizeFontPackage.prefab";
	}
}

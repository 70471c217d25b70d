// Stand-in for the Unity engine: screen, quality, device information and handheld features; they keep values only.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout = -2;	// 시스템 설정

		/// <summary>
		/// Width and height change at once here, while Unity applies a new resolution only after
		/// the current frame.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
		public static int masterTextureLimit;
		public static QualityLevel currentLevel = QualityLevel.Good;

		public static void SetQualityLevel(int index) { currentLevel = (QualityLevel)index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { currentLevel = (QualityLevel)index; }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "PC"; } }
		public static string operatingSystem { get { return System.Environment.OSVersion.ToString(); } }
		public static bool supportsVibration { get { return false; } }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
		/// <summary>
		/// This always gives false and plays nothing, whatever the path.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return false; }
	}
}

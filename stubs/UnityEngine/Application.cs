// Stand-in for the Unity engine: Application (scene loading through the scenes the host registers with
// Engine.RegisterScene, paths from the Engine settings) and AsyncOperation.
// The program runs as the player it is built for, Android (its market type, its Android plug-ins): platform
// Android, isEditor false.
using System.Globalization;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage { Korean = 23, Unknown = 42 }

	public enum ThreadPriority { Low = 0 }

	public class AsyncOperation : YieldInstruction
	{
		internal float m_Progress;
		internal bool m_IsDone;

		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_Progress; } }
		public bool allowSceneActivation { get; set; } = true;

		internal static AsyncOperation Done()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_Progress = 1f;
			op.m_IsDone = true;
			return op;
		}
	}

	public static class Application
	{
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		public static string dataPath { get { return Engine.ContentPath; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		public static SystemLanguage systemLanguage
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko" ? SystemLanguage.Korean : SystemLanguage.Unknown; }
		}

		public static ThreadPriority backgroundLoadingPriority { get; set; }

		public static string loadedLevelName { get { return Engine.s_LoadedLevelName; } }
		public static bool isLoadingLevel { get { return Engine.IsLoading; } }

		// 읽기는 이 프레임 끝에서 일어난다.
		public static void LoadLevel(string name) { Engine.RequestLoad(name, false, false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true, false); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(levelName, false, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.RequestLoad(levelName, true, true); }

		public static void OpenURL(string url) { }

		public static void Quit() { Engine.Quit(); }
	}
}

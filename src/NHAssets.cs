/*
 * Loads Unity assets by project path through a chain of sources, and wraps scene loading. Each
 * load first checks the AudioClip and GameObject pools. When BundleDownLoader.isUseBundle is set,
 * it then tries a named asset bundle or a BundleDownLoader getter picked by BundleType. It finally
 * falls back to Resources and caches any hit back into the pools. The synchronous Load overloads
 * and the coroutine-based LoadAsync overloads follow the same order; the coroutines run on one
 * persistent Runner object created on first use. Scene loads go through cAssetCacheManager when it
 * exists, and straight to Application otherwise.
 */
using UnityEngine;
using System.Collections;

public static class NHAssets
{
	/// <summary>
	/// Hidden host for coroutines, so static code with no MonoBehaviour of its own can still call
	/// StartCoroutine.
	/// </summary>
	public class Runner : MonoBehaviour
	{
		private const string RUNNER_GO_NAME = "NHAssets_Runner";
		private static MonoBehaviour __mono = null;
		/// <summary>
		/// Lazily resolves the host: it reuses a scene object named NHAssets_Runner if one exists,
		/// else creates it, and adds a Runner component if the object lacks one. The result is held
		/// in __mono, and Unity's overloaded null check on a destroyed component makes the getter
		/// rebuild it.
		/// </summary>
		public static MonoBehaviour mono
		{
			get
			{
				if (__mono == null)
				{
					GameObject go = GameObject.Find(RUNNER_GO_NAME);
					if (go == null)
					{
						go = new GameObject(RUNNER_GO_NAME);
					}

					__mono = go.GetComponent<Runner>();
					if (__mono == null)
					{
						__mono = go.AddComponent<Runner>();

					}
				}

				return __mono;
			}
		}

		/// <summary>
		/// Keeps the host across scene loads, so coroutines started through mono are not stopped
		/// when a level changes.
		/// </summary>
		void Awake()
		{
			DontDestroyOnLoad(this.gameObject);
		}
	}

	// 이펙트 에셋 경로.
	public const string ASSET_PATH_FX = "Assets/BundleResources/Prefab/FX/FX_UI/{0}.prefab";

	/// <summary>
	/// Marker cut out of asset paths to get the part Resources.Load expects.
	/// </summary>
	private const string RESOURCES_NAME = "Resources/";

	/// <summary>
	/// Only AudioClip and GameObject requests are looked up, keyed by file name alone, so
	/// Assets/a/Hit.ogg and Assets/b/Hit.ogg both map to the key Hit; any other type, or a missing
	/// pool, yields null.
	/// </summary>
	private static Object FindFromCache(string assetPath, System.Type type)
	{
		string assetName = NHCommonUtils.GetFileNameWithoutExtension(assetPath);

		if (type == typeof(AudioClip) && AudioClipPool.instance != null)
		{
			return AudioClipPool.instance.GetAudioClip(assetName);
		}

		if (type == typeof(GameObject) && PrefabPool.instance != null)
		{
			return PrefabPool.instance.GetPrefab(assetName);
		}

		return null;
	}

	/// <summary>
	/// Stores a loaded asset in the pool that matches the requested type, under the same file-name
	/// key FindFromCache reads; null results and other types are not stored.
	/// </summary>
	private static void SaveToCache(string assetPath, Object obj, System.Type type)
	{
		if (obj == null)
		{
			return;
		}

		string assetName = NHCommonUtils.GetFileNameWithoutExtension(assetPath);

		if (type == typeof(AudioClip) && AudioClipPool.instance != null)
		{
			AudioClipPool.instance.AddAudioClip(assetName, obj as AudioClip);
		}
		else if (type == typeof(GameObject) && PrefabPool.instance != null)
		{
			PrefabPool.instance.AddPrefab(assetName, obj as GameObject);
		}
	}

	/// <summary>
	/// Path used when bundles are off: pools first, then Resources, caching a Resources hit.
	/// </summary>
	private static Object LoadLocalAsset(BundleType bundleType, string assetPath, System.Type type)
	{
		Object obj = null;

		// 1. bundle root local path cache 
		string localAssetPath = NHCommonUtils.CombinePath(cPersistData.Instance.GetBundleResourceRootPath, NHCommonUtils.GetPathWithoutAssets(assetPath));

		// 2. pool & asset bundle
		obj = FindFromCache(assetPath, type);

		// 3. resources
		if (obj == null)
		{
			string resPath = AssetPathToResourcesPath(assetPath);
			obj = Resources.Load(resPath, type);
			SaveToCache(assetPath, obj, type);
		}

		return obj;
	}

	private static Coroutine LoadLocalAssetAsync(BundleType bundleType, string assetPath, System.Type type, System.Action<Object> onLoaded)
	{
		return NHAssets.Runner.mono.StartCoroutine(LoadLocalAssetAsyncCR(bundleType, assetPath, type, onLoaded));
	}

	/// <summary>
	/// Coroutine twin of LoadLocalAsset; onLoaded receives the result at the end, null when nothing
	/// was found.
	/// </summary>
	private static IEnumerator LoadLocalAssetAsyncCR(BundleType bundleType, string assetPath, System.Type type, System.Action<Object> onLoaded)
	{
		Object obj = null;

		// 1. bundle root local path cache 
		string path = NHCommonUtils.CombinePath(cPersistData.Instance.GetBundleResourceRootPath, NHCommonUtils.GetPathWithoutAssets(assetPath));

		// 2. pool & asset bundle
		obj = FindFromCache(assetPath, type);

		// 3. resources
		if (obj == null)
		{
			string resPath = AssetPathToResourcesPath(assetPath);
			ResourceRequest req = Resources.LoadAsync(resPath, type);
			// Yields one frame at a time until the request reports done or its progress reaches
			// 0.9.
			while (!req.isDone && req.progress < 0.9f)
			{
				yield return null;
			}

			obj = req.asset;

			SaveToCache(assetPath, obj, type);
		}

		if (onLoaded != null)
		{
			onLoaded(obj);
		}
		yield break;
	}

	/// <summary>
	/// Picks the bundle type from T through GetDefaultBundleType.
	/// </summary>
	public static Coroutine LoadAsync<T>(string assetPath, System.Action<T> onLoaded) where T : Object
	{
		BundleType bundleType = GetDefaultBundleType(typeof(T));

		return LoadAsync<T>(bundleType, assetPath, onLoaded);
	}

	/// <summary>
	/// Wraps the typed callback in an untyped one that casts the result to T; a null result passes
	/// through the cast as null.
	/// </summary>
	public static Coroutine LoadAsync<T>(BundleType bundleType, string assetPath, System.Action<T> onLoaded) where T : Object
	{
		return LoadAsync(bundleType, assetPath, typeof(T),
			delegate(Object result)
			{
				if (onLoaded != null)
				{
					onLoaded((T)result);
				}
			});
	}

	public static Coroutine LoadAsync(string assetPath, System.Type type, System.Action<Object> onLoaded)
	{
		BundleType bundleType = GetDefaultBundleType(type);

		return LoadAsync(bundleType, assetPath, type, onLoaded);
	}

	/// <summary>
	/// Returns the Runner coroutine, so a caller inside another coroutine can yield on it to wait
	/// until onLoaded has run.
	/// </summary>
	public static Coroutine LoadAsync(BundleType bundleType, string assetPath, System.Type type, System.Action<Object> onLoaded)
	{
		return NHAssets.Runner.mono.StartCoroutine(LoadAsyncCR(bundleType, assetPath, type, onLoaded));
	}

	/// <summary>
	/// Core async path. Without bundles it waits for the local coroutine and takes its result. With
	/// bundles it tries the pools, then a named bundle for GameData, Texture, BGM and GameString,
	/// then a BundleDownLoader getter for Prefab, Sound, FX and SumAnim. Anything still null falls
	/// back to Resources, and onLoaded gets the final value, possibly null.
	/// </summary>
	private static IEnumerator LoadAsyncCR(BundleType bundleType, string assetPath, System.Type type, System.Action<Object> onLoaded)
	{
		Object obj = null;

		if (BundleDownLoader.isUseBundle == false)
		{
			// Yielding the returned Coroutine suspends this one until the local load finishes and
			// the delegate has stored its result in obj.
			yield return LoadLocalAssetAsync(bundleType, assetPath, type,
				delegate(Object result) { obj = result; });
		}
		else
		{
			// 1. pool & asset bundle
			obj = FindFromCache(assetPath, type);

			// 3. StreamingAssets
			if (obj == null)
			{
				string assetName = NHCommonUtils.GetFileNameWithoutExtension(assetPath);

				// bundle
				if (bundleType == BundleType.GameData || bundleType == BundleType.Texture || bundleType == BundleType.BGM || bundleType == BundleType.GameString)
				{
					// BGM gets one bundle per asset, so a path ending in Title.ogg reads
					// Title.assetBundle; the other three types each share one fixed bundle.
					string bundleName = string.Empty;
					switch (bundleType)
					{
						case BundleType.BGM:
							bundleName = NHCommonUtils.Fmt("{0}.assetBundle", assetName);
							break;

						case BundleType.GameData:
							bundleName = "GameData.assetBundle";
							break;

						case BundleType.Texture:
							bundleName = "LoadingImage.assetBundle";
							break;
						case BundleType.GameString:
							bundleName = "GameString.assetBundle";
							break;
					}

					AssetBundle bundle = null;
					yield return BundleDownLoader.GetBundleAsync(NHAssets.Runner.mono, bundleName,
						delegate(AssetBundle result) { bundle = result; });
					if (bundle != null)
					{
						AssetBundleRequest req = bundle.LoadAsync(assetName, type);
						while (!req.isDone && req.progress < 0.9f)
						{
							yield return null;
						}
						obj = req.asset;

						// Only non-null results are cached; a miss leaves obj null for the getters
						// below and for Resources.
						if (obj != null)
						{
							SaveToCache(assetPath, obj, type);
						}
					}
				}

				// Bundle types not named in this switch, such as GameData after a bundle miss, go
				// straight on to Resources.
				if (obj == null)
				{
					switch (bundleType)
					{
						case BundleType.Prefab:
							yield return BundleDownLoader.GetPrefabAsync(NHAssets.Runner.mono, assetName,
								delegate(GameObject result) { obj = result; });
							break;
						case BundleType.Sound:
							yield return BundleDownLoader.GetAudioClipAsync(NHAssets.Runner.mono, assetName,
								delegate(AudioClip result) { obj = result; });
							break;
						case BundleType.FX:
							yield return BundleDownLoader.GetPrefabAsync(NHAssets.Runner.mono, assetName, BundleType.FX,
								delegate(GameObject result) { obj = result; });
							break;
						case BundleType.SumAnim:
							yield return BundleDownLoader.GetPrefabAsync(NHAssets.Runner.mono, assetName, BundleType.SumAnim,
								delegate(GameObject result) { obj = result; });
							break;
					}
				}
			}
		}
		// 4. resources
		if (obj == null)
		{
			string resPath = AssetPathToResourcesPath(assetPath);
			ResourceRequest req = Resources.LoadAsync(resPath, type);
			while (!req.isDone && req.progress < 0.9f)
			{
				yield return null;
			}

			obj = req.asset;

			SaveToCache(assetPath, obj, type);
		}

		if (onLoaded != null)
		{
			onLoaded(obj);
		}
	}

	/// <summary>
	/// Sound lookups that come back null are retried as BGM, which reads the per-asset bundle
	/// instead of the Sound getter; the retry repeats the pool and Resources checks.
	/// </summary>
	public static Object Load(string assetPath, System.Type type)
	{
		BundleType bundleType = GetDefaultBundleType(type);

		Object obj = Load(bundleType, assetPath, type);
		if (obj == null && bundleType == BundleType.Sound)
		{
			// SFX가 없을 때, BGM쪽 검사
			obj = Load(BundleType.BGM, assetPath, type);
		}

		return obj;
	}

	/// <summary>
	/// Synchronous counterpart of LoadAsyncCR with the same source order; it reads named bundles
	/// with GetBundleFromFile instead of waiting on GetBundleAsync.
	/// </summary>
	public static Object Load(BundleType bundleType, string assetPath, System.Type type)
	{
		Object obj = null;

		if (BundleDownLoader.isUseBundle == false)
		{
			obj = LoadLocalAsset(bundleType, assetPath, type);
		}
		else
		{
			// 1. pool & asset bundle
			obj = FindFromCache(assetPath, type);

			// 2. StreamingAssets
			if (obj == null)
			{
				string assetName = NHCommonUtils.GetFileNameWithoutExtension(assetPath);

				// bundle
				if (bundleType == BundleType.GameString || bundleType == BundleType.GameData || bundleType == BundleType.Texture || bundleType == BundleType.BGM)
				{
					string bundleName = string.Empty;
					switch (bundleType)
					{
						case BundleType.BGM:
							bundleName = NHCommonUtils.Fmt("{0}.assetBundle", assetName);
							break;

						case BundleType.GameData:
							bundleName = "GameData.assetBundle";
							break;

						case BundleType.Texture:
							bundleName = "LoadingImage.assetBundle";
							break;
						case BundleType.GameString:
							bundleName = "GameString.assetBundle";
							break;
					}
					AssetBundle bundle = BundleDownLoader.GetBundleFromFile(bundleName);
					if (bundle != null)
					{
						obj = bundle.Load(assetName, type);

						if (obj != null)
						{
							SaveToCache(assetPath, obj, type);
						}
					}
				}

				if (obj == null)
				{
					switch (bundleType)
					{
						case BundleType.Prefab:
							obj = BundleDownLoader.GetPrefab(assetName);
							break;
						case BundleType.Sound:
							obj = BundleDownLoader.GetAudioClip(assetName);
							break;
						case BundleType.FX:
							obj = BundleDownLoader.GetPrefab(assetName, BundleType.FX);
							break;
						case BundleType.SumAnim:
							obj = BundleDownLoader.GetPrefab(assetName, BundleType.SumAnim);
							break;
					}
				}
			}
		}

		// 3. resources
		if (obj == null)
		{
			string resPath = AssetPathToResourcesPath(assetPath);
			obj = Resources.Load(resPath, type);
			SaveToCache(assetPath, obj, type);
		}

		return obj;
	}

	/// <summary>
	/// Loads from the bundle the caller names rather than one chosen by type, passing
	/// BundleType.Prefab.
	/// </summary>
	public static object Load(string bundleName, string assetPath, System.Type type)
	{
		return Load(BundleType.Prefab, bundleName, assetPath, type);
	}

	/// <summary>
	/// Same order as the typed Load, except the bundle comes from the caller: pools, then
	/// bundleName read from file, then Resources. It returns object, so the generic callers cast
	/// the result themselves.
	/// </summary>
	public static object Load(BundleType bundleType, string bundleName, string assetPath, System.Type type)
	{
		Object obj = null;

		if (BundleDownLoader.isUseBundle == false)
		{
			obj = LoadLocalAsset(bundleType, assetPath, type);
		}
		else
		{
			// 1. pool & asset bundle
			string assetName = NHCommonUtils.GetFileNameWithoutExtension(assetPath);
			obj = FindFromCache(assetPath, type);

			if (obj == null)
			{
				AssetBundle bundle = BundleDownLoader.GetBundleFromFile(bundleName);
				if (bundle != null)
				{
					obj = bundle.Load(assetName, type);

					SaveToCache(assetPath, obj, type);
				}
			}
		}

		// 4. resources
		if (obj == null)
		{
			string resPath = AssetPathToResourcesPath(assetPath);
			obj = Resources.Load(resPath, type);
			SaveToCache(assetPath, obj, type);
		}

		return obj;
	}

	/// <summary>
	/// AudioClip maps to Sound, TextAsset to GameData, and every other type to Prefab, so a
	/// Texture2D request also defaults to Prefab.
	/// </summary>
	public static BundleType GetDefaultBundleType(System.Type type)
	{
		BundleType bundleType = BundleType.Prefab;
		if (type == typeof(AudioClip))
		{
			bundleType = BundleType.Sound;
		}
		else if (type == typeof(TextAsset))
		{
			bundleType = BundleType.GameData;
		}

		return bundleType;
	}

	/// <summary>
	/// Same BGM retry as the untyped Load; a null result casts to a null T.
	/// </summary>
	public static T Load<T>(string assetPath) where T : Object
	{
		BundleType bundleType = GetDefaultBundleType(typeof(T));
		Object obj = Load(bundleType, assetPath, typeof(T));
		if (obj == null && bundleType == BundleType.Sound)
		{
			// SFX가 없을 때, BGM쪽 검사
			obj = Load(BundleType.BGM, assetPath, typeof(T));
		}

		return (T)obj;
	}

	public static T Load<T>(BundleType bundleType, string assetPath) where T : Object
	{
		Object obj = Load(bundleType, assetPath, typeof(T));
		return (T)obj;
	}

	/// <summary>
	/// T has no Object constraint here because the four-argument Load returns object; a non-null
	/// result of a different type makes the cast throw.
	/// </summary>
	public static T Load<T>(string bundleName, string assetPath)
	{
		BundleType bundleType = GetDefaultBundleType(typeof(T));

		object obj = Load(bundleType, bundleName, assetPath, typeof(T));
		if (obj == null && bundleType == BundleType.Sound)
		{
			// SFX가 없을 때, BGM쪽 검사
			obj = Load(BundleType.BGM, bundleName, assetPath, typeof(T));
		}

		return (T)obj;
	}

	public static T Load<T>(BundleType bundleType, string bundleName, string assetPath)
	{
		object obj = Load(bundleType, bundleName, assetPath, typeof(T));
		return (T)obj;
	}

	/// <summary>
	/// Turns a project path into a Resources.Load path by dropping everything up to and including
	/// Resources/, then the extension. For example,
	/// Assets/Resources/GUIPrefabs/Badges/Badge_New.prefab gives GUIPrefabs/Badges/Badge_New. A
	/// path without Resources/ keeps its folders and only loses the extension.
	/// </summary>
	public static string AssetPathToResourcesPath(string assetPath)
	{
		int resourcesIndex = assetPath.IndexOf(RESOURCES_NAME);
		if (resourcesIndex != -1)
		{
			assetPath = assetPath.Substring(resourcesIndex + RESOURCES_NAME.Length);
		}

		int lastDotIndex = assetPath.LastIndexOf('.');
		if (lastDotIndex != -1)
		{
			// Equals Substring(0, lastDotIndex): it cuts at the last dot anywhere in the path.
			assetPath = assetPath.Substring(0, assetPath.Length - (assetPath.Length - lastDotIndex));
		}

		return assetPath;
	}

	/// <summary>
	/// If the directory NHCommonUtils.GetPath derives from assetPath exists, the path is combined
	/// as given; otherwise Resources/ is put in front of it first.
	/// </summary>
	public static string AssetPathToFullPath(string assetPath)
	{
		string path = NHCommonUtils.GetPath(assetPath);
		if (System.IO.Directory.Exists(path))
		{
			assetPath = NHCommonUtils.CombineAssetsPath(assetPath);
		}
		else
		{
			assetPath = NHCommonUtils.CombineAssetsPath(RESOURCES_NAME + assetPath);
		}

		return assetPath;
	}

	/// <summary>
	/// Scene loads here and in the three methods below route through cAssetCacheManager whenever
	/// its instance exists; the Application calls are used only without it.
	/// </summary>
	public static void LoadLevel(string levelName)
	{
		if (cAssetCacheManager.Instance == null)
		{
			Application.LoadLevel(levelName);
			return;
		}
		cAssetCacheManager.Instance.SceneLoad(levelName);
	}

	public static AsyncOperation LoadLevelAsync(string levelName)
	{
		if (cAssetCacheManager.Instance == null)
		{
			return Application.LoadLevelAsync(levelName);
		}
		return cAssetCacheManager.Instance.SceneLoadAsync(levelName);
	}

	public static void LoadLevelAdditive(string levelName)
	{
		if (cAssetCacheManager.Instance == null)
		{
			Application.LoadLevelAdditive(levelName);
			return;
		}
		cAssetCacheManager.Instance.AdditiveSceneLoad(levelName);
	}

	public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
	{
		if (cAssetCacheManager.Instance == null)
		{
			return Application.LoadLevelAdditiveAsync(levelName);
		}
		return cAssetCacheManager.Instance.AdditiveAsyncSceneLoad(levelName);
	}

	/// <summary>
	/// Builds the .ogg path under sound/GUI and loads it as Sound; there is no BGM retry, because
	/// the typed overload that takes a bundle type is used.
	/// </summary>
	public static AudioClip LoadGUIAudioClip(string audioClipName)
	{
		return Load<AudioClip>(BundleType.Sound, NHCommonUtils.Fmt("Assets/BundleResources/sound/GUI/{0}.ogg", audioClipName));
	}
}

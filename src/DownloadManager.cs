using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads asset bundles from the CDN. DoInit reads the bundle configuration from the CDN
/// (BundleData.txt: the bundles, BuildStates.txt: their versions and contents, both JSON lists);
/// StartDownload then requests a bundle, and the request is kept by file name until it is removed.
/// The CDN address is the manual URL with the sub URL appended (CDS sets both).
/// </summary>
public class DownloadManager : MonoBehaviour
{
	const string BUNDLE_DATA_FILE = "BundleData.txt";
	const string BUILD_STATES_FILE = "BuildStates.txt";

	static DownloadManager instance = null;
	static string manualUrl = string.Empty;
	static string subUrl = string.Empty;

	public static DownloadManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("DownloadManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<DownloadManager>();
			}
			return instance;
		}
	}

	public static void SetManualUrl(string url)
	{
		manualUrl = url ?? string.Empty;
	}

	public static void SetSubUrl(string url)
	{
		subUrl = url ?? string.Empty;
	}

	public static string CDNUrlStr
	{
		get { return NHCommonUtils.CombinePath(manualUrl, subUrl); }
	}

	public bool ConfigLoaded = false;
	public IniState inistate = IniState.InitStart;

	List<BundleData> builtBundles = new List<BundleData>();
	List<BundleBuildState> buildStates = new List<BundleBuildState>();
	Dictionary<string, BundleData> bundleDataMap = new Dictionary<string, BundleData>();
	Dictionary<string, BundleBuildState> buildStatesMap = new Dictionary<string, BundleBuildState>();

	/// <summary>Requests by file name ("name.assetBundle").</summary>
	Dictionary<string, WWW> requests = new Dictionary<string, WWW>();
	string lastError = null;

	public List<BundleData> BuiltBundles { get { return builtBundles; } }
	public List<BundleBuildState> BuildStates { get { return buildStates; } }
	public Dictionary<string, BundleData> BundleDataMap { get { return bundleDataMap; } }
	public Dictionary<string, BundleBuildState> BuildStatesMap { get { return buildStatesMap; } }

	void Awake()
	{
		if (instance == null)
			instance = this;
		// 설정은 만들어질 때 읽는다 (BundleDownLoader 는 ConfigLoaded 를 기다리고, 실패 때만 DoInit 을 다시 부른다).
		StartCoroutine(DoInit());
	}

	#region Configuration
	/// <summary>
	/// Reads the bundle configuration. On failure inistate is InitFail and ConfigLoaded stays false.
	/// </summary>
	public IEnumerator DoInit()
	{
		ConfigLoaded = false;
		inistate = IniState.Initing;

		WWW dataReq = new WWW(formatUrl(BUNDLE_DATA_FILE));
		WWW statesReq = new WWW(formatUrl(BUILD_STATES_FILE));
		yield return dataReq;
		yield return statesReq;

		if (dataReq.error != null || statesReq.error != null)
		{
			inistate = IniState.InitFail;
			yield break;
		}

		try
		{
			builtBundles = LitJson.JsonMapper.ToObject<List<BundleData>>(dataReq.text);
			buildStates = LitJson.JsonMapper.ToObject<List<BundleBuildState>>(statesReq.text);
		}
		catch (System.Exception)
		{
			inistate = IniState.InitFail;
			yield break;
		}

		bundleDataMap.Clear();
		for (int i = 0; i < builtBundles.Count; ++i)
			bundleDataMap[builtBundles[i].name] = builtBundles[i];

		buildStatesMap.Clear();
		for (int i = 0; i < buildStates.Count; ++i)
			buildStatesMap[buildStates[i].bundleName] = buildStates[i];

		inistate = IniState.InitSuccess;
		ConfigLoaded = true;
	}

	/// <summary>CDN address of a file.</summary>
	public string formatUrl(string fileName)
	{
		return NHCommonUtils.CombinePath(CDNUrlStr, fileName);
	}
	#endregion Configuration

	#region Requests
	/// <summary>Requests a bundle; a bundle already requested is not requested again.</summary>
	public void StartDownload(string fileName)
	{
		if (requests.ContainsKey(fileName))
			return;

		requests.Add(fileName, new WWW(formatUrl(fileName)));
	}

	/// <summary>
	/// The finished request of a bundle; null while it is still loading, after it failed (see
	/// GetError) or when it was never requested.
	/// </summary>
	public WWW GetWWW(string fileName)
	{
		WWW www;
		if (!requests.TryGetValue(fileName, out www) || !www.isDone)
			return null;

		if (www.error != null)
		{
			lastError = NHCommonUtils.Fmt("{0} : {1}", fileName, www.error);
			return null;
		}
		return www;
	}

	/// <summary>
	/// The finished request of a bundle, requested again when it was removed earlier.
	/// </summary>
	public WWW GetWWWReload(string fileName)
	{
		WWW www = GetWWW(fileName);
		if (www != null)
			return www;

		if (!requests.ContainsKey(fileName))
		{
			// The caller reads the bundle at once, so the new request is waited for.
			StartDownload(fileName);
			while (!requests[fileName].isDone)
				System.Threading.Thread.Sleep(1);
			return GetWWW(fileName);
		}
		return null;
	}

	/// <summary>The first download error since the requests were last cleared, or null.</summary>
	public string GetError()
	{
		if (lastError != null)
			return lastError;

		foreach (KeyValuePair<string, WWW> pair in requests)
		{
			if (pair.Value.isDone && pair.Value.error != null)
			{
				lastError = NHCommonUtils.Fmt("{0} : {1}", pair.Key, pair.Value.error);
				break;
			}
		}
		return lastError;
	}

	/// <summary>Progress of a bundle request, 0 to 1.</summary>
	public float ProgressOfBundles(string fileName)
	{
		WWW www;
		if (!requests.TryGetValue(fileName, out www))
			return 0f;

		return www.isDone ? 1f : 0f;
	}

	public bool IsSetSuccessdReq(string fileName)
	{
		WWW www;
		return requests.TryGetValue(fileName, out www) && www.isDone && www.error == null;
	}

	/// <summary>
	/// Forgets a finished request, so the bundle is requested again the next time it is needed.
	/// Returns false when there was no finished request.
	/// </summary>
	public bool RemoveSucceedRequest(string fileName)
	{
		if (!IsSetSuccessdReq(fileName))
			return false;

		requests[fileName].Dispose();
		requests.Remove(fileName);
		return true;
	}

	/// <summary>Drops every request and the last error.</summary>
	public void ClearWWWRequst()
	{
		foreach (WWW www in requests.Values)
			www.Dispose();

		requests.Clear();
		lastError = null;
	}

	/// <summary>Unloads the bundles of all finished requests (loaded assets stay).</summary>
	public void UnLoadAll()
	{
		foreach (WWW www in requests.Values)
		{
			if (www.isDone && www.error == null && www.assetBundle != null)
				www.assetBundle.Unload(false);
		}
	}

	/// <summary>
	/// Frees the request of one bundle, or of every bundle when fileName is null; the bundles are
	/// requested again when needed.
	/// </summary>
	public void FreeWWWLoadAssetBundle(string fileName)
	{
		if (fileName == null)
		{
			ClearWWWRequst();
			return;
		}

		WWW www;
		if (requests.TryGetValue(fileName, out www))
		{
			www.Dispose();
			requests.Remove(fileName);
		}
	}
	#endregion Requests
}

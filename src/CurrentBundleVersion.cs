using System.Collections;
using UnityEngine;

/// <summary>
/// Version of the downloadable bundles. LoadVersion reads the current version (the text asset
/// Resources/BundleVersion); when it differs from the version saved on this device, IsCleanBundle
/// is set so the loader clears its cache and saves the new version.
/// Localized XML files are also saved under this version (LocalizeArdor).
/// </summary>
public static class CurrentBundleVersion
{
	const string SAVE_KEY = "CurrentBundleVersion";
	const string VERSION_ASSET = "BundleVersion";

	public static int StringVersion = 0;
	public static bool IsCleanBundle = false;

	public static IEnumerator LoadVersion()
	{
		TextAsset asset = Resources.Load(VERSION_ASSET) as TextAsset;
		int version;
		if (asset != null && int.TryParse(asset.text.Trim(), out version))
			StringVersion = version;

		IsCleanBundle = (PlayerPrefs.GetInt(SAVE_KEY, -1) != StringVersion);
		yield break;
	}

	public static void SaveVersion()
	{
		PlayerPrefs.SetInt(SAVE_KEY, StringVersion);
		IsCleanBundle = false;
	}
}

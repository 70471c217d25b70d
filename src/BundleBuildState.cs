using System.Collections.Generic;

/// <summary>
/// Build state of one asset bundle: its version (the cache key with its URL) and the asset files
/// that went into its last build.
/// </summary>
public class BundleBuildState
{
	public string bundleName = string.Empty;
	public int version = 0;
	public List<string> lastBuildDependencies = null;
}

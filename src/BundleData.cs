using System.Collections.Generic;

/// <summary>
/// One asset bundle of the bundle configuration: its name, whether it holds scenes, and the bundle
/// it depends on (its parent; empty for none).
/// </summary>
public class BundleData
{
	public string name = string.Empty;
	public bool sceneBundle = false;
	public string parent = string.Empty;
}

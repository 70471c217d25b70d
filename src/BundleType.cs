/// <summary>
/// Kinds of downloadable asset bundles; NHAssets picks the bundle (and whether it is shared) by kind.
/// </summary>
public enum BundleType
{
	Sound,
	BGM,
	GameData,
	GameString,
	FX,
	Texture,
	Prefab,
	SumAnim,
}

/// <summary>
/// Resource path ids are sparse: 7, 9, then 16–19, so MAX is 20.
/// </summary>
public enum eResourcePath
{
    EQUIPCOSTUMEITEM_ICON_PATH = 7,
    EQUIPITEM_ICON_PATH = 9,
    PLAYMAKER_PATH = 16,
    LOADINGIMG_PATH = 17,
    PACKAGESHOPITEM_PATH = 18,
	UIPARTICLE_PATH = 19,
    MAX,
}

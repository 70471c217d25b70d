/*
 * Holds a reward's type, id and count from SetRewardIcon; ReflashState then attaches the icon
 * package once, shows the icon for that type and id, and shows the count label only when the count
 * is positive.
 */
using UnityEngine;
using ZenriMex;

public class NHGUIItem_RewardCommon  : Item_RewardBase
{
	public UILabel uiLabCount;
	private IconPackage loadedIcon = null;

	private eRewardType eType = eRewardType.None;
	private int id = 0;
	private int count = 0;

	void Awake()
    {
    }

	public override void SetRewardIcon(eRewardType _eType, int _id, int _count = 0, int _level = 0)
	{
		eType = _eType;
		id = _id;
		count = _count;
	}

	public override void ReflashState(bool _onlyBody = true)
	{
		if (null == loadedIcon)
			loadedIcon = NHCommonUtils.AttachIconPackage(gameObject, "icon");

		// If the reward type has no icon type, the method returns early and leaves the icon and
		// count label as they were.
		IconPackage.eIconType type = ConvectFrom(eType);
		if (type == IconPackage.eIconType.InValid)
			return;
		loadedIcon.SetIcon(ConvectFrom(eType), id);

		uiLabCount.text = string.Format("x {0}", count);
		uiLabCount.cachedGameObject.SetActive(0 < count);
	}

	private IconPackage.eIconType ConvectFrom(eRewardType _eType)
	{
		return NHConvert.ToIconType(_eType);
	}
}

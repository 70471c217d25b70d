/*
 * Shows one reward as an icon plus text. SetRewardItem picks an icon prefab kind from the reward
 * type and keeps the current icon instance if the kind is unchanged, or replaces it if not. It
 * then fills the icon through Item_RewardBase and stores the reward's name and description from
 * LoadedTextInfo. Icon prefabs are loaded into a static cache shared by every package.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

/// <summary>
/// 보상 아이콘 패키지 (eResourceFile.REWARDITEM_PACKAGE 프리팹).
/// 보상 종류에 맞는 보상 아이콘 프리팹(소환수, 장비, 그 밖의 보상)을 붙여 Item_RewardBase 로 그리고,
/// 보상의 이름/설명을 가진다.
/// </summary>
public class RewardItemPackage : MonoBehaviour
{
	[Tooltip("아이콘이 붙을 위치. 비어 있으면 자신에게 붙인다.")]
	public GameObject uiGoIconAnchor;

	/// <summary>
	/// 보상 아이콘 프리팹은 종류마다 한 번 읽어 둔다. 읽기에 실패하면 다음에 다시 읽는다.
	/// </summary>
	static Dictionary<eResourceFile, GameObject> pfRewardIcons = new Dictionary<eResourceFile, GameObject>();

	/// <summary>
	/// Kind of the icon now attached; it only means something while loadedIcon is non-null, because
	/// both are set together after a successful load.
	/// </summary>
	private eResourceFile loadedResource;
	private Item_RewardBase loadedIcon = null;

	public string rwdItemName { get; private set; }
	public string rwdItemDesc { get; private set; }

	public void SetRewardItem(eRewardType _type, int _id, int _count)
	{
		eResourceFile resource = GetIconResource(_type);
		// Rewards map to three prefab kinds: summons, equip/item, and everything else. Going from
		// Gold to Mana keeps the same icon and just resets it. Going from Summons to Equip
		// destroys the old icon and attaches a fresh one.
		if (loadedIcon != null && loadedResource != resource)
		{
			NGUITools.Destroy(loadedIcon.gameObject);
			loadedIcon = null;
		}

		if (loadedIcon == null)
		{
			GameObject pfIcon = LoadIconPrefab(resource);
			if (pfIcon != null)
			{
				GameObject go = NGUITools.AddChild(uiGoIconAnchor != null ? uiGoIconAnchor : gameObject, pfIcon);
				loadedIcon = go.GetComponent<Item_RewardBase>();
				loadedResource = resource;
			}
		}

		// If the prefab failed to load, no icon is drawn, but the name and description below are
		// still updated.
		if (loadedIcon != null)
		{
			loadedIcon.SetRewardIcon(_type, _id, _count);
			loadedIcon.ReflashState();
		}

		string strName;
		string strDesc;
		LoadedTextInfo(out strName, out strDesc, _type, _id);
		rwdItemName = strName;
		rwdItemDesc = strDesc;
	}

	/// <summary>
	/// 보상 종류/ID의 이름과 설명. 모르는 종류는 빈 문자열.
	/// </summary>
	public static void LoadedTextInfo(out string _name, out string _desc, eRewardType _type, int _id)
	{
		_name = string.Empty;
		_desc = string.Empty;

		// Equip and Item share the item table. The four currencies get only a name, so their
		// description stays empty, and an ID missing from its table leaves both empty.
		if (_type == eRewardType.Summons)
		{
			DataSummons data = TableData<TableSummons, DataSummons>.Instance.Find(_id);
			if (data != null)
			{
				_name = data.GetStrName();
				_desc = data.GetStrDesc();
			}
		}
		else if (_type == eRewardType.Equip || _type == eRewardType.Item)
		{
			DataItem data = TableData<TableItem, DataItem>.Instance.Find(_id);
			if (data != null)
			{
				_name = data.GetStrName();
				_desc = data.GetStrDesc();
			}
		}
		else if (_type == eRewardType.Gold)
			_name = TextLoader.Get(eCommon.GOLD);
		else if (_type == eRewardType.Mana)
			_name = TextLoader.Get(eCommon.MANA);
		else if (_type == eRewardType.Cash)
			_name = TextLoader.Get(eCommon.CASH);
		else if (_type == eRewardType.Ticket)
			_name = TextLoader.Get(eCommon.TICKET);
	}

	static eResourceFile GetIconResource(eRewardType _type)
	{
		if (_type == eRewardType.Summons)
			return eResourceFile.ITEM_REWARD_SUMMON;
		if (_type == eRewardType.Equip || _type == eRewardType.Item)
			return eResourceFile.ITEM_REWARD_EQUIP;
		return eResourceFile.ITEM_REWARD_COMMON;
	}

	static GameObject LoadIconPrefab(eResourceFile resource)
	{
		GameObject pfIcon;
		// A stored null from an earlier failed load fails the second test and falls through to a
		// new load, so failures are retried on each call. Each result, null or not, then
		// overwrites the cache entry.
		if (pfRewardIcons.TryGetValue(resource, out pfIcon) && pfIcon != null)
			return pfIcon;

		string path = TableData<TableResourceFile, DataResourceFile>.Instance.GetFileByID(resource);
		pfIcon = NHAssets.Load<GameObject>(path);
		pfRewardIcons[resource] = pfIcon;
		return pfIcon;
	}
}

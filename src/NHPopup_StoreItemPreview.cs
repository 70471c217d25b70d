/*
 * Package preview popup. It sets the package name, then empties every slot under the main and
 * bonus containers. For each basic and bonus item ID, it looks up the reward table entry and
 * places a reward icon in the slot with the same index. Items at an index with no matching slot
 * are not shown.
 */
using UnityEngine;

public class NHPopup_StoreItemPreview : NHGUIPopup<NHPopup_StoreItemPreview>
{
	public UILabel uiLabelPackageName;
	public GameObject goContainerMainItemList;
	public GameObject goContainerBonusItemList;

	void ShowWindow(string packageName, ZenriMex.BMarketItem[] goodsProtoIDs, ZenriMex.BMarketItem[] bonusProtoIDs)
	{
		uiLabelPackageName.text = packageName;

		Transform dup1 = goContainerMainItemList.transform;
		Transform dup2 = goContainerBonusItemList.transform;

		Transform dup3 = null;
		DataGMS_RWD rwd = null;

		// Each slot is cleared first, so icons from a previously previewed package never remain in
		// unused slots.
		for (int i = 0, iMax = dup1.childCount; i < iMax; ++i)
			NHCommonUtils.RemoveAllChildren(dup1.GetChild(i), 0);
		for (int i = 0, iMax = dup2.childCount; i < iMax; ++i)
			NHCommonUtils.RemoveAllChildren(dup2.GetChild(i), 0);

		if (goodsProtoIDs != null && goodsProtoIDs.Length > 0)
		{
			for (int i = 0, iMax = goodsProtoIDs.Length; i < iMax; ++i)
			{
				rwd = TableData<TableGMS_RWD, DataGMS_RWD>.Instance.Find(goodsProtoIDs[i].no);
				// IDs missing from the reward table are skipped, and their slot is left empty.
				if (rwd == null) continue;

				// Item i goes into slot i only. For example, with six goods and four slots, goods
				// 4 and 5 are not displayed.
				if (i < dup1.childCount)
				{
					dup3 = dup1.GetChild(i);
					NHCommonUtils.RemoveAllChildren(dup3, 0);
					RewardItemPackage item = NHCommonUtils.AttachRewardItemPackage(dup3.gameObject, "icon");
					// A fresh icon is attached and filled from the table entry's three reward
					// fields, passed as type, ID and count.
					item.SetRewardItem(rwd.GMS_RWD_Type, rwd.GMS_ID_VL, rwd.GMS_VL);
				}
			}
		}

		if (bonusProtoIDs != null && bonusProtoIDs.Length > 0)
		{
			for (int i = 0, iMax = bonusProtoIDs.Length; i < iMax; ++i)
			{
				rwd = TableData<TableGMS_RWD, DataGMS_RWD>.Instance.Find(bonusProtoIDs[i].no);
				if (rwd == null) continue;

				// The bonus items follow the same index-to-slot rule in the bonus container.
				if (i < dup2.childCount)
				{
					dup3 = dup2.GetChild(i);
					NHCommonUtils.RemoveAllChildren(dup3, 0);
					RewardItemPackage item = NHCommonUtils.AttachRewardItemPackage(dup3.gameObject, "icon");
					item.SetRewardItem(rwd.GMS_RWD_Type, rwd.GMS_ID_VL, rwd.GMS_VL);
				}
			}
		}
	}
}

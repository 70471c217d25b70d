/*
 * Extends the package row with extra rewards. After the base fills the main slots, item entries
 * from index 3 onward are drawn into the children of uiGoEtcItem. The grid is then told to
 * reposition.
 */
using System;
using System.Collections.Generic;
using ZenriMex;
using UnityEngine;
using Random = UnityEngine.Random;

public class NHGUIItem_StoreMonthPackage : NHGUIItem_StorePackage
{
	public GameObject uiGoEtcItem;
	public UIGrid uiGrid;

	private	List<RewardItemPackage> loadedRewardItem = null;

	public override void SetData(PackageShopGood good)
	{
		// base.SetData stores good and fills the main slots. With 3 or fewer entries, the method
		// returns right after this and leaves the extra slots as they were.
		base.SetData(good);

		// 제외품목이 3개 이하면...
		if( good.iteminfos.Length <= 3 )
			return;

		// 이건 고정 리소스가 아니다... ㄱ-
		Transform iteratorGoEtc = uiGoEtcItem.transform;
		Transform childOfGoEtc = null;
		DataGMS_RWD refGMSRWD = null;

		// The icon list is sized to the child count once, filled with nulls. Icons built earlier
		// are hidden before each redraw.
		if( null == loadedRewardItem && 0 < iteratorGoEtc.childCount )
		{
			loadedRewardItem = new List<RewardItemPackage>();
			for( int i = 0, imax = iteratorGoEtc.childCount; i < imax; ++i )
			{
				loadedRewardItem.Add( null );
			}
		}
		
		loadedRewardItem.ForEach(
			delegate( RewardItemPackage x ) {
				if( x != null ) { x.gameObject.SetActive( false ); }
			}
		);

		DataEvent_PackageList[] refListItem = TableData<TableEvent_PackageList, DataEvent_PackageList>.Instance.FindByListID(TableData<TableEvent_Package,DataEvent_Package>.Instance.Find((ePackType)good.PackType, good.PackNo).ListID);

		for( int i = 0, imax = iteratorGoEtc.childCount; i < imax; ++i )
		{
			childOfGoEtc = iteratorGoEtc.GetChild( i );
			if( null == childOfGoEtc )
				continue;

			UILabel uiLabGMSItem = childOfGoEtc.GetComponentInChildren<UILabel>();
			if( uiLabGMSItem != null )
			{
				uiLabGMSItem.text = string.Empty;
			}

			RewardItemPackage icon = loadedRewardItem[i];

			// Child i shows entry i + 3. With 5 entries, child 0 gets entry 3, child 1 gets entry
			// 4, and the rest are hidden; an entry with no 0 also hides its slot.
			if( this.good.iteminfos.Length > i + 3 )
			{
				if (good.iteminfos[i + 3].no == 0)
				{
					childOfGoEtc.gameObject.SetActive( false );
					continue;
				}
				else
				{
					childOfGoEtc.gameObject.SetActive( true );
				}
				refGMSRWD = TableData<TableGMS_RWD, DataGMS_RWD>.Instance.Find( good.iteminfos[i + 3].no );
				if (refGMSRWD != null)
				{
					// The count comes from the package list at the same index, or is 1 when that
					// list is shorter.
					if (refListItem.Length > i + 3)
					{
						CommFunc.MakeGmsRWDListPackageItem(childOfGoEtc.gameObject, ref icon, refGMSRWD.GMS_ID, refListItem[i + 3].Count);
					}
					else
					{
						CommFunc.MakeGmsRWDListPackageItem(childOfGoEtc.gameObject, ref icon, refGMSRWD.GMS_ID, 1);
					}
					// A quantity label appears only for summons rewards whose SpecialType is not
					// None.
					if( uiLabGMSItem != null && refGMSRWD.GMS_RWD_Type == eRewardType.Summons )
					{
						DataSummons dataMercenary = TableData<TableSummons, DataSummons>.Instance.Find(refGMSRWD.GMS_ID_VL);
						if( dataMercenary != null && dataMercenary.SpecialType != eSpecialType.None )
						{
							uiLabGMSItem.text = NHCommonUtils.Fmt("X{0}", refGMSRWD.GMS_VL);
						}
					}
				}
			}
			else
			{
				childOfGoEtc.gameObject.SetActive( false );
			}
		}

		// Repositioning makes the grid lay out again the slots shown or hidden above.
		uiGrid.repositionNow = true;
	}

}

/*
 * Base row for package store goods. SetData keeps the good and draws each package item into a
 * child slot of uiGoItem with its icon and name. It also fills the sale limit, remaining
 * purchases, remaining days and localized price labels. The purchase button wired in Awake reads
 * the stored good, so SetData must run before any click. With BuyCount 0, the button shows a
 * notice instead of buying.
 */
using System.Collections.Generic;
using ZenriMex;
using UnityEngine;
using Random = UnityEngine.Random;

public class NHGUIItem_StorePackage : MonoBehaviour
{
	public UILabel uiLabTitle;
	public UILabel uiLabSaleCountInfo;
	public UILabel uiLabSaleCount;
	public UILabel uiLabSaleTime;
	public UILabel uiLabPrice;
	public UIButton uiBtnPurchase;
	
	public GameObject uiGoItem;

    /// <summary>
    /// This is protected so subclasses can read the item list after base.SetData.
    /// </summary>
    protected PackageShopGood good;

	private List<RewardItemPackage> loadedRewardItem = null;

    protected void Awake()
	{
		NHCommonUtils.SetEventHandler(
			NHCommonUtils.Safe(uiBtnPurchase).onClick, delegate () {
                if( good.BuyCount == 0)
                {
                    NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.UI_LIMITSTORE_NODATA));
                    return;
                }
                NHHiveAPI.Inapp.Purchase(good.PID);
            }
		);
	}

	public virtual void SetData( PackageShopGood good )
	{
        this.good = good;

		if( uiGoItem != null )
		{
			// 이건 고정 리소스가 아니다... ㄱ-
			Transform iteratorGoItem = uiGoItem.transform;
			Transform childOfGoItem = null;
			DataGMS_RWD refGMSRWD = null;

			// The icon list is sized to the child count the first time only, filled with nulls.
			// Icons built earlier are hidden before each redraw.
			if( null == loadedRewardItem && 0 < iteratorGoItem.childCount )
			{
				loadedRewardItem = new List<RewardItemPackage>();
				for( int i = 0, imax = iteratorGoItem.childCount; i < imax; ++i )
				{
					loadedRewardItem.Add( null );
				}
			}
			
			loadedRewardItem.ForEach(
				delegate( RewardItemPackage x ) {
					if( x != null ) { x.gameObject.SetActive( false ); }
				}
			);

			// The count list is found through the package's ListID, which is looked up by PackType
			// and PackNo.
			DataEvent_PackageList[] refListItem = TableData<TableEvent_PackageList, DataEvent_PackageList>.Instance.FindByListID(TableData<TableEvent_Package,DataEvent_Package>.Instance.Find((ePackType)good.PackType, good.PackNo).ListID);

			for( int i = 0, imax = iteratorGoItem.childCount; i < imax; ++i )
			{
				childOfGoItem = iteratorGoItem.GetChild( i );
				if( null == childOfGoItem )
					continue;

				UILabel uiLabPackageItem = childOfGoItem.GetComponentInChildren<UILabel>();
				if( uiLabPackageItem != null )
				{
					uiLabPackageItem.text = string.Empty;
				}

				// The slot's icon is read from the list by index and passed by ref to the builder.
				RewardItemPackage icon = loadedRewardItem[i];

				// Slots past the end of iteminfos, and entries with no 0, get no new icon or name;
				// only their label is cleared.
				if( this.good.iteminfos.Length > i )
				{
					if (good.iteminfos[i].no == 0)
					{
                        continue;
                    }
                    refGMSRWD = TableData<TableGMS_RWD, DataGMS_RWD>.Instance.Find(good.iteminfos[i].no);
					if (refGMSRWD != null)
					{
						// The count uses the package list entry at the same index, or is 1 when
						// that list is shorter.
						if (refListItem.Length > i)
						{
							CommFunc.MakeGmsRWDListPackageItem(childOfGoItem.gameObject, ref icon, refGMSRWD.GMS_ID, refListItem[i].Count);
						}
						else
						{
							CommFunc.MakeGmsRWDListPackageItem(childOfGoItem.gameObject, ref icon, refGMSRWD.GMS_ID, 1);
						}
						if (uiLabPackageItem != null)
						{
							string strName;
							string strDescription;
							RewardItemPackage.LoadedTextInfo(out strName, out strDescription,
															 refGMSRWD.GMS_RWD_Type,
															 refGMSRWD.GMS_ID_VL);
							uiLabPackageItem.text = strName;
						}
					}
				}
			}
		}

		//
		// Label
		//
		if( uiLabSaleCountInfo != null )
		{
            uiLabSaleCountInfo.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.SHOP_PACKAGE_LIMITMONTH), good.SellLimit);
		}
        
        //구매가능 횟수
		if( uiLabSaleCount != null )
		{
			NHCommonUtils.Safe(uiLabSaleCount).text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.UI_LIMITSTORE_COUNTDECO), good.BuyCount);
		}

		if( this.good.EndDateTick != 0 ) // 시간제한이 있는것만 출력
		{
			// Remaining days are TotalDays cut toward zero, so 2.9 days shows 2. EndDateTick 0
			// means there is no time limit, and the label is cleared.
			System.TimeSpan timeSpan = new System.TimeSpan( good.EndDateTick - ZenriMex.ServerTime.Now.Ticks );
			int day = (int) timeSpan.TotalDays;

			if( uiLabSaleTime != null )
            {
                NHCommonUtils.Safe(uiLabSaleTime).text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.UI_PACKSTORE_LIMIT_TIME), day);
            }
		}
		else
		{
			if( uiLabSaleTime != null )
			{
				uiLabSaleTime.text = string.Empty;
			}
		}

		string strPrice = string.Empty;
		string strCurrency = string.Empty;

		VCInfo info = VCMgr.Instance.GetInfo( good.PID );
		if (info != null)
		{
			float price = info.m_Price;

			// 정수인지 판단.
			bool isInteger = ((price - Mathf.FloorToInt(price)) == 0);

			if (isInteger)
			{
				strPrice = price.ToString("N0");
			}
			else
			{
				strPrice = price.ToString("N2");

			}
			// For KR or KRW, a tenth is added and grouping is dropped, so 1000 shows as KRW1100.
			// With no VCInfo, the price label ends up empty.
			if (info.m_CurrencyCode == "KR" || info.m_CurrencyCode == "KRW" )
			{
				float tax = price / 10.0f;
				price += tax;

				strPrice = string.Format("{0:F0}", price);
			}

			strCurrency = info.m_CurrencyCode;
		}
		if (uiLabPrice != null )
		{
			uiLabPrice.text = NHCommonUtils.Fmt("{0}{1}", strCurrency, strPrice);
		}
	}
}

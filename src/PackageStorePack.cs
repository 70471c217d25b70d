/*
 * Combined package row used by the scroll view: PackType 1 fills up to six icons, and any other
 * type adds the sell-limit text and fills one icon per GoodProtoID entry. The price is formatted
 * from VCInfo, and the currency code is shown beside it. OnClickPurchase records the pack's PackNo
 * in cStoreManager and starts the purchase. The remaining count is lowered separately in
 * OnChangeBuyCount, which the scroll view calls for the row whose PackNo matches.
 */
using UnityEngine;

public class PackageStorePack : MonoBehaviour
{
	/// <summary>
	/// The six-slot limit applies to PackType 1 only; other types have no cap here, so their icon
	/// arrays need one element per ID.
	/// </summary>
	public static readonly int MaxSpecialPackItemCount = 6;
	public static readonly int MaxPackItemCount = 4;
	public static readonly int MaxBonusPackItemCount = 3;

	public UILabel ulCountDeco;
	public UILabel[] ulIcon;
	public UISprite[] usIcon;
	public UILabel ulTime;
	public UILabel ulCount;
	public UILabel ulPrice;
	public UILabel ulTitle;
	public UILabel usMoneyMark;
	
	private CommonPopUp.PopupSet popUpSet = new CommonPopUp.PopupSet();

	/// <summary>
	/// My package shop good.
	/// 상점 패키지정보
	/// </summary>
	/// <value>The m my package shop good.</value>
	public ZenriMex.PackageShopGood m_MyPackageShopGood{get; set;}

	/// <summary>
	/// Awake this instance.
	/// 초기화
	/// </summary>
	void Awake()
	{
	}

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="item">Item.</param>
	public void SetData(ZenriMex.PackageShopGood item)
	{
		m_MyPackageShopGood = item;
		ulTitle.text = string.Empty;
		if(item.PackType == 1)
		{
			for(int i = 0; i < item.GoodProtoID.Length; i++)
			{
				if(i < MaxSpecialPackItemCount) // 6개 보다 작으면 
				{
					SetItemData( usIcon[i], ulIcon[i], item.GoodProtoID[i]);
				}
			}
		}
		else
		{
			// ulCountDeco is written only for non-special packs, so a special prefab can leave it
			// unassigned.
			ulCountDeco.text = string.Format(LocalizeArdor.GetUIString("UI_LIMITSTORE_COUNTDECO", "UI_ST"), 
			                                 item.SellLimit.ToString()).Replace("\\n",System.Environment.NewLine);
		
			for(int i = 0; i < item.GoodProtoID.Length; i++)
			{
				if(i < MaxPackItemCount && i >= 0) // 슬롯이 4개 이하
				{
					SetItemData( usIcon[i], ulIcon[i], item.GoodProtoID[i]);
				}
				else // 슬롯이 4개 이상
				{
					SetItemData( usIcon[i], ulIcon[i], item.GoodProtoID[i]);
				}
			}
		}
		ulTime.text = string.Format(LocalizeArdor.GetUIString("UI_PACKSTORE_LIMIT_TIME", "UI_ST"),
		                            string.Format("{0:MM/dd}", new System.DateTime(item.EndDateTick)));
		ulCount.text = item.BuyCount.ToString();

		string priceTxt = string.Empty;
		string payType = string.Empty;
		ZenriMex.VCInfo vcInfo = ZenriMex.VCMgr.Instance.GetInfo(item.PID);

		if(vcInfo != null)
		{
			float price = vcInfo.m_Price;
			// True for whole prices: 1200 shows "1,200" and 4.99 shows "4.99"; KR or KRW then adds
			// a tenth and drops the separators, so 1000 shows "1100".
			bool isFloat = (price - Mathf.FloorToInt(price) == 0) ? true : false;
			if(isFloat)
			{
				priceTxt = price.ToString("N0"); // 숫자에 콤마(,) 표시
			}
			else
			{
				priceTxt = price.ToString("N2"); // 숫자에 콤마(,) 표시
			}
			if(vcInfo.m_CurrencyCode == "KR" || vcInfo.m_CurrencyCode == "KRW")
			{
				float vatPercen = price / 10f;
				price = price + vatPercen;
				priceTxt = string.Format("{0:F0}",price);
			}

			// Stays empty when no VCInfo exists, so both the price and the currency labels go
			// blank.
			payType = vcInfo.m_CurrencyCode;
		}
		ulPrice.text = priceTxt; 
		ulTitle.text = item.Pack_NM;
		usMoneyMark.text = payType;
	}
	
	/// <summary>
	/// Sets the item data.
	/// 아이템 데이터 셑팅 (아이템 아이콘정보)
	/// </summary>
	/// <param name="itemid">Itemid.</param>
	void SetItemData(UISprite img, UILabel txt, int itemid)
	{
		// A zero ID or a missing widget hides the icon if one is present; a null atlas later keeps
		// the old sprite, though the name label is already set.
		if(itemid == 0 || img == null || txt == null)
		{
			if(img != null)
				NGUITools.SetActive(img.gameObject, false);
			return;
		}
		if(!img.gameObject.activeSelf)
		{
			NGUITools.SetActive(img.gameObject, true);
		}
		txt.text = ProtoData.Event_LStore_Sell.GetEventLStoreSellText (itemid).m_LStore_Item_Name.Replace ("\\n", System.Environment.NewLine);
		
		// Event_LStore_Sell id값으로 서머너, 재료, 소모품 구분해서 각 폴더에 있는 미니 아이콘 이름 가져겨옴
		string sFileName = string.Empty;
		string bIconType = string.Empty;
		string bItemID = string.Empty;

		UIAtlas atlasInfo = null;
		ProtoData.Event_LStore_Sell.EventLStoreSell eventStore = ProtoData.Event_LStore_Sell.GetEventLStoreSell (itemid);
		
		string spriteFile = string.Empty;
		CommFunc.SummonItemEtcNGUIDataInfo (eventStore.m_LStore_RWD_Type, eventStore.m_ID_VL, out sFileName, out bIconType, out bItemID,out atlasInfo, out spriteFile);
		
		if(atlasInfo == null)
			return;

		img.atlas = atlasInfo;
		img.spriteName = sFileName;
	}
	
	/// <summary>
	/// Raises the click event.
	/// 패키지 구매 클릭시
	/// </summary>
	public void OnClickPurchase()
	{
		popUpSet.NullSet ();
		popUpSet.TitleText = LocalizeArdor.GetUIString("UI_PACKAGE_PURCHASE_ITEM_TITLE", "UI_ST");

		string resultText = string.Empty;
		int buyCount = System.Convert.ToInt32(ulCount.text);
		if(buyCount > 0)
		{
			//실제 구매 로직
			C2SModule.Parameter param = new C2SModule.Parameter();
			param["pid"] = m_MyPackageShopGood.PID;
			// Stored before the purchase call so that ChangePackagePackBuyCount can find this row
			// by PackNo; it is set even if the call then fails.
			cStoreManager.Instance.PackagePerchaseID = m_MyPackageShopGood.PackNo;
			C2SModule.Error error;
			if(!C2SModule.Inapp.Purchase(param, out error))
			{
				// 결제 실패
				HiveModuleDelegate.Log("vc " + error);
				popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
				resultText = LocalizeArdor.GetUIString("UI_PACKAGE_PURCHASE_FAIL", "UI_ST");
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, resultText.Replace ("\\n","\n"));				
			}
		}
		else
		{
			popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
			resultText = LocalizeArdor.GetUIString("UI_LIMITSTORE_NODATA", "UI_ST");
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, resultText.Replace ("\\n","\n"));
		}
	}

	/// <summary>
	/// On increment count.
	/// 구매후 아이템 갯수 수정
	/// </summary>
	public void OnChangeBuyCount()
	{
		// Reads the count from the label, and zero or less changes nothing. Otherwise the count
		// drops by one, for example from 3 to 2, and the copied good is written back and stored in
		// cStoreManager.
		int buyCount = System.Convert.ToInt32(ulCount.text);
		if(buyCount > 0)
		{
			buyCount --;
			ZenriMex.PackageShopGood shopGood = m_MyPackageShopGood;
			shopGood.BuyCount = System.Convert.ToByte(buyCount);;
			m_MyPackageShopGood = shopGood;
			ulCount.text = buyCount.ToString();
			
			cStoreManager.Instance.SetDicPackShopGood(m_MyPackageShopGood);
		}
	}

}

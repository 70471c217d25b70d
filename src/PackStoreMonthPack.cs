/*
 * Fills one monthly-package row from a PackageShopGood and handles its purchase button. SetData
 * stores the good and writes the limit text, item icons, end date, remaining count and a price
 * looked up by PID. OnClickPurchase later reads the remaining count back from the ulCount label,
 * so SetData must run before any click. A successful purchase lowers the count by one and hands
 * the changed good to cStoreManager.
 */
using UnityEngine;



/// <summary>
/// MonthPackageItem.
/// 월간패키지 리스트 Item
/// </summary>
public class PackStoreMonthPack : MonoBehaviour 
{
	/// <summary>
	/// SetData calls SetItemData with usIcon[i] and ulIcon[i] for every entry of GoodProtoID, so
	/// both arrays need at least as many elements as the good has IDs.
	/// </summary>
	public static readonly int MaxPackItemCount = 4;
	public static readonly int MaxBonusPackItemCount = 3;
	public UILabel ulCountDeco;
	public UILabel[] ulIcon;				// 패키지내에 들어있는 아이템 아이콘 이름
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
		// SellLimit fills the first placeholder of the localized template, and literal backslash-n
		// pairs from the string table become real line breaks.
		ulCountDeco.text = string.Format(LocalizeArdor.GetUIString("UI_LIMITSTORE_COUNTDECO", "UI_ST"), 
		                                 item.SellLimit.ToString()).Replace("\\n",System.Environment.NewLine);
		ulTitle.text = string.Empty;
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
		// EndDateTick is read as DateTime ticks and only month and day are shown, so March 5 shows
		// as 03/05.
		ulTime.text = string.Format(LocalizeArdor.GetUIString("UI_PACKSTORE_LIMIT_TIME", "UI_ST"),
		                            string.Format("{0:MM/dd}", new System.DateTime(item.EndDateTick)));
		ulCount.text = item.BuyCount.ToString();

		string priceTxt = string.Empty;
		ZenriMex.VCInfo vcInfo = ZenriMex.VCMgr.Instance.GetInfo(item.PID);
		if(vcInfo != null)
		{
			float price = vcInfo.m_Price;
			// The flag is true when the price has no fractional part: 1200 takes N0 and shows
			// "1,200", while 4.99 takes N2 and shows "4.99".
			bool isFloat = (price - Mathf.FloorToInt(price) == 0) ? true : false;
			if(isFloat)
			{
				priceTxt = price.ToString("N0"); // 숫자에 콤마(,) 표시
			}
			else
			{
				priceTxt = price.ToString("N2"); // 숫자에 콤마(,) 표시
			}
			// For KR or KRW the text is replaced: a tenth of the price is added and printed with
			// no decimals or separators, so 1000 becomes 1100 and shows "1100".
			if(vcInfo.m_CurrencyCode == "KR" || vcInfo.m_CurrencyCode == "KRW")
			{
				float vatPercen = price / 10f;
				price = price + vatPercen;
				priceTxt = string.Format("{0:F0}",price);
			}
		}
		ulPrice.text = priceTxt; 
		ulTitle.text = item.Pack_NM;
		usMoneyMark.text = CommFunc.CurrencyMark();
	}

	/// <summary>
	/// Sets the item data.
	/// 아이템 데이터 셑팅 (아이템 아이콘정보)
	/// </summary>
	/// <param name="itemid">Itemid.</param>
	void SetItemData(UISprite img, UILabel txt, int itemid)
	{
		// A zero ID or a missing widget hides the icon, if there is one, and leaves the label
		// untouched.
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

		txt.text = ProtoData.Event_LStore_Sell.GetEventLStoreSellText(itemid).m_LStore_Item_Name.Replace ("\\n", System.Environment.NewLine);


		// Event_LStore_Sell id값으로 서머너, 재료, 소모품 구분해서 각 폴더에 있는 미니 아이콘 이름 가져겨옴
		string sFileName = string.Empty;
		string bIconType = string.Empty;
		string bItemID = string.Empty;
		UIAtlas atlasInfo = new UIAtlas ();
		ProtoData.Event_LStore_Sell.EventLStoreSell eventStore = ProtoData.Event_LStore_Sell.GetEventLStoreSell (itemid);
		string spriteFile = string.Empty;
		// Sprite name and atlas come from the reward type and value of the Event_LStore_Sell row;
		// a null atlas leaves the sprite unchanged, though the label already holds the new name.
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
		// The remaining count comes from the label text, not from m_MyPackageShopGood, so the two
		// must be kept in step.
		int buyCount = System.Convert.ToInt32(ulCount.text);
		if(buyCount > 0)
		{
			//실제 구매 로직
			C2SModule.Parameter param = new C2SModule.Parameter();
			param["pid"] = m_MyPackageShopGood.PID;
			C2SModule.Error error;
			if(!C2SModule.Inapp.Purchase(param, out error))
			{
				// 결제 실패
				HiveModuleDelegate.Log("vc " + error);
				popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
				resultText = LocalizeArdor.GetUIString("UI_PACKAGE_PURCHASE_FAIL", "UI_ST");
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, resultText.Replace ("\\n","\n"));				
			}
			else
			{
				// Reached only when buyCount is above zero, so the result is 0 or more and fits
				// ToByte; the good is copied out, changed and assigned back before cStoreManager
				// receives it.
				buyCount --;
				ZenriMex.PackageShopGood shopGood = m_MyPackageShopGood;
				shopGood.BuyCount = System.Convert.ToByte(buyCount);;
				m_MyPackageShopGood = shopGood;
				ulCount.text = buyCount.ToString();
				
				cStoreManager.Instance.SetDicPackShopGood(m_MyPackageShopGood);
			}
		}
		else
		{
			popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
			resultText = LocalizeArdor.GetUIString("UI_LIMITSTORE_NODATA", "UI_ST");
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, resultText.Replace ("\\n","\n"));
		}
	}
}

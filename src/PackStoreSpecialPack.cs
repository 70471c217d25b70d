/*
 * Fills one special-package row with up to six item icons, the end date, the remaining count and
 * the store's formatted price, and handles its purchase button. As in the monthly row,
 * OnClickPurchase reads the remaining count back from ulCount, so SetData must run first. A
 * successful purchase lowers the count and passes the good to cStoreManager.
 */
using UnityEngine;

public class PackStoreSpecialPack : MonoBehaviour 
{
	/// <summary>
	/// IDs past the sixth are ignored, so usIcon and ulIcon need six elements.
	/// </summary>
	public static readonly int MaxSpecialPackItemCount = 6;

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
		for(int i = 0; i < item.GoodProtoID.Length; i++)
		{
			if(i < MaxSpecialPackItemCount) // 6개 보다 작으면 
			{
				SetItemData( usIcon[i], ulIcon[i], item.GoodProtoID[i]);
			}
		}
		ulTime.text = string.Format(LocalizeArdor.GetUIString("UI_PACKSTORE_LIMIT_TIME", "UI_ST"),
		                            string.Format("{0:MM/dd}", new System.DateTime(item.EndDateTick)));
		ulCount.text = item.BuyCount.ToString();
		string priceTxt = string.Empty;
		ZenriMex.VCInfo vcInfo = ZenriMex.VCMgr.Instance.GetInfo(item.PID);
		if(vcInfo != null)
		{
			// Uses the store's own formatted string with any leading ₩ signs removed, so the price
			// is shown as given rather than recomputed.
			priceTxt = vcInfo.m_formattedString.TrimStart('₩'); 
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
		// A zero ID returns at once and leaves the slot's icon and label as they were.
		if(itemid == 0)
		{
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
		// a null atlas leaves the sprite unchanged while the label keeps the new name.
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
		// The count comes from the label text that SetData wrote.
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
				// Reached only when buyCount is above zero, so it ends at 0 or more and fits
				// ToByte; the good is copied out, changed and assigned back before it is stored in
				// cStoreManager.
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

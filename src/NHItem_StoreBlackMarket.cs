/*
 * Shows one limited-shop good as a list row. SetData stores the good and its basic and bonus item
 * arrays, then fills the title, days-left, remaining-count and price labels. The purchase button
 * restarts the DoPurchase coroutine, which checks the buy count, asks for confirmation, sends one
 * buy request carrying the good's number, and reports success or failure in a popup. The detail
 * button opens a preview popup with the name and item arrays that SetData stored. SetData has to
 * run before either button is used, because both handlers read the fields it sets.
 */
using System;
using System.Collections;
using UnityEngine;

public class NHItem_StoreBlackMarket : MonoBehaviour
{
	#region Fields

	public UILabel uiLabelTitle;
	public UILabel uiLabelPrice;
	public UILabel uiLabelRemainTime;
	public UILabel uiLabelRemainCount;

	public UIButton uiButtonPurchase;
	public UIButton uiButtonDetail;

	ZenriMex.BMarketItem[] goodProtoIDs;
	ZenriMex.BMarketItem[] bonusProtoIDs;
	string packageName;
	ZenriMex.LimitedShopGood good;

	#endregion

	#region public Method

	private void Awake()
	{
		NHCommonUtils.SetEventHandler(NHCommonUtils.Safe(uiButtonPurchase).onClick, delegate()
		{
			// Stopping any running DoPurchase before starting a new one means repeated presses
			// never run two purchase flows side by side. Stopping by name works here because the
			// coroutine is also started by name.
			StopCoroutine("DoPurchase");
			StartCoroutine("DoPurchase");
		});

		NHCommonUtils.SetEventHandler(NHCommonUtils.Safe(uiButtonDetail).onClick, delegate()
		{
			NHGUIPopup<NHPopup_StoreItemPreview>.Show(packageName, goodProtoIDs, bonusProtoIDs);
		});
	}


	#endregion

	#region private Method

	/// <summary>
	/// Returns the first name whose language matches the current selection. Otherwise it returns
	/// the first entry, or an empty string when Names is null or empty. For example, with Names
	/// [ko, en], a selection of en gives the en name, while a selection of fr falls back to the ko
	/// name.
	/// </summary>
	private string GetLimitedShopGoodName(ZenriMex.LimitedShopGood item)
	{
		if (item.Names != null)
		{
			ZenriMex.eLanguage langType = NHCommonUtils.LanguageSelectionType;
			for (int i = 0, iMax = item.Names.Length; i < iMax; ++i)
			{
				if (item.Names[i].lang == langType) return item.Names[i].Name;
			}
		}

		return (item.Names == null || item.Names.Length <= 0) ? string.Empty : item.Names[0].Name;
	}
	#endregion

	#region public Method

	public void SetData(ZenriMex.LimitedShopGood item)
	{
		// 데이터 할당
		good = item;
		goodProtoIDs = item.BasicItems;
		bonusProtoIDs = item.BonusItems;
		packageName = GetLimitedShopGoodName(item);

		// 표현
		NHCommonUtils.Safe(uiLabelTitle).text = GetLimitedShopGoodName(item);

		// Subtracts server time from the shop end time. The cast to int truncates, so 2 days 20
		// hours shows 2, anything under a day shows 0, and a past end time shows zero or a
		// negative number.
		TimeSpan diff = cStoreManager.Instance.LimitStoreEndTime - ZenriMex.ServerTime.Now;
		NHCommonUtils.Safe(uiLabelRemainTime).text = string.Format(TextLoader.Get(eCommon.UI_PACKSTORE_LIMIT_TIME), (int)diff.TotalDays);
		NHCommonUtils.Safe(uiLabelRemainCount).text = string.Format(TextLoader.Get(eCommon.UI_LIMITSTORE_COUNTDECO), item.RemainCount.ToString());
		NHCommonUtils.Safe(uiLabelPrice).text = NHCommonUtils.ToStringCurrency(item.NormalPrice);

		// 구매가능 여부에 따른 버튼 비발성화
		NHCommonUtils.Safe(uiButtonPurchase).isEnabled = (item.RemainCount == 0) ? false : true;
	}

	#endregion

	#region private Method

	private IEnumerator DoPurchase()
	{
		// 횟수 확인
		if (good.BuyCount == 0)
		{
			// A BuyCount of zero ends the flow with a message before any confirmation or server
			// request.
			yield return NHGUIPopup<NHPopup_SimpleMessage>.ShowModal(TextLoader.Get(eCommon.UI_LIMITSTORE_NODATA));
			yield break;
		}

		// 구매 확인
		bool purchase = false;
		yield return NHGUIPopup<NHPopup_YesNo>.Action.ShowModal(TextLoader.Get(eCommon.UI_LIMITSTORE_PURCHASE_ITEM),
			TextLoader.Get(eCommon.UI_LIMITSTORE_PURCHASE_ITEM_TITLE)).OnOK(delegate()
			{
				purchase = true;
			}).YieldObject;
		// purchase becomes true only inside the OK callback, so dismissing the dialog any other
		// way ends the flow without sending a request.
		if (!purchase) yield break;

		// 구매 요청
		bool result = false;
		yield return NHNet.RequestOneToOne<NHAsyncServerCaller.Params_S2C_LShopBuyResult>("C2S_LShopBuy",
			good.No).Invoke(delegate(NHAsyncServerCaller.Params_S2C_LShopBuyResult parameters, ZenriMex.ErrorCode errCode)
			{
				// Success depends only on the error code being None; the response parameters are
				// not read.
				result = (errCode == ZenriMex.ErrorCode.None);
			});

		// 구매 성공/실패
		if (result)
		{
			yield return NHGUIPopup<NHPopup_Confirm>.ShowModal(TextLoader.Get(eCommon.UI_LIMITSTORE_PURCHASE_OK),
				TextLoader.Get(eCommon.UI_LIMITSTORE_PURCHASE_ITEM_TITLE));
		}
		else
		{
			yield return NHGUIPopup<NHPopup_SimpleMessage>.ShowModal(TextLoader.Get(eCommon.UI_PACKAGE_PURCHASE_FAIL));
		}
	}

	#endregion
}

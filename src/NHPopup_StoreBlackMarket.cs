using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Limited-time shop popup. It loads the goods once per session into the static Data cache and
/// lists them.
/// </summary>
public class NHPopup_StoreBlackMarket : NHGUIPopup<NHPopup_StoreBlackMarket>
{
	#region Fields

	public GameObject uiGoItem;
	public UIGrid uiGrid;
	public UIButton uiButtonCancellation;

	#endregion

	#region MonoBehaviour when you uses NHGUIPopup

	/// <summary>
	/// 초기화 한다.
	/// </summary>
	protected void Awake()
	{
		base.Awake();

		// Event Handler 등록
		NHCommonUtils.SetEventHandler(NHCommonUtils.Safe(uiButtonCancellation).onClick, delegate() { NHHiveAPI.ShowPolicy(); });
	}

	/// <summary>
	/// A goods request stopped by the closing leaves the server error popup off; it is turned back on.
	/// </summary>
	void OnDisable()
	{
		ZenriMex.ArdorServer.showServerErrorPopup = true;
	}

	#endregion

	#region Public Methods

	public static IEnumerator UpdateMarketInfo(Action<ZenriMex.ErrorCode> onResult = null)
	{
		bool errorOccur = false;
		ZenriMex.ErrorCode errorCode = ZenriMex.ErrorCode.None;

		// 상품 목록
		if (Data.goodsList == null)
		{
			// The global server error popup is turned off during the fetch so errors appear in
			// this shop's own dialogs. It is turned back on right after, or by OnDisable of the
			// screen running this if hiding it stops the fetch.
			ZenriMex.ArdorServer.showServerErrorPopup = false;
			yield return NHNet.Request("C2S_LShopGoods").OnReceived(
				delegate(ZenriMex.S2CMethodPacketID SRFCID, object parameters)
				{
					if (NHNet.PacketIDFilter("C2S_LShopGoods", SRFCID))
					{
						if (Data.goodsList == null) Data.goodsList = new List<ZenriMex.LimitedShopGood>();
						NHAsyncServerCaller.Params_S2C_LShopGoods pkt = (NHAsyncServerCaller.Params_S2C_LShopGoods)parameters;
						for (int i = 0, iMax = pkt.info.Length; i < iMax; ++i)
						{
							// Entries with No 0 are skipped.
							if (pkt.info[i].No == 0) continue;
							Data.goodsList.Add(pkt.info[i]);
						}
						// The goods arrive over several packets; waiting continues until the list
						// count reaches TotalCount. Because skipped entries are not counted, the
						// list may never reach TotalCount.
						return (pkt.TotalCount > Data.goodsList.Count) ? NHNet.eWait.Continue : NHNet.eWait.Stop;
					}
					else if (NHNet.IsErrorPacketID(SRFCID))
					{
						errorOccur = true;
						errorCode = NHNet.lastErrorCodeType;
						Data.goodsList = null;
						return NHNet.eWait.Stop;
					}
					return NHNet.eWait.Continue;
				});
			ZenriMex.ArdorServer.showServerErrorPopup = true;

			// 정렬
			if (!errorOccur) Data.goodsList.Sort(delegate(ZenriMex.LimitedShopGood a, ZenriMex.LimitedShopGood b)
			{
				return (a.OrderNo > b.OrderNo) ? 1 : (a.OrderNo < b.OrderNo) ? -1 : 0;
			});
		}

		// The error code is reported even when the cache is used, and then it is None.
		if (onResult != null) onResult.Invoke(errorCode);
	}

	#endregion

	#region Framework & UI Action

	IEnumerator ShowWindow()
	{
		// 데이터 갱신
		ZenriMex.ErrorCode errorCode = ZenriMex.ErrorCode.None;
		yield return StartCoroutine(UpdateMarketInfo(delegate(ZenriMex.ErrorCode err)
		{
			errorCode = err;
		}));

		// 오류 발생
		if (errorCode == ZenriMex.ErrorCode.ShopisClosed)
		{
			// 상점 닫혔음
			yield return NHGUIPopup<NHPopup_Confirm>.Action.ShowModal(TextLoader.Get(eCommon.SHOP_BLACKMAKET_CLOSEDESC),
				TextLoader.Get(eCommon.SHOP_BLACKMAKET_TITLE)).OnFinished(delegate()
				{
					OnCancel();
				}).YieldObject;
			yield break;
		}
		else if (errorCode != ZenriMex.ErrorCode.None)
		{
			yield return NHGUIPopup<NHPopup_Confirm>.Action.ShowModal(NHCommonUtils.Fmt(TextLoader.Get(eCommon.SHOP_BLACKMAKET_CONNETERRORDESC), errorCode, (short)errorCode),
				TextLoader.Get(eCommon.SHOP_BLACKMAKET_CONNETERRORTITLE)).OnFinished(delegate()
				{
					OnCancel();
				}).YieldObject;
			yield break;
		}

		// UI 갱신 - 목록 초기화
		NHCommonUtils.RemoveAllItems(uiGrid, 0);

		// 상품 없음
		if (Data.goodsList.Count == 0)
		{
			NHGUIPopup<NHPopup_Confirm>.Show(TextLoader.Get(eCommon.SHOP_BLACKMAKET_NOTPACKAGE),
				TextLoader.Get(eCommon.SHOP_BLACKMAKET_TITLE));
			yield break;
		}

		// UI 갱신 - 목록 추가
		for (int i = 0, cnt = Data.goodsList.Count; i < cnt; ++i)
		{
			ZenriMex.LimitedShopGood sgItem = Data.goodsList[i];
			GameObject goChild = NGUITools.AddChild(uiGrid.gameObject, uiGoItem);
			NHItem_StoreBlackMarket bmItem = goChild.GetComponent<NHItem_StoreBlackMarket>();

			// 변경
			bmItem.SetData(sgItem);

			// UI 갱신 요청
			uiGrid.repositionNow = true;
			// One entry is added per frame, with a grid reposition requested each time.
			yield return null;
		}
		uiGrid.Reposition();
	}

	#endregion

	#region Nested Types

	internal static class Data
	{
		public static Dictionary<int, ZenriMex.LimitedShopGood> goodsDict;
		public static List<ZenriMex.LimitedShopGood> goodsList;
	}

	#endregion
}

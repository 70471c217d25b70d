/*
 * Lists package shop goods in a scrollable container. On the first ShowWindow it sends
 * C2S_PShopGoods and caches every returned entry by PackNo, and later opens reuse that cache.
 * RefreshContents then destroys the old rows, clones goItem once per cached entry and repositions
 * the container. Awake chooses the table or the grid as that container and sends the cancellation
 * button to NHHiveAPI.ShowPolicy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

public class NHPopup_StorePackage : NHGUIPopup<NHPopup_StorePackage>
{
	public UIScrollView uiScrollView;
	public UITable		uiTable;
	public UIGrid		uiGrid;
	public GameObject	goItem;

	private Transform	trGrid;

	public UIButton		uiButtonCancellation;

	public enum eStoreType
	{
		Invalid = -1,
		Popup_StorePackage = 0,
		Popup_StoreMonthlyPackage,
		Popup_StoreLimitedPackage,
	}
	public eStoreType storeType = eStoreType.Invalid;
	private Dictionary<int, PackageShopGood> packageShopGoodDict = new Dictionary<int, PackageShopGood>();


	protected override void Awake()
	{
		base.Awake();

		// uiTable wins when both are set, so uiGrid has to be assigned whenever uiTable is null.
		trGrid = (uiTable != null)? uiTable.transform : uiGrid.transform;


		NHCommonUtils.SetEventHandler(
			NHCommonUtils.Safe(uiButtonCancellation).onClick, delegate()
				{
					NHHiveAPI.ShowPolicy();
				}
		);
	}


	IEnumerator ShowWindow()
	{
		
		// リストができていないならサーバにリクエスト
		if(packageShopGoodDict.Count == 0) {
			// The request is made only while the cache is empty, and the cache lives as long as
			// this component.
			yield return NHNet.RequestOneToOne<NHAsyncServerCaller.Params_S2C_PShopGoods>(
				"C2S_PShopGoods")
			.Invoke( (parameters, errCode) => {
				// パッケージ一覧格納
				for(int i = 0; i < parameters.info.Length; i++) {
					// Dictionary.Add throws if two returned entries share a PackNo.
					packageShopGoodDict.Add( parameters.info[i].PackNo, parameters.info[i] );
				}
				
			} );
		}
	
		// ShowWindow waits on this coroutine, so it ends only after the rows are rebuilt.
		yield return StartCoroutine("RefreshContents");
	}


	IEnumerator RefreshContents()
	{
		// 削除
		{
			var Items = trGrid.GetComponentsInChildren<NHGUIItem_StoreMonthPackage>();
			for ( int i = 0, size = Items.Length; i < size; ++i ) {
				NGUITools.Destroy( Items[i].gameObject );
			}
		}

		// リスト表示
	 	foreach(var Item in packageShopGoodDict) {
			// 作成
			var newItem = NGUITools.AddChild( trGrid.gameObject, goItem );
			newItem.GetComponent<NHGUIItem_StoreMonthPackage>().SetData( Item.Value );
		}
		
		// Repositions whichever container Awake picked, using the same null test.
		if(uiTable != null) uiTable.Reposition(); else uiGrid.Reposition();
		yield break;
	}
}

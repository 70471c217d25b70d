/*
 * Shows the monthly packages, caching the server's C2S_PShopGoods reply by PackNo the first time
 * the window opens. The reply is stored only when errCode is ErrorCode.None, and the NHGlobalEvent
 * dirty flag is set in every case. While the popup is enabled, ReflashState is registered and
 * rebuilds the table from every cached entry without filtering.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

public class NHPopup_StorePackageMonthly : NHGUIPopup<NHPopup_StorePackageMonthly>
{
	public UIScrollView uiScroll;
	public UITable		uiTable;
	public UIButton		uiButtonCancellation;

	private Transform	trGrid;

	private Dictionary<int, PackageShopGood> m_packageGoodsDict = new Dictionary<int, PackageShopGood>();

	protected override void Awake() {
		base.Awake();

		// Only uiTable is used here, so it must be assigned.
		trGrid = uiTable.transform;

		NHCommonUtils.SetEventHandler(
			NHCommonUtils.Safe(uiButtonCancellation).onClick, delegate()
			{
				NHHiveAPI.ShowPolicy();
			}
		);
	}

	void OnEnable() {
		NHGlobalEvent.Add( ReflashState );
	}

	void OnDisable() {
		NHGlobalEvent.Remove( ReflashState );
	}

	IEnumerator ShowWindow() 
	{
		// リストができていないならサーバにリクエスト
		if(m_packageGoodsDict.Count == 0) {
			// パッケージリスト取得
			yield return NHNet.RequestOneToOne<NHAsyncServerCaller.Params_S2C_PShopGoods>(
						"C2S_PShopGoods")
			.Invoke((parameters, errCode)=>
				{
					// パッケージ一覧格納
					if (errCode == ErrorCode.None) {
						// Dictionary.Add throws if the reply holds duplicate PackNo values.
						for(int i = 0; i < parameters.info.Length; i++) {
							m_packageGoodsDict.Add( parameters.info[i].PackNo, parameters.info[i] );
						}
					}
					// Set even after an error, so a refresh can still run, drawing whatever the
					// cache holds, possibly nothing.
					NHGlobalEvent.SetDirty( true );
				}
			);
		}else{
			// A filled cache skips the request and marks the flag straight away.
			NHGlobalEvent.SetDirty( true );
		}
	}

	// 表示内容を更新
	void ReflashState( bool onlyboby ) {
		// Each call from the global event restarts the rebuild.
		StartCoroutine("RefreshContents");
	}

	IEnumerator RefreshContents()
	{
		// 削除
		{
			// Removes every old row before adding new ones, so repeated refreshes never stack
			// duplicates.
			var Items = trGrid.GetComponentsInChildren<NHGUIItem_StorePackage>();
			for ( int i = 0, size = Items.Length; i < size; ++i ) {
				NGUITools.Destroy( Items[i].gameObject );
			}
		}

		// リスト表示(通常月間リスト表示)
	 	foreach(PackageShopGood Item in m_packageGoodsDict.Values) {
			// 作成
			var newItem = NGUITools.AddChild( trGrid.gameObject, NHAssets.Load<NGUIResourceCustomFont>(NHMainUIPath.Back.NGUILocalizeFontPackage).Label  );
			
			newItem.GetComponent<NHGUIItem_StorePackage>().SetData( Item );
		}
		
		uiTable.Reposition();
		yield break;
	}
}

/*
 * Shows limited-purchase packages taken from cStoreManager.Instance.DicPackShopGood rather than
 * from the server reply. ShowWindow sends C2S_PShopGoods only while the local dictionary is empty,
 * and in both branches it sets the NHGlobalEvent dirty flag. The rebuild runs from ReflashState, a
 * handler registered with NHGlobalEvent only between OnEnable and OnDisable. RefreshContents
 * clears the rows, refills the dictionary through SetLimitPackageData, adds one row per remaining
 * package and repositions the table.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

public class NHPopup_StorePackageLimit : NHGUIPopup<NHPopup_StorePackageLimit>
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
		// Paired with the Remove in OnDisable, so the handler stays attached only while the popup
		// is enabled.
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
					// Sets the dirty flag whatever errCode is, and the reply itself is not read.
					NHGlobalEvent.SetDirty( true );
				}
			);
		}else{
			// With a filled dictionary no request is made and the flag is set at once.
			NHGlobalEvent.SetDirty( true );
		}
	}

	// 表示内容を更新
	void ReflashState( bool onlyboby ) {
		// Starts the rebuild by name each time the global event calls this handler.
		StartCoroutine("RefreshContents");
	}

	IEnumerator RefreshContents() {
		// 削除
		{
			// Finds old rows by the same component that each new row is given data through.
			var Items = trGrid.GetComponentsInChildren<NHGUIItem_StorePackage>();
			for ( int i = 0, size = Items.Length; i < size; ++i ) {
				NGUITools.Destroy( Items[i].gameObject );
			}
		}

		// パッケージリスト情報を整理
		SetLimitPackageData();
		
		// リスト表示
	 	foreach(var Item in m_packageGoodsDict) {
			// 作成
			var newItem = NGUITools.AddChild( trGrid.gameObject, NHAssets.Load<NGUIResourceCustomFont>(NHMainUIPath.Back.NGUILocalizeFontPackage).Label );
			// The instantiated asset must carry NHGUIItem_StorePackage for this call to find it.
			newItem.GetComponent<NHGUIItem_StorePackage>().SetData( Item.Value );
		}
		
		uiTable.Reposition();
		yield break;
	}

	/// <summary>
	/// 制限系パッケージを集め、
	/// イベント情報に応じて対象外のものを除く
	/// </summary>
	private void SetLimitPackageData()
	{
		// Rebuilt from the store manager on every refresh, so packages are never carried over from
		// an earlier refresh.
		m_packageGoodsDict.Clear();

		// 制限系パッケージリストデータ
		foreach(PackageShopGood packageShopGood in cStoreManager.Instance.DicPackShopGood.Values)
		{
			// Only these five pack types are kept, and every other type is skipped.
			switch((ePackType)packageShopGood.PackType){
				case ePackType.OnceDaily:
				case ePackType.Daily:
				case ePackType.AccountOnce:
				case ePackType.SubDollor:
				case ePackType.Grow:
					m_packageGoodsDict.Add(packageShopGood.PackNo,packageShopGood);
					break;
			}
		}
		

		// Daily系パッケージ情報をイベント情報に応じて抜く
		DataEvent_Package[] dataEventPackages = TableData<TableEvent_Package,DataEvent_Package>.Instance.FindByPackageType(ePackType.OnceDaily);

		// Holds the event entry matched by PID, and it is reset only when a package is marked for
		// removal, so a match can stay set for later goods in the loop.
		DataEvent_Package enablePackage = null;

		// Keys are gathered first because removing from the dictionary while enumerating its
		// Values would throw.
		List<int> disablePackageKeyList = new List<int>();

		foreach(PackageShopGood packageShopGood in m_packageGoodsDict.Values)
		{
			// When several event entries share the PID, the last match in the array wins.
			for(int i = 0, iMax = dataEventPackages.Length; i < iMax; ++i)
			{
				// パッケージID照合
				string tempID = string.Empty;
				tempID = dataEventPackages[i].Pack_PID;
				if(tempID == packageShopGood.PID)
					{enablePackage = dataEventPackages[i];}
			}

			// イベント情報に含まれていたら無効リストに加える
			if(enablePackage != null){
				// 初回パッケージで購入回数が0回
				if(packageShopGood.PackNo == enablePackage.Pack_No){
					// The event's own pack is hidden only if it was never bought, so with Pack_No
					// 10, pack 10 with BuyCount 0 is removed and pack 10 with BuyCount 1 stays.
					if(packageShopGood.BuyCount == 0)
					{
						disablePackageKeyList.Add(packageShopGood.PackNo);
						enablePackage = null;
					}
				}else if((ePackType)packageShopGood.PackType == ePackType.Daily 
					 && (enablePackage.Pack_No + 1) == packageShopGood.PackNo )
				{
					// A Daily pack numbered one past the event pack is removed, so with Pack_No
					// 10, Daily pack 11 is dropped.
					disablePackageKeyList.Add(packageShopGood.PackNo);
					enablePackage = null;
				}
			}
		}

		// 無効リストの組を取り除く
		for(int i = 0,iMax = disablePackageKeyList.Count; i < iMax; ++i){
			m_packageGoodsDict.Remove(disablePackageKeyList[i]);
		}
	}
}

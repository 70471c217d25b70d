/*
 * Builds the horizontal list of package rows from cStoreManager.DicPackShopGood. It keeps the
 * created PackageStorePack components so that a purchase can update the matching row. SetData is a
 * coroutine and must be started with StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PackStoreScrollView : MonoBehaviour
{
	public GameObject goMonthPackPref;
	public GameObject goSpecialPackPref;
	
	private int listCount;
	private List<PackageStorePack> listStorePackage	= new List<PackageStorePack>();
	private UIScrollView uiScrollView;
	private UIPanel uiPanel;
	private Vector3 defaultDataPos; //Date data start pos  
	
	public int ListCount
	{
		get;
		set;
	}
	
	void Awake()
	{
		uiScrollView = transform.GetComponent<UIScrollView>();
		uiPanel      = transform.GetComponent<UIPanel>();
	}

	public IEnumerator SetData()
	{
		Transform itemGrid = transform.GetChild(0);
		
		uiScrollView.ResetPosition();
		
		// Destroy takes effect at the end of the frame, so waiting one frame lets the old children
		// leave before GetChild(i) is used to find the new ones.
		if(DeleteListViewItemAll(itemGrid,false))
		{
			yield return null;
		}
		
		UIGrid uiGrid = itemGrid.GetComponent<UIGrid>();
		Vector3 pos   = Vector3.zero;
		defaultDataPos = Vector3.zero;
		int i = 0;//(1버전에서는 한페이지만)
		
		listStorePackage.Clear();
		foreach(KeyValuePair<int, ZenriMex.PackageShopGood> pair in cStoreManager.Instance.DicPackShopGood)
		{

			ZenriMex.PackageShopGood item = pair.Value;
			// Packs with nothing left to buy get no row and use no grid index.
			if(item.BuyCount <= 0)
				continue;

			if(item.PackType == 1) // 스페셜
			{
				NGUITools.AddChild(itemGrid.gameObject, goSpecialPackPref);
			}
			else
			{
				NGUITools.AddChild(itemGrid.gameObject, goMonthPackPref);
			}
			Transform child = itemGrid.GetChild(i);
			// Rows are placed by hand along x: with a cellWidth of 300, the third row shown (i =
			// 2) sits at x 600.
			pos.x = defaultDataPos.x + i*uiGrid.cellWidth;
			pos.y = defaultDataPos.y;
			pos.z = defaultDataPos.z;
			child.transform.localPosition = pos;
			// Both prefabs must carry PackageStorePack, since each row is read through that
			// component.
			PackageStorePack listItem = child.GetComponent<PackageStorePack>() as PackageStorePack;
			listItem.SetData(item);
			listStorePackage.Add(listItem);
			i++;
		}
	}

	public int CountPackagePack()
	{
		return listStorePackage.Count;
	}

	
	public bool DeleteListViewItemAll(Transform itemGrid,bool except_choice = true)
	{
		bool deleted = false;
		int i = 1;
		if (except_choice == false)
			i = 0;
		// With except_choice true the first child is kept; the result tells whether anything was
		// destroyed.
		for (; i < itemGrid.childCount; i++)
		{
			if (itemGrid.GetChild(i) != null)
			{
				Destroy(itemGrid.GetChild(i).gameObject);
				deleted = true;
			}
		}
		
		return deleted;
	}

	public void ChangePackagePackBuyCount()
	{
		for(int i = 0; i < listStorePackage.Count; i++)
		{
			ZenriMex.PackageShopGood item = listStorePackage[i].m_MyPackageShopGood;
			// PackagePerchaseID is set by PackageStorePack.OnClickPurchase before the purchase
			// call; a row whose count reaches zero makes the whole list rebuild.
			if(item.PackNo == cStoreManager.Instance.PackagePerchaseID)
			{
				listStorePackage[i].OnChangeBuyCount();
				if(listStorePackage[i].m_MyPackageShopGood.BuyCount <= 0)
				{	
					StartCoroutine(SetData());
				}
			}
		}
	}
}

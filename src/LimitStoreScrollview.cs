/*
 * Builds and manages the horizontal list of limited-store cards and the shared bonus panel, which
 * opens over one card at a time. SetData rebuilds the list from cStoreManager's goods, reusing the
 * grid's first child as a template and cloning it as needed. Cards reach this object through
 * SendMessage to query and toggle the bonus panel. EventOpenBonusStorePanel may slide the scroll
 * panel so the chosen card sits at 400 or -400 before placing the panel over it. After a purchase,
 * the stored purchase ID picks the card whose count is decremented or whose icons feed the result
 * popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ZenriMex;

public class LimitStoreScrollView : MonoBehaviour 
{
	public GameObject goContainer_LimitStore;
	private int listCount;
	//////////////////////////////////////////////////////////////////////////

	/// <summary>List Count</summary>
	/// <value>The count.</value>
	public int ListCount
	{
		get; set;
	}

	public GameObject goBonusStorePanel;
	public LimitStoreBonusList bonusList;

	private UIScrollView uiScrollView;
	private UIPanel uiPanel;
	
	private LimitStoreLuckPack m_NowLimitStoreLuckPack;

	//////////////////////////////////////////////////////////////////////////

	Vector3 defaultDataPos = new Vector3();

	List<LimitStoreLuckPack> listStoreLuckPack = new List<LimitStoreLuckPack>();
	
	private CommonPopUp.PopupSet popUpSet = new CommonPopUp.PopupSet();
	

	void Awake()
	{
		this.uiScrollView = this.transform.GetComponent<UIScrollView>();
		this.uiPanel = this.transform.GetComponent<UIPanel>();
		this.m_NowLimitStoreLuckPack = null;
	}

	public void ChangeStoreLuckPackBuyCount()
	{
		for(int i = 0; i < this.listStoreLuckPack.Count; ++i)
		{
			// Cards are matched by the ID recorded in OnPurchaseProcess.
			if (this.listStoreLuckPack[i].MyLimitedShopGood.StoreID == cStoreManager.Instance.LimitStorePerchaseID)
			{
				this.listStoreLuckPack[i].OnChangeBuyCount();

				// A sold-out good makes SetData rebuild the list, which skips goods with no buys
				// left, so the card disappears.
				if (listStoreLuckPack[i].MyLimitedShopGood.BuyCount <= 0)
				{
					base.StartCoroutine(SetData());
				}
			}
		}
	}

	public void ShowPopupResult(int bonusItemId)
	{
		for (int i = 0; i < this.listStoreLuckPack.Count; ++i)
		{
			if (listStoreLuckPack[i].MyLimitedShopGood.StoreID == cStoreManager.Instance.LimitStorePerchaseID)
			{
				// The result popup gets the card's own icon, label and name widgets for both main
				// items and opens in mode 76 with the bonus item ID. Only the first match is used.
				Container_LimitStoreGacha.sItemInfo itemInfo1 = 
					new Container_LimitStoreGacha.sItemInfo(this.listStoreLuckPack[i].usIcon1, this.listStoreLuckPack[i].ulIcon1Label, this.listStoreLuckPack[i].ulName);

				Container_LimitStoreGacha.sItemInfo itemInfo2 = 
					new Container_LimitStoreGacha.sItemInfo(this.listStoreLuckPack[i].usIcon2, this.listStoreLuckPack[i].ulIcon2Label, this.listStoreLuckPack[i].ulName);

				UIStateMachine.ShowPopup("Container_LimitStoreGacha", UIStateMachine.StaticUIMachine.rootEvent.transform, 76, bonusItemId, itemInfo1, itemInfo2);
				break;
			}
		}
	}

	public void Init()
	{
		// Closes an open bonus panel and resets the arrow on the card that opened it.
		if (this.goBonusStorePanel.activeSelf)
		{
			this.BonusStorePanel(false);
			this.CloseBonusList(false);
		}
	}

	//Container_Store.cs 에서 호출 한다.
	public IEnumerator SetData()
	{
		this.Init();
		Transform itemGrid = this.transform.GetChild(0);
		this.uiScrollView.ResetPosition();
		// Destroy takes effect at the end of the frame, so waiting one frame lets the old cards
		// leave before childCount is used for reuse.
		if (DeleteListViewItemAll(itemGrid) == true)
		{
			yield return null;
		}

		//listStoreLuckPack 는 Grid 의 나열된 아이템의 정보 제공임....
		listStoreLuckPack.Clear();
		
		// The template may have been hidden when the last rebuild found no goods.
		if (itemGrid.transform.GetChild(0).gameObject.activeSelf  == false)
		{
			itemGrid.transform.GetChild(0).gameObject.SetActive(true);
		}

		GameObject defaultObj = itemGrid.transform.GetChild(0).gameObject;
		UIGrid uiGrid = itemGrid.GetComponent<UIGrid>();
		defaultObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		
		Vector3 pos = Vector3.zero;
		int count = 0;
		this.ListCount = 0;

		foreach (var pair in cStoreManager.Instance.DicLimitShopGood)
		{
			var st = pair.Value;

			if (st.BuyCount <= 0)
			{
				continue;
			}

			// Index 0 reuses the template itself, and later indexes clone it only when no child
			// exists at that index.
			if(count > 0 && count >= itemGrid.transform.childCount)
			{
				NGUITools.AddChild(itemGrid.gameObject, defaultObj);
			}

			Transform item = itemGrid.GetChild(count);
			// Cards are laid out by index, so with cellWidth 300 they sit at x 0, 300, 600 and so
			// on.
			pos.x = defaultObj.transform.localPosition.x + (count * uiGrid.cellWidth);
			pos.y = defaultObj.transform.localPosition.y;
			pos.z = defaultObj.transform.localPosition.z;
			
			item.transform.localPosition = pos;
			LimitStoreLuckPack listItem = item.GetComponent<LimitStoreLuckPack>();
			listItem.SetData(pair.Value);
			ListCount++;				
			listStoreLuckPack.Add(listItem);
			count++;
		}

		// The container is told whether any good was listed, with true meaning none.
		if (ListCount == 0)
		{
			defaultObj.SetActive(false);
			
			if (this.goContainer_LimitStore != null)
			{
				this.goContainer_LimitStore.SendMessage("NoHaveLimitStoreData", true , SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			if (this.goContainer_LimitStore != null)
			{
				this.goContainer_LimitStore.SendMessage("NoHaveLimitStoreData", false, SendMessageOptions.DontRequireReceiver);
			}
		}
       
	}

	public int CountListStoreLuckPack()
	{
		return listStoreLuckPack.Count;
	}


	/// <summary>
	/// By default child 0, the template, is kept. Because Destroy is deferred, childCount does not
	/// shrink during the loop, so indexes stay valid. Returns true if anything was scheduled for
	/// destruction.
	/// </summary>
	public bool DeleteListViewItemAll(Transform itemGrid, bool except_choice = true)
	{
		bool bresult = false;
		int start = 1;
		if (except_choice == false)
		{
			start = 0;
		}

		for (int i = start; i < itemGrid.childCount; ++i)
		{
			if (itemGrid.GetChild(i) != null)
			{
				UnityEngine.Object.Destroy(itemGrid.GetChild(i).gameObject);
				bresult = true;
			}
		}

		return bresult;
	}

	public void CheckOpendBonujsStorePanel(LimitStoreLuckPack.sRefField param)
	{
		if (this.goBonusStorePanel.activeSelf)
		{
			param.val = true;
		}
		else
		{
			param.val = false;
		}
	}

	public void BonusStorePanel(bool open)
	{
		this.goBonusStorePanel.SetActive(open);
	}
	
	public void EventOpenBonusStorePanel(LimitStoreLuckPack item)
	{
		// CheckOpendBonujsStorePanel has just filled refField, so false means the panel is closed
		// and this click opens it; otherwise the click closes it.
		if (item.refField.val == false)
		{
			this.BonusStorePanel(true);

			if (item == null)
			{
				return;
			}

			float fItem_XPos;
			float f_XPos = this.uiPanel.transform.localPosition.x;
			// The card's x relative to the panel's parent, including the scroll offset.
			fItem_XPos = item.transform.localPosition.x + f_XPos;
			
			//x 위치에 따라서 이동.

			if (fItem_XPos >= 400.0f && fItem_XPos <= 700.0f)
			{
				// A card between 400 and 700 is shifted left to sit at 400. For example, with the
				// panel at x 0 and the card at 550, the panel moves to -150.
				this.MoveUIPanel(f_XPos, fItem_XPos);
				f_XPos = this.uiPanel.transform.localPosition.x;
				fItem_XPos = item.transform.localPosition.x + f_XPos;				
			}
			else if (fItem_XPos >= -700.0f && fItem_XPos <= -400.0f)
			{
				// A card between -700 and -400 is shifted right to -400. Passing x + 800 makes
				// MoveUIPanel add -400 - x, so a card at -550 moves by 150.
				float tempx = fItem_XPos + 800.0f;
				this.MoveUIPanel(f_XPos, tempx);
				f_XPos = this.uiPanel.transform.localPosition.x;
				fItem_XPos = item.transform.localPosition.x + f_XPos;
			}

			float fChild_XPos = fItem_XPos;
			//x 축의 경우 scrollview 가 움직이는 translate 값에 영향을 받기 때문에 따로 연산을 해줌.
			float f = item.transform.localPosition.y;
			float fz = item.transform.localPosition.z;

			// The panel takes the card's recomputed x plus the card's own y and z.
			this.goBonusStorePanel.transform.localPosition = new Vector3(fChild_XPos, f, fz);
			
			this.ImplOpenBonusStorePanel(item.MyLimitedShopGood.BonusProtoID);
			// Remembered so CloseBonusList can flip this card's arrow later.
			m_NowLimitStoreLuckPack = item;
			this.CloseBonusList(true);
		}
		else
		{
			this.BonusStorePanel(false);
			this.CloseBonusList(false);
		}



	}

	private void MoveUIPanel(float ori_x_pos, float item_x_pos)
	{
		const float baseDefPauX = 400.0f;
		
		// Shifts the panel so the given x lands at 400; see the worked cases in
		// EventOpenBonusStorePanel.
		var t = ((baseDefPauX) - item_x_pos);

		Vector3 inTransPos = new Vector3(ori_x_pos + t, this.uiPanel.transform.localPosition.y, this.uiPanel.transform.localPosition.z);
		this.uiPanel.transform.localPosition = inTransPos;
		
		// Setting the clip offset to minus the panel's x moves the clip region opposite to the
		// panel, so the visible window stays in place while the content slides.
		this.uiPanel.clipOffset = new Vector2((-1 * this.uiPanel.transform.localPosition.x), this.uiPanel.clipOffset.y);
	}

	public void ImplOpenBonusStorePanel(int[] bonusIDs)
	{
		if (this.bonusList == null)
		{
			return;
		}
		this.bonusList.SetData(bonusIDs);
	}

	public void CloseBonusList(bool open)
	{
		if (this.m_NowLimitStoreLuckPack != null)
		{
			this.m_NowLimitStoreLuckPack.OnOffArrow(open);
		}
	}
}

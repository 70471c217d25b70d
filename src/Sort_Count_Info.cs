/*
 * Shows the current sort and the owned count above either the jewel list or the item list.
 * SortTitle reads the jewel sort stored in cJewelManager, and SortTitleItem reads
 * InvenSortFunc.ItemSortKey. Each one writes a one-character glyph to the quick-sort label, a
 * localized "sort + criterion" caption and an "(owned/max)" count. The sort buttons forward to
 * InJewelInvenCtrl when the jewel inventory is active and otherwise act on the item inventory. In
 * the item case they chain SortTitleItem or UpdateCountItem after the sort, so the labels follow
 * the new order. One StringBuilder is cleared and refilled for each label.
 */
using UnityEngine;
using System.Text;
using ZenriMex;
using System.Collections.Generic;

public class Sort_Count_Info : MonoBehaviour
{
	public InJewelInvenCtrl m_JewelInvenCtrl;	
	public UIButton m_btnSort; // 정렬 버튼

	public UIButton m_btnQuickSort; // 빠른정렬 버튼
	public UILabel m_txtSort;
	public UILabel m_txtQuickSort;
	public UILabel m_txtCount;
	private InvenSortFunc.eSortJewel m_SortJewel;
	
	/// <summary>
	/// Shared buffer. Both title builders clear it before writing the caption and again before the
	/// count, so no label carries text from a previous use.
	/// </summary>
	private StringBuilder m_txt = new StringBuilder();
	
	private void Awake()
	{
		Init();
	}
	
	public void Init()
	{	
	}
	
	public void UpdateSort()
	{
	}

	/// <summary>
	/// Stores sortType as the jewel sort only for the six gem-type criteria. Pickup, grade and
	/// reinforce sorts leave the stored sort as it was, and the title is then rebuilt from whatever
	/// is stored.
	/// </summary>
	public void UpdateCount(InvenSortFunc.eSortJewel sortType)
	{
		switch (sortType)
		{
		case InvenSortFunc.eSortJewel.ATTACK :
			cJewelManager.Instance.JewelChoicedSort = InvenSortFunc.eSortJewel.ATTACK;
			break;
		case InvenSortFunc.eSortJewel.DEFENCE :
			cJewelManager.Instance.JewelChoicedSort = InvenSortFunc.eSortJewel.DEFENCE;
			break;
		case InvenSortFunc.eSortJewel.DOT_AGAINST :
			cJewelManager.Instance.JewelChoicedSort = InvenSortFunc.eSortJewel.DOT_AGAINST;	
			break;
		case InvenSortFunc.eSortJewel.DOT_TIME :
			cJewelManager.Instance.JewelChoicedSort = InvenSortFunc.eSortJewel.DOT_TIME;	
			break;
		case InvenSortFunc.eSortJewel.STATUS :
			cJewelManager.Instance.JewelChoicedSort = InvenSortFunc.eSortJewel.STATUS;						
			break;
		case InvenSortFunc.eSortJewel.STATUS_TIME :
			cJewelManager.Instance.JewelChoicedSort = InvenSortFunc.eSortJewel.STATUS_TIME;
			break;
		}

		SortTitle();
	}

	public void UpdateCountItem()
	{		
		SortTitleItem();		
	}
	

	public void OnClickListSort()
	{
		// Which inventory is visible decides the target. The jewel inventory uses its controller's
		// popup; otherwise the item sort popup is shown with a combined delegate that runs SetSort
		// and then UpdateCountItem.
		if(m_JewelInvenCtrl.m_InJewelInven.gameObject.activeSelf)
			m_JewelInvenCtrl.OnShowSortPopup();
		else
			UIStateMachine.ShowPopup("InInvenSortItem",UIStateMachine.StaticUIMachine.rootEvent.transform, 51,new System.Action(m_JewelInvenCtrl.m_InJewelInvenItem.SetSort)+UpdateCountItem,null);
	}
	
	public void OnClickQuickSort()
	{
		// Same split as the list sort. For items, the quick sort runs with a delegate that
		// refreshes the item inventory and then rebuilds this title.
		if(m_JewelInvenCtrl.m_InJewelInven.gameObject.activeSelf)
			m_JewelInvenCtrl.OnShowQuickSort();	
		else
			InvenSortFunc.ItemQuickFunc(new System.Action(m_JewelInvenCtrl.ItemInvenRefresh)+SortTitleItem);			
	}

	public void SortTitleItem()
	{
		// 레이블 초기화.
		m_txt.Remove(0, m_txt.Length);
		
		// Each item sort sets a glyph (arrows for high or low rank and level, letters for pickup,
		// the classes and matching sets) and a caption. An unlisted key leaves the glyph as it was
		// and empties the caption.
		switch (InvenSortFunc.ItemSortKey)
		{
		case InvenSortFunc.eSortItem.PICKUP :
			m_txtQuickSort.text = "P";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_NOWTAKE", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.RANK_UP :
			m_txtQuickSort.text = "▲";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_HIGHRANK", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.RANK_DOWN :
			m_txtQuickSort.text = "▼";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_LOWRANK", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.LEVEL_UP :
			m_txtQuickSort.text = "▲";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_HIGHLEVEL", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.LEVEL_DOWN :
			m_txtQuickSort.text = "▼";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_LOWLEVEL", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.FIGHTER :
			m_txtQuickSort.text = "F";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_WARRIOR", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.WIZARD :
			m_txtQuickSort.text = "W";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_WIZARD", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.ARCHER :
			m_txtQuickSort.text = "A";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_ANCHER", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.EQUAL_SET :
			m_txtQuickSort.text = "E";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_EQUAL_ITEM", "UI_ST"));
			break;
		default:
			break;
		}

		// The caption is assigned before the buffer is cleared for reuse by the count.
		m_txtSort.text = m_txt.ToString();

		// 개수 초기화.		
		User user = ZenriMexMgr.MyUser;
		Inventory item_inven = user.ItemInven;		
		m_txt.Remove(0, m_txt.Length);
		// The count shows items held against the inventory limit, so 12 items with a limit of 60
		// gives "(12/60)".
		m_txt.AppendFormat("({0}/{1})", item_inven.itemList.Count, item_inven.InvenFullCnt);		
		
		// 현재 소유 장비 갯수 / 장비 소유 갯수 최대
		m_txtCount.text = m_txt.ToString();
	}

	// Title 수정.
	public void SortTitle()
	{
		// 레이블 초기화.
		m_txt.Remove(0, m_txt.Length);

		// Mirrors SortTitleItem for jewels. Several criteria share a glyph ("D" for DEFENCE,
		// DOT_AGAINST and DOT_TIME), so only the caption tells them apart. An unlisted sort leaves
		// the glyph unchanged and empties the caption.
		switch (cJewelManager.Instance.JewelChoicedSort)
		{
		case InvenSortFunc.eSortJewel.PICKUP :
			m_txtQuickSort.text = "P";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_NOWTAKE", "UI_ST"));
			break;
		case InvenSortFunc.eSortJewel.GRADE_UP :
			m_txtQuickSort.text = "▲";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_HIGHRANK", "UI_ST"));
			break;
		case InvenSortFunc.eSortJewel.GRADE_DOWN :
			m_txtQuickSort.text = "▼";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_LOWRANK", "UI_ST"));
			break;
		case InvenSortFunc.eSortJewel.ATTACK :
			m_txtQuickSort.text = "A";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("JEWEL_ATTACK", "UI_ST"));
			break;
		case InvenSortFunc.eSortJewel.DEFENCE :
			m_txtQuickSort.text = "D";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("JEWEL_DEFENCE", "UI_ST"));
			break;
		case InvenSortFunc.eSortJewel.DOT_AGAINST :
			m_txtQuickSort.text = "D";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("JEWEL_DOT_AGAINST", "UI_ST"));
			break;
		case InvenSortFunc.eSortJewel.DOT_TIME :
			m_txtQuickSort.text = "D";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("JEWEL_DOT_TIME_DCR", "UI_ST"));
			break;
		case InvenSortFunc.eSortJewel.STATUS :
			m_txtQuickSort.text = "S";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("JEWEL_STATUS", "UI_ST"));
			break;
		case InvenSortFunc.eSortJewel.STATUS_TIME :
			m_txtQuickSort.text = "S";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("JEWEL_STATUS_TIME", "UI_ST"));
			break;
		case InvenSortFunc.eSortJewel.REINFORCE_UP :
			m_txtQuickSort.text = "▲";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_HIGHBUILD", "UI_ST"));
			break;
		case InvenSortFunc.eSortJewel.REINFORCE_DOWN :
			m_txtQuickSort.text = "▼";
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_LOWBUILD", "UI_ST"));
			break;
		default:
			break;
		}
		
		m_txtSort.text = m_txt.ToString();

		// 개수 초기화.		
		User user = ZenriMexMgr.MyUser;
		GemstoneInven jewel_inven = user.gemstoneInven;
		m_txt.Remove(0, m_txt.Length);

		// In evolution mode only fully reinforced gems count as owned. With 10 gems, 4 of them
		// full, and a limit of 50, the label reads "(4/50)". Other modes use the inventory's own
		// item count.
		if (m_JewelInvenCtrl.CurMngType == eJewelManagementType.EVOLUTION)
		{
			int fullCnt = 0;
			InvenListCountForEvolution(jewel_inven.gemStoneList, out fullCnt);
			m_txt.AppendFormat("({0}/{1})", fullCnt, jewel_inven.fullCount);
		}
		else
		{
			m_txt.AppendFormat("({0}/{1})", jewel_inven.itemCount, jewel_inven.fullCount);
		}
				
		// 현재 소유 장비 갯수 / 장비 소유 갯수 최대
		m_txtCount.text = m_txt.ToString();
	}

	// 진화용보석 대상 개수
	private void InvenListCountForEvolution(List<Gemstone> totalItem, out int cnt)
	{
		// Counts the gems whose isFullReinforce is true. An empty list gives zero.
		cnt = 0;

		for (int i = 0;	 i < totalItem.Count; i++)
		{
			if (totalItem[i].isFullReinforce == true)
			{
				cnt++;
			}
		}
	}
}

/*
 * Builds and refreshes an NGUI grid of item or costume icons for the player's inventory and tracks
 * which icon is selected. InventoryUpdate is the entry point. It hides every icon, maps the
 * caller's mode onto m_eInvenMode, then calls ItemInventorySet or CostumeInvnetorySet. That method
 * runs ModeSet to show the matching scroll panel, grows the pooled icon list up to InvenFullCnt,
 * fills and places each icon, then re-sorts. The sort methods rebuild icon contents from the items
 * the icons already hold, so they must run after the icons are filled.
 */
using ZenriMex;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class TownInvenItem : MonoBehaviour
{
	/// <summary>
	/// Picks which layout ModeSet shows; InventoryUpdate maps each TownInven.eInvenMode value onto
	/// the member of the same name.
	/// </summary>
	public enum eItemInvenMode
	{
		Item_One,
		Item_Info,
		Costume,
	}

	eItemInvenMode m_eInvenMode;		// 인벤 모드

	[HideInInspector]
	public TownInven m_InvenMgr;		// 인벤토리 관리하는 객체

	/// <summary>
	/// Called at the end of CategoryFunc, after the new mode has been stored, so the owner can
	/// refill the grid.
	/// </summary>
	public TownInven.VoidFunc TapFunc;	// 탭을 선택했을시에 담당할 함수

	public UIToggle[] CategoryTaps;			// 카테고리 버튼
	public Animation[] CategoryAnims;		// 카테고리별 애니메이션 (close만 있는 애니메이션임)

	public UILabel ItemTotalCnt;		// 인벤토리 아이템 갯수
	UILabel[] ItemNowCnt;				// 아이템의 타이틀 글씨 갯수
	UILabel[] CostumeNowCnt;			// 코스튬의 타이틀 글씨 갯수

	public GameObject ItemIcon;			// 인벤토리에 들어갈 아이템 아이콘
	public GameObject CostumeIcon;		// 인벤토리에 들어갈 코스튬 아이콘

 	List<TownInvenItemIcon> m_itmeIcons = new List<TownInvenItemIcon>();			// 아이템 아이콘 리스트
	List<TownInvenItemCostumeIcon> m_costumeIcons = new List<TownInvenItemCostumeIcon>();	// 코스튬 아이콘 리스트

	/// <summary>
	/// Position in m_itmeIcons of the highlighted icon, or -1 while nothing has been clicked;
	/// nNowItemInvenID exposes it.
	/// </summary>
	int m_nSelectItemID = -1;		// 현재 선택된 아이템 인벤 ID
	int m_nSelectCostumeID = -1;	// 현재 선택된 코스튬 인벤 ID
	int m_nSelectItemKindID = -1;	// 현재 선택된 아이템 KindID

	public TownInvenBottom_OneItem OneItemInfo;			// 탭 선택하지 않고 우측 하단부 아이템 정보 보여지게 할 것


	public TownInvenItemEquip EquipItem;	// 아이템 장비란

	/// <summary>
	/// The setter only takes effect while the UI state machine is in eUIState.TW_Character; in any
	/// other state the assignment is ignored and the old mode stays.
	/// </summary>
	public	eItemInvenMode		eItemInven
	{
		get { return m_eInvenMode; }
		set
		{
			if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_Character)
			{
				m_eInvenMode = value;
			}
		}
	}

	public int nNowItemInvenID
	{
		get	{ return m_nSelectItemID; }
	}

	public int nNowItemKindID
	{
		get	{ return m_nSelectItemKindID; }
	}

	public	List<TownInvenItemIcon>			ItemIcons
	{
		get
		{
			if (m_itmeIcons.Count <= 0)
			{
				return m_itmeIcons;
			}

			return m_itmeIcons;
		}
	}

	public	List<TownInvenItemCostumeIcon>	CostumeIcons
	{
		get
		{
			if (m_costumeIcons.Count <= 0)
			{
				return m_costumeIcons;
			}

			return m_costumeIcons;
		}
	}

	/// <summary>
	/// Hides the equip panel, all three scroll panels and the bottom info panel first, so every
	/// mode starts from the same state; callers then activate the one scroll panel they fill.
	/// </summary>
	void ModeSet()
	{
		NGUITools.SetActive(EquipItem.gameObject, false);
		NGUITools.SetActive(m_InvenMgr.Scroll_Long.Parent, false);
		NGUITools.SetActive(m_InvenMgr.Scroll_Short.Parent, false);
		NGUITools.SetActive(m_InvenMgr.Scroll_Costume.Parent, false);
		NGUITools.SetActive(OneItemInfo.gameObject, false);

		switch (m_eInvenMode)
		{
			case eItemInvenMode.Item_Info:
			{
				for (byte i = 0; i < CategoryTaps.Length; ++i)
				{
					NGUITools.SetActive(CategoryTaps[i].gameObject, false);

				}
				SetItemCountSet(m_eInvenMode);
				NGUITools.SetActive(OneItemInfo.gameObject, false);
			}
			break;

			case eItemInvenMode.Item_One:
			{
				for (byte i = 0; i < CategoryTaps.Length; ++i)
				{
					NGUITools.SetActive(CategoryTaps[i].gameObject, true);

				}
				SetItemCountSet(m_eInvenMode);
				NGUITools.SetActive(OneItemInfo.gameObject, true);
			}
			break;

			case eItemInvenMode.Costume:
			{
				for (byte i = 0; i < CategoryTaps.Length; ++i)
				{
					NGUITools.SetActive(CategoryTaps[i].gameObject, true);
				}
				SetItemCountSet(m_eInvenMode);
				NGUITools.SetActive(OneItemInfo.gameObject, true);
			}
			break;
		}
	}

	/// <summary>
	/// Writes the tab titles and the total counter from ZenriMexMgr.MyUser, and leaves every label
	/// untouched when ModeID is ClientMode.None. The title label arrays are found once under tabs 0
	/// and 1, including inactive children, and cached, so CategoryTaps needs at least two entries.
	/// </summary>
	void SetItemCountSet(eItemInvenMode eMode)
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}
		User user_backup = ZenriMexMgr.MyUser;
		StringBuilder str = new StringBuilder();

		if (ItemNowCnt == null)
		{
			ItemNowCnt = CategoryTaps[0].GetComponentsInChildren<UILabel>(true);
		}

		if (CostumeNowCnt == null)
		{
			CostumeNowCnt = CategoryTaps[1].GetComponentsInChildren<UILabel>(true);
		}

		str.Remove(0, str.Length);
		// Example: a localized title "Item" with ItemCnt 12 writes "Item (12)" to every label
		// under the first tab.
		str.AppendFormat("{0} ({1})", LocalizeArdor.GetUIString("STORE_ITEM", "UI_ST"), user_backup.ItemInven.ItemCnt);
		for (byte i = 0; i < ItemNowCnt.Length; ++i)
		{
			ItemNowCnt[i].text = str.ToString();
		}
		
		str.Remove(0, str.Length);
		// The costume title always shows a count of 0.
		str.AppendFormat("{0} ({1})", LocalizeArdor.GetUIString("STORE_COSTUME", "UI_ST"), 0);

		for (byte i = 0; i < CostumeNowCnt.Length; ++i)
		{
			CostumeNowCnt[i].text = str.ToString();
		}
		
		str.Remove(0, str.Length);


		// Costume mode shows 0 over capacity; other modes show ItemCnt over InvenFullCnt, so 12
		// items with capacity 40 gives "12/40".
		switch (eMode)
		{
			case eItemInvenMode.Costume:
			{
				str.AppendFormat("{0}/{1}",
					0, user_backup.ItemInven.InvenFullCnt);


				ItemTotalCnt.text = str.ToString();
			}
			break;

			default:
			{
				str.AppendFormat("{0}/{1}",
					user_backup.ItemInven.ItemCnt, user_backup.ItemInven.InvenFullCnt);

				ItemTotalCnt.text = str.ToString();
			}
			break;
		}
	}

	// Use this for initialization
	void	Init()
	{
		ModeSet();

		// Item_Info leaves the tabs hidden and unwired. Other modes give each tab CategoryFunc as
		// its only onChange handler, because EventDelegate.Set replaces existing ones, and then
		// switch tab 0 on as the starting category.
		if (m_eInvenMode != eItemInvenMode.Item_Info)
		{
			for (byte i = 0; i < CategoryTaps.Length; ++i)
			{
				CategoryTaps[i].startsActive = false;
				EventDelegate.Set(CategoryTaps[i].onChange, CategoryFunc);
			}
			CategoryTaps[0].value = true;
		}
	}

	/// <summary>
	/// Each tab that is on sets the mode (tab 0 gives Item_One, tab 1 gives Costume) and plays its
	/// close clip immediately. CategoryAnims therefore needs at least as many entries as
	/// CategoryTaps.
	/// </summary>
	void CategoryFunc()
	{
		InventoryEnable();

		for (byte i = 0; i < CategoryTaps.Length; ++i)
		{
			if (CategoryTaps[i].value == true)
			{
				switch (i)
				{
					case 0:
						m_eInvenMode = eItemInvenMode.Item_One;
					break;

					case 1:
						m_eInvenMode = eItemInvenMode.Costume;
					break;
				}
				CategoryAnims[i].PlayQueued(CategoryAnims[i].clip.name, QueueMode.PlayNow);
			}
		}

		if (TapFunc != null)
		{
			TapFunc();
		}

		
	}
	// 카테고리 기능 종료

	public void InventoryEnable()
	{
		// Deactivates every pooled item and costume icon; the fill methods reactivate only the
		// slots they place, up to InvenFullCnt.
		for (byte i = 0; i < m_itmeIcons.Count; ++i)
		{
			NGUITools.SetActive(m_itmeIcons[i].gameObject, false);
		}

		for (byte i = 0; i < m_costumeIcons.Count; ++i)
		{
			NGUITools.SetActive(m_costumeIcons[i].gameObject, false);
		}
	}



	/// 가장 먼저 불러질 업데이트 함수.. 인벤토리 셋팅함.

	public void InventoryUpdate(	TownInven.VoidClickFunc clickFunc,
									TownInven.eInvenMode mode = TownInven.eInvenMode.Item_One)
	{
		// Hiding both pools first keeps icons from the previous mode hidden after a switch.
		InventoryEnable();

		switch (mode)
		{
			case TownInven.eInvenMode.Item_One:
				m_eInvenMode = eItemInvenMode.Item_One;
				break;

			case TownInven.eInvenMode.Item_Info:
				m_eInvenMode = eItemInvenMode.Item_Info;
				break;

			case TownInven.eInvenMode.Costume:
				m_eInvenMode = eItemInvenMode.Costume;
				break;
		}

		// Item_One and Item_Info both fill the item grid, and Costume fills the costume grid.
		if (m_eInvenMode == eItemInvenMode.Item_One)
		{
			ItemInventorySet(clickFunc);
		}

		if (m_eInvenMode == eItemInvenMode.Item_Info)
		{
			ItemInventorySet(clickFunc);
		}

		if (m_eInvenMode == eItemInvenMode.Costume)
		{
			CostumeInvnetorySet(clickFunc);
		}
	}

	/// <summary>
	/// Same flow as ItemInventorySet, but for the costume scroll panel. With val at 0 the item
	/// array is empty, so each slot is set empty with index -1.
	/// </summary>
	void CostumeInvnetorySet(TownInven.VoidClickFunc clickFunc = null)
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}

		ModeSet();

		NGUITools.SetActive(m_InvenMgr.Scroll_Costume.Parent, true);
		UIScrollView sv = m_InvenMgr.Scroll_Costume.ScrollView;
		UIGrid grid = m_InvenMgr.Scroll_Costume.Grid;
		User user_backup = ZenriMexMgr.MyUser;
		int val = 0;
		int invenMaxSize = user_backup.ItemInven.InvenFullCnt;

		Item[] itemList = new Item[val];

		if (m_costumeIcons.Count < invenMaxSize)
		{
			// Icons are added until the list reaches the current InvenFullCnt. Later calls
			// reuse the existing ones.
			for (int i = m_costumeIcons.Count; i < invenMaxSize; ++i)
			{
				TownInvenItemCostumeIcon itemIcon = NGUITools.AddChild(grid.gameObject, CostumeIcon).GetComponent<TownInvenItemCostumeIcon>();
				m_costumeIcons.Add(itemIcon);
			}
		}

		for (int i = 0; i < invenMaxSize; ++i)
		{
			if (val > i)
			{
				m_costumeIcons[i].CostumeIconSet(itemList[i], i);

				if (clickFunc != null)
				{
					// Assigning with = before += drops any handler from an earlier refresh, so
					// CostumeIconClick runs first and the caller's callback second, each exactly
					// once.
					m_costumeIcons[i].clickFunc = CostumeIconClick;
					m_costumeIcons[i].clickFunc += clickFunc;
				}
			}
			else
			{
				m_costumeIcons[i].CostumeIconSet(null, -1);	// 인덱스는 -1로..
			}

			// Three columns 154 units apart and rows 160 units down, offset by 21; slot 4 is
			// column 1, row 1, which gives (175, -181).
			m_costumeIcons[i].transform.localPosition = new Vector3(154 * (i % 3) + 21, -160 * (i / 3) - 21, 0);
			NGUITools.SetActive(m_costumeIcons[i].gameObject, true);
		}

		CostumeInvenSort();
		
		OneItemInfo.InfoSet(true);
		grid.enabled = false;
		grid.Reposition();
		sv.ResetPosition();
	}

	/// <summary>
	/// Uses the short scroll panel. Slots below ItemCnt get the copied item and their index; the
	/// remaining slots up to InvenFullCnt are set empty with index -1.
	/// </summary>
	void ItemInventorySet(TownInven.VoidClickFunc clickFunc = null)
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}

		ModeSet();

		NGUITools.SetActive(m_InvenMgr.Scroll_Short.Parent, true);
		UIScrollView sv = m_InvenMgr.Scroll_Short.ScrollView;
		UIGrid grid = m_InvenMgr.Scroll_Short.Grid;
		User user_backup = ZenriMexMgr.MyUser;
		int val = user_backup.ItemInven.ItemCnt;
		int invenMaxSize = user_backup.ItemInven.InvenFullCnt;

		Item[] itemList = new Item[val];
		// CopyTo throws if itemList holds more than ItemCnt entries, so ItemCnt has to match the
		// list's size.
		user_backup.ItemInven.itemList.CopyTo(itemList, 0);

		if (m_itmeIcons.Count < invenMaxSize)
		{
			for (byte i = (byte)m_itmeIcons.Count; i < invenMaxSize; ++i)
			{
				TownInvenItemIcon itemIcon = NGUITools.AddChild(grid.gameObject, ItemIcon).GetComponent<TownInvenItemIcon>();
				m_itmeIcons.Add(itemIcon);
			}
		}

		for (byte i = 0; i < invenMaxSize; ++i)
		{
			if (val > i)
			{
				m_itmeIcons[i].ItemIconSet(itemList[i], i);

				if (clickFunc != null)
				{
					// Reassigning with = first keeps repeated refreshes from stacking handlers:
					// ItemIconClick runs, then the caller's callback.
					m_itmeIcons[i].clickFunc = ItemIconClick;
					m_itmeIcons[i].clickFunc += clickFunc;
				}
			}
			else
			{
				m_itmeIcons[i].ItemIconSet(null, -1);	// 인덱스는 -1로..
			}

			// Four columns and rows 110 units apart; slot 6 is column 2, row 1, which gives (220,
			// -110).
			m_itmeIcons[i].transform.localPosition = new Vector3(110 * (i % 4), -110 * (i / 4), 0);
			NGUITools.SetActive(m_itmeIcons[i].gameObject, true);
		}

		ItemInventorySort();
		// The bottom info panel is refreshed only in Item_One, since ModeSet keeps it hidden for
		// Item_Info.
		if (m_eInvenMode == eItemInvenMode.Item_One)
		{
			OneItemInfo.InfoSet(true);
		}
		grid.enabled = true;
		grid.Reposition();
		sv.ResetPosition();
	}

	/// <summary>
	/// Collects the items the costume icons hold and sorts them with a comparator that ranks x
	/// first only when the main character can equip x in slot 0 of the PVE deck and cannot equip y.
	/// The sorted items are written back from slot 0 with fresh indices, and the leftover slots are
	/// set empty.
	/// </summary>
	public	void	CostumeInvenSort()
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}

		NGUITools.SetActive(this.m_InvenMgr.Scroll_Costume.Parent, true);

		User user = ZenriMexMgr.MyUser;
		Character ch = user.MainCharacter;

		List<Item> temp = new List<Item>();
		
		for (byte i = 0; i < m_costumeIcons.Count; ++i)
		{
			if (m_costumeIcons[i].item != null)
			{
				temp.Add(m_costumeIcons[i].item);
			}
		}

		temp.Sort(
			delegate(Item x, Item y)
			{
				bool a = user.IsEnableItemEquip(x.OID, ch.OID, 0, eDeckType.PVE);
				bool b = user.IsEnableItemEquip(y.OID, ch.OID, 0, eDeckType.PVE);

				if (a && !b)
				{
					return -1;
				}

				return 0;
			});

		for (byte i = 0; i < m_costumeIcons.Count; ++i)
		{
			if (temp.Count > i)
			{
				m_costumeIcons[i].CostumeIconSet(temp[i], i);
			}
			else
			{
				m_costumeIcons[i].CostumeIconSet(null, -1);
			}
		}
	}

	/// <summary>
	/// The comparator checks equip slots 0 through 6 in order and ranks x first as soon as x fits a
	/// slot that y does not; otherwise it returns 0.
	/// </summary>
	public void ItemInventorySort()
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}

		NGUITools.SetActive(m_InvenMgr.Scroll_Short.Parent, true);

		User user = ZenriMexMgr.MyUser;
		Character ch = user.MainCharacter;

		List<Item> temp = new List<Item>();
		for (byte i = 0; i < m_itmeIcons.Count; ++i)
		{
			if (m_itmeIcons[i].item != null)
			{
				temp.Add(m_itmeIcons[i].item);
			}
		}

		temp.Sort(delegate(Item x, Item y)
					{
						for (byte i = 0; i < 7; ++i)
						{
							bool a = user.IsEnableItemEquip(x.OID, ch.OID, i, eDeckType.PVE);
							bool b = user.IsEnableItemEquip(y.OID, ch.OID, i, eDeckType.PVE);

							if (a && !b)
							{
								return -1;
							}
						}
						return 0;
					});

		// Each filled slot starts masked with the localized EQUIP_IMPOSSIBLE text and is unmasked
		// if its item fits any of the seven slots for the main character; empty slots are
		// unmasked.
		for (byte i = 0; i < m_itmeIcons.Count; ++i)
		{
			if (temp.Count > i)
			{
				NGUITools.SetActive(m_itmeIcons[i].mask.gameObject, true);
				m_itmeIcons[i].maskText.text = LocalizeArdor.GetUIString("EQUIP_IMPOSSIBLE", "UI_ST");

				for (byte j = 0; j < 7; j++)
				{
					if (user.IsEnableItemEquip(temp[i].OID, ch.OID, j, eDeckType.PVE))
					{
						NGUITools.SetActive(m_itmeIcons[i].mask.gameObject, false);
					}
				}

				m_itmeIcons[i].ItemIconSet(temp[i], i);
			}
			else
			{
				m_itmeIcons[i].ItemIconSet(null, -1);
				NGUITools.SetActive(m_itmeIcons[i].mask.gameObject, false);
			}
		}
	}

	/// <summary>
	/// Ignores empty slots (index -1), removes the highlight from the previous selection, then
	/// highlights the clicked slot; indices are positions in m_costumeIcons.
	/// </summary>
	void CostumeIconClick(int idx)
	{
		if (idx == -1)
		{
			return;
		}

		if (m_nSelectCostumeID > -1)
		{
			NGUITools.SetActive(m_costumeIcons[m_nSelectCostumeID].Select.gameObject, false);
		}

		m_nSelectCostumeID = idx;
		NGUITools.SetActive(m_costumeIcons[m_nSelectCostumeID].Select.gameObject, true);
	}

	void ItemIconClick(int idx)
	{
		if (idx == -1)
		{
			return;
		}

		if (m_nSelectItemID > -1)
		{
			NGUITools.SetActive(m_itmeIcons[m_nSelectItemID].select.gameObject, false);
		}

		m_nSelectItemID = idx;

		// An empty slot keeps the previous KindID, so nNowItemKindID can refer to an earlier
		// selection.
		if (m_itmeIcons[m_nSelectItemID].item != null)
		{
			m_nSelectItemKindID = m_itmeIcons[m_nSelectItemID].item.KindID;
		}

		NGUITools.SetActive(m_itmeIcons[m_nSelectItemID].select.gameObject, true);
	}

	public void	InfoSet(Item item, TownInven.BottomInfoSet? bottomSet)
	{

	}
	
	/// <summary>
	/// Passes both items and the optional reason text to the equip panel's comparison view.
	/// </summary>
	public void ItemEquipFunc(Item now, Item after, string notEquipInfo="")
	{
		EquipItem.SetItemCompare(now, after, notEquipInfo);
	}
}

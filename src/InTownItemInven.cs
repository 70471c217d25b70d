/*
 * Shows the player's non-costume items in a scrolling grid that reuses a fixed pool of icon
 * objects. ItemInvenSet runs Init, which copies the inventory list without costumes into m_Items
 * and sets the grid, scroll view and row bounds. It then lays out the pool, fills it through
 * IconSort and hooks the panel's clip movement to WarpContent. While scrolling, WarpContent moves
 * any icon that drifts more than half the pool's height from the view centre to the other edge,
 * and UpdateItem refills it with the item for its new cell. On the character and PVP-set screens
 * each filled icon gets a mask whose text comes from ItemEquipCheck when the main character cannot
 * equip the item. The m_txt buffer is shared scratch space for Init, ItemEquipCheck and SortTitle.
 */
using ZenriMex;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class InTownItemInven : MonoBehaviour
{
	/// <summary>
	/// Returns null, not an empty list, until CreateIconItem has built the pool.
	/// </summary>
	public List<TownInvenItemIcon> ItemIcons
	{
		get
		{
			if (this.m_Icons.Count <= 0)
			{
				return null;
			}
			return this.m_Icons;
		}
	}

	public int nSelectID
	{
		get
		{
			return this.m_nSelectID;
		}
	}

	public int nSelectKindID
	{
		get
		{
			return this.m_nSelectKindID;
		}
	}

	public List<Item> NowItems
	{
		get
		{
			return this.m_Items;
		}
	}

	/// <summary>
	/// Rebuilds the item list and scroll bounds from the current inventory and clears the
	/// selection. Reached through ItemInvenSet.
	/// </summary>
	private void Init()
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}
		User myUser = ZenriMexMgr.MyUser;
		Inventory itemInven = myUser.ItemInven;
		if (this.m_Items == null)
		{
			this.m_Items = new List<Item>();
		}
		// EventDelegate.Set replaces the button's callback list, so calling Init again does not
		// add a second sort handler.
		EventDelegate.Set(this.m_SortBtn.onClick, new EventDelegate.Callback(this.ItemSortFunc));
		EventDelegate.Set(this.m_QuickSortBtn.onClick, new EventDelegate.Callback(this.ItemQuickSortFunc));
		// m_TotalItem is the inventory's own list. m_Items is a separate copy, so removing
		// costumes below leaves the inventory untouched.
		this.m_TotalItem = itemInven.itemList;
		this.m_Items.Clear();
		this.m_Items.InsertRange(0, this.m_TotalItem);
		this.m_txt.Remove(0, this.m_txt.Length);
		// Runs before costumes are removed, so the count label includes costume items.
		this.m_txt.AppendFormat("({0}/{1})", this.m_Items.Count, itemInven.InvenFullCnt);
		this.m_ItemTotalCount.text = this.m_txt.ToString();
		this.m_Items.RemoveAll((Item x) => x.ItemType == eItemType.Costume_Fighter || x.ItemType == eItemType.Costume_Wizard || x.ItemType == eItemType.Costume_Archer);
		NGUITools.SetActive(this.EquipInfo.gameObject, false);
		NGUITools.SetActive(this.m_invenMgr.Scroll_Short.Parent, true);
		this.m_Scroll = this.m_invenMgr.Scroll_Short.ScrollView;
		this.m_Grid = this.m_invenMgr.Scroll_Short.Grid;
		this.CreateIconItem(this.m_Items.Count);
		this.m_nSelectID = -1;
		this.m_nSelectKindID = -1;
		// Grid cells = capacity minus the number of costumes. For example, capacity 100 with 5
		// costumes gives 95 cells.
		this.m_nTotalCnt = itemInven.InvenFullCnt - (this.m_TotalItem.Count - this.m_Items.Count);
		this.m_nTopID = 0;
		this.m_nBottomID = 0;
		this.m_nMinID = 0;
		// Row count rounded up. With 95 cells and 5 per row this is 19 rows; with 96 cells the
		// remainder raises it to 20.
		this.m_nMaxID = this.m_nTotalCnt / this.IconWidthCnt;
		if (this.m_nTotalCnt % this.IconWidthCnt > 0)
		{
			this.m_nMaxID++;
		}
		this.m_txt.Remove(0, this.m_txt.Length);
		this.m_txt.AppendFormat("{0}({1})", LocalizeArdor.GetUIString("STORE_ITEM", "UI_ST"), this.m_Items.Count);
		this.m_txt.Remove(0, this.m_txt.Length);
		this.m_txt.AppendFormat("{0}({1})", LocalizeArdor.GetUIString("STORE_COSTUME", "UI_ST"), this.m_TotalItem.Count - this.m_Items.Count);
		this.m_bNewMark = false;
	}

	/// <summary>
	/// Builds the pool of IconCreateCnt icons on the first call only. Every call then reparents the
	/// icons under the current grid and hides them. The loops index up to IconCreateCnt, so the
	/// pool size must not change between calls.
	/// </summary>
	private void CreateIconItem(int count)
	{
		if (this.m_Icons.Count <= 0)
		{
			for (byte b = 0; b < this.IconCreateCnt; b += 1)
			{
				TownInvenItemIcon component = NGUITools.AddChild(this.m_Grid.gameObject, this.itemIcon).GetComponent<TownInvenItemIcon>();
				this.m_Icons.Add(component);
			}
		}
		for (byte b = 0; b < this.IconCreateCnt; b += 1)
		{
			this.m_Icons[(int)b].transform.parent = this.m_Grid.transform;
			NGUITools.SetActive(this.m_Icons[(int)b].gameObject, false);
		}
	}

	/// <summary>
	/// Sorts m_Items and refills the icons for the rows now in view. It then lets the manager
	/// adjust the pool and refreshes the sort labels.
	/// </summary>
	private void IconSort()
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}
		User myUser = ZenriMexMgr.MyUser;
		Character mainCharacter = myUser.MainCharacter;
		InvenSortFunc.ItemSortFunc(ref this.m_Items);
		// First item index of the top visible row. With top row 4 and 5 per row this is 20, so a
		// 20-icon pool covers indices 20 to 39.
		int num = this.m_nTopID * this.IconWidthCnt;
		for (int i = num; i != this.m_Icons.Count + num; i += 1)
		{
			// Icons are matched by the item index they hold, not by their place in the pool. An
			// icon whose index is outside the visited range keeps its content.
			int num2 = this.m_Icons.FindIndex((TownInvenItemIcon x) => x.idx == i);
			if (num2 > -1)
			{
				if (this.m_Items.Count > i)
				{
					this.m_Icons[num2].ItemIconSet(this.m_Items[i], i, string.Empty);
					if (this.m_bNewMark)
					{
						this.m_Icons[num2].NewMarkUpdate();
					}
					if (this.m_Items[i] != null)
					{
						eUIState nowUIStateKey = UIStateMachine.StaticUIMachine.NowUIStateKey;
						if (nowUIStateKey == eUIState.TW_Character || nowUIStateKey == eUIState.TW_PVPSet)
						{
							NGUITools.SetActive(this.m_Icons[num2].mask.gameObject, false);
							Item item = this.m_Items[i];
							// Checks slots 0 to 6 in order. For the first slot the user cannot
							// equip, ItemEquipCheck gives a reason. The first non-empty reason is
							// shown on the mask and the loop stops.
							for (byte b = 0; b < 7; b += 1)
							{
								// The character screen checks the PVE deck; the PVP-set screen
								// checks the PVP deck.
								if (!myUser.IsEnableItemEquip(item.OID, mainCharacter.OID, b, (nowUIStateKey != eUIState.TW_Character) ? eDeckType.PVP : eDeckType.PVE))
								{
									string text = this.ItemEquipCheck(item, b, (nowUIStateKey != eUIState.TW_Character) ? eDeckType.PVP : eDeckType.PVE);
									if (!string.IsNullOrEmpty(text))
									{
										NGUITools.SetActive(this.m_Icons[num2].mask.gameObject, true);
										this.m_Icons[num2].maskText.text = text;
										break;
									}
								}
							}
						}
						else
						{
							// On other UI states the mask is cleared. On the character screens the
							// mask is cleared first and set again only when an item does not fit.
							NGUITools.SetActive(this.m_Icons[num2].mask.gameObject, false);
						}
					}
				}
				else
				{
					// An index past the end of the item list shows an empty cell with no mask.
					NGUITools.SetActive(this.m_Icons[num2].mask.gameObject, false);
					this.m_Icons[num2].ItemIconSet(null, i, string.Empty);
				}
			}
		}
		// Passes the whole pool to the manager's optional hook after all icons are filled.
		if (this.m_invenMgr.ItemIconSort != null)
		{
			this.m_invenMgr.ItemIconSort(this.m_Icons);
		}
		this.SortTitle();
	}

	/// <summary>
	/// Selection is stored as an item index, so it survives icon recycling. UpdateItem restores the
	/// highlight when an icon is refilled with that index.
	/// </summary>
	private void IconClick(int idx)
	{
		if (idx == -1)
		{
			return;
		}
		// Highlights are cleared only if something was selected before.
		if (this.m_nSelectID > -1)
		{
			for (byte b = 0; b < this.m_Icons.Count; b += 1)
			{
				NGUITools.SetActive(this.m_Icons[(int)b].select.gameObject, false);
			}
		}
		TownInvenItemIcon townInvenItemIcon = this.m_Icons.Find((TownInvenItemIcon x) => x.idx == idx);
		// Clicking an empty cell, or an index no icon holds, clears the selection.
		if (townInvenItemIcon != null && townInvenItemIcon.item != null)
		{
			NGUITools.SetActive(townInvenItemIcon.select.gameObject, true);
			this.m_nSelectKindID = townInvenItemIcon.item.KindID;
			this.m_nSelectID = idx;
		}
		else
		{
			this.m_nSelectKindID = -1;
			this.m_nSelectID = -1;
		}
	}

	/// <summary>
	/// Set as the panel's onClipMove handler in ItemInvenSet, so it runs on every scroll movement.
	/// </summary>
	private void OnMeve(UIPanel panel)
	{
		this.WarpContent();
	}

	private void WarpContent()
	{
		if (this.m_Scroll == null)
		{
			return;
		}
		UIPanel panel = this.m_Scroll.panel;
		// num is the cell height, num2 the number of pool rows, and num3 half the pool's height.
		// For example, height 100 with 20 icons at 5 per row gives 4 rows, num3 = 200 and a jump
		// of 400.
		int num = Convert.ToInt32(this.IconCellH);
		int num2 = this.m_Icons.Count / this.IconWidthCnt;
		float num3 = (float)num * (float)num2 * 0.5f;
		// Converts the panel's clip corners into grid-local space, so the centre can be compared
		// with icon local positions.
		Vector3[] array = panel.worldCorners;
		for (byte b = 0; b < 4; b += 1)
		{
			Vector3 vector = array[(int)b];
			vector = this.m_Grid.transform.InverseTransformPoint(vector);
			array[(int)b] = vector;
		}
		Vector3 vector2 = Vector3.Lerp(array[0], array[2], 0.5f);
		float num4 = num3 * 2f;
		float num5 = array[0].y - (float)num;
		float num6 = array[2].y + (float)num;
		for (int i = 0; i < this.m_Icons.Count; i += 1)
		{
			Transform transform = this.m_Icons[i].transform;
			Vector3 localPosition = transform.localPosition;
			float num7 = localPosition.y - vector2.y;
			// An icon more than half the pool height below the centre moves up by the full pool
			// height. For example, with the centre at -200, an icon at -500 (offset -300) moves to
			// -100, which is row 1.
			if (num7 < -num3)
			{
				Vector3 localPosition2 = transform.localPosition;
				localPosition2.y += num4;
				num7 = localPosition2.y - vector2.y;
				int num8 = Mathf.RoundToInt(localPosition2.y / (float)num);
				int num9 = Mathf.Abs(num8);
				// The move is applied only when the new row is not above row 0 (rows sit at
				// negative y) or when m_nMinID equals m_nMaxID. Otherwise the icon stays put.
				if (this.m_nMinID == this.m_nMaxID || (this.m_nMinID <= -num8 && num8 <= this.m_nMaxID - 1))
				{
					transform.localPosition = localPosition2;
					Vector3 localPosition3 = this.m_Icons[i].transform.localPosition;
					// Column comes from the x position. For example, x 200 with cell width 100 is
					// column 2; at row 1 with 5 per row this gives item 7.
					int num10 = Mathf.RoundToInt(localPosition3.x / this.IconCellW);
					int itemID = num10 + num9 * this.IconWidthCnt;
					// Moving upward makes this row the top. The bottom row is set three rows lower
					// only while that stays within m_nMaxID.
					if (this.m_nTopID != num9)
					{
						this.m_nTopID = num9;
						if (this.m_nTopID + 3 <= this.m_nMaxID)
						{
							this.m_nBottomID = num9 + 3;
						}
					}
					this.UpdateItem(itemID, i);
				}
			}
			else if (num7 > num3)
			{
				Vector3 localPosition4 = transform.localPosition;
				localPosition4.y -= num4;
				num7 = localPosition4.y - vector2.y;
				int num11 = Mathf.RoundToInt(localPosition4.y / (float)num);
				int num12 = Mathf.Abs(num11);
				if (this.m_nMinID == this.m_nMaxID || (this.m_nMinID <= num12 && num12 <= this.m_nMaxID - 1))
				{
					transform.localPosition = localPosition4;
					int num13 = Mathf.RoundToInt(this.m_Icons[i].transform.localPosition.x / this.IconCellW);
					int itemID2 = num13 + num12 * this.IconWidthCnt;
					// Moving downward makes this row the bottom, and the top row is set three rows
					// higher when that is not negative.
					if (this.m_nBottomID != num12)
					{
						this.m_nBottomID = num12;
						if (this.m_nBottomID - 3 >= 0)
						{
							this.m_nTopID = this.m_nBottomID - 3;
						}
					}
					this.UpdateItem(itemID2, i);
				}
			}
		}
	}

	/// <summary>
	/// Refills the pool icon at listID with the item at itemID, using the same mask rules as
	/// IconSort.
	/// </summary>
	private void UpdateItem(int itemID, int listID)
	{
		NGUITools.SetActive(this.m_Icons[listID].gameObject, true);
		// Cells at or past m_nTotalCnt lie beyond usable capacity, so the icon is hidden. Cells
		// inside capacity but past the item count show empty.
		if (itemID < this.m_nTotalCnt)
		{
			if (this.m_Items.Count > itemID)
			{
				this.m_Icons[listID].ItemIconSet(this.m_Items[itemID], itemID, string.Empty);
				if (this.m_bNewMark)
				{
					this.m_Icons[listID].NewMarkUpdate();
				}
				if (this.m_Items[itemID] != null)
				{
					eUIState nowUIStateKey = UIStateMachine.StaticUIMachine.NowUIStateKey;
					if (nowUIStateKey == eUIState.TW_Character || nowUIStateKey == eUIState.TW_PVPSet)
					{
						User myUser = ZenriMexMgr.MyUser;
						Character mainCharacter = ZenriMexMgr.MyUser.MainCharacter;
						NGUITools.SetActive(this.m_Icons[listID].mask.gameObject, false);
						Item item = this.m_Items[itemID];
						for (byte b = 0; b < 7; b += 1)
						{
							if (!myUser.IsEnableItemEquip(item.OID, mainCharacter.OID, b, (nowUIStateKey != eUIState.TW_Character) ? eDeckType.PVP : eDeckType.PVE))
							{
								string text = this.ItemEquipCheck(item, b, (nowUIStateKey != eUIState.TW_Character) ? eDeckType.PVP : eDeckType.PVE);
								if (!string.IsNullOrEmpty(text))
								{
									NGUITools.SetActive(this.m_Icons[listID].mask.gameObject, true);
									this.m_Icons[listID].maskText.text = text;
									break;
								}
							}
						}
					}
					else
					{
						NGUITools.SetActive(this.m_Icons[listID].mask.gameObject, false);
					}
				}
			}
			else
			{
				NGUITools.SetActive(this.m_Icons[listID].mask.gameObject, false);
				this.m_Icons[listID].ItemIconSet(null, itemID, string.Empty);
			}
			// Restores the highlight for the selected index. It does not turn off a highlight left
			// from the icon's previous content.
			if (this.m_nSelectID > -1 && this.m_nSelectID == itemID)
			{
				NGUITools.SetActive(this.m_Icons[listID].select.gameObject, true);
			}
			if (this.m_invenMgr.ItemIconUpdate != null)
			{
				this.m_invenMgr.ItemIconUpdate(this.m_Icons[listID]);
			}
		}
		else
		{
			NGUITools.SetActive(this.m_Icons[listID].gameObject, false);
		}
	}

	/// <summary>
	/// Returns a short reason why the main character cannot use the item in the given slot, or an
	/// empty string if none applies. The text is built in the shared m_txt buffer and returned as a
	/// copy.
	/// </summary>
	private string ItemEquipCheck(Item item, byte slotNm, eDeckType deck)
	{
		if (this.m_txt == null)
		{
			this.m_txt = new StringBuilder();
		}
		this.m_txt.Remove(0, this.m_txt.Length);
		User myUser = ZenriMexMgr.MyUser;
		Character mainCharacter = myUser.MainCharacter;
		// The byte slot number is read directly as an equip-slot value. Only the weapon, armor and
		// sub-weapon slots tie item types to a class.
		eCharacterrEquipSlot eCharacterrEquipSlot = (eCharacterrEquipSlot)slotNm;
		switch (eCharacterrEquipSlot)
		{
		case eCharacterrEquipSlot.Weapon:
			switch (item.ItemType)
			{
			case eItemType.Sword:
				// A class-bound item on another class returns that class's name and the item's
				// level. Item types not listed fall through to the later checks.
				if (mainCharacter.KindID != eCharacterKind.Fighter)
				{
					this.m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"), item.EquipLevel);
					return this.m_txt.ToString();
				}
				break;
			case eItemType.Staff:
				if (mainCharacter.KindID != eCharacterKind.Wizard)
				{
					this.m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"), item.EquipLevel);
					return this.m_txt.ToString();
				}
				break;
			case eItemType.Bow:
				if (mainCharacter.KindID != eCharacterKind.Archer)
				{
					this.m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"), item.EquipLevel);
					return this.m_txt.ToString();
				}
				break;
			}
			break;
		case eCharacterrEquipSlot.Armor:
			switch (item.ItemType)
			{
			case eItemType.Armor:
				if (mainCharacter.KindID != eCharacterKind.Fighter)
				{
					this.m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"), item.EquipLevel);
					return this.m_txt.ToString();
				}
				break;
			case eItemType.Robe:
				if (mainCharacter.KindID != eCharacterKind.Wizard)
				{
					this.m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"), item.EquipLevel);
					return this.m_txt.ToString();
				}
				break;
			case eItemType.LeatherArmor:
				if (mainCharacter.KindID != eCharacterKind.Archer)
				{
					this.m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"), item.EquipLevel);
					return this.m_txt.ToString();
				}
				break;
			}
			break;
		case eCharacterrEquipSlot.SubWeapon:
			switch (item.ItemType)
			{
			case eItemType.Shield:
				if (mainCharacter.KindID != eCharacterKind.Fighter)
				{
					this.m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"), item.EquipLevel);
					return this.m_txt.ToString();
				}
				break;
			case eItemType.MagicNote:
				if (mainCharacter.KindID != eCharacterKind.Wizard)
				{
					this.m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"), item.EquipLevel);
					return this.m_txt.ToString();
				}
				break;
			case eItemType.Quiver:
				if (mainCharacter.KindID != eCharacterKind.Archer)
				{
					this.m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"), item.EquipLevel);
					return this.m_txt.ToString();
				}
				break;
			}
			break;
		}
		// The level check applies only to slot numbers 6 and up, which is only slot 6 in the
		// callers' loops.
		if (slotNm >= 6 && item.EquipLevel > myUser.Level)
		{
			this.m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("NOT_EQUIP_INFO_0", "UI_ST"), item.EquipLevel);
			return this.m_txt.ToString();
		}
		// Rings, earrings and necklaces are checked against their own slot, whatever slot was
		// passed in.
		if (item.ItemType == eItemType.Ring || item.ItemType == eItemType.Erring || item.ItemType == eItemType.Necklace)
		{
			eCharacterrEquipSlot eCharacterrEquipSlot2 = eCharacterrEquipSlot.End;
			switch (item.ItemType)
			{
			case eItemType.Ring:
				eCharacterrEquipSlot2 = eCharacterrEquipSlot.Ring;
				break;
			case eItemType.Erring:
				eCharacterrEquipSlot2 = eCharacterrEquipSlot.Erring;
				break;
			case eItemType.Necklace:
				eCharacterrEquipSlot2 = eCharacterrEquipSlot.Necklace;
				break;
			}
			bool flag = mainCharacter.IsEnableEquipItem(item, (byte)eCharacterrEquipSlot2, deck);
			// The refusal is skipped when the item is already equipped on this character in the
			// checked deck. PVE uses EquipedChaOID and PVP uses PVPEquipedChaOID.
			if (!flag && mainCharacter.OID != ((deck != eDeckType.PVE) ? item.PVPEquipedChaOID : item.EquipedChaOID))
			{
				// Turns literal backslash-n sequences in the localized text into real line breaks.
				return LocalizeArdor.GetUIString("NOT_EQUIP_INFO_5", "UI_ST").Replace("\\n", "\n");
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Sets a one-character mark on the quick-sort button and a "sort + criterion" caption. An
	/// unlisted sort key leaves the mark as it was and empties the caption.
	/// </summary>
	private void SortTitle()
	{
		this.m_txt.Remove(0, this.m_txt.Length);
		switch (InvenSortFunc.ItemSortKey)
		{
		case InvenSortFunc.eSortItem.PICKUP:
			this.m_QuickSortTxt.text = "P";
			this.m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_NOWTAKE", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.RANK_UP:
			this.m_QuickSortTxt.text = "▲";
			this.m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_HIGHRANK", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.RANK_DOWN:
			this.m_QuickSortTxt.text = "▼";
			this.m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_LOWRANK", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.LEVEL_UP:
			this.m_QuickSortTxt.text = "▲";
			this.m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_HIGHLEVEL", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.LEVEL_DOWN:
			this.m_QuickSortTxt.text = "▼";
			this.m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_LOWLEVEL", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.FIGHTER:
			this.m_QuickSortTxt.text = "F";
			this.m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_WARRIOR", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.WIZARD:
			this.m_QuickSortTxt.text = "W";
			this.m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_WIZARD", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.ARCHER:
			this.m_QuickSortTxt.text = "A";
			this.m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_ANCHER", "UI_ST"));
			break;
		case InvenSortFunc.eSortItem.EQUAL_SET:
			this.m_QuickSortTxt.text = "E";
			this.m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BUTTON_SORT", "UI_ST"), LocalizeArdor.GetUIString("SORT_EQUAL_ITEM", "UI_ST"));
			break;
		}
		this.m_SortTxt.text = this.m_txt.ToString();
	}

	/// <summary>
	/// Entry point that shows the inventory. It must run before AddItem, RemoveItem or scrolling,
	/// because Init sets the item list, grid and scroll view they use.
	/// </summary>
	public void ItemInvenSet(TownInven.VoidClickFunc clickFunc = null, bool bnewMark = false)
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}
		this.Init();
		this.m_bNewMark = bnewMark;
		for (byte b = 0; b < this.m_Icons.Count; b += 1)
		{
			if (clickFunc != null)
			{
				// IconClick runs before the caller's handler, so the selection is already updated
				// when the caller runs. With no clickFunc, the icons keep their existing handlers.
				this.m_Icons[(int)b].clickFunc = new TownInven.VoidClickFunc(this.IconClick);
				this.m_Icons[(int)b].clickFunc += clickFunc;
			}
			// Lays the pool out row by row. Icon b goes to column b % width and row b / width; for
			// example, icon 7 at 5 per row sits at column 2, row 1.
			this.m_Icons[(int)b].transform.localPosition = new Vector3(this.IconCellW * (float)(b % this.IconWidthCnt), -this.IconCellH * (float)(b / this.IconWidthCnt), 0f);
			// Sets each icon's index to its pool position, so the top-row-0 pass in IconSort finds
			// icons 0 to Count-1.
			this.m_Icons[(int)b].ItemIconSet(null, (int)b, string.Empty);
			NGUITools.SetActive(this.m_Icons[(int)b].gameObject, true);
		}
		this.IconSort();
		// The grid is turned off so it does not re-layout the icons that WarpContent moves by
		// hand.
		this.m_Grid.enabled = false;
		this.m_Scroll.panel.onClipMove = new UIPanel.OnClippingMoved(this.OnMeve);
		this.m_Scroll.ResetPosition();
	}

	public void IconDisable()
	{
		for (byte b = 0; b < this.m_Icons.Count; b += 1)
		{
			NGUITools.SetActive(this.m_Icons[(int)b].gameObject, false);
		}
	}

	/// <summary>
	/// Records a selection by item index without lighting any icon; UpdateItem lights it when an
	/// icon shows that index. An out-of-range index returns before the highlights are cleared.
	/// </summary>
	public void ItemSelect(int idx)
	{
		if (idx >= this.NowItems.Count)
		{
			return;
		}
		for (byte b = 0; b < this.m_Icons.Count; b += 1)
		{
			NGUITools.SetActive(this.m_Icons[(int)b].select.gameObject, false);
		}
		if (this.NowItems.Count <= 0)
		{
			return;
		}
		Item item = this.NowItems[idx];
		if (item == null)
		{
			return;
		}
		this.m_nSelectKindID = item.KindID;
		this.m_nSelectID = idx;
	}

	/// <summary>
	/// Takes the item from the inventory list, so only items already in the inventory can be shown.
	/// An OID already present is added again, and the list is then re-sorted.
	/// </summary>
	public void AddItem(ulong OID)
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}
		Item item = this.m_TotalItem.Find((Item x) => x.OID == OID);
		if (item == null)
		{
			return;
		}
		this.m_Items.Add(item);
		this.IconSort();
	}

	public void RemoveItem(ulong OID)
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}
		// Only the first entry with the OID is removed.
		int num = this.m_Items.FindIndex((Item x) => x.OID == OID);
		if (num < 0)
		{
			return;
		}
		this.m_Items.RemoveAt(num);
		this.IconSort();
	}

	/// <summary>
	/// Shows the bottom panel in Select mode.
	/// </summary>
	public void SelectInfoSet(Item item = null, TownInven.BottomInfoSet? bottomSet = null)
	{
		NGUITools.SetActive(this.StackInfo.gameObject, true);
		this.m_eInven = InTownItemInven.eInvenMode.Select;
		this.StackInfo.InfoSet(false);
	}

	public void StackInfoSet()
	{
		NGUITools.SetActive(this.StackInfo.gameObject, true);
		this.m_eInven = InTownItemInven.eInvenMode.Stack;
		this.StackInfo.InfoSet(true);
	}

	/// <summary>
	/// Shows the comparison panel that Init hides.
	/// </summary>
	public void EquipFunc(Item now, Item after, string notEquipInfo = "")
	{
		NGUITools.SetActive(this.EquipInfo.gameObject, true);
		this.EquipInfo.SetItemCompare(now, after, notEquipInfo);
	}

	public void ItemSortFunc()
	{
		// The popup gets IconSort as its callback, so the grid is re-sorted once a sort option is
		// chosen.
		UIStateMachine.ShowPopup("InInvenSortItem", UIStateMachine.StaticUIMachine.rootEvent.transform, 51, new Action(this.IconSort), null, null, 0f);
	}

	public void ItemQuickSortFunc()
	{
		InvenSortFunc.ItemQuickFunc(new Action(this.IconSort));
	}

	[HideInInspector]
	public TownInven m_invenMgr;

	public GameObject itemIcon;

	public TownInvenItemEquip EquipInfo;

	public TownInvenBottom_OneItem StackInfo;

	public UILabel m_ItemTotalCount;

	private InTownItemInven.eInvenMode m_eInven;

	/// <summary>
	/// The inventory's full list, costumes included. m_Items is the filtered copy that is shown.
	/// </summary>
	private List<ZenriMex.Item> m_TotalItem;

	public UIButton m_SortBtn;

	public UIButton m_QuickSortBtn;

	public UILabel m_SortTxt;

	public UILabel m_QuickSortTxt;

	/// <summary>
	/// Pool of recycled icons. Each holds the item index it shows, not a fixed cell.
	/// </summary>
	private List<TownInvenItemIcon> m_Icons = new List<TownInvenItemIcon>();

	/// <summary>
	/// Pool size. WarpContent takes Count / IconWidthCnt as the pool's row count.
	/// </summary>
	public int IconCreateCnt;

	public int IconWidthCnt;

	public float IconCellW;

	public float IconCellH;

	private UIScrollView m_Scroll;

	private UIGrid m_Grid;

	private int m_nMinID;

	/// <summary>
	/// Number of grid rows, rounded up, as derived in Init.
	/// </summary>
	private int m_nMaxID;

	/// <summary>
	/// Rows at the top and bottom of the recycled window, updated by WarpContent. IconSort starts
	/// filling from m_nTopID.
	/// </summary>
	private int m_nTopID;

	private int m_nBottomID;

	/// <summary>
	/// Usable cells: capacity minus costumes. UpdateItem hides icons past it.
	/// </summary>
	private int m_nTotalCnt;

	/// <summary>
	/// Selected item index, or -1 when nothing is selected.
	/// </summary>
	private int m_nSelectID = -1;

	private int m_nSelectKindID = -1;

	private List<ZenriMex.Item> m_Items = new List<ZenriMex.Item>();

	private bool m_bNewMark;

	/// <summary>
	/// Shared scratch buffer. Each user clears it first, so a string taken from it must be copied
	/// out with ToString before the next use.
	/// </summary>
	private StringBuilder m_txt = new StringBuilder();

	private enum eInvenMode
	{
		Stack,
		Select
	}
}

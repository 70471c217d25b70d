/*
 * Shows the signed-in user's equipment inventory as a grid of icons and reuses the icon objects
 * between refreshes. ReflashState runs when the window is enabled and on each global event while
 * it stays enabled. It calls UpdateList, which rebuilds icon data only when the inventory changed;
 * otherwise it just re-sorts (on a full refresh) and redraws. It then lays out the grid and
 * updates the sort labels. Clicking an icon opens an equip popup after checks against the current
 * main character and deck type, and the sort buttons feed back into the same refresh.
 */
using ZenriMex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using UnityEngine;

public class NHWindow_Character_EquipItemInv : MonoBehaviour {
	/// <summary>
	/// Passed to every icon, the sort and the popups; in SortMethod a nonzero value selects the PVP
	/// equip owner instead of the normal one.
	/// </summary>
	public eDeckType deckType;

	public UIScrollView uiScvIdentified;

	public UIGrid uiGridIdentified;
	public UITable uiTabItems;

	public NHGUIItem_EquipIcon uiGoEquipItemIcon;

	public UIButton uiButtonQuickSort;
	public UILabel uiLabQuickSort;

	public UIButton uiButtonSort;
	public UILabel uiLabSort;

	public UIButton uiBtnAutoEquip;

	/// <summary>
	/// Located in Awake among the scroll view's children, then switched to item-inventory mode and
	/// shown.
	/// </summary>
	NHGUIItem_InvenPlus m_InvenSlotSaleItem = null;

	/// <summary>
	/// Snapshot of the inventory list as last rendered, compared in UpdateList to detect changes.
	/// </summary>
	List<Item>				loadedItems = new List<Item>();
	/// <summary>
	/// Icon pool indexed by slot; this class only adds to it and never removes icons.
	/// </summary>
	List<NHGUIItem_EquipIcon>	loadedEquipIcons = new List<NHGUIItem_EquipIcon>();

	private void Awake() {
		if(uiButtonQuickSort != null) {
			uiButtonQuickSort.onClick.Set(() => {
				NHGUIItem_EquipIcon.IocnQuickSort();
				// false forces a full refresh, so the icons are re-sorted and the scroll view is
				// reset.
				ReflashState(false);
			});
		}

		if(uiButtonSort != null) {
			uiButtonSort.onClick.Set(() => {
				if(NHGUIPopup<NHPopup_EquipItemInvenSort>.isVisible == false) {
					NHGUIPopup<NHPopup_EquipItemInvenSort>.Show(param => {
						// Runs when the sort popup finishes, so the newly chosen order is applied.
						ReflashState(false);
					});
				}
			});
		}

		if(uiBtnAutoEquip != null) {
			uiBtnAutoEquip.onClick.Set(OnClickItemAutoEquip);
		}

		if(m_InvenSlotSaleItem == null) {
			// Passing true includes inactive children, so the slot is found even while it is
			// hidden; if several children carry the component, the last one found is kept.
			var t = uiScvIdentified.GetComponentsInChildren<Transform>(true);
			if(t != null) {
				Array.ForEach(t, x => {
					if(x.GetComponent<NHGUIItem_InvenPlus>() != null) {
						m_InvenSlotSaleItem = x.GetComponent<NHGUIItem_InvenPlus>();
						m_InvenSlotSaleItem.uieInvMode = NHGUIItem_InvenPlus.InvenMode.ItemInv;
						m_InvenSlotSaleItem.gameObject.SetActive(true);
					}
				});
			}
		}
	}

	private void OnEnable() {
		// Refreshes before subscribing so the first frame is correct; OnDisable unsubscribes so a
		// hidden window gets no events.
		ReflashState(false);
		NHGlobalEvent.Add(ReflashState);
	}

	private void OnDisable() {
		NHGlobalEvent.Remove(ReflashState);
	}

	/// <summary>
	/// The default true, used by global events, only updates contents; false also re-sorts the
	/// icons and scrolls back to the top.
	/// </summary>
	void ReflashState(bool _onlyBody = true) {
		if(gameObject.activeSelf == false)
			return;

		int _count = 0;
		string _quicksort = string.Empty;
		string _sortname = string.Empty;

		UpdateList(_onlyBody);
		uiGridIdentified.Reposition();
		if(uiTabItems != null)
			uiTabItems.Reposition();

		// Reads the current sort and quick-sort captions from the icon class's static sort state.
		NHGUIItem_EquipIcon.IconSortInfo(out _count, out _quicksort, out _sortname);
		if(uiLabSort != null)
			uiLabSort.text = _sortname;
		if(uiLabQuickSort != null)
			uiLabQuickSort.text = _quicksort;

		if(!_onlyBody)
			uiScvIdentified.ResetPosition();
	}
	
	void UpdateList(bool _onlybody) {
		User _myUser = ArdorServer.MyUser;

		NHGUIItem_EquipIcon _newIcon = null;

		List<Item> _curInvenlist = _myUser.ItemInven.itemList;

		// Rebuilds when the list differs element by element from the snapshot, or when the slot
		// count differs from the snapshot's length.
		if(!loadedItems.SequenceEqual(_curInvenlist) || _myUser.ItemInven.invenCount != loadedItems.Count) {
			loadedItems.Clear();
			loadedItems.InsertRange(0, _curInvenlist);

			// Loops over slots, not items: with 30 slots and 25 items, icons 0 to 24 get items and
			// icons 25 to 29 are set up as empty slots.
			for(int i = 0, max = _myUser.ItemInven.invenCount; i < max; i++) {
				// The pool grows lazily; an icon is created only for a slot index that has none
				// yet.
				if(loadedEquipIcons.Count <= i) {
					_newIcon = (NGUITools.AddChild(uiGridIdentified.gameObject, uiGoEquipItemIcon.gameObject).GetComponent<NHGUIItem_EquipIcon>());
					_newIcon.gameObject.name = string.Format("{0}_{1}", uiGoEquipItemIcon.name, i);

					_newIcon.SetMode(NHGUIItem_EquipIcon.eType.Inven);

					loadedEquipIcons.Add(_newIcon);
				} else {
					_newIcon = loadedEquipIcons[i];
				}

				if(_curInvenlist.Count > i) {
					_newIcon.SetItemInfo(_curInvenlist[i], OnClickItem, deckType);
				} else {
					_newIcon.SetItemInfo(OnClickItem, deckType);
				}

				_newIcon.ReflashState(true);
			}

			Dictionary<int, int>	ItemCountDic = new Dictionary<int, int>();
			// Reorders the pooled icons in place; each icon is then re-parented under the grid.
			NHGUIItem_EquipIcon.OnIconSortFunc(ref loadedEquipIcons, deckType);
		
			loadedEquipIcons.ForEach(x => {
				x.cachedGameObject.transform.parent = uiGridIdentified.transform;

				// Icons with a nonzero kind are renamed Name_n, where n counts that kind in sorted
				// order, e.g. three icons of kind 5 become X_1, X_2 and X_3; empty slots keep
				// their index name.
				if(x.KindID != 0) {
					if(!ItemCountDic.ContainsKey(x.KindID)) {
						ItemCountDic.Add(x.KindID, 0);
					}
					ItemCountDic[x.KindID]++;
					// Clears the shared StringBuilder before reusing it.
					NHCommonUtils.sb.Length = 0;
					NHCommonUtils.sb.AppendFormat("{0}_{1}", x.Name, ItemCountDic[x.KindID]);
					x.gameObject.name = NHCommonUtils.sb.ToString();
				
				}
			});
		} else {
			// Inventory unchanged: a full refresh still re-sorts, and every icon is redrawn either
			// way.
			if(!_onlybody) {
				NHGUIItem_EquipIcon.OnIconSortFunc(ref loadedEquipIcons, deckType);

				loadedEquipIcons.ForEach(x => {
					x.cachedGameObject.transform.parent = uiGridIdentified.transform;
				});
			}

			for(int i = 0, max = loadedEquipIcons.Count; i < max; ++i) {
				_newIcon = loadedEquipIcons[i];
				_newIcon.ReflashState(true);
			}
		}
	}

	/// <summary>
	/// Comparator that puts icons the main character can equip first; among those, icons equipped
	/// on that character come first. E.g. x equipable and y not returns -1; two equally ranked
	/// icons return 0.
	/// </summary>
	int SortMethod(NHGUIItem_EquipIcon x, NHGUIItem_EquipIcon y) {
		Character _mainChar = NHUIHelper.curMainChar;

		int _state = x.GetEquipItem.TableData.IsEquipAble(_mainChar.KindID) ? 1 : 0;
		int _otherState = y.GetEquipItem.TableData.IsEquipAble(_mainChar.KindID) ? 1 : 0;

		if(_state > _otherState)
			return -1;
		else if(_state < _otherState)
			return 1;
		else {
			if(_state == 1 && _otherState == 1) {
				// An icon counts as equipped only if it holds a real item whose owner for this
				// deck type matches the main character's OID.
				int _equip = (x.IsInstEquipItem && ((byte)deckType > 0 ? x.GetEquipItem.PVPEquipedChaOID : x.GetEquipItem.EquipedChaOID) == _mainChar.OID) ? 1 : 0;
				int _otherEquip = (y.IsInstEquipItem && ((byte)deckType > 0 ? y.GetEquipItem.PVPEquipedChaOID : y.GetEquipItem.EquipedChaOID) == _mainChar.OID) ? 1 : 0;

				if(_equip > _otherEquip)
					return -1;
				else if(_equip < _otherEquip)
					return 1;
			}
		}

		return 0;
	}

	/// <summary>
	/// Empty slots are ignored. Items already equipped on the main character, or not equipable by
	/// its class, show a message instead. Otherwise set items open the set-detail popup and other
	/// items open the regular one. choiceItem holds the item while the popup is open and is cleared
	/// in its close callback, and the isVisible check stops the popup opening twice.
	/// </summary>
	void OnClickItem(NHGUIItem_EquipIcon icon) {
		if(icon.IsInstEquipItem == false)
			return;

		Item _Item = icon.GetEquipItem;
		if(_Item.isCharacterEquipCheck(deckType, NHUIHelper.curMainChar.OID)) {
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_ITEM_AREADYEQUIP));
			return;
		}

		if(!_Item.TableData.IsEquipAble(NHUIHelper.curMainChar.KindID)) {
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_ITEM_NOTEQUIPCLASS));
			return;
		}

		if(_Item.SetItemID > 0) {
			if(NHGUIPopup<NHPopup_EquipSetItemDetailSelect>.isVisible == false) {
				NHUIHelper.choiceItem = _Item;
				NHGUIPopup<NHPopup_EquipSetItemDetailSelect>.Show(param2 => {
					NHUIHelper.choiceItem = null;
				}, icon.GetEquipItem, NHPopup_EquipSetItemDetailSelect.eMode.Equip, deckType);
			}
		} else {
			if(NHGUIPopup<NHPopup_EquipItemDetailSelect>.isVisible == false) {
				NHUIHelper.choiceItem = _Item;
				NHGUIPopup<NHPopup_EquipItemDetailSelect>.Show(param2 => {
					NHUIHelper.choiceItem = null;
				}, icon.GetEquipItem, NHPopup_EquipItemDetailSelect.eMode.Equip, deckType);
			}
		}
		
	}

	void OnClickItemAutoEquip() {
		User _mUser = ArdorServer.MyUser;
		// A result of 1 shows the all-already-equipped message, 2 shows the no-target message, and
		// any other value opens the auto-equip selection popup.
		byte reType = _mUser.isEnableAutoEquip(eCharacterKind.None, deckType);
		switch(reType) {
			case 1:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_ITEM_AREADYEQUIPALL));
			break;
			case 2:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_ITEM_NOTAUTOTARGET));
			break;
			default:
			NHGUIPopup<NHPopup_AutoEquipItemSelect>.Show(deckType);
			break;
		}
	}

}

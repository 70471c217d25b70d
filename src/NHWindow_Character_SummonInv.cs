/*
 * Shows the signed-in user's summon inventory as a grid of reusable icons, in the same way as the
 * equipment inventory window. ReflashState runs when enabled and on global events; it calls
 * UpdataList, repositions the grid and table, and refreshes the sort captions. UpdataList rebuilds
 * icon data only when the summon list or slot count changed; otherwise it redraws, re-sorting only
 * on a full refresh. Clicking a summon opens its detail popup unless it is already equipped on the
 * main character.
 */
using ZenriMex;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NHWindow_Character_SummonInv : MonoBehaviour {
	public eDeckType deckType;

	public UIScrollView uiScvIdentified;

	public UIGrid uiGridIdentified;
	public UITable uiTabSummons;

	public NHGUIItem_SummonIconLong uiGoSummonIcon;

	public UIButton uiButtonQuickSort;
	public UILabel uiLabQuickSort;

	public UIButton uiButtonSort;
	public UILabel uiLabSort;

	public UIButton uiBtnAutoEquip;

	/// <summary>
	/// Found among the scroll view's children in Awake and set to summon-inventory mode.
	/// </summary>
	NHGUIItem_InvenPlus m_InvenSlotSaleItem = null;

	GameObject goGrid;
	Transform trGrid;

	List<Summons> loadedSummons = new List<Summons>();
	/// <summary>
	/// Icon pool indexed by slot; this class only adds to it and never removes icons.
	/// </summary>
	List<NHGUIItem_SummonIconLong> loadedSummonIcons = new List<NHGUIItem_SummonIconLong>();

	private void Awake() {
		if(uiButtonQuickSort != null) {
			uiButtonQuickSort.onClick.Set(() => {
				NHGUIItem_SummonIconLong.IocnQuickSort();
				// A full refresh re-sorts the icons and resets the scroll position.
				ReflashState(false);
			});
		}

		if(uiButtonSort != null) {
			uiButtonSort.onClick.Set(() => {
				if(NHGUIPopup<NHPopup_SummonInvenSort>.isVisible == false) {
					NHGUIPopup<NHPopup_SummonInvenSort>.Action
					.Show()
					.OnFinished(() => {
						// Applies the order chosen in the sort popup once it finishes.
						ReflashState(false);
					});
				}
			});
		}

		if(m_InvenSlotSaleItem == null) {
			// Inactive children are included, so a hidden slot is still found; if several match,
			// the last one found is kept.
			var t = uiScvIdentified.GetComponentsInChildren<Transform>(true);
			if(t != null) {
				Array.ForEach(t, x => {
					if(x.GetComponent<NHGUIItem_InvenPlus>() != null) {
						m_InvenSlotSaleItem = x.GetComponent<NHGUIItem_InvenPlus>();
						m_InvenSlotSaleItem.uieInvMode = NHGUIItem_InvenPlus.InvenMode.SummonInv;
						m_InvenSlotSaleItem.gameObject.SetActive(true);
					}
				});
			}
		}

		goGrid = uiGridIdentified.gameObject;
		trGrid = uiGridIdentified.transform;
	}

	private void OnEnable() {
		// Refreshes first, then subscribes; OnDisable unsubscribes again.
		ReflashState(false);
		NHGlobalEvent.Add(ReflashState);
	}

	private void OnDisable() {
		NHGlobalEvent.Remove(ReflashState);
	}

	/// <summary>
	/// true redraws contents only; false also re-sorts and resets the scroll view.
	/// </summary>
	void ReflashState(bool _onlyBody = true) {
		if(gameObject.activeSelf == false)
			return;

		int _count = 0;
		string _quicksort = string.Empty;
		string _sortname = string.Empty;

		UpdataList(_onlyBody);

		uiGridIdentified.Reposition();

		if(uiTabSummons != null)
			uiTabSummons.Reposition();

		NHGUIItem_SummonIconLong.IconSortInfo(out _count, out _quicksort, out _sortname);

		if(uiLabSort != null)
			uiLabSort.text = _sortname;

		if(uiLabQuickSort != null)
			uiLabQuickSort.text = _quicksort;

		if(!_onlyBody)
			uiScvIdentified.ResetPosition();
	}
	
	void UpdataList(bool _onlybody) {
		User _mUser = ArdorServer.MyUser;
		SummonsInven _inven = _mUser.SummonInven;

		NHGUIItem_SummonIconLong _newIcon = null;

		List<Summons> _curInvenlist = _inven.summonsList;

		// Rebuilds when the summon list differs from the snapshot or the slot count differs from
		// its length.
		if(!loadedSummons.SequenceEqual(_curInvenlist) || _inven.InvenCnt != loadedSummons.Count) {
			loadedSummons.Clear();
			loadedSummons.InsertRange(0, _curInvenlist);


			// Iterates slots: indexes beyond the summon list are set up as empty slots.
			for(int i = 0, max = _inven.InvenCnt; i < max; i++) {
				if(loadedSummonIcons.Count <= i) {
					_newIcon = (NGUITools.AddChild(uiGridIdentified.gameObject, uiGoSummonIcon.gameObject).GetComponent<NHGUIItem_SummonIconLong>());
					_newIcon.SetMode(NHGUIItem_SummonIconLong.eType.Inven);

					loadedSummonIcons.Add(_newIcon);
				} else {
					_newIcon = loadedSummonIcons[i];
				}

				if(_curInvenlist.Count > i) {
					_newIcon.SetSummonInfo(_curInvenlist[i], OnClickItem, deckType);
				} else {
					_newIcon.SetSummonInfo(OnClickItem, deckType);
				}

				_newIcon.ReflashState(true);
			}

			Dictionary<int, int>	ItemCountDic = new Dictionary<int, int>();
			// Sorts the pool in place, then each icon is re-parented under the grid and summons
			// are named Name_n by per-kind count, e.g. two of kind 7 become Y_1 and Y_2.
			NHGUIItem_SummonIconLong.OnIconSortFunc(ref loadedSummonIcons, deckType);

			loadedSummonIcons.ForEach(x => {
				x.cachedGameObject.transform.parent = uiGridIdentified.transform;

				if(x.KindID != 0) {
					if(!ItemCountDic.ContainsKey(x.KindID)) {
						ItemCountDic.Add(x.KindID, 0);
					}
					ItemCountDic[x.KindID]++;
					NHCommonUtils.sb.Length = 0;
					NHCommonUtils.sb.AppendFormat("{0}_{1}", x.Name, ItemCountDic[x.KindID]);
					x.gameObject.name = NHCommonUtils.sb.ToString();
				}
			});
		} else {
			// No change: only a full refresh re-sorts, but every icon is redrawn.
			if(!_onlybody) {
				NHGUIItem_SummonIconLong.OnIconSortFunc(ref loadedSummonIcons, deckType);

				loadedSummonIcons.ForEach(x => {
					x.cachedGameObject.transform.parent = uiGridIdentified.transform;
				});
			}

			for(int i = 0, max = loadedSummonIcons.Count; i < max; ++i) {
				_newIcon = loadedSummonIcons[i];
				_newIcon.ReflashState(true);
			}
		}
	}

	/// <summary>
	/// Ignores empty slots and clicks while the detail popup is already open; summons already
	/// equipped on the main character for this deck show a message instead.
	/// </summary>
	void OnClickItem(NHGUIItem_SummonIconLong _item) {
		if(_item.IsInstSummons == false)
			return;

		if(NHGUIPopup<NHPopup_SummonDetailSelect>.isVisible)
			return;

		if(_item.GetSummons.isCharacterEquipCheck(deckType, NHUIHelper.curMainChar)) {
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_AREADYEQUIPTOUCH));
			return;
		}

		NHGUIPopup<NHPopup_SummonDetailSelect>.Show(_item.GetSummons, NHPopup_SummonDetailSelect.eMode.Character_Inven, deckType);
	}

}

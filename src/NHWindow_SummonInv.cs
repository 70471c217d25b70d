/*
 * Shows the player's summon inventory as a grid of NHGUIItem_SummonIconLong icons, one per
 * inventory slot, reusing icons between refreshes. SetInvenInfo fills the icons from the user's
 * summon list and stores optional click, per-icon setup and sort callbacks. ReflashState grows,
 * sorts, names and lays out the icons. While the NHPopup_SummonSell popup is visible, clicks go
 * through a sell path: accepted summons move into the sell popup and their slot is emptied.
 * OnAddItem is passed to the popup so it can put a summon back into an empty slot.
 */
using System;
using System.Collections.Generic;
using ZenriMex;
using UnityEngine;

public class NHWindow_SummonInv : MonoBehaviour
{
	public UIScrollView uiScvIdentified;

	public UITable uiTableIIdentified;

	public UIGrid uiGridIdentified;

	public GameObject uiGoSummonIcon;

	public UIButton uiButtonQuickSort;

	public UILabel uiLabQuickSort;

	public UIButton uiButtonSort;

	public UILabel uiLabSort;

	public UIButton uiButtonSell;

	/// <summary>
	/// Icon pool, one per inventory slot. Icons are added but never removed here, and the sort
	/// callback may replace the list with a reordered one.
	/// </summary>
	private List<NHGUIItem_SummonIconLong> loadedSummonIcons = new List<NHGUIItem_SummonIconLong>();

	private Action<NHGUIItem_SummonIconLong> OnInvIconClickFunc;

	private Action<NHGUIItem_SummonIconLong> OnInvIconSetFunc;

	private Func<List<NHGUIItem_SummonIconLong>, List<NHGUIItem_SummonIconLong>> OnInvIconSortFunc;

	/// <summary>
	/// Set in Awake from the scroll view's children, and placed in summon-inventory mode.
	/// </summary>
	private NHGUIItem_InvenPlus m_InvenSlotSaleItem;

	private bool m_bSellMode;

	private void Awake()
	{
		if (this.uiButtonQuickSort != null)
		{
			EventDelegate.Set(this.uiButtonQuickSort.onClick, delegate()
			{
				NHGUIItem_SummonIconLong.IocnQuickSort();
				this.ReflashState(false);
			});
		}
		if (this.uiButtonSort != null)
		{
			EventDelegate.Set(this.uiButtonSort.onClick, delegate()
			{
				if (!NHGUIPopup<NHPopup_SummonInvenSort>.isVisible)
				{
					NHGUIPopup<NHPopup_SummonInvenSort>.Show(delegate(PopupReply param)
					{
						this.ReflashState(false);
					});
				}
			});
		}
		if (this.uiButtonSell != null)
		{
			EventDelegate.Set(this.uiButtonSell.onClick, new EventDelegate.Callback(this.OnClickSellMode));
		}
		if (this.m_InvenSlotSaleItem == null)
		{
			// The search includes inactive children. If several children carry
			// NHGUIItem_InvenPlus, the last one found is kept and every match is activated.
			Transform[] componentsInChildren = this.uiScvIdentified.GetComponentsInChildren<Transform>(true);
			if (componentsInChildren != null)
			{
				Array.ForEach<Transform>(componentsInChildren, delegate(Transform x)
				{
					if (x.GetComponent<NHGUIItem_InvenPlus>() != null)
					{
						this.m_InvenSlotSaleItem = x.GetComponent<NHGUIItem_InvenPlus>();
						this.m_InvenSlotSaleItem.uieInvMode = NHGUIItem_InvenPlus.InvenMode.SummonInv;
						this.m_InvenSlotSaleItem.gameObject.SetActive(true);
					}
				});
			}
		}
	}

	/// <summary>
	/// Binds icons to inventory slots. Icon i shows summonsList[i], or an empty slot when i is past
	/// the list's end. The whole view is then refreshed.
	/// </summary>
	public void SetInvenInfo(bool _onlyBody = false, Action<NHGUIItem_SummonIconLong> OnInvIconClickFunc = null, Action<NHGUIItem_SummonIconLong> OnInvIconSetFunc = null, Func<List<NHGUIItem_SummonIconLong>, List<NHGUIItem_SummonIconLong>> OnInvIconSortFunc = null)
	{
		User myUser = ArdorServer.MyUser;
		SummonsInven summonInven = myUser.SummonInven;
		List<Summons> summonsList = myUser.SummonInven.summonsList;
		// A null argument keeps the callback set by an earlier call instead of clearing it.
		if (OnInvIconClickFunc != null)
		{
			this.OnInvIconClickFunc = OnInvIconClickFunc;
		}
		if (OnInvIconSetFunc != null)
		{
			this.OnInvIconSetFunc = OnInvIconSetFunc;
		}
		if (OnInvIconSortFunc != null)
		{
			this.OnInvIconSortFunc = OnInvIconSortFunc;
		}
		NHGUIItem_SummonIconLong nhguiitem_SummonIconLong = null;
		for (int i = 0; i < summonInven.InvenCnt; i++)
		{
			if (this.loadedSummonIcons.Count <= i)
			{
				nhguiitem_SummonIconLong = NGUITools.AddChild(this.uiGridIdentified.gameObject, this.uiGoSummonIcon).GetComponent<NHGUIItem_SummonIconLong>();
				nhguiitem_SummonIconLong.gameObject.name = string.Format("{0}_{1}", this.uiGoSummonIcon.name, i);
				nhguiitem_SummonIconLong.SetMode(NHGUIItem_SummonIconLong.eType.Info);
				this.loadedSummonIcons.Add(nhguiitem_SummonIconLong);
			}
			else
			{
				nhguiitem_SummonIconLong = this.loadedSummonIcons[i];
			}
			if (summonsList.Count > i)
			{
				nhguiitem_SummonIconLong.SetSummonInfo(summonsList[i], new Action<NHGUIItem_SummonIconLong>(this.OnClickItem), eDeckType.All);
			}
			else
			{
				nhguiitem_SummonIconLong.SetSummonInfo(new Action<NHGUIItem_SummonIconLong>(this.OnClickItem), eDeckType.All);
			}
		}
		this.ReflashState(_onlyBody);
	}

	/// <summary>
	/// Refreshes icon layout and labels. _onlyBody true keeps the scroll position, false snaps the
	/// scroll view back to its start.
	/// </summary>
	private void ReflashState(bool _onlyBody)
	{
		int num = 0;
		string text = string.Empty;
		string text2 = string.Empty;
		User myUser = ArdorServer.MyUser;
		SummonsInven summonInven = myUser.SummonInven;
		NHGUIItem_SummonIconLong nhguiitem_SummonIconLong = null;
		// Adds empty icons when the inventory has gained slots since the last fill.
		if (summonInven.InvenCnt > this.loadedSummonIcons.Count)
		{
			for (int i = this.loadedSummonIcons.Count; i < summonInven.InvenCnt; i++)
			{
				nhguiitem_SummonIconLong = NGUITools.AddChild(this.uiGridIdentified.gameObject, this.uiGoSummonIcon).GetComponent<NHGUIItem_SummonIconLong>();
				nhguiitem_SummonIconLong.gameObject.name = string.Format("{0}_{1}", this.uiGoSummonIcon.name, i);
				nhguiitem_SummonIconLong.SetMode(NHGUIItem_SummonIconLong.eType.Info);
				nhguiitem_SummonIconLong.SetSummonInfo(new Action<NHGUIItem_SummonIconLong>(this.OnClickItem), eDeckType.All);
				this.loadedSummonIcons.Add(nhguiitem_SummonIconLong);
			}
		}
		Dictionary<int, int> ItemCountDic = new Dictionary<int, int>();
		// After sorting, each filled icon is renamed Name_n, numbering the icons of each KindID in
		// sorted order. Example: two icons of kind 7 become "Name_1" and "Name_2". Icons with
		// KindID 0 keep their names.
		if (this.OnInvIconSortFunc != null)
		{
			this.loadedSummonIcons = this.OnInvIconSortFunc(this.loadedSummonIcons);
			this.loadedSummonIcons.ForEach(delegate(NHGUIItem_SummonIconLong x)
			{
				if (x.KindID != 0)
				{
					if (!ItemCountDic.ContainsKey(x.KindID))
					{
						ItemCountDic.Add(x.KindID, 0);
					}
					Dictionary<int, int> itemCountDic = ItemCountDic;
					int kindID = x.KindID;
					Dictionary<int, int> dictionary = itemCountDic;
					int key = kindID;
					int num2 = dictionary[key];
					itemCountDic[kindID] = num2 + 1;
					NHCommonUtils.sb.Length = 0;
					NHCommonUtils.sb.AppendFormat("{0}_{1}", x.Name, ItemCountDic[x.KindID]);
					x.gameObject.name = NHCommonUtils.sb.ToString();
				}
			});
		}
		this.loadedSummonIcons.ForEach(delegate(NHGUIItem_SummonIconLong x)
		{
			// Re-parenting every icon under the grid before Reposition makes the grid lay them out
			// in the new list order.
			x.cachedGameObject.transform.parent = this.uiGridIdentified.transform;
			x.ReflashState(true);
			// The setup callback is skipped while the sell popup is open. Instead, equipped
			// summons are shown greyed and every other icon is shown normally.
			if (this.OnInvIconSetFunc != null && !NHGUIPopup<NHPopup_SummonSell>.isVisible)
			{
				this.OnInvIconSetFunc(x);
			}
			else if (NHGUIPopup<NHPopup_SummonSell>.isVisible)
			{
				if (x.IsInstSummons && x.GetSummons.bEquiped)
				{
					x.DisableColor(true);
				}
				else
				{
					x.DisableColor(false);
				}
			}
		});
		this.uiGridIdentified.Reposition();
		this.uiTableIIdentified.Reposition();
		// Refreshes the two sort button captions from the current sort settings. The first output
		// value is unused here.
		NHGUIItem_SummonIconLong.IconSortInfo(out num, out text, out text2);
		if (this.uiLabSort != null)
		{
			this.uiLabSort.text = text2;
		}
		if (this.uiLabQuickSort != null)
		{
			this.uiLabQuickSort.text = text;
		}
		if (!_onlyBody)
		{
			this.uiScvIdentified.ResetPosition();
		}
	}

	/// <summary>
	/// Clicks on empty slots are ignored in both modes. With the sell popup visible a click starts
	/// a sale, otherwise it goes to the stored click callback.
	/// </summary>
	private void OnClickItem(NHGUIItem_SummonIconLong _item)
	{
		if (NHGUIPopup<NHPopup_SummonSell>.isVisible)
		{
			if (!_item.IsInstSummons)
			{
				return;
			}
			this.OnClickItemSell(_item);
		}
		else
		{
			if (!_item.IsInstSummons)
			{
				return;
			}
			if (this.OnInvIconClickFunc != null)
			{
				this.OnInvIconClickFunc(_item);
			}
		}
	}

	/// <summary>
	/// Puts a summon back into the grid, doing nothing for null or for an OID already shown. It
	/// fills the first empty icon, if any, and refreshes without resetting the scroll.
	/// </summary>
	public void OnAddItem(Summons _summon)
	{
		if (_summon == null)
		{
			return;
		}
		if (this.loadedSummonIcons.Find((NHGUIItem_SummonIconLong x) => x.IsInstSummons && x.GetSummons.OID == _summon.OID) != null)
		{
			return;
		}
		NHGUIItem_SummonIconLong nhguiitem_SummonIconLong = this.loadedSummonIcons.Find((NHGUIItem_SummonIconLong x) => !x.IsInstSummons);
		if (nhguiitem_SummonIconLong != null)
		{
			nhguiitem_SummonIconLong.SetSummonInfo(_summon, new Action<NHGUIItem_SummonIconLong>(this.OnClickItem), eDeckType.All);
			nhguiitem_SummonIconLong.ReflashState(true);
		}
		this.ReflashState(true);
	}

	/// <summary>
	/// Empties the icon showing this summon's OID and refreshes without resetting the scroll.
	/// Unknown summons are ignored.
	/// </summary>
	public void OnRemoveItem(Summons _summon)
	{
		if (_summon == null)
		{
			return;
		}
		NHGUIItem_SummonIconLong nhguiitem_SummonIconLong = this.loadedSummonIcons.Find((NHGUIItem_SummonIconLong x) => x.IsInstSummons && x.GetSummons.OID == _summon.OID);
		if (nhguiitem_SummonIconLong == null)
		{
			return;
		}
		nhguiitem_SummonIconLong.SetSummonInfo(new Action<NHGUIItem_SummonIconLong>(this.OnClickItem), eDeckType.All);
		nhguiitem_SummonIconLong.ReflashState(true);
		this.ReflashState(true);
	}

	private void OnClickItemSell(NHGUIItem_SummonIconLong _item)
	{
		User myUser = ArdorServer.MyUser;
		// IsSellSummons code 1 and code 2 each show their own message and leave the item in place.
		// Every other code, 0 included, takes the sale path.
		byte b = myUser.IsSellSummons(_item.GetSummons.OID);
		switch (b)
		{
		case 1:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(new object[]
			{
				TextLoader.Get(eCommon.COMMON_FAIL_UNUSUALSUMMON)
			});
			break;
		case 2:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(new object[]
			{
				TextLoader.Get(eCommon.SUMMON_SELL_EQUIPSUMMON)
			});
			break;
		default:
			// The popup gets OnAddItem so it can return the summon, and the icon is emptied here
			// right after.
			NHPopup_SummonSell.AddSellItem(_item, new Action<Summons>(this.OnAddItem));
			this.OnRemoveItem(_item.GetSummons);
			break;
		}
	}

	/// <summary>
	/// Opens the sell popup only if it is not already open, and calls NHGlobalEvent.SetDirty(false)
	/// both right away and again when the popup replies.
	/// </summary>
	private void OnClickSellMode()
	{
		if (NHGUIPopup<NHPopup_SummonSell>.isVisible)
		{
			return;
		}
		NHGUIPopup<NHPopup_SummonSell>.Show(delegate(PopupReply reply)
		{
			NHGlobalEvent.SetDirty(false);
		});
		NHGlobalEvent.SetDirty(false);
	}
}

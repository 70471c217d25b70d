/*
 * Displays the user's item inventory as a grid of equipment icons, one per inventory slot, with
 * empty icons for unused capacity. A host calls SetInvenInfo to supply click, per-icon set and
 * sort callbacks and to bind items to icons. ReflashState then grows, sorts, renames and lays out
 * the icons and updates the sort labels. Sell mode is the visible state of the NHPopup_ItemSell
 * popup: while it is open, clicking an item moves it to the sell popup and empties its slot, and
 * OnAddItem puts an item back into the first empty slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NHWindow_ItemInv : MonoBehaviour
{
    public UIScrollView uiScvIdentified;
    public UITable uiTableIIdentified;
    public UIGrid uiGridIdentified;
    public GameObject uiGoEqIcon;
    public UIButton uiButtonQuickSort;
    public UILabel uiLabQuickSort;
    public UIButton uiButtonSort;
    public UILabel uiLabSort;
    public UIButton uiButtonSell;

    /// <summary>
    /// These host callbacks persist across calls; SetInvenInfo replaces one only when a non-null
    /// value is passed.
    /// </summary>
    private Action<NHGUIItem_EquipIcon> OnInvIconClickFunc = null;
    private Action<NHGUIItem_EquipIcon> OnInvIconSetFunc = null;
    private Func<List<NHGUIItem_EquipIcon>, List<NHGUIItem_EquipIcon>> OnInvIconSortFunc = null;
    private NHGUIItem_InvenPlus m_InvenSlotSaleItem = null;

    private List<NHGUIItem_EquipIcon> loadedEquipIcons = new List<NHGUIItem_EquipIcon>();
    /// <summary>
    /// Holds the KindIDs of the items bound in the last full SetInvenInfo; it is cleared on disable
    /// and at the start of each SetInvenInfo.
    /// </summary>
    private List<int> itemKindList = new List<int>();

    void Awake()
    {
        if (uiButtonQuickSort != null)
        {
            EventDelegate.Set(uiButtonQuickSort.onClick, () =>
            {
                NHGUIItem_EquipIcon.IocnQuickSort();
                ReflashState(false);
            });
        }

        if (uiButtonSort != null)
        {
            EventDelegate.Set(uiButtonSort.onClick, () =>
            {
                if (NHGUIPopup<NHPopup_EquipItemInvenSort>.isVisible == false)
                {
                    // The sort popup opens only if it is not already visible, and the grid is
                    // redrawn with a scroll reset when it returns.
                    NHGUIPopup<NHPopup_EquipItemInvenSort>.Show((param) =>
                    {
                        ReflashState(false);
                    });
                }
            });
        }

        if (uiButtonSell != null)
        {
            EventDelegate.Set(uiButtonSell.onClick, () =>
            {
                OnClickSellMode();
            });
        }

        if (m_InvenSlotSaleItem == null)
        {
            // The search includes inactive children, so the object is found even when hidden; if
            // several match, the last one visited is kept.
            Transform[] child = uiScvIdentified.GetComponentsInChildren<Transform>(true);
            if (child != null)
            {
                Array.ForEach(child, (x) =>
            {
                if (x.GetComponent<NHGUIItem_InvenPlus>() != null)
                {
                    m_InvenSlotSaleItem = x.GetComponent<NHGUIItem_InvenPlus>();
                    m_InvenSlotSaleItem.uieInvMode = NHGUIItem_InvenPlus.InvenMode.ItemInv;
                    m_InvenSlotSaleItem.gameObject.SetActive(true);
                }
            });
            }
        }
    }

    void OnDisable()
    {
        itemKindList.Clear();
    }

    /// <summary>
    /// With _onlyBody false, every slot up to invenCount is bound. Slots below itemList.Count get
    /// that item and the rest become empty icons, so 40 slots and 25 items give 15 empty icons.
    /// Existing icons are reused by index and new ones are created as needed. With _onlyBody true,
    /// only the callbacks are updated before the redraw, which also keeps the scroll position.
    /// </summary>
    public void SetInvenInfo(bool _onlyBody = false,
        Action<NHGUIItem_EquipIcon> _clickFunc = null,
        Action<NHGUIItem_EquipIcon> _setFunc = null,
        Func<List<NHGUIItem_EquipIcon>, List<NHGUIItem_EquipIcon>> OnInvIconSortFunc = null)
    {
        itemKindList.Clear();

        if (_clickFunc != null)
        {
            OnInvIconClickFunc = _clickFunc;
        }
        if (_setFunc != null)
        {
            OnInvIconSetFunc = _setFunc;
        }
        if (OnInvIconSortFunc != null)
        {
            this.OnInvIconSortFunc = OnInvIconSortFunc;
        }

        if (_onlyBody == false)
        {
            NHGUIItem_EquipIcon icon = null;

            ZenriMex.Inventory inven = ZenriMex.ArdorServer.MyUser.ItemInven;

            for (int i = 0, iMax = inven.invenCount; i < iMax; ++i)
            {
                if (loadedEquipIcons.Count <= i)
                {
                    icon = NGUITools.AddChild(uiGridIdentified.gameObject, uiGoEqIcon).GetComponent<NHGUIItem_EquipIcon>();
                    icon.gameObject.name = string.Format("{0}_{1}", uiGoEqIcon.name, i);
                    icon.SetMode(NHGUIItem_EquipIcon.eType.info_EquiqView);
                    loadedEquipIcons.Add(icon);
                }
                else
                {
                    icon = loadedEquipIcons[i];
                }

                if (inven.itemList.Count > i)
                {
                    icon.SetItemInfo(inven.itemList[i], OnClickItem, ZenriMex.eDeckType.IDENTIFIED )  ;

                    itemKindList.Add(inven.itemList[i].KindID);
                }
                else
                {
                    icon.SetItemInfo(OnClickItem, ZenriMex.eDeckType.IDENTIFIED)  ;
                }
            }
        }

        ReflashState(_onlyBody);
    }
    
    /// <summary>
    /// Icons are added first when invenCount has grown since the last bind, each one created empty;
    /// 40 icons and 45 slots adds icons 40 to 44.
    /// </summary>
    void ReflashState(bool _onlyBody = false)
    {
        int iItemAmount = 0;
        string strDefaultSort = string.Empty;
        string strDeckName = string.Empty;

        ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
        ZenriMex.Inventory inv = user != null ? user.ItemInven : null;

        NHGUIItem_EquipIcon icon = null;

        if (inv.invenCount > loadedEquipIcons.Count)
        {
            for (int i = loadedEquipIcons.Count, iMax = inv.invenCount; i < iMax; ++i)
            {
                icon = NGUITools.AddChild(uiGridIdentified.gameObject, uiGoEqIcon).GetComponent<NHGUIItem_EquipIcon>();
                icon.gameObject.name = string.Format("{0}_{1}", uiGoEqIcon.name, i);
                icon.SetMode(NHGUIItem_EquipIcon.eType.info_EquiqView);
                icon.SetItemInfo(null, ZenriMex.eDeckType.IDENTIFIED);
                loadedEquipIcons.Add(icon);
            }
        }

        /////////////// 아이템 정렬 타입을 체크해서 위치(인덱스) 변경
        if (OnInvIconSortFunc != null)
        {
            // The sort callback may return a reordered or a new list, which replaces
            // loadedEquipIcons for every later lookup.
            loadedEquipIcons = OnInvIconSortFunc(loadedEquipIcons);
        }

        Dictionary<int, int> ItemCountDic = new Dictionary<int, int>();

        loadedEquipIcons.ForEach((x) =>
        {
            x.gameObject.transform.parent = uiGridIdentified.transform;     //자신의 부모를 그리드로 부모를 바꿔준다.

            // Icons whose KindID is not 0 are renamed Name_n, where n counts icons of that KindID
            // in the current order; three icons of one kind become Name_1, Name_2 and Name_3.
            if (x.KindID != 0)
            {
                if (!ItemCountDic.ContainsKey(x.KindID))
                {
                    ItemCountDic.Add(x.KindID, 0);
                }

                ItemCountDic[x.KindID]++;

                NHCommonUtils.sb.Length = 0;
                NHCommonUtils.sb.AppendFormat("{0}_{1}", x.Name, ItemCountDic[x.KindID]);
                x.gameObject.name = NHCommonUtils.sb.ToString();
            }

            x.ReflashState(true);

            // Outside sell mode the host set callback, if any, is called for each icon; in sell
            // mode equipped items are dimmed and the rest are undimmed instead.
            if (OnInvIconSetFunc != null && NHGUIPopup<NHPopup_ItemSell>.isVisible == false)
            {
                OnInvIconSetFunc(x);
            }
            else if(NHGUIPopup<NHPopup_ItemSell>.isVisible == true)
            {
                if (x.IsInstEquipItem && x.GetEquipItem.isEquiped)
                {
                    x.DisableColor(true);
                }
                else
                {
                    x.DisableColor(false);
                }
            }
        });

        uiGridIdentified.Reposition();
        uiTableIIdentified.Reposition();

        // The sort label texts are read from NHGUIItem_EquipIcon's static sort info after layout.
        NHGUIItem_EquipIcon.IconSortInfo(out iItemAmount , out strDefaultSort, out strDeckName);

        if (uiLabSort != null)
            uiLabSort.text = strDeckName;
        if (uiLabQuickSort != null)
            uiLabQuickSort.text = strDefaultSort;

        if (!_onlyBody)
        {
            uiScvIdentified.ResetPosition();
        }
    }

    /// <summary>
    /// Clicks on empty icons are ignored. In sell mode a click moves the item to the sell popup;
    /// otherwise it goes to the host click callback, if one is set.
    /// </summary>
    void OnClickItem(NHGUIItem_EquipIcon _icon )
    {
        if (NHGUIPopup<NHPopup_ItemSell>.isVisible)
        {
            if (!_icon.IsInstEquipItem)
                return;

            OnClickItemSell(_icon);
        }
        else
        {
            if (!_icon.IsInstEquipItem)
                return;

            if (OnInvIconClickFunc != null)
                OnInvIconClickFunc(_icon);
        }
    }

    /// <summary>
    /// Does nothing for null or for an item already shown. The item fills the first empty icon in
    /// the current order; if no icon is empty, the item is not shown, but the grid is still redrawn
    /// without a scroll reset.
    /// </summary>
    public void OnAddItem(ZenriMex.Item _item)
    {
        if (_item == null) return;

        if (loadedEquipIcons.Find((x) =>
        {
            return x.IsInstEquipItem && x.GetEquipItem.OID == _item.OID;
        }) != null)
        {
            return;
        }

        var find = loadedEquipIcons.Find((x) =>
        {
            return !x.IsInstEquipItem;
        });

        if (find != null)
        {
            find.SetItemInfo(_item, OnClickItem, ZenriMex.eDeckType.IDENTIFIED);
            find.ReflashState(true);
        }

        ReflashState(true);
    }
    /// <summary>
    /// Empties the icon showing the item with the same OID and keeps the slot in place; an item
    /// that is not shown is ignored.
    /// </summary>
    public void OnRemoveItem(ZenriMex.Item _item)
    {
        if (_item == null) return;

        NHGUIItem_EquipIcon find = loadedEquipIcons.Find((x) =>
        {
            return x.IsInstEquipItem && x.GetEquipItem.OID == _item.OID;
        });

        if (find == null) return;

        find.SetItemInfo(OnClickItem, ZenriMex.eDeckType.IDENTIFIED);
        find.ReflashState(true);
        ReflashState(true);
    }

    /// <summary>
    /// Equipped items need an Ok on the confirmation popup before they are sold; unequipped ones go
    /// straight through. In both cases the icon is added to the sell list with OnAddItem as its
    /// callback, and its slot here is emptied.
    /// </summary>
    void OnClickItemSell(NHGUIItem_EquipIcon _item)
    {
        if (_item.IsInstEquipItem && _item.GetEquipItem.isEquiped)
        {
            NHGUIPopup<NHPopup_YesNo>.Show((param) =>
            {
                if (param == PopupReply.Ok)
                {
                    NHPopup_ItemSell.AddSellItem(_item, OnAddItem);
                    OnRemoveItem(_item.GetEquipItem);
                }

            }, TextLoader.Get(eCommon.ITEM_SELL_EQUIPSELLASK), TextLoader.Get(eCommon.ITEM_SELL_ASKTITLE));
        }
        else if (_item.IsInstEquipItem)
        {
            NHPopup_ItemSell.AddSellItem(_item, OnAddItem);
            OnRemoveItem(_item.GetEquipItem);
        }
    }

    /// <summary>
    /// Opens the sell popup only once; a second press while it is open does nothing.
    /// NHGlobalEvent.SetDirty(false) is called immediately and again when the popup replies.
    /// </summary>
    void OnClickSellMode()
    {
        if (NHGUIPopup<NHPopup_ItemSell>.isVisible)
        {
            return;
        }

        NHGUIPopup<NHPopup_ItemSell>.Show((reply) =>
        {
            NHGlobalEvent.SetDirty(false);
        });
        NHGlobalEvent.SetDirty(false);
    }
}

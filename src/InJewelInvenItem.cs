/*
 * Shows the user's general items in the same recycled-icon grid as the gemstone view, with a
 * different source and click type. SetJewelInItemInven rebuilds from scratch: Init destroys the
 * old pool, then items are copied from the user's ItemInven without costume, quest, SkillOrb and
 * MercuryStack types. The slot count is the inventory capacity minus those excluded items.
 * Scrolling runs WarpContent, which moves icons across the pool and rebinds them through
 * UpdateItem; slots at or past m_nTotalCnt are hidden. The selection is kept by item index in
 * m_nSelectID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


public class InJewelInvenItem : MonoBehaviour
{
    public int m_createCnt;
    public int m_widthCnt;
    public float m_cellW;
    public float m_cellH;
    public GameObject m_IconObj;

    public UIScrollView m_Scroll;
    public UIGrid m_Grid;

    private int m_nMinID;
    private int m_nMaxID;
    private int m_nTopID;
    private int m_nBottomID;
    private int m_nTotalCnt;
    /// <summary>
    /// Raised by IconRemove and lowered by IconAdd; Init resets it.
    /// </summary>
    private int m_nMaterialItem;
    private int m_nSelectID;

    private StringBuilder m_txt = new StringBuilder();
    private List<TownInvenItemIcon> m_Icons = new List<TownInvenItemIcon>();
    private List<ZenriMex.Item> m_totalItem;
    private List<ZenriMex.Item> m_Items;

    CommonPopUp.PopupSet m_PopUpSet = new CommonPopUp.PopupSet();

    public List<TownInvenItemIcon> Icons
    {
        get { return m_Icons; }
    }

    public List<ZenriMex.Item> Items
    {
        get { return m_Items; }
    }

    public void SetJewelInItemInven(TownInven.VoidClickFuncParam func = null)
    {
        if(!m_Scroll.gameObject.activeSelf)
            NGUITools.SetActive(m_Scroll.gameObject,true);

        // Init empties m_Icons, so IconCreate below always builds a new pool.
        Init();
        
        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
        // With no user the grid is left empty after Init.
        if(user == null)
            return;
        
        var stoneInven = user.ItemInven;
        m_totalItem = stoneInven.itemList;

        if (m_Items == null)
            m_Items = new List<ZenriMex.Item>();

        m_Items.Clear();
        m_Items.InsertRange(0, m_totalItem);
        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("({0}/{1})", m_Items.Count, stoneInven.InvenFullCnt);

        // These item types are never listed in this grid.
        m_Items.RemoveAll(x =>
            x.ItemType == ZenriMex.eItemType.Costume_Fighter ||
            x.ItemType == ZenriMex.eItemType.Costume_Wizard ||
            x.ItemType == ZenriMex.eItemType.Costume_Archer ||
            x.ItemType == ZenriMex.eItemType.Quest ||
            x.ItemType == ZenriMex.eItemType.SkillOrb ||
            x.ItemType == ZenriMex.eItemType.MercuryStack);

        IconCreate();

        m_nSelectID = -1;

        //초기화
        m_nTotalCnt = stoneInven.InvenFullCnt - (m_totalItem.Count - m_Items.Count);
        m_nTopID = 0;
        m_nBottomID = 0;
        m_nMinID = 0;
        // Rows cover capacity minus excluded items; with capacity 60, 5 excluded items and 5
        // columns, 55 slots need 11 full rows and the ceiling step adds none.
        m_nMaxID = m_nTotalCnt / m_widthCnt;

        if (m_nTotalCnt % m_widthCnt > 0)
        {
            m_nMaxID = m_nMaxID + 1;
        }

        CommFunc.UIScrollViewSmoothMove(m_Scroll, 160, 3, m_nMaxID);

        for (byte i = 0; i < m_Icons.Count; i++)
        {
            // IconClick, followed by func, is attached only when func is given.
            if (func != null)
            {
                m_Icons[i].clickFuncParam = new TownInven.VoidClickFuncParam(IconClick);
                m_Icons[i].clickFuncParam += func;
            }
            // Same layout as the gem grid: column i % m_widthCnt, row i / m_widthCnt going down.
            m_Icons[i].transform.localPosition = new Vector3(m_cellW * (i / 1 % m_widthCnt), -m_cellH * (i / m_widthCnt), 0);
            m_Icons[i].ItemIconSet(null, i, string.Empty);
            NGUITools.SetActive(m_Icons[i].gameObject, true);
        }

        IconSort();
        m_Grid.enabled = false;
        m_Scroll.panel.onClipMove = new UIPanel.OnClippingMoved(OnMove);
        m_Scroll.ResetPosition();
    }

    public void SetSort()
    {
        IconSort();
    }
    

    /// <summary>
    /// Destroys the pooled icon objects before clearing the list, drops the inventory reference,
    /// and resets every row and selection value. IconAdd needs m_totalItem, so SetJewelInItemInven
    /// must refill it first.
    /// </summary>
    public void Init()
    {
        // The icon objects are destroyed before their references are dropped.
        if (m_Icons != null)
        {
            for (int i = 0; i < m_Icons.Count; i++)
            {
                if (m_Icons[i] != null)
                    GameObject.Destroy(m_Icons[i].gameObject);
            }
            m_Icons.Clear();
        }

        if (m_totalItem != null)
            m_totalItem = null;

        if (m_Items != null)
            m_Items.Clear();

        if (m_Grid != null)
        {
            m_cellW = m_Grid.cellWidth;
            m_cellH = m_Grid.cellHeight;
        }

        //초기화
        m_nTopID = 0;
        m_nBottomID = 0;
        m_nTotalCnt = 0;
        m_nMinID = 0;
        m_nMaxID = 0;
        m_nMaterialItem = 0;
        m_nSelectID = -1;
    }

    public bool DeleteListViewItemAll(Transform itemGrid = null)
    {
        bool isCheck = false;

        if (itemGrid == null)
        {
            itemGrid = m_Grid.transform;
        }

        for (int i = 0; i < itemGrid.childCount; ++i)
        {
            if (itemGrid.GetChild(i) != null)
            {
                GameObject.Destroy(itemGrid.GetChild(i).gameObject);
                isCheck = true;
            }
        }

        m_Icons.Clear();

        return isCheck;
    }

    /// <summary>
    /// Like the gem grid's IconSort, it rebinds icons from the top row onward and hides each icon's
    /// mask, but it does not restore the selection highlight.
    /// </summary>
    void IconSort(bool bSorting = true)
    {
        if (bSorting == true)
        {
            InvenSortFunc.ItemSortFunc(ref m_Items);
        }

        int iFirst = m_nTopID * m_widthCnt;
        var iEnd = m_Icons.Count + iFirst;

        for (int id = iFirst; id != iEnd; ++id)
        {
            var idx = m_Icons.FindIndex(x => x.idx == id);

            if(idx <= -1 )
                continue;
            
            if (id >= m_Items.Count)
            {
                m_Icons[idx].ItemIconSet(null, id, string.Empty);
            }
            else
            {
                m_Icons[idx].ItemIconSet(m_Items[id], id, string.Empty);
            }
            NGUITools.SetActive(m_Icons[idx].mask.gameObject, false);
        }
    }

    /// <summary>
    /// param is the clicked icon. Any earlier highlight is cleared, and there is no material limit
    /// check here.
    /// </summary>
    void IconClick(object param)
    {
        var icon = (TownInvenItemIcon)param;
        byte i;
        if (m_nSelectID > -1)
        {
            for (i = 0; i < m_Icons.Count; i++)
            {
                NGUITools.SetActive(m_Icons[i].select.gameObject, false);
            }
        }

        TownInvenItemIcon findIcon = m_Icons.Find(x => x.idx == icon.idx);
        if (findIcon != null)
        {
            NGUITools.SetActive(findIcon.select.gameObject, true);
        }
        m_nSelectID = icon.idx;
    }

    void IconCreate()
    {
        if (m_Icons.Count <= 0)
        {
            for (byte i = 0; i < m_createCnt; i++)
            {
                TownInvenItemIcon iconObj = NGUITools.AddChild(m_Grid.gameObject, m_IconObj).GetComponent<TownInvenItemIcon>();
                m_Icons.Add(iconObj);
            }
        }

        for (byte i = 0; i < m_createCnt; i++)
        {
            m_Icons[i].transform.parent = m_Grid.transform;
            NGUITools.SetActive(m_Icons[i].gameObject, false);
        }
    }

    /// <summary>
    /// Does nothing without a client mode. IconSort(false) rebinds without sorting, so the returned
    /// item shows at the end of the list.
    /// </summary>
    public void IconAdd(UInt64 OID)
    {
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
            return;

        var pickItem = m_totalItem.Find(x => x.OID ==  OID);

        if(pickItem == null)
            return;

        m_Items.Add(pickItem);
        IconSort(false);
        m_nMaterialItem--;
    }

    /// <summary>
    /// Does nothing without a client mode; the remaining items close the gap without being
    /// resorted.
    /// </summary>
    public void IconRemove(UInt64 OID)
    {
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
            return;

        var removeItemIndex = m_Items.FindIndex(x => x.OID == OID);

        if(removeItemIndex < 0)
            return;        

        m_Items.RemoveAt(removeItemIndex);
        IconSort(false);
        m_nMaterialItem++;
        
    }

    void OnMove(UIPanel panel)
    {
        WarpContent();
    }

    /// <summary>
    /// Uses the same recycling as the gem grid: an icon more than half a pool from the view's
    /// centre jumps one pool height, if the new row is inside the row range, and is rebound to
    /// column + row * m_widthCnt.
    /// </summary>
    void WarpContent()
    {
        if (m_Scroll == null)
            return;

        UIPanel panel = m_Scroll.panel;
        int cellHeight = Convert.ToInt32(m_cellH);
        int row = m_Icons.Count / m_widthCnt;
        float hSize = cellHeight * row * 0.5f;

        Vector3[] corners = panel.worldCorners;

        for (byte i = 0; i < 4; i++)
        {
            Vector3 v = corners[i];
            v = m_Grid.transform.InverseTransformPoint(v);
            corners[i] = v;
        }

        Vector3 vLerp = Vector3.Lerp(corners[0], corners[2], 0.5f);
        float cellWH = hSize * 2;
        float MinClipMotion = corners[0].y - cellHeight;
        float MaxClipMotion = corners[2].y + cellHeight;

        for (int i = 0; i < m_Icons.Count; i++)
        {
            Transform t = m_Icons[i].transform;
            Vector3 localPosition = t.localPosition;
            float sub = localPosition.y - vLerp.y;

            if (sub < -hSize)
            {
                localPosition = t.localPosition;
                localPosition.y += cellWH;
                sub = localPosition.y - vLerp.y;
                int intY = Mathf.RoundToInt(localPosition.y / cellHeight);
                int absIntY = Mathf.Abs(intY);

                if (m_nMinID == m_nMaxID || ((m_nMinID <= -intY) && (intY <= (m_nMaxID - 1))))
                {
                    t.localPosition = localPosition;
                    int cellPositionX = Mathf.RoundToInt(m_Icons[i].transform.localPosition.x / m_cellW);

                    int iPivot = cellPositionX + absIntY * m_widthCnt;

                    if (m_nTopID != absIntY)
                    {
                        m_nTopID = absIntY;

                        if (m_nTopID + 3 <= m_nMaxID)
                        {
                            m_nBottomID = absIntY + 3;
                        }
                    }

                    UpdateItem(iPivot, i);
                }
            }
            else if (sub > hSize)
            {
                localPosition = t.localPosition;
                localPosition.y -= cellWH;
                sub = localPosition.y - vLerp.y;
                int intY = Mathf.RoundToInt(localPosition.y / cellHeight);
                int absIntY = Mathf.Abs(intY);

                if (m_nMinID == m_nMaxID || ((m_nMinID <= absIntY) && (absIntY <= (m_nMaxID - 1))))
                {
                    t.localPosition = localPosition;
                    int cellPositionX = Mathf.RoundToInt(m_Icons[i].transform.localPosition.x / m_cellW);

                    int iPivot = cellPositionX + absIntY * m_widthCnt;

                    if (m_nBottomID != absIntY)
                    {
                        m_nBottomID = absIntY;

                        if (m_nBottomID - 3 >= 0)
                        {
                            m_nTopID = m_nBottomID - 3;
                        }
                    }

                    UpdateItem(iPivot, i);
                }
            }
        }
    }

    /// <summary>
    /// Slots at or past m_nTotalCnt are hidden, so the grid ends at the capacity; with 55 slots and
    /// 5 columns, the icons warped to row 11 (items 55 to 59) disappear.
    /// </summary>
    void UpdateItem(int itemID, int listID)
    {
        NGUITools.SetActive(m_Icons[listID].gameObject, true);
        NGUITools.SetActive(m_Icons[listID].mask.gameObject, false);

        if (itemID < m_nTotalCnt)
        {
            if (itemID >= m_Items.Count)
            {
                m_Icons[listID].ItemIconSet(null, itemID, string.Empty);
            }
            else
            {
                m_Icons[listID].ItemIconSet(m_Items[itemID], itemID, string.Empty);
            }

            if (m_nSelectID > -1 && m_nSelectID == itemID)
            {
                NGUITools.SetActive(m_Icons[listID].select.gameObject, true);
            }
        }
        else
        {
            NGUITools.SetActive(m_Icons[listID].gameObject, false);
        }
    }
}

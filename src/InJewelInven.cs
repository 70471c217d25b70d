/*
 * Shows the user's gemstones in a scrolling grid that reuses a fixed pool of icon objects instead
 * of making one per gem. SetJewelInven sets the material limit for the mode, builds or reuses the
 * pool and loads the gem list. With no client mode it uses a 50-slot test inventory. It filters
 * the list for evolution, lays out the pool, then sorts and binds it. While the panel scrolls,
 * WarpContent moves icons that leave the view to the opposite edge of the pool and rebinds them to
 * the gem for their new row. IconClick, IconAdd and IconRemove share the selected item index and
 * the material counter that CheckMaxCount compares with the mode's limit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class InJewelInven : MonoBehaviour
{
    /// <summary>
    /// Number of pooled icon objects that IconCreate makes; these are recycled while scrolling.
    /// </summary>
    public int m_createCnt;
    /// <summary>
    /// Columns per row, used both to place icons and to turn a row and column into an item index
    /// (column + row * m_widthCnt).
    /// </summary>
    public int m_widthCnt;
    /// <summary>
    /// Cell size in grid units; Init overwrites both values from m_Grid when a grid is assigned.
    /// </summary>
    public float m_cellW;
    public float m_cellH;
    public GameObject m_IconObj;

    public UIScrollView m_Scroll;
    public UIGrid m_Grid;

    /// <summary>
    /// Reset to 0 by Init; IconRemove raises it and IconAdd lowers it, and CheckMaxCount refuses
    /// selection once it passes m_nLimitMaterialCnt.
    /// </summary>
    public int m_nMaterialItem { get; set; }

    /// <summary>
    /// m_nMinID and m_nMaxID bound the rows an icon may be warped into (m_nMaxID is one past the
    /// last row); m_nTopID and m_nBottomID follow the rows at the edges of the pooled window.
    /// </summary>
    private int m_nMinID;
    private int m_nMaxID;
    private int m_nTopID;
    private int m_nBottomID;
    private int m_nTotalCnt;

    private int m_nLimitMaterialCnt;
    /// <summary>
    /// Item index of the selected gem, not a pool slot, or -1 for none, so the highlight follows
    /// the gem when icons are recycled.
    /// </summary>
    private int m_nSelectID;
    private string m_sLimitMaterialCntMsg;

    private StringBuilder m_txt = new StringBuilder();
    private List<InJewelIcon> m_Icons = new List<InJewelIcon>();
    /// <summary>
    /// m_totalItem is the inventory's own gem list; m_Items is the shown subset in display order,
    /// indexed by item index.
    /// </summary>
    private List<ZenriMex.Gemstone> m_totalItem;
    private List<ZenriMex.Gemstone> m_Items;

    private eJewelManagementType m_CurMngType;

    private ZenriMex.Summons m_target;

    public List<InJewelIcon> IconList
    {
        get { return m_Icons; }
    }

    public List<ZenriMex.Gemstone> Items
    {
        get { return m_Items; }
    }

    /// <summary>
    /// The limit is set before Init and loading, and the clip handler is hooked last, after icons
    /// are placed and bound. func is appended after IconClick on each icon, so the selection
    /// handling here runs before the caller's handler.
    /// </summary>
    public void SetJewelInven(eJewelManagementType curtype = eJewelManagementType.INIT, TownInven.VoidClickFunc func = null, ZenriMex.Summons summon = null)
    {
        if(!m_Scroll.gameObject.activeSelf)
            NGUITools.SetActive(m_Scroll.gameObject,true);
        
        m_CurMngType = curtype;
        SetLimitMaterialCnt();

        Init();

        ZenriMex.GemstoneInven gemInfo = null;
        if (ZenriMex.ZenriMexMgr.ModeID != ZenriMex.ClientMode.None)
        {
            ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
            gemInfo = user.gemstoneInven;
        }
        else
        {
            // Without a client mode a local 50-slot inventory is made and filled with random test
            // gems.
            gemInfo = new ZenriMex.GemstoneInven(50);
            TestSetStoneInven(gemInfo);
        }
        
        // Kept so that IconAdd can find gems by OID even after they have been removed from
        // m_Items.
        m_totalItem = gemInfo.gemStoneList;

        if(m_Items == null)
            m_Items = new List<ZenriMex.Gemstone>();

        // Cleared and refilled rather than replaced, so a reference taken from Items earlier sees
        // the new contents.
        m_Items.Clear();

        //진화 할 수 있는 가넷만 리스트에 넣어줌.
        if (m_CurMngType == eJewelManagementType.EVOLUTION)
        {
            InvenListForEvolution();
        }
        else
        {
            // Every mode except evolution shows the whole inventory.
            m_Items.InsertRange(0, m_totalItem);
        }

        m_nTopID = 0;
        m_nBottomID = 0;
        // Row count is the ceiling of 50 / m_widthCnt; with 4 columns, 50 / 4 = 12 full rows, and
        // the 2 left over add a 13th row, so m_nMaxID is 13.
        m_nTotalCnt = 50;
        m_nMinID = 0;
        m_nMaxID = m_nTotalCnt / m_widthCnt;

        if (m_nTotalCnt % m_widthCnt > 0)
        {
            m_nMaxID = m_nMaxID + 1;
        }

        CommFunc.UIScrollViewSmoothMove(m_Scroll, 83, 10, m_nMaxID);

        m_nSelectID = -1;

        for (byte i = 0; i < m_Icons.Count; i++)
        {
            // Clearing first drops handlers from an earlier call, so reopening the view does not
            // stack IconClick or func.
            m_Icons[i].m_Func = null;
            m_Icons[i].m_Func = new TownInven.VoidClickFunc(IconClick);
            m_Icons[i].m_Func += func;
            // Slot i goes to column i % m_widthCnt and row i / m_widthCnt, with rows going down on
            // negative y; with 4 columns, slot 6 sits at (2 * m_cellW, -m_cellH).
            m_Icons[i].transform.localPosition = new Vector3(m_cellW * (i / 1 % m_widthCnt), -m_cellH * (i / m_widthCnt), 0);
            // Each slot starts empty at item index i before IconSort binds the sorted gems.
            m_Icons[i].SetJewel(i, null);
            NGUITools.SetActive(m_Icons[i].gameObject, true);
        }

        m_target = summon;
        IconSort(true, m_target);

        // The grid is turned off so it does not rearrange the icons that this code and WarpContent
        // position themselves.
        if(m_Grid != null)
            m_Grid.enabled = false;

        // Replaces any earlier handler, so each clip move of the panel runs WarpContent once.
        m_Scroll.panel.onClipMove = new UIPanel.OnClippingMoved(OnMove);
        m_Scroll.ResetPosition();
    }

    /// <summary>
    /// REINFORCE allows up to 10 materials; every other mode allows 2. Each limit has its own
    /// localized message.
    /// </summary>
    private void SetLimitMaterialCnt()
    {
        if (m_CurMngType == eJewelManagementType.REINFORCE)
        {
            m_nLimitMaterialCnt = 10;
            m_sLimitMaterialCntMsg = LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_1", "UI_ST");
        }
        else
        {
            m_nLimitMaterialCnt = 2;
            m_sLimitMaterialCntMsg = LocalizeArdor.GetUIString("JEWEL_EVOL_LIMIT_MATERIAL", "UI_ST");
        }
    }

    /// <summary>
    /// Fills only an empty inventory, with 50 gems whose OIDs run 0 to 49, type drawn from 1 to 5
    /// and grade from 1 to 6, since Random.Next excludes its upper bound.
    /// </summary>
    private void TestSetStoneInven(ZenriMex.GemstoneInven stoneInv)
    {
        if (stoneInv.itemCount < 1)
        {
            List<ZenriMex.GemstoneInfo> infos = new List<ZenriMex.GemstoneInfo>();

            for (byte i = 0; i < 50; ++i)
            {
                System.Random randam = new System.Random();
                var jewel = new ZenriMex.GemstoneInfo
                {
                    m_OID = (ulong)(0 + i),
                    m_GemType = (byte)randam.Next(1, 6),
                    m_Grade = (byte)randam.Next(1, 7)
                };

                infos.Add(jewel);
            }

            stoneInv.InitList(infos.ToArray());
        }        
    }

    /// <summary>
    /// Takes the cell size from the grid, makes sure the pool exists and is hidden, and resets the
    /// material counter.
    /// </summary>
    void Init()
    {
        if (m_Grid != null)
        {
            m_cellW = m_Grid.cellWidth;
            m_cellH = m_Grid.cellHeight;
        }

        IconCreate();

        m_nMaterialItem = 0;
    }

    /// <summary>
    /// Passes while the counter is at most the limit; with a limit of 2, counts 0, 1 and 2 pass and
    /// 3 opens the popup and returns false. A literal "\n" in the localized text becomes a real
    /// line break.
    /// </summary>
    private bool CheckMaxCount()
    {
        if (m_nMaterialItem < (m_nLimitMaterialCnt + 1))
        {
            return true;
        }
        else
        {
            CommonPopUp.PopupSet popupSet = new CommonPopUp.PopupSet();
            popupSet.NullSet();
            popupSet.TitleText = LocalizeArdor.GetUIString("EQUIP_IMPOSSIBLE", "UI_ST");
            popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

            m_txt.Remove(0, m_txt.Length);
            m_txt.AppendFormat("{0}", m_sLimitMaterialCntMsg);
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet, m_txt.ToString().Replace("\\n", "\n"));
            return false;
        }
    }

    /// <summary>
    /// Sorting is optional. Rebinding covers item indexes from m_nTopID * m_widthCnt onward, one
    /// per pool icon; with top row 3, 4 columns and 20 icons that is 12 to 31. Icons whose m_idx is
    /// outside that range are skipped, and indexes past the end of m_Items are shown empty.
    /// </summary>
    public void IconSort(bool bSorting = true, ZenriMex.Summons summon = null)
    {
        if (bSorting == true)
        {
            InvenSortFunc.JewelSortFunc(ref m_Items, summon);
        }

        int iFirst = m_nTopID * m_widthCnt;
        var iEnd = m_Icons.Count + iFirst;

        for (int id = iFirst; id != iEnd; ++id)
        {
            var idx = m_Icons.FindIndex(x => x.m_idx == id);

            if(idx <= -1 )
                continue;
            
            // Highlights are cleared first, then set again only on the icon bound to m_nSelectID.
            NGUITools.SetActive(m_Icons[idx].m_select.gameObject, false);

            if (id >= m_Items.Count)
            {
                m_Icons[idx].SetJewel(id, null);
            }
            else
            {
                m_Icons[idx].SetJewel(id, m_Items[id]);

				//선택 된거임 아이콘 선택 하나시 다시 돌어올때 선택표시가 된 아이콘을 보여줌.
				if (m_nSelectID > -1 && m_nSelectID == id) {
					NGUITools.SetActive (m_Icons [idx].m_select.gameObject, true);
				}
            }
        }
    }

    /// <summary>
    /// Keeps only fully reinforced gems, in inventory order.
    /// </summary>
    private void InvenListForEvolution()
    {
        for (int i = 0; i < m_totalItem.Count; ++i)
        {
            if (m_totalItem[i].isFullReinforce)
            {
                m_Items.Add(m_totalItem[i]);
            }
        }
    }

    /// <summary>
    /// idx is an item index, matched against each icon's m_idx. If CheckMaxCount fails, every
    /// highlight stays off and m_nSelectID keeps its earlier value.
    /// </summary>
    void IconClick(int idx)
    {
		if (m_nSelectID > -1) {
			for (byte i = 0; i < m_Icons.Count; i++) {
				NGUITools.SetActive (m_Icons [i].m_select.gameObject, false);
			}
		}
				
		if (CheckMaxCount() == false)
		{
			return;
		}
				
		InJewelIcon findIcon = m_Icons.Find (x =>  x.m_idx ==  idx);
		if (findIcon != null) 
		{
			NGUITools.SetActive (findIcon.m_select.gameObject, true);
		}
		
		m_nSelectID = idx;
    }

    /// <summary>
    /// Icons are created only on the first call; on every call they are reparented to the grid and
    /// hidden until SetJewelInven shows them again.
    /// </summary>
    void IconCreate()
    {
        if (m_Icons.Count <= 0)
        {
            for (byte i = 0; i < m_createCnt; i++)
            {
                InJewelIcon iconObj = NGUITools.AddChild(m_Grid.gameObject, m_IconObj).GetComponent<InJewelIcon>();
                m_Icons.Add(iconObj);
            }
        }

        for (int i = 0; i < m_Icons.Count; i++)
        {
            m_Icons[i].transform.parent = m_Grid.transform;
            NGUITools.SetActive(m_Icons[i].gameObject, false);
        }
    }

    /// <summary>
    /// Returns a gem to the shown list by looking it up in the full inventory, resorts, and lowers
    /// the material counter; an unknown OID changes nothing.
    /// </summary>
    public void IconAdd(UInt64 OID, ZenriMex.Summons summon = null)
    {
        var pickItem = m_totalItem.Find(x => x.OID ==  OID);
        if(pickItem == null)
            return;
        m_Items.Add(pickItem);
        IconSort(true, m_target);

        --m_nMaterialItem;
    }

    /// <summary>
    /// Takes a gem out of the shown list, resorts, and raises the material counter; an OID that is
    /// not shown changes nothing.
    /// </summary>
    public void IconRemove(UInt64 OID, ZenriMex.Summons summon = null)
    {
        var removeItemIndex = m_Items.FindIndex(x => x.OID == OID);

        if(removeItemIndex < 0)
            return;        

        m_Items.RemoveAt(removeItemIndex);
        IconSort(true, m_target);

        ++m_nMaterialItem;
        
    }
    void OnMove(UIPanel panel)
    {
        WarpContent();
    }
    /// <summary>
    /// hSize is half the pool's height; with 20 icons, 4 columns and 100-unit cells the pool has 5
    /// rows, so hSize is 250 and an icon jumps by cellWH = 500. The panel corners are converted
    /// into grid space so their midpoint can be compared with icon positions.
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

            // The icon is more than half a pool below the view's centre, so it is moved up by a
            // whole pool.
            if (sub < -hSize)
            {
                localPosition = t.localPosition;
                localPosition.y += cellWH;
                sub = localPosition.y - vLerp.y;
                int intY = Mathf.RoundToInt(localPosition.y / cellHeight);
                int absIntY = Mathf.Abs(intY);

                // Rows lie on negative y, so the upward case tests -intY against the row range; a
                // move that would leave the range is not made.
                if (m_nMinID == m_nMaxID || ((m_nMinID <= -intY) && (intY <= (m_nMaxID - 1))))
                {
                    t.localPosition = localPosition;
                    int cellPositionX = Mathf.RoundToInt(m_Icons[i].transform.localPosition.x / m_cellW);

                    // The item index comes from the column and the row, e.g. x = 200 and y = -1200
                    // with 100-unit cells and 4 columns gives 2 + 12 * 4 = 50.
                    int iPivot = cellPositionX + absIntY * m_widthCnt;

                    // The top row is tracked for IconSort's starting index, and the bottom row is
                    // set three rows below it when that stays within m_nMaxID.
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

                    // The mirror of the upward case: the bottom row is updated and the top row is
                    // set three rows above it when that is not negative.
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
    /// Binds pool slot listID to item itemID, leaves it empty past the end of m_Items, and
    /// highlights it again if it holds the selected gem.
    /// </summary>
    void UpdateItem(int itemID, int listID)
    {
        if (itemID >= m_Items.Count)
        {
            m_Icons[listID].SetJewel(itemID, null);
        }
        else
        {
            m_Icons[listID].SetJewel(itemID, m_Items[itemID]);
        }

        if (m_nSelectID > -1 && m_nSelectID == itemID)
        {
            NGUITools.SetActive(m_Icons[listID].m_select.gameObject, true);
        }
    }

    /// <summary>
    /// Destroys every child of the given transform, or of the grid, and forgets the pool so the
    /// next IconCreate builds new icons. Unity destroys objects at the end of the frame, so
    /// childCount does not change during the loop. Returns true if any child was found.
    /// </summary>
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
}

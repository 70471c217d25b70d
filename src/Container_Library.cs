/*
 * Runs a two-tab summon catalogue screen. One tab shows summons in a grid of pooled icons, and the
 * other shows evolution chains in pooled rows. Entering the state sets up the town UI and calls
 * Init, which runs TapFunc to build the active tab. Building a tab sets the shared fields
 * m_nMaxID, m_nItemCount, m_nItemWidth, m_CellH and m_Grid, which WrapContent and UpdateItem read.
 * On each scroll, WrapContent moves items that leave the visible band to the far end and rebinds
 * them to the matching data row.
 */
using System; 
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using ProtoData;
using ZenriMex;

public class Container_Library : UIStateActor
{
    /// <summary>
    /// Values start at 1 so that (int)rank - 1 indexes m_Rank, and they compare directly with the
    /// summon Rank field, which SetLibrary fills as 1 to 7.
    /// </summary>
    private enum eSelectRank : int
    {
        D = 1,
        C,
        B,
        A,
        S,
        SS,
        SSS,
    }

    private enum eSummonLibrary : int
    {
        Library = 0,
        Evolution,
    }

    /// <summary>
    /// Which tab is active. The sort, rank-step, wrap and update methods branch on it to pick the
    /// list, pool and geometry.
    /// </summary>
    private eSummonLibrary m_eSummonLibrary;

    public UIToggle[] m_Tap;
    public Animation[] m_TapAnim;

    public int m_SumWidthItemCnt;
    public float m_SumCellW;
    public float m_SumCellH;
    public GameObject SummonItem;
    /// <summary>
    /// Pool of 28 summon icons, created once by SetLibrary. Icons are recycled as the view scrolls
    /// rather than made one per summon.
    /// </summary>
    private List<TownInvenSummonIcon> m_SummonItem = new List<TownInvenSummonIcon>();
    /// <summary>
    /// Summons grouped by rank, padded with ID -1 entries so each rank fills whole rows of
    /// m_SumWidthItemCnt. It stays null until the library tab first opens.
    /// </summary>
    private List<SummonsProtoInfo> m_SummonList;

    public float m_EvolveCellH;
    public GameObject EvolveItem;

    /// <summary>
    /// Evolution chain keys in display order, one per row. EvolveKeySort reorders this array, not
    /// the dictionary.
    /// </summary>
    private int[] m_EvolveKeys;
    /// <summary>
    /// Maps an evolution key to its list of chain IDs, which is passed whole to a row.
    /// </summary>
    private Dictionary<int, List<int>> m_EvolveDIc;
    private List<InLibraryEvolveItem> m_EvolveItem;

    public UIWidget[] m_BorderLine;
    public float m_BorderH;
    private byte m_BorderRank;

    public UIScrollView m_Scroll;
    public UIGrid m_SummonGrid;
    public UIGrid m_EvolveGrid;
    private UIGrid m_Grid;

    /// <summary>
    /// Never assigned here, so it stays 0 and WrapContent treats row 0 as the first row.
    /// </summary>
    private int m_nMinID;
    /// <summary>
    /// Data row count of the active tab: rows of the summon list, or the number of evolution keys.
    /// </summary>
    private int m_nMaxID;
    private int m_nTopID;
    private int m_nBottomID;

    /// <summary>
    /// Pool size, items per row, row height and grid of the active tab, set by SetLibrary or
    /// SetEvolve for WrapContent.
    /// </summary>
    private int m_nItemCount;
    private int m_nItemWidth;
    private float m_CellH;

    private eSelectRank m_eSelect = eSelectRank.D;
    public UIWidget[] m_Rank;

    public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
    {
        base.EnterState(key, arg1, arg2);

        if (UIStateMachine.StaticUIMachine != null )
        {
            UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.LeftMenuSet();
            UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TopDownEnable(false);

            NGUITools.SetActive(m_Machine.TownUI.TownBtnMgr.BtnStore.gameObject, false);
            NGUITools.SetActive(m_Machine.TownUI.FadeBackWidget.gameObject, true);

            UIStateMachine.StaticUIMachine.TownUI.FadeBackWidget.alpha = 0.5f;

            m_Machine.TownUI.CommonCredit.TitleSet(true, LocalizeArdor.GetUIString("LIBRARY", "UI_ST"), CloseBtn);

            UIStateMachine.StaticUIMachine.ContainerIngBack(true, 0.1f);

            UIStateMachine.StaticUIMachine.AddPath(gameObject, new Action[] { CloseBtn });
        }

        Init();

        // Init ends by hiding every rank marker, so the D marker has to be shown again here.
        m_eSelect = eSelectRank.D;
        NGUITools.SetActive(m_Rank[(int)m_eSelect - 1].gameObject, true);
    }

    public override void ExitState()
    {
        NGUITools.SetActive(m_Machine.TownUI.TownBtnMgr.BtnStore.gameObject, true);
        UIStateMachine.StaticUIMachine.RemovePath(gameObject);
        UIStateMachine.StaticUIMachine.ContainerIngBack(false, 0.1f);

        base.ExitState();

        SingletonDontD<UIDataMgr>.Instance.SkillIconBundleFree();
		SingletonDontD<UIDataMgr>.Instance.SummonIconBundleFree();
    }

    public override void UpdateState()
    {

    }

    public void UpRankSortFunc()
    {        
        // Passes false, so the list is ordered highest rank first and the selector jumps to SSS.
        switch (m_eSummonLibrary)
        {
            case eSummonLibrary.Library :               
                LibraryKeySort(false);
                break;

            case eSummonLibrary.Evolution :                
                EvolveKeySort(false);
                break;
        }
    }

    public void DownRankSortFunc()
    {        
        // Passes true, so the lowest rank comes first and the selector resets to D.
        switch (m_eSummonLibrary)
        {
            case eSummonLibrary.Library :          
                LibraryKeySort(true);
                break;

            case eSummonLibrary.Evolution :                
                EvolveKeySort(true);
                break;
        }             
    }

    public void SelectRankLeft()
    {
        // Stepping left from D gives 0, which wraps to the top rank. The library wraps to SSS and
        // the evolution tab to SS.
        m_eSelect -= 1;

        if (m_eSelect <= 0)
        {
            if (m_eSummonLibrary == eSummonLibrary.Library)
            {
                m_eSelect = eSelectRank.SSS;
            }
            else
            {
                m_eSelect = eSelectRank.SS;
            }
        }

        for (byte i = 0; i < m_Rank.Length; ++i)
        {
            NGUITools.SetActive(m_Rank[i].gameObject, false);
        }

        NGUITools.SetActive(m_Rank[(int)m_eSelect - 1].gameObject, true);

        if (m_eSummonLibrary == eSummonLibrary.Library)
        {
            // Because every rank is padded to whole rows, a rank's first entry always starts a
            // row. For example, with 4 per row, 160-high cells and the rank at index 12, the
            // target y is 160 * 3 + 150 = 630.
            int index = m_SummonList.FindIndex(x => x.Rank == (int)m_eSelect);
            SpringPanel.Begin(m_Scroll.gameObject, new Vector3(m_Scroll.transform.localPosition.x, m_SumCellH * (index / m_SumWidthItemCnt) + (m_SumCellH - 10), 0), 5f);
        }
        else
        {
            int index = Array.FindIndex(m_EvolveKeys, x => ProtoData.SummonsProto.GetSummonsInfo(x).Rank == (int)m_eSelect);
            // Each evolution row is one key, so the index is already a row number. The step uses
            // m_EvolveCellH.
            SpringPanel.Begin(m_Scroll.gameObject, new Vector3(m_Scroll.transform.localPosition.x, m_EvolveCellH * index + (m_EvolveCellH - 10), 0), 5f);
        }        
    }

    public void SelctRankRight()
    {
        // Going past SSS on the library tab, or past SS on the evolution tab, wraps back to D.
        m_eSelect += 1;


        if (m_eSummonLibrary == eSummonLibrary.Library)
        {
            if (m_eSelect > eSelectRank.SSS)
            {
                m_eSelect = eSelectRank.D;
            }
        }
        else if (m_eSelect > eSelectRank.SS)
        {
            m_eSelect = eSelectRank.D;
        }

        for (byte i = 0; i < m_Rank.Length; ++i)
        {
            NGUITools.SetActive(m_Rank[i].gameObject, false);
        }

        NGUITools.SetActive(m_Rank[(int)m_eSelect - 1].gameObject, true);

        if (m_eSummonLibrary == eSummonLibrary.Library)
        {
            int index = m_SummonList.FindIndex(x => x.Rank == (int)m_eSelect);
            SpringPanel.Begin(m_Scroll.gameObject, new Vector3(m_Scroll.transform.localPosition.x, m_SumCellH * (index / m_SumWidthItemCnt) + (m_SumCellH -10), 0), 5f);
        }
        else
        {
            int index = Array.FindIndex(m_EvolveKeys, x => ProtoData.SummonsProto.GetSummonsInfo(x).Rank == (int)m_eSelect);
            SpringPanel.Begin(m_Scroll.gameObject, new Vector3(m_Scroll.transform.localPosition.x, m_EvolveCellH * index + (m_EvolveCellH - 10), 0), 5f);
        }
    }

    public void CloseBtn()
    {
        UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(UIStateMachine.StaticUIMachine.TownUI.CurUIState);
    }

    /// <summary>
    /// TapFunc builds the library tab here, because tab 0 is the only toggle switched on. The last
    /// two loops then hide all rank markers and border lines.
    /// </summary>
    private void Init()
    {
        // 탭버튼 이벤트 설정
        for ( byte i = 0; i < m_Tap.Length; ++i)
        {
            // Every toggle fires TapFunc on change, so TapFunc rescans all toggles instead of
            // relying on which one fired.
            EventDelegate.Set(m_Tap[i].onChange, new EventDelegate.Callback(TapFunc));
            m_Tap[i].startsActive = false;
            m_Tap[i].value = false;
            m_Tap[i].Set(false);
        }

        // 탭버튼 하이라이트 시작은 소환하기
        m_Tap[0].value = true;
        // Called directly, since the value set on the line above does not go through the toggle's
        // change event here.
        TapFunc();

        for (byte i = 0; i < m_Rank.Length; ++i)
        {
            NGUITools.SetActive(m_Rank[i].gameObject, false);
        }
        for (byte i = 0; i < m_BorderLine.Length; ++i)
        {
            NGUITools.SetActive(m_BorderLine[i].gameObject, false);
        }
    }

    /// <summary>
    /// On the first call this builds the icon pool and the padded list. Later calls reuse both and
    /// only reset the geometry, sort and scroll hook.
    /// </summary>
    private void SetLibrary( )
    {        
        if (m_SummonList == null)
        {
            m_SummonList = new List<SummonsProtoInfo>();
            m_SummonItem = CreateItem<TownInvenSummonIcon>(28, SummonItem, m_SummonGrid.gameObject);

            for (byte i = 0; i < m_SummonItem.Count; ++i)
            {
                m_SummonItem[i].clickFunc = OnClickSummonIcon;
            }
            
            List<SummonsProtoInfo> SummonList = SummonsProto.summonMaps.Values.ToList();
            for (int i = 0; i < 7; ++i)
            {
                // Takes ranks 1 to 7 in turn and leaves out Element values 7 to 13, so the list is
                // grouped by ascending rank.
                List<SummonsProtoInfo> list = SummonList.FindAll(x => x.Rank == i + 1 && x.Element != 7 && x.Element != 8 && x.Element != 9 && x.Element != 10 && x.Element != 11 && x.Element != 12 && x.Element != 13);
                // For example, 10 summons of a rank with 4 per row give 10 % 4 = 2, so 2
                // placeholders are added to make 12.
                int divItem = list.Count % m_SumWidthItemCnt;
                
                byte rank = Convert.ToByte(i + 1);

                m_SummonList.AddRange(list);
                if (divItem > 0)
                {
                    int idExpandCount = m_SumWidthItemCnt - divItem;
                    for (byte j = 0; j < idExpandCount; ++j)
                    {
                        SummonsProtoInfo pInfo = new SummonsProtoInfo();
                        // ID -1 marks a placeholder. It keeps its rank so sorting keeps it inside
                        // its rank's group, and it is hidden rather than drawn.
                        pInfo.ID = -1;
                        pInfo.Rank = rank;
                        pInfo.ATK = 0;
						pInfo.DEF = 0;
						pInfo.HP = 0;
						pInfo.LUC = 0;
                        m_SummonList.Add(pInfo);
                    }
                }                
            }            
        }
     
        m_eSummonLibrary = eSummonLibrary.Library;

        // Row count rounded up, e.g. 30 entries at 4 per row give 7 + 1 = 8. The padding makes the
        // remainder 0, so the plain quotient is used.
        m_nMaxID = m_SummonList.Count / m_SumWidthItemCnt;
        if ((m_SummonList.Count % m_SumWidthItemCnt) > 0)
        {
            ++m_nMaxID;
        }
        
        SetScrollSmoothMove(m_nMaxID);

        // Points WrapContent and UpdateItem at the summon grid.
        m_nItemCount = m_SummonItem.Count;
        m_nItemWidth = m_SumWidthItemCnt;
        m_CellH = m_SumCellH;
        m_Grid = m_SummonGrid;

        LibraryKeySort();

        // Hooked again only after layout, because TapFunc unhooked it before the rebuild.
        m_Scroll.panel.onClipMove = OnMove;
    }

    /// <summary>
    /// Up orders ranks ascending and !Up orders them descending. Within a rank both branches sort
    /// IDs descending, so placeholders (ID -1) stay at the end of their group and each rank still
    /// starts a new row. Afterwards the selector is reset and the pool is laid over the first rows
    /// of the list.
    /// </summary>
    private void LibraryKeySort(bool Up = true)
    {        
        // ID별로 정렬
        m_SummonList.Sort(delegate(SummonsProtoInfo infoX, SummonsProtoInfo infoY)
        {
            if (Up)
            {
                if (infoX.Rank.CompareTo(infoY.Rank) != 0)
                {
                    return infoX.Rank.CompareTo(infoY.Rank);
                }

                return infoY.ID.CompareTo(infoX.ID);
                
            }
            else
            {
                if (infoY.Rank.CompareTo(infoX.Rank) != 0)
                {
                    return infoY.Rank.CompareTo(infoX.Rank);
                }

                return infoY.ID.CompareTo(infoX.ID);
            }
        });

        for (byte i = 0; i < m_Rank.Length; ++i)
        {
            NGUITools.SetActive(m_Rank[i].gameObject, false);
        }
        
        if (Up)
        {
            m_eSelect = eSelectRank.D;               
            NGUITools.SetActive(m_Rank[(int)m_eSelect - 1].gameObject, true);
        }
        else
        {
            m_eSelect = eSelectRank.SSS;
            NGUITools.SetActive(m_Rank[(int)m_eSelect - 1].gameObject, true);
        }

        // 인벤토리 셋팅        
        for (byte i = 0; i < m_SummonItem.Count; ++i)
        {
            // The pool is laid out row by row, with y growing negative downward. For example,
            // with 4 per row, i = 5 is column 1, row 1. Hidden icons are placed too, so recycling
            // reads their column from x.
            m_SummonItem[i].transform.localPosition = new Vector3( (m_SumCellW * (i % m_SumWidthItemCnt)), -m_SumCellH *(i / m_SumWidthItemCnt), 0);
            // Placeholder slots stay hidden, but they keep their position so the column can be
            // read later.
            if (m_SummonList[i].ID == -1)
            {                
                NGUITools.SetActive(m_SummonItem[i].gameObject, false);                
            }
            else
            {
                m_SummonItem[i].SummonIconProtoSet(m_SummonList[i], i);
                NGUITools.SetActive(m_SummonItem[i].gameObject, true);
            }
        }
     
        // Returns the scroll view to its start, matching the pool laid out from row 0.
        m_Scroll.ResetPosition();        
    }

    /// <summary>
    /// Creates the 4 pooled rows and the key array only once. The single-entry filter runs on each
    /// call, but after the first call it finds nothing to remove.
    /// </summary>
    private void SetEvolve( )
    {
        if (m_EvolveItem == null)
        {
            m_EvolveItem = new List<InLibraryEvolveItem>();
            m_EvolveItem = CreateItem<InLibraryEvolveItem>(4, EvolveItem, m_EvolveGrid.gameObject);
        }
        
        m_eSummonLibrary = eSummonLibrary.Evolution;       

        // The copy means the removals below change only this dictionary. The lists inside it are
        // still the same objects as in the source map.
        if (m_EvolveDIc == null)
        {
            // 진화형태 소환수 리스트 셋팅
            m_EvolveDIc = new Dictionary<int, List<int>>(SummonsEvolveProto.AllEvolveID);           
        }

        // 리스트가 1개뿐인 항목은 삭제
        List<List<int>> ldelList = m_EvolveDIc.Values.ToList().FindAll(x => x.Count == 1);
        for ( int i = 0; i < ldelList.Count; ++i)
        {
            // Removes the key equal to that list's only element.
            m_EvolveDIc.Remove(ldelList[i][0]);
        }

        if (m_EvolveKeys == null)
        {
            // 리스트와 소스데이터 키값 비교하여 뽑아낼 키값 배열 생성            
            m_EvolveKeys = new int[m_EvolveDIc.Count];
            // Keys come in the dictionary's enumeration order; EvolveKeySort orders them
            // afterwards.
            m_EvolveDIc.Keys.CopyTo(m_EvolveKeys, 0);
        }      

        m_nMaxID = m_EvolveKeys.Length;
        SetScrollSmoothMove(m_nMaxID);

        m_nItemCount = m_EvolveItem.Count;
        // Each evolution row holds one item, so a width of 1 makes WrapContent's row count equal
        // the pool size of 4.
        m_nItemWidth = 1;
        m_CellH = m_EvolveCellH;
        m_Grid = m_EvolveGrid;

        EvolveKeySort();

        m_Scroll.panel.onClipMove = OnMove;
    }

    /// <summary>
    /// Sets maxLine and minLine from the row count, using a fixed 160 per row rather than m_CellH.
    /// With 10 rows, (10 - 3) * 160 = 1120 exceeds 480, so the lines become 1120 and 480. With 6
    /// rows the result 480 is not larger, so both are 0.
    /// </summary>
    private void SetScrollSmoothMove(int maxData)
    {
        float downLimit = ((maxData - 3) * 160);
        float upLimit = 480f;
        if (downLimit > upLimit)
        {            
            m_Scroll.maxLine = downLimit;
            m_Scroll.minLine = upLimit;
        }
        else
        {            
            m_Scroll.maxLine = 0f;
            m_Scroll.minLine = 0f;
        }
    }

    /// <summary>
    /// Looks up each key's summon info inside the comparer. Ascending sorts by rank and then ID
    /// ascending; descending sorts by rank and then ID descending. The four pooled rows are then
    /// bound to the first four keys and spaced m_EvolveCellH apart.
    /// </summary>
    private void EvolveKeySort(bool Up = true)
    {
        Array.Sort(m_EvolveKeys, delegate(int x, int y)
        {
            SummonsProtoInfo infoX = SummonsProto.GetSummonsInfo(x);
            SummonsProtoInfo infoY = SummonsProto.GetSummonsInfo(y);
            if (Up)
            {
                if (infoX.Rank.CompareTo(infoY.Rank) == 0)
                {
                    return infoX.ID.CompareTo(infoY.ID);
                }
                else
                {
                    return infoX.Rank.CompareTo(infoY.Rank);
                }
            }
            else
            {
                if (infoY.Rank.CompareTo(infoX.Rank) == 0)
                {
                    return infoY.ID.CompareTo(infoX.ID);
                }
                else
                {
                    return infoY.Rank.CompareTo(infoX.Rank);
                }
            }
        });

        for (byte i = 0; i < m_Rank.Length; ++i)
        {
            NGUITools.SetActive(m_Rank[i].gameObject, false);
        }

        if (Up)
        {
            m_eSelect = eSelectRank.D;
            NGUITools.SetActive(m_Rank[(int)m_eSelect - 1].gameObject, true);
        }
        else
        {
            m_eSelect = eSelectRank.SSS;
            NGUITools.SetActive(m_Rank[(int)m_eSelect - 1].gameObject, true);
        }

        for (byte i = 0; i < m_EvolveItem.Count; ++i)
        {
            m_EvolveItem[i].SetEvolveItem(m_EvolveDIc[m_EvolveKeys[i]]);
            m_EvolveItem[i].transform.localPosition = new Vector3(0, -m_EvolveCellH * i, 0);
            NGUITools.SetActive(m_EvolveItem[i].gameObject, true);
        }

        m_Scroll.ResetPosition();
    }

    /// <summary>
    /// Hides every pooled item of both tabs, then rebuilds the tab whose toggle is on and plays
    /// that tab's animation.
    /// </summary>
    private void TapFunc()
    {
        // Unhooked first so no WrapContent runs while the shared fields still describe the other
        // tab.
        m_Scroll.panel.onClipMove = null;
        
        // 리스트 인벤 비활성화시킴 (탭 누를시)
        if (m_SummonItem != null)
        {
            for (byte i = 0; i < m_SummonItem.Count; ++i)
            {
                NGUITools.SetActive(m_SummonItem[i].gameObject, false);
            }
        }

        if ( m_EvolveItem != null )
        {
            for (byte i = 0; i < m_EvolveItem.Count; ++i)
            {
                NGUITools.SetActive(m_EvolveItem[i].gameObject, false);
            }
        }
        
        for (byte i = 0; i < m_Tap.Length; ++i)
        {
            if (m_Tap[i].value == true)
            {
                switch (i)
                {
                    // 소환수도감
                    case (byte)0:
						m_eSummonLibrary = eSummonLibrary.Library;
                        SetLibrary();
                        break;

                    // 소환수진화
                    case (byte)1:
                        m_eSummonLibrary = eSummonLibrary.Evolution;
                        SetEvolve();
                        break;
                }

                // PlayNow starts the tab's clip at once instead of waiting behind any queued clip.
                m_TapAnim[i].PlayQueued(m_TapAnim[i].clip.name, QueueMode.PlayNow);
            }
        }
    }

    private void OnMove(UIPanel panel)
    {
        WrapContent();
    }
    
    /// <summary>
    /// Recycles pooled items as the panel scrolls. An item more than half the pool's height from
    /// the panel centre jumps by the full pool height to the other end, as long as its new row lies
    /// between row 0 and the last data row. It is then rebound through UpdateItem.
    /// </summary>
    private void WrapContent()
    {
        UIPanel panel = m_Scroll.panel;
        int CellH = Convert.ToInt32(m_CellH);
        // Rows in the pool. For example, 28 icons at 4 per row give 7, and the evolution pool
        // gives 4 / 1 = 4.
        int Count = m_nItemCount / m_nItemWidth;        
        int temDataCount = 0;

        if (m_eSummonLibrary == eSummonLibrary.Library)
        {
            temDataCount = m_SummonItem.Count;
        }
        else
        {
            temDataCount = m_EvolveItem.Count;
        }

        // Half the pool height. With 7 rows of 160 this is 560, and sum, the full 1120, is how far
        // an item jumps.
        float extents = CellH * Count * 0.5f;
        Vector3[] corners = panel.worldCorners;

        for (byte i = 0; i < 4; ++i)
        {
            Vector3 v = corners[i];
            // Corners are moved into the grid's local space so they compare directly with item
            // localPosition.
            v = m_Grid.transform.InverseTransformPoint(v);
            corners[i] = v;
        }

        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        float sum = extents * 2;
        float min = corners[0].y - CellH;
        float max = corners[2].y + CellH;

        for (int i = 0; i < temDataCount; ++i)
        {
            Transform t = null;
            if (m_eSummonLibrary == eSummonLibrary.Library)
            {
                t = m_SummonItem[i].transform;
            }
            else
            {
                t = m_EvolveItem[i].transform;
            }
            float dist = t.localPosition.y - center.y;

            if (dist < -extents)
            {                
                // The item is more than half the pool below the centre, so it moves up by the pool
                // height. Rows lie at y <= 0, so itemID is minus the row number.
                Vector3 v = t.localPosition;
                v.y += sum;
                dist = v.y - center.y;

                int itemID = Mathf.RoundToInt(v.y / CellH);
                int listID = Mathf.Abs(itemID);

                // -itemID >= 0 stops an item from moving above row 0. The equality case holds only
                // when both IDs are 0.
                if (m_nMinID == m_nMaxID || (-itemID >= m_nMinID && itemID <= (m_nMaxID - 1)))
                {
                    t.localPosition = v;
                    UpdateItem(i, listID, v);
                }
            }
            else if (dist > extents)
            {                
                // The item is more than half the pool above the centre, so it drops by the pool
                // height. For example, with CellH 160, 7 rows and the centre at y = -800, an item
                // at -160 has dist 640 > 560. It moves to -1280, which is row 8, and is kept only
                // if m_nMaxID is at least 9.
                Vector3 v = t.localPosition;
                v.y -= sum;                
                dist = v.y - center.y;

                int itemID = Mathf.RoundToInt(v.y / CellH);
                int listID = Mathf.Abs(itemID);                

                if (m_nMinID == m_nMaxID || (listID >= m_nMinID && listID <= (m_nMaxID - 1)))
                {
                    t.localPosition = v;
                    UpdateItem(i, listID, v);
                }
            }
        }
    }

    private void UpdateBorder(int _rank, Vector3 Pos)
    {
        for ( byte i = 0; i < m_BorderLine.Length; ++i)
        {
            NGUITools.SetActive(m_BorderLine[i].gameObject, false);
        }

        m_BorderLine[_rank - 1].transform.localPosition = Pos;
        NGUITools.SetActive(m_BorderLine[_rank - 1].gameObject, true);
    }

    /// <summary>
    /// Rebinds pooled item itemID to data row listID. In the library tab a row spans several list
    /// entries.
    /// </summary>
    private void UpdateItem(int itemID, int listID, Vector3 Pos)
    {
        if (m_eSummonLibrary == eSummonLibrary.Library)
        {
            // The column is read back from x. For example, x = 2 * m_SumCellW gives column 2, and
            // with 4 per row at row 8 the list index is 2 + 8 * 4 = 34.
            int dispidx = Mathf.RoundToInt(m_SummonItem[itemID].transform.localPosition.x / m_SumCellW);
            int index = dispidx + listID * m_SumWidthItemCnt;

            NGUITools.SetActive(m_SummonItem[itemID].gameObject, true);
                       
            // Indices past the list end and placeholders leave the icon hidden.
            if (index < m_SummonList.Count)
            {
                if ( m_SummonList[index].ID == -1)
                {
                    NGUITools.SetActive(m_SummonItem[itemID].gameObject, false);                    
                }
                else
                {
                    m_SummonItem[itemID].SummonIconProtoSet(m_SummonList[index], index);
                }                
            }
            else
            {
                NGUITools.SetActive(m_SummonItem[itemID].gameObject, false);
            }
        }
        else
        {
            // Evolution rows map one to one onto keys, so the row number is the key index.
            m_EvolveItem[itemID].SetEvolveItem(m_EvolveDIc[m_EvolveKeys[listID]]);
        }
    }

    /// <summary>
    /// Finds the pooled icon whose idx matches and builds a SummonsInfo carrying only its kind ID.
    /// It then opens the InDetailSummon popup with the wrapped Summons. Returns early when there is
    /// no state machine.
    /// </summary>
    private void OnClickSummonIcon(int idx)
    {
        if (UIStateMachine.StaticUIMachine == null)
        {
            return;
        }

        
        TownInvenSummonIcon pInfo = m_SummonItem.Find(x => x.idx == idx);
        SummonsInfo m_Info = new SummonsInfo();
        m_Info.m_KindID = (int)pInfo.KindIdx;
        Summons m_Data = new Summons(m_Info);       
        UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 12, (object)(m_Data));
    }

	/// <summary>
	/// Instantiates Count copies of the prefab under parent and returns their T components, all
	/// left inactive. Callers position and activate them.
	/// </summary>
	private List<T> CreateItem<T> (int Count, GameObject createItem, GameObject parent) where T : Component
    {
        List<T> itemList = new List<T>();

        for ( byte i = 0; i < Count; ++i)
        {
            T item = NGUITools.AddChild(parent, createItem).GetComponent(typeof(T)) as T;
            itemList.Add(item);
        }
                
        for ( int i = 0; i < Count; ++i)
        {
            itemList[i].transform.parent = parent.transform;
            NGUITools.SetActive(itemList[i].gameObject, false);
        }

        return itemList;
    }
}

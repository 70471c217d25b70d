/*
 * Runs a tabbed summary-book panel inside the town UI, showing one of several sub-panels at a time
 * and a recycling list of achievement entries. EnterState hides or dims town widgets, anchors this
 * panel's widgets to the UI root and opens costume mode, and ExitState restores those widgets and
 * frees atlas bundles. The GoTo methods store a mode and call ButtomFunc, which shows the matching
 * sub-panel and sets the title; UpdateFunc refreshes the active one. SetWarpContent sorts the
 * achievement list, fills three pooled task items and hooks panel movement to WarpContent, which
 * moves items that leave the view to the other end and refills them through UpdateItem. The index
 * fields m_nTopID, m_nBottomID, m_nMinID and m_nMaxID are shared across these calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ZenriMex;
using ProtoData;

public class Container_SumBook : UIStateActor
{
    private enum eSumBook
    {
        CostumeTask,
        TreasureTask,
        RichTack,
        PvePvp,
        Library,
        Chapter,
	}

	/// <summary>
	/// Current mode, written only by the GoTo methods and read by ButtomFunc and UpdateFunc to pick
	/// a sub-panel.
	/// </summary>
	private eSumBook m_eSumBookMode;

    public UIButton[] BottomBtn;

    public UnityEngine.GameObject TaskItem;

    /// <summary>
    /// Pool of task rows reused across calls; it only grows, and WarpContent walks every entry in
    /// it, not just the ones filled.
    /// </summary>
    private List<InSumBookTaskItem> m_TaskItem = new List<InSumBookTaskItem>();
    public List<InSumBookTaskItem> GetTaskItem { get { return m_TaskItem; } }


    public UnityEngine.GameObject EvolveItem;

    private List<InSumBookEvolveItem> m_EvolveItem = new List<InSumBookEvolveItem>();

    public UnityEngine.GameObject SummonItem;

    private List<TownInvenSummonIcon> m_SummonItem = new List<TownInvenSummonIcon>();

    public InSumBookCostume Coustume;
    public InSumBookTreasure Treasure;
    public InSumBookLibrary LibraryDic;
    public InSumBookGold m_gold;
    public InSumBookCrown m_crown;
    public InSumBookChapter ChapterInfo;
     
    /// <summary>
    /// Rows per pool item in WarpContent, which divides the pool count by it, so it must not be
    /// zero.
    /// </summary>
    public int m_TaskWitdh = 1;
    public float m_TaskCellW;
    /// <summary>
    /// Row height used both to place rows in SetWarpContent (row i at y = -m_TaskCellH * i) and as
    /// the wrap step in WarpContent.
    /// </summary>
    public float m_TaskCellH;

    public UIWidget[] m_Widgets;
    public UILabel m_Title;
    public UIWidget m_Bottom;

    List<Mission> m_Mission;
    List<Achievements> m_Achieve;
    List<AQListProtoInfo> m_AQList;

    UIScrollView m_scrollView;
    UIGrid m_grid;

    /// <summary>
    /// m_nMinID and m_nMaxID bound the list indices a row may be moved to; m_nTopID and m_nBottomID
    /// track the first and last indices on screen, and SetWarpContentUpdate starts refilling from
    /// m_nTopID.
    /// </summary>
    int m_nMinID;
    int m_nMaxID;
    int m_nTopID;
    int m_nBottomID;

    /// <summary>
    /// Indexed 0 to 3 as costume, summon item, gold and cash marks in NewMarkUpdate, so it needs at
    /// least four entries.
    /// </summary>
    public UISprite[] m_NewMark;
    public UIRoot m_Root;

    protected void Awake()
    {
        base.Awake();
    }

    public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
    {
        // The base call runs first, then the town UI is adjusted; the same widgets are switched
        // back in ExitState.
        base.EnterState(key, arg1, arg2);

        if (UIStateMachine.StaticUIMachine != null)
        {
            UIStateMachine.StaticUIMachine.ContainerIngBack(false, 0.1f);
            UIStateMachine.StaticUIMachine.TownUI.CommonCredit.gameObject.SetActive(false);
            UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.LeftMenuSet();
            UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TopDownEnable(false);
            NGUITools.SetActive(m_Machine.TownUI.TownBtnMgr.BtnStore.gameObject, false);
            NGUITools.SetActive(m_Machine.TownUI.FadeBackWidget.gameObject, true);
            
            // Half alpha dims the town behind the panel; ExitState sets it back to zero and hides
            // it.
            UIStateMachine.StaticUIMachine.TownUI.FadeBackWidget.alpha = .5f;
            m_Bottom.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);

            for (byte i = 0; i < m_Widgets.Length; i++)
            {
                m_Widgets[i].SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);
            }
		}

        ButtomFunc();
        NewMarkUpdate();
        // Registers this object with CloseBtn as its action; ExitState removes the same entry with
        // RemovePath.
        UIStateMachine.StaticUIMachine.AddPath(gameObject, new Action[] { CloseBtn });
        Actor.ControlActor.ChangeState(eActorStateID.UIMode);

        GoToCostume();
    }
    public override void ExitState()
    {
        UIStateMachine.StaticUIMachine.RemovePath(gameObject);
        UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TopDownEnable(true);
        NGUITools.SetActive(m_Machine.TownUI.TownBtnMgr.BtnStore.gameObject, true);
        NGUITools.SetActive(m_Machine.TownUI.FadeBackWidget.gameObject, false);
        m_Machine.TownUI.FadeBackWidget.alpha = 0;
        m_Machine.TownUI.CommonCredit.gameObject.SetActive(true);
        base.ExitState();

        // Atlas bundles are freed only after the base exit has run.
        SingletonDontD<UIDataMgr>.Instance.CostumeAtlasBundleFree();
        SingletonDontD<UIDataMgr>.Instance.LimitStoreAtlasBundleFree();
        SingletonDontD<UIDataMgr>.Instance.StoreAtlasBundleFree();
    }
    void Start()
    {
    }

    public void GoToCostume()
    {
        m_eSumBookMode = eSumBook.CostumeTask;
        ButtomFunc();
    }
    public void GoToTreasure()
    {
        m_eSumBookMode = eSumBook.TreasureTask;
        ButtomFunc();
    }
    public void GoToRIch()
    {
        m_eSumBookMode = eSumBook.RichTack;
        ButtomFunc();
    }
    public void GoToPvePve()
    {
        m_eSumBookMode = eSumBook.PvePvp;
        ButtomFunc();
    }
    public void GoToLibrary()
    {
        m_eSumBookMode = eSumBook.Library;
        ButtomFunc();
    }
    /// <summary>
    /// Selects Chapter mode, whose sub-panel is ChapterInfo.
    /// </summary>
    public void GoToHelp()
    {
        m_eSumBookMode = eSumBook.Chapter;
        ButtomFunc();
    }

    /// <summary>
    /// Hides all five sub-panels first so that only the one matching the mode is left visible, then
    /// calls that panel's setup and sets the title from localized UI strings.
    /// </summary>
    private void ButtomFunc()
    {
        NGUITools.SetActive(Coustume.gameObject, false);
        NGUITools.SetActive(Treasure.gameObject, false);
        NGUITools.SetActive(m_gold.gameObject, false);
        NGUITools.SetActive(m_crown.gameObject, false);
        NGUITools.SetActive(ChapterInfo.gameObject, false);
		switch (m_eSumBookMode)
        {
            case eSumBook.CostumeTask:
                NGUITools.SetActive(Coustume.gameObject, true);
                Coustume.SetCostumeTask();
                m_Title.text = LocalizeArdor.GetUIString("SUMBOOK_COSTUME", "UI_ST");
                break;

            case eSumBook.TreasureTask:
                NGUITools.SetActive(Treasure.gameObject, true);
                Treasure.SetTearsureTask();
                m_Title.text = LocalizeArdor.GetUIString("SUMBOOK_TEARSURE", "UI_ST");
                break;
            case eSumBook.RichTack:
                NGUITools.SetActive(m_gold.gameObject, true);
                m_gold.SetGold();
                // The title is two localized strings joined by a space; the PvePvp case uses the
                // same prefix with the CASH key.
                m_Title.text = LocalizeArdor.GetUIString("SUMBOOK_RICH", "UI_ST")+ " "
                    + LocalizeArdor.GetUIString("GOLD", "UI_ST");
                break;
            case eSumBook.PvePvp:
                NGUITools.SetActive(m_crown.gameObject, true);
                m_crown.SetCrown();
                m_Title.text = LocalizeArdor.GetUIString("SUMBOOK_RICH", "UI_ST") + " "
                    + LocalizeArdor.GetUIString("CASH", "UI_ST");
                break;
            case eSumBook.Chapter:
                NGUITools.SetActive(ChapterInfo.gameObject, true);
                ChapterInfo.SetChapterInfo();
                m_Title.text = LocalizeArdor.GetUIString("SUMBOOK_HELP", "UI_ST");
                break;
        }
    }

    /// <summary>
    /// Refreshes only the active sub-panel's data and its own new mark; Chapter and Library modes
    /// have no branch and do nothing.
    /// </summary>
    public void UpdateFunc()
    {
        switch (m_eSumBookMode)
        {
            case eSumBook.CostumeTask:
                Coustume.SetCostumeUpdate();
                NewMarkUpdate(eNewmarkType.AQ_Costume);
                break;

            case eSumBook.TreasureTask:
                Treasure.SetTearsureUpdate();
                NewMarkUpdate(eNewmarkType.AQ_SummonItem);
                break;
            case eSumBook.RichTack:
                m_gold.SetGoldUpdate();
                NewMarkUpdate(eNewmarkType.AQ_Gold);
                break;
            case eSumBook.PvePvp:
                m_crown.SetCrownUpdate();
                NewMarkUpdate(eNewmarkType.AQ_Cash);
                break;
        }
    }
    
    /// <summary>
    /// Grows the pool until it holds Count rows, creating each from the TaskItem prefab under
    /// parent, then reparents and activates the first Count. Rows past Count keep their previous
    /// state, and the whole pool is returned, so the list can be longer than Count. Example: pool
    /// of 5, Count 3 creates nothing, activates rows 0 to 2 and leaves rows 3 and 4 as they were.
    /// </summary>
    public List<InSumBookTaskItem> CreateTaskItem(int Count, UnityEngine.GameObject parent)
    {
        for (int i = 0; i < Count; ++i)
        {
            if (m_TaskItem.Count <= i)
            {
                var obj = NGUITools.AddChild(parent, TaskItem).GetComponent<InSumBookTaskItem>();
                m_TaskItem.Add(obj);
            }
        }

        for (int i = 0; i < Count; ++i)
        {
            m_TaskItem[i].transform.parent = parent.transform;
            NGUITools.SetActive(m_TaskItem[i].gameObject, true);
        }
        return m_TaskItem;
    }
    /// <summary>
    /// Grows the pool to Count the same way, but every row it touches is left inactive; only the
    /// first Count are reparented to parent, and the full pool is returned.
    /// </summary>
    public List<InSumBookEvolveItem> CreateEvoleItem(int Count, UnityEngine.GameObject parent)
    {
        for (int i = 0; i < Count; ++i)
        {
            if (m_EvolveItem.Count <= i)
            {
                var obj = NGUITools.AddChild(parent, EvolveItem).GetComponent<InSumBookEvolveItem>();
                m_EvolveItem.Add(obj);
            }
            NGUITools.SetActive(m_EvolveItem[i].gameObject, false);
        }
        // This runs only when the pool holds more than Count items, and hides the surplus ones.
        if (m_EvolveItem.Count > Count)
        {
            for (int i = Count; i < m_EvolveItem.Count; ++i)
            {
                NGUITools.SetActive(m_EvolveItem[i].gameObject, false);
            }
        }
        for (int i = 0; i < Count; ++i)
        {
            m_EvolveItem[i].transform.parent = parent.transform;
        }
        return m_EvolveItem;
    }

    /// <summary>
    /// Same growth and reparenting as CreateEvoleItem, for summon icons, again leaving every row
    /// inactive.
    /// </summary>
    public List<TownInvenSummonIcon> CreateSummonItem(int Count, UnityEngine.GameObject parent)
    {
        for (int i = 0; i < Count; ++i)
        {
            if (m_SummonItem.Count <= i)
            {
                var obj = NGUITools.AddChild(parent, SummonItem).GetComponent<TownInvenSummonIcon>();
                m_SummonItem.Add(obj);
            }
            NGUITools.SetActive(m_SummonItem[i].gameObject, false);
        }
        if (m_SummonItem.Count > Count)
        {
            for (int i = Count; i < m_SummonItem.Count; ++i)
            {
                NGUITools.SetActive(m_SummonItem[i].gameObject, false);
            }
        }
        for (int i = 0; i < Count; ++i)
        {
            m_SummonItem[i].transform.parent = parent.transform;
        }
        return m_SummonItem;
    }
    /// <summary>
    /// Replaces and re-sorts the list, then refills rows for list indices from m_nTopID over the
    /// pool length. Example: m_nTopID 4 and a pool of 3 visit indices 4, 5 and 6.
    /// </summary>
    public void SetWarpContentUpdate(List<AQListProtoInfo> _list)
    {
        m_AQList = _list;
        AQListSort(ref m_AQList);
        int start = m_nTopID;

        for (int i = start; i < GetTaskItem.Count + start; ++i) 
        {
            // A row is matched by its idx field, not its pool slot; an index with no matching row,
            // or past the end of the list, is left as it was.
            int idx = GetTaskItem.FindIndex(x => x.idx == i);
            if (idx > -1) 
            {
                if (m_AQList.Count > i)
                {
                    UpdateItem(idx, i);
                }
            }
        }
    }
    public void SetWarpContent(List<AQListProtoInfo> _list, UnityEngine.GameObject _parent, UIScrollView _scroll, UIGrid _grid)
    {
		Debug.Log("Container_SumBook::CreateObj count 15");
        // Ensures at least three pooled rows, which the fill loop below indexes directly.
        CreateTaskItem(3, _grid.gameObject);
        m_AQList = _list;
        m_scrollView = _scroll;
        m_grid = _grid;

        // Sorting mutates the caller's list object too, since m_AQList refers to it.
        AQListSort(ref m_AQList);
        // Scroll limits come from the entry count: 10 entries give (10 - 2) * 234 = 1872, above
        // 468, so maxLine 1872 and minLine 468; 4 entries give exactly 468, not above it, so both
        // limits are zero, as for any count of 4 or fewer.
        float a =  (m_AQList.Count - 2) * 234;
        float b = 468f;
        if (a > b) 
        {
            m_scrollView.maxLine = a;
            m_scrollView.minLine = b;
        }
        else
        {
            m_scrollView.maxLine = 0;
            m_scrollView.minLine = 0;
        }
        User user = ZenriMexMgr.MyUser;
        QuestMgr questMgr = user.questMgr;

        // Fills the three rows from the top of the sorted list: completed achievements pass the
        // list entry, others pass the user's live Achievements record. Slots with no entry are
        // hidden, and each slot is placed one row height lower than the last.
        for (byte i = 0; i < 3; ++i)
        {
            if (m_AQList.Count > i)
            {
                bool isComplete = questMgr.isCompleteAchivement(m_AQList[i].m_ID);
                var id = m_AQList[i].m_ID;
                if (questMgr.isCompleteAchivement(m_AQList[i].m_ID))
                {
                    m_TaskItem[i].SetTaskItemInfo(m_AQList[i], i);
                }
                else
                {
                    Achievements cc = questMgr.GetAchievement(m_AQList[i].m_ID);
                    m_TaskItem[i].SetTaskItemInfo(cc, i);
                }  
                
                NGUITools.SetActive(m_TaskItem[i].gameObject, true);
            }
            else
            {

                NGUITools.SetActive(m_TaskItem[i].gameObject, false);
            }
            m_TaskItem[i].transform.localPosition = new Vector3(0, -(m_TaskCellH * i), 0);
        }
        // Resets the window to the top of the list; m_nMaxID is one past the last valid index.
        m_nBottomID = 0;
        m_nTopID = 0;
        m_nMinID = 0;
        m_nMaxID = m_AQList.Count;
       
        // With the grid disabled, row placement rests on the positions set above and in
        // WarpContent.
        m_grid.enabled = false;
        // Each clip move of the panel now runs WarpContent; ResetPosition scrolls back to the
        // start.
        m_scrollView.panel.onClipMove = OnMove;
        m_scrollView.ResetPosition();
    }
    /// <summary>
    /// Filters and orders the list in place. Entries are dropped when no achievement record exists
    /// and the achievement is not complete, or when the record has null or empty MissionOIDs.
    /// Incomplete entries sort before completed ones.
    /// </summary>
    void AQListSort(ref List<AQListProtoInfo> _list)
    {
        User user = ZenriMexMgr.MyUser;
        QuestMgr questMgr = user.questMgr;
        _list.RemoveAll(_aq =>
        {
            Achievements achieve = questMgr.GetAchievement(_aq.m_ID);
            if (achieve == null) 
            { 
                if (user.questMgr.isCompleteAchivement(_aq.m_ID))
                {
                    return false;
                }
                else
                {
                    return true; 
                }
            }
            ulong[] missionsOID = achieve.MissionOIDs;
            if (missionsOID == null) { return true; }
            // MissionOIDs is non-null here, so this reduces to dropping entries with an empty
            // array.
            return missionsOID != null && missionsOID.Length <= 0;
        });
        _list.Sort((x, y) =>
        {
            byte isCompleteX = Convert.ToByte(questMgr.isCompleteAchivement(x.m_ID));
            byte isCompleteY = Convert.ToByte(questMgr.isCompleteAchivement(y.m_ID));
            // Among two incomplete entries, those whose record reports isComplete come first, and
            // ties fall back to ascending ID; two completed entries compare equal, so their
            // relative order is not fixed by List.Sort.
            if (isCompleteX == 0 && isCompleteY == 0)
            {
                Achievements achivementX = questMgr.GetAchievement(x.m_ID);
                Achievements achivementY = questMgr.GetAchievement(y.m_ID);
                try
                {
                    byte progressX = Convert.ToByte(achivementX.isComplete);
                    byte progressY = Convert.ToByte(achivementY.isComplete);

                    if (progressX.CompareTo(progressY) * -1 == 0)
                    {
                        return x.m_ID.CompareTo(y.m_ID);
                    }
                    return (progressX.CompareTo(progressY) * -1);
                }
                catch
                {
                    // Reached if a lookup inside the try throws, for example when a record is
                    // null; ordering then falls back to ID.
                    return x.m_ID.CompareTo(y.m_ID);
                }
            }
            else
            {
                return isCompleteX.CompareTo(isCompleteY);
            }
        });
    }
    private void OnMove(UIPanel panel)
    {
        WarpContent();
    }
    /// <summary>
    /// Recycles rows as the panel scrolls. extents is half the height spanned by the pool: with row
    /// height 200, three rows and one per row, extents is 300 and nExtent 600. The panel corners
    /// are converted into grid space and their midpoint is taken as the view centre. A row more
    /// than 300 below the centre moves up 600, and one more than 300 above it moves down 600, then
    /// is refilled for its new index.
    /// </summary>
    void WarpContent()
    {
        if (m_scrollView == null) { return; }
        UIPanel _panelLoginSum = m_scrollView.panel;
        // The row height is rounded to a whole number and used as the step for both positions and
        // indices.
        int width = Convert.ToInt32(m_TaskCellH);
        int maxItemCount = m_TaskItem.Count / m_TaskWitdh;
        float extents = ((float)width * maxItemCount) * .5f;
        Vector3[] corners = _panelLoginSum.worldCorners;        

        for (byte i = 0; i < 4; ++i)
        {
            Vector3 v = corners[i];
            v = m_grid.transform.InverseTransformPoint(v);
            corners[i] = v;
        }
        Vector3 center = Vector3.Lerp(corners[0], corners[2], .5f);
        float nExtent = extents * 2f;
        float ItemY = corners[0].y - width;
        float ItemY2 = corners[2].y + width;
        for (int i = 0; i < m_TaskItem.Count; ++i)
        {
            Transform t = m_TaskItem[i].transform;
            float distance = t.localPosition.y - center.y;
                       
            if (distance < -extents)
            {
                Vector3 pos = t.localPosition;
                pos.y += nExtent;

                distance = pos.y - center.y;
                // Rows sit at y = -height * index, so the list index is the absolute value of the
                // rounded y / height: y = -400 with height 200 gives idx -2, item 2.
                int idx  = Mathf.RoundToInt(pos.y / width);
                int item = Mathf.Abs(idx);
                // The move is skipped when the target index lies outside m_nMinID to m_nMaxID - 1;
                // when m_nMinID equals m_nMaxID, as with an empty list, the bound check is
                // skipped.
                if (m_nMinID == m_nMaxID || (m_nMinID <= -idx && idx <= m_nMaxID - 1))
                {
                    t.localPosition = pos;
                    // A row moved to the top becomes m_nTopID, and m_nBottomID becomes three
                    // further down only while that stays within m_nMaxID.
                    if (m_nTopID != item)
                    {
                        m_nTopID = item;
                        if (m_nTopID + 3 <= m_nMaxID)
                        {
                            m_nBottomID = item + 3;
                        }
                    }
                    UpdateItem(i, item);
                }
            }
            else if (distance > extents)
            {
                Vector3 pos = t.localPosition;
                pos.y -= nExtent;

                distance = pos.y - center.y;
                int idx = Mathf.RoundToInt(pos.y / width);
                int item = Mathf.Abs(idx);
                if (m_nMinID == m_nMaxID || (m_nMinID <= item && item <= m_nMaxID - 1))
                {
                    t.localPosition = pos;
                    // A row moved to the bottom becomes m_nBottomID, and m_nTopID becomes three
                    // above it only while that is not negative.
                    if (m_nBottomID != item)
                    {
                        m_nBottomID = item;
                        if (m_nBottomID - 3 >= 0)
                        {
                            m_nTopID = m_nBottomID - 3;
                        }
                    }
                    UpdateItem(i, item);
                }
            }          
        }
       
    }
    /// <summary>
    /// itemID is a pool slot and listID an index into the sorted list; a listID past the end leaves
    /// the slot untouched rather than hiding it.
    /// </summary>
    public void UpdateItem(int itemID, int listID)
    {
        User user = ZenriMexMgr.MyUser;
        QuestMgr questMgr = user.questMgr;
        if (m_AQList.Count > listID)
        {
            if (!questMgr.isCompleteAchivement(m_AQList[listID].m_ID))
            {
                Achievements cc = questMgr.GetAchievement(m_AQList[listID].m_ID);
                m_TaskItem[itemID].SetTaskItemInfo(cc, listID);
            }
            else
            {
                m_TaskItem[itemID].SetTaskItemInfo(m_AQList[listID], listID);
            }

            NGUITools.SetActive(m_TaskItem[itemID].gameObject, true);
        }
    }

    /// <summary>
    /// Reports whether the current user's quest manager marks the given achievement ID as complete.
    /// </summary>
    public bool IsCompleteAchivment(int idx)
    {
        User user = ZenriMexMgr.MyUser;
        QuestMgr questMgr = user.questMgr;
        return questMgr.isCompleteAchivement(idx);
    }

    public void CloseBtn()
    {
        // Requests a change to the town UI's current menu state with no arguments; this is the
        // action registered in EnterState.
        m_Machine.TownUI.CheageMenuState(UIStateMachine.StaticUIMachine.TownUI.CurUIState, null, null);
    }

    /// <summary>
    /// With a specific type only that type's mark is refreshed; with the default End, or any
    /// unlisted type, all marks are hidden and the four are then set from NewmarkMgr.
    /// </summary>
    public void NewMarkUpdate(eNewmarkType type = eNewmarkType.End)
    {
        switch (type)
        {
            case eNewmarkType.AQ_Costume:
                NGUITools.SetActive(m_NewMark[0].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.AQ_Costume));
                break;
            case eNewmarkType.AQ_SummonItem:
                NGUITools.SetActive(m_NewMark[1].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.AQ_SummonItem));
                break;
            case eNewmarkType.AQ_Gold:
                NGUITools.SetActive(m_NewMark[2].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.AQ_Gold));
                break;
            case eNewmarkType.AQ_Cash:
                NGUITools.SetActive(m_NewMark[3].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.AQ_Cash));
                break;
            default:
                for (byte i = 0; i < m_NewMark.Length; ++i)
                {
                    NGUITools.SetActive(m_NewMark[i].gameObject, false);
                }
                NGUITools.SetActive(m_NewMark[0].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.AQ_Costume));
                NGUITools.SetActive(m_NewMark[1].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.AQ_SummonItem));
                NGUITools.SetActive(m_NewMark[2].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.AQ_Gold));
                NGUITools.SetActive(m_NewMark[3].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.AQ_Cash));
                break;
        }
    }
}

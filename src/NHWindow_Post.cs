/*
 * Mail window with two tabs, gifts and friend points, each showing a paged, pooled list of
 * NHGUIItem_Post rows. Switching tabs swaps the loaded-page counter with the one kept for the
 * other tab, then resets and refetches that tab's list unless it was fetched in the last 60
 * seconds. RequestPostList asks the server for the next page and bumps the counter belonging to
 * the requested tab; SetScroll then rebuilds the rows from the user's cached mail. Dragging a list
 * near its end requests another page while more mail remains, and ReqRankFunc and m_bResetting
 * keep requests from overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;
using Mail = NHAsyncServerCaller.Params_S2C_MailList;

public class NHWindow_Post : NHGUIWindow
{
    /// <summary>
    /// Page size used only to decide whether more mail remains: more remains while the total
    /// exceeds the loaded pages times five.
    /// </summary>
    private const int ONE_PAGE_COUNT = 5;

    [System.Serializable]
    public struct TabInfo
    {
        public GameObject uiTargetList;
        public UIToggle uiToggle;
        public UIGrid uiGrid;
    }
    public UIButton uiBtnClose;
    public TabInfo[] uiTabs;

    private List<MailInfo> m_Letters = new List<MailInfo>();
    /// <summary>
    /// Pages loaded for the tab shown now. The next request asks for this value plus one, so the
    /// page numbers sent start at 1.
    /// </summary>
    private int m_nPostPageNo = 0;
    /// <summary>
    /// Page count of the tab not shown; OnTabEvent swaps it with m_nPostPageNo on each tab change.
    /// </summary>
    private int m_nOldPageNo = 0;
    private int m_nGiftAllCount = 0;
    private int m_nFriendPointAllCount = 0;
    public UIScrollView uiGiftScrView;
    public UIScrollView uiFriendPointScrView;
    public UILabel uiLblFriendPoint;

    public NHGUIItem_Post itemPost;

    List<NHGUIItem_Post> loadedGifts = new List<NHGUIItem_Post>();
    List<NHGUIItem_Post> loadedFriendPoints = new List<NHGUIItem_Post>();

    /// <summary>
    /// True from a list reset until its request finishes; the drag handlers ignore drags in the
    /// meantime.
    /// </summary>
    private bool m_bResetting = false;
    /// <summary>
    /// E_TAB_MAX means no tab has been chosen yet, and it makes OnTabEvent ignore toggle changes.
    /// </summary>
    EnumPostTabType m_eTabType = EnumPostTabType.E_TAB_MAX;
    /// <summary>
    /// CheckRequestPost clears this for 60 seconds after each list request; while it is false,
    /// entering the tab keeps the existing rows and sends no request.
    /// </summary>
    private bool m_bEnbalRequestGift = true;
    private bool m_bEnbalRequestFriendPoint = true;

    public UILabel uiLabEmptyPost;
    public UILabel uiLabEmptyFPoint;

    public enum EnumPostTabType
    {
        E_TAB_GIFT = 0,
        E_TAB_FRIENDPOINT,

        E_TAB_MAX,
    }

    protected void Awake()
    {
        base.Awake();

        if( uiBtnClose != null )
        {
            EventDelegate.Set( uiBtnClose.onClick, OnBack );
        }

        if (uiGiftScrView != null)
        {
            uiGiftScrView.onDragFinished = OnGiftDragFinished;
        }

        if (uiFriendPointScrView != null)
        {
            uiFriendPointScrView.onDragFinished = OnFriendPointDragFinished;
        }

        // Tab i maps to EnumPostTabType i, so uiTabs must be ordered gift first, then friend
        // point. Copying i into eTabType gives each closure its own tab value.
        for (int i = 0, max = uiTabs.Length; i < max; ++i)
        {
            EnumPostTabType eTabType = (EnumPostTabType)i;

            EventDelegate.Add(uiTabs[i].uiToggle.onChange, () =>
            {
                OnTabEvent(eTabType);
            });
        }
    }

    void OnTabEvent(EnumPostTabType eTabType)
    {
        // Toggles raise onChange both when turned off and when turned on; only the toggle that
        // became on gets past this check.
        if (m_eTabType == EnumPostTabType.E_TAB_MAX || !uiTabs[(int)eTabType].uiToggle.value) return;

        // Swap the counters so the incoming tab resumes its own page count and the outgoing tab's
        // count is kept for later.
        int nPageNo = m_nPostPageNo;
        m_nPostPageNo = m_nOldPageNo;
        m_nOldPageNo = nPageNo;

        m_eTabType = eTabType;
        switch (eTabType)
        {
            case EnumPostTabType.E_TAB_GIFT:
                {
                    // A pending mail refresh lifts the 60-second cooldown, so the gift list is
                    // fetched again now.
                    if (GlobalData.Instance.m_bRefreshMail == true)
                    {
                        GlobalData.Instance.m_bRefreshMail = false;
                        m_bEnbalRequestGift = true;
                    }
                    
                    InitMakePostList(true);
                }
                break;

            case EnumPostTabType.E_TAB_FRIENDPOINT:
                {
                    InitMakePostList(false);
                }
                break;
        }
    }

    private void InitMakePostList(bool bGift)
    {
        // During the cooldown nothing is reset or requested, and the counter swapped in by
        // OnTabEvent still matches the rows already shown.
        if ((bGift == true && m_bEnbalRequestGift == true) || (bGift == false && m_bEnbalRequestFriendPoint == true))
        {
            m_bResetting = true;

            if (bGift == true)
            {
                ResetGiftList();
            }
            else
            {
                ResetFriendPointList();
            }

            StartCoroutine(RequestPostList(bGift));
        }
    }

    void ResetGiftList()
    {
        // Destroys every row and zeroes the page counter and total, so the next request starts at
        // page 1.
        while (loadedGifts.Count > 0)
        {
            NGUITools.Destroy(loadedGifts[loadedGifts.Count - 1].gameObject);
            loadedGifts.Remove(loadedGifts[loadedGifts.Count - 1]);
        }

        m_nPostPageNo = 0;
        m_nGiftAllCount = 0;
    }

    void ResetFriendPointList()
    {
        while (loadedFriendPoints.Count > 0)
        {
            NGUITools.Destroy(loadedFriendPoints[loadedFriendPoints.Count - 1].gameObject);
            loadedFriendPoints.Remove(loadedFriendPoints[loadedFriendPoints.Count - 1]);
        }

        m_nPostPageNo = 0;
        m_nFriendPointAllCount = 0;
    }

    /// <summary>
    /// Requests one page of the given tab's mail and waits for the reply; only then does it start
    /// the cooldown and clear m_bResetting.
    /// </summary>
    private IEnumerator RequestPostList(bool bGift)
    {
        UIGrid grid;
        eCategory _category;
        List<NHGUIItem_Post> list;

        if (bGift == true)
        {
            grid = uiTabs[0].uiGrid;
            _category = eCategory.etc;
            list = loadedGifts;

            if (uiLabEmptyPost != null)
            {
                // The empty label shows only while the list has no rows yet; SetScroll later sets
                // it from the server total.
                uiLabEmptyPost.cachedGameObject.SetActive(list.Count == 0 ? true : false);
            }
        }
        else
        {
            grid = uiTabs[1].uiGrid;
            _category = eCategory.FPoint;
            list = loadedFriendPoints;

            if (uiLabEmptyFPoint != null)
            {
                uiLabEmptyFPoint.cachedGameObject.SetActive(list.Count == 0 ? true : false);
            }
        }

        var bSuccess = ResultType.Failed;
        // Sends the category and the page after the loaded ones, for example page 3 when two pages
        // are loaded.
        yield return NHNet.Request("C2S_MailList", _category, m_nPostPageNo + 1)
        .OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
        {
            switch (SRFCID)
            {
                case S2CMethodPacketID._S2C_MailList:
                    Mail Mparams = parameters as Mail;

                    // If the user switched tabs while waiting, the counters were swapped, so the
                    // page is credited to m_nOldPageNo, which now holds this tab's count. Example:
                    // a gift request is sent and the user moves to friend points; the gift count
                    // sits in m_nOldPageNo and is bumped there.
                    if ((m_eTabType == EnumPostTabType.E_TAB_GIFT) == bGift) ++m_nPostPageNo;
                    else ++m_nOldPageNo;

                    SetScroll(grid, list, Mparams.category);

                    return NHNet.eWait.Stop;

                case S2CMethodPacketID._S2C_ErrCode:
                    NHAsyncServerCaller.Params_S2C_ErrCode result = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;

                    // An error reply for this request also ends the wait; errors for other
                    // requests keep it waiting.
                    if (result.C2SPacketID == (byte)C2SMethodPacketID._C2S_MailList)
                    {
                        return NHNet.eWait.Stop;
                    }
                    break;
            }

            return NHNet.eWait.Continue;
        });

        // This is reached after success or after the error reply, so both start the 60-second
        // cooldown.
        StartCoroutine(CheckRequestPost(bGift));
        m_bResetting = false;
    }

    /// <summary>
    /// Rebuilds a tab's rows from cached mail without a network request; any category other than
    /// etc goes to the friend point list.
    /// </summary>
    public void SetScrollUpdate(eCategory category)
    {
        UIGrid grid;
        List<NHGUIItem_Post> list;
        if (category == eCategory.etc)
        {
            grid = uiTabs[0].uiGrid;
            list = loadedGifts;

            if (uiLabEmptyPost != null)
            {
                uiLabEmptyPost.cachedGameObject.SetActive(list.Count == 0 ? true : false);
            }
        }
        else
        {
            grid = uiTabs[1].uiGrid;
            list = loadedFriendPoints;

            if (uiLabEmptyFPoint != null)
            {
                uiLabEmptyFPoint.cachedGameObject.SetActive(list.Count == 0 ? true : false);
            }
        }

        SetScroll(grid, list, category);
    }

    public void SetScroll(UIGrid grid, List<NHGUIItem_Post> list, eCategory category)
    {
        User user = ArdorServer.MyUser;

        int _totalCount;
        int maxItemCount = 0;

        // Fills m_Letters with every cached mail of the category, and fills the server total used
        // for paging and for the empty labels.
        user.PostMgr.GetMails(category, out _totalCount, out m_Letters);

        if (category == eCategory.FPoint)
        {
            uiLblFriendPoint.text = string.Format("{0:n0}", user.FPoint);
            m_nFriendPointAllCount = _totalCount;

            if (uiLabEmptyFPoint != null)
            {
                uiLabEmptyFPoint.cachedGameObject.SetActive(m_nFriendPointAllCount == 0 ? true : false);
            }
        }
        else
        {
            m_nGiftAllCount = _totalCount;

            if (uiLabEmptyPost != null)
            {
                uiLabEmptyPost.cachedGameObject.SetActive(m_nGiftAllCount == 0 ? true : false);
            }
        }

        // Trim the pool down to the mail count, then reuse the first rows and append new ones.
        // Example: 10 rows and 7 mails destroys 3 rows and reuses 7; 5 rows and 12 mails reuses 5
        // rows and adds 7.
        if (list.Count > 0)
        {
            maxItemCount = list.Count;
            while (list.Count > m_Letters.Count)
            {
                NGUITools.Destroy(list[list.Count - 1].gameObject);
                list.Remove(list[list.Count - 1]);
            }
            maxItemCount = list.Count;
        }
        NHGUIItem_Post letterItem;
        for (int i = 0; i < m_Letters.Count; ++i)
        {
            if (i < maxItemCount)
            {
                letterItem = list[i];
            }
            else
            {
                letterItem = NGUITools.AddChild(grid.gameObject, itemPost.gameObject).GetComponent<NHGUIItem_Post>();
                list.Add(letterItem);
            }

            // Each row also receives its index, whether the gift tab is shown, and the page number
            // after the loaded ones.
            letterItem.SetItem(i, m_Letters[i], m_eTabType == EnumPostTabType.E_TAB_GIFT ? true : false, m_nPostPageNo + 1);
        }

        grid.Reposition();
    }

    private void SetPostItem(NHGUIItem_Post item, int index)
    {
        MailInfo Item = m_Letters[index];

        item.SetItem(index, Item, m_eTabType == EnumPostTabType.E_TAB_GIFT ? true : false, m_nPostPageNo + 1);
    }

    Coroutine ReqRankFunc;

    void OnGiftDragFinished()
    {
        // Drags are ignored while a next-page request runs, while a reset is in progress, or when
        // all mail is loaded.
        if (ReqRankFunc != null) return;
        if (m_bResetting == true) return;

        if (CheckMoreGift() == false) return;

        UIGrid currentGrid = uiTabs[(int)EnumPostTabType.E_TAB_GIFT].uiGrid;
        float totalHeight = currentGrid.cellHeight * loadedGifts.Count;

        Vector4 clip = uiGiftScrView.panel.finalClipRegion;
        // finalClipRegion holds centre x, y and size z, w. The next page is requested when the
        // height minus centre y exceeds the content height plus a quarter of the height. Example:
        // cellHeight 100 and 5 rows give 500; with a height of 400 the request fires once 400 - y
        // > 600, that is, y below -200.
        if (clip.w - uiGiftScrView.panel.finalClipRegion.y > totalHeight + uiGiftScrView.panel.finalClipRegion.w * 0.25f)
        {
            ReqRankFunc = StartCoroutine(RequestNextPostList(true));
        }
    }

    void OnFriendPointDragFinished()
    {
        if (ReqRankFunc != null) return;
        if (m_bResetting == true) return;

        // The check uses m_nPostPageNo, which holds the friend point count while that tab is
        // shown.
        if (CheckMoreFriendPoint() == false) return;

        UIGrid currentGrid = uiTabs[(int)EnumPostTabType.E_TAB_FRIENDPOINT].uiGrid;
        float totalHeight = currentGrid.cellHeight * loadedFriendPoints.Count;

        Vector4 clip = uiFriendPointScrView.panel.finalClipRegion;
        if (clip.w - uiFriendPointScrView.panel.finalClipRegion.y > totalHeight + uiFriendPointScrView.panel.finalClipRegion.w * 0.25f)
        {
            ReqRankFunc = StartCoroutine(RequestNextPostList(false));
        }
    }

    private bool CheckMoreGift()
    {
        // Example: 12 mails with 2 pages loaded gives 12 > 10, so more remain; with 3 pages
        // loaded, 12 > 15 fails.
        if (m_nGiftAllCount > (m_nPostPageNo) * ONE_PAGE_COUNT)
        {
            return true;
        }

        return false;
    }

    private bool CheckMoreFriendPoint()
    {
        if (m_nFriendPointAllCount > m_nPostPageNo * ONE_PAGE_COUNT)
        {
            return true;
        }

        return false;
    }

    IEnumerator RequestNextPostList(bool bGift)
    {
        if (ReqRankFunc != null) yield break;

        // Waits for the page to arrive, then one more frame, before clearing ReqRankFunc so the
        // drag handlers can request again.
        yield return StartCoroutine(RequestPostList(bGift));

        yield return null;

        ReqRankFunc = null;
    }

    public override void OnFrontTop(bool forward)
    {
        base.OnFrontTop(forward);

        // Every time this window comes to the front, the shared town UI switches to its mail
        // state.
        NHTownUI_Global.SetGlobalUIState(NHTownUI_Global.eType.Post);
    }
    //------------------------------------------------------------------------------------------------
    //< Window Define
    private IEnumerator ShowWindow()
    {
        // With E_TAB_MAX set, the change event from turning on the gift toggle is ignored. The tab
        // is then set and the handler run directly, so the gift list loads once.
        m_eTabType = EnumPostTabType.E_TAB_MAX;
        uiTabs[(int)EnumPostTabType.E_TAB_GIFT].uiToggle.value = true;
        m_eTabType = EnumPostTabType.E_TAB_GIFT;
        OnTabEvent(m_eTabType);

        // Any event tied to entering the mail window is checked before the screen fades in.
        NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.EnterPost, null);

        NHLevelTransaction.FadeIn();
        yield break;
    }
  
    //< Button Events
    void ButtonEvent()
    {
    }

    /// <summary>
    /// Blocks refetching the given tab for 60 seconds, then allows it again.
    /// </summary>
    IEnumerator CheckRequestPost(bool bGift)
    {
        if (bGift == true)
        {
            m_bEnbalRequestGift = false;
        }
        else
        {
            m_bEnbalRequestFriendPoint = false;
        }

        yield return new WaitForSeconds(60.0f);

        if (bGift == true)
        {
            m_bEnbalRequestGift = true;
        }
        else
        {
            m_bEnbalRequestFriendPoint = true;
        }
    }
}

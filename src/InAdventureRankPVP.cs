/*
 * Drives the PVP ranking panel for three leagues (Beginner, Ama, Pro): it shows the player's own
 * rank, score and percentile rewards, and a scrolling list of ranking rows. SetPVPRank resets the
 * panel, sets up the tabs and calls TapFunc, which picks the league from the toggles and calls the
 * matching Set*Rank method. That method fills the header through SetMyInfo, copies the cached
 * first page of rankings into a per-league list, or asks the server for it, and binds a small pool
 * of row items. While scrolling, WrapContent moves pooled items from one edge to the other and
 * rebinds them through UpdateItem, which asks for the next page when the last loaded row is bound.
 * PVPRankUpdate either rebuilds the tab after the first-page request or merges a newly received
 * page, steered by the bServerCall and m_bServerCallUpdate flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ZenriMex;

public class InAdventureRankPVP : MonoBehaviour
{
    /// <summary>
    /// UI for a reward that is neither a summon nor an item; the default branch of SetRewardInfo
    /// fills its sprite and info label.
    /// </summary>
    [System.Serializable]
    public struct ETC_Icon
    {
        public GameObject m_Parent;
        public UISprite m_Icon;
        public UILabel m_Info;
    }

    /// <summary>
    /// One reward slot. SetRewardInfo hides all three icon kinds and then shows only the one that
    /// matches the reward type.
    /// </summary>
    [System.Serializable]
    public struct RewardInfo
    {
        public GameObject m_Parent;

        //보상 UI
        public TownInvenSummonIcon m_SummonIcon;
        public TownInvenItemIcon m_ItemIcon;
        public ETC_Icon m_EtcIcon;
    }

    public InAdventureRank m_Mgr;   //아이템의 m_RankMgr로 전달

    /// <summary>
    /// Reward slots. SetMyInfo reads ids[i] for every slot, so a reward table row needs at least
    /// this many entries.
    /// </summary>
    public RewardInfo[] m_Reward;

    //나의 정보, 나머지는info에서 받아옴
    public UILabel m_MyNumber;
    public UILabel m_MyNumberInfo;
    public UILabel m_MyName;
    public UILabel m_MyInfo;

    /// <summary>
    /// TapFunc maps toggle index 0, 1 and 2 to Beginner, Ama and Pro; TapInit selects index 2 for
    /// Pro, so at least three toggles are expected.
    /// </summary>
    public UIToggle[] m_Tap;
    /// <summary>
    /// Max means no league has been chosen yet; while it holds, the league switches in SetCurRank,
    /// PVPRankUpdate and UpdateItem match nothing.
    /// </summary>
    private ePVPLeagueType m_eLeague = ePVPLeagueType.Max;

    private int m_nPageNoBeginner;
    private int m_nPageNoAma;
    private int m_nPageNoPro;

    //아이템 관련
    private List<InAdventureRankItem> m_Item = null;
    /// <summary>
    /// Loaded ranking rows for each league. A row's position in its list is the row ID used by
    /// UpdateItem and WrapContent, so PVPRankUpdate keeps these lists sorted by Ranking.
    /// </summary>
    private List<ZenriMex.PVPRankingInfo> m_InfoBeginner = null;
    private List<ZenriMex.PVPRankingInfo> m_InfoAma = null;
    private List<ZenriMex.PVPRankingInfo> m_InfoPro = null;

    public GameObject m_ItemObject;
    public UIScrollView m_Scroll;
    public UIGrid m_Grid;
    /// <summary>
    /// m_CellH is the row spacing: row i sits at local y = -m_CellH * i, and WrapContent turns a y
    /// position back into a row ID by dividing by it.
    /// </summary>
    public float m_CellW = 0.0f;
    public float m_CellH = 0.0f;

    /// <summary>
    /// m_nMinID and m_nMaxID bound the row IDs that may be bound (m_nMaxID is the loaded row
    /// count). m_nTopID and m_nBottomID track the first and last IDs of the pooled window.
    /// </summary>
    private int m_nMinID = 0;
    private int m_nMaxID = 0;
    private int m_nTopID = 0;
    private int m_nBottomID = 0;

    /// <summary>
    /// Highest page requested so far. UpdateItem increments it when it sends a request, and
    /// PVPRankUpdate steps it back when the page turns out to be missing.
    /// </summary>
    private int m_nPageNo = 0;

    public UILabel m_RewardTxt;
    /// <summary>
    /// Shared scratch builder; every use clears it first.
    /// </summary>
    StringBuilder m_txt = new StringBuilder();

    /// <summary>
    /// Set when a Set*Rank method had no cached data and sent the first-page request, so that the
    /// next PVPRankUpdate rebuilds the tab instead of merging.
    /// </summary>
    bool bServerCall = false;
    /// <summary>
    /// Set by UpdateItem when it sends a next-page request; PVPRankUpdate merges a page only while
    /// this is set.
    /// </summary>
    bool m_bServerCallUpdate = false;

    /// <summary>
    /// Pool size. WrapContent also uses it as the distance between m_nTopID and m_nBottomID.
    /// </summary>
    public int m_CreateCnt = 1;             //생성할 UI 갯수

    /// <summary>
    /// Chooses which ranking set is shown. True uses TotalUserCnt and leagueType; false uses
    /// PrevTotalUserCnt and prevleagueType, together with the matching rank info properties.
    /// </summary>
    bool m_bCurRank = true;
    /// <summary>
    /// Reward ids last shown in the slots. The etc-icon click handler reads m_reward[i] for the
    /// clicked slot i; Init sets it back to null.
    /// </summary>
    int[] m_reward = null;

    //SetPVPRank초기 셋팅
    public void SetPVPRank(bool bCurRank = true, bool bStartSet = false)
    {
        // Resets labels, rewards, the pool and both server flags before the mode check, so in
        // ClientMode.None the panel stays empty.
        Init();

        m_bCurRank = bCurRank;

        // 서버연동
        if (ZenriMexMgr.ModeID == ClientMode.None)
        {
            return;
        }

        if (!bServerCall)
        {
            //최초 시작 초기화
            m_eLeague = ZenriMex.ePVPLeagueType.Max;
            //탭 셋팅
            TapInit(bStartSet);

            // TapFunc reads the toggle values that TapInit has just set and builds the list for
            // whichever league is on.
            TapFunc();
        }
        else
        {
            TapFunc();
        }
    }

    //SetPVPRank초기 셋팅
    public void SetCurRank(bool bCurRank = true)
    {
        // Shows the league already chosen again with another ranking set, without touching the
        // tabs.
        Init();

        m_bCurRank = bCurRank;

        // 서버연동
        if (ZenriMexMgr.ModeID == ClientMode.None)
        {
            return;
        }

        //탭 셋팅
        switch(m_eLeague)
        {
            case ePVPLeagueType.Beginner:
                {
                    SetBeginnerRank(m_bCurRank);
                }
                break;
            case ePVPLeagueType.Ama:
                {
                    SetAmaRank(m_bCurRank);
                }
                break;
            case ePVPLeagueType.Pro:
                {
                    SetProRank(m_bCurRank);
                }
                break;
        }
    }

    //PVPRank바뀌었을때
    public void PVPRankUpdate(int pageNo = -1)
    {
        // Works in two modes. It rebuilds the whole tab after a first-page request, or it merges
        // the page that UpdateItem requested into the current list and rebinds the visible rows.
        ZenriMex.User pUser = ZenriMexMgr.MyUser;
        ZenriMex.PVPInfo pPVPInfo = pUser.pvpInfo;

        // The caller's pageNo overwrites the counter that UpdateItem advanced. When the page is
        // missing, the decrement below steps back from this value.
        m_nPageNo = pageNo;

        switch ( m_eLeague )
        {
            case ePVPLeagueType.Beginner:
                {
                    // The tab was waiting for its first data, so it is rebuilt from scratch.
                    // Set*Rank runs Init again, and bServerCall is cleared afterwards.
                    if (this.bServerCall)
                    {
                        SetBeginnerRank(m_bCurRank);

                        bServerCall = false;
                        return;
                    }

                    if (m_bServerCallUpdate)
                    {
                        // The requested page is not cached. The request is dropped and the counter
                        // steps back, so binding the last loaded row again sends the same request
                        // once more.
                        if( pPVPInfo.GetPVPInfo(m_eLeague, pageNo, m_bCurRank) == null )
                        {
                            m_bServerCallUpdate = false;
                            m_nPageNo--;
                            return;
                        }

                        List<PVPRankingInfo> list = pPVPInfo.GetPVPInfo(m_eLeague, pageNo, m_bCurRank);

                        //중복된 내용 제외
                        List<PVPRankingInfo> ilistItem = list.FindAll((PVPRankingInfo x) =>
                        {
                            return m_InfoBeginner.Contains(x) != true;
                        });

                        //데이터 저장
                        this.m_InfoBeginner.AddRange(ilistItem);
                        //랭킹 순서대로 정렬
                        this.m_InfoBeginner.Sort((x, y) => x.Ranking.CompareTo(y.Ranking));

                        // Rebinds the pooled window. For each ID from m_nTopID up to m_nTopID plus
                        // the pool count minus one, it finds the item now holding that ID and
                        // binds it again in place. For example, with top 5 and a pool of 8 it
                        // covers IDs 5 to 12, stops at the loaded count, and skips IDs that no
                        // item holds.
                        int idx_base = m_nTopID;    //아이템중에 상단을 알아냄.
                        for (int idx = idx_base; idx < m_Item.Count + idx_base; idx++)
                        {
                            if (idx >= m_InfoBeginner.Count) break;

                            int itemID = m_Item.FindIndex((InAdventureRankItem x) =>
                            {
                                return x.m_ID == idx;
                            });
                            if (itemID < 0)
                            {
                                continue;
                            }
                            UpdateItem(itemID, idx, m_Item[itemID].transform.localPosition);
                        }

                        //받은상태 갱신
                        m_nMaxID = m_InfoBeginner.Count;

                        m_bServerCallUpdate = false;
                    }
                }
                break;
            case ePVPLeagueType.Ama:
                {
                    // Same steps as the Beginner branch, applied to m_InfoAma.
                    if (this.bServerCall)
                    {
                        SetAmaRank(m_bCurRank);

                        bServerCall = false;
                        return;
                    }

                    if (m_bServerCallUpdate)
                    {
                        if (pPVPInfo.GetPVPInfo(m_eLeague, pageNo, m_bCurRank) == null)
                        {
                            m_bServerCallUpdate = false;
                            m_nPageNo--;
                            return;
                        }

                        List<PVPRankingInfo> list = pPVPInfo.GetPVPInfo(m_eLeague, pageNo, m_bCurRank);

                        //중복된 내용 제외
                        List<PVPRankingInfo> ilistItem = list.FindAll((PVPRankingInfo x) =>
                        {
                            return m_InfoAma.Contains(x) != true;
                        });

                        //데이터 저장
                        this.m_InfoAma.AddRange(ilistItem);
                        //랭킹 순서대로 정렬
                        this.m_InfoAma.Sort((x, y) => x.Ranking.CompareTo(y.Ranking));

                        int idx_base = m_nTopID;    //아이템중에 상단을 알아냄.
                        for (int idx = idx_base; idx < m_Item.Count + idx_base; idx++)
                        {
                            if( idx >= m_InfoAma.Count) break;

                            int itemID = m_Item.FindIndex((InAdventureRankItem x) =>
                            {
                                return x.m_ID == idx;
                            });
                            if (itemID < 0)
                            {
                                continue;
                            }
                            UpdateItem(itemID, idx, m_Item[itemID].transform.localPosition);
                        }

                        //받은상태 갱신
                        m_nMaxID = m_InfoAma.Count;

                        m_bServerCallUpdate = false;
                    }
                }
                break;
            case ePVPLeagueType.Pro:
                {
                    // Same steps as the Beginner branch, applied to m_InfoPro.
                    if (this.bServerCall)
                    {
                        SetProRank(m_bCurRank);

                        bServerCall = false;
                        return;
                    }

                    if (m_bServerCallUpdate)
                    {
                        if (pPVPInfo.GetPVPInfo(m_eLeague, pageNo, m_bCurRank) == null)
                        {
                            m_bServerCallUpdate = false;
                            m_nPageNo--;
                            return;
                        }

                        List<PVPRankingInfo> list = pPVPInfo.GetPVPInfo(m_eLeague, pageNo, m_bCurRank);

                        //중복된 내용 제외
                        List<PVPRankingInfo> ilistItem = list.FindAll((PVPRankingInfo x) =>
                        {
                            return m_InfoPro.Contains(x) != true;
                        });

                        //데이터 저장
                        this.m_InfoPro.AddRange(ilistItem);
                        //랭킹 순서대로 정렬
                        this.m_InfoPro.Sort((x, y) => x.Ranking.CompareTo(y.Ranking));

                        int idx_base = m_nTopID;    //아이템중에 상단을 알아냄.
                        for (int idx = idx_base; idx < m_Item.Count + idx_base; idx++)
                        {
                            if( idx >= m_InfoPro.Count) break;

                            int itemID = m_Item.FindIndex((InAdventureRankItem x) =>
                            {
                                return x.m_ID == idx;
                            });
                            if (itemID < 0)
                            {
                                continue;
                            }
                            UpdateItem(itemID, idx, m_Item[itemID].transform.localPosition);
                        }

                        //받은상태 갱신
                        m_nMaxID = m_InfoPro.Count;

                        m_bServerCallUpdate = false;
                    }
                }
                break;
        }
    }

    //상단 나의 정보 갱신
    public void PVPMyRankUpdate()
    {
        // Refreshes only the header and reward slots; the list and pool stay as they are.
        SetMyInfo(m_eLeague, m_bCurRank);
    }

    //초기
    void Init()
    {
        // Runs at the start of every public entry and every Set*Rank call, so each tab switch
        // starts from cleared labels, hidden items and page 0.
        m_MyNumber.text = string.Empty;
        m_MyNumberInfo.text = string.Empty;
        m_MyName.text = string.Empty;
        m_MyInfo.text = string.Empty;

        m_nMinID = 0;
        m_nMaxID = 0;
        m_nTopID = 0;
        m_nBottomID = 0;

        m_nPageNo = 0;

        //보상 정보 초기화
        for (byte i = 0; i < m_Reward.Length; i++)
        {
            // Passing -1 shows each slot's parent with all three icons hidden. An icon appears
            // only if RWDListProto returns an entry for that id.
            SetRewardInfo(m_Reward[i], -1);
        }

        //아이템 생성
        if (m_Item == null)
        {
            // The pool is created only on the first call; later calls reuse the same items.
            m_Item = CreateItem<InAdventureRankItem>(m_CreateCnt, m_ItemObject, m_Grid.gameObject);
        }
        // Every item gets the manager again and is hidden, so rows from the previous league do not
        // stay visible.
        for (byte i = 0; i < m_Item.Count; i++)
        {
            m_Item[i].m_RankMgr = m_Mgr;
            NGUITools.SetActive(m_Item[i].gameObject, false);
        }

        // The localized text holds literal backslash-n sequences, which become real newlines here.
        m_RewardTxt.text = LocalizeArdor.GetUIString("RANK_REWARD_PVP", "UI_ST").Replace("\\n", "\n");

        m_reward = null;

        // Clearing both flags drops any pending first-page or next-page state from an earlier
        // league.
        bServerCall = false;
        m_bServerCallUpdate = false;
    }

    //입문자 탭
    void SetBeginnerRank(bool curRank = true)
    {
        // Rebuilds the Beginner tab: the header, the first cached page and the pool layout. The
        // scroll hook is wired only when data exists.
        Init();

        // 서버연동
        if (ZenriMexMgr.ModeID == ClientMode.None)
        {
            return;
        }

        // m_bCurRank is set only after the mode check, so in ClientMode.None the field keeps its
        // earlier value.
        m_bCurRank = curRank;

        ZenriMex.User pUser = ZenriMexMgr.MyUser;
        ZenriMex.PVPInfo pPVPInfo = pUser.pvpInfo;

        //나의 정보 셋팅
        SetMyInfo(ePVPLeagueType.Beginner, m_bCurRank);

        //아이템 생성
        if (this.m_Item == null)
        {
            this.m_Item = CreateItem<InAdventureRankItem>(this.m_CreateCnt, this.m_ItemObject, this.m_Grid.gameObject);
        }

        //데이터 리셋
        if (this.m_InfoBeginner == null)
            this.m_InfoBeginner = new List<ZenriMex.PVPRankingInfo>();
        // The list starts empty on every rebuild; pages merged before are discarded along with the
        // page counter that Init reset.
        this.m_InfoBeginner.Clear();

        // A user count of 0 means nothing is cached for this league. The first page is requested
        // and the method returns with an empty list until PVPRankUpdate sees bServerCall and
        // rebuilds.
        if (pPVPInfo.GetPVPUserCounter(ePVPLeagueType.Beginner, m_bCurRank) == 0)
        {
            if (!bServerCall)
            {
                ArdorServerCaller.Instance.C2S_PVPRanking(ePVPLeagueType.Beginner, -1, -1, true, m_bCurRank);
                bServerCall = true;
            }
            return;
        }

        // Users are counted but the page at RankPageNoBeginner is missing, so the list stays empty
        // and no scroll hook is set.
        if (pPVPInfo.GetPVPInfo(ePVPLeagueType.Beginner, pPVPInfo.RankPageNoBeginner, m_bCurRank) == null)
        {
            return;
        }

        //데이터 저장
        this.m_InfoBeginner.AddRange(pPVPInfo.GetPVPInfo(ePVPLeagueType.Beginner, pPVPInfo.RankPageNoBeginner, m_bCurRank));

        // Lays out the pool from top to bottom at y = -m_CellH * i and binds the first rows. For
        // example, with a pool of 8 and 5 loaded rows, items 0 to 4 show IDs 0 to 4 and items 5 to
        // 7 stay hidden.
        for (byte i = 0; i < m_Item.Count; i++)
        {
            m_Item[i].transform.localPosition = new Vector3(0, -this.m_CellH * i, 0);
            NGUITools.SetActive(m_Item[i].gameObject, false);
            if (this.m_InfoBeginner != null && this.m_InfoBeginner.Count > i)
            {
                NGUITools.SetActive(m_Item[i].gameObject, true);
                this.UpdateItem(i, i, new Vector3(0, -this.m_CellH * i, 0));
            }
        }
        //받은상태 갱신
        m_nMaxID = this.m_InfoBeginner.Count;
        // The grid is turned off so UIGrid does not lay the children out again; positions come
        // only from this method and WrapContent.
        this.m_Grid.enabled = false;
        // Each clip movement of the panel, that is each scroll step, calls OnMove and so
        // WrapContent. Assigning here replaces any earlier handler.
        this.m_Scroll.panel.onClipMove = new UIPanel.OnClippingMoved(this.OnMove);

        // Scrolls back to the top so the view matches the freshly bound rows 0 onward.
        m_Scroll.ResetPosition();
    }

    //아마추어 탭
    void SetAmaRank(bool bCurRank = true)
    {
        // Same steps as SetBeginnerRank, using m_InfoAma and RankPageNoAma.
        Init();

        // 서버연동
        if (ZenriMexMgr.ModeID == ClientMode.None)
        {
            return;
        }
        m_bCurRank = bCurRank;

        ZenriMex.User pUser = ZenriMexMgr.MyUser;
        ZenriMex.PVPInfo pPVPInfo = pUser.pvpInfo;

        //나의 정보 셋팅
        SetMyInfo(ePVPLeagueType.Ama, m_bCurRank);

        //아이템 생성
        if (this.m_Item == null)
        {
            this.m_Item = CreateItem<InAdventureRankItem>(this.m_CreateCnt, this.m_ItemObject, this.m_Grid.gameObject);
        }

        //데이터 리셋
        if (this.m_InfoAma == null)
            this.m_InfoAma = new List<ZenriMex.PVPRankingInfo>();
        this.m_InfoAma.Clear();

        if (pPVPInfo.GetPVPUserCounter(ePVPLeagueType.Ama, m_bCurRank) == 0)
        {
            if (!bServerCall)
            {
                ArdorServerCaller.Instance.C2S_PVPRanking(ePVPLeagueType.Ama, -1, -1, true, m_bCurRank);
                bServerCall = true;
            }
            return;
        }

        if (pPVPInfo.GetPVPInfo(ePVPLeagueType.Ama, pPVPInfo.RankPageNoAma, m_bCurRank) == null)
        {
            return;
        }

        //데이터 저장
        this.m_InfoAma.AddRange(pPVPInfo.GetPVPInfo(ePVPLeagueType.Ama, pPVPInfo.RankPageNoAma, m_bCurRank));

        for (byte i = 0; i < m_Item.Count; i++)
        {
            m_Item[i].transform.localPosition = new Vector3(0, -this.m_CellH * i, 0);
            NGUITools.SetActive(m_Item[i].gameObject, false);
            if (this.m_InfoAma != null && this.m_InfoAma.Count > i)
            {
                NGUITools.SetActive(m_Item[i].gameObject, true);
                this.UpdateItem(i, i, new Vector3(0, -this.m_CellH * i, 0));
            }
        }
        //받은상태 갱신
        m_nMaxID = this.m_InfoAma.Count;
        this.m_Grid.enabled = false;
        this.m_Scroll.panel.onClipMove = new UIPanel.OnClippingMoved(this.OnMove);

        m_Scroll.ResetPosition();
    }

    //프로 탭
    void SetProRank(bool bCurRank = true)
    {
        // Same steps as SetBeginnerRank, using m_InfoPro and RankPageNoPro.
        Init();

        // 서버연동
        if (ZenriMexMgr.ModeID == ClientMode.None)
        {
            return;
        }
        m_bCurRank = bCurRank;

        ZenriMex.User pUser = ZenriMexMgr.MyUser;
        ZenriMex.PVPInfo pPVPInfo = pUser.pvpInfo;

        //나의 정보 셋팅
        SetMyInfo(ePVPLeagueType.Pro, m_bCurRank);

        //아이템 생성
        if (this.m_Item == null)
        {
            this.m_Item = CreateItem<InAdventureRankItem>(this.m_CreateCnt, this.m_ItemObject, this.m_Grid.gameObject);
        }

        //데이터 리셋
        if (this.m_InfoPro == null)
            this.m_InfoPro = new List<ZenriMex.PVPRankingInfo>();
        this.m_InfoPro.Clear();

        if (pPVPInfo.GetPVPUserCounter(ePVPLeagueType.Pro, m_bCurRank) == 0)
        {
            if (!bServerCall)
            {
                ArdorServerCaller.Instance.C2S_PVPRanking(ePVPLeagueType.Pro, -1, -1, true, m_bCurRank);
                bServerCall = true;
            }
            return;
        }

        if (pPVPInfo.GetPVPInfo(ePVPLeagueType.Pro, pPVPInfo.RankPageNoPro, m_bCurRank) == null)
        {
            return;
        }

        //데이터 저장
        this.m_InfoPro.AddRange(pPVPInfo.GetPVPInfo(ePVPLeagueType.Pro, pPVPInfo.RankPageNoPro, m_bCurRank));

        for (byte i = 0; i < m_Item.Count; i++)
        {
            m_Item[i].transform.localPosition = new Vector3(0, -this.m_CellH * i, 0);
            NGUITools.SetActive(m_Item[i].gameObject, false);
            if (this.m_InfoPro != null && this.m_InfoPro.Count > i)
            {
                NGUITools.SetActive(m_Item[i].gameObject, true);
                this.UpdateItem(i, i, new Vector3(0, -this.m_CellH * i, 0));
            }
        }
        //받은상태 갱신
        m_nMaxID = this.m_InfoPro.Count;
        this.m_Grid.enabled = false;
        this.m_Scroll.panel.onClipMove = new UIPanel.OnClippingMoved(this.OnMove);

        m_Scroll.ResetPosition();
    }

    void SetMyInfo(ZenriMex.ePVPLeagueType leagueType = ePVPLeagueType.Beginner, bool bCurRank = true)
    {
        // Fills the header for the given league and ranking set, and picks reward slots from the
        // player's rank or percentile.
        ZenriMex.User pUser = ZenriMexMgr.MyUser;
        ZenriMex.PVPInfo pPVPInfo = pUser.pvpInfo;

        // Starts from the Beginner info so that a league value outside the three cases still has
        // something to read.
        ZenriMex.PVPRankingInfo pPVPRankInfo = pPVPInfo.PVPRankBeginnerInfo;

        switch(leagueType)
        {
            case ePVPLeagueType.Beginner:
                {   
                    if (bCurRank)
                    {
                        pPVPRankInfo = pPVPInfo.PVPRankBeginnerInfo;
                    }
                    else
                    {
                        pPVPRankInfo = pPVPInfo.PVPRankCurBeginnerInfo;
                    }
                }
                break;
            case ePVPLeagueType.Ama:
                {
                    if (bCurRank)
                    {
                        pPVPRankInfo = pPVPInfo.PVPRankAmaInfo;
                    }
                    else
                    {
                        pPVPRankInfo = pPVPInfo.PVPRankCurAmaInfo;
                    }
                }
                break;
            case ePVPLeagueType.Pro:
                {
                    if (bCurRank)
                    {
                        pPVPRankInfo = pPVPInfo.PVPRankProInfo;
                    }
                    else
                    {
                        pPVPRankInfo = pPVPInfo.PVPRankCurProInfo;
                    }
                }
                break;
        }

        ZenriMex.ePVPLeagueType eMyLeague;
        // Reads the field m_bCurRank, not the parameter; every caller shown passes m_bCurRank, so
        // the two agree.
        if (!m_bCurRank)
        {
            eMyLeague = pPVPInfo.prevleagueType;
        }
        else
        {
            eMyLeague = pPVPInfo.leagueType;
        }

        //이름
        m_MyName.text = pUser.Name;

        //나의 정보 초기화
        this.m_MyInfo.text = string.Empty;
        // Defaults come first. Reward slots keep whatever they last showed unless the lookup below
        // finds a table entry.
        this.m_MyNumber.text = LocalizeArdor.GetUIString("UI_PVP_LEAGUE_TITLE_EMPTY", "UI_ST").Replace("\\n", "\n");
        this.m_MyNumberInfo.text = string.Empty;

        //전날 티어 기준으로 계산
        if (eMyLeague == leagueType)
        {
            //랭킹
            int ranking = pPVPRankInfo.Ranking;

            // Total user count is taken from the same ranking set as the rank info, and
            // RankNGUIData uses it for the percentile.
            int pvpUserCnt = bCurRank == true ? pPVPInfo.TotalUserCnt : pPVPInfo.PrevTotalUserCnt;

            // A rank of 0 or below is shown as "no ranking info", and no rewards are looked up.
            if (ranking <= 0) 
            {
                m_MyInfo.text = LocalizeArdor.GetUIString("UI_PVP_LEAGUE_INFO_EMPTY", "UI_ST");
            }
            else
            {
                float fPercent;
                string s_text1, s_text2, s_text3, s_text4;
                // s_text2 goes to the number label; s_text3 is shown only for ranks beyond 10.
                CommFunc.RankNGUIData(ranking, pvpUserCnt, true, out fPercent, out s_text1, out s_text2, out s_text3, out s_text4);
                
                // 숫자 -> 퍼센트  //문자열로 바꾸기
                m_txt.Remove(0, m_txt.Length);
                m_txt.AppendFormat("{0}", s_text2);
                m_MyNumber.text = m_txt.ToString();
                int nPercentInt;
                // Ranks 1 to 10 use the rank itself as the reward key. Lower ranks use
                // floor(fPercent * 100); for example, an fPercent of 0.237 gives key 23.
                if (pPVPRankInfo.Ranking <= 10)
                {
                    nPercentInt = pPVPRankInfo.Ranking;
                }
                else
                {
                    nPercentInt = Mathf.FloorToInt(fPercent * 100);
                    m_txt.Remove(0, m_txt.Length);
                    m_txt.AppendFormat("{0} ", s_text3);
                    m_MyNumberInfo.text = m_txt.ToString();
                }
                // The score is added after the localized title, with the same backslash-n to
                // newline conversion.
                this.m_MyInfo.text = LocalizeArdor.GetUIString("LADDER_SCORE_TITLE", "UI_ST").Replace("\\n", "\n") + pPVPInfo.score.ToString();

                //백분률 퍼센트로 선물 계산.
                int[] ids = ProtoData.PvpPveRewardProto.GetPvpReward(nPercentInt);
                // Kept in m_reward so the etc-icon click handler can look up what slot i shows.
                if (ids != null)     //테이블에 있을 때만 표시
                {
                    this.m_reward = ids;

                    for (byte i = 0; i < m_Reward.Length; i++)
                    {
                        SetRewardInfo(m_Reward[i], ids[i]);
                    }
                }
            }
        }
        else if (eMyLeague > leagueType)
        {
            // Enum order decides which message appears: when the player's league value is greater
            // than the viewed one, the upper-league message is shown.
            this.m_MyInfo.text = LocalizeArdor.GetUIString("UI_PVP_UPPER_LEAGUE_INFO", "UI_ST");
        }
        else if (eMyLeague < leagueType)
        {
            // When the viewed league is above the player's, a tip for that league is shown
            // instead.
            switch (leagueType)
            {
                case ePVPLeagueType.Beginner:
                    this.m_MyInfo.text = LocalizeArdor.GetUIString("UI_PVP_BEGGINER_LEAGUE_TIP", "UI_ST");
                    break;
                case ePVPLeagueType.Ama:
                    this.m_MyInfo.text = LocalizeArdor.GetUIString("UI_PVP_AMA_LEAGUE_TIP", "UI_ST");
                    break;
                case ePVPLeagueType.Pro:
                    this.m_MyInfo.text = LocalizeArdor.GetUIString("UI_PVP_PRO_LEAGUE_TIP", "UI_ST");
                    break;
            }
        }
    }

    void SetRewardInfo(RewardInfo reward, int rewardIndex)
    {
        // RewardInfo is a struct passed by value, but its fields refer to scene objects, so these
        // calls change the real slot.
        NGUITools.SetActive(reward.m_Parent, true);
        NGUITools.SetActive(reward.m_EtcIcon.m_Parent.gameObject, false);
        NGUITools.SetActive(reward.m_SummonIcon.gameObject, false);
        NGUITools.SetActive(reward.m_ItemIcon.gameObject, false);

        //아직 정보없을때 처리
        ProtoData.RWDListProtoInfo pBoxInfo = ProtoData.RWDListProto.GetInfo(rewardIndex);
        // With no table entry the slot shows only its parent, with every icon hidden.
        if (pBoxInfo == null)
        {
            return;
        }

        string strName = string.Empty;
        string strCount = string.Empty;
        string strType = string.Empty;
        // This instance is replaced, because the out parameter below must be assigned by the
        // callee.
        UIAtlas pAtlas = new UIAtlas();
        string strInfo = string.Empty;
        // Looks up name, type, count, atlas and info text for the reward; only the default branch
        // uses them.
        CommFunc.SummonItemEtcNGUIDataInfo(pBoxInfo.m_Type, pBoxInfo.m_VLID, out strName, out strType, out strCount, out pAtlas, out strInfo);

        switch (pBoxInfo.m_Type)
        {
            case eRewardType.Summons:
                ProtoData.SummonsProtoInfo pInfoSummon = ProtoData.SummonsProto.GetSummonsInfo(pBoxInfo.m_VLID);
                // The summon is built from its kind ID alone, just to draw the icon.
                ZenriMex.Summons pSummon = new ZenriMex.Summons(new ZenriMex.SummonsInfo() { m_KindID = pInfoSummon.ID });
                reward.m_SummonIcon.SummonIconSet(pSummon, pInfoSummon.ID, true);

                // RewardSumonView takes the int the icon passes back and uses it as the summon
                // kind ID.
                reward.m_SummonIcon.clickFunc = RewardSumonView;
                NGUITools.SetActive(reward.m_SummonIcon.gameObject, true);
                break;
            case eRewardType.Item:
                ProtoData.ItemProtoInfo pInfoItem = ProtoData.ItemProto.GetItemInfo(pBoxInfo.m_VLID);
                ZenriMex.Item pItem = new ZenriMex.Item(new ZenriMex.ItemInfo() { m_KindID = pInfoItem.m_ID });
                reward.m_ItemIcon.ItemIconSet(pItem, pItem.KindID, string.Empty);

                reward.m_ItemIcon.clickFunc = RewardItemView;
                NGUITools.SetActive(reward.m_ItemIcon.gameObject, true);
                break;
            default:
                NGUITools.SetActive(reward.m_EtcIcon.m_Parent, true);
                m_txt.Remove(0, m_txt.Length);
                m_txt.AppendFormat("x{0}", pBoxInfo.m_Count);
                // Atlas and sprite name come from SummonItemEtcNGUIDataInfo above.
                reward.m_EtcIcon.m_Icon.atlas = pAtlas;
                reward.m_EtcIcon.m_Icon.spriteName = strName;
                // Ticket rewards show the info text. Others show "X" plus the count; a count of 5
                // gives "X5".
                if (pBoxInfo.m_Type == eRewardType.SummonsTkt || pBoxInfo.m_Type == eRewardType.ItemTkt)
                {
                    reward.m_EtcIcon.m_Info.text = strInfo;
                }
                else
                {
                    reward.m_EtcIcon.m_Info.text = "X" + pBoxInfo.m_Count;

                }

                // 클릭 이벤트 등록
                UIEventListener.Get(reward.m_EtcIcon.m_Icon.gameObject).onClick = (GameObject objects) =>
                {
                    // Finds the clicked slot by comparing instance IDs, then reads m_reward[i] at
                    // click time, so it shows what the latest SetMyInfo stored. Each SetRewardInfo
                    // call replaces this handler, because onClick is assigned.
                    for (byte i = 0; i < m_Reward.Length; i++)
                    {
                        if (m_Reward[i].m_EtcIcon.m_Icon.cachedGameObject.GetInstanceID() == objects.GetInstanceID())
                        {
                            ProtoData.RWDListProtoInfo pInfoEtc = ProtoData.RWDListProto.GetInfo(m_reward[i]);
                            UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetStackItem, pInfoEtc.m_Type, pInfoEtc.m_VLID, pInfoEtc.m_Count);
                            break;
                        }
                    }
                };
                break;
        }
    }

    void TapInit(bool bStartSet = false)
    {
        // EventDelegate.Set replaces the toggle's onChange list with TapFunc, so calling this
        // again does not stack handlers.
        for (byte i = 0; i < m_Tap.Length; i++)
        {
            EventDelegate.Set(m_Tap[i].onChange, TapFunc);
            m_Tap[i].startsActive = false;
			
            m_Tap[i].value = false;
            m_Tap[i].Set(false);
        }

        // Tab 0 is the default. With bStartSet, the player's current league picks the tab, and a
        // league outside the three cases also stays at 0.
        int idx = 0;

        //start하여 클릭 없이 셋팅
        if (bStartSet)
        {
            ZenriMex.User pUser = ZenriMexMgr.MyUser;
            ZenriMex.PVPInfo pPVPInfo = pUser.pvpInfo;

            switch(pPVPInfo.leagueType)
            {
                case ePVPLeagueType.Beginner:
                    idx = 0;
                    break;
                case ePVPLeagueType.Ama:
                    idx = 1;
                    break;
                case ePVPLeagueType.Pro:
                    idx = 2;
                    break;
            }
        }

        //선택된 탭 셋팅
        m_Tap[idx].value = true;
        m_Tap[idx].Set(true);
    }

    void TapFunc()
    {
        // Acts only on toggles that are on, because onChange also fires when a toggle turns off.
        // If several are on, each rebuild runs and the last one leaves its state.
        for (byte i = 0; i < m_Tap.Length; i++)
        {
            if (m_Tap[i].value == false) { continue; }

            switch (i)
            {
                case 0:
                    m_eLeague = ePVPLeagueType.Beginner;
                    SetBeginnerRank(m_bCurRank);
                    break;
                case 1:
                    m_eLeague = ePVPLeagueType.Ama;
                    SetAmaRank(m_bCurRank);
                    break;
                case 2:
                    m_eLeague = ePVPLeagueType.Pro;
                    SetProRank(m_bCurRank);
                    break;
            };
        }
    }

    void OnMove(UIPanel panel)
    {
        // Panel clip-move callback wired by Set*Rank; it ignores the panel argument.
        WrapContent();
    }

    private void WrapContent()
    {
        // Recycles the pooled items like an endless list. Items more than half the pool height
        // from the view center jump a full pool height to the other side and get the row ID that
        // matches their new y position.
        UIPanel panel = this.m_Scroll.panel;
        int cellHeight = System.Convert.ToInt32(this.m_CellH);
        int count = this.m_Item.Count;
        // Half the pool height. For example, a cell height of 100 and 8 items give range 400 and a
        // jump of 800.
        float range = (float)(cellHeight * count) * 0.5f;
        Vector3[] worldCorners = panel.worldCorners;
        // Panel corners are moved into grid-local space so they can be compared with item
        // localPosition; corners 0 and 2 are opposite, and their midpoint is the view center.
        for (byte i = 0; i < 4; ++i)
        {
            Vector3 vec = worldCorners[i];
            vec = this.m_Grid.transform.InverseTransformPoint(vec);
            worldCorners[i] = vec;
        }
        Vector3 vec2 = Vector3.Lerp(worldCorners[0], worldCorners[2], 0.5f);
        float num2 = range * 2f;
        float num3 = worldCorners[0].y - (float)cellHeight;
        float num4 = worldCorners[2].y + (float)cellHeight;

        for (int j = 0; j < this.m_Item.Count; j++)
        {
            Transform itemTransform = this.m_Item[j].transform;
            float num5 = itemTransform.localPosition.y - vec2.y;
            // The item is too far below the center, so it jumps up. For example, with the center
            // at -300, an item at -800 moves to 0 and becomes ID 0.
            if (num5 < -range)
            {
                Vector3 vec2_1 = itemTransform.localPosition;
                vec2_1.y += num2;
                num5 = vec2_1.y - vec2.y;

                int num7 = Mathf.RoundToInt(vec2_1.y / (float)cellHeight);
                int id = Mathf.Abs(num7);

                // Without loaded rows m_nMinID equals m_nMaxID and any ID passes; UpdateItem then
                // returns at once. When the test fails, the item is neither moved nor rebound,
                // because vec2_1 is only a copy.
                if (this.m_nMinID == this.m_nMaxID || (this.m_nMinID <= -num7 && num7 <= this.m_nMaxID - 1))
                {
                    // The moved item becomes the top of the window. The bottom follows at top plus
                    // pool count only while that does not pass the loaded count; for example, with
                    // a pool of 8, top 3 gives bottom 11 if at least 11 rows are loaded.
                    if (this.m_nTopID != id)
                    {
                        this.m_nTopID = id;

                        if( (this.m_nTopID + this.m_CreateCnt) <= this.m_nMaxID )
                        {
                            this.m_nBottomID = id + this.m_CreateCnt;
                        }
                    }
                    this.UpdateItem(j, id, vec2_1);
                }
            }
            else if (num5 > range)
            {
                Vector3 vec2_2 = itemTransform.localPosition;
                vec2_2.y -= num2;
                num5 = vec2_2.y - vec2.y;

                int num6 = Mathf.RoundToInt(vec2_2.y / (float)cellHeight);
                int id = Mathf.Abs(num6);

                if (this.m_nMinID == this.m_nMaxID || ((this.m_nMinID <= id) && (id <= this.m_nMaxID - 1)))
                {
                    // The moved item becomes the bottom of the window, and the top follows at
                    // bottom minus pool count when that is not negative.
                    if (this.m_nBottomID != id)
                    {
                        this.m_nBottomID = id;

                        if( (this.m_nBottomID -m_CreateCnt) >= 0 )
                        {
                            this.m_nTopID = this.m_nBottomID - m_CreateCnt;
                        }
                    }
                    this.UpdateItem(j, id, vec2_2);
                }
            }
        }
    }

    void UpdateItem(int itemID, int listID, Vector3 vec3)
    {
        // Binds pooled item itemID to row listID of the current league and moves it to vec3.
        // listID must be below that list's count; callers check it against m_nMaxID or the list
        // count.
        ZenriMex.User pUser = ZenriMexMgr.MyUser;
        ZenriMex.PVPInfo pPVPInfo = pUser.pvpInfo;

        switch (m_eLeague)
        {
            case ePVPLeagueType.Beginner:
                {
                    // With no rows nothing changes, and the item keeps its position and
                    // visibility.
                    if (this.m_InfoBeginner == null)
                        return;

                    if (this.m_InfoBeginner.Count <= 0)
                        return;

                    bool bTemp = false;
                    // Requests the next page when the last loaded row is bound and that row lies
                    // in the page the counter points to. For example, with 10 rows loaded and
                    // m_nPageNo 0, binding ID 9 gives 9 + 1 == 10 and 9 / 10 == 0, so page 1 is
                    // requested.
                    bTemp = listID + 1 == this.m_nMaxID && listID / 10 + 1 == m_nPageNo + 1;

                    if (bTemp)
                    {
                        // The counter moves on right after the request, so binding the same row
                        // again does not send it twice; m_bServerCallUpdate tells PVPRankUpdate to
                        // merge.
                        ArdorServerCaller.Instance.C2S_PVPRanking(m_eLeague, pPVPInfo.WeekNo, (short)(m_nPageNo + 1), true, m_bCurRank);
                        m_nPageNo++;
                        m_bServerCallUpdate = true;
                    }

                    // The Beginner and Ama branches pass false here, while the Pro branch passes
                    // true.
                    this.m_Item[itemID].SetRankItemPvp(listID, this.m_InfoBeginner[listID], false);
                    
                    NGUITools.SetActive(this.m_Item[itemID].gameObject, true);
                    this.m_Item[itemID].transform.localPosition = vec3;
                }
                break;
            case ePVPLeagueType.Ama:
                {
                    if (this.m_InfoAma == null)
                        return;

                    if (this.m_InfoAma.Count <= 0)
                        return;

                    bool bTemp = false;
                    bTemp = listID + 1 == this.m_nMaxID && listID / 10 + 1 == m_nPageNo + 1;

                    if (bTemp)
                    {
                        // Same paging step as the Beginner branch, applied to m_InfoAma.
                        ArdorServerCaller.Instance.C2S_PVPRanking(m_eLeague, pPVPInfo.WeekNo, (short)(m_nPageNo + 1), true, m_bCurRank);
                        m_nPageNo++;
                        m_bServerCallUpdate = true;
                    }

                    this.m_Item[itemID].SetRankItemPvp(listID, this.m_InfoAma[listID], false);

                    NGUITools.SetActive(this.m_Item[itemID].gameObject, true);
                    this.m_Item[itemID].transform.localPosition = vec3;
                }
                break;
            case ePVPLeagueType.Pro:
                {
                    if (this.m_InfoPro == null)
                        return;

                    if (this.m_InfoPro.Count <= 0)
                        return;

                    bool bTemp = false;
                    bTemp = listID + 1 == this.m_nMaxID && listID / 10 + 1 == m_nPageNo + 1;

                    if (bTemp)
                    {
                        // Same paging step as the Beginner branch, applied to m_InfoPro.
                        ArdorServerCaller.Instance.C2S_PVPRanking(m_eLeague, pPVPInfo.WeekNo, (short)(m_nPageNo + 1), true, m_bCurRank);
                        m_nPageNo++;
                        m_bServerCallUpdate = true;
                    }

                    this.m_Item[itemID].SetRankItemPvp(listID, this.m_InfoPro[listID], true);

                    NGUITools.SetActive(this.m_Item[itemID].gameObject, true);
                    this.m_Item[itemID].transform.localPosition = vec3;
                }
                break;
        }
    }

    //0이 최상위 랭킹1위.
    List<T> CreateItem<T>(int Count, GameObject createItem, GameObject parent)
        where T : UnityEngine.Component
    {
        // NGUITools.AddChild instantiates the prefab under parent; the component of type T is
        // taken from each copy.
        List<T> iitem = new List<T>();
        for (byte i = 0; i < Count; i++)
        {
            T item = NGUITools.AddChild(parent, createItem).GetComponent(typeof(T)) as T;
            iitem.Add(item);
        }

        // Every new item starts hidden and shows only once a Set*Rank or UpdateItem call binds a
        // row to it.
        for (int i = 0; i < Count; i++)
        {
            T obj = iitem[i];
            obj.transform.parent = parent.transform;

            T obj2 = iitem[i];
            NGUITools.SetActive(obj2.gameObject, false);
        }

        return iitem;
    }

    //RewardSumonView
    void RewardSumonView(int idx)
    {
        // idx is the summon kind ID from the reward icon's click callback.
        ZenriMex.Summons pSummon = new ZenriMex.Summons(new ZenriMex.SummonsInfo() { m_KindID = idx });
        ProtoData.SummonsProtoInfo pSummonInfo = ProtoData.SummonsProto.GetSummonsInfo(idx);
        // Summons with a reinforce element open the detail popup under the town UI root with the
        // Whale popup type; all other summons use the general root.
        switch ((ZenriMex.eElement)pSummonInfo.Element)
        {
            case ZenriMex.eElement.Reinforce:
            case ZenriMex.eElement.Water_ElementReinforce:
            case ZenriMex.eElement.Fire_ElementReinforce:
            case ZenriMex.eElement.Wind_ElementReinforce:
            case ZenriMex.eElement.Earth_ElementReinforce:
            case ZenriMex.eElement.Dark_ElementReinforce:
            case ZenriMex.eElement.Light_ElementReinforce:
                UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.TownUI.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal_Whale, pSummon);
                break;

            default:
                UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal, pSummon);
                break;
        }
    }

    //RewardItemView
    void RewardItemView(int idx)
    {
        // The item is built from its kind ID alone and passed to the item detail popup.
        ZenriMex.Item pItem = new ZenriMex.Item(new ZenriMex.ItemInfo() { m_KindID = idx });
        UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetItem, pItem);
    }
}

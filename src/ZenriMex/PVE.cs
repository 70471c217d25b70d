/*
 * Caches weekly PVE ranking pages and the player's own standing for the UI. SetMyInfo stores the
 * player's rank, previous rank, totals, week number and reward state in one call. SetRanking and
 * SetCurRanking each merge pages into their own dictionary keyed by page number, skipping names
 * already on that page. Only SetRanking clears its dictionary on its own, and only when the rank
 * tick changes. GetPVEInfo and GetPVERankCounter read the pages back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoData;


namespace ZenriMex
{
    public class PVE
    {
        private long m_RankTick;
        private int m_WeekNo;
        private bool m_CanRecvReward;

        /// <summary>
        /// Filled by SetRanking. GetPVEInfo and GetPVERankCounter read this dictionary when their
        /// flag is true.
        /// </summary>
        private Dictionary<int, List<PVERankingInfo>> m_RankingRankDics = new Dictionary<int, List<PVERankingInfo>>();
        /// <summary>
        /// Filled by SetCurRanking and read when the flag is false. Only PVERankingListClear
        /// empties it.
        /// </summary>
        private Dictionary<int, List<PVERankingInfo>> m_CurRankingDics = new Dictionary<int, List<PVERankingInfo>>();

        private int m_PageNo;
        private int m_TotalUser;

        private int m_PrevTotalUser;

        private PVERankingInfo myInfo = default(PVERankingInfo);
        private PVERankingInfo prevInfo = default(PVERankingInfo);
        
        private bool m_NowRank = true;

        private long m_CurrWeekEndTick;

        // 불러온 순위 목록 (페이지 순서대로)
        private List<PVERankingInfo> m_RankInfos = new List<PVERankingInfo>();
        private int m_RankPageNo;

        /// <summary>
        /// Returns the list itself, so a caller's changes are seen by every other reader.
        /// </summary>
        public List<PVERankingInfo> RankInfos { get { return m_RankInfos; } }
        public int RankPageNo { get { return m_RankPageNo; } set { m_RankPageNo = value; } }
        public long RankTick { get { return m_RankTick; } set { m_RankTick = value; } }
        // 지난 주 내 순위
        public PVERankingInfo MyPrevPVERank { get { return prevInfo; } }

        public int MyPageNo
        {
            get { return m_PageNo; }
        }
        public int PVERankCount
        {
            get { return m_RankingRankDics.Count; }
        }
        public PVERankingInfo MyPVERank
        {
            get { return myInfo; }
        }

        public PVERankingInfo MyCurPVERank
        {
            get { return prevInfo; }
        }

        public int WeekNo
        {
            get { return m_WeekNo; }
        }

        public bool CanRecvReward
        {
            get { return m_CanRecvReward; }
        }

        public int TotalUser
        {
            get { return m_TotalUser; }
        }

        public int PrevTotalUser
        {
            get { return m_PrevTotalUser; }
        }

        public long CurrWeekEndTick
        {
            get { return m_CurrWeekEndTick; }
        }

        /// <summary>
        /// Overwrites all of the player's own fields at once. CanRecvReward keeps the value passed
        /// here until PVEMyRankRewardComplete sets it false.
        /// </summary>
        public void SetMyInfo(int WeekNo, bool CanRecvReward, int pageNo, PVERankingInfo previnfo, PVERankingInfo myinfo, int totalUser,int prevTotal, long CurrWeekEndTick)
        {
            myInfo = default(PVERankingInfo);
            prevInfo = default(PVERankingInfo);
            m_PageNo = pageNo;
            m_WeekNo = WeekNo;
            m_CanRecvReward = CanRecvReward;
            myInfo = myinfo;
            prevInfo = previnfo;
            m_TotalUser = totalUser;
            m_PrevTotalUser = prevTotal;
            m_CurrWeekEndTick = CurrWeekEndTick;
        }

        /// <summary>
        /// Adds entries to a page of m_CurRankingDics, skipping any whose name is already on that
        /// page; rankTick is not used, so nothing here ever clears this cache.
        /// </summary>
        public void SetCurRanking(long rankTick, int page, PVERankingInfo[] arr)
        {
            List<PVERankingInfo> arrList = arr.ToList<PVERankingInfo>();

            IEnumerator<PVERankingInfo> enumerator = arrList.GetEnumerator();

            enumerator.Reset();

            List<PVERankingInfo> list = null;

            while (enumerator.MoveNext())
            {

                PVERankingInfo info = enumerator.Current;
               
                int i = 0;

                if (m_CurRankingDics.TryGetValue(page, out list))
                {
                    i = list.FindIndex(x => x.Name == info.Name);

                    if (i == -1)
                    {
                        list.Add(info);
                    }
                }

                else
                {
                    list = new List<PVERankingInfo>();
                    list.Add(info);

                    m_CurRankingDics.Add(page, list);
                }
            }
        }
        /// <summary>
        /// Merges one page into m_RankingRankDics. Example: page 2 holds A and B. A call with the
        /// same tick and B, C leaves A, B, C on that page. A call with a new tick first empties
        /// every page, leaving only B, C on page 2.
        /// </summary>
        public void SetRanking(long rankTick, int page, PVERankingInfo[] arr)
        {
            List<PVERankingInfo> arrList = arr.ToList<PVERankingInfo>();

            // The comparison is against the stored tick. If PVERankTickUpdate or the RankTick
            // setter has already stored the new value, this call keeps the old pages.
            if (m_RankTick != rankTick)
            {
                m_RankingRankDics.Clear();
            }
            
            m_RankTick = rankTick;

            IEnumerator<PVERankingInfo> enumerator = arrList.GetEnumerator();

            enumerator.Reset();

            List<PVERankingInfo> list = null;

            while (enumerator.MoveNext())
            {

                PVERankingInfo info = enumerator.Current;
               
                int i = 0;

                if (m_RankingRankDics.TryGetValue(page, out list))
                {
                    // Name is the only identity checked. FindIndex scans the whole page, so
                    // merging n entries costs on the order of n squared comparisons.
                    i = list.FindIndex(x => x.Name == info.Name);

                    if (i == -1)
                    {
                        list.Add(info);
                    }
                }

                else
                {
                    list = new List<PVERankingInfo>();
                    list.Add(info);

                    m_RankingRankDics.Add(page, list);
                }
            }
        }

        /// <summary>
        /// Changes the tick without clearing any page; see the check in SetRanking.
        /// </summary>
        public void PVERankTickUpdate(long tick)
        {
            m_RankTick = tick;
        }

        /// <summary>
        /// Empties both caches but keeps m_RankTick, so the next SetRanking with the same tick
        /// simply refills them.
        /// </summary>
        public void PVERankingListClear()
        {
            m_RankingRankDics.Clear();
            m_CurRankingDics.Clear();
        }

        /// <summary>
        /// Changes only the local flag, and the next SetMyInfo replaces it with the value it is
        /// given.
        /// </summary>
        public void PVEMyRankRewardComplete()
        {
            m_CanRecvReward = false;
        }

        /// <summary>
        /// true reads the SetRanking cache and false reads the SetCurRanking cache. A page that was
        /// never loaded gives null rather than an empty list. A found page is returned as the
        /// cached list itself.
        /// </summary>
        public List<PVERankingInfo> GetPVEInfo(int page, bool curRank = true)
        {
            List<PVERankingInfo> list = null;

            if (curRank)
            {
                if (m_RankingRankDics.TryGetValue(page, out list))
                {
                    return list;
                }
            }
            else
            {
                if (m_CurRankingDics.TryGetValue(page, out list))
                {
                    return list;
                }
            }

            

            return null;
        }

        /// <summary>
        /// Counts cached pages, not entries. With the default flag it equals PVERankCount.
        /// </summary>
        public int GetPVERankCounter(bool m_bCurRank = true)
        {
            if (m_bCurRank)
            {
                return m_RankingRankDics.Count;
            }
            else
            {
                return m_CurRankingDics.Count;
            }
           
        }
    }
}

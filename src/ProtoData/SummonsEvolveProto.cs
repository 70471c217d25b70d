/*
 * Builds evolution chains of summons from the summon table and caches them. ReadInfo runs only
 * while m_EvolveInfo is empty: it copies the summon records, builds one link record per summon
 * rank by rank from 1 up to Myth, then builds the chain table for base forms. GetEvolveInfo
 * follows PervID links backward and NextID links forward to produce one ordered chain. Clear
 * resets all three caches, so the next public call rebuilds them.
 */
using System;
using System.Collections.Generic;

namespace ProtoData
{
    static class SummonsEvolveProto
    {
        /// <summary>
        /// Link record per summon ID; the rest of the class treats a non-empty map as "already
        /// built".
        /// </summary>
        static Dictionary<int, SummonsEvolveInfo> m_EvolveInfo = new Dictionary<int, SummonsEvolveInfo>();
        static SummonsProtoInfo[] m_ArrayInfo = null;
        static Dictionary<int, List<int>> m_EvolveTable = new Dictionary<int, List<int>>();
        /// <summary>
        /// Maps each base summon ID to its whole chain; reading it triggers the lazy build.
        /// </summary>
        public static Dictionary<int, List<int>> AllEvolveID { get { ReadInfo(); return m_EvolveTable; } }

        public static void Clear()
        {
            m_ArrayInfo = null;
            m_EvolveInfo.Clear();
            m_EvolveTable.Clear();
        }

        static void ReadInfo()
        {
            if (m_EvolveInfo.Count > 0) return;
            Dictionary<int, SummonsProtoInfo> allsummons = SummonsProto.summonMaps;
            m_ArrayInfo = new SummonsProtoInfo[allsummons.Count];
            allsummons.Values.CopyTo(m_ArrayInfo, 0);
            // Ranks must go in ascending order, because ReadRankInfo for rank r searches the
            // records already added for rank r-1.
            for (int i = 1; i <= (int)eSummonsRank.Myth; ++i)
            {
                ReadRankInfo(i);
            }
            ReadEvolveTableInfo();
        }
        static void ReadEvolveTableInfo()
        {
            if (m_EvolveTable.Count > 0) return;
            SummonsEvolveInfo[] allEvolveInfo = new SummonsEvolveInfo[m_EvolveInfo.Count];
            m_EvolveInfo.Values.CopyTo(allEvolveInfo, 0);
            // Keeps only chain starts (PervID 0) whose element is one of the six listed; summons
            // with any other element get no table entry.
            SummonsEvolveInfo[] evolveInfoArr = Array.FindAll<SummonsEvolveInfo>(allEvolveInfo, x =>
            {
                if (x.PervID == 0)
                {
                    SummonsProtoInfo summonInfo = SummonsProto.GetSummonsInfo(x.ID);
                    switch ((ZenriMex.eElement)summonInfo.Element)
                    {
                        case ZenriMex.eElement.Water:
                        case ZenriMex.eElement.Fire:
                        case ZenriMex.eElement.Wind:
                        case ZenriMex.eElement.Earth:
                        case ZenriMex.eElement.Dark:
                        case ZenriMex.eElement.Light:
                            return true;
                    }
                }
                return false;
            });

            for (int i = 0; i < evolveInfoArr.Length; ++i)
                m_EvolveTable.Add(evolveInfoArr[i].ID, GetEvolveInfo(evolveInfoArr[i].ID));
        }
        static void ReadRankInfo(int _rank)
        {
            SummonsProtoInfo[] summon = Array.FindAll<SummonsProtoInfo>(m_ArrayInfo, x => x.Rank == _rank);
            for (byte i = 0; i < summon.Length; ++i)
            {
                SummonsEvolveInfo newInfo = new SummonsEvolveInfo();

                newInfo.ID = summon[i].ID;
                newInfo.Rank = _rank;
                // Rank 1 and below are always treated as chain starts.
                if (_rank <= 1)
                {
                    newInfo.PervID = 0;
                }
                else
                {
                    try
                    {
                        // The predecessor is the previous-rank record whose NextID is this summon;
                        // if none matches, Find returns null, reading ID throws, and the catch
                        // sets PervID to 0.
                        var pervSummons = Array.Find<SummonsEvolveInfo>(RankInfo(_rank - 1), x => x.NextID == summon[i].ID);
                        var pervID = pervSummons.ID;
                        newInfo.PervID = pervID;
                    }
                    catch
                    {
                        newInfo.PervID = 0;
                    }
                }
                newInfo.NextID = summon[i].NextSummonsID;
                m_EvolveInfo.Add(newInfo.ID, newInfo);
            }
        }

        /// <summary>
        /// Copies every link record and filters by rank, so each call is a full scan.
        /// </summary>
        static SummonsEvolveInfo[] RankInfo(int rank)
        {
            SummonsEvolveInfo[] allEvolveInfo = new SummonsEvolveInfo[m_EvolveInfo.Count];
            m_EvolveInfo.Values.CopyTo(allEvolveInfo, 0);
            return Array.FindAll<SummonsEvolveInfo>(allEvolveInfo, x => x.Rank == rank);
        }

        /// <summary>
        /// Returns a fresh array of all link records, sorted by ID ascending when up is true and
        /// descending otherwise; the cache itself is not reordered.
        /// </summary>
        public static SummonsEvolveInfo[] GetEvolveTableInfo(bool up = true)
        {
            ReadInfo();

            SummonsEvolveInfo[] allEvolveInfo = new SummonsEvolveInfo[m_EvolveInfo.Count];
            m_EvolveInfo.Values.CopyTo(allEvolveInfo, 0);
            if (up)
            {
                Array.Sort<SummonsEvolveInfo>(allEvolveInfo, (x, y) => { return x.ID.CompareTo(y.ID); });
            }
            else
            {
                Array.Sort<SummonsEvolveInfo>(allEvolveInfo, (x, y) => { return y.ID.CompareTo(x.ID); });
            }
            return allEvolveInfo;
        }

        /// <summary>
        /// Builds the chain through ID in evolution order: ancestors, then ID, then successors.
        /// Example: with links 10 to 11 to 12, asking for 11 gives [10, 11, 12]. An unknown ID
        /// returns null; if a walk throws, the side not yet filled stays null and is left out.
        /// </summary>
        public static List<int> GetEvolveInfo(int ID)
        {
            ReadInfo();
            SummonsEvolveInfo info;
            if (m_EvolveInfo.TryGetValue(ID, out info) == false)
                return null;

            List<int> retValue = new List<int>();
            List<int> pervListData = null;
            List<int> nextListData = null;
            try
            {
                pervListData = EvolvePervIDs(ID);
                nextListData = EvolveNextIDs(ID);
            }
            catch
            {
            }
            retValue.Add(info.ID);
            if (pervListData != null)
            {
                retValue.InsertRange(0, pervListData);
            }
            if (nextListData != null)
            {
                retValue.AddRange(nextListData);
            }
            return retValue;
        }
        /// <summary>
        /// Follows PervID recursively and returns ancestors oldest first, or null at a chain start
        /// or unknown ID. Each level calls itself twice on the same ID, once to test and once to
        /// insert.
        /// </summary>
        static List<int> EvolvePervIDs(int ID)
        {

            SummonsEvolveInfo info;
            if (m_EvolveInfo.TryGetValue(ID, out info) == false)
                return null;

            if (info.PervID == 0)
                return null;

            var retValue = new List<int>();

            retValue.Add(info.PervID);
            try
            {
                if (EvolvePervIDs(retValue[0]) != null)
                {
                    retValue.InsertRange(0, EvolvePervIDs(retValue[0]));
                }
            }
            catch
            {
                return null;
            }
            return retValue;
        }

        /// <summary>
        /// Follows NextID forward and returns successors nearest first; a NextID of 0 or one
        /// pointing back to the same ID ends the chain.
        /// </summary>
        static List<int> EvolveNextIDs(int ID)
        {
            SummonsEvolveInfo info;
            if (m_EvolveInfo.TryGetValue(ID, out info) == false)
                return null;

            if (info.NextID == 0 || info.ID == info.NextID)
                return null;

            var retValue = new List<int>();
            retValue.Add(info.NextID);
            try
            {
                if (EvolveNextIDs(retValue[0]) != null)
                {
                    retValue.AddRange(EvolveNextIDs(retValue[0]));
                }
            }
            catch
            {
                return null;
            }
            return retValue;
        }

    }
}

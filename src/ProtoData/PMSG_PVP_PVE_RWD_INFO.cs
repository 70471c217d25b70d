/*
 * Loads the PvP and PvE reward tables from their XML assets on first use. Each row becomes a rank
 * threshold plus four reward values, and each table is sorted by rank in ascending order.
 * GetPvpReward and GetPveReward return the rewards of the first row whose rank is at least the
 * given value, so a row covers the values above the previous row's rank up to its own. The PvpInfo
 * and PveInfo properties expose the sorted lists themselves, and Clear empties both so the next
 * access parses again.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Xml;

using UnityEngine;

namespace ProtoData
{
    /// <summary>
    /// m_ID is the row's position in the file before sorting, not a value read from the XML.
    /// </summary>
    public class PvpRewardProtoInfo
    {
        public int m_ID;
        public int m_Rank;
        /// <summary>
        /// Holds the four columns that follow the rank.
        /// </summary>
        public int[] m_Reward;
    }

    public class PveRewardProtoInfo
    {
        public int m_ID;
        public int m_Rank;
        public int[] m_Reward;
    }

    public static class PvpPveRewardProto
    {
        private static List<PvpRewardProtoInfo> m_PvpInfo = new List<PvpRewardProtoInfo>();
        private static List<PveRewardProtoInfo> m_PveInfo = new List<PveRewardProtoInfo>();

        /// <summary>
        /// Returns the cached list itself, so changes made by callers persist until Clear.
        /// </summary>
        public static List<PvpRewardProtoInfo> PvpInfo
        {
            get
            {
                ReadXmlPvp();
                return m_PvpInfo;
            }
        }

        public static List<PveRewardProtoInfo> PveInfo
        {
            get
            {
                ReadXmlPve();
                return m_PveInfo;
            }
        }

        public static void Clear()
        {
            m_PvpInfo.Clear();
            m_PveInfo.Clear();
        }

        private static void ReadXmlPvp()
        {
            if (m_PvpInfo.Count > 0) { return; }

            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

            TextAsset txt;

            if (BundleDownLoader.isUseBundle == false)
            {
                txt = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/PVP_RWD.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                AssetBundle xmlbundle;
                xmlbundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                txt = xmlbundle.Load("PVP_RWD", typeof(TextAsset)) as TextAsset;
            }

            System.IO.StringReader sr = new System.IO.StringReader(txt.ToString());
            string xmlText = sr.ReadToEnd();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlText);

            System.Xml.XmlNodeList nodes = xmlDoc.SelectNodes("root/PVP_RWD");

            int ID = 0;

            foreach (System.Xml.XmlNode nd in nodes)
            {
                int Index = 0;

                PvpRewardProtoInfo Info = new PvpRewardProtoInfo();

                // Always four entries, so each row needs at least five children. A missing child
                // makes Item return null, and reading InnerText then throws.
                Info.m_Reward = new int[4];

                // Counts rows in document order. Because the list is sorted afterwards, m_ID and
                // list index can differ.
                Info.m_ID = ID;

                Info.m_Rank = Convert.ToInt32(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                for (byte i = 0; i < Info.m_Reward.Length; i++)
                {
                    Info.m_Reward[i] = Convert.ToInt32(nd.ChildNodes.Item(Index).InnerText);
                    Index++;
                }

                ID++;

                m_PvpInfo.Add(Info);
            }

            // This ascending order is what lets GetPvpReward take the first match. List.Sort is
            // unstable, so rows with equal ranks may come out in any order.
            m_PvpInfo.Sort((x, y) =>
                {
                    return x.m_Rank.CompareTo(y.m_Rank);
                });
        }

        private static void ReadXmlPve()
        {
            if (m_PveInfo.Count > 0) { return; }

            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

            TextAsset txt;

            if (BundleDownLoader.isUseBundle == false)
            {
                txt = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/PVE_RWD.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                AssetBundle xmlbundle;
                xmlbundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                txt = xmlbundle.Load("PVE_RWD", typeof(TextAsset)) as TextAsset;
            }

            System.IO.StringReader sr = new System.IO.StringReader(txt.ToString());
            string xmlText = sr.ReadToEnd();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlText);

            System.Xml.XmlNodeList nodes = xmlDoc.SelectNodes("root/PVE_RWD");

            int ID = 0;

            foreach (System.Xml.XmlNode nd in nodes)
            {
                int Index = 0;

                PveRewardProtoInfo Info = new PveRewardProtoInfo();

                Info.m_Reward = new int[4];

                Info.m_ID = ID;

                Info.m_Rank = Convert.ToInt32(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                for (byte i = 0; i < Info.m_Reward.Length; i++)
                {
                    Info.m_Reward[i] = Convert.ToInt32(nd.ChildNodes.Item(Index).InnerText);
                    Index++;
                }

                ID++;

                m_PveInfo.Add(Info);
            }

            // Same ordering as the PvP table, and GetPveReward depends on it the same way.
            m_PveInfo.Sort((x, y) =>
            {
                return x.m_Rank.CompareTo(y.m_Rank);
            });
        }

        public static int[] GetPvpReward(int rate)
        {
            ReadXmlPvp();

            // Example: with ranks 1, 10 and 100, a rate of 5 or 10 returns the rank-10 row, and a
            // rate of 150 finds nothing and returns null.
            int index = m_PvpInfo.FindIndex((x) =>
            {
                return x.m_Rank >= rate;
            });

            if (index == -1)
                return null;

            // Returns the cached array, not a copy, so callers that write to it change the table.
            return m_PvpInfo[index].m_Reward;
        }

        public static int[] GetPveReward(int rate)
        {
            ReadXmlPve();

            // Same lookup as GetPvpReward, but on the PvE table.
            int index = m_PveInfo.FindIndex((x) =>
            {
                return x.m_Rank >= rate;
            });

            if (index == -1)
                return null;

            return m_PveInfo[index].m_Reward;
        }
    }
}

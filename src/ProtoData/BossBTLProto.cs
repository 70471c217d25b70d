/*
 * Loads boss-battle rows from the BossBTL XML asset and their localized name and description text
 * from the Bossbtl_ST document, then answers lookups by id, group, difficulty, monster and scene.
 * Each lookup loads on demand through ReadXml, which runs ReadTextXml first so that battle rows
 * can copy their name and description from the text map. Both maps load only while empty, and
 * Clear empties both. ReadTextXml(true) reloads the text and writes the fresh strings into battle
 * rows that are already loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace ProtoData
{
    /// <summary>
    /// One battle row as parsed by ReadXml. m_BossName and m_Desc come from the text table, and
    /// m_RewardIDList holds the semicolon-separated reward ids in file order.
    /// </summary>
    public class BossBTLInfo
    {
        public int m_ID;
        public int m_Type;
        public int m_Group;
        public string m_BossName;
        public string m_SceneName;
        public ZenriMex.eGameDifficultyType m_LimitSilgleDiff;
        public short m_Limit_SingleAct;
        public int m_Monster1No;
        public int m_Monster2No;
        public int m_Monster3No;
        public int m_Monster4No;
        public short m_NeedTicket;
        public List<int> m_RewardIDList = new List<int>();
        public string m_Desc;
    }

    public class BossBTLTextInfo
    {
        public int m_ID;
        public string m_BossName;
        public string m_BossDesc;
    }


    public static class BossBTLProto
    {
        /// <summary>
        /// Battle rows by id. It is read and written in place, including by a text reload.
        /// </summary>
        static Dictionary<int, BossBTLInfo> m_InfoMap = new Dictionary<int, BossBTLInfo>();
        static Dictionary<int, BossBTLTextInfo> m_TextInfoMap = new Dictionary<int, BossBTLTextInfo>();

        public static void Clear()
        {
            m_InfoMap.Clear();
            m_TextInfoMap.Clear();
        }

        /// <summary>
        /// Returns the live cache, not a copy, so a caller's changes affect every later lookup. It
        /// loads only when the map is empty.
        /// </summary>
        public static Dictionary<int, BossBTLInfo> BossMaps
        {
            get
            {
                if (m_InfoMap.Count <= 0)
                    ReadXml();

                return m_InfoMap;
            }
        }

        public static BossBTLInfo GetBossBTLInfo(int ID)
        {
            ReadXml();
            
            lock(m_InfoMap)
            {
                BossBTLInfo info = null;
                if(m_InfoMap.TryGetValue(ID, out info))
                    return info;

                return null;
            }
        }

        /// <summary>
        /// Scans every row for a matching group. Returns null rather than an empty array when
        /// nothing matches, and the array follows dictionary enumeration order.
        /// </summary>
        public static BossBTLInfo[] GetBossGroupInfo(int GroupID)
        {
            ReadXml();

            List<BossBTLInfo> list = null;
            lock (m_InfoMap)
            {
                foreach(KeyValuePair<int, BossBTLInfo> kvp in m_InfoMap)
                {
                    if(kvp.Value.m_Group == GroupID)
                    {
                        if(list == null)
                            list = new List<BossBTLInfo>();

                        list.Add(kvp.Value);
                    }
                }

                if(list == null)
                    return null;

                return list.ToArray();
            }
        }

        /// <summary>
        /// Returns the first row in the group whose m_Type equals the difficulty's byte value. For
        /// example, difficulty 2 picks the row with Type 2. A missing group or a missing type
        /// yields null.
        /// </summary>
        public static BossBTLInfo GetBossBTLInfo(int GroupID, ZenriMex.eGameDifficultyType diffType)
        {
            ReadXml();
            BossBTLInfo[] infos = GetBossGroupInfo(GroupID);
            if(infos != null)
            {
                foreach(BossBTLInfo info in infos)
                {
                    if(info.m_Type == (byte)diffType)
                        return info;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares only m_Monster1No, so a mob listed only in slots 2 to 4 returns null.
        /// </summary>
        public static BossBTLInfo GetBossInfoForMobID(int mobID)
        {
            ReadXml();

            foreach(KeyValuePair<int, BossBTLInfo> kvp in m_InfoMap)
            {
                if (kvp.Value.m_Monster1No == mobID)
                    return kvp.Value;
            }

            return null;
        }

        /// <summary>
        /// With reload false, returns at once once text is loaded. With reload true, clears the
        /// text map, re-reads Bossbtl_ST, and patches the name and description into existing battle
        /// rows with the same id. A null document returns early, which leaves the text map empty
        /// after a reload.
        /// </summary>
        public static void ReadTextXml(bool reload = false)
        {
            if (!reload)
            {
                if (m_TextInfoMap.Count > 0)
                    return;
            }
            else
                m_TextInfoMap.Clear();

            XmlDocument doc = LocalizeArdor.GetXmlDoc("Bossbtl_ST");

            if (doc == null)
                return;

            XmlNodeList idxNodes = doc.SelectNodes("root/BOSSBTL_ST");

            foreach (XmlNode node in idxNodes)
            {
                int index = 0;

                BossBTLTextInfo info = new BossBTLTextInfo();

                info.m_ID = Convert.ToInt32(node.ChildNodes[index].InnerText);
                index++; //ID
                info.m_BossName = node.ChildNodes[index].InnerText;
                index++; //NAME
                info.m_BossDesc = node.ChildNodes[index].InnerText;
                index++; //DESC

                //리로드시에 기존 데이터도 갱신해줌..
                if(reload && m_InfoMap.Count > 0 && m_InfoMap.ContainsKey(info.m_ID))
                {
                    m_InfoMap[info.m_ID].m_BossName = info.m_BossName;
                    m_InfoMap[info.m_ID].m_Desc = info.m_BossDesc;
                }

                // Add throws on a duplicate id in the text document.
                m_TextInfoMap.Add(info.m_ID, info);
            }
        }

        static void ReadXml()
        {
            // The text has to load before the early return so that the rows built below find their
            // name and description. Once the text map is filled, this call does nothing.
            ReadTextXml();//일단 xml읽고...

            if (m_InfoMap.Count > 0)
                return;

            XmlDocument doc = new XmlDocument();

            TextAsset tex = null;
            if(!BundleDownLoader.isUseBundle)
                tex = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/BossBTL.xml", typeof(TextAsset)) as TextAsset;
            else
            {
                AssetBundle xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                tex = xmlBundle.Load("BossBTL", typeof(TextAsset)) as TextAsset;
            }

            StringReader sr = new StringReader(tex.ToString());
            string html = sr.ReadToEnd();

            doc.XmlResolver = null;
            doc.LoadXml(html);

            XmlNodeList idxNodes = doc.SelectNodes("root/BossBTL");

            foreach (XmlNode node in idxNodes)
            {
                int index = 0;

                BossBTLInfo info = new BossBTLInfo();

                // Columns are read by position, so the file's child order must match this
                // sequence. Children 3 and 12 are skipped for content: the name and description
                // come from the text map by id, or "None Text" when that id is absent, but index
                // still advances past them.
                info.m_ID = Convert.ToInt32(node.ChildNodes[index].InnerText); index++; //ID
                info.m_Type = Convert.ToInt32(node.ChildNodes[index].InnerText); index++; //Type
                info.m_Group = Convert.ToInt32(node.ChildNodes[index].InnerText); index++; //Group
                info.m_BossName = m_TextInfoMap.ContainsKey(info.m_ID) ? m_TextInfoMap[info.m_ID].m_BossName : "None Text"; index++; //BOSS NAME
                info.m_SceneName = node.ChildNodes[index].InnerText; index++; //Scene Name
                info.m_Limit_SingleAct = Convert.ToInt16(node.ChildNodes[index].InnerText); index++; //LIMIT Act
                info.m_Monster1No = Convert.ToInt32(node.ChildNodes[index].InnerText); index++; //Monster1
                info.m_Monster2No = Convert.ToInt32(node.ChildNodes[index].InnerText); index++; //Monster2
                info.m_Monster3No = Convert.ToInt32(node.ChildNodes[index].InnerText); index++; //Monster3
                info.m_Monster4No = Convert.ToInt32(node.ChildNodes[index].InnerText); index++; //Monster4
                info.m_NeedTicket = Convert.ToInt16(node.ChildNodes[index].InnerText); index++; //Need Ticket
                ConverToList(node.ChildNodes[index].InnerText, info.m_RewardIDList); index++; //Reward ID
                info.m_Desc = m_TextInfoMap.ContainsKey(info.m_ID) ? m_TextInfoMap[info.m_ID].m_BossDesc : "None Text"; index++; //DESC
                // Convert.ToByte throws OverflowException for values outside 0 to 255; the byte is
                // then cast to the enum.
                info.m_LimitSilgleDiff = (ZenriMex.eGameDifficultyType)Convert.ToByte(node.ChildNodes[index].InnerText); index++; //Limit Diff

                // A duplicate id throws and stops the load, with the earlier rows already stored.
                m_InfoMap.Add(info.m_ID, info);
            }
        }

        /// <summary>
        /// Splits on ';' and skips empty pieces, so "3;;5;" adds 3 and 5. It appends to list
        /// without clearing it first.
        /// </summary>
        static void ConverToList(string str, List<int> list)
        {
            string[] strs = str.Split(';');

            for(int i = 0, max = strs.Length; i < max; ++i)
            {
                if (strs[i] == string.Empty)
                    continue;

                list.Add(Convert.ToInt32(strs[i]));
            }
        }

        /// <summary>
        /// Distinct scene names, keeping the first occurrence, in dictionary enumeration order.
        /// </summary>
        public static List<string> GetSceanNameList()
        {
            ReadXml();
            List<string> list = new List<string>();

            foreach(BossBTLInfo info in m_InfoMap.Values)
            {
                if (list.Contains(info.m_SceneName) == false)
                   list.Add(info.m_SceneName);
            }

            return list;
        }

        /// <summary>
        /// True when any row's single-act limit and single difficulty both equal the arguments.
        /// </summary>
        public static bool isMatchLvBoss(ZenriMex.eGameDifficultyType diff, short ActNo)
        {
            ReadXml();
            foreach(BossBTLInfo info in m_InfoMap.Values)
            {
                if(info.m_Limit_SingleAct == ActNo
                    && info.m_LimitSilgleDiff == diff)//1인 특성이면서 SingleBoss던전
                    return true;
            }

            return false;
        }

    }

}//end namespace

/*
 * Builds a daily quest table from the DQList XML asset and merges in localized descriptions from
 * the DQList_ST document. ReadXml loads the localized text first, so each quest's m_Desc can be
 * filled while the rows are parsed. Quests are indexed by ID and also grouped by weekday.
 * GetDayQuestList picks the group for the server's current day. Calling ReadTextXml with reload
 * true later rewrites the descriptions of quests already loaded.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

using ZenriMex;

namespace ProtoData
{
    public class DQListProtoInfo
    {
        public int m_ID;
        public DayOfWeek m_DayOfWeek;
        public int m_RewardID;
        /// <summary>
        /// Filled with exactly three mission IDs per quest, in column order Mission_No_1 to
        /// Mission_No_3.
        /// </summary>
        public List<int> m_MissionIDList = new List<int>();

        public string m_Desc;
    }

    public class DQListProtoText
    {
        public int m_ID;
        public string m_Desc;
    }


    static public class DQListProto
    {
        static Dictionary<int, DQListProtoInfo> m_InfoMap = new Dictionary<int, DQListProtoInfo>();
        static Dictionary<int, AQListProtoText> m_TextInfoMap = new Dictionary<int, AQListProtoText>();
        /// <summary>
        /// Weekday mapped to the quest IDs for that day, in file order.
        /// </summary>
        static Dictionary<DayOfWeek, List<int>> m_DayofWeekMap = new Dictionary<DayOfWeek, List<int>>();

        static public void Clear()
        {
            m_DayofWeekMap.Clear();
            m_InfoMap.Clear();
            m_TextInfoMap.Clear();
        }

        static public void ReadTextXml(bool reload = false)
        {
            if (reload == false)
            {
                // The text map gates its own load separately from m_InfoMap, so text and quest
                // rows can be loaded at different times.
                if (m_TextInfoMap.Count > 0) return;
            }
            else
            {
                m_TextInfoMap.Clear();
            }

            System.Xml.XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("DQList_ST");
            if (xmlDoc == null) return ;
            System.Xml.XmlNodeList Root = xmlDoc.SelectNodes("root/AQList");

            foreach (System.Xml.XmlNode entry in Root)
            {
                int i = 0;

                AQListProtoText textInfo = new AQListProtoText();

                textInfo.m_ID = System.Convert.ToInt32(entry.ChildNodes[i].InnerText); i++;
                textInfo.m_Desc = entry.ChildNodes[i].InnerText; i++;

                // On reload, quests already parsed get the new text in place, so callers holding a
                // quest object see the updated description.
                if (reload == true && (m_InfoMap.Count > 0) && m_InfoMap.ContainsKey(textInfo.m_ID))
                {
                    m_InfoMap[textInfo.m_ID].m_Desc = textInfo.m_Desc;
                }

                // Add throws on a repeated text ID, so each ID may appear once in the document.
                m_TextInfoMap.Add(textInfo.m_ID, textInfo);
            }
        }

        static void ReadXml()
        {
            if (m_InfoMap.Count > 0)
                return;

            // Text must load before the rows below, or every quest would fall back to the
            // placeholder description.
            ReadTextXml();
            XmlDocument xmlDoc = new XmlDocument();
            TextAsset textAsset ;
            if (BundleDownLoader.isUseBundle == false)
            {
                textAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/DQList.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                var xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");

                textAsset = xmlBundle.Load("DQList", typeof(TextAsset)) as TextAsset;
            }
            System.IO.StringReader sr = new System.IO.StringReader(textAsset.ToString());
            string strXml = sr.ReadToEnd();
            
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strXml);
            XmlNodeList Root = xmlDoc.SelectNodes("root/DQList");

            foreach (XmlNode entry in Root)
            {
                DQListProtoInfo info = new DQListProtoInfo();

                // Unlike the positional readers elsewhere, these fields are found by element name,
                // so the column order in the file does not matter.
                info.m_ID = System.Convert.ToInt32(entry.SelectSingleNode("DQ_NO").InnerText);
                // The byte maps onto System.DayOfWeek, where 0 is Sunday and 6 is Saturday.
                info.m_DayOfWeek = (DayOfWeek)System.Convert.ToByte(entry.SelectSingleNode("Daily_Info").InnerText);
                info.m_RewardID = System.Convert.ToInt32(entry.SelectSingleNode("RWD_No").InnerText);
                info.m_MissionIDList.Add(System.Convert.ToInt32(entry.SelectSingleNode("Mission_No_1").InnerText));
                info.m_MissionIDList.Add(System.Convert.ToInt32(entry.SelectSingleNode("Mission_No_2").InnerText));
                info.m_MissionIDList.Add(System.Convert.ToInt32(entry.SelectSingleNode("Mission_No_3").InnerText));
                // A quest with no localized text gets the literal "None Text".
                info.m_Desc = (m_TextInfoMap.ContainsKey(info.m_ID) == false) ? "None Text" : m_TextInfoMap[info.m_ID].m_Desc;
                m_InfoMap.Add(info.m_ID, info);

                if (m_DayofWeekMap.ContainsKey(info.m_DayOfWeek) == false)
                    m_DayofWeekMap.Add(info.m_DayOfWeek, new List<int>());
                m_DayofWeekMap[info.m_DayOfWeek].Add(info.m_ID);
            }


        }

        static public DQListProtoInfo GetInfo(int ID)
        {
            ReadXml();
            DQListProtoInfo info;
            if (m_InfoMap.TryGetValue(ID, out info))
                return info;
            return null;
        }

        static public List<int> GetDayQuestList()
        {
            ReadXml();
            List<int> result = null;
            // Returns the cached list itself, so changes by a caller alter later results; null
            // when no quest is set for today.
            if (m_DayofWeekMap.TryGetValue(ServerTime.Today.DayOfWeek, out result))
                return result;
            return null;
        }

        static public bool IsEnableID(int QuestID)
        {
            ReadXml();
            if (m_InfoMap.ContainsKey(QuestID))
                return true ;
            return false ;
        }
    }
}

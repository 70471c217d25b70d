/*
 * Loads main quest definitions from Quest.xml on first use and caches them in a static map keyed
 * by quest number. Localized name and description text from the MQuest_ST table is read first and
 * takes priority over the text in Quest.xml. Every public lookup goes through ReadXml, which calls
 * ReadTextXml before building quest rows, and each loader returns early once its map is non-empty.
 * ReadTextXml(true) rebuilds the text map and also writes the new strings into quests already
 * loaded. Clear empties both maps, so the next lookup reads both sources again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace ProtoData
{
    //퀘스트 관리
    public static class QuestProto
    {
        /// <summary>
        /// Quest cache keyed by the "No" element. An empty map means "not loaded yet", so ReadXml
        /// fills it on the next lookup.
        /// </summary>
        private static Dictionary<int, QuestProtoInfo> m_InfoMap = new Dictionary<int, QuestProtoInfo>();

        /// <summary>
        /// Localized text keyed by quest ID. It must be filled before m_InfoMap so that ReadXml can
        /// prefer these strings over the raw XML text.
        /// </summary>
        private static Dictionary<int, QuestTextInfo> m_TextInfoMap = new Dictionary<int, QuestTextInfo>();

        public static void Clear()
        {
            m_InfoMap.Clear();
            m_TextInfoMap.Clear();
        }

        //데이타 가져오기
        public static QuestProtoInfo GetInfo(int ID)
        {
            // Loads both maps on first call. Only the dictionary lookup below runs inside the
            // lock; the loading does not.
            ReadXml();
			
			lock (m_InfoMap)
			{
	            QuestProtoInfo data = null;
	
	            if (m_InfoMap.TryGetValue(ID, out data))
	            {
	                return data;
	            }
			}
            return null;
        }

        public static void ReadTextXml(bool reload = false)
        {
            // Without reload, a filled map is kept as is. If the localized document was missing,
            // the map stays empty and the load is tried again on the next call.
            if (!reload)
            {
                if (m_TextInfoMap.Count > 0)
                    return;
            }
            else
            {
                m_TextInfoMap.Clear();
            }

            XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("MQuest_ST");
            // With no localized document, the text map stays empty, and after a reload it stays
            // cleared. ReadXml then falls back to the text inside Quest.xml.
            if (xmlDoc == null) return;

            XmlNodeList nList = xmlDoc.SelectNodes("root/MQuest_ST");
            foreach (XmlNode node in nList)
            {
                int i = 0;
                QuestTextInfo info = new QuestTextInfo();

                // Columns are read by position: ID, name, short description, long description.
                // Reordering the XML columns shifts every field.
                info.m_ID = Convert.ToInt32(node.ChildNodes[i].InnerText); ++i;
                info.m_Name = node.ChildNodes[i].InnerText; ++i;
                info.m_DescShort = node.ChildNodes[i].InnerText; ++i;
                info.m_DescLong = node.ChildNodes[i].InnerText; ++i;

                // Only a reload after quests are already cached needs this step, because on first
                // load ReadXml copies text in itself when it builds each quest.
                if (reload && m_InfoMap.Count > 0)
                {
                    if (m_InfoMap.ContainsKey(info.m_ID))
                    {
                        m_InfoMap[info.m_ID].m_Name = info.m_Name;
                        m_InfoMap[info.m_ID].m_DescShort = info.m_DescShort;
                        m_InfoMap[info.m_ID].m_DescLong = info.m_DescLong;
                    }
                }

                // Add throws ArgumentException on a duplicate ID, so each ID may appear only once
                // in the text table.
                m_TextInfoMap.Add(info.m_ID, info);
            }
        }
        //Xml 읽기
        private static void ReadXml()
        {
            // Runs before the early return so that the text map is always attempted, even when
            // quests are already cached.
            ReadTextXml();
            if (m_InfoMap.Count > 0)
                return;

            XmlDocument xmlDoc = new XmlDocument();
            TextAsset txt = null;

            // The path depends on the loading mode: outside bundle mode the XML is read through an
            // asset path; in bundle mode it comes from Xml.assetBundle under the name "Quest".
            if (!BundleDownLoader.isUseBundle)
                txt = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/Quest.xml", typeof(TextAsset)) as TextAsset;

            else
            {
                var bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                txt = bundle.Load("Quest", typeof(TextAsset)) as TextAsset;
            }

            StringReader strReader = new StringReader(txt.ToString());
            string strXml = strReader.ReadToEnd();
            // A null resolver stops LoadXml from fetching external DTDs or entities referenced by
            // the document.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strXml);
            XmlNodeList nList = xmlDoc.SelectNodes("root/Quest");
            foreach (XmlNode node in nList)
            {
                QuestProtoInfo info = new QuestProtoInfo();

                // Fields here are looked up by element name, so column order does not matter. A
                // missing element gives null from SelectSingleNode and a NullReferenceException on
                // InnerText.
                info.m_ID = Convert.ToInt32(node.SelectSingleNode("No").InnerText);
                // When the text table has this ID, the localized name wins; otherwise the Quest_NM
                // element is used. The two descriptions below follow the same rule.
                info.m_Name = (m_TextInfoMap.ContainsKey(info.m_ID)) ? m_TextInfoMap[info.m_ID].m_Name : node.SelectSingleNode("Quest_NM").InnerText;
                info.m_NextQuestID = Convert.ToInt32(node.SelectSingleNode("Next_Quest_ID").InnerText);
                info.m_OpenActNo = Convert.ToInt32(node.SelectSingleNode("Open_Act_No").InnerText);
                info.m_StartNPC = node.SelectSingleNode("Quest_Start").InnerText;
                info.m_StartScript = node.SelectSingleNode("Quest_Start_Script").InnerText;
                // Semicolon-separated ID lists are parsed into the lists on the quest object, for
                // example "11;12" becomes [11, 12].
                ConverToList(node.SelectSingleNode("Quest_Do_1_ID").InnerText, info.m_MissionList);
                ConverToList(node.SelectSingleNode("Act_in_script_ID").InnerText, info.m_ActList);
                info.m_AfterEndInTown = node.SelectSingleNode("Quest_Do_Town_script").InnerText;
                info.m_EndNPC = node.SelectSingleNode("Quest_End").InnerText;
                info.m_EndScript = node.SelectSingleNode("Quest_End_script").InnerText;
                info.m_RewardVlu = Convert.ToInt32(node.SelectSingleNode("Gift_VL").InnerText);
                info.m_RewardExp = Convert.ToInt32(node.SelectSingleNode("Gift_EXP").InnerText);
                // Convert.ToByte throws OverflowException for values outside 0 to 255, so town
                // numbers must fit in a byte.
                info.m_OpenTownNo = Convert.ToByte(node.SelectSingleNode("QStart_Town_Info").InnerText);
                info.m_EndTownNo = Convert.ToByte(node.SelectSingleNode("Qend_Town_Info").InnerText);
                info.m_DescShort = (m_TextInfoMap.ContainsKey(info.m_ID)) ? m_TextInfoMap[info.m_ID].m_DescShort : node.SelectSingleNode("MQuest_Short_DESC").InnerText;
                info.m_DescLong = (m_TextInfoMap.ContainsKey(info.m_ID)) ? m_TextInfoMap[info.m_ID].m_DescLong : node.SelectSingleNode("Mquest_DESC").InnerText;

                // A duplicate "No" value throws here, partway through loading, and leaves the map
                // partly filled.
                m_InfoMap.Add(info.m_ID, info);
            }
        }

        private static void ConverToList(string str, List<int> list)
        {
            // Splits on ';' and skips empty tokens, so "5;6;" gives [5, 6]. A non-numeric token
            // ends parsing with its exception swallowed, so "5;x;7" leaves only [5] in the list.
            try
            {
                string[] strList = str.Split(';');
                for (int i = 0, cnt = strList.Length; i < cnt; ++i)
                {
                    if (strList[i] != string.Empty)
                        list.Add(Convert.ToInt32(strList[i]));
                }
            }
            catch (System.Exception e)
            {
                string msg = e.Message;
            }
        }

        public static bool IsEnableID(int ID)
        {
            // Forces a load first, so a false result means the ID is absent from Quest.xml rather
            // than not yet loaded.
            ReadXml();
            return m_InfoMap.ContainsKey(ID);
        }
    }
}

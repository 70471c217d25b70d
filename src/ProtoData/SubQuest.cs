/*
 * Loads sub-quest definitions from SubQuest.xml on first use, caches them by ID, and records the
 * highest ID seen. Localized names come from the SubQuest_ST table, which ReadXml loads before the
 * quest rows so each quest can take its name from it. The public accessors maxSubQuestID,
 * subQuestIDs, GetInfo and IsEnableID each call ReadXml, which returns at once when the cache is
 * filled. ReadTextXml(true) rebuilds the text map and pushes the new names into quests already
 * cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using UnityEngine;
using ZenriMex;

namespace ProtoData
{
    //퀘스트 정보
    public class SubQuestProtoInfo
    {
        /// <summary>
        /// The quest's ID is not stored here; it exists only as the key in SubQuestProto's map.
        /// </summary>
        public string m_Name;								//이름
        public int m_OpenActNo;								//Act번호
        public string m_StartScript;						//퀘스트 시작 스크립트
        public string m_StartNPC;							//퀘스트 시작 NPC
        public List<int> m_MissionList = new List<int>();   //진행 미션리스트
        public string m_EndScript;							//퀘스트 끝난후 스크립트
        public string m_EndNPC;								//퀘스트 끝난후 NPC
        public int m_RewardVlu;								//보상 vl
        public int m_RewardExp;								//보상 exp
        public int m_FowardQuestID;							//선행 퀘스트 ID
        public eGameDifficultyType m_OpenDiffType = eGameDifficultyType.Easy;	//오픈 난이도 종류

    }

    //퀘스트 임시 텍스트정보
    public class SubQuestProtoTxt
    {
        public int m_ID;
        public string m_Name;								//이름
    }

    //서브 퀘스트 관리
    public static class SubQuestProto
    {
        /// <summary>
        /// Sub-quest cache keyed by the first XML column; empty means not yet loaded.
        /// </summary>
        private static Dictionary<int, SubQuestProtoInfo> m_InfoMap = new Dictionary<int, SubQuestProtoInfo>();

        private static Dictionary<int, SubQuestProtoTxt> m_TextInfoMap = new Dictionary<int, SubQuestProtoTxt>();

        #region 멤버 변수: 퀘스트
        /// <summary>
        /// Raised during ReadXml whenever a larger ID appears. Clear does not reset it, so after a
        /// reload it holds the larger of the old and new maxima.
        /// </summary>
        private static int m_MaxSubQuestID = 0;
        #endregion

        #region 멤버 변수: 큐이스트 ID로
        public static int maxSubQuestID
        {
            get
            {
                ReadXml();
                return m_MaxSubQuestID;
            }
        }

        public static List<int> subQuestIDs
        {
            get
            {
                ReadXml();
                // ToList creates a new list on each call, so callers can change it without
                // touching the cache. The order follows the dictionary's enumeration.
                return m_InfoMap.Keys.ToList();
            }
        }
        #endregion

        public static void Clear()
        {
            m_InfoMap.Clear();
            m_TextInfoMap.Clear();
        }

        //데이타 가져오기
        public static SubQuestProtoInfo GetInfo(int ID)
        {
            ReadXml();

            // The lock covers only the lookup; ReadXml above runs outside it.
            lock (m_InfoMap)
            {
                SubQuestProtoInfo data = null;

                if (m_InfoMap.TryGetValue(ID, out data))
                {
                    return data;
                }
                return null;
            }
        }

        public static void ReadTextXml(bool reload = false)
        {
            if (!reload)
            {
                if (m_TextInfoMap.Count > 0)
                    return;
            }
            else
            {
                m_TextInfoMap.Clear();
            }

            XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("SubQuest_ST");
            if (xmlDoc == null) return;

            XmlNodeList nodeList = xmlDoc.SelectNodes("root/SubQuest_ST");

            foreach (XmlNode node in nodeList)
            {
                int i = 0;
                SubQuestProtoTxt info = new SubQuestProtoTxt();

                info.m_ID = Convert.ToInt32(node.ChildNodes[i].InnerText);                      ++i;
                info.m_Name = node.ChildNodes[i].InnerText;                                     ++i;

                // Only a reload after quests are already cached needs this step. On first load,
                // ReadXml copies names itself.
                if (reload && m_InfoMap.Count > 0)
                {
                    if (m_InfoMap.ContainsKey(info.m_ID))
                    {
                        m_InfoMap[info.m_ID].m_Name = info.m_Name;
                    }
                }

                // A duplicate ID in the text table makes Add throw.
                m_TextInfoMap.Add(info.m_ID, info);
            }
        }

        //Xml 읽기
        private static void ReadXml()
        {
            // Loads text before the early return, so the text map is attempted on every call even
            // when quests are cached.
            ReadTextXml();

            if (m_InfoMap.Count > 0)
                return;

            XmlDocument xmlDoc = new XmlDocument();
            TextAsset txt = null;

            if (!BundleDownLoader.isUseBundle)
                txt = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/SubQuest.xml", typeof(TextAsset)) as TextAsset;

            else
            {
                var bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                txt = bundle.Load("SubQuest", typeof(TextAsset)) as TextAsset;
            }

            StringReader strReader = new StringReader(txt.ToString());
            string strXml = strReader.ReadToEnd();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strXml);
            XmlNodeList nList = xmlDoc.SelectNodes("root/SubQuestTBL");
            foreach (XmlNode node in nList)
            {
                int i = 0;
                SubQuestProtoInfo info = new SubQuestProtoInfo();

                // Twelve positional columns follow: ID, name (skipped), act, start script, start
                // NPC, mission list, end script, end NPC, reward value, reward exp, forward quest
                // ID, difficulty.
                int id = Convert.ToInt32(node.ChildNodes[i].InnerText); ++i;
                // The XML's own name column is ignored; the localized name or "None Text" is used,
                // and ++i steps past the column.
                info.m_Name = (m_TextInfoMap.ContainsKey(id) ? m_TextInfoMap[id].m_Name : "None Text");    ++i;
                info.m_OpenActNo = Convert.ToInt32(node.ChildNodes[i].InnerText);       ++i;
                info.m_StartScript = node.ChildNodes[i].InnerText;                      ++i;
                info.m_StartNPC = node.ChildNodes[i].InnerText;                         ++i;
                // Semicolon-separated mission IDs with empty tokens skipped: "3;8;" gives [3, 8].
                ConverToList(node.ChildNodes[i].InnerText, info.m_MissionList);         ++i;
                info.m_EndScript = node.ChildNodes[i].InnerText;                        ++i;
                info.m_EndNPC = node.ChildNodes[i].InnerText;                           ++i;
                info.m_RewardVlu = Convert.ToInt32(node.ChildNodes[i].InnerText);       ++i;
                info.m_RewardExp = Convert.ToInt32(node.ChildNodes[i].InnerText);       ++i;
                info.m_FowardQuestID = Convert.ToInt32(node.ChildNodes[i].InnerText);   ++i;
                // Casting the int to byte truncates in the default unchecked context, for example
                // 257 becomes 1, before the result is cast to the enum.
                info.m_OpenDiffType = (eGameDifficultyType)(byte)Convert.ToInt32(node.ChildNodes[i].InnerText);   ++i;

                m_InfoMap.Add(id, info);

                // For rows with IDs 3, 10, 7 the maximum ends at 10. Because it starts at 0, it
                // stays 0 if every ID is negative.
                if (id > m_MaxSubQuestID)
                {
                    m_MaxSubQuestID = id;
                }
            }
        }

        private static void ConverToList(string str, List<int> list)
        {
            // This parser does not catch exceptions, so a non-numeric token stops the whole load.
            string[] strList = str.Split(';');
            for (int i = 0, cnt = strList.Length; i < cnt; ++i)
            {
                if (strList[i] != string.Empty)
                    list.Add(Convert.ToInt32(strList[i]));
            }
        }

        public static bool IsEnableID(int ID)
        {
            ReadXml();
            return m_InfoMap.ContainsKey(ID);
        }
    }
}

/*
 * Builds mission definitions from a mission table and fills their descriptions from a separate
 * localized text document matched by ID. GetInfo calls ReadXml on demand. ReadXml loads the text
 * first through ReadTextXml, so each mission row can copy its description, or "None Text" when no
 * text row has its ID. Calling ReadTextXml with reload rebuilds the text cache and writes the new
 * descriptions into missions that are already built. Clear empties both caches, so the next
 * GetInfo parses everything again.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace ProtoData
{
    /////////////////////////////////////////////////////////////////////
    //  미션 정보
    /////////////////////////////////////////////////////////////////////
    public class MissionProtoInfo
    {
        public int m_Type;   //타입
        public string m_Desc;//설명.
        /// <summary>
        /// Each option list holds the nonzero numbers of one semicolon-separated column, as
        /// filtered by ConverToList.
        /// </summary>
        public List<int> m_Option1 = new List<int>();
        public List<int> m_Option2 = new List<int>();
        public List<int> m_Option3 = new List<int>();
        public List<int> m_Option4 = new List<int>();
    }
    /////////////////////////////////////////////////////////////////////
    //  미션 텍스트 정보
    /////////////////////////////////////////////////////////////////////
    public class MissionProtoText
    {
        public int m_ID;
        public string m_Desc;
    }

    static public class MissionProto
    {
        /// <summary>
        /// Keyed by the first column of each mission row; the ID itself is not stored in
        /// MissionProtoInfo.
        /// </summary>
        static Dictionary<int, MissionProtoInfo> m_InfoMap = new Dictionary<int, MissionProtoInfo>();
        static Dictionary<int, MissionProtoText> m_TextInfoMap = new Dictionary<int, MissionProtoText>();

        static public void Clear()
        {
            m_InfoMap.Clear();
            m_TextInfoMap.Clear();
        }
   
        static public MissionProtoInfo GetInfo(int ID)
        {
            ReadXml();
            MissionProtoInfo info = null;
            if (m_InfoMap.TryGetValue(ID, out info))
            {
                return info;
            }
            return null;
        }

        /// <summary>
        /// Without reload, any cached text makes this return at once. With reload, the cache is
        /// cleared and rebuilt from the document.
        /// </summary>
        static public void ReadTextXml(bool reload = false)
        {
            if (!reload)
            {
                if (0 < m_TextInfoMap.Count)
                {
                    return;
                }
            }
            else
            {
                m_TextInfoMap.Clear();
            }

            System.Xml.XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("Mission_ST");

            // If no document comes back, the text cache stays empty, missions built afterwards get
            // "None Text", and the next non-reload call tries again.
            if (xmlDoc == null) return;

            XmlNodeList list = xmlDoc.SelectNodes("root/Mission_ST");

            foreach (XmlNode node in list)
            {
                int count = 0;
                MissionProtoText info = new MissionProtoText();
                info.m_ID = System.Convert.ToInt32(node.ChildNodes[count].InnerText);
                count++;
                info.m_Desc = node.ChildNodes[count].InnerText;
                count++;

                // Missions are patched only on reload. On a first load their descriptions are
                // copied later, when ReadXml builds them.
                if (reload && 0 < m_InfoMap.Count && m_InfoMap.ContainsKey(info.m_ID))
                {
                    m_InfoMap[info.m_ID].m_Desc = info.m_Desc;
                }

                // Add throws on a duplicate text ID, leaving the rows before it cached.
                m_TextInfoMap.Add(info.m_ID, info);
            }
        }

        static private void ReadXml()
        {
            if (0 < m_InfoMap.Count)
            {
                //첨부터 한번만
                return;
            }
            // This must come before the rows are parsed, because each description is looked up in
            // the text cache.
            ReadTextXml();

            //미션 목록 읽기
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

            TextAsset xmlResource;
            if(!BundleDownLoader.isUseBundle)
            {
                xmlResource = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/MissionTBL.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                xmlResource = bundle.Load("MissionTBL", typeof(TextAsset)) as TextAsset;
            }
            System.IO.StringReader reader = new System.IO.StringReader(xmlResource.ToString());
            string Xml = reader.ReadToEnd();
            
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(Xml);

            XmlNodeList list = xmlDoc.SelectNodes("root/MissionTBL");
            foreach (XmlNode node in list)
            {
                int count = 0;
                MissionProtoInfo info = new MissionProtoInfo();
                // Column order is ID, type, four option lists; the description comes from the text
                // cache, not from the row.
                int ID = Convert.ToInt32(node.ChildNodes[count].InnerText);
                count++;
                info.m_Type = Convert.ToInt32(node.ChildNodes[count].InnerText);
                count++;
                ConverToList(node.ChildNodes[count].InnerText, info.m_Option1);
                count++;
                ConverToList(node.ChildNodes[count].InnerText, info.m_Option2);
                count++;
                ConverToList(node.ChildNodes[count].InnerText, info.m_Option3);
                count++;
                ConverToList(node.ChildNodes[count].InnerText, info.m_Option4);
                count++;
                // Missions whose ID has no text row keep the fixed "None Text" until a reload
                // supplies one.
                info.m_Desc = m_TextInfoMap.ContainsKey(ID) ? m_TextInfoMap[ID].m_Desc : "None Text";
                count++;
                // A duplicate mission ID throws here, leaving the missions read so far cached.
                m_InfoMap.Add(ID, info);

            }
        }
        /// <summary>
        /// Empty pieces and zeros are dropped: "3;0;;12" splits into "3", "0", "", "12" and adds 3
        /// and 12. A piece that is not a number throws FormatException.
        /// </summary>
        static void ConverToList(string str, List<int> list)
        {
            string[] spstr = str.Split(';');
            for (int i = 0, max = spstr.Length; i < max; ++i)
            {
                if (spstr[i] != string.Empty)
                {
                    int value = Convert.ToInt32(spstr[i]);
                    if (value != 0)
                    {
                        list.Add(value);
                    }
                }
            }
        }
    }
}

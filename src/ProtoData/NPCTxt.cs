/*
 * Resolves NPC display data from the CharacterList table, taking localized names and descriptions
 * from the CharacterList_ST text table keyed by the same ID. NPCProto.ReadXml loads the text map
 * first, then the info map, copying each entry's text by ID. ReadTextXml with reload set rebuilds
 * the text map and rewrites the text of entries already loaded. The lookups find an entry by
 * comparing its m_NPCName to a file name with a linear scan, because the map is keyed by ID.
 */
using System.Xml;
using UnityEngine;

namespace ProtoData
{


    /// <summary>
    /// 다국어 텍스트
    /// </summary>
    public class NPCProtoInfo
    {
        #region Data
        public int m_ID;
        public string m_Name;
        
        public string m_NameEN;
        public string m_PCName;
        /// <summary>
        /// This is the field the lookups compare against their fileName argument.
        /// </summary>
        public string m_NPCName;
        public string m_AtlasName;
        /// <summary>
        /// It is parsed with Convert.ToByte, so values outside 0 to 255 make loading throw.
        /// </summary>
        public byte m_AtlasPage;

        public string m_Desc;
        #endregion

        #region Method
        #endregion
    }

    /// <summary>
    /// 다국어 텍스트
    /// </summary>
    public class NPCTextInfo
    {
        #region Data
        public int m_ID;
        public string m_Name;
        public string m_Desc;
        #endregion

        #region Method
        #endregion
    }


    /// <summary>
    /// NPC 프로토
    /// </summary>
    public static class NPCProto
    {
        #region Data
        // 관리맵
        static private System.Collections.Generic.Dictionary<int, NPCProtoInfo> m_infoMap = new System.Collections.Generic.Dictionary<int, NPCProtoInfo>();
        
        #endregion

        #region Method
        // 클리어
        static public void Clear()
        {
            // Clearing both maps makes the next lookup reload the text first, then the info
            // entries.
            m_infoMap.Clear();
            m_txtMap.Clear();
        }

        static public string GetNPCName(string fileName)
        {
          	ReadXml();
            
            // The keys are copied into an array so the loop can index the map by key.
            int[] keys = new int[m_infoMap.Count];
            m_infoMap.Keys.CopyTo(keys,0);
            
            for(int index = 0 ; index < keys.Length ; ++index)
            {
                // string.Compare here is culture-sensitive and case-sensitive, and returns 0 only
                // on a match.
                if( string.Compare(m_infoMap[keys[index]].m_NPCName, fileName) == 0 )
                {
                    return m_infoMap[keys[index]].m_Name;
                }
            }
            // An empty string means no entry has that file name.
            return string.Empty;
        }
        
        static public string GetAtlasName(string fileName)
        {
            ReadXml();
            
            int[] keys = new int[m_infoMap.Count];
            m_infoMap.Keys.CopyTo(keys, 0);
            
            for (int index = 0; index < keys.Length; ++index)
            {
                if (string.Compare(m_infoMap[keys[index]].m_NPCName, fileName) == 0)
                {
                    return m_infoMap[keys[index]].m_AtlasName;
                }
            }
            return string.Empty;
        }

        static public int GetAtlasPage(string fileName)
        {
            ReadXml();

            int[] keys = new int[m_infoMap.Count];
            m_infoMap.Keys.CopyTo(keys, 0);

            // Stays 0 when nothing matches, which cannot be told apart from an atlas page of 0.
            int Page = 0;

            for (int index = 0; index < keys.Length; ++index)
            {
                if (string.Compare(m_infoMap[keys[index]].m_NPCName, fileName) == 0)
                {
                    // There is no early return: if several entries share the file name, the page
                    // of the last one visited is returned, while GetNPCName and GetAtlasName
                    // return the first match.
                    Page = m_infoMap[keys[index]].m_AtlasPage;
                }
            }
            return Page;        
        }

        // ReadXml
        static void ReadXml()
        {

            // The text map is checked and loaded before the info cache check, so the text is
            // available when the entries copy it.
            ReadTextXml(false);


            if (m_infoMap.Count == 0)
            {
                XmlDocument xmlDoc = new XmlDocument();

                TextAsset bytesXml;
                if (!BundleDownLoader.isUseBundle)
                {
                    bytesXml = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/CharacterList.xml", typeof(TextAsset)) as TextAsset;
                }
                else
                {
                    var xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");

                    bytesXml = xmlBundle.Load("CharacterList", typeof(TextAsset)) as TextAsset;
                }

                System.IO.StringReader sr = new System.IO.StringReader(bytesXml.ToString());
                string strXMLText = sr.ReadToEnd();

                xmlDoc.XmlResolver = null;

                xmlDoc.LoadXml(strXMLText);

                // Children are read by position: ID, name cell (skipped), English name, PC name,
                // NPC name, atlas name, atlas page, description cell (skipped).
                XmlNodeList nodeList = xmlDoc.SelectNodes("root/CharacterList_ST");
                foreach (XmlNode node in nodeList)
                {
                    int Count = 0;
                    NPCProtoInfo Info = new NPCProtoInfo();

                    Info.m_ID = System.Convert.ToInt32(node.ChildNodes[Count].InnerText); Count++;
                    

                    // The name comes from the text map by ID. If the ID is missing there, ID 42
                    // gets "Read Fail Text - 42".
                    Info.m_Name = (false == m_txtMap.ContainsKey(Info.m_ID)) ? ("Read Fail Text - " + Info.m_ID) : (m_txtMap[Info.m_ID].m_Name);
                    Count++;
                    Info.m_NameEN = node.ChildNodes[Count].InnerText; Count++;
                    Info.m_PCName = node.ChildNodes[Count].InnerText; Count++;
                    Info.m_NPCName = node.ChildNodes[Count].InnerText; Count++;


                    Info.m_AtlasName = node.ChildNodes[Count].InnerText; Count++;

                    Info.m_AtlasPage = System.Convert.ToByte(node.ChildNodes[Count].InnerText); Count++;

                    // The description follows the same rule with its own fallback format, so ID 42
                    // gets "Read Fail Text42".
                    Info.m_Desc = (false == m_txtMap.ContainsKey(Info.m_ID)) ? ("Read Fail Text" + Info.m_ID) : (m_txtMap[Info.m_ID].m_Desc);
                    Count++;

                    // Dictionary.Add throws if the table repeats an ID.
                    m_infoMap.Add(Info.m_ID, Info);
                }
            }
        }

        // ReadXml
        static public void ReadTextXml(bool reload = false)
        {
            // Without reload, an already filled text map is kept; with reload, it is emptied and
            // read again.
            if (false == reload)
            {
                if (m_txtMap.Count > 0)
                {
                    return;
                }
            }
            else
            {
                m_txtMap.Clear();
            }

           

            XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("CharacterList_ST");

            // If the text document is unavailable, the text map stays empty and every entry gets
            // the fallback text.
            if (null == xmlDoc)
            {
                return;
            }
                


            XmlNodeList nodeList = xmlDoc.SelectNodes("root/CharacterList_ST");
            foreach (XmlNode node in nodeList)
            {
                int Count = 0;
                NPCTextInfo Info = new NPCTextInfo();

                Info.m_ID = System.Convert.ToInt32(node.ChildNodes[Count].InnerText); Count++;
                Info.m_Name = node.ChildNodes[Count].InnerText; Count++;
                Info.m_Desc = node.ChildNodes[Count].InnerText; Count++;


                //초기화 이후 재 호출시 텍스트 정보에 환경 설정에서 바꾼 값을 넣어줌
                if (reload && m_infoMap.Count > 0 && m_infoMap.ContainsKey(Info.m_ID))
                {
                    // Only entries already in the info map with the same ID are updated; IDs that
                    // appear only in the text table just go into the text map.
                    m_infoMap[Info.m_ID].m_Name = Info.m_Name;
                    m_infoMap[Info.m_ID].m_Desc = Info.m_Desc;
                }

                // Dictionary.Add throws if the text table repeats an ID.
                m_txtMap.Add(Info.m_ID, Info);
            }
        }

        #region TextInfoMap
        /// <summary>
        /// Static field initializers run before the class is first used, so declaring this map
        /// below the methods does not affect the loaders.
        /// </summary>
        static private System.Collections.Generic.Dictionary<int, NPCTextInfo> m_txtMap = new System.Collections.Generic.Dictionary<int, NPCTextInfo>();
        #endregion
        #endregion
    }
}

/*
 * Loads the PCASkillTBL table into lists of skill rows keyed by character kind, with each list
 * sorted by ascending open level, and answers which skill a kind has at a given level. As with the
 * other tables, the data is read on the first query and read again only after Clear empties the
 * map.
 */
namespace ProtoData
{
    #region PCASkillProto
    using System.Collections.Generic;
    using System.Xml;
    using UnityEngine;

    /// <summary>
    /// PC전용 스킬 프로토
    /// </summary>
    public static class PCASkillProto
    {
        #region Data 
        /// <summary>
        /// Each list is kept sorted by m_OepnLevel, which GetInfo's early break relies on.
        /// </summary>
        static private Dictionary<byte, List<PCASKillProtoInfo>> m_InfoMap = new Dictionary<byte, List<PCASKillProtoInfo>>();
        #endregion

        #region Method
        // 클리어
        static public void Clear()
        {
            m_InfoMap.Clear();
        }

        // 정보 가져오기
        static public List<PCASKillProtoInfo> GetInfoList(byte CharKind)
        {
            ReadXml();

            List<PCASKillProtoInfo> SkillList;
            if (m_InfoMap.TryGetValue(CharKind, out SkillList))
            {
                // The cached list itself is returned, so a caller that modifies it changes the
                // shared data. An unknown kind gives null.
                return SkillList;
            }

            return null;
        }

        /// <summary>
        /// 레벨에 맞는 스킬
        /// </summary>
        static public PCASKillProtoInfo GetInfo(byte KindID,short Level)
        {
            ReadXml();

            PCASKillProtoInfo ReturnInfo = null;

            List<PCASKillProtoInfo> SkillList;
            if (m_InfoMap.TryGetValue(KindID, out SkillList))
            {
                // Walks the ascending list and stops at the first row whose open level exceeds
                // Level, returning the row before it. Example: with open levels 1, 10 and 20,
                // Level 15 gives the row for 10, Level 25 gives the row for 20, and Level 0 gives
                // null.
                foreach (var Info in SkillList)
                {
                    if (Info.m_OepnLevel > Level)
                    {
                        break;
                    }

                    ReturnInfo = Info;
                }
            }

            return ReturnInfo;
        }

        // ReadXml
        static void ReadXml()
        {
            // A filled map means the table has already been read.
            if (m_InfoMap.Count > 0)
            {
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();

            TextAsset bytesXml;
            if (!BundleDownLoader.isUseBundle)
            {
                bytesXml = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/PCASkillTBL.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                var xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");

                bytesXml = xmlBundle.Load("PCASkillTBL", typeof(TextAsset)) as TextAsset;
            }

            System.IO.StringReader sr = new System.IO.StringReader(bytesXml.ToString());
            string strXMLText = sr.ReadToEnd();

            xmlDoc.XmlResolver = null;
    		xmlDoc.LoadXml(strXMLText);

            // Children are read by position: kind, open level, skill ID, buff 1, buff 2, cool
            // time.
            XmlNodeList nodeList = xmlDoc.SelectNodes("root/PCASkillTBL");
    		foreach (XmlNode node in nodeList)
    		{
                int Count = 0;
                PCASKillProtoInfo Info = new PCASKillProtoInfo();

                // Convert.ToByte throws for kind values outside 0 to 255.
                byte KindID = System.Convert.ToByte(node.ChildNodes[Count].InnerText); Count++;
                Info.m_OepnLevel = System.Convert.ToInt16(node.ChildNodes[Count].InnerText); Count++;
                Info.m_SkillID = System.Convert.ToInt32(node.ChildNodes[Count].InnerText); Count++;
                Info.m_BufID1 = System.Convert.ToInt32(node.ChildNodes[Count].InnerText); Count++;
                Info.m_BufID2 = System.Convert.ToInt32(node.ChildNodes[Count].InnerText); Count++;
                Info.m_CoolTime = System.Convert.ToInt32(node.ChildNodes[Count].InnerText); Count++;
                
                if (false == m_InfoMap.ContainsKey(KindID))
                {
                    m_InfoMap.Add(KindID, new List<PCASKillProtoInfo>());
                }

                m_InfoMap[KindID].Add(Info);
            }

            // 정렬하기
            PCASkillProtoCompare Compare = new PCASkillProtoCompare();
            foreach (var SkillList  in m_InfoMap.Values)
            {
                SkillList.Sort(Compare);
            }
           
        }
        #endregion
    }
    #endregion
}

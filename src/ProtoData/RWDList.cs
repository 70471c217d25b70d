/*
 * Loads reward rows from RWDList.xml on first lookup and caches them by ID. Each row gives a
 * reward type, a value or item ID, and a count. GetInfo returns null for an unknown ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using ZenriMex;

namespace ProtoData
{
    public class RWDListProtoInfo
    {
        public int m_ID = 0;        //ID
        public eRewardType m_Type;       //0:돈 1:아이템 2:소모조각 3:합성조각 4: 경험치 5:캐쉬 6:빌링
        public int m_VLID = 0;      //벨류,아이템
        public int m_Count = 0;     //돈,조각개수,경험치개수
    }

    public static class RWDListProto
    {
        /// <summary>
        /// Reward cache; an empty map means not yet loaded. Clear empties it so the next GetInfo
        /// reads the XML again.
        /// </summary>
        private static Dictionary<int, RWDListProtoInfo> m_InfoMap = new Dictionary<int, RWDListProtoInfo>();

        public static void Clear()
        {
            m_InfoMap.Clear();
        }

        //데이타 가져오기
        public static RWDListProtoInfo GetInfo(int ID)
        {
            // The XML is loaded only on the first call; later calls return from ReadXml at once.
            ReadXml();

            RWDListProtoInfo info = null;
            if (m_InfoMap.TryGetValue(ID, out info))
            {
                return info;
            }

            return null;
        }

        private static void ReadXml()
        {
            if (m_InfoMap.Count > 0)
                return;

            XmlDocument xmlDoc = new XmlDocument();
            TextAsset txt = null;
            // As with the other tables, the asset path is used outside bundle mode and
            // Xml.assetBundle inside it.
            if (!BundleDownLoader.isUseBundle)
                txt = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/RWDList.xml", typeof(TextAsset)) as TextAsset;

            else
            {
                var bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                txt = bundle.Load("RWDList", typeof(TextAsset)) as TextAsset;
            }

            StringReader strReader = new StringReader(txt.ToString());
            string strXml = strReader.ReadToEnd();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strXml);
            XmlNodeList nList = xmlDoc.SelectNodes("root/RWDList");
            foreach (XmlNode node in nList)
            {
                int i = 0;

                RWDListProtoInfo info = new RWDListProtoInfo();

                // Reads four columns by position: ID, type, value/item ID, count. The type cast
                // from int performs no range check, so any integer is stored as eRewardType.
                info.m_ID = Convert.ToInt32(node.ChildNodes[i].InnerText);          ++i;
                info.m_Type = (eRewardType)Convert.ToInt32(node.ChildNodes[i].InnerText);   ++i;
                info.m_VLID = Convert.ToInt32(node.ChildNodes[i].InnerText);            ++i;
                info.m_Count = Convert.ToInt32(node.ChildNodes[i].InnerText);           ++i;

                // A repeated ID throws ArgumentException and stops the load.
                m_InfoMap.Add(info.m_ID, info);
            }
        }
    }
}

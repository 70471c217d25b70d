/*
 * Loads GMS reward rows from the GMS_RWD XML asset into a static table keyed by GMS ID and serves
 * them by ID. GetEventGMSSell loads on first use while the table is empty and returns null for an
 * unknown ID. Clear empties the table so the next lookup parses the asset again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using ZenriMex;

namespace ProtoData
{
    public static class GMS_RWD
    {
        private static Dictionary<int, GMSRwd> m_InfoMap = new Dictionary<int, GMSRwd>();

        public static void Clear()
        {
            m_InfoMap.Clear();
        }

        public static void ReadXml()
        {
            // The table counts as loaded once it holds any row, so another ReadXml call does
            // nothing until Clear.
            if (m_InfoMap.Count > 0)
                return;

            XmlDocument doc = new XmlDocument();

            TextAsset asset;

            if (!BundleDownLoader.isUseBundle)
                asset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/GMS_RWD.xml", typeof(TextAsset)) as TextAsset;
            else
            {
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                asset = bundle.Load("GMS_RWD", typeof(TextAsset)) as TextAsset;
            }

            StringReader sr = new StringReader(asset.ToString());
            string xmlString = sr.ReadToEnd();

            // With no resolver set, the parser does not fetch external DTDs or entities named in
            // the text.
            doc.XmlResolver = null;
            doc.LoadXml(xmlString);

            XmlNodeList nodeList = doc.SelectNodes("root/GMS_RWD");

            foreach (XmlNode node in nodeList)
            {
                int index = 0;
                GMSRwd pInfo = new GMSRwd();

                // Six columns by position: ID, reward type (byte cast to eRewardType), two integer
                // values, item name, 64-bit code. A bad number throws, with no catch here, and
                // leaves the rows read so far in place.
                pInfo.m_GMS_ID = Convert.ToInt32(node.ChildNodes[index].InnerText); index++;
                pInfo.m_GMS_RWD_Type = (eRewardType)Convert.ToByte(node.ChildNodes[index].InnerText); index++;
                pInfo.m_ID_VL = Convert.ToInt32(node.ChildNodes[index].InnerText); index++;
                pInfo.m_GMS_VL = Convert.ToInt32(node.ChildNodes[index].InnerText); index++;
                pInfo.m_GMS_Item_Name = node.ChildNodes[index].InnerText; index++;
                pInfo.m_IMS_Code = Convert.ToInt64(node.ChildNodes[index].InnerText); index++;

                // For a repeated ID the first row is kept.
                if (!m_InfoMap.ContainsKey(pInfo.m_GMS_ID))
                {
                    m_InfoMap.Add(pInfo.m_GMS_ID, pInfo);
                }

            }
        }

        public static GMSRwd GetEventGMSSell(int id)
        {
            if (m_InfoMap.Count == 0)
            {
                ReadXml();
            }

            if (m_InfoMap.ContainsKey(id) == false)
                return null;

            return m_InfoMap[id];
        }

        public class GMSRwd
        {
            public int m_GMS_ID;
            public eRewardType m_GMS_RWD_Type;
            public int m_ID_VL;
            public int m_GMS_VL;
            public string m_GMS_Item_Name;
            public long m_IMS_Code;
        }
    }
}

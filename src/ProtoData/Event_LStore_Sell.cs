/*
 * Keeps two lookup tables keyed by LStore ID, both static and filled on demand: full sale rows
 * parsed from the Event_LStore_Sell XML asset, and localized item names read through
 * LocalizeArdor. ReadXml always runs ReadTextXml first, then fills the sale table once. Each
 * getter triggers its load only while its own table is empty. Calling ReadTextXml with reload set
 * rebuilds the text table and copies each new name onto the matching sale row, so names can be
 * refreshed without reparsing the sale data. Clear empties both tables so the next lookup reloads
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using ZenriMex;

namespace ProtoData
{
    public static class Event_LStore_Sell
    {
        /// <summary>
        /// Sale rows by LStore ID. ReadXml fills this table once, and a text reload changes only
        /// the names in it.
        /// </summary>
        private static Dictionary<int, EventLStoreSell> m_InfoMap = new Dictionary<int, EventLStoreSell>();
        private static Dictionary<int, EventLStoreSellTextInfo> m_TextInfoMap = new Dictionary<int, EventLStoreSellTextInfo>();

        public static void Clear()
        {
            m_InfoMap.Clear();
            m_TextInfoMap.Clear();
        }

        /// <summary>
        /// Without reload the call does nothing once any text row exists. With reload the text
        /// table is emptied first and rebuilt from the current localized document.
        /// </summary>
        public static void ReadTextXml(bool reload = false)
        {
            if (reload == false)
            {
                if (m_TextInfoMap.Count > 0)
                    return;
            }
            else
            {
                m_TextInfoMap.Clear();
            }
            XmlDocument doc = LocalizeArdor.GetXmlDoc("LStore_Sell_ST");

            // When no localized document is available the text table is left empty (or, on reload,
            // cleared), and the text getter will try again on its next call.
            if (doc == null)
            {
                return;
            }

            XmlNodeList nodeList = doc.SelectNodes("root/LStore_Sell_ST");
            foreach (XmlNode node in nodeList)
            {
                int index = 0;
                EventLStoreSellTextInfo info = new EventLStoreSellTextInfo();

                // Columns are read by position: ID first, then name. Dictionary.Add throws on a
                // repeated ID, which stops the loop with earlier rows already stored.
                info.m_LStore_ID = Convert.ToInt32(node.ChildNodes[index].InnerText); index++;
                info.m_LStore_Item_Name = node.ChildNodes[index].InnerText; index++;
                // Names are pushed into sale rows only on reload; on the first load the sale rows
                // keep the name from their own XML column.
                if(reload && m_InfoMap.Count >0 && m_InfoMap.ContainsKey(info.m_LStore_ID))
                {
                    m_InfoMap[info.m_LStore_ID].m_LStore_Item_Name = info.m_LStore_Item_Name;
                }
                m_TextInfoMap.Add(info.m_LStore_ID, info);
            }
        }

        public static void ReadXml()
        {
            ReadTextXml();

            if (m_InfoMap.Count > 0)
                return;

            XmlDocument doc = new XmlDocument();

            TextAsset asset;

            if(!BundleDownLoader.isUseBundle)
                asset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/Event_LStore_Sell.xml", typeof(TextAsset)) as TextAsset;
            else
            {
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                asset = bundle.Load("Event_LStore_Sell", typeof(TextAsset)) as TextAsset;
            }

            StringReader sr = new StringReader(asset.ToString());
            string xmlString = sr.ReadToEnd();

            // With no resolver the parser does not fetch external DTDs or entities referenced by
            // the text.
            doc.XmlResolver = null;
            doc.LoadXml(xmlString);

            XmlNodeList nodeList = doc.SelectNodes("root/Event_LStore_Sell");

            foreach (XmlNode node in nodeList)
            {
                int index = 0;
                EventLStoreSell info = new EventLStoreSell();

                // Six columns by position: ID, reward type (byte cast to eRewardType), two integer
                // values, item name, and a 64-bit code. A non-numeric cell throws and ends the
                // load with the rows read so far kept, and the Count check then treats the table
                // as loaded.
                info.m_LStore_ID = Convert.ToInt32(node.ChildNodes[index].InnerText); index++;
                info.m_LStore_RWD_Type = (eRewardType)Convert.ToByte(node.ChildNodes[index].InnerText); index++;
                info.m_ID_VL = Convert.ToInt32(node.ChildNodes[index].InnerText); index++;
                info.m_LStore_VL = Convert.ToInt32(node.ChildNodes[index].InnerText); index++;
                info.m_LStore_Item_Name = node.ChildNodes[index].InnerText; index++;
                info.m_IMS_Code = Convert.ToInt64(node.ChildNodes[index].InnerText); index++;

                // For a repeated ID the first row wins and later ones are dropped silently.
                if (!m_InfoMap.ContainsKey(info.m_LStore_ID))
                {
                    m_InfoMap.Add(info.m_LStore_ID, info);
                }
            }
        }

        public static EventLStoreSell GetEventLStoreSell(int id)
        {
            // Loads on first use. If the asset yields no rows the table stays empty and every call
            // parses it again.
            if (m_InfoMap.Count == 0)
            {
                ReadXml();
            }

            if (m_InfoMap.ContainsKey(id) == false)
                return null;

            return m_InfoMap[id];
        }

        public static EventLStoreSellTextInfo GetEventLStoreSellText(int id)
        {
            if (m_TextInfoMap.Count == 0)
            {
                ReadTextXml();
            }

            if (m_TextInfoMap.ContainsKey(id) == false)
                return null;

            return m_TextInfoMap[id];
        }

        public class EventLStoreSell
        {
            public int m_LStore_ID;
            public eRewardType m_LStore_RWD_Type;
            public int m_ID_VL;
            public int m_LStore_VL;
            public string m_LStore_Item_Name;
            public long m_IMS_Code;
        }

        public class EventLStoreSellTextInfo
        {
            public int m_LStore_ID;
            public string m_LStore_Item_Name;
        }

        public enum eCDType
        {
            None,
            Cash,
            Gold,
            FPoint,
            Mileage
        };
    }
}

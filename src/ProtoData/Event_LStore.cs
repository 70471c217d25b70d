/*
 * Loads limited-store event rows from the Event_LStore XML asset and their localized names and
 * descriptions from the LStore_ST document, each keyed by store number. ReadXml is public and must
 * be called before m_InfoMap has data; nothing shown here calls it. GetEventLStoreText loads the
 * text on demand when the text map is empty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

using ZenriMex;

namespace ProtoData
{
    static public class Event_LStore
    {
        /// <summary>
        /// One store row. Each semicolon-separated item ID string is kept both as read and parsed
        /// into an int array.
        /// </summary>
        public class EventLStore
        {
            public int m_LStore_No;
            public float m_LStore_Start_Time;
            public float m_LStore_End_Time;
            public string m_Sell_Item_ID;
            public string m_D60_Item_ID;
            public int[] m_ArrD60_Item_ID;
            public string m_D30_Item_ID;
            public int[] m_ArrD30_Item_ID;
            public string m_D10_Item_ID;
            public int[] m_ArrD10_Item_ID;
            /// <summary>
            /// Read as a byte, so values above 255 throw during the load.
            /// </summary>
            public byte m_D_Item_Count;
            public byte m_D_Item_Icon;
            public UInt64 m_D_Cost;
            public string m_LStor_Name;
            public string m_LStor_DESC;
        }

        public class EventLStoreTextInfo
        {
            public int m_LStore_No;
            public string m_LStore_Name;
            public string m_LStore_Desc;
        }

        /// <summary>
        /// Store number mapped to its row; filled by ReadXml.
        /// </summary>
        static Dictionary<int, EventLStore> m_InfoMap = new Dictionary<int, EventLStore>();
        /// <summary>
        /// Cleared by Clear; the shown loaders do not add to it.
        /// </summary>
        static List<EventLStore> m_InfoList = new List<EventLStore>();
        static Dictionary<int, EventLStoreTextInfo> m_TextInfoMap = new Dictionary<int, EventLStoreTextInfo>();

        static public void Clear()
        {
            m_InfoList.Clear();
            m_InfoMap.Clear();
            m_TextInfoMap.Clear();
        }

        static public void ReadTextXml(bool reload = false)
        {
            if (reload == false)
            {
                // A non-empty text map is kept unless reload is requested.
                if (m_TextInfoMap.Count > 0) return;
            }
            else
            {
                m_TextInfoMap.Clear();
            }
            System.Xml.XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("LStore_ST");
            if (xmlDoc == null) return ;
            System.Xml.XmlNodeList Root = xmlDoc.SelectNodes("root/LStore_ST");

            foreach (System.Xml.XmlNode entry in Root)
            {
                int i = 0;

                EventLStoreTextInfo textInfo = new EventLStoreTextInfo();

                textInfo.m_LStore_No = System.Convert.ToInt32(entry.ChildNodes[i].InnerText); i++;
                textInfo.m_LStore_Name = entry.ChildNodes[i].InnerText; i++;
                textInfo.m_LStore_Desc = entry.ChildNodes[i].InnerText; i++;

                // Add throws on a repeated store number, which stops the rest of the text load.
                m_TextInfoMap.Add(textInfo.m_LStore_No, textInfo);
            }
        }

        static public void ReadXml()
        {
            if (m_InfoMap.Count > 0)
                return;

            XmlDocument xmlDoc = new XmlDocument();
            TextAsset textAsset;
            if (BundleDownLoader.isUseBundle == false)
            {
                textAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/Event_LStore.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                var xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");

                // The bundle's asset is named as the local path branch's file, without its extension.
                textAsset = xmlBundle.Load("Event_LStore", typeof(TextAsset)) as TextAsset;
            }
            System.IO.StringReader sr = new System.IO.StringReader(textAsset.ToString());
            string strXml = sr.ReadToEnd();

            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strXml);
            XmlNodeList Root = xmlDoc.SelectNodes("root/Event_LStore");

            foreach (XmlNode entry in Root)
            {
                int i = 0;
                
                EventLStore info = new EventLStore();

                info.m_LStore_No = System.Convert.ToInt32(entry.ChildNodes[i].InnerText); i++;
                // ToSingle parses with the current culture's number format.
                info.m_LStore_Start_Time = System.Convert.ToSingle(entry.ChildNodes[i].InnerText); i++;
                info.m_LStore_End_Time = System.Convert.ToSingle(entry.ChildNodes[i].InnerText); i++;
                info.m_Sell_Item_ID = entry.ChildNodes[i].InnerText; i++;

                info.m_D60_Item_ID = entry.ChildNodes[i].InnerText; i++;
                info.m_ArrD60_Item_ID = new int[30];
                // Split always returns at least one element, so the array is always replaced;
                // "5;8;13" gives [5, 8, 13].
                string[] strD60 = info.m_D60_Item_ID.Split(';');
                if (strD60.Length > 0)
                {
                    info.m_ArrD60_Item_ID = new int[strD60.Length];
                    for (int j = 0; j < strD60.Length; ++j)
                    {
                        // Any piece that is not an integer, including an empty one from a trailing
                        // semicolon, makes ToInt32 throw.
                        info.m_ArrD60_Item_ID[j] = Convert.ToInt32(strD60[j]);
                    }
                }

                // The D30 and D10 columns are parsed the same way as D60.
                info.m_D30_Item_ID = entry.ChildNodes[i].InnerText; i++;
                string[] strD30 = info.m_D30_Item_ID.Split(';');
                if (strD30.Length > 0)
                {
                    info.m_ArrD30_Item_ID = new int[strD30.Length];
                    for (int j = 0; j < strD30.Length; ++j)
                    {
                        info.m_ArrD30_Item_ID[j] = Convert.ToInt32(strD30[j]);
                    }
                }

                info.m_D10_Item_ID = entry.ChildNodes[i].InnerText; i++;
                string[] strD10 = info.m_D10_Item_ID.Split(';');
                if (strD10.Length > 0)
                {
                    info.m_ArrD10_Item_ID = new int[strD10.Length];
                    for (int j = 0; j < strD10.Length; ++j)
                    {
                        info.m_ArrD10_Item_ID[j] = Convert.ToInt32(strD10[j]);
                    }
                }
                info.m_D_Item_Count = System.Convert.ToByte(entry.ChildNodes[i].InnerText); i++;
                info.m_D_Item_Icon = System.Convert.ToByte(entry.ChildNodes[i].InnerText); i++;
                // Parsed as an unsigned 64-bit value, so a negative cost throws.
                info.m_D_Cost = System.Convert.ToUInt64(entry.ChildNodes[i].InnerText); i++;
                info.m_LStor_Name = entry.ChildNodes[i].InnerText; i++;
                info.m_LStor_DESC = entry.ChildNodes[i].InnerText; i++;
                // A repeated store number makes Add throw and ends the load.
                m_InfoMap.Add(info.m_LStore_No, info);

            }
               
        }
        static public EventLStoreTextInfo GetEventLStoreText(int id)
        { 
            // Text is loaded only while the map is empty; after that, later reloads happen only
            // through ReadTextXml with reload true.
            if(m_TextInfoMap.Count == 0)
            {
                ReadTextXml();
            }
            // An unknown store number returns null instead of throwing.
            if (!m_TextInfoMap.ContainsKey(id))
                return null;
            return m_TextInfoMap[id]; 
        }
    }
}

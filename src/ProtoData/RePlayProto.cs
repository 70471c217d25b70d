/*
 * Loads scene replay entries from SceneReview.xml, with descriptions taken from the localized
 * SceneReview_ST table. Both tables are loaded lazily: RePlayCount and GetRePlayInfo call ReadXml,
 * which loads the text first and then builds replay entries that take their description from it.
 * ReadTextXml(true) rebuilds the text map and refreshes descriptions on entries already cached.
 * Clear empties both maps so the next access reloads them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ZenriMex;
using UnityEngine;

namespace ProtoData
{
    public static class RePlayProto
    {
        public class RePlayInfo
        {
            /// <summary>
            /// Key of m_InfoMap, taken from the first column of each SceneReview row.
            /// </summary>
            public int m_ID;
            public int m_Chapter;
            /// <summary>
            /// Filled from the localized text table, never from SceneReview.xml itself.
            /// </summary>
            public string m_Desc;
            public string m_Prefab;
            public byte m_TownNo;
        }

        public class RePlayText
        {
            public int m_ID;
            public string m_Desc;
        }

        /// <summary>
        /// Replay cache keyed by ID; empty means not yet loaded.
        /// </summary>
        private static Dictionary<int, RePlayInfo> m_InfoMap = new Dictionary<int, RePlayInfo>();
        /// <summary>
        /// Localized descriptions keyed by the same IDs as m_InfoMap.
        /// </summary>
        private static Dictionary<int, RePlayText> m_txtMap = new Dictionary<int, RePlayText>();

        public static void Clear()
        {
            m_InfoMap.Clear();
            m_txtMap.Clear();
        }

        public static int RePlayCount
        {
            get
            {
                // The count is the number of SceneReview rows, so this property also triggers the
                // first load.
                ReadXml();
                return m_InfoMap.Count;
            }
        }

        private static void ReadXml()
        {
            if (m_InfoMap.Count > 0)
                return;
            // Text is loaded only when replay entries are being built. With reload false, an
            // already filled text map is kept.
            ReadTextXml(false);

            XmlDocument xmlDoc = new XmlDocument();
            //컷신 정보 
            TextAsset txt = null;

            if(!BundleDownLoader.isUseBundle)
                txt = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/SceneReview.xml", typeof(TextAsset)) as TextAsset;

            else
            {
                var bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                txt = bundle.Load("SceneReview", typeof(TextAsset)) as TextAsset;
            }

            StringReader strReader = new StringReader(txt.ToString());
            string strXml = strReader.ReadToEnd();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strXml);
            XmlNodeList nList = xmlDoc.SelectNodes("root/SceneReview");
            foreach (XmlNode node in nList)
            {
                int i = 0;

                RePlayInfo info = new RePlayInfo();
                // Positional columns: ID, chapter, a description column that is skipped, prefab,
                // town number.
                info.m_ID = Convert.ToInt32(node.ChildNodes[i].InnerText);      ++i;
                info.m_Chapter = Convert.ToInt32(node.ChildNodes[i].InnerText); ++i;
                // The third column's own text is ignored. The description comes from the text map,
                // or the literal "None Text" when the ID has no localized entry; the ++i still
                // steps past that column.
                info.m_Desc = (m_txtMap.ContainsKey(info.m_ID)? m_txtMap[info.m_ID].m_Desc : "None Text"); ++i;
                info.m_Prefab = node.ChildNodes[i].InnerText;                   ++i;
                // Convert.ToByte throws OverflowException if the town number is above 255.
                info.m_TownNo = Convert.ToByte(node.ChildNodes[i].InnerText);   ++i;

                m_InfoMap.Add(info.m_ID, info);
            }
        }

        public static void ReadTextXml(bool reload = false)
        {
            if (!reload)
            {
                if (m_txtMap.Count > 0)
                    return;
            }
            else
            {
                m_txtMap.Clear();
            }


            XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("SceneReview_ST");
            if (xmlDoc == null) return;

            XmlNodeList nodeList = xmlDoc.SelectNodes("root/SceneReview_ST");

            foreach (XmlNode node in nodeList)
            {
                int i = 0;
                RePlayText info = new RePlayText();

                info.m_ID = Convert.ToInt32(node.ChildNodes[i].InnerText);                      ++i;
                info.m_Desc = node.ChildNodes[i].InnerText;                                     ++i;

                // On a reload with replays already cached, each cached entry gets the new
                // description. The first load skips this step because ReadXml copies the text
                // itself.
                if (reload && m_InfoMap.Count > 0)
                {
                    if (m_InfoMap.ContainsKey(info.m_ID))
                    {
                        m_InfoMap[info.m_ID].m_Desc = info.m_Desc;
                    }
                }

                // Add throws on a duplicate ID, so each ID may appear only once in the text table.
                m_txtMap.Add(info.m_ID, info);
            }
        }

        //데이타 가져오기
        public static RePlayInfo GetRePlayInfo(int idx)
        {
            // Triggers the lazy load; returns null when the ID is not in SceneReview.xml.
            ReadXml();

            RePlayInfo info = null;

            if (m_InfoMap.TryGetValue(idx, out info))
            {
                return info;
            }
            return null;
        }
    }
}

/*
 * Loads item set definitions from Set_Item.xml and caches, for each set ID, a map from a required
 * piece count to the effect IDs it grants. Set names come from the localized Set_Item_ST table,
 * which ReadXml loads before building the sets. Every public query calls ReadXml first, and
 * ReadXml reads the file only while m_InfoMap is empty. GetSetEffectIDList gathers the effects
 * reached for a given count, and GetSetItemList returns every count together with its effect list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using UnityEngine;


namespace ProtoData
{
    //세트정보
    public class SetItemInfo
    {
        public int m_ID;

        public string m_Name;

        /// <summary>
        /// Key is a piece count from the set's count list. The value is the effect IDs read from
        /// the two columns that follow that count, so each count normally holds two IDs.
        /// </summary>
        public Dictionary<int, List<int>> m_SetEffectMap = new Dictionary<int, List<int>>();
    }

    public class SetItemInfoTxt
    {
        public int m_ID;

        public string m_Name;
    }

    public static class SetItemProto
    {
        /// <summary>
        /// Public and mutable, so outside code can change the cached sets directly.
        /// </summary>
        public static Dictionary<int, SetItemInfo> m_InfoMap = new Dictionary<int, SetItemInfo>();

        private static Dictionary<int, SetItemInfoTxt> m_TextInfoMap = new Dictionary<int, SetItemInfoTxt>();

        //세트아이템의 갯수에 따른 추가효과리스트를 가지고 온다.
        //count 보다 적을 경우에만 리턴된다.
        public static void GetSetEffectIDList(int setID, int setCount, ref List<int> effectIDList)
        {
            ReadXml();
            // The new instance is discarded, because TryGetValue always overwrites the out
            // variable, with null on a miss.
            SetItemInfo info = new SetItemInfo();
            if (m_InfoMap.TryGetValue(setID, out info))
            {
                foreach (var item in info.m_SetEffectMap)
                {
                    if (item.Key <= setCount)
                    {
                        effectIDList.AddRange(item.Value);
                    }
                }
            }
        }

        public static void GetSetItemList(int setID, out int[] setCount, out List<int>[] setEffectsIDs)
        {
            ReadXml();
            setCount = null;
            setEffectsIDs = null;

            SetItemInfo info = new SetItemInfo();

            if (m_InfoMap.TryGetValue(setID, out info))
            {
                // Keys and Values of one dictionary enumerate in the same order, so setCount[i]
                // pairs with setEffectsIDs[i]. Both stay null when the set is unknown.
                setCount = info.m_SetEffectMap.Keys.ToArray();
                // The array holds the cached lists themselves, not copies, so changing them
                // changes the cache.
                setEffectsIDs = info.m_SetEffectMap.Values.ToArray();
            }
        }

        //세트이름을 가지고 온다.
        public static string GetSetEffectsName(int setID)
        {
            ReadXml();
            SetItemInfo info = new SetItemInfo();

            if (m_InfoMap.TryGetValue(setID, out info))
            {
                return info.m_Name;
            }
            // An unknown set ID gives an empty string. A known set with no localized name returns
            // "None Text".
            return string.Empty;
        }

        private static void ConverToList(string str, List<int> list)
        {
            // Unlike the quest version, this one does not catch exceptions: a non-numeric token
            // makes Convert.ToInt32 throw out of ReadXml.
            string[] strList = str.Split(';');
            for (int i = 0, cnt = strList.Length; i < cnt; ++i)
            {
                if (strList[i] != string.Empty)
                    list.Add(Convert.ToInt32(strList[i]));
            }
        }

        /// <summary>
        /// Only rebuilds the text map. Names already stored on cached SetItemInfo objects are not
        /// updated by a reload.
        /// </summary>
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

            XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("Set_Item_ST");
            if (xmlDoc == null) return;

            XmlNodeList nodeList = xmlDoc.SelectNodes("root/Set_Item");

            foreach (XmlNode node in nodeList)
            {
                int i = 0;
                SetItemInfoTxt info = new SetItemInfoTxt();

                info.m_ID = Convert.ToInt32(node.ChildNodes[i].InnerText);                      ++i;
                info.m_Name = node.ChildNodes[i].InnerText;                                     ++i;

                // Duplicate IDs in the text table make Add throw.
                m_TextInfoMap.Add(info.m_ID, info);
            }
        }

        //XmlFile 읽기
        private static void ReadXml()
        {
            // Runs first so that names can be resolved from the text map when the sets are built.
            ReadTextXml();
            if (m_InfoMap.Count > 0)
                return;

            XmlDocument xmlDoc = new XmlDocument();
            TextAsset txt = null;

            if(!BundleDownLoader.isUseBundle)
                txt = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/Set_Item.xml", typeof(TextAsset)) as TextAsset;

            else
            {
                var bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                txt = bundle.Load("Set_Item", typeof(TextAsset)) as TextAsset;
            }

            StringReader strReader = new StringReader(txt.ToString());
            string strXml = strReader.ReadToEnd();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strXml);
            XmlNodeList nList = xmlDoc.SelectNodes("root/Set_Item");
            // One list is reused for every row and cleared each time, so a row never sees the
            // previous row's counts.
            List<int> eIDs = new List<int>();
            foreach (XmlNode node in nList)
            {
                int i = 0;

                SetItemInfo info = new SetItemInfo();
                info.m_ID = Convert.ToInt32(node.ChildNodes[i].InnerText);      ++i;
                // The name column in Set_Item.xml is skipped; the localized name or "None Text" is
                // used instead.
                info.m_Name = (m_TextInfoMap.ContainsKey(info.m_ID)? m_TextInfoMap[info.m_ID].m_Name : "None Text");        ++i;
                // This column lists piece counts separated by ';'. It also decides how many
                // columns follow: two per count.
                string eID = node.ChildNodes[i].InnerText;                      ++i;
                eIDs.Clear();
                ConverToList(eID, eIDs);
                // Worked case: "2;4" makes count 2 take the next two columns and count 4 the two
                // after that, four columns in all. A repeated count appends to the same list.
                foreach (int e in eIDs)
                {
                    if (!info.m_SetEffectMap.ContainsKey(e))
                    {
                        info.m_SetEffectMap.Add(e, new List<int>());
                    }
                    int ttt = System.Convert.ToInt32(node.ChildNodes[i].InnerText);     ++i;
                    int fff = System.Convert.ToInt32(node.ChildNodes[i].InnerText);     ++i;
                    info.m_SetEffectMap[e].Add(ttt);
                    info.m_SetEffectMap[e].Add(fff);
                }

                m_InfoMap.Add(info.m_ID, info);
            }
        }
    }
}

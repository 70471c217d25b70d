/*
 * Checks a proposed nickname against banned entries read from the BanNickName XML asset and masks
 * every hit. The entries are a shared static list: ReadXml loads it on the first check, and it
 * reloads after Clear empties it. Comparison drops spaces and upper-cases both sides, and the
 * masked result replaces the caller's string through ref.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ProtoData
{
    public static class BanNickNameProto
    {
        /// <summary>
        /// Upper-cased banned entries. An empty list is what makes ReadXml load the file again.
        /// </summary>
        static List<string> m_InfoMap = new List<string>();

        public static void Clear()
        {
            m_InfoMap.Clear();
        }

        public static void ReadXml()
        {
            if (m_InfoMap.Count > 0)
                return;

            XmlDocument doc = new XmlDocument();

            TextAsset tex = null;
            if(!BundleDownLoader.isUseBundle)
                tex = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/BanNickName.xml", typeof(TextAsset)) as TextAsset;
            else
            {
                AssetBundle xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                tex = xmlBundle.Load("BanNickName", typeof(TextAsset)) as TextAsset;
            }

            StringReader sr = new StringReader(tex.ToString());
            string html = sr.ReadToEnd();

            doc.XmlResolver = null;
            doc.LoadXml(html);
            
            XmlNodeList idxNodes = doc.SelectNodes("root/BanWord");
            
            foreach (XmlNode node in idxNodes)
            {
                int index = 0;

                // Takes the text of the first child of each BanWord element; any other children
                // are ignored.
                string banWord = node.ChildNodes[index].InnerText;
                index++;    
                banWord = banWord.ToUpper();

                m_InfoMap.Add(banWord);
                
            }
        }


        /// <summary>
        /// Returns whether any entry matched. Space positions are recorded first so they can be
        /// reinserted after matching on the space-free text. For each hit, all occurrences are
        /// replaced by equal-length filler produced from byte 42 through Encoding.Default. For
        /// example, "x yz" with entry "YZ" gives origin "XYZ", then "X" plus two fillers, then a
        /// space back at index 1. origin is rebuilt from the new chat, so later entries see text
        /// that is already masked.
        /// </summary>
        public static bool IsBanNickName(ref string chat)
        {
            ReadXml();

            bool bRet = false;

            string origin = System.Text.RegularExpressions.Regex.Replace(chat, " ", string.Empty);
            origin = origin.ToUpper();
            char[] chatArr = chat.ToCharArray();

            List<int> spaceList = new List<int>();

            int spaceIndex = 0;
            for (spaceIndex = 0; spaceIndex < chatArr.Length; spaceIndex++)
            {
                if (chatArr[spaceIndex] == ' ')
                    spaceList.Add(spaceIndex);
            }

            foreach (string str in m_InfoMap)
            {
                if (origin.Contains(str))
                {
                    bRet = true;

                    byte[] sendMsg = new byte[str.Length];
                    for (spaceIndex = 0; spaceIndex < str.Length; spaceIndex++)
                    {
                        sendMsg[spaceIndex] = 42;
                    }
                    string splits = System.Text.RegularExpressions.Regex.Replace(origin, System.Text.RegularExpressions.Regex.Escape(str), System.Text.Encoding.Default.GetString(sendMsg));

                    StringBuilder sb = new StringBuilder(splits);
                    foreach (int nSpace in spaceList)
                    {
                        sb.Insert(nSpace, ' ');
                    }

                    chat = sb.ToString();

                    origin = System.Text.RegularExpressions.Regex.Replace(chat, " ", string.Empty);
                    origin = origin.ToUpper();
                }
            }

            return bRet;
        }
    }

} //end namespace

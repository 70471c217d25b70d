/*
 * Holds banned words loaded once from the BanChat XML asset and masks any of them found in a chat
 * string. IsBanChat calls ReadXml first, which fills the shared static list only while it is
 * empty; Clear empties the list, so the next check reloads it. Matching ignores spaces and letter
 * case, and the caller's string is rewritten in place through the ref parameter.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ProtoData
{
    public static class BanChatProto
    {
        /// <summary>
        /// Banned words, stored upper-cased so that they match the upper-cased, space-stripped text
        /// built in IsBanChat.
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
                tex = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/BanChat.xml", typeof(TextAsset)) as TextAsset;
            else
            {
                AssetBundle xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                tex = xmlBundle.Load("BanChat", typeof(TextAsset)) as TextAsset;
            }

            StringReader sr = new StringReader(tex.ToString());
            string html = sr.ReadToEnd();
            
            doc.XmlResolver = null;
            doc.LoadXml(html);
            
            XmlNodeList idxNodes = doc.SelectNodes("root/BanWord");
            
            foreach (XmlNode node in idxNodes)
            {
                int index = 0;

                // Only the first child of each BanWord element is read, and its text is
                // upper-cased before it is stored.
                string banWord = node.ChildNodes[index].InnerText;
                index++;    
                banWord = banWord.ToUpper();

                m_InfoMap.Add(banWord);
                
            }
        }


        /// <summary>
        /// Returns true if any banned word occurs, and leaves chat untouched if none does. For each
        /// hit, every occurrence in the space-free text becomes a same-length run of the filler
        /// character made from byte 42. The recorded spaces are then reinserted in ascending order,
        /// which puts each one back at its original index. For example, "a bc" with ban word "AB"
        /// gives origin "ABC", then two fillers plus "C", then a space at index 1. The rewritten
        /// chat is upper case, and later words are tested against it.
        /// </summary>
        public static bool IsBanChat(ref string chat)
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

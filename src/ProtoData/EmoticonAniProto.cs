/*
 * Maps emoticon codes to animation names, loaded once from the EmoticonAni XML asset. GetAniName
 * triggers the load and returns an empty string for an unknown code.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

using ZenriMex;

namespace ProtoData
{
    static public class EmoticonAniProto
    {
        /// <summary>
        /// Emoticon code mapped to animation name.
        /// </summary>
        static Dictionary<string, string> m_StrMap = new Dictionary<string, string>();

        static public void Clear()
        {
            m_StrMap.Clear();
        }

        static public string GetAniName(string code)
        {
            ReadXml();
            string result;
            if (m_StrMap.TryGetValue(code, out result))
            {
                return result;
            }
            else
            {
                return string.Empty;
            }
        }

        static void ReadXml()
        {
            // Only an empty map triggers parsing, so an asset with no rows is reread on every
            // lookup.
            if (m_StrMap.Count > 0)
                return;

            XmlDocument xmlDoc = new XmlDocument();
            TextAsset textAsset;
            if (BundleDownLoader.isUseBundle == false)
            {
                textAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/EmoticonAni.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                var xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");

                textAsset = xmlBundle.Load("EmoticonAni", typeof(TextAsset)) as TextAsset;
            }
            System.IO.StringReader sr = new System.IO.StringReader(textAsset.ToString());
            string strXml = sr.ReadToEnd();

            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strXml);
            XmlNodeList Root = xmlDoc.SelectNodes("root/EmoticonAni");

            foreach (XmlNode entry in Root)
            {
                int i = 0;
                // Codes are read by child position; a repeated code makes Add throw and stops the
                // load.
                string Code = entry.ChildNodes[i].InnerText; i++;
                string AniName = entry.ChildNodes[i].InnerText; i++;
                // Advances past a third column that is not read.
                ++i;
                m_StrMap.Add(Code, AniName);

            }
        }
    }
}

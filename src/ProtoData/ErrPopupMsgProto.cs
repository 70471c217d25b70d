/*
 * Holds error popup messages keyed by numeric error code. GetPopupMsg answers from text loaded
 * lazily out of the localized ErrPopupMsg_ST document and returns null for a code with no message.
 * A second map can be filled from the ErrPopupMsg XML asset by ReadXml. Clear empties both maps.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

using ZenriMex;

namespace ProtoData
{
    static public class ErrPopupMsgProto
    {
        /// <summary>
        /// Filled only by ReadXml from the ErrPopupMsg asset.
        /// </summary>
        static Dictionary<int, string> m_MsgMap = new Dictionary<int, string>();


        /// <summary>
        /// Filled by ReadTextXml from the localized document; this is the map GetPopupMsg reads.
        /// </summary>
        static Dictionary<int, string> m_MsgTextLocal = new Dictionary<int, string>();

        static public void Clear()
        {
            m_MsgMap.Clear();
            m_MsgTextLocal.Clear();
        }

        static public void ReadTextXml(bool reload = false)
        {
            // Without reload, existing text is kept. With reload, it is cleared and read again,
            // for example after the localized document changes.
            if (reload == false)
            {
                if (m_MsgTextLocal.Count > 0) return;
            }
            else
            {
                m_MsgTextLocal.Clear();
            }

            System.Xml.XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("ErrPopupMsg_ST");
            // A missing document leaves the map empty, so the next GetPopupMsg call tries again.
            if (xmlDoc == null) return;
            System.Xml.XmlNodeList Root = xmlDoc.SelectNodes("root/ErrPopupMsg");

            foreach (System.Xml.XmlNode entry in Root)
            {
                int i = 0;
                int error = System.Convert.ToInt32(entry.ChildNodes[i].InnerText); i++;
                string Msg = entry.ChildNodes[i].InnerText; i++;
                // Add throws on a repeated error code, which stops the remaining rows from
                // loading.
                m_MsgTextLocal.Add(error, Msg);
            }
        }

        static public string GetPopupMsg(int ErrCode)
        {
            ReadTextXml();

            string result;
            if (m_MsgTextLocal.TryGetValue(ErrCode, out result))
            {
                return result;
            }
            else
            {
                return null;
            }
        }
        static void ReadXml()
        {
            // Both maps use the same row shape: error code first, message second.
            if (m_MsgMap.Count > 0)
                return;

            XmlDocument xmlDoc = new XmlDocument();
            TextAsset textAsset;
            if (BundleDownLoader.isUseBundle == false)
            {
                textAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/ErrPopupMsg.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                var xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");

                textAsset = xmlBundle.Load("ErrPopupMsg", typeof(TextAsset)) as TextAsset;
            }
            System.IO.StringReader sr = new System.IO.StringReader(textAsset.ToString());
            string strXml = sr.ReadToEnd();

            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strXml);
            XmlNodeList Root = xmlDoc.SelectNodes("root/ErrPopupMsg");

            foreach(XmlNode entry in Root)
            {
                int i = 0;
                int error = System.Convert.ToInt32(entry.ChildNodes[i].InnerText);i++;
                string Msg = entry.ChildNodes[i].InnerText;i++;
                m_MsgMap.Add(error, Msg);
            }
        }
    }
}

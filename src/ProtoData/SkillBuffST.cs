/*
 * Loads localized skill buff descriptions from the SKILLBF_ST table into a map keyed by buff ID.
 * GetBuffDesc triggers the load on first use and returns an empty string for unknown IDs.
 * ReadTextXml(true) clears the map and reads it again, and Clear empties it so the next lookup
 * reloads it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZenriMex;

namespace ProtoData
{
    public class SkillBuffSTInfo
    {
        public int m_ID = 0;
        public string m_Desc;
    }

    public static class SkillBuffSTProto
    {
        static Dictionary<int, SkillBuffSTInfo> m_InfoMap = new Dictionary<int, SkillBuffSTInfo>();

        public static void Clear()
        {
            m_InfoMap.Clear();
        }

        public static void ReadTextXml(bool reload = false)
        {
            if (!reload)
            {
                if (m_InfoMap.Count > 0)
                    return;
            }
            else
            {
                m_InfoMap.Clear();
            }

            XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("SKILLBF_ST");
            // With no document, the map stays empty, so every later GetBuffDesc call tries the
            // load again.
            if (xmlDoc == null) return;

            XmlNodeList nList = xmlDoc.SelectNodes("root/SKILLBF_ST");
            foreach (XmlNode node in nList)
            {
                SkillBuffSTInfo info = new SkillBuffSTInfo();
                int i = 0;
                // Columns are read by position: ID first, description second.
                info.m_ID = Convert.ToInt32(node.ChildNodes[i].InnerText);              ++i;
                info.m_Desc = node.ChildNodes[i].InnerText;                             ++i;

                // A repeated ID throws ArgumentException and stops the load.
                m_InfoMap.Add(info.m_ID, info);
            }
        }

        public static string GetBuffDesc(int id)
        {
            ReadTextXml();

            SkillBuffSTInfo info = null;

            if (m_InfoMap.TryGetValue(id, out info))
                return info.m_Desc;
            return string.Empty;
        }
    }

}

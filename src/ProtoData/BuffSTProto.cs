/*
 * Caches localized buff text rows from the BFDesc_ST document and looks up a row's description,
 * icon or check flag by buff type and option. Each getter loads the list lazily through
 * ReadTextXml. It then takes the first row whose type and option both match.
 */
using System;
using System.Collections.Generic;

using ZenriMex;

namespace ProtoData
{
    public class BuffSTInfo
    {
        public eBuffType m_Type;
        public eBuffOptionID m_Option;
        public string m_Desc;
        public string m_Icon;
        public bool m_Check;
    }
    /// <summary>
    /// Rows are kept in file order in a list, so each lookup is a linear scan and duplicate pairs
    /// resolve to the earliest row.
    /// </summary>
    static public class BuffSTProto
    {
        static List<BuffSTInfo> m_InfoList = new List<BuffSTInfo>();

        static public void Clear()
        {
            m_InfoList.Clear();
        }

        /// <summary>
        /// With reload false, a non-empty list is kept. With reload true, the list is cleared and
        /// rebuilt from the current localized document.
        /// </summary>
        static public void ReadTextXml(bool reload = false)
        {
            if (reload == false)
            {
                if (m_InfoList.Count > 0) return;
            }
            else
            {
                m_InfoList.Clear();
            }

            System.Xml.XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("BFDesc_ST");
            // A missing document leaves the list empty, so every later getter call tries the load
            // again.
            if (xmlDoc == null) return;
            System.Xml.XmlNodeList Root = xmlDoc.SelectNodes("root/BFDesc");

            foreach (System.Xml.XmlNode entry in Root)
            {
                BuffSTInfo info = new BuffSTInfo();
                int i = 0;

                // ToByte throws on values above 255 or on non-numeric text, which aborts the rest
                // of the load.
                info.m_Type = (eBuffType)System.Convert.ToByte(entry.ChildNodes[i].InnerText); i++;
                info.m_Option = (eBuffOptionID)System.Convert.ToByte(entry.ChildNodes[i].InnerText); i++;
                info.m_Desc = entry.ChildNodes[i].InnerText; i++;
                info.m_Icon = entry.ChildNodes[i].InnerText; i++;
                // The flag is true when the column holds 0 and false for any other value.
                info.m_Check = (System.Convert.ToByte(entry.ChildNodes[i].InnerText) == 0) ? true : false; i++;
                m_InfoList.Add(info);
            }

        }

        static public string GetBuffDesc(eBuffType type, eBuffOptionID optionID)
        {
            ReadTextXml();
            BuffSTInfo info = m_InfoList.Find(x => x.m_Type == type && x.m_Option == optionID);
            if (info == null) return string.Empty;
            return info.m_Desc;
        }
        static public string GetBuffIcon(eBuffType type, eBuffOptionID optionID)
        {
            ReadTextXml();
            BuffSTInfo info = m_InfoList.Find(x => x.m_Type == type && x.m_Option == optionID);
            if (info == null) return string.Empty;
            return info.m_Icon;
        }
        /// <summary>
        /// An unmatched type and option pair returns false, the same as a row whose flag is false.
        /// </summary>
        static public bool GetBuffCheck(eBuffType type, eBuffOptionID optionID)
        {
            ReadTextXml();
            BuffSTInfo info = m_InfoList.Find(x => x.m_Type == type && x.m_Option == optionID);
            if (info == null) return false;
            return info.m_Check;
        }
    }
}

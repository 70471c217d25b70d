/*
 * Loads the MultiDG schedule table into a static map keyed by a 1-based row index, taking names
 * and descriptions from the localized MultiDG_ST text table, and answers which dungeons are listed
 * for the current day. ReadXml runs SetWeek on every call, so the current day number follows
 * server time even after the tables are cached. It then loads the text map before the info map,
 * because info rows copy their name and description from it. ReadTextXml with reload set rebuilds
 * the text map and pushes the new strings into rows already loaded.
 */
namespace ProtoData
{
    #region MultiDungeonProto
    using System.Collections.Generic;
    using System.Xml;
    using UnityEngine;

    /// <summary>
    /// 멀티 던전 프로토
    /// </summary>
    public static class MultiDungeonProto
    {
        #region Data

        /// <summary>
        /// Holds 0 for Sunday through 6 for Saturday, set from server time by SetWeek. Rows whose
        /// m_WeekNo equals it are the ones returned as the current entries.
        /// </summary>
        static int m_nowWeekNo = 0;

        // 관리맵
        static private Dictionary<int, MultiDungeonInfo> m_InfoMap = new Dictionary<int, MultiDungeonInfo>();

        // 텍스트 관리맵
        static private Dictionary<int, MultiDungeonTxt> m_TextInfoMap = new Dictionary<int, MultiDungeonTxt>();
        #endregion 

        #region Method
        // 클리어
        static public void Clear()
        {
            // Clearing both maps makes the next ReadXml reload the text first, then the info rows.
            m_InfoMap.Clear();
            m_TextInfoMap.Clear();
        }

        static public Dictionary<int, MultiDungeonInfo> MultiDGMaps
        {
            get
            {
                // This calls ReadXml only while the map is empty, so reading the property does not
                // refresh m_nowWeekNo once data is loaded.
                if (m_InfoMap.Count <= 0)
                    ReadXml();
                return m_InfoMap;
            }
        }

        /// <summary>
        /// Searches the current day's entries for the act number. With bsingle set, only a type 1
        /// entry is accepted and the search continues past other matches. Returns null when nothing
        /// is listed today or nothing matches.
        /// </summary>
        static public MultiDungeonInfo GetWeekMultiDGInfo( int actID,bool bsingle = false)
        {
            ReadXml();

            MultiDungeonInfo[] infos = GetWeekMultiDGsInfo();
            if (null == infos)
            {
                return null;
            }

            for (byte i = 0; i < infos.Length; i++)
            {
                if (infos[i].m_ActNo == actID)
                {
                    if (bsingle)
                    {
                        if (infos[i].m_Type == 1)
                            return infos[i];
                    }
                    else
                        return infos[i];
                }
            }
            
            return null;
        }

        static public MultiDungeonInfo GetMultiDGInfo(int id)
        {
            ReadXml();

            MultiDungeonInfo ActInfo = null;
            if (m_InfoMap.TryGetValue(id, out ActInfo))
            {
                return ActInfo;
            }

            return null;
        }

        /// <summary>
        /// 금주 멀티 던전 정보 리스트
        /// </summary>
        static public MultiDungeonInfo[] GetWeekMultiDGsInfo()
        {
            ReadXml();

            List<MultiDungeonInfo> ActInfoList = null;

            foreach (var item in m_InfoMap)
            {
                // Keeps only the rows scheduled for the current day number.
                if (m_nowWeekNo == item.Value.m_WeekNo)
                {
                    if (null == ActInfoList)
                    {
                        ActInfoList = new List<MultiDungeonInfo>();
                    }
                    ActInfoList.Add(item.Value);
                }
            }

            // Returns null rather than an empty array when no row matches; otherwise the array
            // follows map enumeration order.
            if (null == ActInfoList)
            {
                return null;
            }

            return ActInfoList.ToArray();
        }

        static public MultiDungeonInfo[] GetMultiDGsInfo(int groupID)
        {
            return null;
        }

        private static void SetWeek()
        {
            System.DateTime DTnow = ZenriMex.ServerTime.Today;
         
            // Maps the weekday to the table's numbering, Monday 1 through Saturday 6 and Sunday 0,
            // which equals the DayOfWeek enum's own integer values.
            switch (DTnow.DayOfWeek)
            {
                case System.DayOfWeek.Monday:
                    m_nowWeekNo = 1;
                    break;
                case System.DayOfWeek.Tuesday:
                    m_nowWeekNo = 2;
                    break;
                case System.DayOfWeek.Wednesday:
                    m_nowWeekNo = 3;
                    break;
                case System.DayOfWeek.Thursday:
                    m_nowWeekNo = 4;
                    break;
                case System.DayOfWeek.Friday:
                    m_nowWeekNo = 5;
                    break;
                case System.DayOfWeek.Saturday:
                    m_nowWeekNo = 6;
                    break;            
                case System.DayOfWeek.Sunday:
                    m_nowWeekNo = 0;
                    break;
            }
        }

        // ReadXml
        static public void ReadTextXml(bool reload = false)
        {
            // Without reload, an already filled text map is kept; with reload, it is emptied and
            // read again.
            if (false == reload)
            {
                if (m_TextInfoMap.Count > 0)
                {
                    return;
                }
            }
            else
            {
                m_TextInfoMap.Clear();
            }

            XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("MultiDG_ST");

            // If the text document is unavailable, the text map stays empty, and ReadXml then
            // fills names and descriptions with "None Text".
            if (null == xmlDoc)
            {
                return;
            }

            XmlNodeList nodeList = xmlDoc.SelectNodes("root/MultiDG_ST");
            foreach (XmlNode node in nodeList)
            {
                int Count = 0;
                MultiDungeonTxt Info = new MultiDungeonTxt();

                // Children are read by position: ID, name, description.
                Info.m_ID = System.Convert.ToInt32(node.ChildNodes[Count].InnerText); Count++;
                Info.m_Name = node.ChildNodes[Count].InnerText; Count++;
                Info.m_Desc = node.ChildNodes[Count].InnerText; Count++;


                //초기화 이후 재 호출시 텍스트 정보에 환경 설정에서 바꾼 값을 넣어줌
                if (reload && m_InfoMap.Count > 0)
                {
                    // Rows are matched by act number, not by map key, so every row sharing that
                    // act receives the new strings.
                    foreach (var DGInfo in m_InfoMap.Values)
                    {
                        if (DGInfo.m_ActNo == Info.m_ID)
                        {
                            DGInfo.m_ActNM = Info.m_Name;
                            DGInfo.m_ActDesc = Info.m_Desc;
                        }
                    }
                }

                // Dictionary.Add throws if the text table repeats an ID.
                m_TextInfoMap.Add(Info.m_ID, Info);
            }
        }

        // ReadXml
        static public void ReadXml()
        {
            // Runs before the cache check, so the day number is refreshed on every ReadXml call.
            SetWeek();

            // The text map must be filled first, because the rows below copy their name and
            // description from it.
            ReadTextXml(false);

            if (m_InfoMap.Count > 0)
            {
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();

            TextAsset bytesXml;
            if (!BundleDownLoader.isUseBundle)
            {
                bytesXml = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/MultiDG.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                var xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");

                bytesXml = xmlBundle.Load("MultiDG", typeof(TextAsset)) as TextAsset;
            }

            System.IO.StringReader sr = new System.IO.StringReader(bytesXml.ToString());
            string strXMLText = sr.ReadToEnd();

            xmlDoc.XmlResolver = null;

		    xmlDoc.LoadXml(strXMLText);

            XmlNodeList nodeList = xmlDoc.SelectNodes("root/MultiDG");

            // m_ID is the row's 1-based position in the file, not a column value; the third
            // MultiDG element gets ID 3. GetMultiDGInfo(id) looks rows up by this position.
            // Because it only increases, the Add below never collides.
            int index = 1;

			foreach (XmlNode node in nodeList)
			{
                MultiDungeonInfo Info = new MultiDungeonInfo();
                int Count = 0;

                Info.m_ID = index;
                Info.m_WeekNo = System.Convert.ToInt32(node.ChildNodes[Count].InnerText); Count++;                      
                Info.m_Type = System.Convert.ToByte(node.ChildNodes[Count].InnerText); Count++;
                Info.m_ActNo = System.Convert.ToInt32(node.ChildNodes[Count].InnerText); Count++;

                // The name cell itself is skipped, only advancing Count. The name comes from the
                // text map by act number, or is "None Text" when the text map has no entry.
                Info.m_ActNM = (false == m_TextInfoMap.ContainsKey(Info.m_ActNo)) ? ("None Text") : (m_TextInfoMap[Info.m_ActNo].m_Name);
                Count++;
                Info.m_NeedMP = System.Convert.ToInt32(node.ChildNodes[Count].InnerText); Count++;
                Info.m_FPoint = System.Convert.ToInt32(node.ChildNodes[Count].InnerText); Count++;
                Info.m_Reward = System.Convert.ToInt32(node.ChildNodes[Count].InnerText); Count++;
                Info.m_ElementReinforceID = System.Convert.ToInt32(node.ChildNodes[Count].InnerText); Count++;

                // As with the name, the description cell is skipped and the text map supplies the
                // value.
                Info.m_ActDesc = (false == m_TextInfoMap.ContainsKey(Info.m_ActNo)) ? ("None Text") : (m_TextInfoMap[Info.m_ActNo].m_Desc);
                Count++;

                m_InfoMap.Add(Info.m_ID, Info);

                index++;
            }
        }
        #endregion
    }
    #endregion
}

/*
 * Loads per-act dungeon generation rows from the MultiDGGen XML table into a static map keyed by
 * act number, with each act's rows sorted by floor, and answers queries over them. Every public
 * query first calls ReadXml, which parses the table only while the map is empty, so Clear forces a
 * full reparse on the next query. Generate turns an act's rows into parallel dungeon and
 * generation ID lists plus a scene name. GetMonsterID draws a random monster for a floor and
 * object type from that row's semicolon-separated lists, and the other queries read the boss list,
 * mob strength or scene names. Dungeon ID 10 marks the boss maze: Generate writes it into the last
 * floor's entry, and GetBossMonsterID searches the table rows for it.
 */
namespace ProtoData
{
    #region MultiDGGenProto
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using UnityEngine;

    /// <summary>
    /// 멀티 던전 생성 프로토
    /// </summary>
    public static class MultiDGGenProto
    {
        #region Data
        // 관리맵
        static private Dictionary<short, List<MultiDGGenProtoInfo>> m_InfoMap = new Dictionary<short, List<MultiDGGenProtoInfo>>();
        #endregion

        #region Method
        // 클리어
        static public void Clear()
        {
            // Emptying the map makes the next query reload the whole table, because ReadXml only
            // checks whether the map has entries.
            m_InfoMap.Clear();
        }

        /// <summary>
        /// 미로 생성 정보
        /// </summary>
        static public bool Generate( short ActNo, out string SceanName,out List<byte> DungeonIDList, out List<byte> GenIDList )
        {
            // Loads the table on first use; once the map is filled, later calls return
            // immediately.
            ReadXml();

            // The outputs are reset first, so an unknown act leaves both lists null and the scene
            // name empty, with a false return.
            DungeonIDList = null;
            GenIDList     = null;
            SceanName     = string.Empty;

            List<MultiDGGenProtoInfo> InfoList;
            // Rows were sorted by floor at load time, so both lists come out in floor order, with
            // one entry per row of the act.
            if (m_InfoMap.TryGetValue(ActNo, out InfoList))
            {
                DungeonIDList = new List<byte>();
                GenIDList = new List<byte>();

                foreach (var Info in InfoList)
                {
                    DungeonIDList.Add(Info.m_DungeonID);
                    GenIDList.Add(Info.m_GenID);
                    // Each row overwrites the scene name, so the name returned is the one from the
                    // last row after sorting, which is the highest floor.
                    SceanName   = Info.m_SceanName;
                   
                }
                // 보스 미로로..
                if (DungeonIDList.Count > 0)
                {
                    // The last floor's dungeon ID is replaced with 10, the boss maze ID, whatever
                    // the table holds for it. Example: rows with dungeon IDs 3, 4 and 5 yield the
                    // list 3, 4, 10. Only this output list changes; the cached rows keep their
                    // table values.
                    DungeonIDList[DungeonIDList.Count - 1] = 10;
                    return true;
                }
                
            }

            // Reached when the act number has no rows in the table.
            return false;
        }

        /// <summary>
        /// 해당 레벨의 보스 몬스터 아이디를 가져온다.
        /// </summary>
        static public int GetBossMonsterID(int multiID)
        {
            ReadXml();

            List<MultiDGGenProtoInfo> InfoList = null;
            // The int ID is cast to short to match the map's key type.
            if (m_InfoMap.TryGetValue((short)multiID, out InfoList) && null != InfoList)
            {
                foreach (var Info in InfoList)
                {
                    // Only a row whose table dungeon ID is 10 supplies the boss, and the first ID
                    // in its boss list is returned. Because rows are visited in floor order, the
                    // lowest such floor wins.
                    if (Info.m_DungeonID == 10)
                    {
                        return Info.m_BossList[0];
                    }
                }
            }

            // 0 means the act is unknown or none of its rows has dungeon ID 10.
            return 0;
        }

        /// <summary>
        /// 몬스터 번호
        /// </summary>
        static public int GetMonsterID( ZenriMex.ZenriMexObjectType ObjType, int ActNm, byte Floor, System.Random RoomRandom )
        {
            ReadXml();

            // -1 is the "no monster" result. It is returned when the act is unknown, Floor exceeds
            // the row count, the object type has no case below, or the chosen list is empty.
            int MonsterID = -1;

            List<MultiDGGenProtoInfo> InfoList = null;
            // Floor is a 1-based position in the floor-sorted list, not a match on m_Floor. Floor
            // 2 picks the second row, whatever its m_Floor value.
            if ( m_InfoMap.TryGetValue((short)ActNm, out InfoList) && InfoList.Count >= Floor )  
            {
                MultiDGGenProtoInfo Info = InfoList[Floor - 1];

                switch (ObjType)
                {
                    // The three group types pool all three sublists of their group before drawing,
                    // so an ID listed in two sublists is twice as likely to be drawn. Example: 1_1
                    // = {101}, 1_2 = {102, 103} and 1_3 empty give a pool of three, each drawn
                    // with probability 1/3.
                    case ZenriMex.ZenriMexObjectType.Monster_Normal1:
                        List<int> AllList1 = new List<int>();
                        AllList1.AddRange(Info.m_MonList1_1);
                        AllList1.AddRange(Info.m_MonList1_2);
                        AllList1.AddRange(Info.m_MonList1_3);
                        MonsterID = RandomMonsterID(RoomRandom, AllList1);
                        break;
                    case ZenriMex.ZenriMexObjectType.Monster_Normal2:
                        List<int> AllList2 = new List<int>();
                        AllList2.AddRange(Info.m_MonList2_1);
                        AllList2.AddRange(Info.m_MonList2_2);
                        AllList2.AddRange(Info.m_MonList2_3);
                        MonsterID = RandomMonsterID(RoomRandom, AllList2);
                        break;
                    case ZenriMex.ZenriMexObjectType.Monster_Normal3:
                        List<int> AllList3 = new List<int>();
                        AllList3.AddRange(Info.m_MonList3_1);
                        AllList3.AddRange(Info.m_MonList3_2);
                        AllList3.AddRange(Info.m_MonList3_3);
                        MonsterID = RandomMonsterID(RoomRandom, AllList3);
                        break;
                    // The numbered sub-types draw from a single sublist only.
                    case ZenriMex.ZenriMexObjectType.Monster_Normal1_1:
                        MonsterID = RandomMonsterID( RoomRandom, Info.m_MonList1_1 );
                        break;
                    case ZenriMex.ZenriMexObjectType.Monster_Normal1_2:
                        MonsterID = RandomMonsterID(RoomRandom, Info.m_MonList1_2);
                        break;
                    case ZenriMex.ZenriMexObjectType.Monster_Normal1_3:
                        MonsterID = RandomMonsterID(RoomRandom, Info.m_MonList1_3);
                        break;
                    case ZenriMex.ZenriMexObjectType.Monster_Normal2_1:
                        MonsterID = RandomMonsterID(RoomRandom, Info.m_MonList2_1);
                        break;
                    case ZenriMex.ZenriMexObjectType.Monster_Normal2_2:
                        MonsterID = RandomMonsterID(RoomRandom, Info.m_MonList2_2);
                        break;
                    case ZenriMex.ZenriMexObjectType.Monster_Normal2_3:
                        MonsterID = RandomMonsterID(RoomRandom, Info.m_MonList2_3);
                        break;
                    case ZenriMex.ZenriMexObjectType.Monster_Normal3_1:
                        MonsterID = RandomMonsterID(RoomRandom, Info.m_MonList3_1);
                        break;
                    case ZenriMex.ZenriMexObjectType.Monster_Normal3_2:
                        MonsterID = RandomMonsterID(RoomRandom, Info.m_MonList3_2);
                        break;
                    case ZenriMex.ZenriMexObjectType.Monster_Normal3_3:
                        MonsterID = RandomMonsterID(RoomRandom, Info.m_MonList3_3);
                        break;
                    // Keep and boss monsters have their own lists. A row read without a keep
                    // column has an empty keep list, so this case yields -1.
                    case ZenriMex.ZenriMexObjectType.Monster_Keep:
                        MonsterID = RandomMonsterID(RoomRandom, Info.m_KeepList);
                        break;
                    case ZenriMex.ZenriMexObjectType.Monster_Boss:
                        MonsterID = RandomMonsterID(RoomRandom, Info.m_BossList);
                        break;
                }

            }

            return MonsterID;
        }

        /// <summary>
        /// 해당 리스트에서 랜덤으로 뽑기
        /// </summary>
        static int RandomMonsterID(System.Random RoomRandom, List<int> MonsterList)
        {
            ReadXml();

            int MonsterID = -1;

            if (MonsterList.Count > 0)
            {
                // Next(n) returns a value from 0 to n-1, so every entry is equally likely; for
                // Count 4 the index is 0 to 3. Using the caller's Random makes the pick repeat for
                // the same seed and the same sequence of calls.
                MonsterID = MonsterList[RoomRandom.Next(MonsterList.Count)];
            }

            return MonsterID;
        }

        /// <summary>
        /// 몬스터 아이디 리스트
        /// </summary>
        public static List<int> GetMonsterIDList(int ActNm)
        {
            List<int> IDList = new List<int>();

            ReadXml();

            List<MultiDGGenProtoInfo> InfoList = null;
            if (m_InfoMap.TryGetValue((short)ActNm, out InfoList))
            {
                foreach (var Info in InfoList)
                {
                    // Merges every monster list of every floor row of the act, covering the nine
                    // group lists plus the keep and boss lists.
                    IDList.AddRange(Info.m_MonList1_1);
                    IDList.AddRange(Info.m_MonList1_2);
                    IDList.AddRange(Info.m_MonList1_3);

                    IDList.AddRange(Info.m_MonList2_1);
                    IDList.AddRange(Info.m_MonList2_2);
                    IDList.AddRange(Info.m_MonList2_3);

                    IDList.AddRange(Info.m_MonList3_1);
                    IDList.AddRange(Info.m_MonList3_2);
                    IDList.AddRange(Info.m_MonList3_3);

                    IDList.AddRange(Info.m_KeepList);
                    IDList.AddRange(Info.m_BossList);

                    // Duplicates are removed after each row; Distinct keeps the first occurrence
                    // of each ID, so the result stays in first-seen order.
                    IDList = IDList.Distinct().ToList();
                }
            }
            // An unknown act yields an empty list rather than null.
            return IDList;
        }

        /// <summary>
        /// ReadXml
        /// </summary>
        static public void ReadXml()
        {
            // A non-empty map is the only load guard, so a table that yields no rows is parsed
            // again on every call.
            if (m_InfoMap.Count > 0)
            {
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();

            TextAsset bytesXml;
            // When bundles are not in use, the XML is loaded by path under the bundle resource
            // root; otherwise it comes from the shared Xml.assetBundle.
            if (!BundleDownLoader.isUseBundle)
            {
                bytesXml = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/MultiDGGen.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                var xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");

                bytesXml = xmlBundle.Load("MultiDGGen", typeof(TextAsset)) as TextAsset;
            }

            // The TextAsset's text is turned back into a string for LoadXml.
            System.IO.StringReader sr = new System.IO.StringReader(bytesXml.ToString());
            string strXMLText = sr.ReadToEnd();

            // With no resolver, external resources referenced by the document are not fetched
            // while parsing.
            xmlDoc.XmlResolver = null;
    		xmlDoc.LoadXml(strXMLText);

            // Each root/MultiDGGen element is one row. Its children are read strictly by position,
            // so the file must follow this order: act, floor, mob strength, scene, dungeon ID, gen
            // ID, attribute, nine monster lists, the optional keep list, then the boss list.
            XmlNodeList nodeList = xmlDoc.SelectNodes("root/MultiDGGen");
    		foreach (XmlNode node in nodeList)
    		{
                MultiDGGenProtoInfo Info = new MultiDGGenProtoInfo();
                int Count = 0;

                // The Convert calls throw on non-numeric text or on values out of range for the
                // target type, such as a floor above 255.
                short ActNo = System.Convert.ToInt16(node.ChildNodes[Count].InnerText) ; Count++;
                Info.m_Floor = System.Convert.ToByte(node.ChildNodes[Count].InnerText); Count++;
                Info.m_MobStrong = System.Convert.ToInt32(node.ChildNodes[Count].InnerText); Count++;
                Info.m_SceanName = node.ChildNodes[Count].InnerText; Count++;
                Info.m_DungeonID = System.Convert.ToByte(node.ChildNodes[Count].InnerText); Count++;
                Info.m_GenID = System.Convert.ToByte(node.ChildNodes[Count].InnerText); Count++;
                Info.m_Attribute = System.Convert.ToByte(node.ChildNodes[Count].InnerText); Count++;

                ConverToList(node.ChildNodes[Count].InnerText, Info.m_MonList1_1); Count++;
                ConverToList(node.ChildNodes[Count].InnerText, Info.m_MonList1_2); Count++;
                ConverToList(node.ChildNodes[Count].InnerText, Info.m_MonList1_3); Count++;

                ConverToList(node.ChildNodes[Count].InnerText, Info.m_MonList2_1); Count++;
                ConverToList(node.ChildNodes[Count].InnerText, Info.m_MonList2_2); Count++;
                ConverToList(node.ChildNodes[Count].InnerText, Info.m_MonList2_3); Count++;

                ConverToList(node.ChildNodes[Count].InnerText, Info.m_MonList3_1); Count++;
                ConverToList(node.ChildNodes[Count].InnerText, Info.m_MonList3_2); Count++;
                ConverToList(node.ChildNodes[Count].InnerText, Info.m_MonList3_3); Count++;
  
                // The keep column may be absent in older rows; it is read only when a column
                // remains after it for the boss list.
                if (node.ChildNodes.Count > Count + 1)
                {
                    // Example: after the nine lists, Count is 16. A row with 18 children reads
                    // keep from child 16 and boss from child 17. A row with 17 children skips
                    // keep, leaving m_KeepList empty, and reads boss from child 16.
                    ConverToList(node.ChildNodes[Count].InnerText, Info.m_KeepList); Count++;
                }

                ConverToList(node.ChildNodes[Count].InnerText, Info.m_BossList); Count++;

                // Rows of the same act gather under one key in file order until the sort below.
                if (false == m_InfoMap.ContainsKey(ActNo))
                {
                    m_InfoMap.Add(ActNo, new List<MultiDGGenProtoInfo>());
                }

                m_InfoMap[ActNo].Add(Info);
            }

            // 정렬하기
            foreach (var item in m_InfoMap)
            {
                // Sorting by m_Floor lines up list positions with floors, which GetMonsterID's
                // Floor - 1 index and Generate's last entry rely on. List.Sort is not stable, so
                // rows with equal floors may swap places.
                item.Value.Sort(new MultiDGInfoCompare());
            }
        }

        /// <summary>
        /// Splits on ';' and appends each non-empty, non-zero integer to the given list. Example:
        /// "101;0;;102;" adds 101 and 102; the empty pieces and the zero are dropped. Non-numeric
        /// pieces make Convert.ToInt32 throw.
        /// </summary>
        static void ConverToList(string str, List<int> list)
        {
            string[] stringSeparators = new string[] { ";" };
            string[] Value = str.Split(stringSeparators, System.StringSplitOptions.None);

            for (int i = 0; i < Value.Length; i++)
            {
                if (string.Empty != Value[i])
                {
                    int MonsterID = System.Convert.ToInt32(Value[i]);
                    if (0 != MonsterID)
                    {
                        list.Add(MonsterID);
                    }
                }
            }
        }

        /// <summary>
        /// 입장 레벨
        /// </summary>
        static public int GetMobStrongPoint(int ID)
        {
            // Returns the mob strength of the act's first row, which after sorting is its lowest
            // floor. An unknown act gives 1.
            ReadXml();

            List<MultiDGGenProtoInfo> InfoList = null;
            if (m_InfoMap.TryGetValue((short)ID, out InfoList))
            {
                 return InfoList[0].m_MobStrong;     
            }

            return 1;
        }

        static public List<string> GetSceanNameList()
        {
            // Collects one scene name per act, taken from its lowest-floor row, whereas Generate
            // reports the last row's name. Duplicates are skipped, and the order follows map
            // enumeration.
            ReadXml();

            List<string> SceanNameList = new List<string>();
            foreach (var InfoList in m_InfoMap.Values)
            {
                if (false == SceanNameList.Contains(InfoList[0].m_SceanName))
                {
                    SceanNameList.Add(InfoList[0].m_SceanName);
                }
            }

            return SceanNameList;
        }
        #endregion
    }
    #endregion
}

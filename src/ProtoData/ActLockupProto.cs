/*
 * Loads the ACTLockup table and its localized act strings into static maps on first use, and
 * answers dungeon setup queries by act number and difficulty. Rows are grouped by act ID, then by
 * difficulty, into lists sorted by floor, so a row's position in its list stands for floor order.
 * Every public query calls ReadXml first. ReadXml loads the string table, and loads the main table
 * only while m_InfoMap is empty. ReadTextXml with reload pushes new names and descriptions onto
 * rows already loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ZenriMex;

namespace ProtoData
{
    public static class ActLockupProto
    {
        /// <summary>
        /// Act ID → difficulty → rows for that pair, each list sorted by m_Floor once loading
        /// finishes.
        /// </summary>
        private static Dictionary<Int16, Dictionary<eGameDifficultyType, List<ActLockupInfo>>> m_InfoMap = new Dictionary<Int16, Dictionary<eGameDifficultyType, List<ActLockupInfo>>>();

        /// <summary>
        /// Localized strings by act ID; they are loaded before the main table so each row can copy
        /// its name and description.
        /// </summary>
        private static Dictionary<Int16, ActLockupStringInfo> m_StringInfoMap = new Dictionary<short, ActLockupStringInfo>();
        /// <summary>
        /// Emptying both maps makes the next query reload the string table and the main table.
        /// </summary>
        public static void Clear()
        {
            m_InfoMap.Clear();
            m_StringInfoMap.Clear();
        }

        /// <summary>
        /// Returns the cached, floor-sorted list itself, not a copy, so changes by the caller alter
        /// the cache; null when the act or the difficulty is missing.
        /// </summary>
        public static List<ActLockupInfo> GetActLockUpList(Int16 ActNo, eGameDifficultyType diffType)
        {
            ReadXml();

            Dictionary<eGameDifficultyType, List<ActLockupInfo>> dic = null;
            List<ActLockupInfo> dungeonList = null;

            if (m_InfoMap.TryGetValue(ActNo, out dic) == true )
                if (dic.TryGetValue(diffType, out dungeonList) == true)
                    return dungeonList;

            return null;
        }

        /// <summary>
        /// Orders rows by ascending m_Floor, with equal floors comparing as 0. List.Sort is not
        /// stable, so rows sharing a floor may land in any order.
        /// </summary>
        private class ActLockupCompare : IComparer<ActLockupInfo>
        {
            public int Compare(ActLockupInfo Info1, ActLockupInfo Info2)
            {
                // x가 y보다 작으면 -1, 같으면 0, 크면 1을 반환합니다.
                if (Info1.m_Floor < Info2.m_Floor)
                {
                    return -1;
                }
                else if (Info1.m_Floor == Info2.m_Floor)
                {
                    return 0;
                }
                else if (Info1.m_Floor > Info2.m_Floor)
                {
                    return 1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Collects monster IDs from the nine normal lists, the keep list and the boss list of
        /// every floor for the act and difficulty, without duplicates. For example, floors holding
        /// [3,4] and [4,7] give [3,4,7]. Returns an empty list when the act or the difficulty is
        /// missing.
        /// </summary>
        public static List<int> GetMonsterIDList(Int16 ActNo, eGameDifficultyType diffType)
        {
            List<int> ResultList = new List<int>();

            ReadXml();

            Dictionary<eGameDifficultyType, List<ActLockupInfo>> dic = null;
            List<ActLockupInfo> dungeonList = null;

            if (m_InfoMap.TryGetValue(ActNo, out dic) == true)
            {
                if (dic.TryGetValue(diffType, out dungeonList) == true)
                {
                    foreach (ActLockupInfo Info in dungeonList)
                    {
                        ResultList.AddRange(Info.m_MonList1_1);
                        ResultList.AddRange(Info.m_MonList1_2);
                        ResultList.AddRange(Info.m_MonList1_3);
                        ResultList.AddRange(Info.m_MonList2_1);
                        ResultList.AddRange(Info.m_MonList2_2);
                        ResultList.AddRange(Info.m_MonList2_3);
                        ResultList.AddRange(Info.m_MonList3_1);
                        ResultList.AddRange(Info.m_MonList3_2);
                        ResultList.AddRange(Info.m_MonList3_3);
                        ResultList.AddRange(Info.m_KeepList);
                        ResultList.AddRange(Info.m_BossList);

                        // Duplicates are removed after each floor, so the list only grows by IDs
                        // not seen on earlier floors.
                        ResultList = ResultList.Distinct().ToList();
                    }
                }
            }

            return ResultList;
        }

        /// <summary>
        /// Uses only the first, lowest-floor row and returns that row's own drop list instance, so
        /// changing the result changes the cache. A new empty list comes back when nothing matches.
        /// </summary>
        public static List<int> GetItemDropList(Int16 ActNo, eGameDifficultyType diffType)
        {
            List<int> ResultList = new List<int>();

            ReadXml();

            Dictionary<eGameDifficultyType, List<ActLockupInfo>> dic = null;
            List<ActLockupInfo> dungeonList = null;

            if (m_InfoMap.TryGetValue(ActNo, out dic) == true)
                if (dic.TryGetValue(diffType, out dungeonList) == true)
                    ResultList = dungeonList.First().m_ItemDropList;

            return ResultList;

        }

        /// <summary>
        /// Reads the lowest-floor row's value; stays 1 when the act or the difficulty is missing.
        /// </summary>
        public static int GetMobStrongPoint(Int16 ActNo, eGameDifficultyType diffType)
        {
            ReadXml();

            int iResult = 1;

            Dictionary<eGameDifficultyType, List<ActLockupInfo>> dic = null;
            List<ActLockupInfo> dungeonList = null;

            if (m_InfoMap.TryGetValue(ActNo, out dic) == true)
                if (dic.TryGetValue(diffType, out dungeonList) == true)
                {
                    iResult = dungeonList.First().m_MobStrongPoint;
                    return iResult;
                }

            return iResult;
        }

        /// <summary>
        /// Fills m_StringInfoMap from the localized Actlock_ST document, reading each entry's
        /// children by position as ID, name and description. Without reload it returns once the map
        /// has entries. With reload it clears the map and, for each act already loaded, overwrites
        /// m_ActName and m_Desc on every row of every difficulty. A null document leaves the map
        /// empty.
        /// </summary>
        public static void ReadTextXml(bool reload = false)
        {
            if (reload == false)
            {
                if (m_StringInfoMap.Count > 0)
                    return;
            }
            else
                m_StringInfoMap.Clear(); 

            XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("Actlock_ST");
            if (xmlDoc == null) return;

            XmlNodeList nodeList = xmlDoc.SelectNodes("root/ACTLOCK_ST");

            foreach (XmlNode node in nodeList)
            {
                int iIdx = 0;

                ActLockupStringInfo Info = new ActLockupStringInfo();
                Info.m_ID = Convert.ToInt16(node.ChildNodes[iIdx].InnerText);
                iIdx++;

                Info.m_ActName = node.ChildNodes[iIdx].InnerText;
                iIdx++;
                Info.m_ActDesc = node.ChildNodes[iIdx].InnerText;
                iIdx++;

                //언어 변경 시 갱신 해줍니다.
                if (reload && m_InfoMap.Count > 0)
                {
                    Dictionary<eGameDifficultyType, List<ActLockupInfo>> dic = null;
                    if (m_InfoMap.TryGetValue(Info.m_ID, out dic) == true)
                    {
                        foreach (KeyValuePair<eGameDifficultyType, List<ActLockupInfo>> pair in dic)
                        {
                            for (byte i = 0; i < pair.Value.Count; i++)
                            {
                                pair.Value[i].m_ActName = Info.m_ActName;
                                pair.Value[i].m_Desc = Info.m_ActDesc;
                            }
                        }
                    }
                }

                // A repeated ID in the string table makes Add throw.
                m_StringInfoMap.Add(Info.m_ID, Info);
            }
        }

        /// <summary>
        /// ReadTextXml runs on every call but returns early once strings are loaded; the main table
        /// loads only while m_InfoMap is empty, so a table with no rows is read again on each
        /// query.
        /// </summary>
        public static void ReadXml()
        {
            ReadTextXml();
            if (m_InfoMap.Count > 0)
                return;

            XmlDocument xmlDoc = new XmlDocument();

			UnityEngine.TextAsset textAsset;
			if(!BundleDownLoader.isUseBundle)
			{
				textAsset = (cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/ACTLockup.xml", typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset);
			}
			else
			{
				UnityEngine.AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
				textAsset = bundle.Load("ACTLockup", typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
			}
			

            System.IO.StringReader sr = new System.IO.StringReader(textAsset.ToString());

            string xmlString = sr.ReadToEnd();

            // With no resolver set, external entities and DTDs referenced by the XML are not
            // fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlString);

            XmlNodeList nodeList = xmlDoc.SelectNodes("root/ACTLockup");

            foreach (XmlNode node in nodeList)
            {
                // Columns are read by position: ID, an act name column replaced by the localized
                // name, difficulty, floor, scene, dungeon ID, gen ID, one skipped column, nine
                // monster lists, keep, boss, mana, a description column replaced by localized
                // text, scenario name, item drops, one skipped column, and mob strong point.
                // Moving a column in the XML shifts every field after it.
                int idx = 0;

                ActLockupInfo Info = new ActLockupInfo();

                Int16 ID = Convert.ToInt16(node.ChildNodes[idx].InnerText);
                idx++;
                // Any parse failure or missing column is swallowed. The row is still stored below
                // with the fields read so far and defaults for the rest, for example m_DiffType at
                // the enum's zero value and m_MobStrongPoint at 1.
                try
                {
                    Info.m_ActName = !m_StringInfoMap.ContainsKey(ID) ? "None Text" : m_StringInfoMap[ID].m_ActName;
                    idx++;

                    // The column is parsed as an int, then narrowed to byte before the enum cast.
                    Info.m_DiffType = (eGameDifficultyType)(byte)Convert.ToInt32(node.ChildNodes[idx].InnerText);
                    idx++;
                    Info.m_Floor = Convert.ToByte(node.ChildNodes[idx].InnerText);
                    idx++;
                    Info.m_SceanName = node.ChildNodes[idx].InnerText;
                    idx++;
                    Info.m_DungeonID = Convert.ToByte(node.ChildNodes[idx].InnerText);
                    idx++;
                    Info.m_GenID = Convert.ToByte(node.ChildNodes[idx].InnerText);
                    idx++;
                    // Steps over the column between gen ID and the first monster list.
                    idx++;
                    ConverToList(node.ChildNodes[idx].InnerText, Info.m_MonList1_1);
                    idx++;
                    ConverToList(node.ChildNodes[idx].InnerText, Info.m_MonList1_2);
                    idx++;
                    ConverToList(node.ChildNodes[idx].InnerText, Info.m_MonList1_3);
                    idx++;
                    ConverToList(node.ChildNodes[idx].InnerText, Info.m_MonList2_1);
                    idx++;
                    ConverToList(node.ChildNodes[idx].InnerText, Info.m_MonList2_2);
                    idx++;
                    ConverToList(node.ChildNodes[idx].InnerText, Info.m_MonList2_3);
                    idx++;
                    ConverToList(node.ChildNodes[idx].InnerText, Info.m_MonList3_1);
                    idx++;
                    ConverToList(node.ChildNodes[idx].InnerText, Info.m_MonList3_2);
                    idx++;
                    ConverToList(node.ChildNodes[idx].InnerText, Info.m_MonList3_3);
                    idx++;
                    ConverToList(node.ChildNodes[idx].InnerText, Info.m_KeepList);
                    idx++;
                    ConverToList(node.ChildNodes[idx].InnerText, Info.m_BossList);
                    idx++;

                    Info.m_NeedMana = Convert.ToInt16(node.ChildNodes[idx].InnerText);
                    idx++;
                    // The XML description column is stepped over and the localized description is
                    // used instead, or "None Text" when no string row has this ID.
                    Info.m_Desc = !m_StringInfoMap.ContainsKey(ID) ? "None Text" : m_StringInfoMap[ID].m_ActDesc;
                    idx++;
                    Info.m_ScenarioDataName = node.ChildNodes[idx].InnerText;
                    idx++;
                    ConverToList(node.ChildNodes[idx].InnerText, Info.m_ItemDropList);
                    idx++;
                    // Steps over the column between item drops and mob strong point.
                    idx++;
                    Info.m_MobStrongPoint = Convert.ToInt32(node.ChildNodes[idx].InnerText);
                    idx++;
                    idx++;
                }
                catch
                {

                }

                // The difficulty map and the row list are created the first time an act ID or a
                // difficulty is seen.
                if (m_InfoMap.ContainsKey(ID) == false)
                    m_InfoMap.Add(ID, new Dictionary<eGameDifficultyType, List<ActLockupInfo>>());

                if (m_InfoMap[ID].ContainsKey(Info.m_DiffType) == false)
                    m_InfoMap[ID].Add(Info.m_DiffType, new List<ActLockupInfo>());

                m_InfoMap[ID][Info.m_DiffType].Add(Info);
            }


            // Sorting after every row is in is what lets callers treat list position as floor
            // order. For example, rows read in the order floors 3, 1, 2 end up at indices 0, 1, 2
            // for floors 1, 2, 3.
            foreach (Dictionary<eGameDifficultyType, List<ActLockupInfo>> ActLockDic in m_InfoMap.Values)
            {
                foreach (var actLock in ActLockDic.Values)
                {
                    actLock.Sort(new ActLockupCompare());
                }
            }
        }

        /// <summary>
        /// Splits a semicolon list of IDs into list, skipping empty pieces and zeros; "12;0;;15"
        /// adds 12 and 15. A non-numeric piece throws, and ReadXml's catch absorbs it, leaving the
        /// rest of that row unread.
        /// </summary>
        private static void ConverToList(string str, List<int> list)
        {
            string[] Temp = str.Split(';');
            for (int i = 0, max = Temp.Length; i < max; ++i)
            {
                if (Temp[i] != string.Empty)
                {
                    int ID = Convert.ToInt32(Temp[i]);

                    if (ID != 0)
                        list.Add(ID);
                }
            }
        }

        /// <summary>
        /// Returns the scene name of the last, highest-floor row and fills DungeonIDList and
        /// GenIDList with one entry per floor, in floor order. The last dungeon ID in the returned
        /// list is overwritten with 10, the same value GetBossID looks for in m_DungeonID; the
        /// cached rows keep their own values. When the act or the difficulty is missing, both lists
        /// stay null and the result is null.
        /// </summary>
        public static string Generate(Int16 ActNo, eGameDifficultyType diffType, out List<byte> DungeonIDList, out List<byte> GenIDList)
        {
            ReadXml();
            DungeonIDList = null;
            GenIDList = null;

            // The lookup and the list building run while holding the lock on m_InfoMap, as in the
            // getters below.
            lock (m_InfoMap)
            {
                Dictionary<eGameDifficultyType, List<ActLockupInfo>> dic = null;
                List<ActLockupInfo> dungeonList = null;

                if (m_InfoMap.TryGetValue(ActNo, out dic) == true)
                {
                    if (dic.TryGetValue(diffType, out dungeonList) == true)
                    {
                        DungeonIDList = new List<byte>();
                        GenIDList = new List<byte>();
                        string SceanName = null;
                        foreach (ActLockupInfo Info in dungeonList)
                        {
                            DungeonIDList.Add(Info.m_DungeonID);
                            GenIDList.Add(Info.m_GenID);
                            SceanName = Info.m_SceanName;
                        }

                        // An empty row list returns null, but the two out lists are then empty
                        // rather than null.
                        if (DungeonIDList.Count == 0)
                            return null;
                        else
                            DungeonIDList[DungeonIDList.Count - 1] = 10;

                        return SceanName;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Picks a monster ID for one spawn slot type on one floor. Floor is used as a 1-based
        /// position in the floor-sorted list, so Floor 2 reads dungeonList[1]. The group types
        /// Monster_Normal1 to Monster_Normal3 draw from the union of their three sub-lists, so an
        /// ID listed in two sub-lists is twice as likely. Returns -1 when the act, difficulty or
        /// floor position is missing, when the type has no case, or when the chosen list is empty.
        /// </summary>
        public static int GetMonsterID(ZenriMex.ZenriMexObjectType ObjType, Int16 ActNm, eGameDifficultyType diffType, byte Floor, Random RoomRandom)
        {
            ReadXml();

            int ReturnMonID = -1;

            lock (m_InfoMap)
            {
                Dictionary<eGameDifficultyType, List<ActLockupInfo>> dic = null;
                List<ActLockupInfo> dungeonList = null;

                if (m_InfoMap.TryGetValue(ActNm, out dic) == true)
                {
                    if (dic.TryGetValue(diffType, out dungeonList) == true)
                    {
                        if (dungeonList.Count >= Floor)
                        {
                            ActLockupInfo Info = dungeonList[Floor - 1];

                            switch (ObjType)
                            {
                                case ZenriMex.ZenriMexObjectType.Monster_Normal1:
                                    {
                                        // A fresh combined list is built on each call so the
                                        // cached sub-lists are left unchanged.
                                        List<int> MonList = new List<int>();
                                        MonList.AddRange(Info.m_MonList1_1);
                                        MonList.AddRange(Info.m_MonList1_2);
                                        MonList.AddRange(Info.m_MonList1_3);

                                        ReturnMonID = RandomMonsterID(RoomRandom, MonList);
                                    }
                                    break;

                                case ZenriMex.ZenriMexObjectType.Monster_Normal2:
                                    {
                                        List<int> MonList = new List<int>();
                                        MonList.AddRange(Info.m_MonList2_1);
                                        MonList.AddRange(Info.m_MonList2_2);
                                        MonList.AddRange(Info.m_MonList2_3);

                                        ReturnMonID = RandomMonsterID(RoomRandom, MonList);
                                    }
                                    break;

                                case ZenriMex.ZenriMexObjectType.Monster_Normal3:
                                    {
                                        List<int> MonList = new List<int>();
                                        MonList.AddRange(Info.m_MonList3_1);
                                        MonList.AddRange(Info.m_MonList3_2);
                                        MonList.AddRange(Info.m_MonList3_3);

                                        ReturnMonID = RandomMonsterID(RoomRandom, MonList);
                                    }
                                    break;

                                case ZenriMex.ZenriMexObjectType.Monster_Normal1_1:
                                    ReturnMonID = RandomMonsterID(RoomRandom, Info.m_MonList1_1);
                                    break;

                                case ZenriMex.ZenriMexObjectType.Monster_Normal1_2:
                                    ReturnMonID = RandomMonsterID(RoomRandom, Info.m_MonList1_2);
                                    break;

                                case ZenriMex.ZenriMexObjectType.Monster_Normal1_3:
                                    ReturnMonID = RandomMonsterID(RoomRandom, Info.m_MonList1_3);
                                    break;

                                case ZenriMex.ZenriMexObjectType.Monster_Normal2_1:
                                    ReturnMonID = RandomMonsterID(RoomRandom, Info.m_MonList2_1);
                                    break;

                                case ZenriMex.ZenriMexObjectType.Monster_Normal2_2:
                                    ReturnMonID = RandomMonsterID(RoomRandom, Info.m_MonList2_2);
                                    break;

                                case ZenriMex.ZenriMexObjectType.Monster_Normal2_3:
                                    ReturnMonID = RandomMonsterID(RoomRandom, Info.m_MonList2_3);
                                    break;

                                case ZenriMex.ZenriMexObjectType.Monster_Normal3_1:
                                    ReturnMonID = RandomMonsterID(RoomRandom, Info.m_MonList3_1);
                                    break;

                                case ZenriMex.ZenriMexObjectType.Monster_Normal3_2:
                                    ReturnMonID = RandomMonsterID(RoomRandom, Info.m_MonList3_2);
                                    break;

                                case ZenriMex.ZenriMexObjectType.Monster_Normal3_3:
                                    ReturnMonID = RandomMonsterID(RoomRandom, Info.m_MonList3_3);
                                    break;

                                case ZenriMex.ZenriMexObjectType.Monster_Keep:
                                    ReturnMonID = RandomMonsterID(RoomRandom, Info.m_KeepList);
                                    break;

                                case ZenriMex.ZenriMexObjectType.Monster_Boss:
                                    ReturnMonID = RandomMonsterID(RoomRandom, Info.m_BossList);
                                    break;
                            }
                        }
                    }
                }
            }

            return ReturnMonID;
        }

        /// <summary>
        /// Uniform pick driven by the caller's RoomRandom, so the same seeded sequence repeats the
        /// same choices. Next(n) yields 0 to n - 1; with 3 IDs the index is 0, 1 or 2. An empty
        /// list gives -1.
        /// </summary>
        private static int RandomMonsterID(Random RoomRandom, List<int> MonsterList)
        {
            int iResult = -1;

            if (MonsterList.Count > 0)
            {
                iResult = MonsterList[RoomRandom.Next(MonsterList.Count)];
            }

            return iResult;
        }

        /// <summary>
        /// True when any row exists for the act, at any difficulty.
        /// </summary>
        public static bool IsEnableAct(Int16 ActNm)
        {
            ReadXml();

            lock (m_InfoMap)
            {
                if (m_InfoMap.ContainsKey(ActNm))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mana cost of the lowest-floor row; 1 when the act or the difficulty is missing.
        /// </summary>
        public static Int16 GetUseMana(Int16 ActNo, eGameDifficultyType diffType)
        {
            ReadXml();

            lock (m_InfoMap)
            {
                Dictionary<eGameDifficultyType, List<ActLockupInfo>> dic = null;
                List<ActLockupInfo> ActLockList = null;

                if (m_InfoMap.TryGetValue(ActNo, out dic) == true)
                    if (dic.TryGetValue(diffType, out ActLockList) == true)
                    {
                        return ActLockList[0].m_NeedMana;
                    }
            }

            return 1;
        }
        /// <summary>
        /// Scenario name of the lowest-floor row, or an empty string when nothing matches;
        /// GetActName and GetActDesc follow the same pattern.
        /// </summary>
        public static String GetActScenarioDataName(Int16 ActNo, eGameDifficultyType diffType)
        {
            ReadXml();

            lock (m_InfoMap)
            {
                Dictionary<eGameDifficultyType, List<ActLockupInfo>> dic = null;
                List<ActLockupInfo> ActLockList = null;

                if (m_InfoMap.TryGetValue(ActNo, out dic) == true)
                    if (dic.TryGetValue(diffType, out ActLockList) == true)
                        return ActLockList[0].m_ScenarioDataName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the localized name stored on the lowest-floor row, "None Text" when the string
        /// table had no entry for this act.
        /// </summary>
        public static String GetActName(Int16 ActNo, eGameDifficultyType diffType)
        {
            ReadXml();

            lock (m_InfoMap)
            {
                Dictionary<eGameDifficultyType, List<ActLockupInfo>> dic = null;
                List<ActLockupInfo> ActLockList = null;

                if (m_InfoMap.TryGetValue(ActNo, out dic) == true)
                    if (dic.TryGetValue(diffType, out ActLockList) == true)
                        return ActLockList[0].m_ActName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the localized description stored on the lowest-floor row, kept current by
        /// ReadTextXml with reload.
        /// </summary>
        public static String GetActDesc(Int16 ActNo, eGameDifficultyType diffType)
        {
            ReadXml();

            lock (m_InfoMap)
            {
                Dictionary<eGameDifficultyType, List<ActLockupInfo>> dic = null;
                List<ActLockupInfo> ActLockList = null;

                if (m_InfoMap.TryGetValue(ActNo, out dic) == true)
                    if (dic.TryGetValue(diffType, out ActLockList) == true)
                        return ActLockList[0].m_Desc;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the first boss ID of the first row, in floor order, whose m_DungeonID is 10;
        /// otherwise it uses the lowest-floor row. If the row reached has an empty boss list, the
        /// index throws inside the try and the result is 0, without trying later rows. A missing
        /// act or difficulty also gives 0.
        /// </summary>
        public static int GetBossID(Int16 ActNo, eGameDifficultyType diffType)
        {
            ReadXml();

            lock (m_InfoMap)
            {
                Dictionary<eGameDifficultyType, List<ActLockupInfo>> dic = null;
                List<ActLockupInfo> ActLockList = null;

                if (m_InfoMap.TryGetValue(ActNo, out dic) == true)
                    if (dic.TryGetValue(diffType, out ActLockList) == true)
                    {
                        try
                        {
                            foreach (ActLockupInfo Info in ActLockList)
                            {
                                if (Info.m_DungeonID == 10)
                                    return Info.m_BossList[0];
                            }

                            return ActLockList[0].m_BossList[0];
                        }
                        catch
                        {
                            return 0;
                        }
                    }
            }

            return 0;
        }

    }
}

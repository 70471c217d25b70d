/*
 * Two table caches that load on first use. MonsterProto parses monster stat rows and takes each
 * monster's name and descriptions from a localized text document matched by ID. MosterGenProto
 * parses one row per stage, holding monster ID pools for the Forest, Fire and Wind dungeon types.
 * Its GetMonsterID first asks ActLockupProto. Only when that gives -1 does it round the stage
 * number up to a multiple of ten and draw a random entry from the matching pool. Both caches stay
 * in static dictionaries until Clear empties them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace ProtoData
{
    /// <summary>
    /// Holds one monster row. The name and both descriptions come from the text cache, while the
    /// row's own columns for them are skipped.
    /// </summary>
    public class MonsterProtoInfo
    {
        public int m_ID;
        public int m_SummonsNum;
        public string m_MonName;
        public int m_MonHP;
        public int m_MonATK;
        public int m_MonDEF;
        public short m_MonAtMulti;
        public byte m_MonElement;
        public byte m_AtkType;
        public short m_AtkDelayTime;
        public short m_AtkRange;
        public short m_AtkProjectileID;
        /// <summary>
        /// Filled by this class's ConverToList, which keeps zero entries.
        /// </summary>
        public List<int> m_MonItemNumList = new List<int>();
        public int m_MonDrExp;
        public string m_MonFile1;
        public string m_MonDescST;
        public string m_MonDescLNG;
        public string m_HitEffectName;
    }

    public class MonsterTextInfo
    {
        public int m_ID;
        public string m_Name;
        public string m_DescShort;
        public string m_DescLong;
    }

    static public class MonsterProto
    {
        /// <summary>
        /// Stats keyed by monster ID; a non-empty dictionary means the table has been loaded.
        /// </summary>
        static Dictionary<int, MonsterProtoInfo> m_InfoMap = new Dictionary<int, MonsterProtoInfo>();
        static Dictionary<int, MonsterTextInfo> m_TextInfoMap = new Dictionary<int, MonsterTextInfo>();

        static public void Clear()
        {
            m_InfoMap.Clear();
            m_TextInfoMap.Clear();
        }
        /// <summary>
        /// Loads both tables if needed and returns null for an ID not in the stats table.
        /// </summary>
        static public MonsterProtoInfo GetMosterInfo(int ID)
        {
            ReadXml();
            MonsterProtoInfo info = null;
            if (m_InfoMap.TryGetValue(ID, out info))
            {
                return info;
            }
            return null;
        }
        /// <summary>
        /// Without reload, cached text makes this return at once. With reload, the cache is
        /// rebuilt, and monsters already loaded get their name and both descriptions overwritten.
        /// </summary>
        static public void ReadTextXml(bool reload = false)
        {
            if (!reload)
            {
                if (0 < m_TextInfoMap.Count)
                {
                    return;
                }
            }
            else
            {
                m_TextInfoMap.Clear();
            }

            System.Xml.XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("Monster_ST");
            // If no document comes back, the cache stays empty, monsters get "None Text", and
            // every later ReadXml tries the document again.
            if (xmlDoc == null) return;
            XmlNodeList list = xmlDoc.SelectNodes("root/MONSTER_ST");
            foreach (XmlNode node in list)
            {
                int count = 0;
                MonsterTextInfo info = new MonsterTextInfo();
                info.m_ID = Convert.ToInt32(node.ChildNodes[count].InnerText);
                count++;
                info.m_Name = node.ChildNodes[count].InnerText;
                count++;
                info.m_DescShort = node.ChildNodes[count].InnerText;
                count++;
                info.m_DescLong = node.ChildNodes[count].InnerText;
                count++;

                if(reload && 0 < m_InfoMap.Count && m_InfoMap.ContainsKey(info.m_ID))
                {
                    m_InfoMap[info.m_ID].m_MonName = info.m_Name;
                    m_InfoMap[info.m_ID].m_MonDescST = info.m_DescShort;
                    m_InfoMap[info.m_ID].m_MonDescLNG = info.m_DescLong;

                }
                // A duplicate text ID throws here, and rows before it stay cached.
                m_TextInfoMap.Add(info.m_ID, info);
            }
        }
        static public void ReadXml()
        {
            // This runs before the early return, so every lookup first makes sure the text cache
            // is filled.
            ReadTextXml(false);
            
            if (0 < m_InfoMap.Count)
            {
                return;
            }
            
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

            TextAsset xmlResource;
            if(!BundleDownLoader.isUseBundle)
            {
                xmlResource = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/Monster.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                xmlResource = bundle.Load("Monster", typeof(TextAsset)) as TextAsset;
            }

            System.IO.StringReader reader = new System.IO.StringReader(xmlResource.ToString());
            string Xml = reader.ReadToEnd();
            
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(Xml);

            XmlNodeList list = xmlDoc.SelectNodes("root/Monster");
            foreach (XmlNode node in list)
            {
                MonsterProtoInfo info = new MonsterProtoInfo();
                int count = 0;
                // Column layout by child index is: 0 ID, 1 summons number, 2 name, 3 to 5 HP,
                // attack, defence, 6 to 11 attack multiplier, element, attack type, delay, range,
                // projectile, 12 item list, 13 experience, 15 file, 16 and 17 descriptions, 18 hit
                // effect. Indexes 2, 14, 16 and 17 are not read from the row.
                info.m_ID = Convert.ToInt32(node.ChildNodes[count].InnerText);
                count++;
                info.m_SummonsNum = Convert.ToInt32(node.ChildNodes[count].InnerText);
                count++;
                // The name column is stepped over; the value comes from the text cache, or "None
                // Text" when no text row has this ID.
                info.m_MonName = m_TextInfoMap.ContainsKey(info.m_ID) ? m_TextInfoMap[info.m_ID].m_Name : "None Text";
                count++;
                info.m_MonHP = Convert.ToInt32(node.ChildNodes[count].InnerText);
                count++;
                info.m_MonATK = Convert.ToInt32(node.ChildNodes[count].InnerText);
                count++;
                info.m_MonDEF = Convert.ToInt32(node.ChildNodes[count].InnerText);
                count++;
                // Convert.ToInt16 throws OverflowException outside -32768 to 32767, and
                // Convert.ToByte outside 0 to 255, which ends the whole load.
                info.m_MonAtMulti = Convert.ToInt16(node.ChildNodes[count].InnerText);
                count++;
                info.m_MonElement = Convert.ToByte(node.ChildNodes[count].InnerText);
                count++;
                info.m_AtkType = Convert.ToByte(node.ChildNodes[count].InnerText);
                count++;
                info.m_AtkDelayTime = Convert.ToInt16(node.ChildNodes[count].InnerText);
                count++;
                info.m_AtkRange = Convert.ToInt16(node.ChildNodes[count].InnerText);
                count++;
                info.m_AtkProjectileID = Convert.ToInt16(node.ChildNodes[count].InnerText);
                count++;
                ConverToList(node.ChildNodes[count].InnerText, info.m_MonItemNumList);
                count++;
                info.m_MonDrExp = Convert.ToInt32(node.ChildNodes[count].InnerText);
                count++;
                // The extra step keeps the file name at child index 15.
                count++; // 2014/07/02 xml tag remove
                info.m_MonFile1 = node.ChildNodes[count].InnerText;
                count++;
                info.m_MonDescST = m_TextInfoMap.ContainsKey(info.m_ID) ? m_TextInfoMap[info.m_ID].m_DescShort : "None Text";
                count++;
                info.m_MonDescLNG = m_TextInfoMap.ContainsKey(info.m_ID) ? m_TextInfoMap[info.m_ID].m_DescLong : "None Text";
                count++;
                info.m_HitEffectName = node.ChildNodes[count].InnerText;
                count++;
                
                // A duplicate monster ID throws, leaving the monsters read so far cached.
                m_InfoMap.Add(info.m_ID, info);
            }
        }

        /// <summary>
        /// Unlike the mission version, zeros are kept: "0;5;;7" adds 0, 5 and 7, and only empty
        /// pieces are skipped.
        /// </summary>
        static void ConverToList(string str, List<int> list)
        {
            string[] spstr = str.Split(';');
            for (int i = 0, max = spstr.Length; i < max; ++i)
            {
                if (spstr[i] != string.Empty)
                {
                    list.Add(Convert.ToInt32(spstr[i]));
                }
            }
        }
    }

    /// <summary>
    /// One stage row. m_ActNm is the dictionary key, and m_MonsterMap holds one set of pools for
    /// each of the three dungeon types filled by ReadXml.
    /// </summary>
    public class MonsterGenInfo
    {
        public int m_ActNm;
        public Dictionary<ZenriMex.GameDungeonType, MosterIDList> m_MonsterMap = new Dictionary<ZenriMex.GameDungeonType, MosterIDList>();
    }

    /// <summary>
    /// Five candidate pools; GetMonsterID picks one by object type and draws a random entry from
    /// it.
    /// </summary>
    public class MosterIDList
    {
        public List<int> m_MonList1 = new List<int>();
        public List<int> m_MonList2 = new List<int>();
        public List<int> m_MonList3 = new List<int>();
        public List<int> m_KeepList = new List<int>();
        public List<int> m_BossList = new List<int>();
    }
    

    /// <summary>
    /// Stage spawn tables keyed by stage number, loaded by ReadXml and queried through
    /// GetMonsterID.
    /// </summary>
    class MosterGenProto
    {
        static Dictionary<int, MonsterGenInfo> m_InfoMap = new Dictionary<int, MonsterGenInfo>();
        static public void Clear()
        {
            m_InfoMap.Clear();
        }
        static public void ReadXml()
        {

            // Each row holds the stage number, then five lists for Forest, five for Fire and
            // five for Wind, in that fixed column order.
            if (0 >= m_InfoMap.Count)
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

                TextAsset xmlResource;
                if(!BundleDownLoader.isUseBundle)
                {
                    xmlResource = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/MonsterGen.xml", typeof(TextAsset)) as TextAsset;
                }
                else
                {
                    AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                    xmlResource = bundle.Load("MonsterGen", typeof(TextAsset)) as TextAsset;
                }

                System.IO.StringReader reader = new System.IO.StringReader(xmlResource.ToString());
                string Xml = reader.ReadToEnd();

                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(Xml);

                XmlNodeList list = xmlDoc.SelectNodes("root/MonsterGen");
                foreach (XmlNode node in list)
                {
                    MonsterGenInfo info = new MonsterGenInfo();
                    int count = 0;
                    info.m_ActNm = Convert.ToInt32(node.ChildNodes[count].InnerText);
                    count++;

                    MosterIDList norList = new MosterIDList();
                    ConverToList(node.ChildNodes[count].InnerText, norList.m_MonList1);
                    count++;
                    ConverToList(node.ChildNodes[count].InnerText, norList.m_MonList2);
                    count++;
                    ConverToList(node.ChildNodes[count].InnerText, norList.m_MonList3);
                    count++;
                    ConverToList(node.ChildNodes[count].InnerText, norList.m_KeepList);
                    count++;
                    ConverToList(node.ChildNodes[count].InnerText, norList.m_BossList);
                    count++;
                    // Each dungeon type gets its own new MosterIDList, so the three sets of pools
                    // never share lists.
                    info.m_MonsterMap.Add(ZenriMex.GameDungeonType.Forest, norList);

                    MosterIDList hardList = new MosterIDList();
                    ConverToList(node.ChildNodes[count].InnerText, hardList.m_MonList1);
                    count++;
                    ConverToList(node.ChildNodes[count].InnerText, hardList.m_MonList2);
                    count++;
                    ConverToList(node.ChildNodes[count].InnerText, hardList.m_MonList3);
                    count++;
                    ConverToList(node.ChildNodes[count].InnerText, hardList.m_KeepList);
                    count++;
                    ConverToList(node.ChildNodes[count].InnerText, hardList.m_BossList);
                    count++;
                    info.m_MonsterMap.Add(ZenriMex.GameDungeonType.Fire, hardList);

                    MosterIDList hellList = new MosterIDList();
                    ConverToList(node.ChildNodes[count].InnerText, hellList.m_MonList1);
                    count++;
                    ConverToList(node.ChildNodes[count].InnerText, hellList.m_MonList2);
                    count++;
                    ConverToList(node.ChildNodes[count].InnerText, hellList.m_MonList3);
                    count++;
                    ConverToList(node.ChildNodes[count].InnerText, hellList.m_KeepList);
                    count++;
                    ConverToList(node.ChildNodes[count].InnerText, hellList.m_BossList);
                    count++;
                    info.m_MonsterMap.Add(ZenriMex.GameDungeonType.Wind, hellList);
                    
                    // A duplicate stage number throws here, and the stages before it stay cached.
                    m_InfoMap.Add(info.m_ActNm, info);
                }
            }
        }

        /// <summary>
        /// Same parsing as MonsterProto's version: empty pieces are skipped and zeros are kept.
        /// </summary>
        static void ConverToList(string str, List<int> list)
        {
            string[] spstr = str.Split(';');
            for (int i = 0, max = spstr.Length; i < max; ++i)
            {
                if (spstr[i] != string.Empty)
                {
                    list.Add(Convert.ToInt32(spstr[i]));
                }
            }
        }

        /// <summary>
        /// Returns a monster ID, or -1 when no source gives one. The stage table is used only when
        /// ActLockupProto gives -1.
        /// </summary>
        static public int GetMonsterID(ZenriMex.GameDungeonType type, ZenriMex.ZenriMexObjectType ObjType, short ActNm, ZenriMex.eGameDifficultyType diffType, byte Floor, System.Random RoomRandom)
        {
            ReadXml();
            int MonsterID = ActLockupProto.GetMonsterID(ObjType, ActNm, diffType, Floor, RoomRandom);
            if(MonsterID == -1)
            {
                // Stage numbers round up to the next multiple of ten: 23 becomes 30, 30 stays 30,
                // and 0 becomes 0 and is then raised to 10.
                if(ActNm % 10 > 0)
                {
                    ActNm = (short)((ActNm / 10 + 1) * 10);
                }
                else
                {
                    ActNm = (short)((ActNm / 10) * 10);
                }
                if (ActNm == 0)
                {
                    ActNm = 10;
                }

                // The stage lookup and the random draw run under a lock on the cache dictionary,
                // so callers that share it do them one at a time.
                lock (m_InfoMap)
                {
                    MonsterGenInfo info = null;
                    // A missing stage or dungeon type leaves MonsterID at -1.
                    if (m_InfoMap.TryGetValue((int)ActNm, out info))
                    {
                        MosterIDList List = null;
                        if (info.m_MonsterMap.TryGetValue(type, out List))
                        {
                            int Index = 0;
                            // Object types other than these five leave MonsterID at -1 and draw
                            // nothing from RoomRandom.
                            switch (ObjType)
                            {
                                case ZenriMex.ZenriMexObjectType.Monster_Normal1:
                                    // Random.Next(0) returns 0, so an empty list is not
                                    // indexed and gives -1.
                                    Index = RoomRandom.Next(List.m_MonList1.Count);
                                    MonsterID = List.m_MonList1.Count > 0 ? List.m_MonList1[Index] : -1;
                                    break;
                                case ZenriMex.ZenriMexObjectType.Monster_Normal2:
                                    // Each listed case draws once from RoomRandom, even when its
                                    // pool is empty, so the random sequence moves on by the same
                                    // amount either way.
                                    Index = RoomRandom.Next(List.m_MonList2.Count);
                                    MonsterID = List.m_MonList2.Count > 0 ? List.m_MonList2[Index] : -1;
                                    break;
                                case ZenriMex.ZenriMexObjectType.Monster_Normal3:
                                    Index = RoomRandom.Next(List.m_MonList3.Count);
                                    MonsterID = List.m_MonList3.Count > 0 ? List.m_MonList3[Index] : -1;
                                    break;
                                case ZenriMex.ZenriMexObjectType.Monster_Keep:
                                    Index = RoomRandom.Next(List.m_KeepList.Count);
                                    MonsterID = List.m_KeepList.Count > 0 ? List.m_KeepList[Index] : -1;
                                    break;
                                case ZenriMex.ZenriMexObjectType.Monster_Boss:
                                    Index = RoomRandom.Next(List.m_BossList.Count);
                                    MonsterID = List.m_BossList.Count > 0 ? List.m_BossList[Index] : -1;
                                    break;
                            }
                        }
                    }
                }
            }
            // This is either ActLockupProto's result, a pool entry, or -1.
            return MonsterID;
        }
    }
}

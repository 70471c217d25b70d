/*
 * Groups passive-skill rows from PCPSkillTBL.xml by character kind; each row gives an unlock level
 * and three buff IDs. Each group is kept sorted by unlock level. CaclBaseStat walks the group for
 * the stat's kind and passes every buff of each unlocked row to
 * SummonsBFSkillProto.CaclStatByPassive, which works on the stats passed by ref. Loading is lazy
 * and runs only while the map is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProtoData
{
    /// <summary>
    /// One row; its three buff IDs are applied together once the user level reaches m_OepnLevel.
    /// </summary>
    public class PCPSKillProtoInfo
    {
        public short m_OepnLevel = 0;
        public int m_BufID1 = 0;
        public int m_BufID2 = 0;
        public int m_BufID3 = 0;
    }

    public static class PCPSkillProto
    {
        private static Dictionary<byte, List<PCPSKillProtoInfo>> m_InfoMap = new Dictionary<byte, List<PCPSKillProtoInfo>>();

        public static void Clear()
        {
            m_InfoMap.Clear();
        }

        //사용자 레벨에 따라 PASSIVE BUF를 설정 한다 (BaseSTAT을 설정후 호출 해 주어야 함)
        public static void CaclBaseStat(ref ZenriMex.UserStatInfo StatInfo, short UserLevel)
        {
            ReadXml();

            List<PCPSKillProtoInfo> SkillInfoList;

            // An unknown kind leaves StatInfo unchanged.
            if (m_InfoMap.TryGetValue(StatInfo.m_KindID, out SkillInfoList))
            {
                PCPSKillProtoInfo Info;
                foreach (PCPSKillProtoInfo info in SkillInfoList)
                {
                    Info = info;

                    // Because the group is sorted by level, the first locked row ends the walk.
                    // Example: rows at levels 1, 5 and 10 with UserLevel 7 apply the first two; an
                    // equal level counts as unlocked.
                    if (Info.m_OepnLevel <= UserLevel)
                    {
                        SummonsBFSkillProto.CaclStatByPassive(Info.m_BufID1, ref StatInfo);
                        SummonsBFSkillProto.CaclStatByPassive(Info.m_BufID2, ref StatInfo);
                        SummonsBFSkillProto.CaclStatByPassive(Info.m_BufID3, ref StatInfo);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cached list itself, or null for an unknown kind; changing it changes what
        /// CaclBaseStat applies.
        /// </summary>
        public static List<PCPSKillProtoInfo> GetInfoList(byte CharKind)
        {
            ReadXml();

            List<PCPSKillProtoInfo> SkillInfoList;

            if (m_InfoMap.TryGetValue(CharKind, out SkillInfoList))
            {
                return SkillInfoList;
            }

            return null;
        }

        private static void ReadXml()
        {
            if (m_InfoMap.Count > 0) { return; }

            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

            TextAsset txt;

            if (BundleDownLoader.isUseBundle == false)
            {
                txt = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/PCPSkillTBL.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                AssetBundle xmlbundle;
                xmlbundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                txt = xmlbundle.Load("PCPSkillTBL", typeof(TextAsset)) as TextAsset;
            }

            System.IO.StringReader sr = new System.IO.StringReader(txt.ToString());
            string xmlText = sr.ReadToEnd();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlText);

            System.Xml.XmlNodeList nodes = xmlDoc.SelectNodes("root/PCPSkillTBL");

            foreach (System.Xml.XmlNode nd in nodes)
            {
                int Index = 0;

                PCPSKillProtoInfo Info = new PCPSKillProtoInfo();

                // Child order per row: kind (0..255), unlock level, then the three buff IDs.
                byte CharKind = Convert.ToByte(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                Info.m_OepnLevel = Convert.ToInt16(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                Info.m_BufID1 = Convert.ToInt32(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                Info.m_BufID2 = Convert.ToInt32(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                Info.m_BufID3 = Convert.ToInt32(nd.ChildNodes.Item(Index).InnerText);
                Index++;

                // Rows for the same kind collect in file order until the sort below.
                if (!m_InfoMap.ContainsKey(CharKind))
                {
                    m_InfoMap.Add(CharKind, new List<PCPSKillProtoInfo>());
                }

                m_InfoMap[CharKind].Add(Info);
            }


            // Sorting after every row is loaded is what allows CaclBaseStat to stop at the first
            // locked row.
            PCPSkillProtoCompare Comapare = new PCPSkillProtoCompare();

            foreach (List<PCPSKillProtoInfo> InfoList in m_InfoMap.Values)
            {
                InfoList.Sort(Comapare);
            }
        }
    }


    internal class PCPSkillProtoCompare : IComparer<PCPSKillProtoInfo>
    {
        public PCPSkillProtoCompare()
        {
        }

        /// <summary>
        /// Orders rows by m_OepnLevel, lowest first. Equal levels return 0, so rows sharing a level
        /// can end in any order after List.Sort.
        /// </summary>
        public int Compare(PCPSKillProtoInfo Info1, PCPSKillProtoInfo Info2)
        {
            if (Info1.m_OepnLevel < Info2.m_OepnLevel)
            {
                return -1;
            }
            else if (Info1.m_OepnLevel == Info2.m_OepnLevel)
            {
                return 0;
            }
            else if (Info1.m_OepnLevel > Info2.m_OepnLevel)
            {
                return 1;
            }

            return 0;
        }
    }
}

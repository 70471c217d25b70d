/*
 * Loads dungeon layout rows from the DungeonGenerate XML asset and answers which scene and which
 * room IDs an act uses. Each row adds a scene name to an attribute's scene list and adds a
 * second-step ID under its first-step ID for that scene. An act number's parity picks the
 * attribute through GetDungeonType. GetSceanName then draws a random scene for that attribute.
 * Generate shuffles that scene's first-step IDs and draws one second-step ID for each. Both draws
 * use the caller's Random, so the same seed and call order repeat the same result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Random = System.Random;

using ZenriMex;

namespace ProtoData
{
    static public class DungeonGenerateProto
    {
        /// <summary>
        /// Attribute, then scene name, then first-step ID, mapped to all second-step IDs seen for
        /// that combination.
        /// </summary>
        static Dictionary<byte, Dictionary<string, Dictionary<byte, List<byte>>>> m_DungeonIDMap = new Dictionary<byte, Dictionary<string, Dictionary<byte, List<byte>>>>();
        /// <summary>
        /// Scene names are added once per row, so a scene with more rows is proportionally more
        /// likely to be drawn by GetSceanName.
        /// </summary>
        static Dictionary<byte, List<string>> m_SceanNameMapByAttr = new Dictionary<byte, List<string>>();
        /// <summary>
        /// Each distinct scene name once, in first-seen order.
        /// </summary>
        static List<string> m_SceanNameList = new List<string>();

        static public void Clear()
        {
            m_DungeonIDMap.Clear();
            m_SceanNameList.Clear();
            m_SceanNameMapByAttr.Clear();
        }

        static void ReadXml()
        {
            // Loads only while the nested map is empty; Clear resets all three collections so they
            // reload together.
            if (m_DungeonIDMap.Count == 0)
            {
                XmlDocument xmlDoc = new XmlDocument();
                TextAsset textAsset;
                if (BundleDownLoader.isUseBundle == false)
                {
                    textAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/DungeonGenerate.xml", typeof(TextAsset)) as TextAsset;
                }
                else
                {
                    var xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");

                    textAsset = xmlBundle.Load("DungeonGenerate", typeof(TextAsset)) as TextAsset; ;
                }
                System.IO.StringReader sr = new System.IO.StringReader(textAsset.ToString());
                string strXml = sr.ReadToEnd();

                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strXml);
                XmlNodeList Root = xmlDoc.SelectNodes("root/DungeonGenerate");
                foreach (XmlNode entry in Root)
                {
                    int i = 0;
                    string SceanName = entry.ChildNodes[i].InnerText; i++;
                    // ToByte limits IDs and the attribute to 0 to 255; larger values throw during
                    // the load.
                    byte IDStep1 = System.Convert.ToByte(entry.ChildNodes[i].InnerText); i++;
                    byte IDStep2 = System.Convert.ToByte(entry.ChildNodes[i].InnerText); i++;
                    byte Attribute = System.Convert.ToByte(entry.ChildNodes[i].InnerText); i++;

                    if (!m_SceanNameMapByAttr.ContainsKey(Attribute))
                    {
                        m_SceanNameMapByAttr.Add(Attribute, new List<string>());
                    }
                    m_SceanNameMapByAttr[Attribute].Add(SceanName);
                    if (m_DungeonIDMap.ContainsKey(Attribute) == false)
                        m_DungeonIDMap.Add(Attribute, new Dictionary<string, Dictionary<byte, List<byte>>>());
                    if(m_DungeonIDMap[Attribute].ContainsKey(SceanName) == false)
                        m_DungeonIDMap[Attribute].Add(SceanName, new Dictionary<byte, List<byte>>());
                    if(m_DungeonIDMap[Attribute][SceanName].ContainsKey(IDStep1) == false)
                    m_DungeonIDMap[Attribute][SceanName].Add(IDStep1, new List<byte>());
                    m_DungeonIDMap[Attribute][SceanName][IDStep1].Add(IDStep2);

                    if (!m_SceanNameList.Contains(SceanName))
                        m_SceanNameList.Add(SceanName);
                }
            }

        }

        /// <summary>
        /// Even acts map to Fire and odd acts to Forest; for example, 4 gives Fire and 7 gives
        /// Forest. A negative odd act gives remainder -1, matches no case and keeps the Forest
        /// default.
        /// </summary>
        static public GameDungeonType GetDungeonType(short ActNo)
        {
            GameDungeonType type = GameDungeonType.Forest;
            switch (ActNo % 2)
            {
                case 0:
                    type = GameDungeonType.Fire;
                    break;
                case 1:
                    type = GameDungeonType.Forest;
                    break;
            }

            return type;
        }

        /// <summary>
        /// If the act's parity type differs from the requested type, the act steps down by one,
        /// clamped to at least 1. For example, type Forest with act 4 (Fire) returns 3.
        /// </summary>
        static public short ChangeActNoByType(GameDungeonType type, short ActNo)
        {
            GameDungeonType actType = GetDungeonType(ActNo);
            if (actType != type)
            {
                short newAct = (short)(ActNo - 1);
                if (newAct <= 0)
                    newAct = 1;
                return newAct;
            }
            return ActNo;
        }

        static public string GetSceanName(short ActNo, Random RoomRandom)
        {
            ReadXml();
            GameDungeonType type = GetDungeonType(ActNo);

            lock(m_DungeonIDMap)
            {
                List<string> sceanNameList;
                if (m_SceanNameMapByAttr.TryGetValue((byte)type, out sceanNameList))
                {
                    // Next(Count) returns an index from 0 to Count - 1. The list always holds at
                    // least one name, because it is created only alongside its first Add.
                    return sceanNameList[RoomRandom.Next(sceanNameList.Count)];
                }
                return null;
            }
        }

        /// <summary>
        /// Both out lists are always assigned. They stay empty when the act's attribute or the
        /// named scene has no data.
        /// </summary>
        static public void Generate(short ActNo, string SceanName, Random RoomRandom, out List<byte> DungeonIDList, out List<byte> GenIDList)
        {
            ReadXml();

            int Count = 2 + ActNo / 5;
            if (Count > 6)
                Count = 6;

            GameDungeonType type = GetDungeonType(ActNo);

            DungeonIDList = new List<byte>();
            GenIDList = new List<byte>();

            lock (m_DungeonIDMap)
            {
                Dictionary<string, Dictionary<byte, List<byte>>> attributeInfo;
                Dictionary<byte, List<byte>> sceanInfo;

                if (m_DungeonIDMap.TryGetValue((byte)type, out attributeInfo) && attributeInfo.TryGetValue(SceanName, out sceanInfo))
                {
                    // Every first-step ID of the scene is used, in shuffled order.
                    byte[] IDArray = sceanInfo.Keys.ToArray();
                    RandomSort(IDArray, RoomRandom);
                    DungeonIDList.AddRange(IDArray);
                    for (int i = 0, j = DungeonIDList.Count; i < j; ++i)
                    {
                        List<byte> StepIDList = sceanInfo[DungeonIDList[i]];
                        // One second-step ID is drawn for each first-step ID, so GenIDList lines
                        // up index for index with DungeonIDList.
                        GenIDList.Add(StepIDList[RoomRandom.Next(StepIDList.Count)]);
                    }
                }
            }
        }
        

        /// <summary>
        /// Shuffles the array in place with a Fisher-Yates pass over indices from the end down to
        /// 1. If ID 10 is present, it is then swapped into the last slot; for example, [10, 3, 7]
        /// becomes [7, 3, 10].
        /// </summary>
        static void RandomSort(byte[] IDArray, Random RoomRandom)
        {
            if (IDArray.Length > 1)
            {
                for (int i = IDArray.Length - 1; i > 0; --i)
                {
                    int k = RoomRandom.Next(i + 1);
                    byte temp = IDArray[i];
                    IDArray[i] = IDArray[k];
                    IDArray[k] = temp;
                }
                 // The pin runs after the shuffle, so ID 10 always ends last while the other IDs
                 // stay randomly ordered.
                 int index = Array.IndexOf(IDArray, (byte)10);
                 if(index >= 0 && index != IDArray.Length - 1)
                 {

                     byte temp = IDArray[IDArray.Length - 1];
                     IDArray[index] = temp;
                     IDArray[IDArray.Length - 1] = (byte)10;
                 }
            }

        }

        /// <summary>
        /// Searches attributes in dictionary order and returns the map of the first one that holds
        /// the scene. The out value is null when no attribute has it, because a failed TryGetValue
        /// sets it to null. The returned map is the cached object itself.
        /// </summary>
        static public void GetGenData(string SceanName, out Dictionary<byte, List<byte>> GenDataMap)
        {
            ReadXml();
            GenDataMap = null;

            foreach (KeyValuePair<byte, Dictionary<string, Dictionary<byte, List<byte>>>> kvPair in m_DungeonIDMap)
            {
                if (kvPair.Value.TryGetValue(SceanName, out GenDataMap))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the cached list itself, not a copy.
        /// </summary>
        static public List<string> GetSceanNameList()
        {
            ReadXml();
            return m_SceanNameList;
        }

    }
}

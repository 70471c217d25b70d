/*
 * Serves gem gold and cash costs, read once from the Gem_MakeGold XML asset. Each row carries a
 * use type, a grade, a source grade and a value. ReadXml routes each row by use type into one of
 * five tables, and only reinforce costs are keyed by both grades. Every getter locks
 * m_CreateGoldMap, runs the load check, and returns 0 when no cost exists for its key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;

namespace ProtoData
{
	public static class GemMakeGoldProto
	{
        /// <summary>
        /// Create costs by grade. Its lock also guards the other four tables and the load, and its
        /// Count alone decides whether the asset is loaded.
        /// </summary>
        private static Dictionary<byte, Int32>	m_CreateGoldMap = new Dictionary<byte, Int32>();
        /// <summary>
        /// Reinforce costs by target grade, then by source grade.
        /// </summary>
        private static Dictionary<byte, Dictionary<byte, Int32>>	m_ReinforceGoldMap = new Dictionary<byte, Dictionary<byte,Int32>>();
        private static Dictionary<byte, Int32>	m_FusionGoldMap = new Dictionary<byte, Int32>();
        private static Dictionary<byte, Int32>	m_UnEquipGoldMap = new Dictionary<byte, Int32>();
        private static Dictionary<byte, Int32>	m_OpenGemsSlotCashMap = new Dictionary<byte, Int32>();

        public static Int32 GetMakeGold(byte itemGrade)
        {
            lock (m_CreateGoldMap)
            {
                ReadXml();

                Int32 Retvalue = 0;

                // TryGetValue leaves Retvalue at 0 for a missing grade, so the result is either
                // the stored cost or 0.
                if (m_CreateGoldMap.TryGetValue(itemGrade, out Retvalue))
                {
                    return Retvalue;
                }
                return Retvalue;
            }
        }

        public static Int32 GetReinforceGold(byte Grade, byte SrcGrade)
        {
            lock (m_CreateGoldMap)
            {
                // A missing grade or source grade throws KeyNotFoundException, which is caught
                // here and returns 0; the catch also turns any load failure into 0.
                try
                {
                    ReadXml();
                    return m_ReinforceGoldMap[Grade][SrcGrade];
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// As with the reinforce getter, any exception, including a failed load, comes back as 0.
        /// </summary>
        public static Int32 GetFusionGold(byte Grade)
        {
            lock (m_CreateGoldMap)
            {
                try
                {
                    ReadXml();
                    return m_FusionGoldMap[Grade];
                }
                catch
                {
                    return 0;
                }
            }
        }

        public static Int32 GetUnEquipGold(byte Grade)
        {
            lock (m_CreateGoldMap)
            {
                try
                {
                    ReadXml();
                    return m_UnEquipGoldMap[Grade];
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The value comes from the OpenGemSlot rows, keyed by grade alone.
        /// </summary>
        public static Int32 GetOpenGemSlotCash(byte Grade)
        {
            lock (m_CreateGoldMap)
            {
                try
                {
                    ReadXml();
                    return m_OpenGemsSlotCashMap[Grade];
                }
                catch
                {
                    return 0;
                }
            }
        }

        private static void	ReadXml()
        {
            // The asset counts as loaded only once at least one Create row exists; the other
            // tables are not checked.
            if (m_CreateGoldMap.Count > 0)
                return;

            XmlDocument doc = new XmlDocument();

            TextAsset asset;

            if(!BundleDownLoader.isUseBundle)
                asset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/Gem_MakeGold.xml", typeof(TextAsset)) as TextAsset;
            else
            {
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                asset = bundle.Load("Gem_MakeGold", typeof(TextAsset)) as TextAsset;
            }

		    StringReader sr = new StringReader(asset.ToString());
            string xmlString = sr.ReadToEnd();

            doc.XmlResolver = null;
            doc.LoadXml(xmlString);

            XmlNodeList nodeList = doc.SelectNodes("root/Gem_MakeGold");

            foreach (XmlNode node in nodeList)
            {
                int index = 0;

                // Four columns by position. The source grade is read for every row but is only
                // used for Reinforce.
                eGemGoldUseType UseType = (eGemGoldUseType)Convert.ToByte(node.ChildNodes[index].InnerText);           index++;
                byte Grade = Convert.ToByte(node.ChildNodes[index].InnerText);                                          index++;
                byte SrcGrade = Convert.ToByte(node.ChildNodes[index].InnerText);                                       index++;
                Int32 Value = Convert.ToInt32(node.ChildNodes[index].InnerText);                                        index++;

                // Use types outside the five cases are skipped. Dictionary.Add throws on a
                // repeated key, which ends the load with earlier rows kept.
                switch(UseType)
                {
                    case eGemGoldUseType.Create: m_CreateGoldMap.Add(Grade, Value); break;
                    
                    case eGemGoldUseType.Reinforce: 
                        if(!m_ReinforceGoldMap.ContainsKey(Grade))
                        {
                            m_ReinforceGoldMap.Add(Grade, new Dictionary<byte, int>());
                        }

                        m_ReinforceGoldMap[Grade].Add(SrcGrade, Value);
                        break;

                    case eGemGoldUseType.Fusion: m_FusionGoldMap.Add(Grade, Value); break;
                    case eGemGoldUseType.UnEquip: m_UnEquipGoldMap.Add(Grade, Value); break;
                    case eGemGoldUseType.OpenGemSlot: m_OpenGemsSlotCashMap.Add(Grade, Value); break;
                }
            }
        }
	}
}

/*
 * Holds, per gem type, the buffs a gem may carry and how each buff's value grows with gem grade
 * and reinforcement. The data is read once from the Gem_GradOption XML asset. GetRandBuffID picks
 * one of a gem type's buffs uniformly at random, and AddGradeOptionVlu returns a copy of a buff
 * with one option slot rescaled. Both public methods run the private load check first, then read
 * the shared table and Random under a lock on the table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using ZenriMex;

namespace ProtoData
{
	public class GemOptionProtoInfo
	{
        public Int32    m_BuffID;
        public Int32    m_BuffAddPer;
        public byte     m_BuffOptionPos;
	}

	public static class GemGradeOptionProto
	{
        private static Dictionary<eGemType, Dictionary<Int32, GemOptionProtoInfo>>	m_InfoMap = new Dictionary<eGemType, Dictionary<Int32, GemOptionProtoInfo>>();
		/// <summary>
		/// One shared generator. System.Random is not thread-safe, so it is only used inside the
		/// lock.
		/// </summary>
		private static System.Random m_Random = new System.Random();
        

        public static Int32 GetRandBuffID(eGemType GemType)
        {
            ReadXml();
            lock (m_InfoMap)
            {
                Dictionary<Int32, GemOptionProtoInfo> pInfo;

                if (m_InfoMap.TryGetValue(GemType, out pInfo))
                {
                    // Copies the buff IDs for the gem type and picks one index uniformly; returns
                    // 0 when the gem type has no rows.
                    Int32[] RandArray = pInfo.Keys.ToArray();
                    return RandArray[m_Random.Next(0, RandArray.Length)];
                }
            }

            return 0;
        }

        public static SummonsBFSKillInfo AddGradeOptionVlu(eGemType GemType, byte Grade, byte Reinfoce, SummonsBFSKillInfo BuffInfo)
        {
            ReadXml();
            // Works on a clone so the caller's BuffInfo is not changed. The clone comes back
            // unchanged when the gem type or BuffInfo.ID has no row, or when the stored position
            // is not 1 to 4.
            SummonsBFSKillInfo RetBuffInfo = BuffInfo.Clone();

            lock(m_InfoMap)
            {
                Dictionary<Int32, GemOptionProtoInfo> pStupidInfo;


                GemOptionProtoInfo pInfo;

                if(m_InfoMap.TryGetValue(GemType,out pStupidInfo))
                {
                    if(pStupidInfo.TryGetValue(BuffInfo.ID,out pInfo))
                    {
                        // The base is always OptionVlu1, whichever slot is written. Example:
                        // OptionVlu1 100, m_BuffAddPer 5 and Grade 3 give 115; Reinforce 2 scales
                        // that by 1.2 to 138, which is truncated to int.
                        float CalGrade = RetBuffInfo.OptionVlu1 + (pInfo.m_BuffAddPer * Grade);
                        float CalReinforce = CalGrade * (1.0f + (float)Reinfoce*0.1f);

                        switch(pInfo.m_BuffOptionPos)
                        {
                            case 1:     RetBuffInfo.OptionVlu1 = (int)CalReinforce; break;
                            case 2:     RetBuffInfo.OptionVlu2 = (int)CalReinforce; break;
                            case 3:     RetBuffInfo.OptionVlu3 = (int)CalReinforce; break;
                            case 4:     RetBuffInfo.OptionVlu4 = (int)CalReinforce; break;
                        }
                    }
                }
            }

            return RetBuffInfo;
        }

        private static void	ReadXml()
        {
            if (m_InfoMap.Count > 0)
                return;

            XmlDocument doc = new XmlDocument();

            TextAsset asset;

            if(!BundleDownLoader.isUseBundle)
                asset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/Gem_GradOption.xml", typeof(TextAsset)) as TextAsset;
		    
            else
            {
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");

                asset = bundle.Load("Gem_GradOption", typeof(TextAsset)) as TextAsset;
            }

            StringReader sr = new StringReader(asset.ToString());
		    string xmlString = sr.ReadToEnd();

            doc.XmlResolver = null;
		    doc.LoadXml(xmlString);

		    XmlNodeList nodeList = doc.SelectNodes("root/Gem_GradeOption");
		    
            foreach (XmlNode node in nodeList)
		    {
				int index = 0;
                GemOptionProtoInfo pInfo = new GemOptionProtoInfo();

                // Columns by position: gem type, buff ID, option slot, then the per-grade add
                // value. A buff ID repeated within one gem type makes Add throw and halts the
                // load.
                eGemType type = (eGemType)Convert.ToByte(node.ChildNodes[index].InnerText);           index++;
                pInfo.m_BuffID = Convert.ToInt32(node.ChildNodes[index].InnerText);                   index++;
                pInfo.m_BuffOptionPos = Convert.ToByte(node.ChildNodes[index].InnerText);              index++;
                pInfo.m_BuffAddPer = Convert.ToInt32(node.ChildNodes[index].InnerText);              index++;

                if (!m_InfoMap.ContainsKey(type))
                {
                    m_InfoMap.Add(type, new Dictionary<int, GemOptionProtoInfo>());
                }

                m_InfoMap[type].Add(pInfo.m_BuffID, pInfo);
            }
        }

	}
}

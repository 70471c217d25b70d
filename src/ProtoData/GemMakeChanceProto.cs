/*
 * Rolls the gem stones produced when source items are combined. GetMakeGemChange looks up each
 * source item's grade and type in the Gem_MakeChance table, sums the four per-gem-type chances
 * across items and averages the item grades into a base grade. MakeGemStone then makes four
 * independent rolls per gem type, one per grade offset. It builds each success through
 * NewGemStoneInfo, which clamps the grade and draws buffs from GemGradeOptionProto, and sorts the
 * results by chance, highest first. The table is loaded once on first use and shared by all
 * callers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using ZenriMex;

namespace ProtoData
{
	/// <summary>
	/// A table row's chance values, tagged with the gem type they apply to.
	/// </summary>
	public class GemMakeChanceProtoInfo : GemMakeChancePerInfo
	{
		public   eGemType m_GemType;
	}

    /// <summary>
    /// Four chances out of 10000: a stone one grade below, equal to, one above and two above the
    /// base grade. When summed across source items a value can reach or pass 10000, and such a roll
    /// always succeeds.
    /// </summary>
    public class GemMakeChancePerInfo
    {
        public int m_MinusGradePer;
        public int m_EqualGradePer;
        public int m_PlusGradePer;
        public int m_2PlusGradePer;
    }

    /// <summary>
    /// One produced stone: its type, clamped grade, the chance that produced it, a buff, and an
    /// optional second buff (0 when none).
    /// </summary>
    public class GemStoneMakingInfo
    {
        public eGemType m_GemType;
        public byte m_Grade;
        public Int32 m_MakePer;
        public int m_BuffID;
        public int m_BuffID2;
    }

    public static class GemMakeChanceProto
    {
		/// <summary>
		/// Rows by item grade, then by item type. Each list holds one entry per matching row in the
		/// asset.
		/// </summary>
		private static Dictionary<byte, Dictionary<eItemType, List<GemMakeChanceProtoInfo >>> m_InfoMap = new Dictionary<byte, Dictionary<eItemType, List<GemMakeChanceProtoInfo>>>();
		/// <summary>
		/// Shared generator for the result rolls and the second-buff draws; no lock is taken around
		/// it in this class.
		/// </summary>
		private static System.Random m_Random = new System.Random();

        public static void    MakeGemStone(List<Int32> SrsItemIDs, out List<GemStoneMakingInfo> RetGemStones)
        {
            ReadXml();
            RetGemStones = new List<GemStoneMakingInfo>();
            byte BaseGemGrade;
            Dictionary<eGemType, GemMakeChancePerInfo> ChancePerInfos;

            GetMakeGemChange(SrsItemIDs, out BaseGemGrade, out ChancePerInfos);

            // Each of the four offsets is rolled independently, so one gem type can yield zero to
            // four stones. Example: a summed m_EqualGradePer of 6000 succeeds when Next returns 0
            // to 5999, a 60% chance.
            foreach(var pInfo in ChancePerInfos)
            {
                if(m_Random.Next(0, 10000) < pInfo.Value.m_MinusGradePer)
                {
                    GemStoneMakingInfo pNewInfo = NewGemStoneInfo(BaseGemGrade, pInfo.Key, pInfo.Value.m_MinusGradePer, -1);
                    RetGemStones.Add(pNewInfo);
                }

                if(m_Random.Next(0, 10000) < pInfo.Value.m_EqualGradePer)
                {
                    GemStoneMakingInfo pNewInfo = NewGemStoneInfo(BaseGemGrade, pInfo.Key, pInfo.Value.m_EqualGradePer, 0);
                    RetGemStones.Add(pNewInfo);
                }

                if(m_Random.Next(0, 10000) < pInfo.Value.m_PlusGradePer)
                {
                    GemStoneMakingInfo pNewInfo = NewGemStoneInfo(BaseGemGrade, pInfo.Key, pInfo.Value.m_PlusGradePer, 1);
                    RetGemStones.Add(pNewInfo);
                }

                if(m_Random.Next(0, 10000) < pInfo.Value.m_2PlusGradePer)
                {
                    GemStoneMakingInfo pNewInfo = NewGemStoneInfo(BaseGemGrade, pInfo.Key, pInfo.Value.m_2PlusGradePer, 2);
                    RetGemStones.Add(pNewInfo);
                }
            }

            // Sorted by m_MakePer from highest to lowest. List.Sort is not stable, so stones with
            // equal chances may come out in any order.
            RetGemStones.Sort(CompareGemMakePer); 
        }

        public static void    GetMakeGemChange(List<Int32> SrsItemIDs, out byte BaseGemGrade, out Dictionary<eGemType, GemMakeChancePerInfo> ChancePerInfos)
        {
            ReadXml();
            BaseGemGrade = 1;
            ChancePerInfos = new Dictionary<eGemType,GemMakeChancePerInfo>();

            // The grade of every item found is summed, including items whose grade and type have
            // no chance rows.
            int SumGrade = 0;


            foreach(Int32 ItemID in SrsItemIDs)
            {
                // IDs that ItemProto does not know add nothing to the sums but still count in the
                // divisor below.
                ItemProtoInfo pItemInfo = ItemProto.GetItemInfo(ItemID);

                if(pItemInfo != null)
                {
                    Dictionary<eItemType, List<GemMakeChanceProtoInfo>> pItemGradeInfo = null;
                    if (m_InfoMap.TryGetValue(pItemInfo.m_Grade, out pItemGradeInfo))
	                {
                        List<GemMakeChanceProtoInfo> pGradeInfo = null;
                        if (m_InfoMap[pItemInfo.m_Grade].TryGetValue((eItemType)pItemInfo.m_Type, out pGradeInfo))
                        {
                            foreach(GemMakeChanceProtoInfo pInfo in pGradeInfo)
                            {
                                if(!ChancePerInfos.ContainsKey(pInfo.m_GemType))
                                {
                                    ChancePerInfos.Add(pInfo.m_GemType, new GemMakeChancePerInfo());
                                }

                                // Chances add up across source items and across rows with the same
                                // gem type. Example: two items that each give 3000 for one gem
                                // type make 6000.
                                ChancePerInfos[pInfo.m_GemType].m_MinusGradePer += pInfo.m_MinusGradePer;
                                ChancePerInfos[pInfo.m_GemType].m_EqualGradePer += pInfo.m_EqualGradePer;
                                ChancePerInfos[pInfo.m_GemType].m_PlusGradePer += pInfo.m_PlusGradePer;
                                ChancePerInfos[pInfo.m_GemType].m_2PlusGradePer += pInfo.m_2PlusGradePer;
                            }
                        }
	                }

                    SumGrade += pItemInfo.m_Grade;
                }
            }

            // Rounded-up average over all IDs passed. Example: grades 2, 3 and 3 give 8/3, about
            // 2.67, so the base grade is 3; one grade 4 item plus one unknown ID gives 4/2 = 2.
            BaseGemGrade = (byte)Math.Ceiling((float)SumGrade/(float)SrsItemIDs.Count);
        }

        private static GemStoneMakingInfo NewGemStoneInfo(byte BaseGemGrade, eGemType GemType, int MakePer, int AddGrade)
        {
            ReadXml();
            GemStoneMakingInfo RetGemInfo = new GemStoneMakingInfo();

            RetGemInfo.m_GemType = GemType;
            RetGemInfo.m_MakePer = MakePer;
            // The byte result is forced into 1 to 6. Example: base 1 with offset -1 gives 0, which
            // is raised to 1; base 6 with offset +2 gives 8, which is lowered to 6.
            RetGemInfo.m_Grade = (byte)(BaseGemGrade + AddGrade);

            if(RetGemInfo.m_Grade < 1)
            {
                RetGemInfo.m_Grade = 1;
            }

            if (RetGemInfo.m_Grade > 6)
            {
                RetGemInfo.m_Grade = 6;
            }

            // The first buff is always drawn. It is 0 when GemGradeOptionProto has no buffs for
            // this gem type.
            RetGemInfo.m_BuffID = GemGradeOptionProto.GetRandBuffID(GemType);

            // Second-buff chance by grade: grade 3 is 500 in 10000 (5%), grade 4 is 8%, grade 5 is
            // 10% and grade 6 is 25%; grades 1 and 2 never get one. The second draw is
            // independent, so it can repeat the first buff.
            switch (RetGemInfo.m_Grade)
			{
			    case 3: if(m_Random.Next(0, 10000) < 500) { RetGemInfo.m_BuffID2 = GemGradeOptionProto.GetRandBuffID(GemType); } break;
                case 4: if (m_Random.Next(0, 10000) < 800) { RetGemInfo.m_BuffID2 = GemGradeOptionProto.GetRandBuffID(GemType); } break;
                case 5: if (m_Random.Next(0, 10000) < 1000) { RetGemInfo.m_BuffID2 = GemGradeOptionProto.GetRandBuffID(GemType); } break;
                case 6: if (m_Random.Next(0, 10000) < 2500) { RetGemInfo.m_BuffID2 = GemGradeOptionProto.GetRandBuffID(GemType); } break;
            }

            return RetGemInfo;
        }

        /// <summary>
        /// Returns 1 when x has the lower chance, which puts higher chances first.
        /// </summary>
        private static int CompareGemMakePer(GemStoneMakingInfo x, GemStoneMakingInfo y)
        {
            if (x.m_MakePer == y.m_MakePer)
            {
                return 0;
            }
            else if (x.m_MakePer < y.m_MakePer)
            {
                return 1;
            }

            return -1;
        }

        private static void	ReadXml()
        {
            if (m_InfoMap.Count > 0)
                return;

            XmlDocument doc = new XmlDocument();

            TextAsset asset;

            if(!BundleDownLoader.isUseBundle)
                asset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/Gem_MakeChance.xml", typeof(TextAsset)) as TextAsset;
		    
            else
            {
                AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                asset = bundle.Load("Gem_MakeChance", typeof(TextAsset)) as TextAsset;
            }

            StringReader sr = new StringReader(asset.ToString());
		    string xmlString = sr.ReadToEnd();

            doc.XmlResolver = null;
		    doc.LoadXml(xmlString);

		    XmlNodeList nodeList = doc.SelectNodes("root/Gem_MakeChance");
		    
            foreach (XmlNode node in nodeList)
		    {
                int index = 0;
                GemMakeChanceProtoInfo pInfo = new GemMakeChanceProtoInfo();

                // Seven columns by position: item grade, item type, gem type, then the four
                // chances in minus, equal, plus and plus-two order.
                byte Grade = Convert.ToByte(node.ChildNodes[index].InnerText);                      index++;
                eItemType Type = (eItemType)Convert.ToByte(node.ChildNodes[index].InnerText);       index++;
                pInfo.m_GemType = (eGemType)Convert.ToByte(node.ChildNodes[index].InnerText);       index++;
                pInfo.m_MinusGradePer = Convert.ToInt32(node.ChildNodes[index].InnerText);          index++;
                pInfo.m_EqualGradePer = Convert.ToInt32(node.ChildNodes[index].InnerText);          index++;
                pInfo.m_PlusGradePer = Convert.ToInt32(node.ChildNodes[index].InnerText);           index++;
                pInfo.m_2PlusGradePer = Convert.ToInt32(node.ChildNodes[index].InnerText);          index++;

                if (!m_InfoMap.ContainsKey(Grade))
                {
                    m_InfoMap.Add(Grade, new Dictionary<eItemType, List<GemMakeChanceProtoInfo>>());
                }

                if (!m_InfoMap[Grade].ContainsKey(Type))
                {
                    m_InfoMap[Grade].Add(Type, new List<GemMakeChanceProtoInfo>());
                }

                m_InfoMap[Grade][Type].Add(pInfo);
            }
        }
	}
}

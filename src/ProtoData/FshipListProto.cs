/*
 * Loads per-rank friendship settings (an Int32 m_MaxIntimayPoint and two byte cash values) from
 * the Fship_List XML asset into a static table keyed by rank, once per process. GetInfo runs the
 * load check on every call and returns null for a rank with no row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;

namespace ProtoData
{
    public class FshipProtoInfo
    {
        public byte m_Rank;
        public Int32 m_MaxIntimayPoint;
        public Byte m_FirstCash;
        public Byte m_RepeatCash;
    }

	public static class FshipListProto
	{
		private static Dictionary<Byte, FshipProtoInfo>	m_InfoMap = new Dictionary<Byte, FshipProtoInfo>();

		public static void	ReadXml()
		{
			if (m_InfoMap.Count > 0)
				return;

			XmlDocument doc = new XmlDocument();

			TextAsset asset;

			if(!BundleDownLoader.isUseBundle)
				asset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/Fship_List.xml", typeof(TextAsset)) as TextAsset;
			else
			{
				AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
				asset = bundle.Load("Fship_List", typeof(TextAsset)) as TextAsset;
			}

			StringReader sr = new StringReader(asset.ToString());
			string xmlString = sr.ReadToEnd();

			doc.XmlResolver = null;
			doc.LoadXml(xmlString);

		    XmlNodeList nodeList = doc.SelectNodes("root/Fship_List");
		    
            foreach (XmlNode node in nodeList)
            {
                int index = 0;
                // Any row that fails to parse, or that repeats a rank already stored, is skipped
                // by the empty catch; the remaining rows still load.
                try
                {
                    FshipProtoInfo pInfo = new FshipProtoInfo();

					// Four columns by position: rank, m_MaxIntimayPoint, first cash, repeat cash.
					// A byte column outside 0 to 255 throws and drops the row.
					pInfo.m_Rank = Convert.ToByte(node.ChildNodes[index].InnerText); index++;
					pInfo.m_MaxIntimayPoint= Convert.ToInt32(node.ChildNodes[index].InnerText); index++;
					pInfo.m_FirstCash = Convert.ToByte(node.ChildNodes[index].InnerText); index++;
					pInfo.m_RepeatCash = Convert.ToByte(node.ChildNodes[index].InnerText); index++;

					m_InfoMap.Add(pInfo.m_Rank, pInfo);
				}
                catch
                {
                }
            }
		}

        public static FshipProtoInfo GetInfo(byte Rank)
		{
            ReadXml();
			FshipProtoInfo pInfo;
			if (m_InfoMap.TryGetValue(Rank, out pInfo))
            {
				return pInfo;
			}
			
			return null;
		}
	}
}

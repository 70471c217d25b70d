 /*
  * Loads the AQList table and its localized descriptions into static dictionaries on first use,
  * then answers lookups by ID. Every public query calls ReadXml. ReadXml returns at once when
  * m_InfoMap already has entries; otherwise it loads the text table first, so each row can copy
  * its description. Rows are also indexed by their next ID, which lets GetMomQuestID find the row
  * that leads to a given one. ReadTextXml with reload refreshes descriptions in place, and Clear
  * empties the maps so the next query loads again.
  */
 using System;
 using System.Collections;
 using System.Collections.Generic;
 using System.Linq;
 using UnityEngine; 
 using System.IO;
 using System.Xml;
 using ZenriMex;
 
 namespace ProtoData
 {	 
    /// <summary>
    /// One AQList row as filled by ReadXml; m_MissionList gets exactly three entries, Mission_No_1
    /// to Mission_No_3, zeros included.
    /// </summary>
    public class AQListProtoInfo
    {
		public int m_ID;
		public int m_NextID;
		public eAQType m_AQType;
		public int m_RewarID;
		public string m_Desc;
		public int  m_PgsID;
		public List<int> m_MissionList = new List<int>();
    }

	public class AQListProtoText
	{
		// ID
		public int m_ID;

		// Desc
		public string m_Desc;
	}

    public static class AQListProto
    {
        private static Dictionary<int, AQListProtoInfo> m_InfoMap = new Dictionary<int, AQListProtoInfo>();
		private static Dictionary<int, AQListProtoText> m_TextInfoMap = new Dictionary<int, AQListProtoText>();

		/// <summary>
		/// Maps a row's m_NextID to that row's m_ID; for example, row 5 with Next_No 6 is stored as
		/// 6 → 5. Rows whose Next_No is 0 are left out.
		/// </summary>
		private static Dictionary<int, int> m_HaveNextQuestMap = new Dictionary<int, int>();

		private static int m_MaxAQID = 0;

		public static List<AQListProtoInfo> AllAQList
		{
			get 
			{ 
				ReadXml();
				return m_InfoMap.Values.ToList();
			}
		}

		public static int maxQAID
		{
			get 
			{ 
				ReadXml();

				return m_MaxAQID;
			}
		}

		public static void Clear()
		{
			m_HaveNextQuestMap.Clear();
			m_InfoMap.Clear();
			m_TextInfoMap.Clear();
		}


		/// <summary>
		/// Fills m_TextInfoMap from the localized AQList_ST document, reading each entry's first
		/// child as the ID and its second child as the text, by position rather than by tag.
		/// Without reload it does nothing once the map has entries. With reload it clears the map
		/// and also overwrites m_Desc on rows already loaded. A null document leaves the map empty.
		/// </summary>
		public static void ReadTextXml(bool reload = false)
		{
			if (reload == false)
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

			XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("AQList_ST");
			if (xmlDoc == null)
			{
				return;
			}

			XmlNodeList nodeList = xmlDoc.SelectNodes("root/AQList");

			foreach (XmlNode node in nodeList)
			{
				
				int nodeIndex = 0;
				AQListProtoText info = new AQListProtoText();

				info.m_ID = Convert.ToInt32(node.ChildNodes[nodeIndex].InnerText);
				nodeIndex++;
				info.m_Desc = node.ChildNodes[nodeIndex].InnerText;
				nodeIndex++;

				if (reload && m_InfoMap.Count > 0)
				{
					if (m_InfoMap.ContainsKey(info.m_ID))
					{
						m_InfoMap[info.m_ID].m_Desc = info.m_Desc;
					}
				}

				// A repeated ID in the text table makes Add throw.
				m_TextInfoMap.Add(info.m_ID, info);
			}

		}

        private static void ReadXml()
        {
            // An empty map counts as not yet loaded, so a table that yields no rows is read again
            // on every query.
            if (m_InfoMap.Count > 0)
            {
                return;
            }

			// The text must come first because each row below copies its description out of
			// m_TextInfoMap.
			ReadTextXml();

			XmlDocument xmlDoc = new XmlDocument();
			TextAsset xmlTextAsset; 
			
			if(BundleDownLoader.isUseBundle == false)
			{				
				xmlTextAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath+"/BundleResources/xml/AQList.xml",
				                                                            typeof( TextAsset )) as TextAsset;				
			}
			else
			{
				AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
				xmlTextAsset = bundle.Load("AQList", typeof(TextAsset)) as TextAsset;
				
			}
			StringReader stringReader = new StringReader(  xmlTextAsset.ToString() );
			var data = stringReader.ReadToEnd();
			
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(data);
			
			XmlNodeList nodeList = xmlDoc.SelectNodes("root/AQList");
			
			foreach (XmlNode node in nodeList)
			{
				AQListProtoInfo info = new AQListProtoInfo();
				

				info.m_ID = Convert.ToInt32(node.SelectSingleNode("AQ_No").InnerText);
				info.m_NextID = Convert.ToInt32(node.SelectSingleNode("Next_No").InnerText);
				info.m_AQType = (eAQType)Convert.ToInt32(node.SelectSingleNode("AQ_Type").InnerText);
				info.m_MissionList.Add(Convert.ToInt32(node.SelectSingleNode("Mission_No_1").InnerText));
				info.m_MissionList.Add(Convert.ToInt32(node.SelectSingleNode("Mission_No_2").InnerText));
				info.m_MissionList.Add(Convert.ToInt32(node.SelectSingleNode("Mission_No_3").InnerText));
				info.m_RewarID = Convert.ToInt32(node.SelectSingleNode("RWD_No").InnerText);
				// A row with no localized entry gets the literal "None Text".
				info.m_Desc = !m_TextInfoMap.ContainsKey(info.m_ID) ? "None Text" : m_TextInfoMap[info.m_ID].m_Desc;
				info.m_PgsID = Convert.ToInt32(node.SelectSingleNode("AQ_to_PGS").InnerText);


				m_InfoMap.Add(info.m_ID, info);

				if (info.m_ID > m_MaxAQID)
				{
					m_MaxAQID = info.m_ID;
				}

				if (info.m_NextID != 0)
				{
					// Two rows naming the same Next_No make Add throw.
					m_HaveNextQuestMap.Add(info.m_NextID, info.m_ID);
				}
				
			}
        }
        
        public static AQListProtoInfo GetInfo(int QuestID)
        {
     		ReadXml();
            AQListProtoInfo mapInfo;
            if (m_InfoMap.TryGetValue(QuestID, out mapInfo))
                return mapInfo;
            else
                return null;
        }
        
		public static bool IsEnableID(int QuestID)
		{
			ReadXml();

			return m_InfoMap.ContainsKey(QuestID);
		}


		/// <summary>
		/// Returns the IDs of loaded rows that are neither in RegAQIDlist nor set in the bit array,
		/// with bit index m_ID - 1: ID 1 is checked at bit 0 and ID 8 at bit 7. The bit array must
		/// therefore be at least maxQAID long, or Get throws.
		/// </summary>
		public static List<int> GetAchivementsList(List<int> RegAQIDlist, BitArray DoneAchievementsBitArray)
		{
			ReadXml();
			List<int> retIDList = new List<int>();

			foreach (AQListProtoInfo info in m_InfoMap.Values)
			{
				if (RegAQIDlist.Contains(info.m_ID) == false)
				{
					if (DoneAchievementsBitArray.Get(info.m_ID - 1) == false)
					{
						retIDList.Add(info.m_ID);
					}
				}
			}

			return retIDList;

		}


		/// <summary>
		/// Returns the ID of the row whose Next_No equals QuestID. TryGetValue leaves info at 0 on
		/// a miss, so both branches give 0 when no row leads to QuestID.
		/// </summary>
		public static int GetMomQuestID(int QuestID)
		{
			ReadXml();

			int info = 0;
			if (m_HaveNextQuestMap.TryGetValue(QuestID, out info))
			{
				return info;
			}
			else
			{
				return info;
			}
		}

    }
}

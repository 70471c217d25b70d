/*
 * Loads weekly quest definitions from the WQList XML asset and their description text from the
 * localized WQList_ST document, and caches both in static dictionaries. Every lookup method calls
 * ReadXml first. ReadXml loads the data once and then returns early while the info map is
 * non-empty. It calls ReadTextXml beforehand so each quest can copy its description while it is
 * parsed. Quest IDs are also grouped by week number, and GetQuestList picks the group for the
 * current week derived from server time; Clear empties all three maps so the next lookup reloads.
 */
namespace ProtoData
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml;
	using UnityEngine;

	public static class WQListProto
	{
		static Dictionary<int, WQListProtoInfo> m_InfoMap = new Dictionary<int, WQListProtoInfo>();
		static Dictionary<int, AQListProtoText> m_TextInfoMap = new Dictionary<int, AQListProtoText>();
		/// <summary>
		/// Maps a week number (1 to 5 from GetCurrentWeekOfMonth) to the quest IDs with that week,
		/// in file order.
		/// </summary>
		static Dictionary<byte, List<int>> m_WeekofMonthMap = new Dictionary<byte, List<int>>();

		public static void Clear()
		{
			m_InfoMap.Clear();
			m_TextInfoMap.Clear();
			m_WeekofMonthMap.Clear();
		}

		public static void ReadTextXml(bool reload = false) {
			// Without reload the method does nothing once texts exist; with reload the text map is
			// rebuilt and, if quests are already loaded, their descriptions are updated in place.
			if(reload == false)	// 최초에는 여기로 진입
			{
				if (m_TextInfoMap.Count > 0)
					return;
			}
			else
				m_TextInfoMap.Clear();

			XmlDocument xDoc = LocalizeArdor.GetXmlDoc("WQList_ST");

			//if we missing ST file just let go.
			if (xDoc == null)
				return;

			XmlNodeList nodeList = xDoc.SelectNodes("root/AQList");
			foreach(XmlNode node in nodeList)
			{
				int i = 0;

				AQListProtoText pAQListProtoText = new AQListProtoText();
				// Each AQList node is read by position: the first child is the ID and the second
				// the description. A repeated ID makes Add throw.
				pAQListProtoText.m_ID = Convert.ToInt32(node.ChildNodes[i].InnerText); ++i;
				pAQListProtoText.m_Desc = node.ChildNodes[i].InnerText; ++i;

				if(reload == true && m_InfoMap.Count > 0)		// Only Desc Reload
				{
					if(m_InfoMap.ContainsKey(pAQListProtoText.m_ID) == true)
						m_InfoMap[pAQListProtoText.m_ID].m_Desc = pAQListProtoText.m_Desc;
				}

				m_TextInfoMap.Add(pAQListProtoText.m_ID, pAQListProtoText);
			}
		}

		private static void ReadXml()
		{
			if (m_InfoMap.Count > 0)
				return;

			ReadTextXml(false);

			XmlDocument xDoc = new XmlDocument();
			
			TextAsset textAsset;
			if(BundleDownLoader.isUseBundle == false)
			{
				textAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath+ @"/BundleResources/xml/WQList.xml", typeof(TextAsset)) as TextAsset;
			}
			else
			{
				AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
				textAsset = bundle.Load("WQList", typeof(TextAsset)) as TextAsset;
			}
			
			StringReader reader = new StringReader(textAsset.ToString());
			string s = reader.ReadToEnd();

			xDoc.XmlResolver = null;
			xDoc.LoadXml(s);

			XmlNodeList nodeList = xDoc.SelectNodes("root/WQList");
			foreach(XmlNode node in nodeList)
			{
				WQListProtoInfo info = new WQListProtoInfo();

				info.m_ID = Convert.ToInt32(node.SelectSingleNode("WQ_NO").InnerText);
				info.m_WeekNo = Convert.ToByte(node.SelectSingleNode("WEEK_No").InnerText);
				info.m_MissionIDList.Add(Convert.ToInt32(node.SelectSingleNode("Mission_No_1").InnerText));
				info.m_MissionIDList.Add(Convert.ToInt32(node.SelectSingleNode("Mission_No_2").InnerText));
				info.m_MissionIDList.Add(Convert.ToInt32(node.SelectSingleNode("Mission_No_3").InnerText));
				info.m_RewardID = Convert.ToInt32(node.SelectSingleNode("RWD_No").InnerText);

				// Quests without a text entry get the placeholder "None Text" rather than null.
				info.m_Desc = m_TextInfoMap.ContainsKey(info.m_ID) ? m_TextInfoMap[info.m_ID].m_Desc : "None Text";

				m_InfoMap.Add(info.m_ID, info);

				if(!m_WeekofMonthMap.ContainsKey(info.m_WeekNo))
					m_WeekofMonthMap.Add(info.m_WeekNo, new List<int>());

				m_WeekofMonthMap[info.m_WeekNo].Add(info.m_ID);
			}
		}

		public static WQListProtoInfo GetInfo(int ID)
		{
			ReadXml();

			WQListProtoInfo info;
			if (m_InfoMap.TryGetValue(ID, out info))
				return info;

			return null;
		}

		public static List<int> GetQuestList()
		{
			ReadXml();

			List<int> results = null;
			// Returns the cached list itself for the current week, or null when no quest has that
			// week number.
			if (m_WeekofMonthMap.TryGetValue(GetCurrentWeekOfMonth(), out results))
				return results;

			return null;
		}

		public static bool IsEnableID(int QuestID)
		{
			ReadXml();

			if (m_InfoMap.ContainsKey(QuestID))
				return true;

			return false;
		}

		static byte GetCurrentWeekOfMonth()
		{
			// 11월 1일은 일요일~11월 22일은 일요일이다. 2015.11.22.일요일이 1주의 시작점이고, 5주까지 반복된다.
			DateTime StartDate = new DateTime(2015, 11, 22);
			TimeSpan diffResult = ZenriMex.ServerTime.Now - StartDate;

			// Whole days since the fixed start, divided by 7, give the week count; modulo 5 plus 1
			// cycles it through 1 to 5. For example, 20 days gives 20/7 = 2 and 2 % 5 = 2, so week
			// 3, and 36 days gives 5 % 5 = 0, so week 1.
			return (byte)((diffResult.Days / 7) % 5 + 1);
		}
	}
}

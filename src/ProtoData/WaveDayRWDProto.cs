/*
 * Loads stage-threshold reward entries once from the Wave_Day_RWD XML into a static list, in file
 * order. Callers can look entries up by index or find the last entry whose stage threshold the
 * given stage has reached.
 */
namespace ProtoData
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml;
	using UnityEngine;

	public class WayDayRWDInfo
	{
		public short m_Stage;
		public int m_RwdID;
	}

	public static class WaveDayRWDProto
	{	
		private static List<WayDayRWDInfo> m_InfoList = new List<WayDayRWDInfo>();

		public static void Clear()
		{
			m_InfoList.Clear();
		}

		public static int GetWaveListCount()
		{
			ReadXml();
			return m_InfoList.Count;
		}

		public static WayDayRWDInfo GetWaveDayRWDInfo(int idx)
		{
			ReadXml();
			if (idx < m_InfoList.Count)
			{
				return m_InfoList[idx];
			}
			return null;
		}

		public static int GetWaveClearLastID(int stage)
		{
			// Scans from the end, so for stages 1, 5 and 10 with stage 7 it skips index 2 (7 < 10)
			// and returns 1. It returns -1 if the list is empty or every threshold exceeds the
			// stage.
			for (int i = GetWaveListCount() - 1; 0 <= i; --i)
			{
				int MapID = GetWaveDayRWDInfo(i).m_Stage;

				if (stage >= MapID)
				{
					return i;	// 진입 고정.
				}
			}

			return -1;
		}
		
		public static void ReadXml()
		{
			if (m_InfoList.Count > 0)
				return;

			XmlDocument xDoc = new XmlDocument();
			
			TextAsset textAsset;
			if(BundleDownLoader.isUseBundle == false)
			{
				textAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath+ @"/BundleResources/xml/Wave_Day_RWD.xml", typeof(TextAsset)) as TextAsset;
			}
			else
			{
				AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
				textAsset = bundle.Load("Wave_Day_RWD", typeof(TextAsset)) as TextAsset;
			}
			
			StringReader reader = new StringReader(textAsset.ToString());
			string s = reader.ReadToEnd();

			xDoc.XmlResolver = null;
			xDoc.LoadXml(s);

			XmlNodeList nodeList = xDoc.SelectNodes("root/Wave_Day_RWD");
			foreach (XmlNode node in nodeList)
			{
				WayDayRWDInfo pInfo = new WayDayRWDInfo();

				int i = 0;
				// The first child is skipped; the stage is read from the second child and the
				// reward ID from the third.
				i++;
				pInfo.m_Stage = Convert.ToInt16(node.ChildNodes[i].InnerText);
				i++;
				pInfo.m_RwdID = Convert.ToInt32(node.ChildNodes[i].InnerText);


				m_InfoList.Add(pInfo);
			}

		}
	}
}

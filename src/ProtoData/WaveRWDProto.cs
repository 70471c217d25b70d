/*
 * Reads four percent and reward ID pairs from the first Wave_RWD node of its XML into two
 * fixed-size arrays, loading them on first access.
 */
namespace ProtoData
{
	using System;
	using System.IO;
	using System.Xml;
	using UnityEngine;

	//static class
	public static class WaveRWDProto
	{
		public const int MAX_WAVE_RWD = 4;

		static int[] m_aPercent;
		static int[] m_aRwdID;

		static WaveRWDProto()
		{
		}

		public static void ReadXml()
		{
			// A non-null percent array marks the data as loaded. If the file has no Wave_RWD node,
			// both arrays stay null and the next call reads the file again.
			if (m_aPercent != null)
				return;

			XmlDocument xDoc = new XmlDocument();
			
			TextAsset textAsset;
			if(BundleDownLoader.isUseBundle == false)
			{
				textAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath+ @"/BundleResources/xml/Wave_RWD.xml", typeof(TextAsset)) as TextAsset;
			}
			else
			{
				AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
				textAsset = bundle.Load("Wave_RWD", typeof(TextAsset)) as TextAsset;
			}
			
			StringReader reader = new StringReader(textAsset.ToString());
			string s = reader.ReadToEnd();

			xDoc.XmlResolver = null;
			xDoc.LoadXml(s);

			XmlNodeList nodeList = xDoc.SelectNodes("root/Wave_RWD");
			foreach (XmlNode node in nodeList)
			{
				if (m_aPercent != null)
					break;

				m_aPercent = new int[MAX_WAVE_RWD];
				m_aRwdID = new int[MAX_WAVE_RWD];
				int i = 0;
				// Children alternate percent then reward ID, so eight children fill the four
				// slots: children 0 and 1 go to slot 0, 2 and 3 to slot 1, and so on.
				for (int j = 0; j < MAX_WAVE_RWD; j++)
				{
					m_aPercent[j] = Convert.ToInt32(node.ChildNodes[i].InnerText);					
					i++;
					m_aRwdID[j] = Convert.ToInt32(node.ChildNodes[i].InnerText);
					i++;
				}

				break;
			}

			reader.Close();
		}

		public static int GetWaveRWD (int idx)
		{
			ReadXml();

			return m_aRwdID[idx];
		}
	}
}

namespace ProtoData
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml;
	using UnityEngine;


	public class WaveInfo
	{
		public int m_ID;
		public int m_StartTime;
		/// <summary>
		/// Direction 0 is left and 1 is right.
		/// </summary>
		public byte m_Direction;        /// 0: Left, 1: Right
		public List<int> m_MonList = new List<int>();
		/// <summary>
		/// 0 means no set target, 1 targets the summon, 2 targets the master.
		/// </summary>
		public List<byte> m_TargetTypeList = new List<byte>();	// 0 : 지정하지 않는다. 1 : 소환수 타겟, 2 : 마스타 타겟
		public short m_MonStrongValue;
	}

	/// <summary>
	/// Wave definitions keyed by wave ID, loaded lazily on first lookup.
	/// </summary>
	public static class WaveProto
	{
		static Dictionary<int, WaveInfo> m_InfoMap = new Dictionary<int, WaveInfo>();

		public static WaveInfo GetWaveInfo(int ID)
		{
			ReadXml();

			WaveInfo info = null;
			if (m_InfoMap.TryGetValue(ID, out info))
				return info;

			return null;
		}
		
		public static void ReadXml()
		{
			if (m_InfoMap.Count > 0)
				return;

			XmlDocument xDoc = new XmlDocument();

			TextAsset textAsset;
			if(BundleDownLoader.isUseBundle == false)
			{
				textAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath+ @"/BundleResources/xml/Wave_List.xml", typeof(TextAsset)) as TextAsset;
			}
			else
			{
				AssetBundle bundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
				textAsset = bundle.Load("Wave_List", typeof(TextAsset)) as TextAsset;
			}
			
			StringReader reader = new StringReader(textAsset.ToString());
			string s = reader.ReadToEnd();

			xDoc.XmlResolver = null;
			xDoc.LoadXml(s);

			XmlNodeList nodeList = xDoc.SelectNodes("root/Wave_List");
			foreach (XmlNode node in nodeList)
			{
				// Columns are positional: ID, start time, direction, monster list, target list,
				// strength.
				int i = 0;
				WaveInfo info = new WaveInfo();

				info.m_ID = Convert.ToInt32(node.ChildNodes[i].InnerText);
				i++;
				info.m_StartTime = Convert.ToInt32(node.ChildNodes[i].InnerText);
				i++;
				info.m_Direction = Convert.ToByte(node.ChildNodes[i].InnerText);
				i++;
				ConverToList(node.ChildNodes[i].InnerText, info.m_MonList);
				i++;
				ConverToList(node.ChildNodes[i].InnerText, info.m_TargetTypeList);
				i++;
				info.m_MonStrongValue = Convert.ToInt16(node.ChildNodes[i].InnerText);
				i++;
				// Add throws if two rows share an ID.
				m_InfoMap.Add(info.m_ID, info);
			}
		}

		/// <summary>
		/// Parses "a;b;c;" lists. Empty pieces from a trailing ';' and zero values are dropped, so
		/// "3;0;5;" gives 3 and 5. The target type list (below) keeps its zeros, as 0 there means
		/// no set target for that monster.
		/// </summary>
		private static void ConverToList(string str, List<int> list)
		{
			string[] str_Ary = str.Split(new char[] { ';' });

			for (int i = 0, e = str_Ary.Length; i < e; ++i)
			{   //마지막; 뒤에 인덱스가 들어가지 않게 하기 위함
				if (str_Ary[i] != string.Empty)
				{
					int itmeIndex = Convert.ToInt32(str_Ary[i]);
					if (itmeIndex != 0)
					{
						list.Add(itmeIndex);
					}
				}
			}
		}

		private static void ConverToList(string str, List<byte> list)
		{
			string[] str_Ary = str.Split(new char[] { ';' });

			for (int i = 0, e = str_Ary.Length; i < e; ++i)
			{   //마지막; 뒤에 인덱스가 들어가지 않게 하기 위함
				if (str_Ary[i] != string.Empty)
				{
					byte byteValue = Convert.ToByte(str_Ary[i]);
					list.Add(byteValue);
				}
			}
		}
	}
}

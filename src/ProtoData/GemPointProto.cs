/*
 * Loads the gem point table from XML once, from a local asset path or the shared XML asset bundle.
 * It fills a per-level point map and a nested Lv, Grade, Reinforce add-point map. Both getters
 * lock m_InfoMap and call ReadXml, which parses only while that map is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace ProtoData
{
	public static class GemPointProto
	{


		/// <summary>
		///  <Lv, <Grade, <Reinforce, AddPoint>>>
		/// </summary>
		static Dictionary<byte, Dictionary<byte, Dictionary<byte,int>>> m_GetPointMap
			= new Dictionary<byte, Dictionary<byte, Dictionary<byte, int>>>();

		/// <summary>
		/// <Lv, Point>
		/// </summary>
		static Dictionary<byte, int> m_InfoMap = new Dictionary<byte, int>();

		/// <summary>
		/// Returns the Point stored under the given key, narrowed to short, or 3400 when the key is
		/// absent.
		/// </summary>
		public static short GetNeedPoint(byte Grade)
		{
			lock (m_InfoMap)
			{
				ReadXml();

				int retGradePoint=0;
				if (m_InfoMap.TryGetValue(Grade, out retGradePoint))
				{
					return (short)retGradePoint;
				}
				return 3400;
			}
		}

		public static short GetAddPoint(byte Grade, byte SrcGrade, byte SrcReinforce)
		{
			lock (m_InfoMap)
			{
				// A missing key at any of the three levels throws KeyNotFoundException, which the
				// catch turns into 0.
				try
				{
					ReadXml();
					return (short)m_GetPointMap[Grade][SrcGrade][SrcReinforce];
				}
				catch
				{
					return 0;
				}
			}
		}


		/// <summary>
		/// C# locks are reentrant, so taking m_InfoMap again while a getter already holds it does
		/// not deadlock.
		/// </summary>
		private static void ReadXml()
		{
			// 덩어리로 락킹.
			lock (m_InfoMap)
			{
				// A file with no Gem_Point rows leaves the map empty, so it would be parsed again
				// on every call.
				if (m_InfoMap.Count > 0)
				{
					return;
				}

				XmlDocument doc = new XmlDocument();

				TextAsset asset;

				if (!BundleDownLoader.isUseBundle)
					asset = cPersistData.Instance.WrapperLoadAssetAtPath(
						cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/Gem_Point.xml",
						typeof(TextAsset)) as TextAsset;
				else
				{
					AssetBundle bdl = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
					asset = bdl.Load("Gem_Point", typeof(TextAsset)) as TextAsset;
				}

				StringReader strReader = new StringReader(asset.ToString());
				string src = strReader.ReadToEnd();

				doc.XmlResolver = null;
				doc.LoadXml(src);

				XmlNodeList nodes = doc.SelectNodes("root/Gem_Point");
				foreach (XmlNode node in nodes)
				{
					// Columns are read by position in the order Lv, Grade, Reinforce, Point,
					// AddPoint, so the XML column order must match.
					var index = 0;

					byte Lv = Convert.ToByte(node.ChildNodes[index].InnerText);
					index++;

					byte Grade = Convert.ToByte(node.ChildNodes[index].InnerText);
					index++;

					byte Reinforce = Convert.ToByte(node.ChildNodes[index].InnerText);
					index++;

					int Point = Convert.ToInt32(node.ChildNodes[index].InnerText);
					index++;

					int AddPoint = Convert.ToInt32(node.ChildNodes[index].InnerText);
					index++;


					// Remove then Add lets a repeated key overwrite instead of throwing. The last
					// row wins for a Lv's Point and for the AddPoint of each Lv, Grade, Reinforce
					// triple.
					m_InfoMap.Remove(Lv);
					m_InfoMap.Add(Lv, Point);

					if (!m_GetPointMap.ContainsKey(Lv))
					{
						m_GetPointMap.Add(Lv, new Dictionary<byte, Dictionary<byte, int>>());
					}
					if (!m_GetPointMap[Lv].ContainsKey(Grade))
					{
						m_GetPointMap[Lv].Add(Grade, new Dictionary<byte, int>());
					}
					m_GetPointMap[Lv][Grade].Remove(Reinforce);
					m_GetPointMap[Lv][Grade].Add(Reinforce, AddPoint);
				}
			}
		}
	}
}

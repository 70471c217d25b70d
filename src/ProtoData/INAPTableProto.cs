/*
 * Loads the in-app purchase table and its localized name table from XML into static maps keyed by
 * product code, plus a map from gacha group to its pay amount. Every getter calls ReadXml, which
 * returns at once when the product map is filled. Otherwise it first loads names through
 * ReadTextXml so each product row can take its display name. Clear empties all three maps so the
 * next getter reloads them. ReadTextXml with reload set swaps in new names and patches them into
 * products already loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Linq;

namespace ProtoData
{
	public static class INAPTableProto
	{
		public enum eCDType : int
		{
			None = 0,
			Cash = 1,
			Gold = 2,
			FPoint = 3,
			Mileage = 4,		
		}

		/// <summary>
		/// One product row; m_StartEventTick and m_EndEventTick hold 0 when the XML cell contains
		/// Null.
		/// </summary>
		public class InApprotoInfo
		{
			public byte			m_CDCode;
			public ZenriMex.eCDGroup		m_CDGroup;
			public Int32		m_CDVL;
			public byte			m_CDVL_Bouns;
			public byte			m_CDVL_Event;
			public String		m_CDName;
			public eCDType		m_CDType;
			public Int32 		m_CDPay;
			public UInt64		m_StartEventTick;
			public UInt64		m_EndEventTick;			
			public Int64		m_IMCCode;
			public Int32 		m_CDPay_Sale;
		}

		public class InAppTextInfo
		{
			public byte			m_CDCode;
			public string		m_Name;
		}
				
		static Dictionary<byte, InApprotoInfo> m_InfoMap = new  Dictionary<byte, InApprotoInfo>();
		
		static Dictionary<byte, InAppTextInfo> m_TextInfoMap = new  Dictionary<byte, InAppTextInfo>();
		
		// 가챠 결제 정보.
		static Dictionary<ZenriMex.eCDGroup, int> m_GachaPayMap = new  Dictionary<ZenriMex.eCDGroup, int>();
		
		public static void Clear()
		{
			m_GachaPayMap.Clear();
			m_InfoMap.Clear();
			m_TextInfoMap.Clear();
		}
			
		/// <summary>
		/// Builds a new list on each read, so changing the list does not touch the table, but the
		/// InApprotoInfo objects inside it are shared with the map.
		/// </summary>
		public static List<InApprotoInfo> TotalAppInfo {
			get {
				ReadXml ();
				return m_InfoMap.Values.ToList ();
			}
		}	
		
		/// <summary>
		/// Without reload it loads once and then returns early; with reload it clears the name map
		/// and re-reads it. A null document from LocalizeArdor leaves the map empty.
		/// </summary>
		public static void ReadTextXml(bool reload = false)
		{
			if(!reload)
			{
				if(m_TextInfoMap.Count > 0)
					return;
			}
			else
				m_TextInfoMap.Clear();
			
			XmlDocument doc = LocalizeArdor.GetXmlDoc("INAPTable_ST");
			if(doc == null)
				return;
			
			XmlNodeList nodes = doc.SelectNodes("root/INAPTable_ST");
			foreach (XmlNode node in nodes)
			{
				var index = 0;
				var Info = new InAppTextInfo();
				Info.m_CDCode = Convert.ToByte(node.ChildNodes[index].InnerText);
				index++;
				Info.m_Name = node.ChildNodes[index].InnerText;
				index++;
			
				// Copies the reloaded name into product rows already built, so they pick it up
				// without re-reading INAPTable.
				if(reload && m_InfoMap.Count > 0 && m_InfoMap.ContainsKey(Info.m_CDCode))
					m_InfoMap[Info.m_CDCode].m_CDName = Info.m_Name;
				
				// Add throws on a repeated code, so each code may appear only once in the name
				// table.
				m_TextInfoMap.Add (Info.m_CDCode, Info);
			}
		}
		
		public static void ReadXml()
	    {
	        if( m_InfoMap.Count > 0 )
	            return;
			
			// Names load first because each product row takes m_CDName from m_TextInfoMap; codes
			// without a name get "None Text".
			ReadTextXml(false);
	
			XmlDocument doc = new XmlDocument();
			
			TextAsset asset;
			if( !BundleDownLoader.isUseBundle )
				asset = cPersistData.Instance.WrapperLoadAssetAtPath( cPersistData.Instance.GetBundleResourceRootPath+"/BundleResources/xml/INAPTable.xml", typeof(TextAsset) ) as TextAsset;	
			else
			{
				AssetBundle bdl = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
				asset = bdl.Load("INAPTable", typeof(TextAsset)) as TextAsset;
			}
				
			
			StringReader strReader = new StringReader (asset.ToString()); 
			string src  = strReader.ReadToEnd();
			
			
			doc.XmlResolver = null;
			doc.LoadXml( src );

			XmlNodeList nodes = doc.SelectNodes("root/INAPTable");
			foreach (XmlNode node in nodes)
			{
				// Columns are read by position. The sixth column is stepped over because the name
				// comes from the text table instead.
				var index = 0;
				var Info = new InApprotoInfo();
				Info.m_CDCode = Convert.ToByte(node.ChildNodes[index].InnerText);
				index++;
				Info.m_CDGroup = (ZenriMex.eCDGroup)Convert.ToByte(node.ChildNodes[index].InnerText);
				index++;
				Info.m_CDVL = Convert.ToInt32(node.ChildNodes[index].InnerText);
				index++;
				Info.m_CDVL_Bouns = Convert.ToByte(node.ChildNodes[index].InnerText);
				index++;
				Info.m_CDVL_Event = Convert.ToByte(node.ChildNodes[index].InnerText);
				index++;
				Info.m_CDName = m_TextInfoMap.ContainsKey(Info.m_CDCode) ? m_TextInfoMap[Info.m_CDCode].m_Name : "None Text";
				index++;
				Info.m_CDType = (INAPTableProto.eCDType)Convert.ToByte(node.ChildNodes[index].InnerText);
				index++;
				Info.m_CDPay = Convert.ToInt32(node.ChildNodes[index].InnerText);
				index++;
				Info.m_CDPay_Sale = Convert.ToInt32(node.ChildNodes[index].InnerText);
				index++;
				Info.m_StartEventTick = node.ChildNodes[index].InnerText.Contains("Null") ? 0 : Convert.ToUInt64(node.ChildNodes[index].InnerText);
				index++;

				Info.m_EndEventTick = node.ChildNodes[index].InnerText.Contains("Null") ? 0 : Convert.ToUInt64(node.ChildNodes[index].InnerText);
				index++;

				Info.m_IMCCode = Convert.ToInt64(node.ChildNodes[index].InnerText);
				index++;

				// Add throws on a repeated product code.
				m_InfoMap.Add (Info.m_CDCode, Info);
				
				// Only the listed gacha groups are recorded for GetGachaPay. A second row of the
				// same group throws on Add, so each such group may have one row.
				switch( Info.m_CDGroup )
				{
					case ZenriMex.eCDGroup.GachaSummon:
					case ZenriMex.eCDGroup.GachaSummonConDis:
					case ZenriMex.eCDGroup.GachaItem:
					case ZenriMex.eCDGroup.GachaItemConDis:
					case ZenriMex.eCDGroup.GachaSummonFPoint:
					case ZenriMex.eCDGroup.GachaItemFPoint:
					case ZenriMex.eCDGroup.GachaSummonMileage:						
						m_GachaPayMap.Add(Info.m_CDGroup, Info.m_CDPay );
						break;
					default:
						break;
				}
			}
		}
		
		/// <summary>
		/// Returns null for an unknown code.
		/// </summary>
		public static InApprotoInfo GetInfo(byte CDCode)
		{
			ReadXml();
			
			InApprotoInfo _Retval = null;
			
			if( m_InfoMap.TryGetValue(CDCode, out _Retval))
				return _Retval;
			
			return null;
		}
		
		/// <summary>
		/// When the group has no gacha row, returns false with PayVL at 0.
		/// </summary>
		public static bool GetGachaPay(ZenriMex.eCDGroup CDGroup, out int PayVL)
		{
			ReadXml();
			
			PayVL = 0;
			
			if( m_GachaPayMap.TryGetValue(CDGroup, out PayVL) )			
				return true;
			// 일치하는걸 찾을수 없다.
			
			return false;
		}
		
		public static int GetInAppDataCount()
		{
			ReadXml();
			
			return m_InfoMap.Count;
		}
	}
}

/*
 * Loads in-game price rows from XML once and sorts them by price type. The PVP refresh price goes
 * into a single field, the five boost toggle items into a fixed array, and every other type into a
 * per-type list. Each getter calls ReadXml first. Lookups then search a type's list for a matching
 * rank, and GetMaxReinforcePrice scales a base price by the maximum reinforce level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace ProtoData
{	
	public static class InGamePriceProto	{
		/// <summary>
		/// Holds only list-type rows. ReadXml treats a non-empty map as loaded, so a file with only
		/// PVP refresh and boost rows is parsed again on every call.
		/// </summary>
		static Dictionary<ZenriMex.eInGamePriceType, List<InGamePriceProtoInfo>> m_InfoMap = new  Dictionary<ZenriMex.eInGamePriceType, List<InGamePriceProtoInfo>>();		
		static int m_PVPRefreshPrice = 0;
		
		/// <summary>
		/// 인게임아이템 토글 아이템 가격.. HP, ATK, CRI, DEF, MoveSpeed
		/// </summary>
		static int[] m_TogleItemPrices = new int[5]; // 0으로 초기화 해 준다.
		
		public class InGamePriceProtoInfo{
			public ZenriMex.eInGamePriceType InGameType{get;set;}
			
			public byte RouleType{get;set;}
			
			public byte CHType{get;set;}
			
			public int Value{get;set;}
		}
		/// <summary>
		/// Only the list map is emptied; the PVP field and the boost array keep their values until
		/// a reload overwrites them.
		/// </summary>
		public static void Clear()
		{
			m_InfoMap.Clear();
		}
		
		public static int pvpRefresh
		{
			get
			{
				ReadXml ();
				
				return m_PVPRefreshPrice;
			}
		}
		
		public static void ReadXml()
	    {
	        if( m_InfoMap.Count > 0 )
	            return;
	
			XmlDocument doc = new XmlDocument();
			
			
			TextAsset asset;
			if( !BundleDownLoader.isUseBundle )
				asset = cPersistData.Instance.WrapperLoadAssetAtPath( cPersistData.Instance.GetBundleResourceRootPath+"/BundleResources/xml/InGamePrice.xml", typeof(TextAsset) ) as TextAsset;	
			else
			{
				AssetBundle bdl = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
				asset = bdl.Load("InGamePrice", typeof(TextAsset)) as TextAsset;
			}
			
			StringReader strReader = new StringReader (asset.ToString ());
			string src  = strReader.ReadToEnd();
			
			doc.XmlResolver = null;
			doc.LoadXml( src );
			
			XmlNodeList nodes = doc.SelectNodes("root/InGamePrice");
			var row = 0;
			foreach (XmlNode node in nodes)
			{
				var index = 0;

				var Info = new InGamePriceProtoInfo();				
				// Columns are read by position: a first column that is not stored in Info, then
				// type, RouleType, CHType and Value.
				var unitname = node.ChildNodes[index].InnerText;
				index++;
				Info.InGameType = (ZenriMex.eInGamePriceType)Convert.ToByte(node.ChildNodes[index].InnerText);
				index++;
				Info.RouleType = Convert.ToByte(node.ChildNodes[index].InnerText);
				index++;
				Info.CHType = Convert.ToByte(node.ChildNodes[index].InnerText);
				index++;
				Info.Value = Convert.ToInt32(node.ChildNodes[index].InnerText);
				index++;
				
				// Boost types fill fixed slots: HP 0, ATK 1, CRI 2, DEF 3, MoveSpeed 4. A later
				// row of the same type overwrites the earlier slot value.
				switch(Info.InGameType)
				{
					case ZenriMex.eInGamePriceType.PVPRefresh:
						m_PVPRefreshPrice = Info.Value;
						break;
					case ZenriMex.eInGamePriceType.ATKBoost:
						m_TogleItemPrices[1] = Info.Value;
						break;
					case ZenriMex.eInGamePriceType.CriBoost:
						m_TogleItemPrices[2] = Info.Value;
						break;
					case ZenriMex.eInGamePriceType.HPBoost:
						m_TogleItemPrices[0] = Info.Value;
						break;
					case ZenriMex.eInGamePriceType.MoveSpeedBoost:
						m_TogleItemPrices[4] = Info.Value;	
						break;
					case ZenriMex.eInGamePriceType.DEFBoost:
						m_TogleItemPrices[3] = Info.Value;
						break;
					default:
						// 나머지는 리스트
						List<InGamePriceProtoInfo> _list = null;
						// All other types append in file order, so one type can hold several rows.
						if( !m_InfoMap.TryGetValue(Info.InGameType, out _list) )
						{	// 새로 리스트 생성
	                        List<InGamePriceProtoInfo> newlist = new List<InGamePriceProtoInfo>();				
	
	                        newlist.Add(Info);
	                        m_InfoMap.Add(Info.InGameType, newlist);						
						}
						else
						{
							_list.Add(Info);							
						}
						break;						
				}
			}
		}
		
		/// <summary>
		/// Returns the Value of the first row of that type whose RouleType equals targetRank and
		/// CHType equals materialRank. Returns 0 when the type or that pair is absent.
		/// </summary>
		public static int GetPrice(ZenriMex.eInGamePriceType InGameType, byte targetRank, byte materialRank )
		{
			ReadXml();
			
			List<InGamePriceProtoInfo> _map = null;
			if( m_InfoMap.TryGetValue(InGameType, out _map) )
			{
				// 해당 등급찾기.
				InGamePriceProtoInfo taregt = _map.Find(x => x.RouleType == targetRank && x.CHType == materialRank);
					
				if( taregt != null )
					return taregt.Value;
			}
			
			return 0;
		}
		
		public static int GetMaxReinforcePrice(byte targetRank, byte MaxRLevel, ZenriMex.eInGamePriceType InGameType)
		{
			ReadXml();
			MaxRLevel++;
			List<InGamePriceProtoInfo> _list = null;
			if( !m_InfoMap.TryGetValue(InGameType, out _list) )
			{
				return 0;
			}
			
			// Only RouleType is matched here, taking the first row of that rank whatever its
			// CHType.
			InGamePriceProtoInfo taregt = _list.Find(x => x.RouleType == targetRank);
			
			if( taregt == null) return 0;
			
			// 등급에 따라 증가치 만듬
			float fReinAddPoint = (MaxRLevel-1) * 0.1f; // 최대 수치
			
			// The increment followed by the minus 1 makes the factor the passed level times 0.1.
			// For example, base 1000 with MaxRLevel 5 gives 1000 + 1000 * 0.5 = 1500.
			// Convert.ToInt32 rounds the fractional product to the nearest integer.
			int iRetValue = taregt.Value + Convert.ToInt32(((float)taregt.Value * fReinAddPoint));
			
			return iRetValue;
		}
		
		public static int GetTogleItemPrice( ZenriMex.eTogleItem itemType )
		{
			ReadXml();
			// The enum's numeric value is used as the array index, so it must lie in 0 to 4 and
			// match the slot layout filled in ReadXml.
			return m_TogleItemPrices[(byte)itemType]; 	
		}
		
		public static int GetPVPRefreshPrice()
		{
			ReadXml();
			List<InGamePriceProtoInfo> _list = null;
			// Reads the list stored under type value 5, not the field behind pvpRefresh, and
			// returns the first row with a positive Value. Returns 0 when no list exists for that
			// type.
			if( m_InfoMap.TryGetValue((ZenriMex.eInGamePriceType)5, out _list) )
			{
                int iFind = _list.FindIndex((InGamePriceProtoInfo x) =>
                {
                    return x.Value > 0;
                });

				return _list[iFind].Value;
			}
			
			return 0;
		}
	};
}

/*
 * Reads the UserLevel XML once into a level-sorted map, from the asset bundle or from the resource
 * path. Each row also gets a running total of required experience. The query methods turn between
 * levels and experience by walking those rows in ascending order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace ProtoData
{	
	public class UserLevelProtoInfo
	{	
		public short m_Level;    //Level 사용자레벨
		public int m_ReqExp;    //ReqExp 요구경험치
		public int m_TotalExp;  //누적경험치
		public short m_MP;    //MP MP
	}
	
	public static class UserLevelProto
	{	
		/// <summary>
		/// SortedDictionary lists Values by ascending level, and the early breaks in GetLevelExp
		/// and CaclLevel depend on that order.
		/// </summary>
		private static SortedDictionary<short, UserLevelProtoInfo> m_InfoMap = new SortedDictionary<short, UserLevelProtoInfo>();		
		
		public static void Clear()
		{
			m_InfoMap.Clear();
		}
		
		public static void ReadXml()
		{
			if(m_InfoMap.Count > 0) //데이터가 있다면 이미 읽은 상태
				return;	

			XmlDocument document = new XmlDocument();
			
			TextAsset textAsset;
			if( BundleDownLoader.isUseBundle == false )
			{
				textAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/UserLevel.xml", typeof(TextAsset)) as TextAsset;
			}
			else
			{
				AssetBundle xmlBundle = BundleDownLoader.GetBundleFromFile( "Xml.assetBundle" );
				textAsset = xmlBundle.Load( "UserLevel", typeof(TextAsset) ) as TextAsset;
			}
			
			System.IO.StringReader textReader = new System.IO.StringReader(textAsset.ToString());
			string xml = textReader.ReadToEnd();

			document.XmlResolver = null;
			document.LoadXml( xml );
			
			XmlNodeList nodelist = document.SelectNodes("root/UserLevel");
			// The total grows in document order and includes the row's own ReqExp. Rows of ReqExp
			// 100 and 200 for levels 1 and 2 get TotalExp 100 and 300.
			int totalExp = 0;
			foreach(XmlNode node in nodelist)
			{
				int i = 0;
				UserLevelProtoInfo info = new UserLevelProtoInfo();
				
				info.m_Level = Convert.ToInt16( node.ChildNodes[i].InnerText );		i++;//Level 사용자레벨
				info.m_ReqExp = Convert.ToInt32( node.ChildNodes[i].InnerText );	i++;//ReqExp 요구경험치
				info.m_MP = Convert.ToInt16( node.ChildNodes[i].InnerText );		i++;//MP MP
				
				totalExp += info.m_ReqExp;
				info.m_TotalExp = totalExp;

				m_InfoMap.Add( info.m_Level, info );
			}
		}
		
		public static short GetMP(short Level)
		{
			ReadXml();
			// 같은 형식의 레벨 정보를 리턴합니다.
			UserLevelProtoInfo levelInfo = null;
			if( m_InfoMap.TryGetValue( Level, out levelInfo ) == true )
				return levelInfo.m_MP;
			
			// A level with no row gets 15.
			return 15;
		}
		
		public static float GetLevelExp(int Level)
		{
			ReadXml();
			
			// Sums ReqExp for every level up to and including Level. With the rows above, Level 2
			// gives 300.
			float ExceptExp = 0f;
			
			//실제 마지막 레벨이 아니라도 현재 레벨까지 경험치값을 더해줘야 함
			foreach( UserLevelProtoInfo sinfo in m_InfoMap.Values)
				if(sinfo.m_Level <= Level)
					ExceptExp += sinfo.m_ReqExp;
				else
					break;
			
			return ExceptExp;
		}
		
		public static short CaclLevel(int Exp)
		{
			ReadXml();
			int TotExp = 0;
			short CurLevel = 1;
			
			foreach( UserLevelProtoInfo sinfo in m_InfoMap.Values)
			{
				TotExp += sinfo.m_ReqExp;
				
				//해당 레벨의 총 경험치보다 적으면 그 레벨-1의 레벨이다.
				if(Exp < TotExp)
				{
					// With ReqExp 100 and 200, Exp 150 skips level 1 (150 is not below 100) and
					// stops at 300, giving level 1. Exp 50 gives 0. Exp past every total keeps the
					// last level, and an empty table returns 1.
					CurLevel = (short)(sinfo.m_Level -1);
					break;
				}
				else
					CurLevel = sinfo.m_Level; //프로토타입의 마지막 경험치 이상이면 현재 레벨은 프로토 타입의 최대 레벨
			}
			
			// Results are capped at level 70.
			if(70 < CurLevel)
				CurLevel = 70;
			
			return CurLevel;
		}
		
		public static void GetMinMaxExp(short level, out int minExp, out int maxExp)
		{
			ReadXml();
			
			UserLevelProtoInfo info = null;
			
			if( m_InfoMap.TryGetValue( level, out info ) == true )
				minExp = info.m_TotalExp;
			else
				minExp = 0;
			
			// maxExp is the next level's total minus one: level 1 gives 100 to 299. When there is
			// no next row, maxExp is 0.
			if( m_InfoMap.TryGetValue( (short)(level +1), out info ) == true )
				maxExp = info.m_TotalExp - 1;
			else
				maxExp = 0;
		}
	}
}

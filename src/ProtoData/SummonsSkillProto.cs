/*
 * Holds summon skill definitions and three localized text tables, all loaded lazily. ReadXml loads
 * the text tables first, then parses the skill table once, taking each skill's name and
 * descriptions from the main text by ID. GetInfo, GetDesc2 and GetBaseDesc call ReadXml before the
 * lookup, but GetCodeDesc searches the code list as it stands. ReadTextXml with reload true clears
 * and rereads the three text tables and copies names and descriptions into skills already loaded.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace ProtoData
{	
	public static class SummonsSkillProto
	{
		/// <summary>
		/// Public and mutable; direct readers bypass the lazy load in GetInfo.
		/// </summary>
		public static Dictionary<int, SkillProtoInfo> m_InfoMap = new Dictionary<int, SkillProtoInfo>();
		
		private static Dictionary<int, SkillTextInfo> m_TextInfoMap = new Dictionary<int, SkillTextInfo>();
		private static Dictionary<short, SkillMTextInfo> m_MTextInfoMap = new Dictionary<short, SkillMTextInfo>();
		/// <summary>
		/// A list rather than a map because entries are matched on three codes; when several match,
		/// the first one wins.
		/// </summary>
		private static List<SkillMDescTextInfo> m_MDescTextInfoMap = new List<SkillMDescTextInfo>();
		
		public static void Clear()
		{
			m_InfoMap.Clear();
			m_MDescTextInfoMap.Clear();
			m_MTextInfoMap.Clear();
			m_TextInfoMap.Clear();
		}
		
		public static string GetDesc2(int ID)
		{
			ReadXml ();
			SkillProtoInfo info = null;
			if( m_InfoMap.TryGetValue( ID, out info ) == true )
				return info.m_Desc2;
			
			return string.Empty;
		}
		
		/// <summary>
		/// On a hit, code receives the entry's code count and shape its code description; an
		/// unknown type gives code 0 and empty strings.
		/// </summary>
		public static string GetBaseDesc(short type, out int code, out string shape)
		{
			ReadXml ();
			code = 0;
			shape = string.Empty;
			SkillMTextInfo info = null;
			if(m_MTextInfoMap.TryGetValue(type, out info) == true)
			{
				code = info.m_CodeNum;
				shape = info.m_CodeDesc;
				return info.m_Desc;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// code must hold at least three values, which are compared to Code1 to Code3. This method
		/// does not call ReadXml, so it finds nothing until the text has been loaded.
		/// </summary>
		public static string GetCodeDesc(int[] code)
		{
			SkillMDescTextInfo info = m_MDescTextInfoMap.Find(x => x.m_Code1 == code[0] &&
																												x.m_Code2 == code[1] &&
																												x.m_Code3 == code[2]);
			if( info == null )
				return string.Empty;
			
			return info.m_Desc;
		}
		
		public static SkillProtoInfo GetInfo(int ID)
		{
			ReadXml ();
			// 스킬 정보를 보여준다.
	
			SkillProtoInfo info = null;
			if( m_InfoMap.TryGetValue( ID, out info ) == true )
				return info;
			
			return null;
		}
		
		public static void ReadTextXml(bool reload = false)
		{
			ReadMainTextXml(reload); //소환수 패시브 스킬 텍스트
			ReadMTextXml(reload); //소환수 슬롯 타입 텍스트
			ReadMDescTextXml(reload); //소환수 코드 텍스트
		}
		
		/// <summary>
		/// Without reload, the table is read only when empty; with reload, it is cleared and
		/// reread. A null localized document leaves the map as it is.
		/// </summary>
		private static void ReadMainTextXml(bool reload = false)
		{
			if( !reload )
			{
				if( m_TextInfoMap.Count > 0 )
					return;
			}
			else
			{
				m_TextInfoMap.Clear();
			}
			
			//스킬 이름 text
			XmlDocument document = LocalizeArdor.GetXmlDoc( "Skill_ST" );
			if( document == null )
				return;
			
			XmlNodeList nodelist = document.SelectNodes("root/SKILL_ST");
			foreach(XmlNode node in nodelist)
			{
				int i = 0;

				// 스킬 정보
				SkillTextInfo info = new SkillTextInfo();
				info.m_ID = Convert.ToInt32( node.ChildNodes[i].InnerText );			i++;//ID 아이디
				info.m_Name = node.ChildNodes[i].InnerText;										i++;//NAME 이름
				info.m_Desc = node.ChildNodes[i].InnerText;										i++;//DESC 설명
				info.m_Desc2 = node.ChildNodes[i].InnerText;									i++;//DESC2 설명2
				
				//리로드시 스킬 이름과 설명이 갱신이 안되어 설명과 이름만 갱신해준다.
				if(reload && m_InfoMap.Count > 0)
				{
					// Skills are only patched when they are already loaded, because their names
					// and descriptions were copied from this text when the skill table was parsed.
					if(m_InfoMap.ContainsKey(info.m_ID))
					{
						m_InfoMap[info.m_ID].m_Name = info.m_Name;
						m_InfoMap[info.m_ID].m_Desc = info.m_Desc;
						m_InfoMap[info.m_ID].m_Desc2 = info.m_Desc2;
					}		
				}
				
				// A duplicate skill ID makes Add throw.
				m_TextInfoMap.Add( info.m_ID, info );
			}
		}
		
		private static void ReadMTextXml(bool reload = false)
		{
			if( !reload )
			{
				if( m_MTextInfoMap.Count > 0 )
					return;
			}
			else
			{
				m_MTextInfoMap.Clear();
			}
			XmlDocument document = LocalizeArdor.GetXmlDoc( "SummonsMSkill_ST" );
			if( document == null )
				return;
			
			XmlNodeList nodelist = document.SelectNodes("root/SummonsMSkill_ST");
			foreach(XmlNode node in nodelist)
			{
				int i = 0;
				
				// 코드 text
				SkillMTextInfo info = new SkillMTextInfo();
				info.m_Type = Convert.ToInt16( node.ChildNodes[i].InnerText );		i++;//Type 타입
				info.m_Desc = node.ChildNodes[i].InnerText;												i++;//Desc 설명
				info.m_CodeDesc = node.ChildNodes[i].InnerText;										i++;//CodeDesc 코드설명
				info.m_CodeNum = Convert.ToInt16( node.ChildNodes[i].InnerText );	i++;//CodeNum 코드 갯수
				
				// A duplicate type makes Add throw.
				m_MTextInfoMap.Add( info.m_Type, info );
			}
		}
		
		private static void ReadMDescTextXml(bool reload = false)
		{
			if( !reload )
			{
				if( m_MDescTextInfoMap.Count > 0 )
					return;
			}
			else
			{
				m_MDescTextInfoMap.Clear();
			}
			XmlDocument document = LocalizeArdor.GetXmlDoc( "SummonsMSkillDESC_ST" );
			if( document == null )
				return;
			
			XmlNodeList nodelist = document.SelectNodes("root/SummonsMSkillDESC_ST");
			foreach(XmlNode node in nodelist)
			{
				int i = 0;
				
				// 특성 스킬 텍스트 정보
				SkillMDescTextInfo info = new SkillMDescTextInfo();
				info.m_Code1 = Convert.ToInt16( node.ChildNodes[i].InnerText );	i++;//Shape
				info.m_Code2 = Convert.ToInt16( node.ChildNodes[i].InnerText );	i++;//Shape
				info.m_Code3 = Convert.ToInt16( node.ChildNodes[i].InnerText );	i++;//Shape
				info.m_Desc = node.ChildNodes[i].InnerText;												i++;//Shape
				
				// Duplicates are kept here; GetCodeDesc returns only the first match.
				m_MDescTextInfoMap.Add( info );
			}
		}
		
		public static void ReadXml()
		{
			// Text must load first, because the parse below fills name and descriptions from it by
			// ID; IDs without text get "None Text".
			ReadTextXml(); //소환수 스킬 이름 text
			
			if(m_InfoMap.Count > 0) //데이터가 있다면 이미 읽은 상태
				return;		
			
			XmlDocument document = new XmlDocument();

			TextAsset textAsset;
			if( BundleDownLoader.isUseBundle == false )
			{
				textAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/SummonsSkill.xml", typeof(TextAsset)) as TextAsset;
			}
			else
			{
				AssetBundle xmlBundle = BundleDownLoader.GetBundleFromFile( "Xml.assetBundle" );
				textAsset = xmlBundle.Load( "SummonsSkill", typeof(TextAsset) ) as TextAsset;
			}
			
			System.IO.StringReader textReader = new System.IO.StringReader(textAsset.ToString());
			string xml = textReader.ReadToEnd();

			document.XmlResolver = null;
			document.LoadXml( xml );
			
			XmlNodeList nodelist = document.SelectNodes("root/SummonsSkill");
			foreach(XmlNode node in nodelist)
			{
				SkillProtoInfo info = new SkillProtoInfo();
				int i = 0;
				// Columns are read by position. The NAME, Desc and Desc2 columns are not parsed
				// but still advance i, so the file's column order must match exactly.
				info.m_ID = Convert.ToInt32( node.ChildNodes[i].InnerText );									i++;//ID 아이디
				
				//이름은 Text 정보다
				info.m_Name = !m_TextInfoMap.ContainsKey(info.m_ID) ? "None Text" : m_TextInfoMap[info.m_ID].m_Name;i++;//NAME 이름
				
				info.m_Element = Convert.ToByte( node.ChildNodes[i].InnerText );							i++;//Element 속성
				info.m_Type = Convert.ToByte( node.ChildNodes[i].InnerText ); 									i++;//Type 타입
				info.m_Damage = Convert.ToInt32( node.ChildNodes[i].InnerText );									i++;//Damage 위력
				info.m_Range = Convert.ToInt16( node.ChildNodes[i].InnerText );									i++;//Range 사거리
				info.m_DelayTime = Convert.ToInt32( node.ChildNodes[i].InnerText );								i++;//DelayTime 딜레이시간
				
				//레벨당 스킬 옵션데이터에 따라 풀어준다.
				for( int optionindex = 0; optionindex < 4; optionindex++ )
				{
					// Type and value alternate in the file: type 1, value 1, and so on through
					// type 4, value 4.
					info.m_OptionType[optionindex] = Convert.ToInt16( node.ChildNodes[i].InnerText );				i++;//OptionType 스킬 옵션 타입
					info.m_optionValue[optionindex] = Convert.ToInt16( node.ChildNodes[i].InnerText );			i++;//OptionValue 스킬 옵션 수치
				}
				
				info.m_EffectName = node.ChildNodes[i].InnerText;							i++;//Effect 이펙트명
				info.m_HitEffectName = node.ChildNodes[i].InnerText;					i++;//HitEffect 타격이펙트명
				info.m_ProjectileID = Convert.ToInt16( node.ChildNodes[i].InnerText );		i++;//Projectilesoundwave;	//Projectilesoundwave사운드파
				// Only a value of 1 means true; any other byte means false.
				info.m_bTracking = (Convert.ToByte( node.ChildNodes[i].InnerText ) == 1) ? true : false;	i++;//Tracking 타겟추적여부 0:미추적 1:추적
				info.m_HitType = Convert.ToByte( node.ChildNodes[i].InnerText );			i++;//HitType 힛타입
				
				//설명은 Text 정보다
				info.m_Desc = !m_TextInfoMap.ContainsKey(info.m_ID) ? "None Text" : m_TextInfoMap[info.m_ID].m_Desc;i++;//Desc 설명
				info.m_Desc2 = !m_TextInfoMap.ContainsKey(info.m_ID) ? "None Text" : m_TextInfoMap[info.m_ID].m_Desc2;i++;//Desc2 설명2
				
				// A duplicate ID makes Add throw partway through, and the non-empty map then stops
				// later calls from retrying.
				m_InfoMap.Add( info.m_ID, info );
			}		
		}	
	}
}

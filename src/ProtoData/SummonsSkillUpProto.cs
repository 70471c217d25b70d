using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace ProtoData
{	
	public class SkillUpProtoInfo
	{	
		public int m_ID;	//ID 아이디
		public byte m_SkillLevel;		//SkillLevel 스킬레벨
		public string m_SkillName;		//SkillName 스킬명
		public int m_ActiveSkillID1;	//ActiveSkillID1 스킬액티브아이디1
		public int m_ActiveSkillID2;	//ActiveSkillID2 스킬액티브아이디2
		public int m_ActiveSkillID3;	//ActiveSkillID3 스킬액티브아이디3
		public int m_BuffID1;	//BuffID1 스킬버프아이디1
		public int m_BuffID2;	//BuffID2 스킬버프아이디2
		public int m_BuffID3;	//BuffID3 스킬버프아이디3
	}
	
	/// <summary>
	/// Skill upgrade data keyed by skill ID and then by skill level, plus the point tables used to
	/// turn accumulated points into a level.
	/// </summary>
	public static class SummonsSkillUpProto
	{
		//<Skill ID, <Skill Lv, Value>>
		public static Dictionary<int, Dictionary<byte, SkillUpProtoInfo> > m_InfoMap = new Dictionary<int, Dictionary<byte, SkillUpProtoInfo>>();
		
		///1. 한 종류의 스킬은 0~18 까지의 레벨을 가진다.
		///2. 각 레벨로 올라가는 포인트는 고정 값이고 1~9 까지는 각각 
    ///     4,6,10,25,50,80,100,130,160포인트가 필요하다.
		///3. 아이템 강화 수치에 따라 상위 JOB차수에서 해당 레벨로 올라가는 요구 포인트가 적어진다
		///4. 1차 차수에서는 강화 수치가 올라도 포인트가 적어지지는 않는다.
		///5. 2차 차수에서는 강화 수치가 4 올라갈 때 마다 요구 포인트가 1씩 줄어든다.
		///6. 3차 차수에서는 강화 수치가 4 올라갈 때 마다 요구 포인트가 1씩 줄어든다.
		///7. 4차 차수에서는 강화 수치가 2 올라갈 때 마다 요구 포인트가 1씩 줄어든다.
		///8. 4차 차수에서는 강화 수치가 2,2,2,6,6,6 순서대로 요구 포인트가 1씩 줄어든다.  8 	18 	24 	32		38		44
		///9. 스킬 레벨을 올리기 위해 드는 총 요구 포인트는 스킬 레벨이 다음 스킬 레벨로 넘어갈 때 드는
		///    최초 요구 포인트 + 최초 요구 포인트 가 총 요구 포인트가 된다.
		///	  => (스킬 레벨 n포인트로 갈때 드는 최초 요구 포인트[4, 10, 26, 52 ...] + (n-1)레벨 요구 포인트[4, 6, 10, 25 ...])
		
		///<skill level> 1  2  3  4  5  6  7  8  9  10  11  12  13  14  15  16  17  18
		///<skill point> 4  6  10 25 50 80 100 130 160 160 160  160 160 160 160 160  160 160
		private static readonly short[] m_SkillupReqPoint = new short[]{4, 6, 10, 25, 50, 80, 100, 130, 160, 160, 160, 160, 160, 160, 160, 160, 160, 160, 160};
		/// <summary>
		/// Cumulative points, filled by ReadXml. Entry n is the sum of costs 0..n: 4, 10, 20, 45,
		/// 95, ...
		/// </summary>
		private static readonly short[] m_SkillupReqAddPoint = new short[m_SkillupReqPoint.Length];
		private static short[] m_SkillupReqAddPointCalc = null;
		
		public static short[] SkillupReqPoint 
		{
			get
			{  return m_SkillupReqPoint;  }
		}
		
		/// <summary>
		/// Lazily builds its own cumulative array with the same values as m_SkillupReqAddPoint, but
		/// independent of ReadXml.
		/// </summary>
		public static short[] SkillupReqAddPoint
		{
			get
			{  
				if(m_SkillupReqAddPointCalc == null)
				{
					m_SkillupReqAddPointCalc = new short[m_SkillupReqPoint.Length];
					//각 레벨별 누적 필요 포인트를 계산
					for(byte levelIndex = 1; levelIndex < (m_SkillupReqPoint.Length + 1); ++levelIndex)
					{
						short reqSkillPoint = 0;
						for(byte levelIndex2 = 0; levelIndex2 < levelIndex; ++levelIndex2)
						{
							reqSkillPoint += m_SkillupReqPoint[levelIndex2];
						}
						m_SkillupReqAddPointCalc[levelIndex-1] = reqSkillPoint;
					}
				}
				return m_SkillupReqAddPointCalc; 
			}
		}

		public static void Clear()
		{
			m_InfoMap.Clear();
		}
		
		public static SkillUpProtoInfo GetInfo(int ID, byte Level)
		{
			ReadXml();
			Dictionary<byte, SkillUpProtoInfo> m_InfoMap_Temp = null;
			SkillUpProtoInfo protoInfo = null;
			
			if( m_InfoMap.TryGetValue( ID, out m_InfoMap_Temp ) == true )
			{
				if( m_InfoMap_Temp.TryGetValue( Level, out protoInfo ) == true ) //해당 Skill Level의 정보
					return protoInfo;
			}
			return null;
		}
		
		/// <summary>
		/// Clamps the caller's point count to the rank's cap before converting, so the ref argument
		/// can be reduced.
		/// </summary>
		public static byte CaclSkillLv(ref short skillUPPoint, byte Rank, byte MaxReinforcePoint)
		{
			ReadXml();
			//skill up point의 값을 maxpoint 보다 크게 전달해도 최대 레벨로 리턴함.
			short maxpoint = GetMaxSkillPoint(Rank, MaxReinforcePoint);
			if( skillUPPoint > maxpoint)
			{
				skillUPPoint = maxpoint;
			}
			return ConvertToSkillLevel(skillUPPoint);
		}
		
		/// <summary>
		/// Result is a cumulative point total, not a level. Example: Rank 5 with MaxReinforcePoint
		/// 8 gives index 5 + 8/4*2 = 9, so the cap is 4+6+10+25+50+80+100+130+160+160 = 725.
		/// Indexes past the end are clamped to the last entry.
		/// </summary>
		public static short GetMaxSkillPoint(byte Rank, byte MaxReinforcePoint)
		{
			ReadXml();
			int maxskillUpPointIndex = 0;
			switch( Rank )
			{
			//강화 수치가 높아질수록 포인트 인덱스가 증가한다.
			//강화 수치에 대한 스킬 포인트 인덱스 증가 테이블에 따라 최종 인덱스 도출
			//스킬업 포인트 배열은 못 찾을 경우 최하~최대 레벨 요구 포인트로 전환되므로
			//인덱스 배열을 벗어나는 예외는 없는 구조
			case 4: maxskillUpPointIndex = Rank + MaxReinforcePoint / 4; break;	//SERVANT_CLASS_SP5_1 : 2차 
			// Integer division happens before multiplying, so reinforcement only counts in whole
			// steps of 4.
			case 5: maxskillUpPointIndex = Rank + MaxReinforcePoint / 4 * 2; break;	//SERVANT_CLASS_SP5_2 : 3차
			case 6: maxskillUpPointIndex = Rank + MaxReinforcePoint / 4 * 3; break;	//SERVANT_CLASS_SP5_3 : 4차
			case 7: maxskillUpPointIndex = Rank + MaxReinforcePoint / 2 * 2; break;    //SERVANT_CLASS_SP6_1 : 5차
			default: maxskillUpPointIndex = Rank; break;	//SERVANT_CLASS_SP4_3 : base
			}
			if(maxskillUpPointIndex >= m_SkillupReqAddPoint.Length)
				maxskillUpPointIndex = m_SkillupReqAddPoint.Length - 1;

			return m_SkillupReqAddPoint[maxskillUpPointIndex];
		}
		
		//강화 레벨에 따른 스킬 레벨 강화 연산을 거꾸로 돌려서 스킬 레벨에 따른 필요한
		//강화 재료 레벨을 리턴해준다
		public static bool MaxReinforceForSkillLv(byte rank, int nowRein, int skillLv, out int curRein)
		{
			curRein = 0;
			// Scans reinforcement levels from rank+2 through rank+12. Every cycle steps, limit
			// more skill levels unlock above the running level.
			int curReInforceLv = rank + 2;
			int endReInforceLv = curReInforceLv + 10; //최대 강화 값
			int endSkillLv = 0;
			int count = 0;
			int cycle = 0;
			int limit = 0;
			int nextSkillLv = curReInforceLv;//계산시작
			
			switch(rank)
			{
			case 4 : cycle = 4; limit = 1; endSkillLv = 8; break;
			case 5 : cycle = 4; limit = 2; endSkillLv = 11; break;
			case 6 : cycle = 4; limit = 3; endSkillLv = 14; break;
			case 7 : cycle = 1; limit = 1; endSkillLv = 19; break;
			}

			for(; curReInforceLv <= endReInforceLv; curReInforceLv++)
			{
				if(count == cycle)
				{
					count = 0;
					for(byte i = 0; i < limit; i++)
					{
						int nxtSkillLv = nextSkillLv + (i+1);
						if(skillLv == nxtSkillLv && nowRein < curReInforceLv)
						{
							curRein = curReInforceLv;
							return false;
						}
					}
					nextSkillLv = nextSkillLv + limit;
					// Stops once the rank's final skill level has been reached.
					if(nextSkillLv == endSkillLv) break;
				}
				count++;
			}
    		return true;
		}
		
		//스킬 레벨 리턴
		public static byte ConvertToSkillLevel(short SkillUPPoint)
		{	
			ReadXml();
			//스킬 1레벨에서 18 레벨까지 있다.
			for( int i = 0; i < m_SkillupReqAddPoint.Length; i++ )
			{
				if(SkillUPPoint < m_SkillupReqAddPoint[ i ]) 
					return (byte)((i+1));
			}
			
			return (byte)m_SkillupReqAddPoint.Length;
		}
		
		public static void ReadXml()
		{
			if(m_InfoMap.Count > 0) //데이터가 있다면 이미 읽은 상태
				return;		
			
			//레벨당 필요포인트 누적
			Array.Clear(m_SkillupReqAddPoint, 0, m_SkillupReqAddPoint.Length);
			short skillappoint;
            int skilltick;
			for (int skillIndex = 0; skillIndex < m_SkillupReqPoint.Length; skillIndex++)
			{
				skillappoint = m_SkillupReqPoint[skillIndex];

				for (skilltick = skillIndex; skilltick < m_SkillupReqAddPoint.Length; skilltick++)
				{
					m_SkillupReqAddPoint[skilltick] += skillappoint;
				}
			}
			
			XmlDocument document = new XmlDocument();

			TextAsset textAsset;
			if( BundleDownLoader.isUseBundle == false )
			{
				textAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/SummonsSkillup.xml", typeof(TextAsset)) as TextAsset;
			}
			else
			{
				AssetBundle xmlBundle = BundleDownLoader.GetBundleFromFile( "Xml.assetBundle" );
				textAsset = xmlBundle.Load( "SummonsSkillup", typeof(TextAsset) ) as TextAsset;
			}
			
			System.IO.StringReader textReader = new System.IO.StringReader(textAsset.ToString());
			string xml = textReader.ReadToEnd();

			document.XmlResolver = null;
			document.LoadXml( xml );
			
			XmlNodeList nodelist = document.SelectNodes("root/SummonSkillup");
			foreach(XmlNode node in nodelist)
			{
				SkillUpProtoInfo info = new SkillUpProtoInfo();
				int i = 0;

				info.m_ID = Convert.ToInt32( node.ChildNodes[i].InnerText );		i++;//ID 아이디
				info.m_SkillLevel = Convert.ToByte( node.ChildNodes[i].InnerText );			i++;//SkillLevel 스킬레벨
				info.m_SkillName = node.ChildNodes[i].InnerText;	i++;//SkillName 스킬명
				info.m_ActiveSkillID1 = Convert.ToInt32( node.ChildNodes[i].InnerText );	i++;//ActiveSkillID1 스킬액티브아이디1
				info.m_ActiveSkillID2 = Convert.ToInt32( node.ChildNodes[i].InnerText );	i++;//ActiveSkillID2 스킬액티브아이디2
				info.m_ActiveSkillID3 = Convert.ToInt32( node.ChildNodes[i].InnerText );	i++;//ActiveSkillID3 스킬액티브아이디3
				info.m_BuffID1 = Convert.ToInt32( node.ChildNodes[i].InnerText );		i++;//BuffID1 스킬버프아이디1
				info.m_BuffID2 = Convert.ToInt32( node.ChildNodes[i].InnerText );		i++;//BuffID2 스킬버프아이디2
				info.m_BuffID3 = Convert.ToInt32( node.ChildNodes[i].InnerText );		i++;//BuffID3 스킬버프아이디3
				
				//skill level에 해당하는 정보
				if(!m_InfoMap.ContainsKey(info.m_ID))
				{
					m_InfoMap.Add(info.m_ID, new Dictionary<byte, SkillUpProtoInfo>());
				}
				
				// Add throws on a repeated level for the same skill; that row is dropped silently
				// and the first one stays.
				try
				{
					m_InfoMap[info.m_ID].Add( info.m_SkillLevel, info ); //info.m_SkillLevel == 1,2,3...
				}
				catch //세이브 데이터 등에 의해 1자리 이상 레벨로 넘어온 경우
				{
				}
			}
		}	
	}
}

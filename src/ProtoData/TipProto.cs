/*
 * Loads the "Tip_ST" XML from LocalizeArdor into a static map keyed by tip ID and hands out tip
 * texts. GetTipDesc loads the map on demand, then picks a random tip whose menu range contains the
 * given act number. If no range matches, it picks a random tip from the whole table.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;	

namespace ProtoData
{
	public class TipInfo
	{	
		public int m_ID;    
		public int m_FMenu;    
		public int m_SMenu;    
		public string m_Desc;    
	}
	
	public static class TipProto
	{	
		private static Dictionary<int, TipInfo> m_InfoMap = new Dictionary<int, TipInfo>();		

		public static void Clear()
		{
			m_InfoMap.Clear();
		}
		
		/// <summary>
		/// Without reload, a filled map returns at once. With reload, the map is cleared and
		/// rebuilt. A null document leaves the map empty, so the next call tries again.
		/// </summary>
		public static void ReadTextXml(bool reload = false)
		{
			if( !reload )
			{
				if( m_InfoMap.Count > 0 )
					return;
			}
			else
			{
				m_InfoMap.Clear();
			}
			XmlDocument document = LocalizeArdor.GetXmlDoc( "Tip_ST" );
			if( document == null )
				return;

			XmlNodeList nodelist = document.SelectNodes("root/Tip_ST");
			foreach(XmlNode node in nodelist)
			{
				TipInfo info = new TipInfo();
				int i = 0;
				
				info.m_ID = Convert.ToInt32( node.ChildNodes[i].InnerText );				i++;
				info.m_FMenu = Convert.ToInt32( node.ChildNodes[i].InnerText );				i++;
				info.m_SMenu = Convert.ToInt32( node.ChildNodes[i].InnerText );				i++;
				info.m_Desc = node.ChildNodes[i].InnerText;									i++;
		
				// Add throws on a duplicate ID, so every row needs its own ID.
				m_InfoMap.Add( info.m_ID, info );
			}
		}
		
		public static void GetTipDesc(int actNo, out string desc)
		{
			ReadTextXml();
			
			desc = string.Empty;
			
			List<TipInfo> allTipList = m_InfoMap.Values.ToList();
			// Both bounds are inclusive: FMenu 3 and SMenu 5 match act numbers 3, 4 and 5.
			List<TipInfo> tList = allTipList.FindAll(x => actNo >= x.m_FMenu && actNo <= x.m_SMenu);
			
			if(tList.Count > 0)
			{
				// The integer Random.Range leaves out its upper bound, so the index runs from 0 to
				// Count-1. An empty table keeps desc as string.Empty.
				int thisActNo = UnityEngine.Random.Range(0,tList.Count); //객관적인 출력을 위해 무작위가 좋다고 판단.
				desc = tList[thisActNo].m_Desc;
			}
			else if(allTipList.Count > 0) //메뉴 길이를 벗어나는 액트번호에서는 랜덤 출력
			{
				int thisActNo = UnityEngine.Random.Range(0,allTipList.Count);
				desc = allTipList[thisActNo].m_Desc;
			}
			
		}
	}
}

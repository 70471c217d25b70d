/*
 * Loads the VC XML once into a list of product rows kept in document order, from the asset bundle
 * or from the resource path. The bonus lookups scan that list for the first row whose product ID
 * contains the given text. GetTotalVCInfo loads the data first and returns a copy of the list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using UnityEngine;

namespace ProtoData
{
    public static class VCProto
    {
        public class VCProtoInfo
        {
			public int m_ID;	//ID 아이디
			public string m_PID;	//PID PID
			public int m_Value;	//Value 판매수치
			public int m_Bonus;	//Bonus 
			public int m_Event;	//Event 이벤트
			public string m_Title;	//Title 타이틀
			public int m_Pay;	//Pay 금액
			public UInt64 m_EventStartTick;	//EventStartTick 이벤트시작
			public UInt64 m_EventEndTick;	//EventEndTick 이벤트끝
			public long m_ImsCode;	//imsCode
			public string m_iOS_PID;	//iosPID
		}

        /// <summary>
        /// A list, not a map: lookups are linear scans and rows keep document order.
        /// </summary>
        private static List<VCProtoInfo> m_InfoMap = new List<VCProtoInfo>();
		
		public static void Clear()
		{
			m_InfoMap.Clear();
		}

        public static void ReadXml()
        {
            if (m_InfoMap.Count > 0) //데이터가 있다면 이미 읽은 상태
                return;

            XmlDocument document = new XmlDocument();

            TextAsset textAsset;
            if (BundleDownLoader.isUseBundle == false)
            {
                textAsset = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/xml/VC.xml", typeof(TextAsset)) as TextAsset;
            }
            else
            {
                AssetBundle xmlBundle = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
                textAsset = xmlBundle.Load("VC", typeof(TextAsset)) as TextAsset;
            }

            System.IO.StringReader textReader = new System.IO.StringReader(textAsset.ToString());
            string xml = textReader.ReadToEnd();

            // A null XmlResolver keeps LoadXml from resolving external resources.
            document.XmlResolver = null;
            document.LoadXml(xml);

            XmlNodeList nodelist = document.SelectNodes("root/VC");
			
			int index = 0;
            foreach(XmlNode node in nodelist)
			{
				VCProtoInfo info = new VCProtoInfo();
				int i = 0;

				// ID is the row's zero-based position, not read from the XML. PID is the first
				// child element.
				info.m_ID = index;	//ID 아이디
				info.m_PID = node.ChildNodes[i].InnerText;	//PID PID
				i++;
				info.m_Value = Convert.ToInt32( node.ChildNodes[i].InnerText );	//Value 판매수치
				i++;
				info.m_Bonus = Convert.ToInt32( node.ChildNodes[i].InnerText );	//Bonus
				i++;
				info.m_Event = Convert.ToInt32( node.ChildNodes[i].InnerText );	//Event 이벤트
				i++;
				info.m_Title = node.ChildNodes[i].InnerText; //Title 타이틀
				i++;
				info.m_Pay = Convert.ToInt32( node.ChildNodes[i].InnerText ); //Pay 금액
				i++;
				// Any value containing "Null" becomes 0. Anything else must parse as UInt64, or
				// Convert throws.
				info.m_EventStartTick = node.ChildNodes[i].InnerText.Contains("Null") ? 0 : Convert.ToUInt64( node.ChildNodes[i].InnerText );
				i++;
				info.m_EventEndTick = node.ChildNodes[i].InnerText.Contains("Null") ? 0 : Convert.ToUInt64( node.ChildNodes[i].InnerText );
				i++;
                info.m_ImsCode = Convert.ToInt64(node.ChildNodes[i].InnerText);  //imsCode 구글 이벤트 옵션
				i++;
				info.m_iOS_PID = node.ChildNodes[i].InnerText;	//iosPID
				i++;

				m_InfoMap.Add(info);
				index++;
			}
        }
		
		public static int GetBounsValue(string pid)
		{
			// Only rows already loaded by ReadXml or GetTotalVCInfo are searched, and an empty
			// list gives 0. The match is a substring match, so an empty pid matches the first row.
			// The method returns the Event column, not Bonus.
			VCProtoInfo info = m_InfoMap.Find( x => x.m_PID.Contains(pid));
			if( info != null )
            {
				return info.m_Event;            
			}
			
			return 0; //Dummy
		}

        public static int GetiOSBounsValue(string pid)
        {
            // Works the same way, matching the iOS product ID column instead.
            VCProtoInfo info = m_InfoMap.Find(x => x.m_iOS_PID.Contains(pid));
            if (info != null)
            {
                return info.m_Event;
            }

            return 0; //Dummy
        }

        public static List<VCProtoInfo> GetTotalVCInfo()
        {
            ReadXml();
            // ToList builds a new list, so callers can reorder or trim it without touching the
            // cache. The row objects themselves are shared.
            return m_InfoMap.ToList();
        }
    }
}

/*
 * Loads invite reward rows from XML once into a list, each pairing a row number and an invite
 * count with a reward number. Both lookups call ReadXml and then take the first matching row, by
 * invite count or by row number.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace ProtoData
{
	public static class InviteRWDProto
	{
		public struct InviteReward
		{
			public byte 	No;
			public byte 	InviteCnt;
			public Int32	RewardNo;
		}
				
		static List<InviteReward>	m_InfoMap 		= new  List<InviteReward>();
		
		public static void Clear()
		{
			m_InfoMap.Clear();
		}
		
		public static void ReadXml()
		{
			if( m_InfoMap.Count > 0 )
				return;
			
			XmlDocument doc = new XmlDocument();
			
			TextAsset asset;
			
			if( !BundleDownLoader.isUseBundle )
				asset = cPersistData.Instance.WrapperLoadAssetAtPath( cPersistData.Instance.GetBundleResourceRootPath+"/BundleResources/xml/InviteRWD.xml", typeof(TextAsset) ) as TextAsset;	
			else
			{
				AssetBundle bdl = BundleDownLoader.GetBundleFromFile("Xml.assetBundle");
				asset = bdl.Load("InviteRWD", typeof(TextAsset)) as TextAsset;
			}
			
			StringReader strReader = new StringReader (asset.ToString ());
			string src  = strReader.ReadToEnd();
			
			doc.XmlResolver = null;
			doc.LoadXml( src );
			
			XmlNodeList nodes = doc.SelectNodes("root/InviteRWD");
			foreach (XmlNode node in nodes)
			{
				InviteReward Info;
				Info = new InviteReward();
				
				var index = 0;
				// Columns are read by position in the order No, InviteCnt, RewardNo.
				Info.No 			= Convert.ToByte(node.ChildNodes[index].InnerText);
				index++;
				Info.InviteCnt 		= Convert.ToByte(node.ChildNodes[index].InnerText);
				index++;
				Info.RewardNo		= Convert.ToInt32(node.ChildNodes[index].InnerText);
				index++;

				m_InfoMap.Add (Info);
			}
		}
		
		// 친구 초대 받은 수로 보상 번호를 반환
		public static int GetRwdNo(byte inviteCnt)
		{
			ReadXml ();
			
			// This needs an exact count match, not a threshold. With rows for 5 and 10, a count of
			// 7 returns 0.
			int iFind = m_InfoMap.FindIndex( x => x.InviteCnt == inviteCnt	);
			
			if( iFind > -1 )
			{
				return m_InfoMap[iFind].RewardNo;
			}
			
			return 0;
		}
		
		// 데이타 번호로 상세 내용을 보기 위해
		public static void GetRewardInfo(byte no, out byte inviteCnt, out int rewardNo)
		{
			ReadXml ();
			
			// Both outputs stay 0 when no row has that number.
			inviteCnt = 0;
			rewardNo = 0;
			
			int iFind = m_InfoMap.FindIndex( x => x.No == no );
			
			if( iFind > -1 )
			{
				inviteCnt = m_InfoMap[iFind].InviteCnt;
				rewardNo = m_InfoMap[iFind].RewardNo;
			}
		}
	}
}

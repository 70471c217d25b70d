using System.Collections.Generic;

namespace ProtoData
{	
	/// <summary>
	/// Data holder for one weekly entry; the mission list starts empty rather than null.
	/// </summary>
	public class WQListProtoInfo
	{	
		public int m_ID;	    //ID 아이디
		public byte m_WeekNo;	//WeekNO 요일
		public List< int > m_MissionIDList = new List< int >();
		public int m_RewardID;  //RewardID 보상 RewardID
		public string m_Desc;   //DESC 설명
	}
}

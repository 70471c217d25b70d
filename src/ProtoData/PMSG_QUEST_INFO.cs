using System;
using System.Collections.Generic;

namespace ProtoData
{ 
#region Quest(표준퀘스트 데이타를 보관)
	/// <summary>
    ///  표준퀘스트 데이타 객체
    /// </summary>
	public class QuestProtoInfo
	{
		public int m_ID = 0;
		public string m_Name;
		/// <summary>
		/// Quest chains link through this ID.
		/// </summary>
		public int m_NextQuestID;	// 다음 퀘스트 ID. 0 이면 다음 퀘스트는 없음.

        public List<int> m_ActList = new List<int>();	// 퀘스트가 사용되는 액트ID
		public int m_OpenActNo;	// 퀘스트 활성화 액트ID

		public byte m_OpenTownNo;  	// 퀘스트 받을수 있는 Town
		public string m_StartNPC;	// Start Npc 이름
		public string m_StartScript;	// Start Script 이름
		
		public string m_AfterEndInTown; //퀘스트를 작업장에서 수행하고 티켓을 USE하였을때 완료 될수 있는 Town 이름
		
		public byte m_EndTownNo;  	// 퀘스트 완료할수 있는 Town
		public string m_EndNPC;		// End Npc 이름
		public string m_EndScript;	// End Script 이름
		
		/// <summary>
		/// Per its own note, 100 of this unit convert to 1 of currency.
		/// </summary>
		public int m_RewardVlu; 		// Reward 알마. 100알마 을 얻으면 1달러가 된다. 즉.(-RewardVlu/100)달러를 환급 받음
		public int m_RewardExp;		// Reward Exp
		
		
		/// <summary>
		/// Mission IDs link to the mission table; a 0 means the quest has no mission.
		/// </summary>
		public List<int> m_MissionList = new List<int>();  //퀘스트 수행 해야할 Mission 목록 Quest_Mission참조. 0 이면 Mission 은 없음.


        // 퀘스트 간단 설명
        public string m_DescShort;

        // 퀘스트 긴 설명
        public string m_DescLong;

        /// <summary>
        /// ActList에서 actNo를 포함하는지 검사
        /// </summary>
        public bool IsInScenariActList(int actNo)
        {
            return m_ActList.Contains(actNo);
        }
    };
	#endregion	
	
	#region Quest Mission(표준퀘스트의 미션목록 데이타를 보관)
	/// <summary>
	/// Quest 객체에서 사용
	/// </summary>
	public class QuestTextInfo
	{
		public int m_ID = 0;
		public string m_Name;
		
		// 퀘스트 간단 설명
		public string m_DescShort;
		
		// 퀘스트 긴 설명
		public string m_DescLong;
	};
	#endregion
};

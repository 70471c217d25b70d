using UnityEngine;
using System.Collections.Generic;
using ZenriMex;

/// <summary>
/// 인퀘스트의 서브퀘스트 리스트
/// </summary>
public class InQuestSubList : MonoBehaviour {

	// 스크롤시킬 둥둥이
	public GameObject	ScrollObject;			
	// ScrollPanel 의 유틸리티적인 면을 제공.
	public UIScrollView ScrollView;
	// 정렬은 스크롤을 영역으로 나원 자동 정렬 해야 하는데, 그리드를 사용하게 되면 스크롤 영역은 사라짐으로 스크롤을 직접 계산.
	public UIGrid		Grid;
	// 없는 경우 표시.
	public	GameObject	m_NoneQuestLable;
	// 아이템 오브젝트
	public GameObject	SubItem;
	// 서브퀘스트 아이템 모음.
	List<InQuestSubItem>	m_subQuestItems = new List<InQuestSubItem>();
	// 인퀘스트 컨테이너.
	public	Container_Quest m_conatinerQuest		= null;
	// NPC 액터.
	ScenarioActor[] ScenarioNPCs;
	
	// 퀘스트 원본 ID
	List<int> m_questIDs = new List<int>();
	
	
	int m_nSelectNPC = -1;
	
	
	/// <summary>
	/// 서브퀘스트 정보 갱신
	/// </summary>
	public void SetSubQuestInfo(){
		
		if(ZenriMex.ZenriMexMgr.ModeID == ClientMode.None){
			return;
		}
		
		// NPC spriteName 을 이용해서 아이템 찾으면됨.
		ZenriMex.User AUser;
		AUser = ZenriMex.ZenriMexMgr.MyUser;
		ZenriMex.QuestMgr questMgr	= AUser.questMgr;

		short nNowActNo;

		// The act number passed to entries is one past the user's act; SetInfo receives it but
		// does not read it.
		nNowActNo = (short)(AUser.ActNo+1);
		

		// 클라이언트 보유 서브 퀘스트 반복
		List<int> SubQuestIDs = MyQuestMgr.Instance.m_SubQuestIDs;
		List<int> SubQuestIndex = new List<int>();
		for(int i = 0; i < SubQuestIDs.Count; ++i)
		{
			// A sub-quest is listed only when it is not complete, cannot be received (so it is
			// already accepted) and has a server record.
			if(AUser.questMgr.IsCompleteSubQuest(SubQuestIDs[i]) == true)	continue;
			
			if(questMgr.IsEnableRecv(SubQuestIDs[i], eQuestType.SubQuest, AUser.clearedAct.ClearAcDiff, AUser.clearedAct.ClearActNo) == true)	continue;
			
			if(questMgr.GetSubQuest(SubQuestIDs[i]) == null)	continue;
				
			SubQuestIndex.Add(SubQuestIDs[i]);
		}
		
		// Entries are created only when the pool is too small and are reused afterwards; the byte
		// index limits this to 255 entries.
		for(byte i = 0 ; i < SubQuestIndex.Count; ++i)
		{
			if(m_subQuestItems.Count <= i)
			{
				InQuestSubItem controller = NGUITools.AddChild(Grid.gameObject, SubItem).GetComponent<InQuestSubItem>();
				m_subQuestItems.Add(controller);
			}
			m_subQuestItems[i].gameObject.SetActive(true);
			m_subQuestItems[i].SetInfo(SubQuestIndex[i], nNowActNo);
		}
		
		// Spare pooled entries are hidden rather than destroyed, so the grid keeps them for the
		// next refresh.
		if(m_subQuestItems.Count >= SubQuestIndex.Count)
		{
			for(int i = SubQuestIndex.Count; i < m_subQuestItems.Count; ++i)
			{
				m_subQuestItems[i].gameObject.SetActive(false);
			}
		}

		// 보유 서브 퀘스트가 있따면 없음 광고는 표시하지 않는다.(NGUI 그리트 정렬을 위한 플래그)
		if(m_subQuestItems.Count > 0){
			m_NoneQuestLable.SetActive(false);
		}

		// 스크롤바 위로 이동.
		ScrollView.ResetPosition();
		// 그리드를 기준으로 강제 재 정렬.
		Grid.Reposition();

	}

	// 아이템 클릭시 공통 셋팅.
	void	MoveClear()
	{
		m_conatinerQuest.MoveClear();
	}

}

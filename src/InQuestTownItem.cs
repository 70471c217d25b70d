using UnityEngine;

/// <summary>
/// 메인 퀘스트를 진행하다 타운을 바뀌었을 경우.
/// "->" 빨간색 네모 알림 표시.
/// </summary>
public class InQuestTownItem : MonoBehaviour {
	
	// NPC 메인 퀘스트 알람.
	public	UISprite[]	MainAlramIcon;
	
	// 타운 아이템이 둥둥 거리는 것이 메이져로 계속 누르는 일이 발생 할 수 있음으로. 최대한 이동 버튼을 누르지 않게 강제 로직 실행.
	public void	SetChangeTownItem()
	{
		// All alerts are cleared on every call, so an alert shows only while its town mismatch is
		// still true.
		NGUITools.SetActive(gameObject, true);
		for(byte i = 0 ; i < MainAlramIcon.Length; ++i)
		{
			NGUITools.SetActive(MainAlramIcon[i].gameObject, false);
		}
		
		// 다음 퀘스트.
		if(MyQuestMgr.Instance.isReward == true)
		{
			int		nCurrentQuestID;
			ProtoData.QuestProtoInfo	CurrentQuest;
			
			nCurrentQuestID		= ZenriMex.ZenriMexMgr.MyUser.questMgr.CurScenarioQuest.nextQuestID;
			
			CurrentQuest		= ProtoData.QuestProto.GetInfo(nCurrentQuestID);
			if(CurrentQuest.m_OpenTownNo != MyQuestMgr.Instance.m_NowTownID)
			{
				NGUITools.SetActive(MainAlramIcon[0].gameObject, true);
			}
		}
		// 현재 퀘스트.
		else if(MyQuestMgr.Instance.isComplete == true)
		{
			int	nCurrentQuestID;
			ProtoData.QuestProtoInfo CurrentQuest;
			
			nCurrentQuestID	= ZenriMex.ZenriMexMgr.MyUser.questMgr.CurScenarioQuest.questID;
			
			CurrentQuest		= ProtoData.QuestProto.GetInfo(nCurrentQuestID);
			
			
			if(CurrentQuest.m_EndTownNo != MyQuestMgr.Instance.m_NowTownID)
			{
				NGUITools.SetActive(MainAlramIcon[1].gameObject, true);
			}
		}
	}
	
	void OnClick(){
		// 타운은 퀘스트UI로 진입하지 않아도 selectact를 통해 쉽게 변경할 수 있음으로 킬.
		// selectAct 에서 강제적으로 지을 POST 때문에 강제적으로 액트1 변경 시켜버릴 수도 있음.
		
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_World, true);
	}
}

using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

/// <summary>
/// 퀘스트 표시 (NPC 머리 위, 마을, 월드맵 액트). 값은 IconPackage.eIconType.Indicator 의 아이콘 ID 이기도 하다.
/// OnQuestMarkFind 가 MyQuestMgr 의 퀘스트 NPC 상태로 표시를 다시 계산한다.
/// </summary>
public class NHIndicator : NHMonoAutoSingleton<NHIndicator>
{
	/// <summary>
	/// 앞쪽 세 값은 캐릭터 표시 (eCharacterKind - 1). 퀘스트 표시는 중요한 것이 작은 값이고 None 이 가장 크다
	/// (NPC 목록이 이 값의 오름차순으로 정렬된다).
	/// </summary>
	public enum eIndicatorType
	{
		Fighter = 0,
		Wizard,
		Archer,

		MainQuest_Reward,
		MainQuest_Receive,
		SubQuest_Reward,
		SubQuest_Receive,

		None,
	}

	Dictionary<string, eIndicatorType> npcIndicators = new Dictionary<string, eIndicatorType>();

	static void CreateSingletonInstance()
	{
		GameObject go = new GameObject("NHIndicator");
		DontDestroyOnLoad(go);
		go.AddComponent<NHIndicator>();
	}

	/// <summary>
	/// 퀘스트 NPC 들의 표시를 다시 계산한다.
	/// </summary>
	public void OnQuestMarkFind()
	{
		npcIndicators.Clear();
		if (MyQuestMgr.Instance == null)
			return;

		foreach (KeyValuePair<string, QuestActor> pair in MyQuestMgr.Instance.m_QuestActors)
		{
			if (pair.Value != null)
				npcIndicators[pair.Key] = ToIndicator(pair.Value.m_QState);
		}
	}

	public eIndicatorType GetNpcIndicator(string npcName)
	{
		// 퀘스트 NPC 는 지금 상태로 본다 (받거나 보상을 받으면 바로 바뀐다); 없으면 마지막에 계산한 표시.
		if (MyQuestMgr.Instance != null && npcName != null)
		{
			QuestActor actor = MyQuestMgr.Instance.GetActor(npcName);
			if (actor != null)
				return ToIndicator(actor.m_QState);
		}
		eIndicatorType type;
		if (npcName != null && npcIndicators.TryGetValue(npcName, out type))
			return type;
		return eIndicatorType.None;
	}

	/// <summary>
	/// 마을의 퀘스트 NPC 표시 중 가장 중요한 것.
	/// </summary>
	public eIndicatorType GetTownIndicator(eTownType townType)
	{
		eIndicatorType result = eIndicatorType.None;
		List<DataQuestTownNPC> npcList = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.GetTownNpcInfo(townType);
		if (npcList == null)
			return result;

		for (int i = 0; i < npcList.Count; ++i)
		{
			eIndicatorType type = GetNpcIndicator(npcList[i].GameObjectName);
			if (type < result)
				result = type;
		}
		return result;
	}

	/// <summary>
	/// 진행 중인 메인 퀘스트가 있으면 그 난이도에서 다음에 깰 액트에 메인 퀘스트 표시를 한다.
	/// </summary>
	public eIndicatorType GetActIndicator(int actID, eGameDifficultyType diff)
	{
		if (ZenriMexMgr.MyUser == null)
			return eIndicatorType.None;

		ScenarioQuest quest = ZenriMexMgr.MyUser.questMgr.CurScenarioQuest;
		if (quest == null || quest.isComplete || quest.isRewarded)
			return eIndicatorType.None;

		DataScenarioGame act = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(actID);
		if (act == null || act.Difficulty != diff)
			return eIndicatorType.None;

		if (act.ActNo == ZenriMexMgr.MyUser.clearedAct.GetScenarioActNo(diff) + 1)
			return eIndicatorType.MainQuest_Receive;

		return eIndicatorType.None;
	}

	static eIndicatorType ToIndicator(QuestActor.eQUEST_STATE state)
	{
		switch (state)
		{
			case QuestActor.eQUEST_STATE.REWARD:		return eIndicatorType.MainQuest_Reward;
			case QuestActor.eQUEST_STATE.RECEIVE:		return eIndicatorType.MainQuest_Receive;
			case QuestActor.eQUEST_STATE.SUB_REWARD:	return eIndicatorType.SubQuest_Reward;
			case QuestActor.eQUEST_STATE.SUB_RECEIVE:	return eIndicatorType.SubQuest_Receive;
		}
		return eIndicatorType.None;
	}
}

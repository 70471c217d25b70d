using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

/// <summary>
/// 마을의 퀘스트/튜토리얼 진행 상태 (UI 쪽). 퀘스트 데이터는 ZenriMex.QuestMgr 에 있고,
/// 여기서는 UI 에 보여줄 메인 퀘스트, 퀘스트 NPC, 튜토리얼 진행 단계를 관리합니다.
/// 마을 씬에 하나 있고 Instance 로 접근합니다 (없으면 null).
/// </summary>
public class MyQuestMgr : MonoBehaviour
{
	public static MyQuestMgr Instance = null;

	#region Tutorial
	/// <summary>튜토리얼이 진행 중인가.</summary>
	public bool NowTutorialPlaying = false;
	/// <summary>진행 중인 튜토리얼 단계.</summary>
	public int NowTutorialNo = 0;
	/// <summary>마지막 튜토리얼 단계.</summary>
	public int EndTutorialNo = 7;
	/// <summary>튜토리얼 설명이 시작/끝났음을 튜토리얼 FSM 에 알립니다.</summary>
	public bool StartExplainTutorial = false;
	public bool EndExplainTutorial = false;
	/// <summary>튜토리얼 중 서버 응답을 기다리는 동작이 끝났음.</summary>
	public bool WaitCallComplete = false;
	/// <summary>인트로 연출이 진행 중인가.</summary>
	public bool NowIntroPlaying = false;
	#endregion Tutorial

	#region Quest
	/// <summary>지금 있는 마을 번호.</summary>
	public int m_NowTownID = 0;
	/// <summary>마을을 옮긴 뒤 퀘스트 목록을 다시 그려야 하는가.</summary>
	public bool m_bChangeTownCheck = false;
	/// <summary>이벤트(연출) 중에 받은 서브 퀘스트. 마을로 돌아오면 보상을 받습니다.</summary>
	public ulong EvendSubQuestOID = 0;

	/// <summary>미션 창에서 보상을 요청한 퀘스트.</summary>
	public int m_DailyMission_ID_NOW = 0;
	public int m_WeekMission_ID_Now = 0;
	public int m_AcichveMentID_Now = 0;

	/// <summary>퀘스트 NPC (오브젝트 이름으로).</summary>
	public Dictionary<string, QuestActor> m_QuestActors = new Dictionary<string, QuestActor>();
	/// <summary>받을 수 있거나 진행 중인 서브 퀘스트 ID.</summary>
	public List<int> m_SubQuestIDs = new List<int>();

	/// <summary>퀘스트 연출 FSM ("On Event End" 이벤트를 받습니다).</summary>
	public PlayMakerFSM m_Fsm = null;
	#endregion Quest

	static QuestMgr questMgr
	{
		get { return (ZenriMexMgr.MyUser != null) ? ZenriMexMgr.MyUser.questMgr : null; }
	}

	/// <summary>
	/// UI 에 보여줄 메인 퀘스트 : 진행 중인 시나리오 퀘스트, 보상을 받았으면 다음 퀘스트.
	/// </summary>
	public int MainQusetIDInUI
	{
		get
		{
			QuestMgr mgr = questMgr;
			if (mgr == null)
				return 0;

			ScenarioQuest cur = mgr.CurScenarioQuest;
			if (cur == null || cur.isRewarded)
				return mgr.nextScenarioQuestID;

			return cur.questID;
		}
	}

	/// <summary>메인 퀘스트의 미션을 모두 마쳤는가.</summary>
	public bool isComplete
	{
		get
		{
			QuestMgr mgr = questMgr;
			return mgr != null && mgr.CurScenarioQuest != null && mgr.CurScenarioQuest.isComplete;
		}
	}

	/// <summary>메인 퀘스트 보상을 받았는가.</summary>
	public bool isReward
	{
		get
		{
			QuestMgr mgr = questMgr;
			return mgr != null && mgr.CurScenarioQuest != null && mgr.CurScenarioQuest.isRewarded;
		}
	}

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public QuestActor GetActor(string npcName)
	{
		UpdateQuestActors();
		QuestActor actor;
		if (m_QuestActors.TryGetValue(npcName, out actor))
			return actor;
		return null;
	}

	/// <summary>
	/// NPC 를 눌렀을 때 : 그 NPC 가 가진 퀘스트를 받거나 보상을 요청합니다.
	/// </summary>
	public void CheckNpc(string npcName)
	{
		QuestActor actor = GetActor(npcName);
		if (actor == null)
			return;

		switch (actor.m_QState)
		{
			case QuestActor.eQUEST_STATE.SUB_RECEIVE:
				ArdorServerCaller.Instance.C2S_RecvQuest(actor.m_nSubQID, (byte)eQuestType.SubQuest);
				break;
			case QuestActor.eQUEST_STATE.SUB_REWARD:
				RequestReward("C2S_GetQuestReward", actor.m_uSubQOID, eQuestType.SubQuest, actor.m_nSubQID,
					TableData<TableSubQuest, DataSubQuest>.Instance.Find(actor.m_nSubQID).m_RewardVlu);
				break;
			case QuestActor.eQUEST_STATE.RECEIVE:
				ArdorServerCaller.Instance.C2S_RecvQuest(MainQusetIDInUI, (byte)eQuestType.Scenario);
				break;
			case QuestActor.eQUEST_STATE.REWARD:
				// 메인 퀘스트는 보상과 함께 다음 퀘스트를 받는다
				if (questMgr != null && questMgr.CurScenarioQuest != null)
					RequestReward("C2S_GetQuestRewardAndRecv", questMgr.CurScenarioQuest.OID, eQuestType.Scenario, questMgr.CurScenarioQuest.questID,
						questMgr.CurScenarioQuest.tableData.m_RewardVlu);
				break;
		}
	}

	/// <summary>
	/// 퀘스트 보상 요청 : 받으면 보상 팝업 (NHPopup_RewardQuest), 서버 오류면 기다림을 끝냅니다.
	/// </summary>
	static void RequestReward(string request, ulong questOID, eQuestType type, int questID, int rewardID)
	{
		NHNet.Request(request, questOID).OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
		{
			if (SRFCID == S2CMethodPacketID._S2C_RecvQuestReward)
			{
				NHGUIPopup<NHPopup_RewardQuest>.Show(type, questID, rewardID);
				NHGlobalEvent.SetDirty(true);
				return NHNet.eWait.Stop;
			}
			return SRFCID == S2CMethodPacketID._S2C_ErrCode ? NHNet.eWait.Stop : NHNet.eWait.Continue;
		});
	}

	/// <summary>
	/// 이 마을의 퀘스트 NPC (TableQuestTownNPC) 마다 지금의 퀘스트 상태 : 메인 퀘스트를 받을 시작 NPC / 보상을 받을 끝 NPC,
	/// 서브 퀘스트를 받을 / 보상을 받을 NPC. 한 NPC 에서는 메인 퀘스트가 앞섭니다.
	/// </summary>
	public void UpdateQuestActors()
	{
		m_QuestActors.Clear();
		QuestMgr mgr = questMgr;
		if (mgr == null)
			return;

		GameObject root = GameObject.Find("NPC");
		foreach (DataQuestTownNPC npc in TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.GetTownNpcInfo(ZenriMexMgr.TownType))
		{
			QuestActor actor = new QuestActor();
			actor.Init();
			Transform t = (root != null) ? root.transform.Find(npc.GameObjectName) : null;
			if (t == null)
				continue;
			actor.m_Actor = t.GetComponent<ScenarioActor>();
			m_QuestActors[npc.GameObjectName] = actor;
		}

		short actNo = ZenriMexMgr.MyUser.clearedAct.GetScenarioActNo(eGameDifficultyType.Easy);
		foreach (int id in TableData<TableSubQuest, DataSubQuest>.Instance.subQuestIDs)
		{
			DataSubQuest data = TableData<TableSubQuest, DataSubQuest>.Instance.Find(id);
			SubQuest sub = mgr.GetSubQuest(id);
			if (sub != null && sub.isComplete && !sub.isRewarded)
				ForNpc(data.EndTrigger, x => x.SubQuestReward(id, sub.OID));
			else if (sub == null && mgr.IsEnableRecv(id, eQuestType.SubQuest, eGameDifficultyType.Easy, actNo))
				ForNpc(data.StartTrigger, x => x.SubQuestReceive(id));
		}

		ScenarioQuest cur = mgr.CurScenarioQuest;
		DataMainQuest next = TableData<TableMainQuest, DataMainQuest>.Instance.Find(MainQusetIDInUI);
		if (cur != null && cur.isComplete && !cur.isRewarded)
			ForNpc(cur.tableData.EndTrigger, x => x.MainQuestReward());
		else if (next != null && mgr.IsEnableRecv(next.ID, eQuestType.Scenario, eGameDifficultyType.Easy, actNo))
			ForNpc(next.StartTrigger, x => x.MainQuestReceive());
	}

	void ForNpc(DataMainQuest.eQuestTrigger trigger, System.Action<QuestActor> set)
	{
		DataQuestTownNPC npc = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find((int)trigger);
		QuestActor actor;
		if (npc != null && m_QuestActors.TryGetValue(npc.GameObjectName, out actor))
			set(actor);
	}

	/// <summary>
	/// 마을 씬을 시작할 때 : 서브 퀘스트 목록과 퀘스트 NPC 를 다시 만들고, 마을을 옮겼는지 확인합니다.
	/// </summary>
	public void SetTownSceneStartCheck()
	{
		m_SubQuestIDs.Clear();
		UpdateQuestActors();

		QuestMgr mgr = questMgr;
		if (mgr != null)
		{
			ulong[] oids = mgr.SubQuestOIDs;
			for (int i = 0; oids != null && i < oids.Length; ++i)
			{
				Quest quest = mgr.GetQuest(oids[i]);
				if (quest != null && !quest.isRewarded)
					m_SubQuestIDs.Add(quest.questID);
			}
		}

		int townID = (int)ZenriMexMgr.TownType;
		m_bChangeTownCheck = (townID != m_NowTownID);
		m_NowTownID = townID;
	}
}

using UnityEngine;
using System;
using System.Text;
using ZenriMex;

/// <summary>
/// 인퀘스트의 메인 설명창 및 보상관련 표시.
/// </summary>
public class InQuestMain:MonoBehaviour
{
	[System.Serializable]
	public struct ETC_Icon
	{
		public GameObject 	Parent;
		public UISprite		Icon;
		public UILabel		Info;
	}


	// 인퀘스트 컨테이너
	public Container_Quest	m_conatinerQuest	= null;
	// NPC 액터
	ScenarioActor[] ScenarioNPCs;


	// 메인 퀘스트 이름
	public UILabel	QuestTitle;

	// 메인 퀘스트 긴 설명 UI
	public UILabel	QuestLongInfo;

	// 메인 퀘스트 짧은 설명 UI
	public UILabel	QuestShortInfo;


	// 보상 종류가 직접 보상(패혹은 스테미나)인 경우.
	public	ETC_Icon	RewardETC;


	// 보상 종류가 소환수인 경우
	public	TownInvenSummonIcon	RewardSummon;


	// 보상 종류가 아이템인 경우
	public	TownInvenItemIcon	RewardItem;


	// 보상 타이틀
	public	UILabel	RewardTitle;
	
	// 보상 정보
	public	UILabel	RewardInfo;

	// 좌측 상단 NPC 이미지
	public	UITexture		NPCIllust;


	/// <summary>
	/// 퀘스트 정보 셋팅
	/// </summary>
	public void		SetQuestInfo()
	{
		// Both the container and the NPC list are cached on the first call, so later calls keep
		// the container that was on top of the UI stack at that time.
		if(m_conatinerQuest == null){
			m_conatinerQuest = UIStateMachine.StackPeek().GetComponent<Container_Quest>();
		}
		if(ScenarioNPCs == null)
		{
			ScenarioNPCs = m_conatinerQuest.ScenarioNPCs; 
		}

		// The quest shown comes from the UI-side ID, while the portrait and progress below read
		// the server quest manager, so the two must stay in step.
		int nCurrentMainQuestID;
		nCurrentMainQuestID = MyQuestMgr.Instance.MainQusetIDInUI;

		bool	bQuestAllCompl;
		bool 	bComplQuest;

		bQuestAllCompl 	= MyQuestMgr.Instance.isReward;
		bComplQuest 	= MyQuestMgr.Instance.isComplete;


		// 메인퀘스트 정보 규합.
		ZenriMex.User user;
		user = ZenriMex.ZenriMexMgr.MyUser;

		ProtoData.QuestProtoInfo MyQuest;
		MyQuest=  ProtoData.QuestProto.GetInfo(nCurrentMainQuestID);



		
		// 초기 퀘스트 보상 정보 감추기.
		NGUITools.SetActive(RewardSummon.gameObject,false);
		NGUITools.SetActive(RewardItem.gameObject,false);
		NGUITools.SetActive(RewardETC.Parent.gameObject,false);
		RewardTitle.text 	= string.Empty;
		RewardInfo.text		= string.Empty;
		// 초기 퀘스트 보상 정보 감추기.

		// 초기 NPC 정보 감추기.
		NPCIllust.mainTexture = null;

		// The mask material is created once and then reused; only its textures change on later
		// calls.
		if(NPCIllust.material == null)
		{
			NPCIllust.material = SingletonDontD<UIDataMgr>.Instance.GetNewNGUIMastMaterial();
		}

		// 다음 시나리오 퀘스트를 기다리는 중이거나, 현재 퀘스트의 보상을 받은 경우.
		if (user.questMgr.nextScenarioQuestID == 1 || bQuestAllCompl == true)
		{
			if (user.questMgr.nextScenarioQuestID == 1)
			{
				// Each portrait needs a matching "_a" mask texture loaded under the same name plus
				// the suffix, or the illustration shows without its alpha cut.
				NPCIllust.material.SetTexture("_MainTex", SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(MyQuest.m_StartNPC));
				NPCIllust.material.SetTexture("_Mask", SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(MyQuest.m_StartNPC + "_a", true));
			}
			else if (bQuestAllCompl == true)
			{
				// 다음 퀘스트가 있다면 다음 퀘스트의 NPC, 없다면 현재 퀘스트의 NPC.
				if (user.questMgr.nextScenarioQuestID != 0)
				{
					ProtoData.QuestProtoInfo nextQuestinfo;
					nextQuestinfo = ProtoData.QuestProto.GetInfo(user.questMgr.nextScenarioQuestID);
					NPCIllust.material.SetTexture("_MainTex", 
					                              SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(nextQuestinfo.m_StartNPC));
					NPCIllust.material.SetTexture("_Mask", 
					                              SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(nextQuestinfo.m_StartNPC + "_a", true));
				}
				else
				{
					ProtoData.QuestProtoInfo curQuestinfo;
					curQuestinfo = ProtoData.QuestProto.GetInfo(user.questMgr.CurScenarioQuest.questID);
					NPCIllust.material.SetTexture("_MainTex", 
					                              SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(curQuestinfo.m_StartNPC));
					NPCIllust.material.SetTexture("_Mask", 
					                              SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(curQuestinfo.m_StartNPC + "_a", true));
				}
			}

			// 보상을 받았고 다음 퀘스트가 없다면 시즌 종료.
			if(bQuestAllCompl == true && user.questMgr.nextScenarioQuestID == 0){
				QuestTitle.text = LocalizeArdor.GetUIString("QUEST_SEASON1_END","UI_ST");
				QuestLongInfo.text = LocalizeArdor.GetUIString("QUEST_SEASON1_END_INFO", "UI_ST").Replace("\\n", "\n");
				QuestShortInfo.text	= string.Empty;
				return;
			}

			QuestTitle.text = LocalizeArdor.GetUIString("QUEST_WAIT","UI_ST");
			QuestLongInfo.text = LocalizeArdor.GetUIString("QUEST_WAIT_INFO","UI_ST").Replace("\\n","\n");
			QuestShortInfo.text	= string.Empty;

			return;
		}

		// 보상정보.
		ProtoData.RWDListProtoInfo RwdList = ProtoData.RWDListProto.GetInfo(MyQuest.m_RewardVlu);
		
		// 보상이 아이템인 경우.
		if(RwdList.m_Type == eRewardType.Item){
			
			NGUITools.SetActive(RewardItem.gameObject,true);
			
			ProtoData.ItemProtoInfo iteminfo = ProtoData.ItemProto.GetItemInfo(RwdList.m_VLID);
			
			// 아이템 정보가 없을 수 있음으로 보상의 아이템 정보를 재구성하여 셋팅.
			Item Item = new Item(new ItemInfo(){m_KindID = iteminfo.m_ID});
			
			RewardItem.ItemIconSet(Item);
			
			RewardTitle.text	= iteminfo.m_Name;
			RewardInfo.text		= iteminfo.m_desc_Long;
			
		}
		// 보상이 소환수인 경우. 
		else if(RwdList.m_Type == eRewardType.Summons){
			
			NGUITools.SetActive(RewardSummon.gameObject,true);
			
			ProtoData.SummonsProtoInfo Summonsinfo = ProtoData.SummonsProto.GetSummonsInfo(RwdList.m_VLID);
			
			
			// 소환수 정보도 없을 수 있음으로. 보상의 소환수정보를 재구성하여 셋팅.
			Summons summon = new Summons(new SummonsInfo(){m_KindID = Summonsinfo.ID});
			
			RewardSummon.SummonIconSet(summon);
			
			RewardTitle.text	= Summonsinfo.Name;
			RewardInfo.text		= Summonsinfo.DescFull;
			
		}
		// 직접보상인 경우.
		else{
			string	spriteName	= string.Empty;
			// 보상 제목.
			string	strName		= string.Empty;
			// 보상 개수 및 시간표시.
			string	strInfo		= string.Empty;
			UIAtlas	uiAtlas	 	= new UIAtlas();
			eRewardType		eType;
			int				nID;

			// 리워드 연산기호. 티켓인 경우 GP, 그렇지 않으면 아무기호도 표시하지 않음.
			string			strRewardOperators	= string.Empty;
			
			eType = RwdList.m_Type;
			nID	  = RwdList.m_VLID;
			
			CommFunc.SummonItemEtcNGUIDataInfo( 
				eType		,
				nID			,
				out	spriteName		,
				out	strName			,
				out	strInfo			,
				out	uiAtlas	   		,
				out	strRewardOperators
			);
			
			NGUITools.SetActive(RewardETC.Parent.gameObject,true);
			
			RewardETC.Icon.atlas		= uiAtlas;
			RewardETC.Icon.spriteName 	= spriteName;
			// 스테미나 및 패는 "+"기호만, 티켓은 "GP"기호만 붙임.
			if(eType == eRewardType.SummonsTkt || eType == eRewardType.ItemTkt){
				RewardETC.Info.text 	= strRewardOperators;
			}
			else{
				RewardETC.Info.text 	= "+"+RwdList.m_Count;
			}
			RewardTitle.text	= strName;
			
			
			StringBuilder strBuild	= new StringBuilder();
			strBuild.Length = 0 ;
			strBuild.AppendFormat("{0} {1} {2}"	,strName, RwdList.m_Count 
			                      , LocalizeArdor.GetUIString("QUEST_REWARDTXT","UI_ST"));
			RewardInfo.text = strBuild.ToString();
		}

		// 퀘스트 제목.
		QuestTitle.text		= MyQuest.m_Name;
		QuestLongInfo.text	= MyQuest.m_DescLong.Replace("\\n","\n");

		ZenriMex.ScenarioQuest curScenarioQuest = user.questMgr.CurScenarioQuest;

		int nTotalCount		= 0;
		int nCurrentCount	= 0;

		// 진행중 퀘스트
		if(bComplQuest == false)
		{
			// NPC 이미지 셋팅.
			NPCIllust.material.SetTexture("_MainTex", 
			                              SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(MyQuest.m_StartNPC));
			NPCIllust.material.SetTexture("_Mask", 
			                              SingletonDontD<UIDataMgr>.Instance.GetNPCAllTexture(MyQuest.m_StartNPC + "_a", true));

			nTotalCount = (int)curScenarioQuest.missions[0].completeDoneCnt;
			// The done count is capped at the goal, so 7 done of 5 needed shows "5 / 5".
			if(curScenarioQuest.missions[0].doneCount > curScenarioQuest.missions[0].completeDoneCnt)
				nCurrentCount = (int)curScenarioQuest.missions[0].completeDoneCnt;
			else
				nCurrentCount = (int)curScenarioQuest.missions[0].doneCount;
		}

		// 짧은 설명 및 진행 현황.
		StringBuilder strShortInfo = new StringBuilder();
		if(bComplQuest == false)
		{
			strShortInfo.AppendFormat("{0}\n{1} {2} / {3} {4}", MyQuest.m_DescShort, LocalizeArdor.GetUIString("QUEST_INFO","UI_ST"),
			                          nCurrentCount, nTotalCount, LocalizeArdor.GetUIString("QUEST_ING","UI_ST"));
		}
		else
		{
			strShortInfo.AppendFormat("{0}\n{1} {2}", MyQuest.m_DescShort, LocalizeArdor.GetUIString("QUEST_INFO","UI_ST"),
			                          LocalizeArdor.GetUIString("QUEST_COMPLETE","UI_ST"));
		}
		// Localized strings store line breaks as the two characters backslash and n, so they are
		// turned into real newlines here.
		QuestShortInfo.text	= strShortInfo.ToString().Replace("\\n","\n");
	}	
	/// <summary>
	/// This drops only the reference to the mask material so the NGUI widget stops using it.
	/// </summary>
	public void DelIllMaskMat()
	{
		if(NPCIllust != null && NPCIllust.material != null)
			NPCIllust.material = null;
	}
}

using UnityEngine;
using System.Text;
using ZenriMex;

public class InQuestSubItem : MonoBehaviour
{
	// 보상정보.
	
	// 보상이 소환수일 경우. 소환수 아이콘.
	public	TownInvenSummonIcon	RewardSummon;
	// 보상이 아이템일 경우. 아이템 아이콘.
	public	TownInvenItemIcon	RewardItem;
	// 보상이 패혹은 스테미나일 경우.
	public	ETC_Icon			RewardETC;

	// 보상 정보.
	public	UILabel	RewardIconInfo;

	// NPC 얼굴 아이콘.
	public UISprite	NpcFaceIcon;

	// 퀘스트 정보.
	public	UILabel	QuestInfo;
	
	// 퀘스트 진행 정보.
	public	UILabel	QuestProgressInfo;
	// A-B 보상 정보를 보여줄때 쓰는 문자열.
	StringBuilder m_txt = new StringBuilder();

	// 보상이 패혹은 스테미나일 경우.
	[System.Serializable]
	public struct ETC_Icon
	{
		public	GameObject 	Parent;
		public	UISprite	Icon;
		public	UILabel		Info;
	}
	
	/// <summary>
	/// 서브 퀘스트 셋팅.
	/// </summary>
	public	void	SetInfo(int questID, short actNo)
	{
		// 서브 퀘스트 정보.
		ProtoData.SubQuestProtoInfo	SubQuest	=	ProtoData.SubQuestProto.GetInfo(questID);

		// An unknown quest ID leaves the entry showing whatever it held before.
		if(SubQuest == null)
		{
			return ;
		}

		// 퀘스트 매니저와 User.
		ZenriMex.QuestMgr questMgr					= ZenriMex.ZenriMexMgr.MyUser.questMgr;
		
		// 서브 완료퀘스트 이므로, 허락되었으며, 서브 퀘스트 정보가 존재한다면.
		if(questMgr.IsEnableRecv(questID, eQuestType.SubQuest, ZenriMex.ZenriMexMgr.MyUser.clearedAct.ClearAcDiff, ZenriMex.ZenriMexMgr.MyUser.clearedAct.ClearActNo) == false && questMgr.GetSubQuest(questID) != null)
		{
			ZenriMex.SubQuest serverSubQuest	= questMgr.GetSubQuest(questID);
			
			// 현황.
			StringBuilder strInfo 		= new StringBuilder();
			int nTotalCount;
			int nCurrentCount;

			// 진행중.
			if(!serverSubQuest.isComplete)
			{
				nTotalCount				= (int)serverSubQuest.missions[0].completeDoneCnt;
				nCurrentCount			= 0;
				if(serverSubQuest.missions[0].doneCount > serverSubQuest.missions[0].completeDoneCnt)
					nCurrentCount = (int)serverSubQuest.missions[0].completeDoneCnt;
				else
					nCurrentCount = (int)serverSubQuest.missions[0].doneCount;

				strInfo.AppendFormat("{0} / {1} ({2})"	,nCurrentCount ,nTotalCount ,LocalizeArdor.GetUIString("QUEST_ING","UI_ST"));		
			}
			else
			{
				strInfo.AppendFormat("( {0} )",LocalizeArdor.GetUIString("QUEST_COMPLETE","UI_ST"));
			}

			NpcFaceIcon.atlas		= SingletonDontD<UIDataMgr>.Instance.GetNPCFaceAtlas();
			NpcFaceIcon.spriteName	= SubQuest.m_EndNPC;
			QuestInfo.text			= SubQuest.m_Name;
			QuestProgressInfo.text	= strInfo.ToString();
			
			// 초기 퀘스트 보상 정보 감추기.
			NGUITools.SetActive(RewardSummon.gameObject,false);
			NGUITools.SetActive(RewardItem.gameObject,false);
			NGUITools.SetActive(RewardETC.Parent.gameObject,false);
			
			// 보상정보.
			ProtoData.RWDListProtoInfo RwdList = ProtoData.RWDListProto.GetInfo(SubQuest.m_RewardVlu);
			
			// 보상이 아이템인 경우.
			if(RwdList.m_Type == eRewardType.Item){
				
				NGUITools.SetActive(RewardItem.gameObject,true);
				
				ProtoData.ItemProtoInfo iteminfo = ProtoData.ItemProto.GetItemInfo(RwdList.m_VLID);
				
				// 아이템 정보가 없을 수 있음으로 보상의 아이템 정보를 재구성하여 셋팅.
				Item Item = new Item(new ItemInfo(){m_KindID = iteminfo.m_ID});
				
				RewardItem.ItemIconSet(Item);
				
				// The shared builder is cleared before every use because the entry is reused
				// across refreshes.
				m_txt.Remove(0,m_txt.Length);
				m_txt.AppendFormat(LocalizeArdor.GetUIString("STAR_RANK_UNIT","UI_ST"), iteminfo.m_Grade);
				m_txt.AppendFormat("\n{0}",iteminfo.m_Name);
				RewardIconInfo.text = m_txt.ToString().Replace("\\n", "\n");					
				
				return ;
				
			}
			// 보상이 소환수인 경우. 
			else if(RwdList.m_Type == eRewardType.Summons){
				
				ProtoData.SummonsProtoInfo Summonsinfo = null;
				NGUITools.SetActive(RewardSummon.gameObject,true);
				
				// 소환수 정보도 없을 수 있음으로.
				try {
					Summonsinfo = ProtoData.SummonsProto.GetSummonsInfo(RwdList.m_VLID);
					
					if(Summonsinfo == null)	return ;
				} catch {return ;}
				
				// 보상의 소환수정보를 재구성하여 셋팅.
				Summons summon = new Summons(new SummonsInfo(){m_KindID = RwdList.m_VLID});
				RewardSummon.SummonIconSet(summon);
				
				m_txt.Remove(0,m_txt.Length);
				// The rank format string takes the grade as its argument, and a newline and the
				// name come after it.
				m_txt.AppendFormat(LocalizeArdor.GetUIString("STAR_RANK_UNIT","UI_ST"), summon.Rank);
				m_txt.AppendFormat("\n{0}",Summonsinfo.Name);
				RewardIconInfo.text = m_txt.ToString().Replace("\\n", "\n");
				
				return ;
				
			}
			// 직접보상인 경우.
			else{
				NGUITools.SetActive(RewardETC.Parent.gameObject,true);
				string	spriteName	= string.Empty;
				// 보상 제목.
				string	strName		= string.Empty;
				// 보상 개수 및 시간표시.
				string	strCountInfo	= string.Empty;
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
					out	strCountInfo	,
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
				
				m_txt.Length = 0;
				m_txt.AppendFormat("{0} {1} {2}"	,strName, RwdList.m_Count 
				                      , LocalizeArdor.GetUIString("QUEST_REWARDTXT","UI_ST"));

				RewardIconInfo.text = m_txt.ToString();
				
			}
			
		}
		
	}
	
}

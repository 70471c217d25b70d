/*
 * Shows the player's current main scenario quest in a panel. Each time the panel is enabled, it
 * clears its labels and refills them from the current quest. It picks one of three views: an
 * all-finished message, a waiting-for-next-quest message, or the active quest with its title,
 * first mission progress, NPC face and reward. Awake wires two buttons. The shortcut button opens
 * a popup that jumps to the mission's location. The send button takes the player toward the
 * quest's end NPC, either directly in the current town or by asking the server to enter the
 * quest's end town.
 */
using UnityEngine;

using System.Collections.Generic;

using ZenriMex;

public class NHWindow_Quest_Main : MonoBehaviour
{
	//	0	미션제목
	//	1	미션 설명
	//	2	진행도 문구
	//	3	진행도 갯수 카운팅

	//	4~	보상명
	//	5~	보상설명

	public UILabel uiLabMqTitle;
	public UILabel uiLabMqDesc;

	public UILabel uiLabMqProgress;
	public UILabel uiLabMqProgressCount;

	public UILabel uiLabRwdName;
	public UILabel uiLabRwdDesc;

	public GameObject uiGoRWDAnchor;
	/// <summary>
	/// Filled through the ref argument of CommFunc.MakeRWDListItem. The reward name and description
	/// labels are only copied while it is non-null.
	/// </summary>
	RewardItemPackage uiRwdPackage = null;

	public GameObject uiGoNpcAnchor;
	/// <summary>
	/// Created once, on the first refresh that finds a current quest, and reused on later enables.
	/// </summary>
	IconPackage uiNpcPackage = null;

	public UIButton uiBtnSend;
	public UIButton uiBtnShortCut;

	NHWindow_Quest questMgr;

	void Awake()
	{
		if (uiBtnShortCut != null)	EventDelegate.Set(uiBtnShortCut.onClick, () => { OnMissionShortCut(); } );
		if (uiBtnSend != null)	EventDelegate.Set(uiBtnSend.onClick, () => { OnRewardReceive(); });
	}

	void OnEnable()
	{

		QuestInfo();


	}	//OnEnable()

	void OnDisable()
	{

	}

	void QuestInfo()
	{
		User user = ArdorServer.MyUser;
		ScenarioQuest Squest = user.questMgr.CurScenarioQuest;

		// Every label is cleared and the reward anchor is hidden before the null check. A panel
		// opened with no current quest therefore shows blanks instead of the text from its last
		// enable.
		uiLabMqTitle.text			= string.Empty;
		uiLabMqDesc.text			= string.Empty;
		uiLabMqProgress.text		= string.Empty;
		uiLabMqProgressCount.text	= string.Empty;
		uiLabRwdName.text			= string.Empty;
		uiLabRwdDesc.text			= string.Empty;
		uiGoRWDAnchor.SetActive(false);
		if( Squest == null )	return;

		if( uiNpcPackage == null ) uiNpcPackage = IconPackage.Load( uiGoNpcAnchor, "NPC_Face" );		

		DataQuestTownNPC Listnpc = null;
		// A rewarded quest gets one of two views. nextQuestID 0 means no further main quest; any
		// other value means the next quest has not started yet. Both views hide the buttons and
		// return before the progress and reward code.
		if( Squest.isRewarded == true )	//보상 대기중화면 / 끝난 화면
		{
			if( Squest.nextQuestID == 0 )		//마지막 대목과제 퀘스트인 경우
			{
				uiLabMqTitle.text = TextLoader.Get(eCommon.QUEST_MAINQUEST_ENDTITLE);
				uiLabMqDesc.text  = TextLoader.Get(eCommon.QUEST_MAINQUEST_ENDDESC);
				uiBtnSend.gameObject.SetActive(false);
				uiBtnShortCut.gameObject.SetActive(false);
			}
			else							//다음 MQ퀘스트이긴한데 자동 수락 텀이 남은 경우
			{
					//다음 퀘스트로 자동 진행될 때까지 기다십시오 류의 메세지.
				uiLabMqTitle.text = TextLoader.Get(eCommon.QUEST_MAINQUEST_WAITTITLE);
				uiLabMqDesc.text  = TextLoader.Get(eCommon.QUEST_MAINQUEST_WAITDESC);								
				// In the waiting view, the face shown is the NPC named by the quest's
				// StartTrigger.
				Listnpc = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find( (int)Squest.tableData.StartTrigger );
				uiNpcPackage.SetIcon( IconPackage.eIconType.NPC_Face, Listnpc.ID );
				uiBtnSend.gameObject.SetActive(false);
				uiBtnShortCut.gameObject.SetActive(false);
			}
			return;
		}

		uiLabMqTitle.text = TextLoader.Get(Files.MainQuestTitle, Squest.questID);
		// The description comes from the same MainQuestTitle text file, at the quest ID plus 100.
		// For example, quest 5 reads its title from ID 5 and its description from ID 105.
		uiLabMqDesc.text  = TextLoader.Get(Files.MainQuestTitle, Squest.questID + 100);

//	1	미션 설명
//	2	진행도 문구
//	3	진행도 갯수 카운팅
		string strProgress;
		List<string> strProgCounts;
		// With no missions, the progress labels stay empty and the NPC face is not set. Only the
		// first mission's title and the first CompleteDesc entry are shown.
		if( Squest.missions.Count > 0 )
		{
			strProgress = TextLoader.Get(Files.MissionTitle, Squest.missions[0].ID);
			strProgCounts = Squest.CompleteDesc();

			uiLabMqProgress.text = strProgress;
			uiLabMqProgressCount.text = strProgCounts[0];

			// Before completion the face is the StartTrigger NPC; once complete, it switches to
			// the EndTrigger NPC.
			if (Squest.isComplete == false)	Listnpc = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find( (int)Squest.tableData.StartTrigger );
			else							Listnpc = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find( (int)Squest.tableData.EndTrigger );
				uiNpcPackage.SetIcon( IconPackage.eIconType.NPC_Face, Listnpc.ID );
		}

		DataMainQuest tableData = Squest.tableData;
		CommFunc.MakeRWDListItem(uiGoRWDAnchor, ref uiRwdPackage, tableData.m_RewardVlu);
		if (uiRwdPackage != null)
		{
			uiLabRwdName.text = uiRwdPackage.rwdItemName;
			uiLabRwdDesc.text = uiRwdPackage.rwdItemDesc;
		}

		uiBtnShortCut.gameObject.SetActive( true );
		// The shortcut is clickable only while the quest is unfinished and its table row gives a
		// location group above 0.
		uiBtnShortCut.isEnabled = !Squest.isComplete && tableData.WhereGroupID > 0;

		uiBtnSend.gameObject.SetActive( true );
		// Rewarded quests returned earlier, so here the button is enabled exactly when the quest
		// is complete.
		uiBtnSend.isEnabled = Squest.isComplete && !Squest.isRewarded;
	}
	/// <summary>
	/// 미션의 Shortcut으로 이동하는 팝업을 띄운다.
	/// </summary>
	void OnMissionShortCut()
	{
		ScenarioQuest Squest = ArdorServer.MyUser.questMgr.CurScenarioQuest;
		DataMainQuest tableData = Squest.tableData;
		if( tableData != null )
			NHPopup_MissionShortCut.ProcMissionShotCut( TextLoader.Get( Files.MainQuestTitle, tableData.ID ),
														TextLoader.Get( Files.MissionTitle, tableData.Quest_Do_1_ID ),
														tableData.WhereGroupID,
														true
													  );
	}
	/// <summary>
	/// 보상 받기		<< 보상 도착 타운에서 데이터 처리하고 있음
	/// </summary>
	void OnRewardReceive()
	{
		// The parent window is looked up on the first click and cached.
		if (questMgr == null)	questMgr = gameObject.GetComponentInParent<NHWindow_Quest>();
		
		User user = ArdorServer.MyUser;
		ScenarioQuest Squest = user.questMgr.CurScenarioQuest;

		if( Squest == null )	return;

		DataQuestTownNPC NpcInformation = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find( (int)Squest.tableData.EndTrigger );
		// The end-trigger NPC is stored in this shared static before the branch, so it is set
		// whether the NPC is reached directly or after the town change.
		NHUIHelper.curTownNpc = NpcInformation;
						
		// If the player is already in the quest's EndTown, the window goes straight to the NPC
		// without a server request.
		if( ZenriMexMgr.TownType == (eTownType)Squest.tableData.EndTown )	
		{	
			questMgr.OnGoTownNpc(NpcInformation);	
			return;
		}

		// The start location is set to Town with value 1 before requesting entry to the end town.
		NHScene_TownUI.StartLocation = NHScene_TownUI.eStartLocation.Town;
		NHScene_TownUI.StartLocationValue = NHScene_TownUI.StartLocationValue = 1;
		
		NHNet.Request( "C2S_EnterTown", (eTownType)Squest.tableData.EndTown )
			.OnReceived( (S2CMethodPacketID SRFCID, object parameters) =>
		{
			// Waiting ends only when the S2C_EnterTown reply arrives; any other packet keeps the
			// request waiting.
			if( SRFCID == S2CMethodPacketID._S2C_EnterTown )	return NHNet.eWait.Stop;		// 웨이팅 해제
			else												return NHNet.eWait.Continue;	// 패킷 무한대기
		});
					
	}

	void OnRewardState()
	{ /* none */ }
	void OnCompleteState()
	{ /* none */ }

}

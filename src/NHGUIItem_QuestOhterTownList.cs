/*
 * Fills one entry in the quest town list: town name, lock state and the act that opens the town,
 * indicator and town icons, and counts of quests that can be accepted or handed in there.
 * SetTownInfo stores the town type that the go-to-town button from Awake later sends in its
 * C2S_EnterTown request. It also resets both counters before OnMainQuestFind and OnSubQuestFind
 * add to them. Whether the town is open is checked against the scenario act cleared on Easy
 * difficulty.
 */
using ZenriMex;
using System.Collections.Generic;
using UnityEngine;

public class NHGUIItem_QuestOhterTownList : MonoBehaviour
{
	private eTownType m_etownType;
	public GameObject uiGoLock;
	public UILabel uiLabUnlockCondition;

	public GameObject uiGoAnchor;
	private IconPackage m_uiTownIconPackage;

	public GameObject uiGoIndicatorAnchor;
	private IconPackage m_uiIndicatorPackage;

	public UILabel uiLabTownName;
	public UILabel uiLabOpenActDesc;

	public UIButton uiBtnGotoTown;
	public UILabel uiLabReceiveQuest;
	public UILabel uiLabRewardQuest;
	public UIGrid uiGird;
	/// <summary>
	/// Both counters are meaningful only right after SetTownInfo, which zeroes them before the find
	/// methods add to them.
	/// </summary>
	private int receviveQuestCount;
	private int rewardQuestCount;

	private void Awake()
	{
		if (this.uiBtnGotoTown != null)
		{
			EventDelegate.Set(this.uiBtnGotoTown.onClick, () =>	// 마을로 이동 버튼
			{
				// 현재 마을에서 다시 이동하는걸 막는 처리 요청으로 처리
				if (m_etownType == ZenriMexMgr.TownType) {
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.QUEST_TOWNDESC_CURRENTTOWN));
					return;
				}
				
				// Set before the request so the start location is already in place when the town
				// is entered.
				NHScene_TownUI.StartLocation = NHScene_TownUI.eStartLocation.ScenarioQuest;
				
				// The handler waits through other packets and stops on the EnterTown reply;
				// nothing else is done with the reply here.
				NHNet.Request("C2S_EnterTown", new object[] { m_etownType }).OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
				{
					switch (SRFCID)
					{
						case S2CMethodPacketID._S2C_EnterTown:
							return NHNet.eWait.Stop;
					}

					return NHNet.eWait.Continue;
				});
			});
		}
	}

	public void SetTownInfo(eTownType _townType = eTownType.None)
	{
		bool openTown = TableData<TableMainQuest, DataMainQuest>.Instance.IsOpenTown(_townType, ArdorServer.MyUser.clearedAct.GetScenarioActNo(eGameDifficultyType.Easy));

		uiBtnGotoTown.isEnabled = openTown;
		uiGoLock.SetActive(!openTown);

		this.m_etownType = _townType;
		// Types other than the five listed keep the previous name text.
		switch(m_etownType)
		{
		case eTownType.Normal:	uiLabTownName.text		= TextLoader.Get(eCommon.WORLDMAP_NORMALTOWN); break;
		case eTownType.Wind:	uiLabTownName.text		= TextLoader.Get(eCommon.WORLDMAP_WINDTOWN); break;
		case eTownType.Fire:	uiLabTownName.text		= TextLoader.Get(eCommon.WORLDMAP_FIRETOWN); break;
		case eTownType.Light:	uiLabTownName.text		= TextLoader.Get(eCommon.WORLDMAP_LIGHTTOWN); break;
		case eTownType.Dark:	uiLabTownName.text		= TextLoader.Get(eCommon.WORLDMAP_DARKTOWN); break;
		}

		int actNo = TableData<TableMainQuest, DataMainQuest>.Instance.GetActNoOpenTown(m_etownType);
		// An act number of 0 leaves uiLabOpenActDesc unchanged.
		if (actNo != 0)
		{
			DataScenarioGame data = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(eGameDifficultyType.Easy, actNo);
			uiLabOpenActDesc.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.QUEST_TOWNDESC_REQTOWNOPEN), data.RegionID, data.ActID);
		}

		NHIndicator.eIndicatorType townType = NHIndicator.Instance.GetTownIndicator(_townType);
		if (m_uiIndicatorPackage == null)
		{
			m_uiIndicatorPackage = IconPackage.Load(this.uiGoIndicatorAnchor, "Indicator");
		}
		if (townType == NHIndicator.eIndicatorType.None)
		{
			m_uiIndicatorPackage.IconClear();
		}
		else
		{
			m_uiIndicatorPackage.SetIcon(IconPackage.eIconType.Indicator, (int)townType);
		}

		if (m_uiTownIconPackage == null)
		{
			m_uiTownIconPackage = IconPackage.Load(this.uiGoAnchor, "TownIcon");
		}
		// None and End have no town icon, so the slot is cleared.
		if (m_etownType == eTownType.None || m_etownType == eTownType.End)
		{
			m_uiTownIconPackage.IconClear();
		}
		else
		{
			m_uiTownIconPackage.SetIcon(IconPackage.eIconType.Town, (byte)m_etownType);
		}
		// The find methods only increment, so without this reset a reused row would carry counts
		// from its previous town.
		receviveQuestCount = 0;
		rewardQuestCount = 0;
		OnMainQuestFind();
		OnSubQuestFind();
		uiLabReceiveQuest.cachedGameObject.SetActive(receviveQuestCount > 0);
		uiLabReceiveQuest.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.QUEST_TOWNDESC_NEWQUEST), receviveQuestCount);

		uiLabRewardQuest.cachedGameObject.SetActive(rewardQuestCount > 0);
		uiLabRewardQuest.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.QUEST_TOWNDESC_ENDQUEST), rewardQuestCount);
		// Repositioning after the labels are toggled lets the grid close the gaps left by hidden
		// labels.
		uiGird.Reposition();
	}

	/// <summary>
	/// Adds at most one to a counter for the main scenario quest. With no current quest, the next
	/// quest counts as receivable if it starts in this town. With a rewarded quest, the current
	/// quest data's StartTown is counted unless nextQuestID is 0. With an unrewarded quest, it
	/// counts as ready to hand in only when it is complete and ends in this town.
	/// </summary>
	private void OnMainQuestFind()
	{
		QuestMgr questMgr = ArdorServer.MyUser.questMgr;
		ScenarioQuest mainQuest = questMgr.CurScenarioQuest;
		DataMainQuest mainQuestdata = null;	
		
		if (mainQuest == null)
		{
			mainQuestdata = TableData<TableMainQuest, DataMainQuest>.Instance.Find(ArdorServer.MyUser.questMgr.nextScenarioQuestID);	// 처음 받을 메인 퀘스트
			if ((byte)mainQuestdata.StartTown == (byte)m_etownType)
			{
				receviveQuestCount++;
			}
		}
		else
		{
			mainQuestdata = mainQuest.tableData;
			if (mainQuest.isRewarded)
			{
				if (mainQuest.nextQuestID == 0)
				{	// 마지막 퀘스트임
					return;
				}

				if ((byte)mainQuestdata.StartTown == (byte)m_etownType)
				{
					receviveQuestCount++;
				}
			}
			else
			{
				if (mainQuest.isComplete && (byte)mainQuestdata.EndTown == (byte)m_etownType)
				{
					rewardQuestCount++;
				}
			}
		}
	}

	/// <summary>
	/// Walks the sub quests returned by IsNotCompleteQuest. An accepted quest adds to
	/// rewardQuestCount when it is complete, rewarded and ends in this town. A quest not yet
	/// accepted adds to receviveQuestCount when questMgr allows receiving it at the user's cleared
	/// act and it starts here.
	/// </summary>
	private void OnSubQuestFind()
	{
		List<DataSubQuest> subQusetDatas = TableData<TableSubQuest, DataSubQuest>.Instance.IsNotCompleteQuest();
		if (subQusetDatas == null || subQusetDatas.Count == 0)
		{
			return;
		}

		QuestMgr questMgr = ArdorServer.MyUser.questMgr;
		SubQuest subQuest = null;
		DataSubQuest subQuestData = null;

		for (int i = 0, iMax = subQusetDatas.Count; i < iMax; ++i)
		{
			subQuestData = subQusetDatas[i];
			subQuest = questMgr.GetSubQuest(subQuestData.ID);
			if (subQuest != null)
			{	// 수락한 퀘스트
				if (subQuest.isComplete && subQuest.isRewarded && (byte)subQuestData.EndTown == (byte)m_etownType)
				{	// 클리어했음
					++rewardQuestCount;
				}
			}
			else
			{	// 아직 수락 안한 퀘스트
				if (questMgr.IsEnableRecv(subQuestData.ID, eQuestType.SubQuest, ArdorServer.MyUser.clearedAct.ClearAcDiff, ArdorServer.MyUser.clearedAct.ClearActNo) && (byte)subQuestData.StartTown == (byte)m_etownType)
				{	// 새로 받을 수 있는 퀘스트
					++receviveQuestCount;
				}
			}
		}
	}
}

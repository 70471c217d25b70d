/*
 * Shows one achievement quest with several missions, one UI slot per mission, plus its reward list
 * and either a shortcut or a claim button. SetQuestInfo stores either a live quest or only its
 * table row, and nothing is drawn until ReflashState runs. The live path draws per-mission
 * progress. The table-only path draws every mission as done. Claiming checks inventory space, then
 * sends a reward request whose reply shows the reward popup.
 */
using System;
using System.Collections;
using ZenriMex;
using UnityEngine;

public class NHGUIItem_MissionChallengeList : MonoBehaviour
{
	/// <summary>
	/// Widgets for one mission slot. Reading from the array copies the struct, but its fields are
	/// component references, so edits made through a copy reach the shared widgets.
	/// </summary>
	[Serializable]
	public struct MissionInfo
	{
		public UIWidget			uiGoParentWidget;
		public UILabel			uiLabMissionInfo;
		public UILabel			uiLabMissionCount;
		public UISlider			uiSliderMission;
		public UISlider			uiSliderMissionComplete;
	}

	#region Var
	private GameObject thisGameobject = null;
	#endregion	// Var


	#region Property
	/// <summary>
	/// Reads gameObject once and returns the cached reference afterwards.
	/// </summary>
	public GameObject cachedGameObject
	{
		get
		{
			if (thisGameobject == null)
			{
				thisGameobject = gameObject;
			}
			return thisGameobject;
		}
	}
	#endregion	// Property


	public GameObject uiGoAnchor;
	private RewardItemPackage uiRwdPackage;

	public UILabel uiLabTitle;

	/// <summary>
	/// Slots are filled by mission index, so there must be at least as many slots as missions.
	/// </summary>
	public MissionInfo[] uiMissionInfo;

	public UIButton uiBtnSend;			// Receive button
	public UIButton uiBtnShortCut;


	/// <summary>
	/// Set only for a live quest. When it is null, ReflashState takes the OnDataAq path and the
	/// claim skips inventory checks.
	/// </summary>
	private	Achievements			instInfo;
	private	DataAchievementQuest	info;

	void Awake()
	{
		if (uiBtnSend != null)
		{
			EventDelegate.Set(uiBtnSend.onClick, delegate () { OnReceiveReward(); });
		}

		if (uiBtnShortCut != null)
		{
			EventDelegate.Set(uiBtnShortCut.onClick, delegate () { OnMissionShortCut(); });
		}
	}
	/// <summary>
	/// ReflashState is registered with NHGlobalEvent only while enabled, so global events don't
	/// redraw a disabled item.
	/// </summary>
	void OnEnable()
	{
		NHGlobalEvent.Add(ReflashState);
	}
	void OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}
	/// <summary>
	/// Call an overload before ReflashState. Both overloads set info, which the shortcut handler
	/// reads.
	/// </summary>
	public void SetQuestInfo (Achievements achieveQuest)
	{
		instInfo = achieveQuest;
		info = achieveQuest.tableData;
	}
	public void SetQuestInfo (DataAchievementQuest dataAq)
	{
		instInfo = null;
		info = dataAq;
	}
	public void ReflashState(bool onlyBody = true)
	{
		if (instInfo != null)
		{
			OnAchievement();
		}
		else
		{
			OnDataAq();
		}
	}
	void OnAchievement ()
	{
		CommFunc.MakeRWDListItem(uiGoAnchor, ref uiRwdPackage, instInfo.tableData.RWD_No);

		uiLabTitle.text = TextLoader.Get(Files.AchievementQuestTitle, instInfo.questID);

		// hide all mission info
		Array.ForEach(uiMissionInfo, x => x.uiGoParentWidget.color = new Color(0f,0f,0f,0f));

		Mission mission = null;

		MissionInfo ui = default(MissionInfo);
		for (int i = 0, count = instInfo.missions.Count; i < count; ++i)
		{
			mission = instInfo.missions[i];
			ui = uiMissionInfo[i];

			ui.uiLabMissionInfo.text = TextLoader.Get(Files.MissionTitle, mission.ID);

			ui.uiLabMissionCount.text = mission.CompleteDesc();

			// A finished mission swaps the progress bar for a full completion bar and blanks the
			// count text.
			if (mission.doneCount >= mission.completeDoneCnt)
			{
				ui.uiLabMissionCount.text = string.Empty;
				ui.uiSliderMission.gameObject.SetActive(false);
				ui.uiSliderMissionComplete.gameObject.SetActive(true);
				ui.uiSliderMissionComplete.value = 1f;
			}
			else
			{
				ui.uiLabMissionCount.text = mission.CompleteDesc();
				ui.uiSliderMission.gameObject.SetActive(true);
				// The float casts avoid integer division, so 3 of 5 done gives 0.6.
				ui.uiSliderMission.value = (float)mission.doneCount / (float)mission.completeDoneCnt;
				ui.uiSliderMissionComplete.gameObject.SetActive(false);
			}
			// Restores full alpha, undoing the zero-alpha hide applied to every slot before the
			// loop.
			ui.uiGoParentWidget.color = new Color(1f,1f,1f,1f);
		}

		#region position
		// fix position
		float	basePosY = instInfo.missions.Count % 2 != 0 ? (((int)instInfo.missions.Count / 2)) * 58f : (15f-1f);

		// Slots are spaced 58 apart downward from basePosY. An odd count n starts at (n/2)*58, so
		// 3 missions sit at 58, 0 and -58. An even count starts at 14, so 2 missions sit at 14 and
		// -44. With a single mission every slot is centred at the origin, and hidden slots are
		// moved too.
		for (int i = 0, count = uiMissionInfo.Length; i < count; ++i)
		{
			uiMissionInfo[i].uiGoParentWidget.cachedTransform.localPosition = instInfo.missions.Count != 1 ?
				new Vector3(0f, basePosY-((float)i*58f), 0f) : new Vector3(0f, 0f);
		}
		#endregion	// position

		#region button
		// The shortcut shows only for an unfinished quest whose where-group is above 0. Otherwise
		// the claim button replaces it, enabled only when the quest is complete and not yet
		// rewarded.
		uiBtnShortCut.gameObject.SetActive(instInfo.isComplete == false && info.WhereGroupID > 0 ? true : false);
		uiBtnShortCut.isEnabled = info.WhereGroupID > 0;

		uiBtnSend.gameObject.SetActive(uiBtnShortCut.gameObject.activeSelf == false);
		uiBtnSend.isEnabled = instInfo.isComplete && !instInfo.isRewarded;
		#endregion
	}
	void OnDataAq ()
	{
		CommFunc.MakeRWDListItem(uiGoAnchor, ref uiRwdPackage, info.RWD_No);

		uiLabTitle.text = TextLoader.Get(Files.AchievementQuestTitle, info.ID);

		// hide all mission info
		Array.ForEach(uiMissionInfo, x => x.uiGoParentWidget.color = new Color(0f,0f,0f,0f));

		int missionNo = 0;

		MissionInfo ui = default(MissionInfo);
		for (int i = 0, count = info.m_MissionList.Length; i < count; ++i)
		{
			missionNo = info.m_MissionList[i];
			// A non-positive entry is a gap. Its slot stays hidden, and later missions keep their
			// list index instead of shifting up.
			if (missionNo <= 0)
				continue;
			ui = uiMissionInfo[i];

			ui.uiLabMissionInfo.text = TextLoader.Get(Files.MissionTitle, missionNo);

			ui.uiLabMissionCount.text = TextLoader.Get(eCommon.QUEST_COMPLETE);

			ui.uiLabMissionCount.text = string.Empty;
			ui.uiSliderMission.gameObject.SetActive(false);
			ui.uiSliderMissionComplete.gameObject.SetActive(true);
			ui.uiSliderMissionComplete.value = 1f;

			ui.uiGoParentWidget.color = new Color(1f,1f,1f,1f);
		}

		#region position
		// Only positive mission numbers count for layout, matching the entries the loop above
		// draws.
		int missionCount = Array.FindAll(info.m_MissionList, delegate (int x) { return x > 0; }).Length;

		// fix position
		float	basePosY = missionCount % 2 != 0 ? (((int)missionCount / 2)) * 58f : (15f-1f);

		for (int i = 0, count = uiMissionInfo.Length; i < count; ++i)
		{
			uiMissionInfo[i].uiGoParentWidget.cachedTransform.localPosition = missionCount != 1 ?
				new Vector3(0f, basePosY-((float)i*58f), 0f) : new Vector3(0f, 0f);
		}
		#endregion	// position

		#region button
		// Table-only data can't be claimed here, so the claim button stays visible but disabled.
		uiBtnShortCut.gameObject.SetActive(false);

		uiBtnSend.gameObject.SetActive(true);
		uiBtnSend.isEnabled = false;
		#endregion
	}

	void OnMissionShortCut ()
	{
		// have data aq ?
		if (info != null)
		{
			NHPopup_MissionShortCut.ProcMissionShotCut(TextLoader.Get(Files.AchievementQuestTitle, info.ID),
				TextLoader.Get(Files.MissionTitle, info.m_MissionList[0]), info.WhereGroupID, false);
		}
	}
	void OnReceiveReward()
	{
		// -1 means there is no reward to check. Only a live quest sets the reward number, so
		// table-only data skips the inventory checks.
		int summonPossessed = -1;

		if (instInfo != null)
		{
			summonPossessed = info.RWD_No;
		}

		// found ?
		if (summonPossessed != -1)
		{
			int[] arr = new[] { summonPossessed };
			// send full ?
			int result;

			// A positive result opens the summon-inventory buy dialog with that value and cancels
			// the claim. Item inventory is checked the same way next.
			result = NHPopup_InventoryBuy.IsPassSummonInvenSpace(NHPopup_InventoryBuy.eContentType.MISSION, arr);
			if (0 < result)
			{
				// buy dialog
				NHGUIPopup<NHPopup_InventoryBuy>.Show(NHGUIItem_InvenPlus.InvenMode.SummonInv, result, false);
				return;	// end
			}

			// item send full ?
			result = NHPopup_InventoryBuy.IsPassItemInvenSpace(NHPopup_InventoryBuy.eContentType.MISSION, arr);
			if (0 < result)
			{
				// buy dialog
				NHGUIPopup<NHPopup_InventoryBuy>.Show(NHGUIItem_InvenPlus.InvenMode.ItemInv, result, false);
				return; // end
			}
		}

		StopCoroutine("ReceiveReward");
		StartCoroutine("ReceiveReward");
	}
	IEnumerator ReceiveReward()
	{
		// The request is sent and the coroutine ends at once. The callback keeps waiting through
		// other packet IDs and stops on the reward reply, after clearing the global dirty flag and
		// showing the reward popup.
		NHNet.Request("C2S_GetQuestReward", instInfo.OID)
		.OnReceived
		(
			(SRFCID, parameters) =>
			{
				switch(SRFCID)
				{
				case S2CMethodPacketID._S2C_RecvQuestReward:
					{
						NHGlobalEvent.SetDirty(false);
						NHGUIPopup<NHPopup_RewardQuest>.Show(eQuestType.Achievements, info.ID, info.RWD_No);
						return NHNet.eWait.Stop;
					}
				}
				return NHNet.eWait.Continue;
			}
		);

		yield break;
	}
}

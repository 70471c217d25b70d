/*
 * Shows one quest row with a single mission: its title, the first mission's progress, a reward
 * list, a completion stamp and either a shortcut or a claim button. Each SetQuestInfo overload
 * switches the row into one mode (daily, weekly, live achievement or achievement table data) by
 * setting its own field and clearing the others. Daily and weekly rows are drawn at once.
 * Achievement modes only store data and are drawn when ReflashState is called. Claiming checks
 * inventory space, sends the reward request by object id and, for daily and weekly quests, plays
 * the stamp animation a few frames after the reply.
 */
using System;
using System.Collections;
using ZenriMex;
using UnityEngine;

public class NHGUIItem_MissionList : MonoBehaviour
{
	#region Var
	private GameObject thisGameobject = null;
	#endregion	// Var


	#region Property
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


	private eQuestType m_questType = eQuestType.Day;

	public GameObject uiGoComplete;
	/// <summary>
	/// Tweeners under the completion stamp, including inactive children. They are collected once
	/// and replayed by OneFrameWait.
	/// </summary>
	private UITweener[] m_completeTweener = null;

	public GameObject uiGoAnchor;
	private RewardItemPackage uiRwdPackage;

	public UILabel uiLabTitle;
	public UILabel uiLabMissionInfo;
	public UILabel uiLabMission;
	public UISlider uiSliderMission;
	public UISlider uiSliderMissionComplete;
	public UIButton uiBtnSend;			// Receive button
	public UIButton uiBtnShortCut;

	/// <summary>
	/// Object id sent with the claim request. 0 means there is nothing to claim, and
	/// OnReceiveReward returns at once.
	/// </summary>
	private ulong m_OID = 0;
	private Action<ulong> m_uiClickFunc;

	private DayQuest				m_dayQuest;
	private WeekQuest				m_weekQuest;
	private Achievements			instInfo;
	private DataAchievementQuest	info;

	void Awake()
	{
		if (uiBtnSend != null)
		{
			EventDelegate.Set(uiBtnSend.onClick, OnReceiveReward);
		}
		if (uiBtnShortCut != null)
		{
			EventDelegate.Set(uiBtnShortCut.onClick, delegate () { OnMissionShortCut(); });
		}
	}

	/// <summary>
	/// The local info shadows the field. The field is cleared through this.info at the end, so
	/// ReflashState draws nothing over this row.
	/// </summary>
	public void SetQuestInfo (DayQuest _quest)
	{
		DataDailyQuest info = _quest.tableData;
		CommFunc.MakeRWDListItem(uiGoAnchor, ref uiRwdPackage, _quest.tableData.RWD_No);

		if (m_completeTweener == null)
		{
			m_completeTweener = uiGoComplete.GetComponentsInChildren<UITweener>(true);
		}

		// An already rewarded quest shows the stamp at once, with its tweens disabled so it
		// appears without animating.
		uiGoComplete.SetActive(_quest.isRewarded);
		Array.ForEach(m_completeTweener, delegate (UITweener x) { x.enabled = false; });

		uiLabTitle.text = TextLoader.Get(Files.DailyQuestTitle, _quest.questID);

		Mission mission = _quest.missions[0];
		uiLabMissionInfo.text = TextLoader.Get(Files.MissionTitle, mission.ID);
		uiLabMission.text = mission.CompleteDesc();
		// The float cast avoids integer division, so 2 of 4 done gives 0.5. Exactly one of the two
		// bars is active, chosen by comparing doneCount with completeDoneCnt.
		uiSliderMission.value = (float)mission.doneCount / mission.completeDoneCnt;
		uiSliderMissionComplete.value = 1f;
		uiSliderMission.gameObject.SetActive(mission.doneCount < mission.completeDoneCnt);
		uiSliderMissionComplete.gameObject.SetActive(mission.doneCount >= mission.completeDoneCnt);

		// The shortcut appears only for an unfinished quest whose where-group is above 0. The
		// claim button is shown exactly when the shortcut is hidden, and is enabled only for a
		// complete, unrewarded quest. For example, a complete quest with group 3 hides the
		// shortcut and enables claiming.
		uiBtnShortCut.gameObject.SetActive(_quest.isComplete == false && info.WhereGroupID > 0 ? true : false);
		uiBtnShortCut.isEnabled = info.WhereGroupID > 0;

		uiBtnSend.gameObject.SetActive(uiBtnShortCut.gameObject.activeSelf == false);
		uiBtnSend.isEnabled = _quest.isComplete && !_quest.isRewarded;

		m_OID = _quest.OID;
		m_dayQuest = _quest;
		m_weekQuest = null;
		instInfo = null;
		this.info = null;
	}
	/// <summary>
	/// Unlike the daily overload, this sets the mode fields before touching the mission widgets.
	/// </summary>
	public void SetQuestInfo (WeekQuest _quest)
	{
		DataWeeklyQuest info = _quest.tableData;
		CommFunc.MakeRWDListItem(uiGoAnchor, ref uiRwdPackage, _quest.tableData.RWD_No);

		if (m_completeTweener == null)
		{
			m_completeTweener = uiGoComplete.GetComponentsInChildren<UITweener>(true);
		}

		uiGoComplete.SetActive(_quest.isRewarded);
		Array.ForEach(m_completeTweener, delegate (UITweener x) { x.enabled = false; });

		uiLabTitle.text = TextLoader.Get(Files.WeeklyQuestTitle, _quest.questID);

		uiBtnShortCut.gameObject.SetActive(_quest.isComplete == false && info.WhereGroupID > 0 ? true : false);
		uiBtnShortCut.isEnabled = info.WhereGroupID > 0;

		uiBtnSend.gameObject.SetActive(uiBtnShortCut.gameObject.activeSelf == false);
		uiBtnSend.isEnabled = _quest.isComplete && !_quest.isRewarded;

		m_OID = _quest.OID;
		m_dayQuest = null;
		m_weekQuest = _quest;
		instInfo = null;
		this.info = null;

		// A weekly quest with no missions stops here, its claim and shortcut already on this quest.
		if (_quest.missions.Count == 0)
		{
			// The mission label and sliders keep whatever they showed before.
			return;
		}

		Mission mission = _quest.missions[0];
		uiLabMissionInfo.text = TextLoader.Get(Files.MissionTitle, mission.ID);
		uiLabMission.text = mission.CompleteDesc();
		uiSliderMission.value = (float)mission.doneCount / mission.completeDoneCnt;
		uiSliderMissionComplete.value = 1f;
		uiSliderMission.gameObject.SetActive(mission.doneCount < mission.completeDoneCnt);
		uiSliderMissionComplete.gameObject.SetActive(mission.doneCount >= mission.completeDoneCnt);
	}

	/// <summary>
	/// Only stores the quest. Drawing waits for ReflashState, which takes the OnAchievement path
	/// because instInfo is set.
	/// </summary>
	public void SetQuestInfo (Achievements achieveQuest)
	{
		m_OID = achieveQuest.OID;
		instInfo = achieveQuest;
		info = achieveQuest.tableData;
		m_dayQuest = null;
		m_weekQuest = null;
	}
		
	public void SetQuestInfo (DataAchievementQuest dataAq)
	{
		// Leaving m_OID at 0 makes the claim handler return at once for table-only data.
		m_OID = 0;
		instInfo = null;
		info = dataAq;
		m_dayQuest = null;
		m_weekQuest = null;
	}
	void OnAchievement ()
	{
		CommFunc.MakeRWDListItem(uiGoAnchor, ref uiRwdPackage, instInfo.tableData.RWD_No);

		uiLabTitle.text = TextLoader.Get(Files.AchievementQuestTitle, instInfo.questID);

		Mission mission = instInfo.missions[0];

		uiLabMissionInfo.text = TextLoader.Get(Files.MissionTitle, mission.ID);
		uiLabMission.text = mission.CompleteDesc();
		uiSliderMission.value = (float)mission.doneCount / mission.completeDoneCnt;
		uiSliderMissionComplete.value = 1f;
		uiSliderMission.gameObject.SetActive(mission.doneCount < mission.completeDoneCnt);
		uiSliderMissionComplete.gameObject.SetActive(mission.doneCount >= mission.completeDoneCnt);

		uiBtnShortCut.gameObject.SetActive(instInfo.isComplete == false && info.WhereGroupID > 0 ? true : false);
		uiBtnShortCut.isEnabled = info.WhereGroupID > 0;

		uiBtnSend.gameObject.SetActive(uiBtnShortCut.gameObject.activeSelf == false);
		uiBtnSend.isEnabled = instInfo.isComplete && !instInfo.isRewarded;

		// Achievement rows never show the stamp.
		uiGoComplete.SetActive(false);
	}

	/// <summary>
	/// Draws the first mission as finished, with the claim button visible but disabled.
	/// </summary>
	void OnDataAq ()
	{
		CommFunc.MakeRWDListItem(uiGoAnchor, ref uiRwdPackage, info.RWD_No);
		uiLabTitle.text = TextLoader.Get(Files.AchievementQuestTitle, info.ID);

		uiLabMissionInfo.text = TextLoader.Get(Files.MissionTitle, info.Mission_No_1);
		uiLabMission.text = TextLoader.Get(eCommon.QUEST_COMPLETE);

		uiSliderMission.value = 0;
		uiSliderMissionComplete.value = 1f;
		uiSliderMission.gameObject.SetActive(false);
		uiSliderMissionComplete.gameObject.SetActive(true);

		uiBtnShortCut.gameObject.SetActive(false);

		uiBtnSend.gameObject.SetActive(true);
		uiBtnSend.isEnabled = false;

		uiGoComplete.SetActive(false);
	}

	/// <summary>
	/// Takes the reward number of whichever mode is set; -1 skips the inventory checks. Summon
	/// space is checked before item space, and a positive result opens the matching buy dialog and
	/// cancels the claim.
	/// </summary>
	void OnReceiveReward()
	{
		// default
		if (m_OID == 0)
		{
			return;
		}

		int	summonPossessed = -1;
		if (m_dayQuest != null)
		{
			summonPossessed = m_dayQuest.tableData.RWD_No;
		}
		if (m_weekQuest != null)
		{
			summonPossessed = m_weekQuest.tableData.RWD_No;
		}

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

		// Any ReceiveReward coroutine still running under that name is stopped before a new one
		// starts.
		StopCoroutine("ReceiveReward");
		StartCoroutine("ReceiveReward");
	}

	IEnumerator ReceiveReward()
	{
		// The coroutine only sends the request. The callback keeps waiting through other packet
		// IDs and stops on the reward reply. Daily and weekly replies set the global dirty flag
		// with true and start the stamp animation. Achievement replies pass false and show no
		// stamp.
		NHNet.Request("C2S_GetQuestReward", m_OID)
		.OnReceived
		(
			(SRFCID, parameters) =>
			{
				switch(SRFCID)
				{
				case S2CMethodPacketID._S2C_RecvQuestReward:
					{
						if (m_dayQuest != null)
						{
							NHGUIPopup<NHPopup_RewardQuest>.Show(eQuestType.Day, m_dayQuest.questID, m_dayQuest.tableData.RWD_No);
							NHGlobalEvent.SetDirty(true);

							StartCoroutine("OneFrameWait");
						}
						if (m_weekQuest != null)
						{
							NHGUIPopup<NHPopup_RewardQuest>.Show(eQuestType.Week, m_weekQuest.questID, m_weekQuest.tableData.RWD_No);
							NHGlobalEvent.SetDirty(true);

							StartCoroutine("OneFrameWait");
						}
						if (instInfo != null)
						{
							NHGUIPopup<NHPopup_RewardQuest>.Show(eQuestType.Achievements, info.ID, info.RWD_No);
							NHGlobalEvent.SetDirty(false);
						}
						return NHNet.eWait.Stop;
					}
				}
				return NHNet.eWait.Continue;
			}
		);

		yield break;
	}
	/// <summary>
	/// Only the achievement modes redraw here. Daily and weekly rows have both fields null, so they
	/// stay as SetQuestInfo drew them.
	/// </summary>
	public void ReflashState(bool onlyBody = true)
	{
		if (instInfo != null)
		{
			OnAchievement();
		}
		else if (info != null)
		{
			OnDataAq();
		}
	}

	/// <summary>
	/// Each mode uses its own title table and its first mission. After any SetQuestInfo call only
	/// one of these fields is non-null, so one popup opens.
	/// </summary>
	void OnMissionShortCut ()
	{
		if (m_dayQuest != null)
		{
			DataDailyQuest dailyQuestInfo = m_dayQuest.tableData;

			NHPopup_MissionShortCut.ProcMissionShotCut(TextLoader.Get(Files.DailyQuestTitle, m_dayQuest.questID),
				TextLoader.Get(Files.MissionTitle, m_dayQuest.missions[0].ID), dailyQuestInfo.WhereGroupID, false);
		}

		if (m_weekQuest != null)
		{
			DataWeeklyQuest weeklyQuestInfo = m_weekQuest.tableData;

			NHPopup_MissionShortCut.ProcMissionShotCut(TextLoader.Get(Files.WeeklyQuestTitle, m_weekQuest.questID),
				TextLoader.Get(Files.MissionTitle, m_weekQuest.missions[0].ID), weeklyQuestInfo.WhereGroupID, false);
		}

		if (info != null)
		{
			NHPopup_MissionShortCut.ProcMissionShotCut(TextLoader.Get(Files.AchievementQuestTitle, info.ID),
				TextLoader.Get(Files.MissionTitle, info.m_MissionList[0]), info.WhereGroupID, false);
		}
	}
	/// <summary>
	/// Waits three frames, then shows the stamp and replays each tweener from its start.
	/// m_completeTweener is filled by the daily or weekly SetQuestInfo, the only modes whose reply
	/// starts this.
	/// </summary>
	private IEnumerator OneFrameWait()
	{
		// delay한 프레임 정보때문에 UI progress bar 로 변겨하기 전 tween 되는 경우가 발생한다.
		yield return null;
		yield return null;
		yield return null;

		uiGoComplete.gameObject.SetActive(true);
		Array.ForEach(m_completeTweener, delegate (UITweener x)
		{
			x.enabled = true;
			x.ResetToBeginning();
			x.PlayForward();
		}
		);
	}
}

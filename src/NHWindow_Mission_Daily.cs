/*
 * Shows the user's daily quests and a progress bar toward the all-clear reward. ReflashState fills
 * a pooled grid with one item per daily quest ID and hides unused items. It then calls
 * ProgressFunc, which counts rewarded quests, updates the bar, label and claim button, and builds
 * the reward preview. Claiming sends a server request; on a gacha result it opens the effect popup
 * and rebuilds. After two frames it replays the completion stamp's tweens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NHWindow_Mission_Daily : MonoBehaviour
{
	public UIScrollView uiScvIdentified;

	private List<NHGUIItem_MissionList> loadedMissionIcon = new List<NHGUIItem_MissionList>();

	public UIGrid uiGridIdentified;

	public GameObject uiGoPrefab;

	public UISlider uiSliderProgress;

	public UILabel uiLabProgress;

	public UIButton uiBtnRecvReward;

	public GameObject uiGoAnchor;

	private RewardItemPackage uiRwdPackage;

	public GameObject uiGoComplete;

	/// <summary>
	/// Tweeners under the completion stamp are looked up once, including inactive ones, and reused
	/// both to freeze the stamp and to replay it.
	/// </summary>
	private UITweener[] m_completeTweener;

	private void Awake()
	{
		if (this.uiBtnRecvReward != null)
		{
			EventDelegate.Set(this.uiBtnRecvReward.onClick, new EventDelegate.Callback(this.OnReceiveDailyCompleteReward));
		}
	}

	private void OnEnable()
	{
		NHGlobalEvent.Add(new Action<bool>(this.ReflashState));
		this.ReflashState(false);
	}

	private void OnDisable()
	{
		NHGlobalEvent.Remove(new Action<bool>(this.ReflashState));
	}

	private void ReflashState(bool _onlybody)
	{
		ZenriMex.QuestMgr questMgr = ZenriMex.ArdorServer.MyUser.questMgr;
		int[] dayQuestIDs = questMgr.DayQuestIDs;
		// With no daily quest data, every pooled item is hidden and the progress display is left
		// as it was.
		if (dayQuestIDs == null)
		{
			this.loadedMissionIcon.ForEach(delegate(NHGUIItem_MissionList x)
			{
				x.cachedGameObject.SetActive(false);
			});
			return;
		}
		ZenriMex.DayQuest dayQuest = null;
		NHGUIItem_MissionList nHGUIItem_MissionList = null;
		int i = 0;
		int num = dayQuestIDs.Length;
		while (i < num)
		{
			// Pooled items are reused by index, and new ones are instantiated under the grid only
			// when the pool runs short.
			if (this.loadedMissionIcon.Count > i)
			{
				nHGUIItem_MissionList = this.loadedMissionIcon[i];
			}
			else
			{
				nHGUIItem_MissionList = NGUITools.AddChild(this.uiGridIdentified.gameObject, this.uiGoPrefab).GetComponent<NHGUIItem_MissionList>();
				this.loadedMissionIcon.Add(nHGUIItem_MissionList);
			}
			if (dayQuestIDs.Length > i)
			{
				dayQuest = questMgr.GetDayQuest(dayQuestIDs[i]);
				nHGUIItem_MissionList.SetQuestInfo(dayQuest);
				nHGUIItem_MissionList.cachedGameObject.SetActive(true);
			}
			else
			{
				nHGUIItem_MissionList.cachedGameObject.SetActive(false);
			}
			i++;
		}
		// Items beyond today's quest count are hidden but kept in the pool.
		if (dayQuestIDs.Length < this.loadedMissionIcon.Count)
		{
			int j = dayQuestIDs.Length;
			int count = this.loadedMissionIcon.Count;
			while (j < count)
			{
				nHGUIItem_MissionList = this.loadedMissionIcon[j];
				nHGUIItem_MissionList.cachedGameObject.SetActive(false);
				j++;
			}
		}
		// Repositioning after activation lays out only the items that are visible.
		this.uiGridIdentified.Reposition();
		if (!_onlybody)
		{
			this.uiScvIdentified.ResetPosition();
		}
		this.ProgressFunc();
	}

	private void ProgressFunc()
	{
		ZenriMex.QuestMgr questMgr = ZenriMex.ArdorServer.MyUser.questMgr;
		int[] dayQuestIDs = questMgr.DayQuestIDs;
		// The total is the number of daily quest IDs, and only quests already rewarded count as
		// done.
		int i = dayQuestIDs.Length;
		int num = 0;
		ZenriMex.DayQuest dayQuest = null;
		int j = 0;
		int num2 = dayQuestIDs.Length;
		while (j < num2)
		{
			dayQuest = questMgr.GetDayQuest(dayQuestIDs[j]);
			if (dayQuest.isRewarded)
			{
				num++;
			}
			j++;
		}
		// The bar shows rewarded quests out of the total; for example, 3 of 5 gives 0.6 and the
		// label reads "3 / 5" with the in-progress text.
		this.uiSliderProgress.value = (float)num / (float)i;
		if (num < i)
		{
			this.uiLabProgress.text = NHCommonUtils.Fmt("{0} / {1} {2}", new object[]
			{
				string.Format("{0:n0}", num),
				string.Format("{0:n0}", i),
				TextLoader.Get(eCommon.QUEST_ING)
			});
		}
		else
		{
			this.uiLabProgress.text = NHCommonUtils.Fmt("{0} / {1} {2}", new object[]
			{
				string.Format("{0:n0}", num),
				string.Format("{0:n0}", i),
				TextLoader.Get(eCommon.QUEST_COMPLETE)
			});
		}
		// The claim button is enabled only when every daily quest is rewarded and the all-clear
		// reward has not yet been received.
		this.uiBtnRecvReward.isEnabled = ((num >= i) ? (!questMgr.isRecvedDayQuestReward) : false);
		// The all-clear reward package ID comes from the balance table and is drawn at the anchor;
		// the package is passed by ref and stored in uiRwdPackage.
		int vlu = TableData<TableBalance, DataBalance>.Instance.GetVlu(DataBalance.eBalanceType.DAYQUEST_ALLCLEAR);
		CommFunc.MakeRWDListItem(this.uiGoAnchor, ref this.uiRwdPackage, vlu);
		if (this.m_completeTweener == null)
		{
			this.m_completeTweener = this.uiGoComplete.GetComponentsInChildren<UITweener>(true);
		}
		// Tweens are switched off so a normal refresh shows the stamp in its resting state without
		// replaying the animation.
		Array.ForEach<UITweener>(this.m_completeTweener, delegate(UITweener x)
		{
			x.enabled = false;
		});
		this.uiGoComplete.SetActive(questMgr.isRecvedDayQuestReward);
	}

	private void OnReceiveDailyCompleteReward()
	{
		// Waits through the server replies; a gacha result ends the wait, and any other reply
		// keeps it going.
		NHNet.Request("C2S_GetDayAllClearReward", new object[0]).OnReceived(delegate(ZenriMex.S2CMethodPacketID SRFCID, object parameters)
		{
			switch (SRFCID)
			{
			case ZenriMex.S2CMethodPacketID._S2C_GachaResult:
			case ZenriMex.S2CMethodPacketID._S2C_ItemGachaResult:
				NHGUIPopup<NHPopup_GachaEffect>.Action.SelectPopup(NHPopup_GachaEffect.ePopupType.Popup_GachaEffect.ToString()).ShowModal(new object[]
				{
					parameters
				});
				// The rebuild runs ProgressFunc, which disables the tweens, before the coroutine
				// turns them back on; reversing these steps would leave the animation stopped.
				this.ReflashState(false);
				base.StartCoroutine("OneFrameWait");
				return NHNet.eWait.Stop;
			default:
				return NHNet.eWait.Continue;
			}
		});
	}

	private IEnumerator OneFrameWait()
	{
		// Waits two frames, so the rebuild and popup are in place before the stamp is shown and
		// its tweens replay from the start.
		yield return null;
		yield return null;
		this.uiGoComplete.SetActive(true);
		Array.ForEach<UITweener>(this.m_completeTweener, delegate(UITweener x)
		{
			x.enabled = true;
			x.ResetToBeginning();
			x.PlayForward();
		});
		yield break;
	}
}
